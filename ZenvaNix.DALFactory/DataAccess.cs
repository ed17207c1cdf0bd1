/*
 * Builds data-access objects by name at run time. Each Create method joins the configured assembly
 * name with a class name and passes both to CreateObject, which loads that assembly, instantiates
 * the type by reflection and caches it. Because the instance is cached under its full class name,
 * later calls return the same shared object until the cache drops it. Callers get interfaces back,
 * never the concrete types.
 */
using System.Reflection;
using ZenvaNix.IDAL;
using ZenvaNix.Config;
namespace ZenvaNix.DALFactory
{
	public sealed class  DataAccess
	{

		/// <summary>
		/// Checks the application cache first, keyed by the full class name, so reflection runs
		/// only on a cache miss. Any exception while loading or caching is swallowed, and the
		/// method returns whatever instance then holds, which is null when Assembly.Load fails.
		/// </summary>
		public static object CreateObject(string AssemblyPath,string  ClassName)
		{
            object instance = DataCache.GetCache(ClassName);
			if (instance == null)
			{
				try
				{
					// AssemblyPath serves as the assembly name for Load. CreateInstance needs the
					// namespace-qualified type name and returns null when the assembly has no such
					// type.
					instance= Assembly.Load(AssemblyPath).CreateInstance(ClassName);
					DataCache.SetCache(ClassName,instance);
				}
				catch
				{ }
			}
             return instance;
		}

        public static IAuthorize CreateAuthorize()
        {
            // The configured value doubles as the namespace, so a setting of Foo.Dal resolves to
            // type Foo.Dal.Authorize in assembly Foo.Dal. A null from CreateObject casts to null
            // rather than throwing.
            string ClassName = AssemblyPath + ".Authorize";
            return (IAuthorize)CreateObject(AssemblyPath, ClassName);
        }
		#region ISystemDevice
		public static  ISystemDevice CreateSystemDevice()
		{
			string ClassName = AssemblyPath + ".SystemDevice";
			return (ISystemDevice)CreateObject(AssemblyPath, ClassName); 
		}
		#endregion
			#region ISystemDeviceDetail
			public static  ISystemDeviceDetail CreateSystemDeviceDetail()
		{
			string ClassName = AssemblyPath + ".SystemDeviceDetail";
			return (ISystemDeviceDetail)CreateObject(AssemblyPath, ClassName); 
		}
			#endregion
				#region ISystemDeviceNonPRIVETIX
		public static  ISystemDeviceNonPRIVETIX CreateSystemDeviceNonPRIVETIX()
		{
			string ClassName = AssemblyPath + ".SystemDeviceNonPRIVETIX";
			return (ISystemDeviceNonPRIVETIX)CreateObject(AssemblyPath, ClassName); 
		}
				#endregion
		#region ISystemAssets
		public static  ISystemAssets CreateSystemAssets()
		{
			string ClassName = AssemblyPath + ".SystemAssets";
            return (ISystemAssets)CreateObject(AssemblyPath, ClassName); 
		}
		#endregion
		#region ISystemAssetsDetail
		public static  ISystemAssetsDetail CreateSystemAssetsDetail()
		{
			string ClassName = AssemblyPath + ".SystemAssetsDetail";
			return (ISystemAssetsDetail)CreateObject(AssemblyPath, ClassName); 
		}
		#endregion
		#region IDepartment
		public static IDepartment CreateDepartment()
		{
			string ClassName = AssemblyPath + ".Department";
			return (IDepartment)CreateObject(AssemblyPath, ClassName);
		}
		#endregion
		#region IClientDevices
		public static IClientDevices CreateClientDevices()
		{
			string ClassName = AssemblyPath + ".ClientDevices";
            return (IClientDevices)CreateObject(AssemblyPath, ClassName);

		}
		#endregion
        #region IDeviceHwIDs
        public static IDeviceHwIDs CreateDeviceHwIDs()
        {
            string ClassName = AssemblyPath + ".DeviceHwIDs";
            return (IDeviceHwIDs)CreateObject(AssemblyPath, ClassName);

        }
        #endregion
		 
		#region IDevices
		public static IDevices CreateDevices()
		{
			string ClassName = AssemblyPath + ".Devices";
			return (IDevices)CreateObject(AssemblyPath, ClassName);
		}
		#endregion

		#region ISystemSoftInfo
		public static  ISystemSoftInfo CreateSystemSoftInfo()
		{
			string ClassName = AssemblyPath + ".SystemSoftInfo";
			return (ISystemSoftInfo)CreateObject(AssemblyPath, ClassName); 
		}
		#endregion
		#region IMainVersion
		public static  IMainVersion CreateMainVersion()
		{
			string ClassName = AssemblyPath + ".MainVersion";
			return (IMainVersion)CreateObject(AssemblyPath, ClassName); 
		}
		#endregion
		#region ISoftCategory
		public static  ISoftCategory CreateSoftCategory()
		{
			string ClassName = AssemblyPath + ".SoftCategory";
			return (ISoftCategory)CreateObject(AssemblyPath, ClassName); 
		}
		#endregion
		#region ISoftRelCategory
		public static  ISoftRelCategory CreateSoftRelCategory()
		{
			string ClassName = AssemblyPath + ".SoftRelCategory";
			return (ISoftRelCategory)CreateObject(AssemblyPath, ClassName); 
		}
		#endregion
		#region ISoftware
        public static ISoftware CreateSoftware()
		{
			string ClassName = AssemblyPath + ".Software";
			return (ISoftware)CreateObject(AssemblyPath, ClassName);
		}
		#endregion
		/// <summary>
		/// Read once from the "DAL" configuration entry when the class is first used, and every
		/// factory method depends on it. Being static readonly, a changed setting takes effect only
		/// in a new application domain.
		/// </summary>
		private static readonly string AssemblyPath = ConfigurationManager.Instance.GetConfigString("DAL");

	}
}
