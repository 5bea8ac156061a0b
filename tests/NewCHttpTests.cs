using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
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

        // The connection is reset in the middle of the body: the next try asks for the rest
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var server = new Thread(() =>
        {
            for (int i = 0; i < 2; i++)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    byte[] request = new byte[4096];
                    Match range = Regex.Match(Encoding.ASCII.GetString(request, 0, stream.Read(request, 0, 4096)), "bytes=(\\d+)-");
                    string body = "1234567890".Substring(range.Success ? int.Parse(range.Groups[1].Value) : 0);
                    string answer = range.Success ? "206 Partial Content\r\nContent-Range: bytes " + (10 - body.Length) + "-9/10\r\nContent-Length: " + body.Length + "\r\n\r\n" + body
                        : "200 OK\r\nTransfer-Encoding: chunked\r\n\r\n5\r\n12345\r\nnot a chunk\r\n";
                    byte[] bytes = Encoding.ASCII.GetBytes("HTTP/1.1 " + answer);
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
        });
        server.Start();
        IWebProxy proxy = WebRequest.DefaultWebProxy;
        WebRequest.DefaultWebProxy = null;
        try
        {
            NewC.DownFile("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/cut", path, 1);
        }
        finally
        {
            WebRequest.DefaultWebProxy = proxy;
            listener.Stop();
        }
        Assert.Equal("1234567890", File.ReadAllText(path));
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
        // ffmpeg open elsewhere (as while it runs): its md5 is still read
        using (File.OpenRead(PublicConfig.FFMPEGFilePath))
        {
            Assert.False(NewC.FfmpegIsReady());
        }
        PublicConfig.FFMPEGFileMD5 = string.Empty;
    }
}
