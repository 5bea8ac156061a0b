using System.Collections.Generic;
using System.ComponentModel;

namespace Mode
{
    /// <summary>
    /// 视频信息
    /// </summary>
    public class BiliVideo
    {
        #region 原始数据
        /// <summary>
        /// This has no initializer, so it stays null until set. Title, Up, Description and the
        /// image fields start as empty strings instead.
        /// </summary>
        public string SubSort { get; set; }

        /// <summary>
        /// Like SubSort, this stays null when never assigned.
        /// </summary>
        public string Sort { get; set; }

        /// <summary>
        /// This stays null when never assigned.
        /// </summary>
        public string GraphVersion { get; set; }

        /// <summary>
        /// As an int, this reads 0 when never set, so it can't show whether it was zero or never
        /// given.
        /// </summary>
        public int SqStatus { get; set; }

        /// <summary>
        /// UP主个人签名
        /// </summary>
        public string UpSign { get; set; }

        /// <summary>
        /// UP主ID
        /// </summary>
        public string Mid{get;set;}

        /// <summary>
        /// UP主头像
        /// </summary>
        public string UpImage { get; set; }

        /// <summary>
        /// 下载信息
        /// </summary>
        public List<BiliPInfo> DownLoadData { get; set; }

        /// <summary>
        /// 最后更新时间
        /// </summary>
        public int LastUpdateTime { get; set; }

        /// <summary>
        /// 唯一ID
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 视频ID
        /// </summary>
        public int Av { get; set; }

        /// <summary>
        /// 番剧ID
        /// </summary>
        public int MovieID { get; set; }

        /// <summary>
        /// 视频CID
        /// </summary>
        public int Cid { get; set; }

        /// <summary>
        /// 是否在视频上面显示一个图片
        /// </summary>
        public bool Top { get; set; }

        /// <summary>
        /// This reads 0 when never set. The class does not tie it to Top.
        /// </summary>
        public int TopTime { get; set; }

        /// <summary>
        /// 视频在非图片状态下显示的图片
        /// </summary>
        public string Img_Two { get; set; } = "";

        /// <summary>
        /// 视频时正常显示的图片
        /// </summary>
        public string Img { get; set; } = "";

        /// <summary>
        /// 添加时间
        /// </summary>
        public int AddTime { get; set; }

        /// <summary>
        /// b站时间戳
        /// </summary>
        public long BilibiliTime { get; set; }

        /// <summary>
        /// UP主名字
        /// </summary>
        public string Up { get; set; } = "";

        /// <summary>
        /// 视频介绍
        /// </summary>
        public string Description { get; set; } = "";

        /// <summary>
        /// 视频标题
        /// </summary>
        public string Title { get; set; } = "";
        #endregion
    }
}
