/*
 * Downloads one segment of a video into a single file by splitting the work across several
 * threads. Start launches a once-per-second throttle reset and myExecute. myExecute finds working
 * URLs through GetDownUrls and FilterUrl, which also learns fileSize from the first URL that
 * answers. It then starts one DownloadThread per configured thread, each with its own byte range.
 * Each DownloadThread fetches its range in fixed-size blocks through DownloadRange, merges the
 * blocks into a part file and reports to ThreadFinished, which merges all parts into the save path
 * once every thread has succeeded. The public flags and counters are written by these worker
 * threads, and pause stops everything by closing open streams and aborting threads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Common;
using Mode;
using RestSharp;

namespace Dal
{
    /// <summary>
    /// 多线程下载类
    /// </summary>
    public class MulitThreadDownload
    {
        /// <summary>
        /// 加入的线程
        /// </summary>
        private readonly List<Thread> mThreads;

        /// <summary>
        /// Set by workers on failure and polled by DownloadThread before each block and by the
        /// response writer before each buffer is written.
        /// </summary>
        public bool isPause;
        /// <summary>
        /// 是否需要合并文件
        /// </summary>
        public bool isMerge;
        /// <summary>
        /// Set together with errorMsg when no URL works, the disk lacks space or a block fails; a
        /// block failure that happens after pausing does not set it.
        /// </summary>
        public bool isError;
        /// <summary>
        /// 是否完成了
        /// </summary>
        public bool isComplete;
        /// <summary>
        /// Set when the download ends for any reason: finished, already present on disk, or stopped
        /// by pause.
        /// </summary>
        public bool isExit;
        /// <summary>
        /// 已下载
        /// </summary>
        public long allDownloadSize;
        /// <summary>
        /// Total length in bytes, taken from the first probe response in FilterUrl; it stays zero
        /// until then, and Progress treats zero as no progress.
        /// </summary>
        public long fileSize;

        /// <summary>
        /// 下载的分段号
        /// </summary>
        public readonly int partIndex;
        /// <summary>
        /// 错误信息
        /// </summary>
        public string errorMsg;
        /// <summary>
        /// Status text shown while merging, such as which file of how many is being joined; it is
        /// cleared when a merge ends.
        /// </summary>
        public string moreMsg;

        /// <summary>
        /// 要下载的路径集
        /// </summary>
        private List<string> urls;

        /// <summary>
        /// 存储每个文件的数据信息的路径
        /// </summary>
        private readonly List<string> mDataInfos;

        private readonly Random mRandom;

        /// <summary>
        /// 下载信息
        /// </summary>
        private readonly JJDownInfo mDownInfo;

        /// <summary>
        /// 保存目标文件夹
        /// </summary>
        private readonly string mSavePath;

        /// <summary>
        /// 日志路径
        /// </summary>
        private readonly string logPath;

        /// <summary>
        /// 最大多线程
        /// </summary>
        private readonly int maxMulitThread;

        /// <summary>
        /// 成功下载的线程数
        /// </summary>
        private int successThreadCount;

        /// <summary>
        /// 线程数锁对象
        /// </summary>
        private readonly object lockObject;

        /// <summary>
        /// Reset to zero every second by loop; the response writer waits while it is above its
        /// limit.
        /// </summary>
        private long playtime;

        /// <summary>
        /// 是否是mobile链接
        /// </summary>
        private bool isMobileUrl;

        /// <summary>
        /// 下载队列
        /// </summary>
        private readonly List<FileStream> fss;

        /// <summary>
        /// 进度
        /// </summary>
        public float Progress
        {
            // Percentage from 0 to 100; for example, 50 MB downloaded of a 200 MB file gives 25.
            // Both values must be non-zero, so an unknown size yields 0 instead of dividing by
            // zero.
            get
            {

                float p;

                if (allDownloadSize != 0 && fileSize != 0)
                    p = allDownloadSize / (float)fileSize * 100;
                else
                    p = 0;

                return p;
            }
        }

        public MulitThreadDownload(string _savePath, JJDownInfo DInfo, int _partIndex = 0)
        {
            // The thread count is read once here, so range splitting and the completion count in
            // ThreadFinished both use the same value even if the setting changes later.
            maxMulitThread = PublicConfig.MaxDownThreadNum;
            mSavePath = _savePath;
            urls = new List<string>();
            moreMsg = string.Empty;
            mDownInfo = DInfo;
            mDataInfos = new List<string>();
            mRandom = new Random();
            mThreads = new List<Thread>();
            errorMsg = string.Empty;
            lockObject = new object();
            successThreadCount = 0;
            fss = new List<FileStream>();
            this.partIndex = _partIndex;
            // The log file is named after the target file, so each segment download writes its own
            // log.
            logPath = PublicConfig.LogDir + "\\" + new FileInfo(_savePath).Name + ".log";

            //设置最大连接数
            ServicePointManager.DefaultConnectionLimit = 1024;
        }


        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="msg"></param>
        private void LogTextToFlie(string msg)
        {
            try
            {
                // Logging failures are swallowed so that a locked or missing log directory never
                // interrupts a download.
                File.AppendAllText(logPath, DateTime.Now + Environment.NewLine + msg);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 开始
        /// </summary>
        public void Start()
        {
            LogTextToFlie("Start:" + this.mSavePath);
            // loop resets the per-second speed counters for as long as the application runs, while
            // myExecute does the real work on its own thread so Start returns at once.
            Thread t = new Thread(loop);
            t.IsBackground = true;
            t.Start();


            Thread t2 = new Thread(myExecute);
            t2.IsBackground = true;
            t2.Start();
        }

        /// <summary>
        /// 暂停
        /// </summary>
        private void pause()
        {
            try
            {
                // Closing the streams first makes any pending write in a response writer throw, so
                // that writer returns; the lock keeps DownloadRange from adding a stream during
                // the enumeration.
                lock (this.fss)
                foreach (FileStream fs in this.fss)
                {
                    try
                    {
                        fs.Close();
                    }
                    catch
                    {
                    }
                }

                // Aborting also reaches threads that are waiting in Thread.Sleep between retries.
                foreach (Thread thread in mThreads)
                {
                    try
                    {
                        thread.Abort();
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Placed in finally so isExit is set even if closing or aborting throws.
                isExit = true;
            }
        }

        private void loop()
        {
            // Every second both the speed counter and playtime restart from zero, which turns the
            // limits checked in DownloadRange into per-second budgets.
            while (!PublicVar.IsExit)
            {
                try
                {
                    Thread.Sleep(1000);
                    playtime = 0;
                    PublicVar.DownLength = 0;
                }
                catch
                {
                }
            }
        }

        private void myExecute()
        {
            // fileSize must be zero before GetDownUrls runs, so that FilterUrl takes the size from
            // the first URL that answers.
            fileSize = 0;
            List<string> downUrls = GetDownUrls();
            StringBuilder sb = new StringBuilder();
            foreach (string url in downUrls)
            {
                sb.Append(url + Environment.NewLine);
            }
            LogTextToFlie(ResourceProvider.Messages.Lookup(10166) + sb.ToString());

            FileInfo fileInfo = new FileInfo(mSavePath);
            // A file already on disk at the expected length is reported complete without
            // downloading, and the completion flags are set just over a second later.
            if (fileInfo.Exists && fileInfo.Length == fileSize)
            {
                allDownloadSize = fileSize;
                Thread.Sleep(1100);
                isComplete = true;
                isExit = true;
                LogTextToFlie(ResourceProvider.Messages.Lookup(10188));
                return;
            }

            if (downUrls.Count == 0)
            {
                errorMsg = ResourceProvider.Messages.Lookup(10236);
                isError = true;
                pause();
                isPause = true;
                LogTextToFlie(ResourceProvider.Messages.Lookup(10236));
                return;
            }

            // Fails early if the free space on the target drive is smaller than the whole file.
            if (NewC.GetHardDiskFreeSpace(mSavePath) < fileSize)
            {
                errorMsg = Language.GetMsg(ResourceProvider.Messages.Lookup(10266));
                isError = true;
                pause();
                LogTextToFlie(errorMsg);
                isPause = true;
                return;
            }

            LogTextToFlie(string.Format(ResourceProvider.Messages.Lookup(10356), maxMulitThread));
            string tempPath = NewC.GetTempFilePath(mDownInfo.Pinfo);
            // Splits the file into equal parts, and the last part also takes the remainder. For
            // fileSize 1000 and 3 threads, partSize is 333 and remainder 1, giving ranges 0–332,
            // 333–665 and 666–1000.
            for (int i = 0; i < maxMulitThread; i++)
            {
                string partPath = string.Format(ResourceProvider.Messages.Lookup(10394), tempPath, i);
                // Part paths are added in range order, and ThreadFinished merges them in this same
                // order.
                mDataInfos.Add(partPath);
                long partSize = fileSize / maxMulitThread;
                long remainder = fileSize % maxMulitThread;
                List<long> range = new List<long> { i * partSize };
                if (maxMulitThread - 1 == i)
                    range.Add(i * partSize + partSize + remainder);
                else
                    range.Add(i * partSize + partSize - 1);
                long[] ranges = { range[0], range[1] };
                LogTextToFlie(string.Format(ResourceProvider.Messages.Lookup(10426), range[0], range[1]));
                Thread thread = new Thread(DownloadThread);
                thread.IsBackground = true;
                mThreads.Add(thread);
                // The thread receives its part path and range as an object array, which is
                // unpacked at the top of DownloadThread.
                thread.Start(new object[] { partPath, ranges });
                // Threads are started one second apart.
                Thread.Sleep(1000);
            }
        }


        /// <summary>
        /// 外部来过滤URL
        /// </summary>
        /// <returns></returns>
        public delegate void SystemDelegateFilterUrl(List<string> tempUrl, List<string> downUrls);

        /// <summary>
        /// Static, so all instances share this one field, and it is reassigned on every GetDownUrls
        /// call.
        /// </summary>
        private static MulitThreadDownload.SystemDelegateFilterUrl filterUrl;

        /// <summary>
        /// Probes each candidate with a 10-second request and keeps only URLs whose content length
        /// matches fileSize, so every kept URL reports the same length. A URL that throws or times
        /// out is dropped silently. Input order is kept, so the preferred hosts stay ahead of the
        /// backups.
        /// </summary>
        private void FilterUrl(List<string> tempUrl, List<string> downUrls)
        {
            foreach (string url in tempUrl)
            {
                try
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                    request.Timeout = 10000;
                    request.ReadWriteTimeout = 10000;
                    if (isMobileUrl)
                    {
                        request.UserAgent = PublicConfig.HTTP_UserAgentMobile;
                    }
                    else
                    {
                        request.UserAgent = PublicConfig.HTTP_UserAgent;
                        request.Referer = string.Format(ResourceProvider.Messages.Lookup(10478), mDownInfo.Pinfo.Av);
                    }
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    // The first successful response fixes the size that every later URL is
                    // compared against.
                    if (fileSize == 0)
                    {
                        fileSize = response.ContentLength;
                    }
                    if (response.ContentLength == fileSize)
                    {
                        downUrls.Add(url);
                    }
                    request.Abort();
                    response.Close();
                }
                catch
                {
                }
            }
        }

        private List<string> GetDownUrls()
        {
            try
            {
                int tryCount = 0;
                BiliDownInfo downInfo;
                List<string> tempUrls, downUrls;
                while (true)
                {
                    downInfo = null;
                    List<string> backupUrls;
                    // Asks for download info up to ten times in total across all outer passes,
                    // since tryCount is never reset, and sleeps a second after each empty answer.
                    while ((downInfo == null || downInfo.Durls.Count == 0) && tryCount++ < 10)
                    {
                        downInfo = Bilibili.GetDownInfo(mDownInfo.Pinfo, mDownInfo.Have1080P && mDownInfo.Is1080P);
                        isMobileUrl = downInfo.IsMobile;
                        // For an audio-only download whose entries carry both video and audio,
                        // only the last entry is kept.
                        if (mDownInfo.Type == DownType.Mp3 && downInfo.Durls.Count > 1 && downInfo.Durls[0].VideoAndAudio)
                        {
                            DownInfoDurl lastDurl = downInfo.Durls[downInfo.Durls.Count - 1];
                            downInfo.Durls = new List<DownInfoDurl>();
                            downInfo.Durls.Add(lastDurl);
                        }
                        if (downInfo.Durls.Count == 0)
                        {
                            Thread.Sleep(1000);
                        }
                    }

                    tempUrls = new List<string>();
                    downUrls = new List<string>();
                    backupUrls = new List<string>();
                    // partIndex selects which segment entry this instance downloads.
                    foreach (string url in downInfo.Durls[partIndex].Urls)
                    {
                        // URLs whose host contains the looked-up text are moved behind the others,
                        // so they are tried last.
                        if (new Uri(url).Host.ToLower().Contains(ResourceProvider.Messages.Lookup(10554)))
                            backupUrls.Add(url);
                        else
                            tempUrls.Add(url);
                    }
                    tempUrls.AddRange(backupUrls);

                    filterUrl = new SystemDelegateFilterUrl(FilterUrl);
                    filterUrl.Invoke(tempUrls, downUrls);
                    // An empty probe result falls back to the last good list, and a non-empty one
                    // is stored in urls as the new fallback.
                    if (downUrls.Count == 0)
                        downUrls = urls;
                    else
                        urls = downUrls;

                    // With no working URL at all, the whole lookup is repeated after five seconds,
                    // with no limit on passes.
                    if (downUrls.Count != 0)
                        break;
                    Thread.Sleep(5000);
                }
                Debug.WriteLine(ResourceProvider.Messages.Lookup(10562) + downUrls[0]);
                return downUrls;
            }
            catch
            {
                // Any exception, such as an out-of-range partIndex, returns the last good list,
                // which may be empty.
                return urls;
            }
        }

        private void DownloadThread(object obj)
        {
            string path = (obj as object[])[0] as string;
            long[] range = (obj as object[])[1] as long[];
            // range holds inclusive start and end offsets.
            long length = range[1] - range[0];
            long remain = length;
            // DLength is a size in megabytes, so a value of 2 gives blocks of 2097152 bytes.
            long blockSize = (long)(PublicConfig.DLength * 1024d * 1024d);
            List<string> blockFiles = new List<string>();

            while (remain > 0)
            {
                if (isPause)
                {
                    pause();
                    return;
                }

                // Each block starts where the previous one ended. With range 0–332 and a block
                // size of 100 bytes, the blocks are 0–99, 100–199 and 200–299. The next end would
                // be 399, which passes the range, so the block is cut to 300–332, and remain drops
                // below zero to end the loop.
                long end = length - remain + blockSize + range[0] - 1;
                if (end >= range[1] - 1)    //最后一块下载到区间末尾，不漏掉最后一个字节
                    end = range[1];
                long[] blockRange = { length - remain + range[0], end };
                remain -= blockSize;
                // Each block gets its own file named from the part path and its offsets, so a
                // block that is already complete on disk is skipped when it is retried.
                string blockPath = string.Format(ResourceProvider.Messages.Lookup(10586), path.Replace(ResourceProvider.Messages.Lookup(10626), ""), blockRange[0], blockRange[1]);
                blockFiles.Add(blockPath);

                // The URL list is fetched again for every block, and each fetch probes the URLs
                // again.
                if (!DownloadRange(GetDownUrls(), blockPath, blockRange))
                {
                    errorMsg = ResourceProvider.Messages.Lookup(10644);
                    if (!isPause)
                        isError = true;
                    pause();
                    isPause = true;
                    LogTextToFlie(path + ResourceProvider.Messages.Lookup(10656));
                    return;
                }
            }

            // Blocks are merged in creation order, which is ascending offset order, before this
            // part is reported as done.
            MergeFiles(path, blockFiles);
            ThreadFinished(path);
        }

        /// <summary>
        /// Downloads one inclusive byte range into its own file and returns true once the expected
        /// byte count has arrived. On a short read it rotates the URL list and retries after six
        /// seconds, up to MaxDownloadErrorNum retries. It returns false on pause, an empty URL
        /// list, too many errors or any exception.
        /// </summary>
        private bool DownloadRange(List<string> downUrls, string path, long[] range)
        {
            try
            {
                NewC.CheckDownloadDir(path);
                if (downUrls.Count == 0)
                {
                    LogTextToFlie(ResourceProvider.Messages.Lookup(10688));
                    return false;
                }
                if (isPause)
                    return false;

                long length = range[1] - range[0];
                long downloadLength = 0;
                int errorCount = 0;
                while (downloadLength < length)
                {
                    // Bytes counted by a failed attempt are subtracted from the shared total
                    // before retrying, so progress does not count them twice.
                    Interlocked.Add(ref allDownloadSize, -downloadLength);
                    downloadLength = 0;
                    FileInfo fileInfo = new FileInfo(path);
                    // An inclusive range of length plus one bytes already on disk counts as done
                    // and is added to the total without a request.
                    if (fileInfo.Exists && fileInfo.Length == length + 1)
                    {
                        Interlocked.Add(ref allDownloadSize, fileInfo.Length);
                        LogTextToFlie(path + ResourceProvider.Messages.Lookup(10716));
                        return true;
                    }

                    // FileMode.Create truncates any partial block, so every attempt starts again
                    // from the range start; the stream is registered so that pause can close it.
                    FileStream fs = new FileStream(path, FileMode.Create);
                    lock (fss) fss.Add(fs);
                    RestClient client = new RestClient(downUrls[0]) { ReadWriteTimeout = 15000, Timeout = 15000 };
                    RestRequest request = new RestRequest(Method.GET);
                    request.AddHeader(ResourceProvider.Messages.Lookup(10752), PublicConfig.BilibiliCookie);
                    if (isMobileUrl)
                    {
                        client.UserAgent = PublicConfig.HTTP_UserAgentMobile;
                    }
                    else
                    {
                        client.UserAgent = PublicConfig.HTTP_UserAgent;
                        request.AddHeader(ResourceProvider.Messages.Lookup(9798), string.Format(ResourceProvider.Messages.Lookup(10478), mDownInfo.Pinfo.Av));
                    }
                    // The range header is sent when more than one thread is configured or when the
                    // block is shorter than the whole file.
                    if (PublicConfig.MaxDownThreadNum > 1 || length < fileSize)
                        request.AddHeader(ResourceProvider.Messages.Lookup(10768), string.Format(ResourceProvider.Messages.Lookup(10782), range[0], range[1]));

                    request.ResponseWriter = stream =>
                    {
                        // Copies the response in 10240-byte chunks and checks the pause flag
                        // before each write.
                        byte[] buffer = new byte[10240];
                        int size = stream.Read(buffer, 0, 10240);
                        while (size > 0)
                        {
                            if (isPause)
                                return;
                            // With a limit of 2, writers wait once the per-second counter passes
                            // 2097152 bytes, until loop resets the counter.
                            if (PublicConfig.NewMaxSpeed > 0f)
                            {
                                while (PublicVar.DownLength > PublicConfig.NewMaxSpeed * 1024f * 1024f)
                                {
                                    Thread.Sleep(100);
                                }
                                Interlocked.Add(ref PublicVar.DownLength, size);
                            }
                            while (playtime > 358400)
                            {
                                Thread.Sleep(100);
                            }
                            try
                            {
                                fs.Write(buffer, 0, size);
                            }
                            catch
                            {
                                return;    //写入失败（磁盘满或暂停关闭了文件）时不计入已下载，本块重试
                            }
                            // Interlocked because every download thread adds to the same total.
                            Interlocked.Add(ref allDownloadSize, size);
                            downloadLength += size;
                            size = stream.Read(buffer, 0, 10240);
                        }
                    };

                    client.Execute(request);
                    fs.Close();
                    if (isPause)
                        return false;

                    // Either the full inclusive length or one byte less is accepted as success.
                    if (downloadLength == length + 1 || downloadLength == length)
                    {
                        LogTextToFlie(path + ResourceProvider.Messages.Lookup(10812));
                        return true;
                    }

                    // errorCount is compared before it is incremented, so with a limit of 3 a
                    // block is attempted four times before giving up.
                    if (!(errorCount++ < PublicConfig.MaxDownloadErrorNum))
                    {
                        LogTextToFlie(string.Format(ResourceProvider.Messages.Lookup(10824), path, PublicConfig.MaxDownloadErrorNum));
                        return false;
                    }

                    // Moves the URL that just failed to the end of the list, so the next attempt
                    // uses a different one.
                    string firstUrl = downUrls[0];
                    downUrls.Remove(firstUrl);
                    downUrls.Add(firstUrl);
                    Thread.Sleep(6000);
                }

                LogTextToFlie(string.Format(ResourceProvider.Messages.Lookup(10866), path, errorCount, PublicConfig.MaxDownloadErrorNum));
                if (errorCount % 5 == 0)
                {
                    downUrls = GetDownUrls();
                    LogTextToFlie(ResourceProvider.Messages.Lookup(10902));
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Counts finished parts under a lock, so exactly one thread, the last to finish, performs
        /// the final merge and sets completion.
        /// </summary>
        private void ThreadFinished(string path)
        {
            LogTextToFlie(ResourceProvider.Messages.Lookup(10944) + path);
            lock (lockObject)
            {
                successThreadCount++;
                if (successThreadCount == maxMulitThread)
                {
                    MergeFiles(mSavePath, mDataInfos);
                    isComplete = true;
                    isExit = true;
                    LogTextToFlie(ResourceProvider.Messages.Lookup(10962));
                }
            }
        }

        /// <summary>
        /// Concatenates the listed files in list order into path, replacing any existing file, and
        /// deletes each source once it is copied unless Debug is set. A source that cannot be
        /// opened is retried every second until the application exits, with garbage collection
        /// forced before each retry. It merges blocks into a part and also parts into the final
        /// file.
        /// </summary>
        private void MergeFiles(string path, List<string> files)
        {
            moreMsg = ResourceProvider.Messages.Lookup(11004);
            NewC.CheckDownloadDir(path);
            FileInfo fileInfo = new FileInfo(path);
            if (fileInfo.Directory != null && !fileInfo.Directory.Exists)
                fileInfo.Directory.Create();

            Stream stream = new FileStream(path, FileMode.Create);
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                int index = 0;
                int count = files.Count;
                foreach (string file in files)
                {
                    moreMsg = string.Format(ResourceProvider.Messages.Lookup(11024), ++index, count);
                    while (!PublicVar.IsExit)
                    {
                        try
                        {
                            using (FileStream fs = new FileStream(file, FileMode.Open))
                            {
                                using (BinaryReader reader = new BinaryReader(fs))
                                {
                                    // Reads in chunks of at most 102400 bytes; a 250000-byte file
                                    // is read as 102400, 102400 and then 45200, because ReadBytes
                                    // returns only what remains.
                                    int bufferSize = fs.Length < 102400 ? (int)fs.Length : 102400;
                                    long remain = fs.Length;
                                    while (remain > 0)
                                    {
                                        writer.Write(reader.ReadBytes(bufferSize));
                                        remain -= bufferSize;
                                    }
                                    reader.Close();
                                }
                                fs.Close();
                            }

                            try
                            {
                                // Deletion failures are only logged, since the data has already
                                // been copied.
                                if (!PublicConfig.Debug)
                                    File.Delete(file);
                            }
                            catch (Exception ex)
                            {
                                LogTextToFlie(ResourceProvider.Messages.Lookup(11062) + ex.Message.ToString() + ResourceProvider.Messages.Lookup(11092) + file);
                            }
                            break;
                        }
                        catch (Exception ex)
                        {
                            GC.Collect();
                            GC.Collect();
                            Thread.Sleep(1000);
                            LogTextToFlie(ResourceProvider.Messages.Lookup(11104) + ex.Message.ToString() + ResourceProvider.Messages.Lookup(11092) + file);
                        }
                    }
                }
                writer.Close();
                moreMsg = "";
                LogTextToFlie(path + ResourceProvider.Messages.Lookup(11124));
            }
        }
    }
}
