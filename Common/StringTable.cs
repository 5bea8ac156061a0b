using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Common程序集的字符串表（id -> 字符串）
    /// </summary>
    public static class StringTable
    {
        private static readonly Dictionary<int, string> Strings = new Dictionary<int, string>()
        {
            { 252, "{0}{1}" },
            { 268, "Language" },
            { 298, "zh-cn" },
            { 312, "\\n" },
            { 324, "\n" },
            { 332, ".txt" },
            { 344, "zh-cn.txt" },
            { 366, "\",\"" },
            { 374, "\",\r\n\"" },
            { 386, "\\" },
            { 392, "zh-hk" },
            { 406, "zh-tw" },
            { 420, "en-us" },
            { 434, "ja-jp" },
            { 25060, "\"" },
            { 49844, "Mp3TooShort" },
            { 91506, "duration: (.*?), start" },
            { 91566, "(time=)(\\d+:\\d+:\\d+\\.\\d+)" },
            { 91632, "{0}/{1} {2:f2}%" },
            { 91702, "1970-01-01 " },
            { 91728, " -i \"" },
            { 91742, "\" -vn -y \"" },
            { 91752, "{MaxSize}" },
            { 91776, "{SavedSize}" }
        };

        public static string Lookup(int id)
        {
            return Strings[id];
        }
    }
}
