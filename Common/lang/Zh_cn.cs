using System.Collections.Generic;

namespace Common.lang
{
    public static class Zh_cn
    {
        public static Dictionary<string, string> Default = new Dictionary<string, string>()
        {
            { "VipOnly", "该视频为大会员专享，请登录大会员账号后下载" },
            { "AreaLimit", "该视频有地区限制，无法在当前地区下载" },
            { "DiskSpaceNotEnough", "磁盘空间不足" },
            { "Mp3TooShort", "生成的MP3时长不足原文件的70%（原文件{MaxSize}秒，MP3 {SavedSize}秒）" }
        };
    }
}
