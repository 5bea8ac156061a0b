using System.Collections.Generic;

namespace Common.lang
{
    public static class Zh_tw
    {
        public static Dictionary<string, string> Default = new Dictionary<string, string>()
        {
            { "VipOnly", "該影片為大會員專享，請登入大會員帳號後下載" },
            { "AreaLimit", "該影片有地區限制，無法在目前地區下載" },
            { "DiskSpaceNotEnough", "磁碟空間不足" },
            { "Mp3TooShort", "產生的MP3時長不足原檔案的70%（原檔案{MaxSize}秒，MP3 {SavedSize}秒）" }
        };
    }
}
