using System.IO;

namespace Common
{
    public static class GetFileSize
    {
        /// <summary>
        /// 目录下所有文件的总字节数
        /// </summary>
        public static long GetDirectorySpace(string dirPath)
        {
            long length = 0;
            if (!Directory.Exists(dirPath))
            {
                return 0;
            }
            foreach (string file in Directory.GetFiles(dirPath, "*", SearchOption.AllDirectories))
            {
                length += new FileInfo(file).Length;
            }
            return length;
        }
    }
}
