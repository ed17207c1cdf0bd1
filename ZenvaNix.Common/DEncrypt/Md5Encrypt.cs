/*
 * Hashes a string's UTF-8 bytes with MD5 and returns the 16-byte digest as 32 lowercase hex
 * characters.
 */
using System.Security.Cryptography;
using System.Text;

namespace ZenvaNix.Common.DEncrypt
{
    /// <summary>
    /// MD5 摘要
    /// </summary>
    public class Md5Encrypt
    {
        /// <summary>
        /// 文本 UTF-8 字节的 MD5，小写十六进制
        /// </summary>
        public static string Encrypt(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text)))
                {
                    // "x2" pads each byte to two digits, so 0x0A becomes "0a" and the length stays
                    // fixed.
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
