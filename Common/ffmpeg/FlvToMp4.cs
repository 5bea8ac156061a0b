/*
 * Converts a source video into an .mp4 beside it by running ffmpeg on a background thread, then
 * deletes the source once ffmpeg exits with code 0. Start spawns the worker. Run launches ffmpeg
 * and waits for it, while ReadProcess, on a second thread, turns ffmpeg's stderr into progressStr.
 * The threads share the flags: _isError stops the reader loop and guards the deletion, and isExit
 * tells callers the job has ended, whether it succeeded or not.
 */
namespace Common.ffmpeg {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;

    public class FlvToMp4
    {
        private bool _isError;
        public bool isExit;
        private bool IsParse;
        public string progressStr = "";
        private float progressValue;
        private readonly string RealFilePath = "";
        private readonly string SaveFilePath = "";
        private readonly string ToolPath = PublicConfig.FFMPEGFilePath;
        private long videoTime;
        private readonly Process videoToMp4Process = new Process();

        public FlvToMp4(string fromFilePath)
        {
            this.RealFilePath = fromFilePath;
            // Only the extension changes, so "a/clip.flv" becomes "a/clip.mp4". The -y argument
            // lets ffmpeg overwrite an existing file at that path.
            this.SaveFilePath = Path.ChangeExtension(fromFilePath, ".mp4");
        }

        private string FilePath(IEnumerable<string> files)
        {
            StringBuilder builder = new StringBuilder();
            foreach (string str in files)
            {
                builder.Append("file '" + str + "'" + Environment.NewLine);
            }
            return builder.ToString();
        }

        public void Start()
        {
            Thread thread = new Thread(delegate () {
                this.Run();
            });
            thread.IsBackground = true;
            thread.Start();
        }

        private void Run()
        {
            NewC.CheckDownloadDir(this.SaveFilePath);
            try
            {
                this.videoToMp4Process.StartInfo.FileName = this.ToolPath;
                this.videoToMp4Process.StartInfo.Arguments = string.Concat(new object[] { "-y -i \"", this.RealFilePath, "\" \"", this.SaveFilePath, "\"" });
                this.videoToMp4Process.StartInfo.UseShellExecute = false;
                this.videoToMp4Process.StartInfo.CreateNoWindow = true;
                this.videoToMp4Process.StartInfo.RedirectStandardError = true;
                this.videoToMp4Process.Start();
                // The reader thread starts only after Start, because StandardError exists only
                // once the process is running.
                Thread thread = new Thread(delegate () {
                    this.ReadProcess();
                });
                thread.IsBackground = true;
                thread.Start();
                this.videoToMp4Process.WaitForExit();
                // ExitCode is read before Close, because Close releases the process information.
                int exitCode = this.videoToMp4Process.ExitCode;
                this.videoToMp4Process.Close();
                //转换失败时保留源文件
                if (exitCode != 0)
                {
                    throw new Exception("ffmpeg exit code " + exitCode);
                }
                this.ExeCommand();
            }
            catch (Exception)
            {
                // Any failure, including a nonzero exit code, sets all three flags. This stops
                // ReadProcess and ends the job with the source kept.
                this._isError = this.IsParse = this.isExit = true;
            }
        }

        private void ReadProcess()
        {
            while (!this._isError)
            {
                try
                {
                    string str = this.videoToMp4Process.StandardError.ReadLine();
                    if (str != null)
                    {
                        // ffmpeg reports "Duration: 00:01:30.50". Lowercasing lets this pattern
                        // match it, and the fraction is dropped, which gives 90.
                        MatchCollection matchs = Regex.Matches(str.ToLower(), @"duration: (\d+:\d+:\d+)");
                        if (matchs.Count > 0)
                        {
                            this.videoTime = GetTotalTime(matchs[0].Groups[1].Value);
                        }
                        matchs = Regex.Matches(str.ToLower(), @"time=(\d+:\d+:\d+)");
                        if (matchs.Count > 0)
                        {
                            long currentTime = GetTotalTime(matchs[0].Groups[1].Value);
                            // With time=00:00:45 and a duration of 90, this gives 50, shown as
                            // "45/90  50%". If no duration was parsed, videoTime is 0, and float
                            // division yields infinity or NaN instead of throwing.
                            this.progressValue = ((float)currentTime) / ((float)this.videoTime) * 100f;
                            this.progressStr = string.Format("{0}/{1}  {2}%", currentTime, this.videoTime, this.progressValue);
                            if (matchs[0].ToString().Contains("END_OF_CONVERSION_MARKER"))
                            {
                                this.ExeCommand();
                            }
                        }
                    }
                }
                catch
                {
                }
                Thread.Sleep(10);
            }
        }

        private void ExeCommand()
        {
            if (this._isError)
            {
                return;
            }
            // Setting the flag first makes any later call return early, and it also ends the
            // reader loop.
            this._isError = true;
            // Deletion is retried with no delay until it succeeds or the application-wide
            // PublicVar.IsExit is set.
            while (!PublicVar.IsExit)
            {
                try
                {
                    File.Delete(this.RealFilePath);
                    break;
                }
                catch
                {
                }
            }
            this.isExit = true;
        }

        private static long GetTotalTime(string time)
        {
            // "01:02:03" parses to 3723 seconds. Any fractional part is truncated.
            return (long)TimeSpan.Parse(time).TotalSeconds;
        }
    }
}
