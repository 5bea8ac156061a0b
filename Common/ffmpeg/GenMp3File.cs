/*
 * Converts a source file to an MP3 by running the executable at PublicConfig.FFMPEGFilePath on a
 * background thread, and exposes progress and result through public fields that callers poll.
 * _start launches the conversion, while _work reads the tool's stderr on a second thread to
 * capture a total value and the running progress. After the conversion exits, _checkSize runs the
 * tool once more on the output file and compares the two totals. All command-line fragments, regex
 * patterns and message text come from StringTable by numeric id.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Threading;

// ReSharper disable once CheckNamespace
namespace Common.ffmpeg
{
    public class GenMp3File
    {
        /// <summary>
        /// Set true on both success and failure, and also ends the _work loop.
        /// </summary>
        public bool isComplete;
        public bool isError;
        public string errStr;
        public string progressStr;
        public float progress;
        private readonly string fromFilePath;
        private readonly string saveFilePath;
        private readonly string ffmpegPath;
        /// <summary>
        /// Written by the _work thread and read by _start only after workThread.Join, so the check
        /// sees the final value.
        /// </summary>
        private long _nMaxSize;
        /// <summary>
        /// A single Process object is reused: first for the conversion, then again in _getMaxSize
        /// for the probe run.
        /// </summary>
        private readonly Process _process;

        /// <summary>
        /// 生成MP3
        /// </summary>
        /// <param name="fromFilePath"></param>
        /// <param name="saveFilePath"></param>
        public GenMp3File(string fromFilePath, string saveFilePath)
        {
            progressStr = "";

            this.fromFilePath = fromFilePath;

            this.ffmpegPath = PublicConfig.FFMPEGFilePath;
            this.saveFilePath = saveFilePath;
            this._process = new Process();

            errStr = "";
        }

        /// <summary>
        /// 开始生成MP3
        /// </summary>
        public void Start()
        {
            // Returns at once; callers poll isComplete, isError and progress.
            Thread thread = new Thread(_start);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Whole MP3 Task
        /// </summary>
        private void _start()
        {
            NewC.CheckDownloadDir(saveFilePath);
            try
            {
                _process.StartInfo.FileName = ffmpegPath;
                // Joins table strings around the source and target paths.
                _process.StartInfo.Arguments =
                    string.Concat(new[] { _getString(91728), fromFilePath, _getString(91742), saveFilePath, _getString(25060) });
                _process.StartInfo.UseShellExecute = false; //不使用系统输入输出
                _process.StartInfo.CreateNoWindow = true; //不显示窗口
                _process.StartInfo.RedirectStandardError = true; //打开重定向输出
                _process.Start();

                // Reading stderr on its own thread lets WaitForExit proceed without the redirected
                // pipe filling and stalling the tool.
                Thread workThread = new Thread(_work);
                workThread.IsBackground = true;
                workThread.Start();

                _process.WaitForExit();
                workThread.Join(); //读完时长再关闭，否则时长检查拿不到原文件时长
                _process.Close();

                long nSavedSize = 0;
                // Runs a second tool invocation, so it must come after _process.Close has released
                // the first run.
                if (_checkSize(out nSavedSize))
                {
                    progress = 100;
                    isComplete = true;
                }
                else
                {
                    // Fills the message template with the expected and the saved totals.
                    errStr = Language.GetMsg(_getString(49844))
                        .Replace(_getString(91752), _nMaxSize.ToString())
                        .Replace(_getString(91776), nSavedSize.ToString());
                    isError = isComplete = true;
                }
            }
            catch (Exception ex)
            {
                isError = isComplete = true;
                errStr = ex.Message;
            }
        }

        /// <summary>
        /// 进度实时响应
        /// </summary>
        private void _work()
        {
            // Also stops when ReadLine returns null at end of stream.
            while (!isComplete)
            {
                try
                {
                    var tmpStr = _process.StandardError.ReadLine();
                    if (tmpStr == null) break;

                    // Group 1 of the first match gives the source total.
                    MatchCollection mc = Regex.Matches(tmpStr.ToLower(), _getString(91506));
                    if (mc.Count > 0)
                    {
                        _nMaxSize = _getLongSize(mc[0].Groups[1].Value);
                    }

                    // Group 2 is the current position; for example 30 against a total of 120 gives
                    // progress 25.
                    mc = Regex.Matches(tmpStr.ToLower(), _getString(91566));
                    if (mc.Count > 0)
                    {
                        long nCurSize = _getLongSize(mc[0].Groups[2].Value);

                        progress = (float)nCurSize / _nMaxSize * 100;

                        progressStr = string.Format(_getString(91632), nCurSize, _nMaxSize, progress);
                    }
                }
                catch
                {
                }
                // Pauses 10 ms between reads; exceptions from a bad line are swallowed and the
                // loop continues.
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// 检查生成文件的时长是否达到原文件的70%
        /// </summary>
        /// <param name="nSavedSize"></param>
        /// <returns></returns>
        private bool _checkSize(out long nSavedSize)
        {
            // For example, saved 60 against a source total of 100 is 60 percent, below 70, so the
            // check fails.
            nSavedSize = _getMaxSize();
            if (nSavedSize <= 0 || _nMaxSize <= 0)
            {
                // If either total could not be read, the output is accepted.
                return true;
            }
            return !((float)nSavedSize / _nMaxSize * 100 < 70);
        }

        /// <summary>
        /// 获取生成文件的时长
        /// </summary>
        /// <returns></returns>
        private long _getMaxSize()
        {
            try
            {
                _process.StartInfo.FileName = ffmpegPath;

                // Only the output path is passed, and the stderr text is searched with the same
                // pattern _work uses for the total.
                _process.StartInfo.Arguments = string.Concat(_getString(91728), saveFilePath, _getString(25060));
                _process.StartInfo.UseShellExecute = false;
                _process.StartInfo.CreateNoWindow = true;
                _process.StartInfo.RedirectStandardError = true;

                _process.Start();
                string getStr = _process.StandardError.ReadToEnd(); //先读完输出再等待退出，否则输出填满管道时会卡住
                _process.WaitForExit();
                _process.Close();

                MatchCollection mc = Regex.Matches(getStr.ToLower(), _getString(91506));

                if (mc.Count > 0)
                {
                    return _getLongSize(mc[0].Groups[1].Value);
                }
                return 0;
            }
            catch
            {
                // Any failure, including an unparsable value, yields 0, which _checkSize treats as
                // a pass.
                return 0;
            }
        }

        /// <summary>
        /// 将txt格式转为Long格式
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        private long _getLongSize(string txt)
        {
            // A table prefix is added so Convert.ToDateTime can parse the captured text; a
            // FormatException propagates to the caller.
            txt = _getString(91702) + txt;

            DateTime time = Convert.ToDateTime(txt);

            return NewC.ConvertDateTimeInt(time.AddHours(8));
        }

        private static string _getString(int id)
        {
            return StringTable.Lookup(id);
        }
    }
}
