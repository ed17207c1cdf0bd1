/*
 * Static wrappers over the process-wide ASP.NET cache, whose entries are shared by all requests.
 */
using System;
using System.Web;
using System.Web.Caching;

namespace ZenvaNix.Common
{
    /// <summary>
    /// 应用程序缓存，读写进程内的 HttpRuntime.Cache。
    /// </summary>
    public class DataCache
    {
        /// <summary>
        /// 读取缓存，不存在时返回 null
        /// </summary>
        public static object GetCache(string CacheKey)
        {
            return HttpRuntime.Cache[CacheKey];
        }

        /// <summary>
        /// 设置缓存，带绝对过期时间与滑动过期时间
        /// </summary>
        public static void SetCache(string CacheKey, object objObject, DateTime absoluteExpiration, TimeSpan slidingExpiration)
        {
            // Insert replaces any entry with the same key; ASP.NET rejects both expirations at
            // once, so one must be Cache.NoAbsoluteExpiration or Cache.NoSlidingExpiration.
            HttpRuntime.Cache.Insert(CacheKey, objObject, null, absoluteExpiration, slidingExpiration);
        }
    }
}
