using System;
using System.Drawing;
using Dal;
using Dal.bi;
using Xunit;

public class DalTests
{
    private static Bitmap Glyph(string name)
    {
        using (var stream = typeof(Img).Assembly.GetManifestResourceStream("Dal.Properties.Glyphs.glyph_" + name + ".png"))
        {
            return new Bitmap(Image.FromStream(stream));
        }
    }

    [Fact]
    public void CaptchaMadeOfTheGlyphsIsRead()
    {
        string[] names = { "1", "2", "plus", "3", "minus", "4", "5", "6", "7", "8", "9", "0" };
        var captcha = new Bitmap(200, 16);
        using (var g = Graphics.FromImage(captcha))
        {
            g.Clear(Color.White);
            int x = 3;
            foreach (string name in names)
            {
                Bitmap glyph = Glyph(name);
                g.DrawImage(glyph, x, 0, glyph.Width, glyph.Height);
                x += glyph.Width + 3;
            }
        }
        Assert.Equal("12+3-4567890", Img.GetImageString(captcha));
        Assert.ThrowsAny<ArgumentException>(() => Img.GetImageString(new Bitmap(200, 3)));
    }

    private const string ViewAnswer = "{\"typename\":\"动画\",\"title\":\"标题\",\"description\":\"简介\",\"pic\":\"http://i0.hdslb.com/a.jpg\"," +
        "\"author\":\"UP\",\"face\":\"http://i0.hdslb.com/f.jpg\",\"mid\":\"99\",\"created_at\":\"2020-01-02 03:04:05\"," +
        "\"list\":{\"1\":{\"page\":2,\"part\":\"第二集\",\"cid\":12},\"0\":{\"page\":1,\"part\":\"第一集\",\"cid\":11}}}";

    private const string WebViewAnswer = "{\"code\":0,\"data\":{\"title\":\"网页标题\",\"desc\":\"网页简介\",\"pic\":\"http://i0.hdslb.com/b.jpg\",\"tname\":\"音乐\"," +
        "\"pubdate\":1577934245,\"owner\":{\"mid\":98,\"name\":\"UP2\",\"face\":\"http://i0.hdslb.com/g.jpg\"},\"pages\":[{\"cid\":21,\"page\":1,\"part\":\"P1\"}]}}";

    [Fact]
    public void ParseDataReadsTheSignedViewAnswer()
    {
        Mode.BiliVideo video = Data.ParseData(ViewAnswer, 170001, true);
        Assert.Equal(170001, video.Av);
        Assert.Equal(11, video.Cid);
        Assert.Equal("标题", video.Title);
        Assert.Equal("简介", video.Description);
        Assert.Equal("http://i0.hdslb.com/a.jpg", video.Img);
        Assert.Equal("UP", video.Up);
        Assert.Equal("http://i0.hdslb.com/f.jpg", video.UpImage);
        Assert.Equal("99", video.Mid);
        Assert.Equal("动画", video.Sort);
        Assert.Equal(Common.NewC.ConvertDateTimeInt(new DateTime(2020, 1, 2, 3, 4, 5)), video.BilibiliTime);
        Assert.Equal(new[] { 11, 12 }, video.DownLoadData.ConvertAll(p => p.Cid));
        Assert.Equal(new[] { "第一集", "第二集" }, video.DownLoadData.ConvertAll(p => p.PName));
        Assert.Equal(2, video.DownLoadData[1].PartNumber);
        Assert.All(video.DownLoadData, p => Assert.Equal("标题", p.Name));
    }

    [Fact]
    public void ParseDataReadsTheWebViewAnswer()
    {
        Mode.BiliVideo video = Data.ParseData(WebViewAnswer, 5, false);
        Assert.Equal("网页标题", video.Title);
        Assert.Equal("网页简介", video.Description);
        Assert.Equal("UP2", video.Up);
        Assert.Equal("98", video.Mid);
        Assert.Equal("音乐", video.Sort);
        Assert.Equal(1577934245, video.BilibiliTime);
        Assert.Equal(21, video.Cid);
        Assert.Equal("P1", video.DownLoadData[0].PName);
        Assert.Equal(5, video.DownLoadData[0].Av);
    }

    [Fact]
    public void ParseDataThrowsOnAnswersThatAreNotVideos()
    {
        Assert.ThrowsAny<Exception>(() => Data.ParseData("{\"code\":-404,\"message\":\"啥都木有\"}", 1, false));
        Assert.ThrowsAny<Exception>(() => Data.ParseData("{\"code\":-404,\"error\":\"视频不见了\"}", 1, true));
        Assert.ThrowsAny<Exception>(() => Data.ParseData("{\"code\":0,\"data\":{\"title\":\"x\",\"pages\":[]}}", 1, false));
        Assert.ThrowsAny<Exception>(() => Data.ParseData("", 1, true));
    }
}
