/*
 * Thin wrapper over the ASP.NET process-wide application cache, which DataAccess uses to store and
 * find reflected instances by key.
 */
using System;using System.Web;
namespace ZenvaNix.DALFactory
{
	internal class DataCache
	{
		#region (公用)读取当前进程应用程序缓存
		public static object GetCache(string CacheKey)
		{return HttpRuntime.Cache[CacheKey];}
		#endregion

		#region (公用)设置当前进程应用程序缓存
		public static void SetCache(string CacheKey, object objObject)
		{HttpRuntime.Cache.Insert(CacheKey,objObject);}
		#endregion
	}
}
