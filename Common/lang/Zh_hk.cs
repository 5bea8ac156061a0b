using System.Collections.Generic;

namespace Common.lang
{
    public static class Zh_hk
    {
        public static Dictionary<string, string> Default = new Dictionary<string, string>()
        {
            { "VipOnly", "該視頻為大會員專享，請登錄大會員賬號後下載" },
            { "AreaLimit", "該視頻有地區限制，無法在當前地區下載" },
            { "DiskSpaceNotEnough", "磁盤空間不足" },
            { "Mp3TooShort", "生成的MP3時長不足原文件的70%（原文件{MaxSize}秒，MP3 {SavedSize}秒）" }
        };
    }
}
