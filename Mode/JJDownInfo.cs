/*
 * Plain settable record of one download's state: destination, progress, status and quality flags,
 * timing, and its BiliPInfo.
 */
using System;

namespace Mode
{
	public class JJDownInfo
	{
		public string ControlName { get; set; }

		public string Name { get; set; }

		public string FolderPath { get; set; }

		public DownType Type { get; set; }

		public double Progress { get; set; }

		public string SubText { get; set; }

		/// <summary>
		/// These three status flags are independent, and nothing here stops them being true
		/// together.
		/// </summary>
		public bool IsComplete { get; set; }

		public bool IsError { get; set; }

		public bool IsPause { get; set; }

		public string Path { get; set; }

		public bool Is1080P { get; set; }

		public bool Have1080P { get; set; }

		public bool Is4K { get; set; }

		public bool IsHDR { get; set; }

		public int UseTime { get; set; }

		public DateTime StartTime { get; set; }

		public DateTime CompleteTime { get; set; }

		public BiliPInfo Pinfo { get; set; }
	}
}
