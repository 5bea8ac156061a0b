using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Common;
using Common.ffmpeg;
using Dal;
using Mode;
using Xunit;

[Collection("stand-in")]
public class DownloadTests
{
    private readonly int port;

    public DownloadTests(StandIn standIn)
    {
        port = standIn.Port;
        BilibiliTests.SetCookie(null);
        PublicConfig.UseHelpClient = false;
    }

    private static string NewDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "jjdown-" + Guid.NewGuid());
        Directory.CreateDirectory(dir);
        return dir;
    }

    private static void WaitFor(Func<bool> done, int seconds = 60)
    {
        var watch = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out");
            Thread.Sleep(100);
        }
    }

    private static byte[] Served(string url)
    {
        using (var client = new WebClient())
        {
            return client.DownloadData(url);
        }
    }

    /// <summary>Runs ffprobe and returns its csv lines of stream types, codecs and the duration.</summary>
    private static string Probe(string path)
    {
        var p = Process.Start(new ProcessStartInfo("ffprobe", "-v error -show_entries stream=codec_type,codec_name:format=duration -of csv \"" + path + "\"")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true
        });
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return output;
    }

    private static double Duration(string path)
    {
        string probe = Probe(path);
        return double.Parse(probe.Substring(probe.IndexOf("format,") + 7).Trim(), System.Globalization.CultureInfo.InvariantCulture);
    }

    private static MulitThreadDownload Download(BiliPInfo part, string path, DownType type = DownType.Flv, int partIndex = 0)
    {
        var download = new MulitThreadDownload(path, new JJDownInfo { Pinfo = part, Type = type }, partIndex);
        download.Start();
        WaitFor(() => download.isComplete || download.isError);
        return download;
    }

    [Fact]
    public void PartIsDownloadedWithOneThreadAndWithThree()
    {
        string dir = NewDir();
        BiliPInfo part = Bilibili.GetVideoInfo(170002).DownLoadData[0];
        string url = Bilibili.GetDownInfo(part).Durls[1].Urls[0];
        foreach (int threads in new[] { 1, 3 })
        {
            PublicConfig.MaxDownThreadNum = threads;
            string path = Path.Combine(dir, threads + ".flv");
            MulitThreadDownload download = Download(part, path, DownType.Flv, 1);
            Assert.True(download.isComplete, download.errorMsg);
            Assert.False(download.isError);
            Assert.Equal(100, download.Progress);
            Assert.Equal(Served(url), File.ReadAllBytes(path));
        }
        PublicConfig.MaxDownThreadNum = 1;

        // one thread, a file of several blocks: each block is asked for by range
        Assert.Equal("True", StoreTests.InFreshDomain(DownloadInSmallBlocks, port + "|" + Path.Combine(dir, "blocks.flv")));
        Directory.Delete(dir, true);
    }

    private static void DownloadInSmallBlocks()
    {
        string[] data = ((string)AppDomain.CurrentDomain.GetData("data")).Split('|');
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + data[0]);
        typeof(PublicConfig).GetField("DLength").SetValue(null, 0.005);
        PublicConfig.MaxDownloadErrorNum = 1;
        BiliPInfo part = Bilibili.GetVideoInfo(170002).DownLoadData[0];
        MulitThreadDownload download = Download(part, data[1]);
        byte[] served = Served(Bilibili.GetDownInfo(part).Durls[0].Urls[0]);
        bool whole = download.isComplete && served.Length > 6000 && served.SequenceEqual(File.ReadAllBytes(data[1]));

        // two threads, each part one byte more than a block
        PublicConfig.MaxDownThreadNum = 2;
        typeof(PublicConfig).GetField("DLength").SetValue(null, (served.Length / 2 - 1) / 1048576d);
        download = Download(part, data[1] + ".2");
        whole &= download.isComplete && served.SequenceEqual(File.ReadAllBytes(data[1] + ".2"));
        AppDomain.CurrentDomain.SetData("result", whole.ToString());
    }

    [Fact]
    public void DownloadSkipsAMirrorThatIsGone()
    {
        string dir = NewDir();
        BiliPInfo part = Bilibili.GetVideoInfo(170012).DownLoadData[0];
        string[] urls = Bilibili.GetDownInfo(part).Durls[0].Urls;
        string path = Path.Combine(dir, "mirror.flv");
        Assert.True(Download(part, path).isComplete);
        Assert.Equal(Served(urls[urls.Length - 1]), File.ReadAllBytes(path));
        Directory.Delete(dir, true);
    }

    [Fact]
    public void SpeedLimitedDownloadCompletes()
    {
        string dir = NewDir();
        BiliPInfo part = Bilibili.GetVideoInfo(170002).DownLoadData[0];
        string url = Bilibili.GetDownInfo(part).Durls[0].Urls[0];
        PublicConfig.NewMaxSpeed = 0.005f;
        try
        {
            string path = Path.Combine(dir, "limited.flv");
            Assert.True(Download(part, path).isComplete);
            Assert.Equal(Served(url), File.ReadAllBytes(path));
        }
        finally
        {
            PublicConfig.NewMaxSpeed = 0f;
        }
        Directory.Delete(dir, true);
    }

    [Fact]
    public void AudioOnlyTakesTheLastDurl()
    {
        string dir = NewDir();
        BiliPInfo part = Bilibili.GetVideoInfo(170001).DownLoadData[0];
        List<DownInfoDurl> durls = Bilibili.GetDownInfo(part).Durls;
        string path = Path.Combine(dir, "audio.m4a");
        Assert.True(Download(part, path, DownType.Mp3).isComplete);
        Assert.Equal(Served(durls[durls.Count - 1].Urls[0]), File.ReadAllBytes(path));
        Directory.Delete(dir, true);
    }

    [Fact]
    public void PartWithoutWorkingUrlsEndsInError()
    {
        string dir = NewDir();
        BiliPInfo part = Bilibili.GetVideoInfo(170008).DownLoadData[0];
        MulitThreadDownload download = Download(part, Path.Combine(dir, "vip.mp4"));
        Assert.True(download.isError);
        Assert.Equal("没有可用的下载地址", download.errorMsg);
        Assert.False(download.isComplete);
        Directory.Delete(dir, true);
    }

    [Fact]
    public void SegmentsAndDashStreamsAreMerged()
    {
        string dir = NewDir();
        BiliPInfo part = Bilibili.GetVideoInfo(170002).DownLoadData[0];
        var segments = new List<string>();
        foreach (DownInfoDurl durl in Bilibili.GetDownInfo(part).Durls)
        {
            string file = Path.Combine(dir, "seg" + durl.Order + ".flv");
            NewC.DownFile(durl.Urls[0], file);
            segments.Add(file);
        }
        var merge = new MergeVideo(segments, Path.Combine(dir, "joined.flv"));
        merge.Start();
        WaitFor(() => merge.isExit || merge.isError);
        Assert.False(merge.isError, merge.errStr);
        Assert.InRange(Duration(Path.Combine(dir, "joined.flv")), 5.5, 7.5);
        Assert.All(segments, s => Assert.False(File.Exists(s)));

        // ffmpeg makes nothing of a text file: the merge ends in error and keeps its input
        string text = Path.Combine(dir, "text.flv");
        File.WriteAllText(text, "not a video");
        merge = new MergeVideo(new List<string> { text }, Path.Combine(dir, "none.flv"));
        merge.Start();
        WaitFor(() => merge.isError);
        Assert.NotEmpty(merge.errStr);
        Assert.True(File.Exists(text));

        var streams = new List<string>();
        foreach (DownInfoDurl durl in Bilibili.GetDownInfo(Bilibili.GetVideoInfo(170001).DownLoadData[1]).Durls)
        {
            string file = Path.Combine(dir, "stream" + streams.Count);
            NewC.DownFile(durl.Urls[0], file);
            streams.Add(file);
        }
        merge = new MergeVideo(streams, Path.Combine(dir, "both.mp4"), true);
        merge.Start();
        WaitFor(() => merge.isExit || merge.isError);
        Assert.False(merge.isError, merge.errStr);
        string probe = Probe(Path.Combine(dir, "both.mp4"));
        Assert.Contains("h264,video", probe);
        Assert.Contains("aac,audio", probe);
        Assert.All(streams, s => Assert.False(File.Exists(s)));
        Directory.Delete(dir, true);
    }

    private static string MakeFlv(string dir)
    {
        string path = Path.Combine(dir, "source.flv");
        NewC.DownFile(Bilibili.GetDownInfo(Bilibili.GetVideoInfo(170002).DownLoadData[0]).Durls[0].Urls[0], path);
        return path;
    }

    [Fact]
    public void FlvToMp4AndFormatMp4()
    {
        string dir = NewDir();
        // the folder's name holds the extension too
        string flv = MakeFlv(Path.Combine(dir, "in.flv"));
        var convert = new FlvToMp4(flv);
        convert.Start();
        WaitFor(() => convert.isExit);
        string mp4 = Path.Combine(dir, "in.flv", "source.mp4");
        Assert.Contains("video", Probe(mp4));
        Assert.False(File.Exists(flv));

        // progress of a minute-long source is read as seconds of its duration
        string minute = Path.Combine(dir, "minute.flv");
        Process.Start("ffmpeg", "-loglevel error -f lavfi -i testsrc=duration=60:size=320x240:rate=25 -c:v libx264 -preset ultrafast \"" + minute + "\"").WaitForExit();
        convert = new FlvToMp4(minute);
        convert.Start();
        WaitFor(() => convert.isExit);
        Assert.Matches("^([1-5]?[0-9]|60)/60  ", convert.progressStr);

        // ffmpeg fails: the source stays
        string bad = Path.Combine(dir, "bad.flv");
        File.WriteAllText(bad, "not a video");
        convert = new FlvToMp4(bad);
        convert.Start();
        WaitFor(() => convert.isExit);
        Assert.True(File.Exists(bad));

        File.Copy(MakeFlv(dir), Path.Combine(dir, "format.mp4"));
        var format = new FormatMp4(Path.Combine(dir, "format.mp4"));
        format.Start();
        WaitFor(() => format.isComplete, 120);
        Assert.False(format.isError, format.errStr);
        Assert.Contains("h264,video", Probe(Path.Combine(dir, "format.mp4")));
        Assert.False(File.Exists(Path.Combine(dir, "format.mp4.mp4")));
        Directory.Delete(dir, true);
    }

    [Fact]
    public void GenMp3FileMakesAnMp3()
    {
        string dir = NewDir();
        var mp3 = new GenMp3File(MakeFlv(dir), Path.Combine(dir, "out.mp3"));
        mp3.Start();
        WaitFor(() => mp3.isComplete);
        Assert.False(mp3.isError, mp3.errStr);
        Assert.Equal(100, mp3.progress);
        Assert.Contains("mp3,audio", Probe(Path.Combine(dir, "out.mp3")));

        // a source whose long comment fills the pipe when the MP3 is read back
        string meta = Path.Combine(dir, "meta.txt");
        File.WriteAllText(meta, ";FFMETADATA1\ncomment=" + string.Join("\\\n", Enumerable.Repeat(new string('x', 250), 300)) + "\n");
        string tagged = Path.Combine(dir, "tagged.mp4");
        Process.Start("ffmpeg", "-loglevel error -f lavfi -i sine=duration=2 -i \"" + meta + "\" -map_metadata 1 -c:a aac \"" + tagged + "\"").WaitForExit();
        mp3 = new GenMp3File(tagged, tagged + ".mp3");
        mp3.Start();
        WaitFor(() => mp3.isComplete);
        Assert.False(mp3.isError, mp3.errStr);

        // ffmpeg missing: the run fails with its message
        string ffmpeg = PublicConfig.FFMPEGFilePath.Replace('\\', '/');
        File.Delete(ffmpeg);
        try
        {
            var failed = new GenMp3File(MakeFlv(dir), Path.Combine(dir, "failed.mp3"));
            failed.Start();
            WaitFor(() => failed.isComplete);
            Assert.True(failed.isError);
            Assert.NotEmpty(failed.errStr);
        }
        finally
        {
            Process.Start("ln", "-s /usr/bin/ffmpeg \"" + ffmpeg + "\"").WaitForExit();
        }
        Directory.Delete(dir, true);
    }

    [Fact]
    public void GenMp3FileRefusesAnMp3ShorterThanSeventyPercent()
    {
        string dir = NewDir();
        string source = Path.Combine(dir, "short-audio.mp4");
        Process.Start("ffmpeg", "-loglevel error -f lavfi -i testsrc=duration=10:size=32x32:rate=5 -f lavfi -i sine=duration=2 -c:v libx264 -c:a aac \"" + source + "\"").WaitForExit();
        // The durations are read as Beijing times of 1970-01-01, as on the users' machines.
        Environment.SetEnvironmentVariable("TZ", "Asia/Shanghai");
        Assert.Equal("True", StoreTests.InFreshDomain(MakeShortMp3, source));
        Directory.Delete(dir, true);
    }

    private static void MakeShortMp3()
    {
        string source = (string)AppDomain.CurrentDomain.GetData("data");
        var mp3 = new GenMp3File(source, source + ".mp3");
        mp3.Start();
        WaitFor(() => mp3.isComplete);
        AppDomain.CurrentDomain.SetData("result", mp3.isError.ToString());
    }
}
