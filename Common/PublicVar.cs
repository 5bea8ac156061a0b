using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Common
{
    /// <summary>
    /// 全局变量
    /// </summary>
    public static class PublicVar
    {
        /// <summary>
        /// 随机数（PublicConfig初始化时会用到，放在最前）
        /// </summary>
        public static Random Random = new Random();

        /// <summary>
        /// 历史记录 键-值
        /// </summary>
        public static Dictionary<string, string> Histroy = ReadJson<Dictionary<string, string>>(() => PublicConfig.HistoryPath);

        /// <summary>
        /// 历史记录的顺序
        /// </summary>
        public static List<string> HistoryList = ReadJson<List<string>>(() => PublicConfig.HistoryListPath);

        /// <summary>
        /// 程序是否退出
        /// </summary>
        public static bool IsExit = false;

        /// <summary>
        /// 每个cid成功的解析方式
        /// </summary>
        public static Dictionary<int, string> ParseType = new Dictionary<int, string>();

        /// <summary>
        /// 当前用户信息
        /// </summary>
        public static Mode.BiliUserInfo UserInfo = new Mode.BiliUserInfo();

        /// <summary>
        /// 限速用的已下载长度
        /// </summary>
        public static long DownLength = 0;

        /// <summary>
        /// 读取History.SaveHistory保存的文件，没有时返回空集合
        /// （路径用委托取，Mono在编译静态构造时不会提前初始化PublicConfig，PublicConfig又要用Random）
        /// </summary>
        private static T ReadJson<T>(Func<string> pathOf) where T : new()
        {
            try
            {
                string path = pathOf();
                if (File.Exists(path))
                {
                    T value = JsonToDictionary.JsonToObject<T>(File.ReadAllText(path, Encoding.UTF8));
                    if (value != null)
                    {
                        return value;
                    }
                }
            }
            catch
            {
            }
            return new T();
        }
    }
}
