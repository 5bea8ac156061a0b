/*
 * One download segment, with its size, length and order, and arrays of video and audio addresses.
 */
namespace Mode
{
	public class DownInfoDurl
	{
		public long Size { get; set; }

		public long Length { get; set; }

		public int Order { get; set; }

		public string[] Urls { get; set; }

		public string[] AudioUrls { get; set; }

		public bool VideoAndAudio { get; set; }
	}
}
