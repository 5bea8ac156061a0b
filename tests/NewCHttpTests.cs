using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Common;
using Xunit;

[Collection("stand-in")]
public class NewCHttpTests
{
    private const string Pic = "http://i0.hdslb.com/bfs/archive/170001.png";

    private readonly string flv;

    public NewCHttpTests(StandIn standIn)
    {
        flv = "http://127.0.0.1:" + standIn.Port + "/upgcxcode/1/1-64/flv-1.flv";
    }

    [Fact]
    public void GetAndPostSendTheCookies()
    {
        string nav = PublicConfig.HttpProt + "api.bilibili.com/x/web-interface/nav";
        Assert.Contains("\"isLogin\":true", NewC.GET_HTTP(nav, "SESSDATA=plain-user-sess; Path=/"));
        Assert.Contains("\"isLogin\":false", NewC.GET_HTTP(nav));
        Assert.Equal("", NewC.GET_HTTP("https:api.bilibili.com/x/web-interface/nav"));
        Assert.StartsWith("HTTPError:", NewC.GET_HTTP("not a url", "", true));

        string heartbeat = PublicConfig.HttpProt + "api.bilibili.com/x/click-interface/web/heartbeat";
        Assert.Contains("\"aid\":170001,\"mid\":1001,\"played_time\":12", NewC.POST_HTTP(heartbeat, "aid=170001&played_time=12", "SESSDATA=plain-user-sess", false));
        Assert.Contains("-101", NewC.POST_HTTP(heartbeat, "aid=170001", "", false));
    }

    [Fact]
    public void FilesLengthsAndRedirects()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
        NewC.DownFile(Pic, path);
        byte[] png = File.ReadAllBytes(path);
        Assert.Equal(0x89, png[0]);
        Assert.False(File.Exists(path + ".restemp"));
        Assert.Equal(png.Length, NewC.GetFileLength(Pic));
        Assert.Equal(0, NewC.GetFileLength("http://127.0.0.1:1/none"));

        // A part left by a failed try: the rest is asked for by range, or the whole file when the server answers 200
        NewC.DownFile(flv, path);
        byte[] whole = File.ReadAllBytes(path);
        File.WriteAllBytes(path + ".restemp", whole.Take(1000).ToArray());
        NewC.DownFile(flv, path);
        Assert.Equal(whole, File.ReadAllBytes(path));
        File.WriteAllBytes(path + ".restemp", png.Take(10).ToArray());
        NewC.DownFile(Pic, path);
        Assert.Equal(png, File.ReadAllBytes(path));
        Assert.Throws<System.Net.WebException>(() => NewC.DownFile("http://127.0.0.1:1/none", path));
        File.Delete(path);

        Assert.Equal("https://www.bilibili.com/video/BV17x411w7KC", NewC.Get302Url("http://b23.tv/BV17x411w7KC"));
        Assert.Equal("", NewC.Get302Url(Pic));
    }

    [Fact]
    public void ImagesAreFetchedAndCutToEllipses()
    {
        Bitmap image = NewC.GetBytesImage(Pic);
        Assert.Equal(32, image.Width);
        Assert.Equal(255, image.GetPixel(0, 0).A);
        Bitmap round = NewC.GetBytesImage(Pic, true);
        Assert.Equal(0, round.GetPixel(0, 0).A);
        Assert.Equal(image.GetPixel(16, 16).ToArgb(), round.GetPixel(16, 16).ToArgb());
        Assert.Null(NewC.GetBytesImage("http://i0.hdslb.com/bfs/archive/none.txt"));

        string file = NewC.GetFileImage(Pic, true);
        using (var saved = new Bitmap(file))
        {
            Assert.Equal(0, saved.GetPixel(0, 0).A);
        }
        File.Delete(file);
    }

    [Fact]
    public void FfmpegIsReadyWhenItsMd5MatchesTheServedOne()
    {
        Assert.True(NewC.FfmpegIsReady());
        PublicConfig.FFMPEGFileMD5 = "0123";
        Assert.False(NewC.FfmpegIsReady());
        PublicConfig.FFMPEGFileMD5 = string.Empty;
    }
}
