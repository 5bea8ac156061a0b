/*
 * Converts a video to H.264 by running the external ffmpeg tool on a background thread and
 * reporting progress through public fields that callers poll. The constructor first renames the
 * source to a temporary ".mp4" path, so ffmpeg reads that copy and writes its output back under
 * the original name. RunProcess starts ffmpeg with stderr redirected and spawns StreamRead, which
 * parses each log line for the total duration and the current position. SaveFile runs once, either
 * from StreamRead or after the process exits, guarded by isComplete.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace Common.ffmpeg
{
    /*
     * 转换视频编码格式 可将其他格式的视频转换成h.264视频，实际为转换成mp4 
     */
    public class FormatMp4
    {
        /// <summary>
        /// 是否完成标志
        /// </summary>
        public bool isComplete;

        /// <summary>
        /// 是否退出
        /// </summary>
        public bool isExit;

        /// <summary>
        /// 出错标志
        /// </summary>
        public bool isError;

        /// <summary>
        /// 错误信息
        /// </summary>
        public string errStr;

        /// <summary>
        /// 兼容桌面进度
        /// </summary>
        public string progressStr;

        /// <summary>
        /// 进度
        /// </summary>
        public float progress;

        /// <summary>
        /// 源文件路径
        /// </summary>
        private readonly string fromFilePath;

        /// <summary>
        /// 输出文件路径
        /// </summary>
        private readonly string outputFilePath;

        /// <summary>
        /// 工具包路径
        /// </summary>
        private readonly string ToolFilePath;

        private long msTotallong;

        private Process p;

        /// <summary>
        /// Moves the file at once, so any IO failure throws here to the caller; e.g. "a.avi"
        /// becomes input "a.avi.mp4" and output "a.avi".
        /// </summary>
        public FormatMp4(string _fromFilePath)
        {
            errStr = "";
            progressStr = "";
            ToolFilePath = PublicConfig.FFMPEGFilePath;
            msTotallong = 0;
            p = new Process();
            string _tempFilePath = _fromFilePath + ".mp4";
            if (File.Exists(_tempFilePath))
            {
                File.Delete(_tempFilePath);
            }
            File.Move(_fromFilePath, _tempFilePath);
            fromFilePath = _tempFilePath;
            outputFilePath = _fromFilePath;
        }

        /// <summary>
        /// Wraps each item in double quotes with no separator, so ["a","b"] yields "\"a\"\"b\"".
        /// </summary>
        private string JoinArgs(List<string> args)
        {
            StringBuilder _sb = new StringBuilder();
            foreach (string item in args)
            {
                _sb.Append("\"" + item + "\"");
            }
            return _sb.ToString();
        }

        /// <summary>
        /// Returns immediately; the background thread does not keep the application alive.
        /// </summary>
        public void Start()
        {
            Thread _objThread = new Thread(new ThreadStart(RunProcess));
            _objThread.IsBackground = true;
            _objThread.Start();
        }

        private void RunProcess()
        {
            NewC.CheckDownloadDir(outputFilePath);
            try
            {
                p.StartInfo.FileName = ToolFilePath;
                // -y lets ffmpeg overwrite the output path, and the trace log level produces the
                // verbose stderr lines that StreamRead parses.
                p.StartInfo.Arguments = string.Concat(new string[] { "-i ", "\"" + fromFilePath + "\"", " -vcodec h264 -y ", "\"" + outputFilePath + "\"", " -loglevel trace" });
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.RedirectStandardError = true;
                p.Start();
                Thread _streamReadThread = new Thread(new ThreadStart(StreamRead));
                _streamReadThread.IsBackground = true;
                _streamReadThread.Start();
                p.WaitForExit();
                p.Close();
                // StreamRead may already have called SaveFile; the isComplete guard turns this
                // second call into a no-op.
                SaveFile();
            }
            catch (Exception ex)
            {
                // Setting isComplete also ends the StreamRead loop.
                isComplete = isError = true;
                errStr = ex.Message;
            }
        }

        private void StreamRead()
        {
            MatchCollection _matches = null;

            while (!isComplete)
            {
                try
                {
                    // At end of stream ReadLine gives null, ToLower then throws, and the empty
                    // catch keeps the loop polling every 10 ms until isComplete is set.
                    string _strLog = p.StandardError.ReadLine();
                    _matches = Regex.Matches(_strLog.ToLower(), "duration: (.*?), start");
                    if (_matches.Count > 0)
                    {
                        // Captures the text between "duration: " and ", start", such as
                        // "00:01:30.00".
                        msTotallong = ConvertTimeSpan(_matches[0].Groups[1].Value);
                    }
                    _matches = Regex.Matches(_strLog.ToLower(), "帧的大小:(.*?)最小的堆需要一个");
                    if (_matches.Count > 0)
                    {
                        long _millisecond = ConvertTimeSpan(_matches[0].Groups[1].Value);
                        // If no duration line has been seen yet, msTotallong is 0 and the float
                        // division gives infinity or NaN.
                        progress = (float)_millisecond / (float)msTotallong * 100f;
                        progressStr = string.Format("{0}，总时间{1}，转换进度{2:f2}%", _millisecond, msTotallong, progress);
                        // The matched text always contains this phrase, so every match calls
                        // SaveFile.
                        if (_matches[0].ToString().Contains("最小的堆需要一个"))
                        {
                            SaveFile();
                        }
                    }
                }
                catch (Exception ex) { }
                Thread.Sleep(10);
            }
        }

        private void SaveFile()
        {
            // Makes the method idempotent across the reader thread and the process thread.
            if (isComplete)
            {
                return;
            }
            // If ffmpeg wrote no output, the temporary file is renamed back, restoring the source
            // under its original name.
            if (!File.Exists(outputFilePath))
            {
                File.Move(fromFilePath, outputFilePath);
            }
            if (File.Exists(fromFilePath))
            {
                File.Delete(fromFilePath);
            }
            isComplete = true;
            isExit = true;
        }

        private long ConvertTimeSpan(string str)
        {
            // Prefixing a date lets Convert.ToDateTime parse a bare time-of-day string before
            // NewC.ConvertDateTimeInt converts the shifted value.
            str = "1970-01-01T" + str;
            DateTime time = Convert.ToDateTime(str);
            return NewC.ConvertDateTimeInt(time.AddHours(8));
        }
    }
}
