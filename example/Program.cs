using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Common;
using Common.ffmpeg;
using Dal;
using Mode;

/// <summary>
/// 例子：下载一个视频的每个分P（Example.exe av号或BV号 保存目录）
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: Example.exe <av number | BV id> <folder>");
            return 2;
        }
        int av = args[0].StartsWith("BV") ? (int)ABConvert.ToAVNumber(args[0]) : int.Parse(args[0].ToLower().Replace("av", ""));
        string folder = Path.GetFullPath(args[1]);

        var user = new Dal.bi.User();
        if (user.IsLogin)
        {
            PublicVar.UserInfo = user.GetUserInfo();
        }

        BiliVideo video = Bilibili.GetVideoInfo(av);
        if (video.DownLoadData == null)
        {
            Console.Error.WriteLine("av{0}: no such video", av);
            return 1;
        }
        int failed = 0;
        foreach (BiliPInfo part in video.DownLoadData)
        {
            BiliDownInfo info;
            try
            {
                info = Bilibili.GetDownInfo(part);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("av{0} P{1}: {2}", av, part.PartNumber, e.Message);
                failed++;
                continue;
            }
            bool dash = info.Durls.Count > 1 && info.Durls[0].VideoAndAudio;
            string save = NewC.GetFilePath(part.PartNumber, part.Name, part.PName, av, dash ? "mp4" : "flv", folder).Replace('\\', Path.DirectorySeparatorChar);
            var files = new List<string>();
            for (int i = 0; i < info.Durls.Count; i++)
            {
                string file = info.Durls.Count == 1 ? save : save + "." + i;
                var download = new MulitThreadDownload(file, new JJDownInfo { Pinfo = part, Type = part.Type }, i);
                download.Start();
                while (!download.isComplete && !download.isError)
                {
                    Thread.Sleep(200);
                }
                if (download.isError)
                {
                    Console.Error.WriteLine("{0}: {1}", save, download.errorMsg);
                    failed++;
                }
                files.Add(file);
            }
            if (files.Count > 1)
            {
                var merge = new MergeVideo(files, save, dash);
                merge.Start();
                while (!merge.isExit && !merge.isError)
                {
                    Thread.Sleep(200);
                }
                if (merge.isError)
                {
                    Console.Error.WriteLine("{0}: {1}", save, merge.errStr);
                    failed++;
                }
            }
            if (File.Exists(save))
            {
                Console.WriteLine("{0}  {1}", save, NewC.FormatFileSize(new FileInfo(save).Length));
            }
        }
        return failed == 0 ? 0 : 1;
    }
}
