/*
 * Groups the download segments for one CID with flags for 1080P, 4K, HDR and mobile streams.
 */
using System.Collections.Generic;
namespace Mode
{
	public class BiliDownInfo
	{
		public int CID { get; set; }

		public bool Is1080P { get; set; }

		public bool Is4K { get; set; } = false;

		public bool IsHDR { get; set; } = false;

		public bool IsMobile { get; set; } = false;

		public List<DownInfoDurl> Durls { get; set; }
	}
}
