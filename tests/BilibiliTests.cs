using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Common;
using Dal;
using Mode;
using Xunit;

[Collection("stand-in")]
public class BilibiliTests
{
    public BilibiliTests(StandIn standIn)
    {
        SetCookie(null);
        PublicVar.UserInfo = new BiliUserInfo();
        PublicConfig.UseHelpClient = false;
    }

    /// <summary>Stores the cookie of a catalogue user as the program does (null: logged out).</summary>
    public static void SetCookie(string sessdata)
    {
        PublicConfig.BilibiliCookie = sessdata == null ? "" : "SESSDATA=" + sessdata;
        if (sessdata == null)
        {
            File.Delete(PublicConfig.BilibiliCookieFilePath);
        }
    }

    private static BiliPInfo Part(int av, int page = 1)
    {
        return Bilibili.GetVideoInfo(av).DownLoadData[page - 1];
    }

    [Fact]
    public void VideoInfoFromEitherApiAndTakenDownVideos()
    {
        BiliVideo video = Bilibili.GetVideoInfo(170001);
        Assert.Equal("两P的视频", video.Title);
        Assert.Equal("测试UP主", video.Up);
        Assert.Equal("2001", video.Mid);
        Assert.Equal(new[] { 279786, 279787 }, video.DownLoadData.Select(p => p.Cid));
        Assert.Equal(new[] { "第一P", "第二P" }, video.DownLoadData.Select(p => p.PName));

        BiliVideo webOnly = Bilibili.GetVideoInfo(170003);
        Assert.Equal("新接口的视频", webOnly.Title);
        Assert.Equal(300002, webOnly.Cid);

        BiliVideo down = Bilibili.GetVideoInfo(170004);
        Assert.Equal("", down.Title);
        Assert.Null(down.DownLoadData);
    }

    [Fact]
    public void DashVideoGivesVideoAndAudio()
    {
        BiliDownInfo info = Bilibili.GetDownInfo(Part(170001));
        Assert.Equal(2, info.Durls.Count);
        Assert.All(info.Durls, d => Assert.True(d.VideoAndAudio));
        Assert.Contains("/video-1.m4s", Assert.Single(info.Durls[0].Urls));
        Assert.Contains("/audio-1.m4a", info.Durls[1].Urls[0]);
        Assert.True(info.Durls[0].Size > 0);
        Assert.Equal(NewC.GetFileLength(info.Durls[1].Urls[0]), info.Durls[1].Size);
        Assert.False(info.Is1080P);
    }

    [Fact]
    public void DurlVideoGivesItsSegmentsInOrder()
    {
        BiliDownInfo info = Bilibili.GetDownInfo(Part(170002));
        Assert.Equal(new[] { 1, 2, 3 }, info.Durls.Select(d => d.Order));
        Assert.All(info.Durls, d => Assert.Equal(2000, d.Length));
        Assert.All(info.Durls, d => Assert.Equal(NewC.GetFileLength(d.Urls[0]), d.Size));
        Assert.All(info.Durls, d => Assert.False(d.VideoAndAudio));
        Assert.Contains("/flv-3.flv", info.Durls[2].Urls[0]);

        // PCDN (mcdn) addresses are dropped wherever they stand
        string[] urls = Bilibili.GetDownInfo(Part(170012)).Durls[0].Urls;
        Assert.Equal(2, urls.Length);
        Assert.DoesNotContain(urls, u => u.Contains("mcdn"));
    }

    [Fact]
    public void FormsThatAnswerNothingFallThroughAndTheStepIsRemembered()
    {
        BiliPInfo html5 = Part(170005);
        Assert.Single(Bilibili.GetDownInfo(html5).Durls);
        Assert.Equal("html5", PublicVar.ParseType[html5.Cid]);
        Assert.Single(Bilibili.GetDownInfo(html5).Durls);

        BiliPInfo app = Part(170006);
        Assert.Single(Bilibili.GetDownInfo(app).Durls);
        Assert.Equal("app", PublicVar.ParseType[app.Cid]);

        BiliPInfo mobile = Part(170007);
        BiliDownInfo info = Bilibili.GetDownInfo(mobile);
        Assert.True(info.IsMobile);
        Assert.Single(info.Durls);
        Assert.Equal("mobile", PublicVar.ParseType[mobile.Cid]);
    }

    [Fact]
    public void QualityChoiceAndQualityFlagsFollowTheLogin()
    {
        SetCookie("plain-user-sess");
        BiliPInfo part = Part(170001, 2);
        part.Quality = 64;
        Assert.Contains("-64/video-1", Bilibili.GetDownInfo(part).Durls[0].Urls[0]);
        part.Quality = 32;
        BiliDownInfo info = Bilibili.GetDownInfo(part);
        Assert.Contains("-32/video-1", info.Durls[0].Urls[0]);
        Assert.True(info.Is1080P);
        Assert.False(info.Is4K);

        SetCookie("vip-user-sess");
        info = Bilibili.GetDownInfo(Part(170008));
        Assert.True(info.Is1080P && info.Is4K && info.IsHDR);
    }

    [Fact]
    public void VipOnlyAndAreaLimitedItemsNeedTheHelpServer()
    {
        BiliPInfo vip = Part(170008);
        Assert.Equal(Common.lang.Zh_cn.Default["VipOnly"], Assert.ThrowsAny<Exception>(() => Bilibili.GetDownInfo(vip, true)).Message);
        BiliPInfo area = Part(170009);
        Assert.ThrowsAny<Exception>(() => Bilibili.GetDownInfo(area));

        PublicConfig.UseHelpClient = true;
        Assert.True(SocketClient.IsConnect);
        BiliDownInfo info = Bilibili.GetDownInfo(vip, true);
        Assert.Equal(2, info.Durls.Count);
        Assert.True(info.IsHDR);
        area.Provinces = NewC.GetProvinces("北京");
        Assert.Single(Bilibili.GetDownInfo(area).Durls);
    }

