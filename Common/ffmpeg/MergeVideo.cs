/*
 * Runs ffmpeg on a background thread to join media files into one output without re-encoding. It
 * either concatenates a list of files or muxes several inputs, such as separate video and audio,
 * into one container. A constructor fixes the inputs, a temporary output path beside the target
 * and an expected size, and Start then picks the worker. While ffmpeg runs, a second thread reads
 * its stderr to update the progress fields. FinishMerge, reachable from either thread, renames the
 * temporary output to the target and deletes the inputs, and isComplete makes later calls return
 * early.
 */
#pragma warning disable
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.IO;
using System.Windows.Forms;
using System.Linq;

namespace Common.ffmpeg {
	public class MergeVideo {
		/// <summary>
		/// Status fields written by the worker threads: isComplete marks the end of work, isExit is
		/// set only after the output was moved into place, and isError with errStr reports a
		/// failure.
		/// </summary>
		public bool isComplete;
		public bool isExit;
		public bool isError;
		public string errStr;
		public string progressStr;
		public float progress;
		readonly List<string> videoFile = new List<string>();
		readonly string inputConfig = "";
		readonly string saveFilePath;
		readonly string saveFilePathTmp;
		readonly bool videoAndAudio;
		readonly string ffmpegFilePath = PublicConfig.FFMPEGFilePath;
		/// <summary>
		/// Expected total size; the list constructor stores it in KiB to match ffmpeg's size
		/// readout, while the other constructor keeps the given length unchanged.
		/// </summary>
		readonly long fileSize = 0;
		readonly Process pro = new Process();
		/// <param name="_fromFilePath">正在下载的临时文件目录</param>
		public MergeVideo(string _fromFilePath, string _saveFilePath, long _length) {
			inputConfig = _fromFilePath;
			saveFilePath = _saveFilePath;
			// The temporary output sits in the target's folder with a random name but the same
			// extension, e.g. "movie.mp4" becomes "<random>.tmp.mp4", so ffmpeg still infers the
			// right container.
			saveFilePathTmp = Path.GetDirectoryName(saveFilePath) + "/" + PublicConfig.Random + ".tmp" + Path.GetExtension(saveFilePath);
			fileSize = _length;

			errStr = "";
			progressStr = "";
		}

		public MergeVideo(List<string> _files, string _saveFilePath, bool _videoAndAudio = false) {
			errStr = "";
			progressStr = "";
			videoFile = new List<string>();
			inputConfig = "";
			ffmpegFilePath = PublicConfig.FFMPEGFilePath;
			fileSize = 0;
			pro = new Process();

			videoAndAudio = _videoAndAudio;
			saveFilePath = _saveFilePath;
			videoFile = _files;
			saveFilePathTmp = Path.GetDirectoryName(saveFilePath) + "/" + PublicConfig.Random + ".tmp" + Path.GetExtension(saveFilePath);
			// Concat mode needs a list file; muxing mode passes each file as its own -i argument
			// instead.
			if (!_videoAndAudio) {
string configPath = PublicConfig.TempDir + "/" + PublicConfig.Random + ".config";
				inputConfig = configPath;
				NewC.CheckDownloadDir(configPath);
				File.WriteAllText(configPath, this.InputConfig(_files));
			}

			foreach (string file in _files) {
				fileSize += new FileInfo(file).Length;
			}

			// e.g. three 1 MiB inputs: 3145728 bytes / 1024 = 3072 KiB.
			fileSize = fileSize / 1024;
		}

		private string InputConfig(List<string> files) {
			StringBuilder s = new StringBuilder();
			foreach (string t in files) {
				// One "file '<path>'" line per input, the format read by ffmpeg's concat demuxer.
				s.Append("file '" + t + "'" + Environment.NewLine);
			}
			return s.ToString();
		}

		public void Start() {
			if (this.videoAndAudio) {
				Thread t = new Thread(ThreadStartMergeVideoAndAudio);
				t.IsBackground = true;
				t.Start();
				return;
			}
			Thread thread = new Thread(ThreadStart);
			thread.IsBackground = true;
			thread.Start();
		}

