using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace Common
{
    /// <summary>
    /// 协助解析服务器的客户端（PublicConfig.SocketAddress:SocketPort）
    /// 发送一行json：{"url":"...","vip":true,"provinces":"..."}，服务器返回网页内容后关闭连接
    /// </summary>
    public static class SocketClient
    {
        /// <summary>
        /// 协助服务器是否可以连接
        /// </summary>
        public static bool IsConnect
        {
            get
            {
                try
                {
                    using (var client = new TcpClient())
                    {
                        return client.ConnectAsync(PublicConfig.SocketAddress, PublicConfig.SocketPort).Wait(3000) && client.Connected;
                    }
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 请服务器以大会员或指定省份的身份获取网址
        /// </summary>
        public static string NeedHelp(string url, bool needBigVip, string provinces)
        {
            try
            {
                using (var client = new TcpClient(PublicConfig.SocketAddress, PublicConfig.SocketPort))
                using (NetworkStream stream = client.GetStream())
                {
                    client.ReceiveTimeout = 30000;
                    string request = JsonToDictionary.ObjectToJson(new { url, vip = needBigVip, provinces = provinces ?? "" }) + "\n";
                    byte[] data = Encoding.UTF8.GetBytes(request);
                    stream.Write(data, 0, data.Length);
                    using (var reader = new StreamReader(stream, Encoding.UTF8))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
