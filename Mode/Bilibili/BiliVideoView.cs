/*
 * Describes a video's JSON for Newtonsoft.Json. Plain string and Uri values map straight onto
 * properties, and the per-page entries go into a dictionary keyed by the "list" object's property
 * names. The upload time is kept as raw text in a private field and is parsed into a DateTime only
 * when CreatedAt is read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

namespace Mode
{
    namespace Bilibili
    {
        /// <summary>
        /// BiliBili视频json数据模型
        /// </summary>
        public class BiliVideoView
        {
            /// <summary>
            /// One value of the "list" dictionary; Page is a double, so a JSON 1 reads as 1.0.
            /// </summary>
            public class BiliVideoView_ListItem
            {
                /// <summary>
                /// 页码
                /// </summary>
                [JsonProperty("page")]
                public double Page { get; set; }
                /// <summary>
                /// 视频名称
                /// </summary>
                [JsonProperty("part")]
                public string Part { get; set; }
                /// <summary>
                /// A uint holds only 0 to 4294967295, so a negative or larger cid cannot be
                /// deserialized into this property.
                /// </summary>
                [JsonProperty("cid")]
                public uint CID { get; set; }

            }
            /// <summary>
            /// 视频类型
            /// </summary>
            [JsonProperty("typename")]
            public string TypeName { get; set; }
            /// <summary>
            /// 视频标题
            /// </summary>
            [JsonProperty("title")]
            public string Title { get; set; }
            /// <summary>
            /// 视频描述
            /// </summary>
            [JsonProperty("description")]
            public string Description { get; set; }
            /// <summary>
            /// 视频预览画面
            /// </summary>
            [JsonProperty("pic")]
            public Uri Pic { get; set; }
            /// <summary>
            /// 视频UP
            /// </summary>
            [JsonProperty("author")]
            public string Author { get; set; }
            /// <summary>
            /// 视频UP头像地址
            /// </summary>
            [JsonProperty("face")]
            public string Face { get; set; }
            /// <summary>
            /// 视频上传时间
            /// </summary>
            [JsonProperty("created_at")]
            private readonly string _created;

            /// <summary>
            /// 视频上传时间
            /// </summary>
            [JsonIgnore]
            public DateTime CreatedAt
            {
                // The text is parsed again on every read, so a bad created_at shows up here rather
                // than at deserialization.
                get
                {
                    // Only an exact match such as "2020-01-05 08:30:00" parses; anything else
                    // throws FormatException, and a null field throws ArgumentNullException.
                    return DateTime.ParseExact(_created, "yyyy-MM-dd HH:mm:ss", CultureInfo.InstalledUICulture);
                }
            }

            /// <summary>
            /// 视频分类
            /// </summary>
            [JsonProperty("list")]
            public Dictionary<string, BiliVideoView_ListItem> List { get; set; }
        }
    }
}
