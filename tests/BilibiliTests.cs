using System;
using System.Linq;
using Common;
using Dal;
using Mode;
using Xunit;

[Collection("stand-in")]
public class BilibiliTests
{
    public BilibiliTests(StandIn standIn)
    {
    }

    [Fact]
    public void VideoOfSeveralPagesFromTheSignedViewApi()
    {
        BiliVideo video = Bilibili.GetVideoInfo(170001);
        Assert.Equal("两P的视频", video.Title);
        Assert.Equal("测试UP主", video.Up);
        Assert.Equal("2001", video.Mid);
        Assert.Equal(new[] { 279786, 279787 }, video.DownLoadData.Select(p => p.Cid));
        Assert.Equal(new[] { "第一P", "第二P" }, video.DownLoadData.Select(p => p.PName));
    }
}
