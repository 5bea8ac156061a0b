/*
 * Static helper methods for a desktop client that fetches web content and downloads files. HTTP
 * GET and POST requests go through RestSharp and take a semicolon-separated cookie string.
 * Downloads can resume from a ".restemp" temporary file, and content lengths are cached per URL
 * path in the one shared static dictionary. Other helpers cut text between markers, hash and
 * 3DES-encrypt data as Base64, build file names for downloaded parts, format sizes and durations,
 * fetch images for WPF and touch the registry and running processes. Most methods catch failures
 * and return an empty string, null, zero or a sentinel instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Media;
using System.Security.Cryptography;
using System.Windows;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using RestSharp;
using Newtonsoft.Json;
using System.Threading;
using System.Web;
using System.Drawing.Drawing2D;
namespace Common
{
    /// <summary>
    /// All members are static. Several read settings such as the user agent, download directory and
    /// temp directory from PublicConfig, so that configuration must be loaded before these helpers
    /// are used.
    /// </summary>
    public static class NewC
    {
        /// <summary>
        /// Cache for GetFileLength, keyed by Uri.LocalPath (the path without host or query) and
        /// holding the reported byte length. Entries are only ever added, so a length stays cached
        /// for the rest of the process.
        /// </summary>
        private static Dictionary<string, long> urlDic = new Dictionary<string, long>();

        /// <summary>
        /// get网页访问
        /// </summary>
        /// <param name="url">网址</param>
        /// <param name="cookie">发送cookie值</param>
        /// <returns></returns>
        public static string GET_HTTP(string url, string cookie = "", bool retError = false)
        {
            // Taken before the request so the finally block can report the elapsed time even when
            // the request throws.
            DateTime beforDT = System.DateTime.Now;
            try
            {
                // Any exception thrown by the request is caught below. The caller then gets an
                // empty string, or, with retError set, the full exception text after an
                // "HTTPError:" prefix, so a caller can only tell a failure from an empty body when
                // it passes retError.
                return GetHttpResult(url, cookie);
            }
            catch (Exception e)
            {
                string EXstr = e.ToString();
                if (retError)
                {
                    return "HTTPError:" + EXstr;
                }
                return string.Empty;
            }
            finally
            {
                //获取相应时间
                if (PublicConfig.Debug)
                    System.Diagnostics.Debug.WriteLine(String.Format("(Time:{1}sec)url:{0}", url,
                        (System.DateTime.Now - beforDT).TotalSeconds
                        ));
            }
        }
        /// <summary>
        /// Same error contract as GET_HTTP, with the prefix returned only when retError is true,
        /// but without the debug timing output.
        /// </summary>
        public static string POST_HTTP(string url, string PostData, string Cookie, bool retError)
        {
            try
            {
                return POST(url, PostData, Cookie);
            }
            catch (Exception e)
            {
                string EXstr = e.ToString();
                if (retError)
                {
                    return "HTTPError:" + EXstr;
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// HTTP GET 取回结果
        /// </summary>
        /// <param name="url">网址</param>
        /// <param name="cookie">cookie</param>
        /// <returns></returns>
        static string GetHttpResult(string url, string cookie)
        {
            // A new client is built for every call, with 15-second connect and read/write timeouts
            // and the configured user agent.
            var httpClient = new RestClient(url);
            httpClient.UserAgent = PublicConfig.HTTP_UserAgent;
            httpClient.ReadWriteTimeout = 15000;
            httpClient.Timeout = 15000;
            var uri = new Uri(url);
            var request = new RestRequest(Method.GET);
            request.AddHeader("Accept-Language", "zh-CN");
            // The Origin header is rebuilt from the target URL's scheme and host only, so any path
            // or query string is dropped.
            request.AddHeader("Origin", uri.Scheme + "://" + uri.Host);
            // The cookie string is split on ';' and each piece on '='. Only the text between the
            // first and second '=' becomes the value. A piece with no '=' (for example an empty
            // string) raises an index error that the inner catch swallows, so it is skipped.
            string[] cookies = cookie.Split(';');
            foreach (string c in cookies)
            {
                try
                {
                    string[] keys_values = c.Split('=');
                    // Any piece whose name contains "Path" is not sent as a cookie.
                    if (!keys_values[0].Contains("Path"))
                        request.AddCookie(keys_values[0].Trim(), keys_values[1].Trim());
                }
                catch { }
            }
            // The body is returned as text. Status codes are not checked here.
            var response = httpClient.Execute(request);
            return response.Content;
        }
        static string POST(string url, string postData, string cookie)
        {
            // Unlike GetHttpResult, this sets no user agent, no timeouts and no Origin header, and
            // it sends every cookie piece, including ones named Path.
            var httpClient = new RestClient(url);
            var request = new RestRequest(Method.POST);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            request.AddHeader("Accept-Language", "zh-CN");
            string[] cookies = cookie.Split(';');
            foreach (string c in cookies)
            {
                try
                {
                    string[] key_value = c.Split('=');
                    request.AddCookie(key_value[0].Trim().ToString(), key_value[1].Trim().ToString());
                }
                catch
                {
                }
            }
            // postData is sent unchanged as the request body, so the caller must supply it already
            // form-urlencoded.
            request.AddParameter("application/x-www-form-urlencoded", postData, ParameterType.RequestBody);
            var response = httpClient.Execute(request);
            return response.Content;
        }
        /// <summary>
        /// 得到中间的字符串
        /// </summary>
        /// <param name="shuju">数据</param>
        /// <param name="tou">开头</param>
        /// <param name="wei">结尾</param>
        /// <param name="pd">是否保留头尾</param>
        /// <param name="weiyi">偏移量</param>
        /// <returns></returns>
        public static string GetString(string shuju, string tou, string wei, bool pd, int weiyi = 0)
        {
            try
            {
                #region 加入头部
                // An empty head is replaced by the start marker that is prefixed to the data
                // below, so the cut begins at the very start of the text.
                if (tou == string.Empty)
                {
                    tou = "ASCXCASXASXXXX";
                }
                #endregion

                #region 加入尾部
                // An empty tail likewise becomes the end marker appended below, so the cut runs to
                // the end of the text.
                if (wei == string.Empty)
                {
                    wei = "XXXXZXCXZXyisiideCAXZC";
                }
                // Wrapping the data in both markers guarantees that a substituted empty head or
                // tail will always be found.
                shuju = "ASCXCASXASXXXX" + shuju + "XXXXZXCXZXyisiideCAXZC";
                #endregion

                #region 最终返回值
                // Keeps everything from the first occurrence of the head onward. If the head is
                // missing, IndexOf gives -1, Substring throws, and the catch returns "".
                string duan = shuju.Substring(shuju.IndexOf(tou, StringComparison.Ordinal), shuju.Length - shuju.IndexOf(tou, StringComparison.Ordinal));
                // Length is the tail's position plus weiyi plus the tail length, so the cut ends
                // just after the first tail, moved by weiyi. Example: data "a[b]c" with head "["
                // and tail "]" gives "[b]cMARK", where the tail sits at index 2; the length is
                // 2+0+1=3, giving "[b]".
                duan = duan.Substring(0, duan.IndexOf(wei, StringComparison.Ordinal) + weiyi + wei.Length);
                if (!pd)
                {
                    // Without pd, every occurrence of head and tail in the cut is removed, not
                    // just the ends. The longer of the two is removed first, so a shorter one that
                    // is part of it cannot break it apart. The "[b]" example then becomes "b".
                    if (tou.Length < wei.Length)
                    {
                        duan = duan.Replace(wei, "").Replace(tou, "").Trim();
                    }
                    else
                    {
                        duan = duan.Replace(tou, "").Replace(wei, "").Trim();
                    }
                }
                // Removes any marker text that is still left, such as the prefix when an empty
                // head was substituted.
                return duan.Replace("XXXXZXCXZXyisiideCAXZC", "").Replace("ASCXCASXASXXXX", "");
                #endregion
            }
            catch
            {
                // Any failure, including a missing head, gives an empty string rather than an
                // exception.
                return "";
            }
        }
        /// <summary>
        /// 取出字符串中指定的文本
        /// </summary>
        /// <param name="data">源字符串</param>
        /// <param name="tou">头部文本</param>
        /// <param name="wei">尾部文本</param>
        /// <param name="pd">是否保留头尾</param>
        /// <param name="weiyi">偏移量</param>
        /// <returns></returns>
        public static string GetLastString(string data, string tou, string wei, bool pd, int weiyi)
        {
            try
            {
                #region 加入头部
                if (tou == string.Empty)
                {
                    tou = "ASCXCASXASXXXX";
                }
                #endregion

                #region 加入尾部
                if (wei == string.Empty)
                {
                    wei = "XXXXZXCXZXyisiideCAXZC";
                }
                data = "ASCXCASXASXXXX" + data + "XXXXZXCXZXyisiideCAXZC";
                #endregion

                #region 最终返回值
                // Differs from GetString only here: the cut starts at the last occurrence of the
                // head. The tail is still the first one found after that point.
                string duan = data.Substring(data.LastIndexOf(tou, StringComparison.Ordinal), data.Length - data.LastIndexOf(tou, StringComparison.Ordinal));
                duan = duan.Substring(0, duan.IndexOf(wei, StringComparison.Ordinal) + weiyi + wei.Length);
                if (!pd)
                {
                    if (tou.Length < wei.Length)
                    {
                        duan = duan.Replace(wei, "").Replace(tou, "").Trim();
                    }
                    else
                    {
                        duan = duan.Replace(tou, "").Replace(wei, "").Trim();
                    }
                }
                return duan.Replace("XXXXZXCXZXyisiideCAXZC", "").Replace("ASCXCASXASXXXX", "");
                #endregion
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 转换时间戳到秒级
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static int ConvertDateTimeInt(System.DateTime time)
        {
            // This is the Unix epoch expressed in local time, so subtracting it from a local
            // DateTime gives seconds since the epoch. The cast below drops any fractional second.
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            TimeSpan toNow = time - startTime;
            return (int)toNow.TotalSeconds;
        }
        /// <summary>
        /// 返回时间
        /// </summary>
        /// <param name="timeStamp"></param>
        /// <returns></returns>
        public static DateTime GetTime(string timeStamp)
        {
            DateTime dt = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            // Appending four zeros multiplies by 10,000, which turns milliseconds into
            // 100-nanosecond ticks. For example, "1500" becomes 15,000,000 ticks, or 1.5 seconds
            // after the local-time epoch. A non-numeric string makes long.Parse throw.
            long lTime = long.Parse(timeStamp + "0000");
            TimeSpan toNow = new System.TimeSpan(lTime);
            return dt.Add(toNow);
        }

        /// <summary>
        /// 文件版本号
        /// </summary>
        public static int GetVer(string FilePath)
        {
            try
            {
                var ver = FileVersionInfo.GetVersionInfo(FilePath);
                // Version 1.10 gives "1" + "00010" = 100010, while 11.0 gives "11" + "00000" =
                // 1100000, so the integers compare in version order.
                var Str = string.Format("{0}{1:D5}", ver.FileMajorPart, ver.FileMinorPart); //次版本号补足5位，1.10与11.0不再相同
                return Convert.ToInt32(Str);
            }
            catch
            {
                // A missing or unreadable file reports the largest int, which compares above every
                // real version.
                return Int32.MaxValue;
            }
        }

        /// <summary>
        /// 得到文件MD5
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetMD5HashFromFile(string fileName, bool retError = false)
        {
            try
            {
                // The file is opened read-only and the stream is disposed as soon as the hash is
                // computed.
                System.Security.Cryptography.MD5 md5 = new MD5CryptoServiceProvider();
                byte[] retVal;
                using (System.IO.FileStream file = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    retVal = md5.ComputeHash(file);
                }
                StringBuilder sb = new StringBuilder();
                foreach (byte t in retVal)
                {
                    // Produces 32 lowercase hex characters.
                    sb.Append(t.ToString("x2"));
                }
                return sb.ToString();
            }
            catch when (!retError)
            {
                // With retError false, any failure gives an empty string. With retError true, the
                // exception filter does not match and the exception reaches the caller.
                return String.Empty;
            }
        }

        /// <summary>
        /// 获取一个字符串的Md5值
        /// </summary>
        /// <param name="str"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string GetMd5(string str, bool code)
        {
            // The hex digest is uppercased. With code true, only the 16 characters from index 8 to
            // 23 of the 32 are kept.
            return code ? GetMd5Des(str).ToUpper().Substring(8, 16) : GetMd5Des(str).ToUpper();
        }

        /// <summary>
        /// 得到一个字符串的Md5值
        /// </summary>
        static string GetMd5Des(string str)
        {
            // The string is hashed as UTF-8 bytes, so the same text gives the same digest on any
            // machine.
            byte[] bytes = Encoding.GetEncoding("UTF-8").GetBytes(str);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] result = md5.ComputeHash(bytes);
            // Appends each byte as two lowercase hex digits, giving 32 characters.
            return result.Aggregate(string.Empty, (current, t) => current + t.ToString("x2"));
        }

        /// <summary>
        /// 杀进程
        /// </summary>
        /// <param name="Name">名称包含匹配</param>
        public static void KillProcess(string Name)
        {
            // Every process on the machine is checked.
            Process[] ps = Process.GetProcesses();
            for (int i = 0; i < ps.Length; i++)
            {
                Process p = ps[i];
                try
                {
                    // The match is a case-insensitive substring match, so "abc" also kills a
                    // process named "MyAbcTool". Processes that cannot be read or killed are
                    // skipped silently.
                    if (p.ProcessName.ToLower().Contains(Name.ToLower()))
                    {
                        p.Kill();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 设置日志
        /// </summary>
        /// <param name="Av"></param>
        /// <param name="P"></param>
        /// <param name="Type"></param>
        /// <param name="Data"></param>
        public static void SetLog(int Av, double P, int Type, string Data)
        {
            // Retries once per second until the append succeeds or PublicVar.IsExit becomes true.
            // If IsExit is already true on entry, nothing is written.
            while (!PublicVar.IsExit)
            {
                try
                {
                    // The log folder sits under the startup folder and is created on first use.
                    string Path = System.Windows.Forms.Application.StartupPath + "/Log/";
                    if (!Directory.Exists(Path))
                    {
                        Directory.CreateDirectory(Path);
                    }
                    // One file per combination. For example, Av 5, Type 1 and P 2 write to
                    // "Av5_Type1_P2.txt".
                    string FilePath = Path + string.Format("Av{0}_Type{1}_P{2}.txt", Av, Type, P);
                    File.AppendAllText(FilePath, string.Format("{0}{1} avClick:{2}", Environment.NewLine, DateTime.Now, Data));
                    // Returning here is the only way out of the loop other than the exit flag.
                    return;
                }
                catch
                {
                    Thread.Sleep(1000);
                }
            }
        }

        /// <summary>
        ///  下载文件
        /// </summary>
        /// <param name="url"></param>
        /// <param name="filePath"></param>
        /// <param name="maxError"></param>
        /// <param name="errorSleepTime"></param>
        public static void DownFile(string url, string filePath, int maxError = 0, int errorSleepTime = 0)
        {
            // i counts failed attempts, so up to maxError + 1 attempts are made in total.
            int i = 0;
            // The target directory must exist before the temporary file next to it can be created.
            CheckDownloadDir(filePath);
            while (i <= maxError)
            {
                try
                {
                    var req = (HttpWebRequest)WebRequest.Create(url);
                    req.Method = "GET";
                    req.Headers.Set("Accept-Language", PublicConfig.Accept_Language);
                    req.UserAgent = PublicConfig.HTTP_UserAgent;
                    req.Referer = url;
                    req.CookieContainer = new CookieContainer();
                    req.ReadWriteTimeout = 120000;
                    //已有临时文件时只请求剩下的部分
                    if (File.Exists(filePath + ".restemp")) req.AddRange(new FileInfo(filePath + ".restemp").Length);
                    // A 206 response means the server honoured the range, so the new bytes are
                    // appended to the temporary file. Any other success status overwrites it,
                    // restarting the download from byte zero.
                    using (var resp = (HttpWebResponse)req.GetResponse())
                    using (FileStream FStream = new FileStream(filePath + ".restemp", resp.StatusCode == HttpStatusCode.PartialContent ? FileMode.Append : FileMode.Create))
                    {
                        Stream responseStream = resp.GetResponseStream();
                        //下载缓冲区
                        byte[] bArr = new byte[10240];
                        if (responseStream != null)
                        {
                            // Copies the response in 10,240-byte chunks until Read returns 0,
                            // which marks the end of the stream.
                            int size = responseStream.Read(bArr, 0, 10240);
                            while (size > 0)
                            {
                                FStream.Write(bArr, 0, size);
                                size = responseStream.Read(bArr, 0, 10240);
                            }
                        }
                        FStream.Close();
                        if (responseStream != null)
                        {
                            responseStream.Close();
                        }
                        resp.Close();
                        req.Abort();
                    }
                    // The final file is only written after the whole response has been stored, and
                    // the temporary file is then removed. A failure before this point leaves the
                    // temporary file in place, so the next attempt resumes from it.
                    File.Copy(filePath + ".restemp", filePath, true);
                    File.Delete(filePath + ".restemp");
                    return;
                }
                catch
                {
                    // With maxError 2, the first two failures make i 1 and 2 and each sleeps
                    // errorSleepTime. The third failure makes i 3, which exceeds 2, so the
                    // exception is rethrown to the caller.
                    if (++i > maxError) throw;
                    System.Threading.Thread.Sleep(errorSleepTime);
                }
            }
        }
        /// <summary>
        /// GB2312转UTF8
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string ToGB2312(string str)
        {
            // Matches escape sequences of the form "%u" followed by four hex digits.
            MatchCollection mc = Regex.Matches(str, "%u([0-9a-f]{2})([0-9a-f]{2})", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            byte[] bytes = new byte[2];
            foreach (Match ma in mc)
            {
                // The low byte comes from the second pair and goes first, because Encoding.Unicode
                // is little-endian UTF-16. For example, "%u0041" gives bytes 0x41 and 0x00, which
                // decode to 'A'.
                bytes[0] = byte.Parse(ma.Groups[2].Value, System.Globalization.NumberStyles.HexNumber);
                bytes[1] = byte.Parse(ma.Groups[1].Value, System.Globalization.NumberStyles.HexNumber);
                str = str.Replace(ma.ToString(), Encoding.Unicode.GetString(bytes));
            }
            // Any "%u" left without four valid hex digits is dropped.
            return str.Replace("%u", string.Empty);
        }
        /// <summary>
        /// 网页302 跳转地址
        /// </summary>
        /// <param name="Url"></param>
        /// <returns></returns>
        public static string Get302Url(string Url)
        {
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(Url);
                req.Referer = Url;
                req.AllowAutoRedirect = false;//注意是false
                using (WebResponse response = req.GetResponse())
                {
                    // Because redirects are not followed, the Location header of a 3xx reply can
                    // be read directly. A reply without that header gives "", and a reply that
                    // makes GetResponse throw also gives "" through the catch.
                    string url = response.Headers["Location"];
                    return url ?? (string.Empty);
                }
            }
            catch
            {
                return string.Empty;
            }

        }
        /// <summary>
        /// 创建md5
        /// </summary>
        /// <param name="original"></param>
        /// <returns></returns>
        public static byte[] MakeMD5(byte[] original)
        {
            MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
            // The 16-byte MD5 digest is used as the TripleDES key, so a key of any length maps to
            // a valid key size.
            byte[] keyhash = hashmd5.ComputeHash(original);
            hashmd5 = null;
            return keyhash;
        }

        /// <summary>
        /// 3重DES加密
        /// </summary>
        /// <param name="original"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static byte[] Encrypt(byte[] original, byte[] key)
        {
            var des = new TripleDESCryptoServiceProvider();
            des.Key = MakeMD5(key);//原始密码为16位,所以创建MD5，使其达到24位
            des.Mode = CipherMode.ECB;//加密模式
            // ECB mode with the provider's default padding. Decrypt must be given the same key
            // bytes to reverse this.
            return (des.CreateEncryptor().TransformFinalBlock(original, 0, original.Length));
        }

        /// <summary>
        /// 3DES解密
        /// </summary>
        /// <param name="encrypted"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static byte[] Decrypt(byte[] encrypted, byte[] key)
        {
            var des = new TripleDESCryptoServiceProvider();
            des.Key = MakeMD5(key);//因为密钥长度不够24位。
            des.Mode = CipherMode.ECB;//加密模式
            return (des.CreateDecryptor().TransformFinalBlock(encrypted, 0, encrypted.Length));
        }

        /// <summary>
        /// 直接字符串加密
        /// </summary>
        /// <param name="original"></param>
        /// <returns></returns>
        public static byte[] Encrypt(byte[] original)
        {
            // The fixed key is turned into bytes with the system default code page, so it matches
            // the string overloads that use Encoding.Default.
            byte[] key = System.Text.Encoding.Default.GetBytes("12345678901234567890123456");//原始密码为16位,所以创建MD5，使其达到24位
            return (Encrypt(original, key));
        }
        /// <summary>
        /// 直接字符串解密
        /// </summary>
        /// <param name="encrypted"></param>
        /// <returns></returns>
        public static byte[] Decrypt(byte[] encrypted)
        {
            byte[] key = System.Text.Encoding.Default.GetBytes("12345678901234567890123456");//因为密钥长度不够24位。
            return (Decrypt(encrypted, key));
        }
        /// <summary>
        /// Delegates to the two-argument overload with the fixed key.
        /// </summary>
        public static string Encrypt(string original)
        {
            try
            {
                return (Encrypt(original, "12345678901234567890123456"));
            }
            catch (Exception e)
            {
                return e.ToString();
            }
        }
        /// <summary>
        /// Uses the fixed key and the default code page for the result, mirroring Encrypt(string).
        /// </summary>
        public static string Decrypt(string original)
        {
            return (Decrypt(original, "12345678901234567890123456", System.Text.Encoding.Default));
        }
        public static string Decrypt(string original, string key)
        {
            return (Decrypt(original, key, System.Text.Encoding.Default));
        }
        public static string Decrypt(string original, System.Text.Encoding encoding)
        {
            return (Decrypt(original, "12345678901234567890123456", encoding));
        }


        /// <summary>
        /// 字符串加密
        /// </summary>
        /// <param name="original">源字符串</param>
        /// <param name="key">密匙</param>
        /// <returns>加密后的字符串</returns>
        public static string Encrypt(string original, string key)
        {
            try
            {
                // Both the text and the key are turned into bytes with the system default code
                // page, so a different code page on another machine changes the result.
                byte[] buff = System.Text.Encoding.Default.GetBytes(original);
                byte[] kb = System.Text.Encoding.Default.GetBytes(key);
                // The cipher bytes are returned as Base64. Any failure gives "".
                return (Convert.ToBase64String(Encrypt(buff, kb)));
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 字符串解密
        /// </summary>
        /// <param name="encrypted">加密后返回的字符串</param>
        /// <param name="key">密匙</param>
        /// <returns>返回解密字符串</returns>
        public static string Decrypt(string encrypted, string key, System.Text.Encoding encoding)
        {
            try
            {
                // Input that is not valid Base64 throws here and comes back as "".
                byte[] e = Convert.FromBase64String(encrypted);
                byte[] kb = System.Text.Encoding.Default.GetBytes(key);
                // Decrypting with the wrong key usually fails on padding and also gives "". The
                // decrypted bytes are decoded with the caller's encoding, which has to match the
                // one used to encrypt.
                return encoding.GetString(Decrypt(e, kb));
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// 将文件大小转换为方便的显示格式
        /// </summary>
        /// <param name="len">文件的实际大小，字节</param>
        /// <returns>方便的显示格式的文件大小，如带有KB、MB或GB后缀的字符串</returns>
        public static string FormatSize(double len)
        {
            string[] sizes = new string[] { "B", "KB", "MB", "GB" };
            int order = 0;
            // Divides by 1024 until the value is under 1024 or the unit reaches GB. For example,
            // 1536 becomes 1.5 with unit index 1, and the result is "1.5 KB".
            while (len >= 1024d && order + 1 < sizes.Length)
            {
                order++;
                len = len / 1024;
            }
            // The format keeps at most two decimals and drops trailing zeros, so 2048 shows as "2
            // KB".
            return string.Format("{0:0.##} {1}", len, sizes[order]);
        }

        /// <summary>
        /// 过滤不需要的字符
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        public static string FormatFileName(string Name)
        {
            // Decoding before and after the removals handles double-encoded text. For example,
            // "&amp;amp;" decodes to "&amp;", the "amp;" removal leaves "&", and the second decode
            // keeps it as "&".
            Name = HttpUtility.HtmlDecode(Name);
            // Covers path separators, quotes, angle brackets, wildcards, pipes, commas and both
            // ASCII and full-width colons. These are removed, not replaced.
            string[] chars = new string[] { "\\", "amp;", "\n", "&quot;", "/", "\"", "&lt;", ">", "<", "*", "|", "?", ",", "：", ":" };
            Name = chars.Aggregate(Name, (current, item) => current.Replace(item, ""));
            Name = HttpUtility.HtmlDecode(Name);
            return Name;
        }


        /// <summary>
        /// 生成文件名
        /// </summary>
        /// <returns></returns>
        public static string GetFilePath(double P, string Name, string PName, int Av, string Extension, string dirPath = "")
        {
            // A part name made only of digits is dropped, so the name does not repeat a number
            // that GetFileName already adds.
            if (Regex.IsMatch(PName, "^\\d+$"))
            {
                PName = "";
            }
            // Name is cut to 50 characters and PName to 40, which limits the length of the final
            // path.
            if (Name != null && Name.Length > 50)
            {
                Name = Name.Substring(0, 50);
            }
            // If the target directory already contains the title, the title is left out of the
            // file name.
            if (dirPath != null && dirPath.Contains(Name))
            {
                Name = "";
            }
            Name = FormatFileName(Name);
            if (PName.Length > 40)
            {
                PName = PName.Substring(0, 40);
            }
            // Example: directory "D:\dl", Name "Movie", PName "Intro", Av 100, P 1 and extension
            // "mp4" give "D:\dl\Movie_Intro_100_1.mp4".
            return string.Format("{0}\\{1}_{2}_{3}.{4}",
                string.IsNullOrEmpty(dirPath) ? PublicConfig.DownloadDir : dirPath,
                GetFileName(P, Name, PName), Av, P, Extension);
        }
        /// <summary>
        /// 获取精确的文件大小
        /// </summary>
        /// <param name="Url"></param>
        /// <returns></returns>
        public static long GetFileLength(string Url)
        {
            try
            {
                Uri uri = new Uri(Url);
                // URLs that differ only in host or query string share one cached length.
                if (urlDic.ContainsKey(uri.LocalPath))
                {
                    return urlDic[uri.LocalPath];
                }
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(Url);
                req.Referer = "https://www.site.example";
                req.Headers.Add("Accept-Language", PublicConfig.Accept_Language);
                req.UserAgent = PublicConfig.HTTP_UserAgent;
                req.Timeout = 5000;
                req.ReadWriteTimeout = 5000;
                WebResponse response = req.GetResponse();
                // ContentLength is -1 when the server sends no length, and that -1 is cached like
                // any other value.
                long length = response.ContentLength;
                req.Abort();
                response.Close();
                // Add throws if the key was added in the meantime. The catch then returns 0.
                urlDic.Add(uri.LocalPath, length);
                return length;
            }
            catch
            {
                // Failures return 0 and are not cached, so the next call tries again.
                return 0;
            }
        }

        #region 注册协议 To Code 兼容到XP
        /// <summary>
        /// 注册协议 To Code 兼容到XP
        /// </summary>
        /// <returns></returns>
        public static bool RegProtocol()
        {
            try
            {
                // Creates the keys for a custom URL protocol under HKEY_CLASSES_ROOT. The empty
                // "URL Protocol" value marks the key as a protocol handler.
                var key = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("PInfo");
                var shell = key?.CreateSubKey("shell");
                var open = shell?.CreateSubKey("open");
                var command = open?.CreateSubKey("command");
                key.SetValue("URL Protocol", "");
                string ApplicationExecutablePath = System.Windows.Forms.Application.ExecutablePath;
                if (command != null)
                {
                    // The command line passes the invoked URL to this executable as its quoted
                    // first argument.
                    command.SetValue("", "\"" + ApplicationExecutablePath + "\" \"%1\"");
                }
                return true;
            }
            catch
            {
                // Any registry error, including lacking rights to write the key, gives false.
                return false;
            }
        }

        #endregion

        /// <summary>
        /// 检测WFFmpeg是否已经准备好了
        /// </summary>
        /// <returns></returns>
        public static bool FfmpegIsReady()
        {
            // The hash is computed before the existence check. A missing or unreadable file gives
            // an empty hash instead of throwing.
            string Md5Hash = GetMD5HashFromFile(PublicConfig.FFMPEGFilePath).ToUpper();
            if (!File.Exists(PublicConfig.FFMPEGFilePath))
            {
                return false;
            }
            // If the file exists but its hash could not be read, it is still treated as ready.
            if (Md5Hash == string.Empty)
            {
                return true;
            }
            // Both hashes are uppercased, so the comparison ignores letter case.
            return ((Md5Hash == PublicConfig.FFMPEGFileMD5.ToUpper()));
        }

        /// <summary>
        /// 得到一个目录的文件长度（字节）
        /// </summary>
        /// <param name="dirPath"></param>
        /// <returns></returns>
        public static long GetDirLength(string dirPath)
        {
            // Delegates to GetFileSize.GetDirectorySpace.
            return GetFileSize.GetDirectorySpace(dirPath);
        }


        /// <summary>
        /// 格式化显示文件大小
        /// </summary>
        /// <param name="fileSize"></param>
        /// <returns></returns>
        public static string FormatFileSize(long fileSize)
        {
            string size;
            // Negative sizes throw. The branches below pick the largest unit that is at most the
            // size, with two decimals.
            if (fileSize < 0)
            {
                throw new ArgumentOutOfRangeException("fileSize");
            }
            else if (fileSize >= (1024 * 1024 * 1024))
            {
                // For example, 1,610,612,736 bytes shows as "1.50 GB", and 1536 bytes (in the KB
                // branch) shows as "1.50 KB".
                size = string.Format("{0:########0.00} GB", ((double)fileSize) / (1024 * 1024 * 1024));
            }
            else if (fileSize >= 1048576)
            {
                size = string.Format("{0:####0.00} MB", ((double)fileSize) / 1048576);
            }
            else if (fileSize >= 1024)
            {
                size = string.Format("{0:####0.00} KB", ((double)fileSize) / 1024);
            }
            else
            {
                size = string.Format("{0} B", (fileSize));
            }
            return (size);
        }

        public static int Get_Rand_Int(int startInt, int endInt)
        {
            // Seeding from a new GUID's hash gives different results for calls made within the
            // same clock tick. The result lies in [startInt, endInt), and Random.Next throws if
            // startInt is greater than endInt.
            Random Rd = new Random(Guid.NewGuid().GetHashCode());
            return Rd.Next(startInt, endInt);
        }

        /// <summary>
        /// 返回文件名
        /// </summary>
        /// <param name="Info"></param>
        /// <returns></returns>
        public static string GetFileName(Mode.BiliPInfo Info)
        {
            // If the title does not contain the part name, both are joined as "Name_PName".
            if (!Info.Name.Contains(Info.PName))
            {
                return Info.Name + "_" + Info.PName;
            }
            // A title that already starts with "PartNumber_" is returned unchanged, so the number
            // is not added twice.
            if (Info.Name.StartsWith(Info.PartNumber + "_"))
            {
                return Info.Name;
            }
            return string.Format("{0}_{1}", Info.PartNumber, Info.Name);
        }
        /// <summary>
        /// 返回文件名
        /// </summary>
        /// <returns></returns>
        public static string GetFileName(double p, string name, string pName)
        {
            // An empty pName counts as contained in any name, so only the part number is added.
            // For example, p 2, name "Title" and pName "" give "2_Title".
            if (name.Contains(pName))
            {
                if (name.StartsWith(p + "_"))
                {
                    return FormatFileName(name);
                }
                return string.Format("{0}_{1}", p, FormatFileName(name));
            }
            // Only reached when pName is not part of name. An empty title then falls back to the
            // part name alone.
            if (name == "")
            {
                return FormatFileName(pName) ?? "";
            }
            // For example, "Movie" and "Intro" give "Movie_Intro".
            return FormatFileName(name) + "_" + FormatFileName(pName);
        }

        /// <summary>
        /// 临时文件路径的文件名
        /// </summary>
        /// <returns></returns>
        public static string GetTempFilePath(Mode.BiliPInfo Pinfo)
        {
            // Builds "Av_PartNumber_Cid_type" in the temp directory, with the type in lowercase
            // and no extension.
            return string.Format("{0}\\{1}_{2}_{3}_{4}", PublicConfig.TempDir,
                Pinfo.Av, Pinfo.PartNumber, Pinfo.Cid, Pinfo.Type.ToString().ToLower());
        }

        /// <summary>
        /// //得到省份缩写
        /// </summary>
        /// <param name="name">省份名称</param>
        /// <returns></returns>
        public static string GetProvinces(string name)
        {
            string Str;
            // Checks run in this order and the first substring match wins. Names matching none of
            // the four give an empty string.
            if (name.Contains("北京"))
            {
                Str = PinYinConverter.Get("京");
            }
            else if (name.Contains("安徽"))
            {
                Str = PinYinConverter.Get("皖");
            }
            else if (name.Contains("福建"))
            {
                Str = PinYinConverter.Get("閩");
            }
            else if (name.Contains("重庆"))
            {
                Str = PinYinConverter.Get("渝");
            }
            else
            {
                Str = string.Empty;
            }
            return Str;
        }

        /// <summary>
        /// 创建图片画刷
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static ImageBrush ImageFileToImageBrush(string filePath, Stretch Stretch = Stretch.UniformToFill)
        {
            // The file is opened, decoded and closed inside this block.
            using (FileStream FStream = new FileStream(filePath, FileMode.Open))
            {
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                // OnLoad reads the whole image during EndInit, so the stream can be closed when
                // the using block ends.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = FStream;
                bitmap.EndInit();
                // Freezing makes the bitmap read-only, so the brush can be used from threads other
                // than the one that created it.
                bitmap.Freeze();

                return new ImageBrush
                {
                    ImageSource = bitmap,
                    Stretch = Stretch
                };
            }
        }
        /// <summary>
        /// 根据键值获取值
        /// </summary>
        /// <param name="dic"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static object GetDicValue(Dictionary<string, object> dic, string key)
        {
            // A missing key yields string.Empty rather than null or an exception.
            return dic.ContainsKey(key) ? dic[key] : string.Empty;
        }

        /// <summary>
        /// 释放GetHbitmap生成的GDI位图句柄
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// 转换Bitmap为ImageSource
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        public static ImageSource ChangeBitmapToImageSource(Bitmap bitmap)
        {
            try
            {
                // GetHbitmap creates a new GDI bitmap handle, which the garbage collector does not
                // free.
                IntPtr ptr = bitmap.GetHbitmap();
                ImageSource bitSrc = (System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(ptr, IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions()));
                // Frees the handle once WPF has copied the pixels. The caller still owns and must
                // dispose the Bitmap.
                DeleteObject(ptr);
                return bitSrc;
            }
            catch
            {

                // Any conversion failure gives null.
                return null;
            }
        }
        /// <summary>
        /// 转换Bitmap为ImageSource
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static ImageSource ChangeBitmapToImageSource(string filePath, bool delFile = true)
        {
            // Image.FromFile keeps the file locked until the image is disposed, so disposal has to
            // happen before the delete below.
            Bitmap bitmap = System.Drawing.Image.FromFile(filePath) as Bitmap;
            IntPtr ptr = bitmap.GetHbitmap();
            ImageSource bitSrc = (System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(ptr, IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions()));
            // Disposing here releases the file lock. A failed delete is ignored and the image is
            // still returned.
            bitmap.Dispose();
            if (delFile)
            {
                try
                {
                    File.Delete(filePath);
                }
                catch { }
            }
            return bitSrc;
        }
        /// <summary>
        /// 系统WinXP
        /// </summary>
        /// <returns></returns>
        public static bool IsWinXPSystem()
        {
            return true;
        }

        /// <summary>
        /// 格式化显示时间
        /// </summary>
        /// <param name="second"></param>
        /// <returns></returns>
        public static string FormatSecondToHHmmss(int second)
        {
            string str;
            // TotalHours includes whole days, so 90,000 seconds shows as "25h0m0s" rather than
            // wrapping at 24.
            var timeSpan = new TimeSpan(0, 0, second);
            var hours = (int)timeSpan.TotalHours; //含天数的总小时
            // Examples: 59 gives "59s", 65 gives "1m5s", and 3725 gives "1h2m5s".
            if (hours == 0 && timeSpan.Minutes == 0)
            {
                str = string.Format("{0}s", timeSpan.Seconds);
            }
            else
            {
                var hasHour = hours > 0;
                if (hours == 0 && timeSpan.Minutes > 0)
                {
                    str = string.Format("{0}m{1}s", timeSpan.Minutes, timeSpan.Seconds);
                }
                else
                {
                    if (hasHour)
                    {

                        str = string.Format("{0}h{1}m{2}s", hours, timeSpan.Minutes, timeSpan.Seconds);
                    }
                    else
                    {
                        str = string.Empty;
                    }

                }
            }

            return (str);
        }

        /// <summary>
        /// 获取网络图片
        /// </summary>
        /// <param name="Url">网址</param>
        ///<param name="CutEllipse">是否剪出圆</param>
        /// <returns></returns>
        public static Bitmap GetBytesImage(string Url, bool CutEllipse = false)
        {
            try
            {
                // Same 15-second timeouts and user agent as GetHttpResult, with a fixed Origin
                // header.
                var httpClient = new RestClient(Url);
                httpClient.UserAgent = PublicConfig.HTTP_UserAgent;
                httpClient.ReadWriteTimeout = 15000;
                httpClient.Timeout = 15000;
                var request = new RestRequest(Method.GET);
                request.AddHeader("Origin", "https://www.site.example");
                var response = httpClient.Execute(request);
                var Data = response.RawBytes;
                if (Data == null)
                {
                    return new Bitmap(0, 0);
                }
                // The MemoryStream is left open because a Bitmap built from a stream reads from
                // that stream for its whole lifetime.
                var ms = new MemoryStream(Data);
                var ImgData = System.Drawing.Image.FromStream(ms);
                //创建一个 图像矩形
                if (CutEllipse)
                {
                    // The new bitmap has the same size as the source, so the scale transform below
                    // is 1 on both axes.
                    var source = new System.Drawing.Size(ImgData.Width, ImgData.Height);
                    var rect = new Rectangle(0, 0, ImgData.Width, ImgData.Height);
                    var newBitmap = new Bitmap(source.Width, source.Height);
                    using (Graphics graphics = Graphics.FromImage(newBitmap))
                    {
                        using (var text = new System.Drawing.TextureBrush(ImgData, WrapMode.Clamp, rect))
                        {
                            text.ScaleTransform(newBitmap.Width / (float)rect.Width, newBitmap.Height / (float)rect.Height);
                            graphics.SmoothingMode = SmoothingMode.AntiAlias;
                            // Fills an ellipse inscribed in the image rectangle using the image as
                            // a texture. The corners outside the ellipse stay empty in the new
                            // bitmap.
                            graphics.FillEllipse(text, new Rectangle(System.Drawing.Point.Empty, source));
                        }
                    }
                    ImgData.Dispose();
                    return newBitmap;
                }
                ImgData.Dispose();
                // The decoded image is disposed and a Bitmap is built again from the same stream,
                // which is still open.
                var pic = new Bitmap(ms);
                return pic;
            }
            catch
            {
                // Any download or decode failure gives null.
                return null;
            }
        }

        /// <summary>
        /// 获取网络图片放到路径，并返回路径
        /// </summary>
        /// <param name="Url">网址</param>
        /// <param name="CutEllipse">是否剪出圆</param>
        /// <returns></returns>
        public static string GetFileImage(string Url, bool CutEllipse = false)
        {
            // Unlike GetBytesImage, this has no try block, so network, decode and save errors
            // reach the caller.
            var httpClient = new RestClient(Url);
            httpClient.UserAgent = PublicConfig.HTTP_UserAgent;
            httpClient.ReadWriteTimeout = 15000;
            httpClient.Timeout = 15000;
            // The output path is the temp directory plus PublicConfig.Random, with no extension
            // added.
            string LableText = PublicConfig.TempDir + "\\" + PublicConfig.Random;
            var request = new RestRequest(Method.GET);
            var response = httpClient.Execute(request);
            var Data = response.RawBytes;
            // A response with no raw bytes gives null instead of a path.
            if (Data == null)
            {
                return null;
            }
            var ms = new MemoryStream(Data);
            System.Drawing.Image ImgData = System.Drawing.Image.FromStream(ms);

            //创建一个 图像矩形
            if (CutEllipse)
            {
                var source = new System.Drawing.Size(ImgData.Width, ImgData.Height);
                var rect = new Rectangle(0, 0, ImgData.Width, ImgData.Height);
                var newBitmap = new Bitmap(source.Width, source.Height);
                using (Graphics graphics = Graphics.FromImage(newBitmap))
                {
                    using (var text = new System.Drawing.TextureBrush(ImgData, WrapMode.Clamp, rect))
                    {
                        text.ScaleTransform(newBitmap.Width / (float)rect.Width, newBitmap.Height / (float)rect.Height);
                        graphics.SmoothingMode = SmoothingMode.AntiAlias;
                        graphics.FillEllipse(text, new Rectangle(System.Drawing.Point.Empty, source));
                    }
                }
                // The cropped image is written to the temp path and disposed. The caller receives
                // only the path.
                newBitmap.Save(LableText);
                newBitmap.Dispose();
                ImgData.Dispose();
                return LableText;
            }

            // Without cropping, the decoded image is saved as it is.
            ImgData.Save(LableText);
            ImgData.Dispose();
            return LableText;
        }

        /// <summary>
        /// 获取硬盘空间
        /// </summary>
        /// <param name="str_HardDiskName"></param>
        /// <returns></returns>
        public static long GetHardDiskSpace(string str_HardDiskName)
        {
            long HardDiskSpace;
            // Only the first character is used as the drive letter, so "d:\data" becomes "D:\",
            // which is the form DriveInfo.Name takes.
            if (str_HardDiskName.Length > 1)
            {
                str_HardDiskName = str_HardDiskName.Substring(0, 1);
            }
            // If no drive matches, int.MaxValue is returned instead of a real size.
            HardDiskSpace = int.MaxValue;
            str_HardDiskName = str_HardDiskName.ToUpper() + ":\\";
            DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
            foreach (DriveInfo drive in drives)
            {
                if (drive.Name == str_HardDiskName)
                {
                    HardDiskSpace = drive.TotalSize;
                }
            }
            return (HardDiskSpace);
        }

        /// <summary>
        /// 获取硬盘可用空间
        /// </summary>
        /// <param name="str_HardDiskName"></param>
        /// <returns></returns>
        public static long GetHardDiskFreeSpace(string str_HardDiskName)
        {
            long HardDiskSpace;
            if (str_HardDiskName.Length > 1)
            {
                str_HardDiskName = str_HardDiskName.Substring(0, 1);
            }
            // Same lookup as GetHardDiskSpace, returning free space for all users and int.MaxValue
            // if the drive is not found.
            HardDiskSpace = int.MaxValue;
            str_HardDiskName = str_HardDiskName.ToUpper() + ":\\";
            DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
            foreach (DriveInfo drive in drives)
            {
                if (drive.Name == str_HardDiskName)
                {
                    HardDiskSpace = drive.TotalFreeSpace;
                }
            }
            return (HardDiskSpace);
        }

        /// <summary>
        /// 检查下载目录
        /// </summary>
        /// <param name="filePath"></param>
        public static void CheckDownloadDir(string filePath)
        {
            try
            {
                // The path does not need to exist. Only its parent directory is created if it is
                // missing, and any error is ignored.
                var fileInfo = new FileInfo(filePath);
                if (fileInfo.Directory == null)
                {
                    return;
                }
                //创建文件
                if (!fileInfo.Directory.Exists)
                {
                    fileInfo.Directory.Create();
                }
            }
            catch
            {
            }
        }

        #region

        /// <summary>
        /// 设置默认版本9999
        /// </summary>
        public static void SetIEVer()
        {
            try
            {
                // The registry value is named after this process's executable file name.
                var fileName = Process.GetCurrentProcess().ProcessName + ".exe";
                var value = Microsoft.Win32.Registry.CurrentUser;
                //打开指定目录
                var regKey = value.OpenSubKey(
                    "SOFTWARE\\Microsoft\\Internet Explorer\\Main\\FeatureControl\\FEATURE_BROWSER_EMULATION",
                    Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
                // If the FeatureControl key does not exist, nothing is written.
                if (regKey == null) return;
                try
                {
                    // This value in FEATURE_BROWSER_EMULATION sets the rendering mode that
                    // WebBrowser controls hosted by this executable use.
                    regKey.SetValue(fileName, 9999);
                    value.Close();
                }
                catch (Exception ex)
                {
                    Console.Write(ex.Message);
                }
            }
            catch
            {
            }
        }

        //返回Base64;
        public static string GetBase64FromImage(Bitmap bmp)
        {
            string DataS;
            try
            {
                var ms = new MemoryStream();
                // The image is re-encoded as JPEG before the Base64 conversion, so transparency is
                // lost.
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                var Data = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(Data, 0, (int)ms.Length);
                ms.Close();
                DataS = Convert.ToBase64String(Data);
            }
            catch (Exception)
            {
                // Any failure is replaced by a generic exception with a fixed message, and the
                // original exception is not attached.
                throw new Exception("请检查服务器上是否安装图像组件");
            }
            return DataS;
        }

        #endregion
    }
}
