using System;
using System.Collections.Generic;
using System.Linq;
using Mode;
using Mode.Bilibili;
using Newtonsoft.Json.Linq;

namespace Dal
{
    /// <summary>
    /// 解析视频信息接口返回的数据
    /// </summary>
    public static class Data
    {
        /// <summary>
        /// 解析视频信息
        /// </summary>
        /// <param name="json">接口返回的json</param>
        /// <param name="av">视频ID</param>
        /// <param name="isNeedChange">true：签名的view接口；false：x/web-interface/view接口</param>
        public static BiliVideo ParseData(string json, int av, bool isNeedChange)
        {
            JObject obj = JObject.Parse(json);
            var video = new BiliVideo { Av = av, DownLoadData = new List<BiliPInfo>() };
            IEnumerable<Tuple<double, string, uint>> pages;
            if (isNeedChange)
            {
                var view = obj.ToObject<BiliVideoView>();
                if (view.List == null || view.List.Count == 0 || view.Title == null)
                {
                    throw new Exception("视频获取失败");
                }
                video.Title = view.Title;
                video.Description = view.Description ?? "";
                video.Img = view.Pic == null ? "" : view.Pic.ToString();
                video.Up = view.Author ?? "";
                video.UpImage = view.Face;
                video.Mid = (string)obj["mid"];
                video.Sort = view.TypeName;
                video.BilibiliTime = Common.NewC.ConvertDateTimeInt(view.CreatedAt);
                pages = view.List.Values.Select(p => Tuple.Create(p.Page, p.Part, p.CID));
            }
            else
            {
                var data = obj["data"] as JObject;
                if ((int?)obj["code"] != 0 || data == null)
                {
                    throw new Exception("视频获取失败");
                }
                var videoData = data.ToObject<BiliHtmlInitialState.BiliHtmlInitialState_VideoData>();
                if (videoData.Pages == null || videoData.Pages.Length == 0)
                {
                    throw new Exception("视频获取失败");
                }
                video.Title = (string)data["title"] ?? "";
                video.Description = (string)data["desc"] ?? "";
                video.Img = (string)data["pic"] ?? "";
                video.Up = (string)data["owner"]?["name"] ?? "";
                video.UpImage = (string)data["owner"]?["face"];
                video.Mid = (string)data["owner"]?["mid"];
                video.Sort = (string)data["tname"];
                video.BilibiliTime = (long?)data["pubdate"] ?? 0;
                pages = videoData.Pages.Select(p => Tuple.Create(p.Page, p.Part, p.CID));
            }
            foreach (var page in pages.OrderBy(p => p.Item1))
            {
                video.DownLoadData.Add(new BiliPInfo
                {
                    Av = av,
                    Cid = (int)page.Item3,
                    PartNumber = page.Item1,
                    PName = page.Item2 ?? "",
                    Name = video.Title
                });
            }
            video.Cid = video.DownLoadData[0].Cid;
            return video;
        }
    }
}
