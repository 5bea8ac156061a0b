using System;

namespace Mode
{
    public class CheckResult
    {
        public enum CheckType
        {
            Error=-1, Video=0, Anime=1, Ep=2, Movie=3, SS=4, Media=5
        }

        #region 原始数据
        /// <summary>
        /// 数据
        /// </summary>
        public string Data { get; set; }

        /// <summary>
        /// 是否通过检查
        /// </summary>
        public bool Pass { get; set; }

        /// <summary>
        /// 类型 video=0 anime=1 ep=2 movie=3 ss=4 media=5
        /// </summary>
        public CheckType Type { get; set; }

        /// <summary>
        /// 数据的ID，根据类型的不同，可能是视频cid，也可能是番剧的epid，还可能是搜索到的ssid
        /// </summary>
        public int ID { get; set; }

        private readonly string _key;
        public string Key => _key;
        #endregion

        public CheckResult()
        {
            _key = Guid.NewGuid().ToString();
        }
    }
}
