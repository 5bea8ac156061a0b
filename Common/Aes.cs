using System;
using System.Security.Cryptography;
using System.Text;

namespace Common
{
    /// <summary>
    /// AES加密解密（保存cookie用）
    /// </summary>
    public static class Aes
    {
        private static readonly byte[] Key = Encoding.UTF8.GetBytes("jjDown.Bilibili.CookieKey.2019!!");
        private static readonly byte[] IV = Encoding.UTF8.GetBytes("jjDown.Cookie.IV");

        /// <summary>
        /// 加密，返回Base64
        /// </summary>
        public static string Encrypt_AES(string text)
        {
            using (var aes = new RijndaelManaged { Key = Key, IV = IV, Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7 })
            {
                byte[] data = Encoding.UTF8.GetBytes(text ?? "");
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// 解密Base64，失败返回空字符串
        /// </summary>
        public static string Decrypt_AES(string base64)
        {
            try
            {
                using (var aes = new RijndaelManaged { Key = Key, IV = IV, Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7 })
                {
                    byte[] data = Convert.FromBase64String(base64);
                    return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
                }
            }
            catch
            {
                return "";
            }
        }
    }
}
