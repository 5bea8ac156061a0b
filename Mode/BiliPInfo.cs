/*
 * Describes one part of a video or anime episode to download, with its IDs, names, target folder
 * and stream format.
 */
namespace Mode
{
	public class BiliPInfo
	{
		public DownType Type = DownType.Flv;

		public int Av { get; set; }

		public int Cid { get; set; }

		public int[] Cids { get; set; }

		public int AnimeID { get; set; }

		public int AnimeCid { get; set; }

		public double PartNumber { get; set; }

		public int Quality { get; set; } = -1;

		public string PName { get; set; }

		public string Name { get; set; }

		/// <summary>
		/// True only when Type is Mp4, so the Flv default makes it false.
		/// </summary>
		public bool IsMp4
		{
			get { return Type == DownType.Mp4; }
		}

		public string Mp3Url { get; set; }

		public string DirPath { get; set; }

		public string Provinces { get; set; }
	}
}
