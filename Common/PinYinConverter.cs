using System.Collections.Generic;
using System.Text;

namespace Common
{
    /// <summary>
    /// 汉字转拼音（只含程序用到的省份简称）
    /// </summary>
    public static class PinYinConverter
    {
        private static readonly Dictionary<char, string> Table = new Dictionary<char, string>()
        {
            { '京', "jing" }, { '皖', "wan" }, { '閩', "min" }, { '渝', "yu" }
        };

        public static string Get(string text)
        {
            var sb = new StringBuilder();
            foreach (char c in text)
            {
                sb.Append(Table.ContainsKey(c) ? Table[c] : c.ToString());
            }
            return sb.ToString();
        }
    }
}
