/*
 * Holds the program's shared settings as static members. These cover folder and file paths under
 * the startup directory, download URLs with a time-based suffix, and mutable switches and limits
 * that the rest of the program reads and writes directly. Three members do more than store a
 * value: an MD5 string fetched over HTTP on first read, a cookie cached from an encrypted file,
 * and a one-slot log buffer handed between threads. Static initializers run in textual order, so a
 * field built from another field must stay below it. Path and URL values are fixed once, when the
 * type is first touched.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Common
{
    /// <summary>
    /// Used only through its static members; instances carry no state.
    /// </summary>
    public struct PublicConfig
    {
        public static readonly string ConfigDir = Application.StartupPath + "\\Config";
        public static readonly string OrderExeDir = Application.StartupPath + "\\Tools";
        public static readonly string UpdateDir = Application.StartupPath + "\\Update";
        public static readonly string LanguageDir = Application.StartupPath + "\\Lang";
        /// <summary>
        /// Depends on LanguageDir being initialized above it; moving it higher would concatenate a
        /// null and yield just the "\\Language.ini" suffix.
        /// </summary>
        public static readonly string LanguageSaveFile = PublicConfig.LanguageDir + "\\Language.ini";
        public static readonly string LogDir = Application.StartupPath + "\\logs";
        /// <summary>
        /// Both flags are read once at type initialization, so creating or deleting the marker file
        /// later has no effect until restart.
        /// </summary>
        public static readonly bool Debug = System.IO.File.Exists(Application.StartupPath + "\\debug.txt");
        public static readonly bool ShowLog = System.IO.File.Exists(Application.StartupPath + "\\log.txt");
        public static readonly string HttpProt = Environment.OSVersion.Version.Major >= 6 ? "https://" : "http://";
        public static string DownloadDir = Application.StartupPath + "\\Download";
        public static readonly string TempDir = Application.StartupPath + "\\temp";
        public static readonly string ImgTempDir = PublicConfig.TempDir + "\\Img";
        public const bool HighQualityAudio = true;
        /// <summary>
        /// RandomMinute is evaluated once here, so the suffix is the 12-digit local minute stamp
        /// from when the type was first used, not from when the URL is requested.
        /// </summary>
        public static readonly string UpdateUrl = "http://download.example/DownTools/UpdateOrder_" + PublicConfig.RandomMinute;
        public static string ControlUrl = "http://download.example/UpdateControl.exe" + PublicConfig.RandomMinute;
        public static bool AnimeDownload = true;
        public static bool _1080Download = true;
        public static bool Download = true;
        public static string UpdateBatFilePath = Application.StartupPath + "\\Update.bat";
        public static string DownloadUrlStart = "http://cc.example/";
        public static readonly string AutoUpInfo = "http://download.example/AutoUpInfoNew.htm" + PublicConfig.RandomMinute;
        public static readonly string FFMPEGFilePath = PublicConfig.OrderExeDir + "\\ffmpeg.exe";
        public static string FFMPEGAutoUpdate = PublicConfig.OrderExeDir + "\\AutoUpdateFFMPEG.txt";
        public static string FFMPEGUpdateUrlPath = "http://download.example/ffmpeg.exe" + PublicConfig.RandomMinute;
        public static readonly string UnzipFilePath = Application.StartupPath + "\\unrar.dll";
        public static readonly string UnzipUrlPath = "http://download.example/unrar.dll" + PublicConfig.RandomMinute;
        private static string ffmpegFileMD5 = string.Empty;

        public static readonly string FFMPEGFileMD5Url = "http://download.example/ffmpeg.exe.md5" + PublicConfig.RandomMinute;

        /// <summary>
        /// Lazily fills the backing field from FFMPEGFileMD5Url on the first read. If the fetch
        /// returns an empty string, the next read fetches again. Setting string.Empty also forces a
        /// refetch, while any other value is returned without a request.
        /// </summary>
        public static string FFMPEGFileMD5
        {
            get
            {
                if (PublicConfig.ffmpegFileMD5 == string.Empty)
                    PublicConfig.ffmpegFileMD5 = NewC.GET_HTTP(PublicConfig.FFMPEGFileMD5Url, "", false);
                return PublicConfig.ffmpegFileMD5;
            }

            set
            {
                PublicConfig.ffmpegFileMD5 = value;
            }
        }

        public static readonly string Danmu2AssFilePath = PublicConfig.OrderExeDir + "\\Danmu2Ass.exe";
        public static readonly string IronPythonModules = PublicConfig.OrderExeDir + "\\IronPython.Modules.dll";
        public static readonly string MicrosoftDynamic = PublicConfig.OrderExeDir + "\\Microsoft.Dynamic.dll";
        public static readonly string MicrosoftScriptingAspNet = PublicConfig.OrderExeDir + "\\Microsoft.Scripting.AspNet.dll";
        public static readonly string MicrosoftScripting = PublicConfig.OrderExeDir + "\\Microsoft.Scripting.dll";
        public static readonly string MicrosoftScriptingMetadata = PublicConfig.OrderExeDir + "\\Microsoft.Scripting.Metadata.dll";
        public static string MicrosoftScriptingMetadataUrlPath = "http://download.example/sys/Microsoft.Scripting.Metadata.dll" + PublicConfig.RandomMinute;
        public static readonly string BgInfoUrl = "http://download.example/BgInfo.json" + PublicConfig.RandomMinute;
        public static readonly string JoinUsUrl = "http://download.example/Join.jpg" + PublicConfig.RandomMinute;
        public static readonly string AdJsonUrl = "http://download.example/ad.json" + PublicConfig.RandomMinute;
        public static readonly string BgConfigPath = PublicConfig.ConfigDir + "\\BgConfig.ini";
        public static readonly string BgImagePath = PublicConfig.ConfigDir + "\\BgImage.jpg";
        public static readonly string DIYBgPath = PublicConfig.ConfigDir + "\\DIYBg.png";
        public static readonly string CNZZUrl = "http://s95.cnzz.com/z_stat.php?id=" + Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
        public static readonly string ConfigFilePath = PublicConfig.ConfigDir + "\\Config.ini";
        public static readonly string ShowFilepath = Application.StartupPath + "\\show.cfg";
        public static bool TaskBlank = true;
        public static bool GetBarrage = false;
        public static readonly string CurlPath = PublicConfig.OrderExeDir + "\\Curl.exe";
        public static string CurlMd5 = "fefc9495da72e2e6019ffb197fe3a46a";
        public static readonly string CurlSSLPath = PublicConfig.OrderExeDir + "\\libCurlSSL.dll";
        public static string CurlSSLMd5 = "3ad1ed0aa968f1467db7e868678889d3";
        public static string CurlDownUrl = "http://download.example/Curl.exe" + PublicConfig.RandomMinute;
        public static string CurlSSLDownUrl = "http://download.example/libCurlSSL.dll" + PublicConfig.RandomMinute;
        public static bool CurlDownType = false;
        public static bool ForcedEnabled = false;
        public static int MaxTask = 1;
        public static object NowTask_lock = new object();
        public static int NowTask = 0;
        public static int MaxDownThreadNum = 1;
        public static readonly double DLength = 2048;
        private static string bilibiliCookie = "";
        public static bool speedMode = true;
        public static float MaxSpeed = 1.5f;
        public static int MaxDownloadErrorNum = 60;
        public static float NewMaxSpeed = 0.0f;
        public static bool ShowDownTips = true;
        public static bool PlayDownedSound = false;
        public static string HistoryPath = PublicConfig.ConfigDir + "\\History.json";
        public static string HistoryListPath = PublicConfig.ConfigDir + "\\todown.json";
        public static bool MonitorClip = true;
        public static bool MonitorClip_AutoOpen = false;
        public static bool LowProfile = false;
        public static string CloseFIPSPath = PublicConfig.OrderExeDir + "\\CloseFIPSProtection.dat";
        public static int CloseFIPSFileLength = 11264;
        /// <summary>
        /// Unlike the other URLs, this suffix is the full NextDouble text in the current culture,
        /// including the leading "0" and decimal separator.
        /// </summary>
        public static string CloseFIPSUrl = "http://download.example/CloseFIPSProtection.dat" + new System.Random().NextDouble();
        public static string BilibiliCookieFilePath = PublicConfig.ConfigDir + "\\Cookie.dat";
        public static bool BilibiliIsLogin = false;
        public static string AppID = "YOUR_APP_KEY";
        public static string SK = "YOUR_APP_SECRET";
        public static string DownInfoPath = PublicConfig.ConfigDir + "\\DownInfo.json";
        public static string DownInfoPathBak = PublicConfig.ConfigDir + "\\DownInfoBak.json";
        public static string AudioFormat = ".flv";
        public static string ExtractAudioFilePath = Application.StartupPath + "\\提取音乐.bat";
        public static string ExtractMp4FilePath = Application.StartupPath + "\\Mp4空轨修复.bat";
        /// <summary>
        /// Three Chinese message texts about anonymous-account playback needing a member login,
        /// comments being closed, and a video being taken down.
        /// </summary>
        public static string[] NeedLoginKeys = new string[3]
        {
          "非常抱歉，番剧暂无法观看路人账号，请大会员账号登录后观看",
          "评论功能已经关闭",
          "视频已下架"
        };
        public static string RegProtocolConfigPath = PublicConfig.ConfigDir + "\\注册协议.txt";
        /// <summary>
        /// Evaluated once at startup from the path above; a file created afterwards leaves this
        /// false until it is reassigned.
        /// </summary>
        public static bool RegProtocolExists = System.IO.File.Exists(PublicConfig.RegProtocolConfigPath);
        public static List<string> analysisClickList = new List<string>();
        public static string Language = "";
        public static bool JJ_Get = false;
        public static string HTTP_UserAgent = "Mozilla/5.0 (Windows; U; Windows NT 5.1) AppleWebKit/534.16 (KHTML, like Gecko) Chrome/10.0.648.133 Safari/534.16";
        public static string HTTP_UserAgentMobile = "Mozilla/5.0 (Windows; U; Windows NT 5.1) AppleWebKit/534.16 (KHTML, like Gecko) Chrome/10.0.648.133 Safari/534.16";
        public static string HTTP_UserAgentLogin = "Mozilla/5.0 (Linux; Android 7.1.2) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/62.0.3202.84 Mobile Safari/537.36";
        public static string Accept_Language = "zh-cn,zh;q=0.8,en-us;q=0.5,en;q=0.3";
        public static bool FileNameAppendSource = true;
        public static string SocketAddress = "127.0.0.1";
        public static int SocketPort = 10010;
        public static bool UseHelpClient = false;
        public static bool AutoFlvToMp4 = true;
        private static string logData = "";
        /// <summary>
        /// Maps each repair key to a local file path. The same keys appear in QA_AutoRepairDown and
        /// QA_AutoRepairRestart, so a key added or renamed here has to be matched there.
        /// </summary>
        public static Dictionary<string, string> QA_AutoRepair = new Dictionary<string, string>()
    {
      {
        "g240daee08d50434b8b66f3dbf1d056c",
        PublicConfig.OrderExeDir + "\\AA2.exe"
      },
      {
        "g240daee08d50434b8b66f3dbf1d056d",
        PublicConfig.OrderExeDir + "\\CloseFIPSProtection.dat"
      }
    };

        /// <summary>
        /// Download URLs for the same keys as QA_AutoRepair; each gets a Random suffix computed
        /// once when the dictionary is built.
        /// </summary>
        public static Dictionary<string, string> QA_AutoRepairDown = new Dictionary<string, string>()
    {
      {
        "g240daee08d50434b8b66f3dbf1d056c",
        "http://download.example/AA2.exe" + PublicConfig.Random
      },
      {
        "g240daee08d50434b8b66f3dbf1d056d",
        "http://download.example/CloseFIPSProtection.dat" + PublicConfig.Random
      }
    };

        /// <summary>
        /// Holds one key, the one mapped to CloseFIPSProtection.dat in the two dictionaries above.
        /// </summary>
        public static List<string> QA_AutoRepairRestart = new List<string>()
    {
      "g240daee08d50434b8b66f3dbf1d056d"
    };
        public static bool LiveAutoGetAward = true;
        public static bool LiveAutoSign = true;
        /// <summary>
        /// Four error-text fragments, in English and Chinese, about a terminated process, a closing
        /// pipe, a forcibly closed remote connection and a pipe exception.
        /// </summary>
        public static string[] NetworkTestErrorKey = new string[4]
        {
      "Process terminated unexpectedly",
      "无法写入 通信管道: 管道正在被关闭",
      "无法从传输连接中读取数据: 远程主机强迫关闭了一个现有的连接",
      "System.IO.PipeException"
        };
        public static bool MinWindowAutoHide = true;
        public static bool AllowToShutdownWhenFinished = false;
        public static string WhatAboutShutdownWhenFinished = "";
        public static bool _1080P = true;
        public static bool NotShowAD = true;

        public static string Random
        {
            // Formats with the invariant culture so the separator is always ".", then drops the
            // first two characters; for example, 0.5731 becomes "5731".
            get { return PublicVar.Random.NextDouble().ToString(CultureInfo.InvariantCulture).Substring(2); }
        }

        public static string RandomMinute
        {
            // Not random: it returns the local time to the minute, so every call within the same
            // minute yields the same 12-digit string.
            get { return DateTime.Now.ToString("yyyyMMddHHmm"); }
        }

        public static string BilibiliCookie
        {
            // Reads and decrypts the cookie file only while the cached value is empty, so an empty
            // or missing file is retried on every read. Any read or decrypt exception is swallowed
            // and the current cached value, possibly "", is returned.
            get
            {
                try
                {
                    if (PublicConfig.bilibiliCookie == "" && System.IO.File.Exists(PublicConfig.BilibiliCookieFilePath))
                        PublicConfig.bilibiliCookie = Aes.Decrypt_AES(System.IO.File.ReadAllText(PublicConfig.BilibiliCookieFilePath, Encoding.UTF8));
                }
                catch
                {
                }
                return PublicConfig.bilibiliCookie;
            }

            set
            {
                // The cache is updated before the file write, so if encryption or writing throws
                // and is swallowed, the in-memory cookie still changes while the file keeps its
                // old content.
                PublicConfig.bilibiliCookie = value;
                try
                {
                    System.IO.File.WriteAllText(
                            PublicConfig.BilibiliCookieFilePath,
                            Aes.Encrypt_AES(value),
                            Encoding.UTF8);
                }
                catch
                {
                }
            }
        }
        public static string LogData
        {
            get
            {
                // Takes the pending text and leaves the literal "" in one atomic step, so two
                // readers never receive the same entry.
                return Interlocked.Exchange(ref PublicConfig.logData, "");
            }

            set
            {
                // When log.txt was absent at startup, assigned text is dropped and the caller
                // never blocks.
                if (!PublicConfig.ShowLog)
                    return;
                //只在日志已被取走（为空）时写入，判断与写入一步完成
                while (Interlocked.CompareExchange(ref PublicConfig.logData, value, "") != "")
                    Thread.Sleep(10);
            }
        }
        /// <summary>
        /// A new Random is created per call and max is exclusive; for example, (1, 10) returns a
        /// value from "1" to "9".
        /// </summary>
        private static string RandomNumber(int min, int max)
        {
            return new System.Random().Next(min, max).ToString();
        }
    }
}
