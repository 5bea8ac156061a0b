/*
 * Holds deserialized JSON for a video: its pages, each with a cid, a page number and a part title.
 */
using Newtonsoft.Json;

namespace Mode.Bilibili
{
	public class BiliHtmlInitialState
	{
		public class BiliHtmlInitialState_VideoData
		{
			[JsonProperty("pages")]
			public BiliHtmlInitialState_VideoData_PagesItem[] Pages { get; set; }
		}

		public class BiliHtmlInitialState_VideoData_PagesItem
		{
			[JsonProperty("cid")]
			public uint CID { get; set; }

			[JsonProperty("page")]
			public double Page { get; set; }

			[JsonProperty("part")]
			public string Part { get; set; }
		}

		/// <summary>
		/// With no JsonProperty here, Newtonsoft.Json matches this key by name, ignoring case.
		/// </summary>
		public BiliHtmlInitialState_VideoData VideoData { get; set; }
	}
}
