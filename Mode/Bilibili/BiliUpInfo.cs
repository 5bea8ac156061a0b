/*
 * Maps a JSON response whose "data" object holds a "face" string onto nested classes, so
 * Newtonsoft.Json puts the avatar address in Data.Face.
 */
using Newtonsoft.Json;

namespace Mode {
    namespace Bilibili {
        public class BiliUpInfo {
            public class BiliUpInfo_Data {
                /// <summary>
                /// 头像地址
                /// </summary>
                [JsonProperty("face")]
                public string Face { get; set; }
            }
            /// <summary>
            /// Up的数据
            /// </summary>
            [JsonProperty("data")]
            public BiliUpInfo_Data Data { get; set; }
        }

    }
}
