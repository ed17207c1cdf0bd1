/*
 * Two unrelated helpers: registering a page startup script and joining byte arrays.
 */
using System;
using System.Web.UI;

namespace ZenvaNix.Common
{
    /// <summary>
    /// 页面与字节工具
    /// </summary>
    public class Tools
    {
        /// <summary>
        /// 页面加载后在浏览器中执行脚本
        /// </summary>
        public static void Custom(Page page, string script)
        {
            // The script text is also the registration key, so the same script registered twice on
            // one page is emitted once; true wraps it in script tags.
            page.ClientScript.RegisterStartupScript(page.GetType(), script, script, true);
        }

        /// <summary>
        /// 连接两个字节数组
        /// </summary>
        public static byte[] Concat(byte[] first, byte[] second)
        {
            byte[] ret = new byte[first.Length + second.Length];
            Buffer.BlockCopy(first, 0, ret, 0, first.Length);
            // Lengths 2 and 3 give a 5-byte array with second copied from index 2.
            Buffer.BlockCopy(second, 0, ret, first.Length, second.Length);
            return ret;
        }
    }
}
