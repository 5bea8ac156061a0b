using System.Collections.Generic;

namespace Dal
{
    /// <summary>
    /// Dal程序集的字符串表（id -> 字符串）
    /// </summary>
    public static class ResourceProvider
    {
        public static class Messages
        {
            private static readonly Dictionary<int, string> Strings = new Dictionary<int, string>()
            {
                //AV/BV
                { 120, "av{0}" }, { 134, "BV" },
                //视频信息
                { 142, "appkey=8e9fc618fbd41e28&id={0}&page={1}&ts={2}" },
                { 334, "api.bilibili.com/view?" }, { 388, "&sign=" }, { 404, "jjview-secret-0142" },
                { 506, "view_bilibili.json" }, { 614, "web_view_bilibili.json" },
                //下载地址解析
                { 876, "<result>" }, { 912, "</result>" }, { 950, "suee" },
                { 1128, "<video>.+?</video>" }, { 1178, ".+" }, { 1190, "<id>{0}</id>" },
                { 1218, "<dash>" }, { 1236, "</dash>" }, { 1256, "<audio>.+?</audio>" },
                { 1306, "<base_url>(.+?)</base_url>" }, { 1346, "&amp;" },
                { 1402, "\\w" },
                { 1410, "android" }, { 1428, "web" }, { 1448, "html5" }, { 1462, "mobile" }, { 1478, "app" }, { 1632, "default" },
                { 1488, "大会员专享" }, { 1502, "VipOnly" },
                { 1540, "地区限制" }, { 1566, "AreaLimit" },
                { 1616, "<mobile_only>1</mobile_only>" },
                { 1650, "<id>80</id>" }, { 1670, "<quality>80</quality>" }, { 1718, "<id>112</id>" }, { 1840, "<quality>112</quality>" },
                { 1870, "<id>120</id>" }, { 1890, "<quality>120</quality>" }, { 1938, "超清 4K" }, { 2010, "<format>flv4k</format>" },
                { 2040, "<id>125</id>" }, { 2060, "<quality>125</quality>" }, { 2108, "真彩 HDR" }, { 2180, "<format>hdrflv</format>" },
                { 1790, "<id>127</id>" },
                { 2210, "<url>(.+?)</url>" }, { 2266, "_url>(.+?)</" }, { 2310, "mcdn" },
                //收藏夹、UP主、番剧
                { 2588, "{0}api.bilibili.com/x/v3/fav/resource/list?up_mid={1}&media_id={2}&pn={3}&ps=30" },
                { 2856, "bvid" },
                { 3538, "\"media_id\":(\\d+)," }, { 3586, "\"mediaId\":(\\d+)" }, { 3616, "media_id=(\\d+)" }, { 3646, "/md(\\d+)" },
                { 4046, "\n" }, { 4052, "\r" }, { 4160, "season_title" }, { 4312, "main_section" },
                { 4522, "ep_id" }, { 4536, "link" }, { 4562, "https://www.bilibili.com/video/{0}?ep={1}" }, { 4580, "id" },
                //播放地址
                { 4712, "jjapp0appkey4712" }, { 4748, "jjapp-secret-4748" },
                { 5580, "jjmobile0key5580" }, { 5616, "jjmobile-secret-5616" },
                { 4816, "appkey" }, { 4832, "otype" }, { 4846, "xml" }, { 5684, "xml" }, { 4856, "platform" },
                { 4872, "ver" }, { 4898, "4" }, { 4904, "session" }, { 4916, "quality" }, { 4950, "qn" }, { 5916, "preferqn" },
                { 4924, "80" }, { 4932, "112" }, { 4942, "64" }, { 5930, "3" }, { 5936, "2" },
                { 5696, "ts" }, { 5704, "device" }, { 5720, "phone" }, { 5738, "expire" }, { 5754, "mid" }, { 5778, "mobiapp" },
                { 5798, "npcybs" }, { 5814, "actionkey" }, { 5836, "buvid" }, { 5850, "channel" }, { 5870, "build" }, { 5884, "5520400" },
                { 5902, "fnver" },
                { 4974, "interface.bilibili.com/playurl?" }, { 5476, "interface.bilibili.com/v2/playurl?" }, { 5942, "app.bilibili.com/x/playurl?" },
                { 5052, "api.bilibili.com/x/player/playurl?bvid={0}&cid={1}&qn={2}&otype=xml&fnval=16&session={3}" },
                { 5266, "api.bilibili.com/pgc/player/web/playurl?bvid={0}&cid={1}&qn={2}&otype=xml&fnval=16&session={3}" },
                //多线程下载
                { 9798, "Referer" }, { 10478, "https://www.bilibili.com/video/av{0}/" }, { 10752, "Cookie" }, { 10768, "Range" },
                { 10782, "bytes={0}-{1}" }, { 10394, "{0}_{1}.part" }, { 10626, ".part" }, { 10586, "{0}_{1}-{2}.block" },
                { 10554, "backup" }, { 10266, "DiskSpaceNotEnough" }, { 10236, "没有可用的下载地址" }, { 10644, "下载失败" },
                { 10166, "下载地址：" }, { 10188, "文件已存在" }, { 10356, "线程数：{0}" }, { 10426, "分段：{0}-{1}" },
                { 10562, "使用地址：" }, { 10656, " 下载失败" }, { 10688, "没有下载地址" }, { 10716, " 已存在" }, { 10812, " 下载完成" },
                { 10824, "{0} 错误次数超过{1}" }, { 10866, "{0} 错误{1}/{2}" }, { 10902, "重新获取下载地址" }, { 10944, "线程完成：" },
                { 10962, "全部完成" }, { 11004, "正在合并" }, { 11024, "合并{0}/{1}" }, { 11062, "删除失败：" }, { 11092, " 文件：" },
                { 11104, "合并出错：" }, { 11124, " 合并完成" },
                //验证码
                { 2504, "0" }, { 12248, "1" }, { 12264, "5" }, { 12270, "6" }, { 12276, "7" }, { 12282, "8" }, { 12288, "9" },
                { 11538, "+" }, { 8292, "-" }, { 12254, "0+$" },
                //用户
                { 15260, "https://api.bilibili.com/x/web-interface/nav" }, { 15346, "{\"code\":0,\"data\":{}}" },
                { 15602, "isLogin" }, { 15690, "score" }, { 15788, "vipType" }, { 15806, "vipStatus" }
            };

            public static string Lookup(int id)
            {
                return Strings[id];
            }
        }
    }
}