		private void ThreadStartMergeVideoAndAudio() {
			int j = 0;
			while (true) {
				//先将文件移动到临时目录，生成下载完成的文件到指定位置
				NewC.CheckDownloadDir(saveFilePath);

				string command = "";
				foreach (string child in videoFile) {
					command += "-i \"" + child + "\" ";
				}
				// -c copy muxes the streams without re-encoding, and -y overwrites a leftover
				// temporary file.
				command += "-c copy -y \"" + saveFilePathTmp + "\"";
				try {
					pro.StartInfo.FileName = ffmpegFilePath;
					pro.StartInfo.Arguments = command;
					pro.StartInfo.UseShellExecute = false;
					pro.StartInfo.CreateNoWindow = true;
					pro.StartInfo.RedirectStandardError = true;
					pro.Start();

					Thread thread = new Thread(ThreadStartMergeProgress);
					thread.IsBackground = true;
					thread.Start();
					pro.WaitForExit();
					pro.Close();

					//生成的文件没有大小时，重新合并
					if (new FileInfo(saveFilePathTmp).Length == 0 && j < 5) {
						j++;
						continue;
					}

					this.FinishMerge();
				} catch (Exception e) {
					isComplete = isError = true;
					errStr = e.Message;
				}
				return;
			}
		}

		/// <summary>
		/// 将多个视频文件合并为一个
		/// </summary>
		private void ThreadStart() {
			//先将文件移动到临时目录，生成下载完成的文件到指定位置
			NewC.CheckDownloadDir(saveFilePath);
			try {
				pro.StartInfo.FileName = ffmpegFilePath;
				// -safe 0 lets the list hold absolute paths, and aac_adtstoasc rewrites AAC
				// headers so the audio fits containers such as MP4.
				pro.StartInfo.Arguments = "-f concat -safe 0 -i \"" + inputConfig + "\" -c copy -absf aac_adtstoasc -y \"" + saveFilePathTmp + "\"";
				pro.StartInfo.UseShellExecute = false;
				pro.StartInfo.CreateNoWindow = true;
				pro.StartInfo.RedirectStandardError = true;
				pro.Start();

				Thread thread = new Thread(ThreadStartMergeProgress);
				thread.IsBackground = true;
				thread.Start();
				pro.WaitForExit();
				pro.Close();

				this.FinishMerge();
			} catch (Exception e) {
				isComplete = isError = true;
				errStr = e.Message;
			}
		}

		/// <summary>
		/// 计算进度
		/// </summary>
		private void ThreadStartMergeProgress() {
			MatchCollection mch;

			// Runs until FinishMerge sets isComplete; a null line at end of stream throws inside
			// the try and is swallowed, so the loop just spins every 10 ms until then.
			while (!this.isComplete) {
				try {

					string s = pro.StandardError.ReadLine();
					mch = Regex.Matches(s.ToLower(), @"(?<=size=)(.|\n)*?(?=kib)");

					if (mch.Count == 0) {
						mch = Regex.Matches(s.ToLower(), "UNREADABLE_PATTERN");
						if (mch.Count > 0) {
							this.FinishMerge();
						}
					}

					if (mch.Count > 0) {
						long currentSpanSize = Convert.ToInt64(mch[0].Groups[1].Value);

						// e.g. 1536 of 3072 KiB gives 50.0; anything above 100 is capped at 100.
						progress = (float)currentSpanSize / fileSize * 100;

						if (progress > 100) {
							progress = 100;
						}
						progressStr = String.Format("已合并{0}/{1} 进度:{2:0.0}%", currentSpanSize, fileSize, progress);
						Debug.WriteLine(progressStr);

						if (mch[0].ToString().Contains("time")) {
							this.FinishMerge();
						}
					}
				} catch { }
				Thread.Sleep(10);
			}
		}
		/// <summary>
		/// 合并完成后，将临时文件移动到保存位置，并删除下载的临时文件
		/// </summary>
		private void FinishMerge() {
			// Both the worker and the progress reader may call this; once isComplete is set, later
			// calls return early.
			if (this.isComplete) {
				return;
			}
			this.isComplete = true;
			// Any IO error, such as a locked file, is retried every second without limit; only
			// success or a missing temporary file leaves the loop.
			while (true) {
				try {
					#region 合并文件
					//没有生成合并后的文件（ffmpeg失败）时报错，不再重试
					if (!File.Exists(saveFilePathTmp)) {
						isError = true;
						errStr = "合并失败，没有生成文件：" + saveFilePathTmp;
						break;
					}
					if (File.Exists(saveFilePath)) File.Delete(saveFilePath);

					File.Move(saveFilePathTmp, saveFilePath);

					//下载的临时文件进行删除
					foreach (string child in this.videoFile.Where(child => !PublicConfig.Debug)) {
						File.Delete(child);
					}
					this.isExit = true;
					#endregion
				} catch (Exception e) {
					if (PublicConfig.Debug) {
						MessageBox.Show(e.ToString());
					}

					Thread.Sleep(1000);
					continue;
				}
				break;
			}
		}
	}
}