    [Fact]
    public void MobileUrlIsSigned()
    {
        string url = Bilibili.GetDownUrl_Mobile(170007, 300006, -1);
        Assert.Matches("&sign=[0-9a-f]{32}$", url);
        Assert.Contains("<durl><order>1</order>", NewC.GET_HTTP(url));
        Assert.Contains("sign error", NewC.GET_HTTP(url.Replace("cid=300006", "cid=300005")));
    }

    [Fact]
    public void UserInfoFollowsTheStoredCookie()
    {
        Assert.False(new Dal.bi.User().IsLogin);

        SetCookie("vip-user-sess");
        var user = new Dal.bi.User();
        Assert.True(user.IsLogin);
        BiliUserInfo info = user.GetUserInfo();
        Assert.Equal(1002, info.Mid);
        Assert.Equal("大会员用户", info.UName);
        Assert.Equal(6, info.Level_Info_Current_Level);
        Assert.Equal(29800, info.Level_Info_Next_EXP);
        Assert.Equal(100, info.Scores);
        Assert.Equal(2, info.VipType);
        Assert.Equal(1, info.VipStatus);
        Assert.True(PublicConfig.BilibiliIsLogin);

        SetCookie("unknown-sess");
        user = new Dal.bi.User();
        Assert.Equal("未知用户", user.GetUserInfo().UName);
        Assert.False(user.IsLogin);
        Assert.False(PublicConfig.BilibiliIsLogin);
    }

    [Fact]
    public void FavouritesArePagedAndFiltered()
    {
        var folders = Bilibili.GetFolderList(1001);
        Assert.Equal("1001", folders["-1"]["mid"]);
        Assert.Equal("默认收藏夹", folders["2"]["title"]);
        Assert.Equal("35", folders["2"]["media_count"]);

        var all = Bilibili.GetFolderVideo(folders, "2");
        Assert.Equal(35, all.Count);
        Assert.Equal(35, all.Values.Select(v => v["id"]).Distinct().Count());
        Assert.Equal(ABConvert.ToBVString(170001), all.Values.Single(v => v["id"] == "170001")["bvid"]);
        var valid = Bilibili.GetFolderVideo(folders, "2", true);
        Assert.Equal(10, valid.Count);
        Assert.All(valid.Values, v => Assert.Equal("0", v["attr"]));
        Assert.Empty(Bilibili.GetFolderVideo(folders, "1"));
        Assert.Null(Bilibili.GetFolderVideo(folders, "3"));

        // Without a mid: the logged-in user's
        SetCookie("plain-user-sess");
        PublicVar.UserInfo = new Dal.bi.User().GetUserInfo();
        folders = Bilibili.GetFolderList();
        Assert.Equal("1001", folders["-1"]["mid"]);
        Assert.Equal(35, Bilibili.GetFolderVideo(folders, "2").Count);
    }

    [Fact]
    public void UpVideosAreListed()
    {
        var videos = Bilibili.GetUpVideoList(2001);
        Assert.Equal(12, videos.Count);
        Assert.Contains(videos.Values, v => v["bvid"] == ABConvert.ToBVString(170002) && v["title"] == "分段的视频");
        Assert.Empty(Bilibili.GetUpVideoList(9999));

        SetCookie("up-user-sess");
        PublicVar.UserInfo = new Dal.bi.User().GetUserInfo();
        Assert.Equal(12, Bilibili.GetUpVideoList().Count);
    }

    [Fact]
    public void BangumiFromEpisodeSeasonAndMediaIds()
    {
        Assert.Equal(28001, Bilibili.EpToAnimeID(90001, out CheckResult.CheckType type));
        Assert.Equal(CheckResult.CheckType.Anime, type);
        Assert.Equal(3001, Bilibili.EpToAnimeID(3001, out type));
        Assert.Equal(CheckResult.CheckType.Error, type);
        Assert.Equal(-1, Bilibili.EpToAnimeID(123, out type));

        foreach (BiliSP anime in new[] { Bilibili.GetAnimeDownString(28001, CheckResult.CheckType.Anime), Bilibili.GetAnimeDownString(3001, CheckResult.CheckType.Error) })
        {
            Assert.Equal(3001, anime.SeasonId);
            Assert.Equal(28001, anime.MediaId);
            Assert.Equal("测试番剧", anime.Title);
            Assert.Equal(3, anime.Weekday);
            var episodes = anime.Episodes.Cast<System.Collections.Generic.Dictionary<string, object>>().ToList();
            Assert.Equal(new[] { "400001", "400002" }, episodes.Select(e => e["cid"].ToString()));
            Assert.Equal("https://www.bilibili.com/video/" + ABConvert.ToBVString(170011) + "?ep=90002", episodes[1]["link"]);
        }

        Assert.Equal(170010, Bilibili.GetAvForMovieID(3001));
        Assert.Equal(0, Bilibili.GetAvForMovieID(4040));
        Assert.Equal(90002, Bilibili.GetAnimeCIDForAv(170011));
        Assert.Equal(0, Bilibili.GetAnimeCIDForAv(170001));
        Assert.Equal(400002, Bilibili.GetAnimeCIDForAnimeIDAndEpisodeID(3001, 90002));
        Assert.Equal(0, Bilibili.GetAnimeCIDForAnimeIDAndEpisodeID(3001, 1));
    }
}
