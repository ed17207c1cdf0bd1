using System.Reflection;
using ZenvaNix.IDAL;
using ZenvaNix.Config;
namespace ZenvaNix.DALFactory
{
	public sealed class  DataAccess
	{

		public static object CreateObject(string AssemblyPath,string  ClassNamespace)
		{
            // Instances are cached by full class name in the application cache, so every caller in
            // the process shares one instance per class until the cache drops it.
            object objType = DataCache.GetCache(ClassNamespace);
			if (objType == null)
			{
				// Any failure to load the assembly or create the instance is swallowed. The method
				// then returns null and caches nothing, so the next call tries again.
				try
				{
					// CreateInstance returns null when the type is not found. A null value cannot
					// be inserted into the cache, so that case also ends in the catch.
					objType= Assembly.Load(AssemblyPath).CreateInstance(ClassNamespace);
					DataCache.SetCache(ClassNamespace,objType);
				}
				catch
				{ }
			}
             return objType;
		}

        public static IAuthorize CreateAuthorize()
        {
            // The configured name is both the assembly to load and the namespace prefix. For
            // example, "A.B" loads assembly "A.B" and creates "A.B.Authorize".
            string ClassNamespace = AssemblyPath + ".Authorize";
            object objType = CreateObject(AssemblyPath, ClassNamespace);
            // Casting null gives null, so callers receive null rather than an exception when
            // creation failed.
            return (IAuthorize)objType;
        }
		#region ISystemDevice
		public static  ISystemDevice CreateSystemDevice()
		{
			string ClassNamespace = AssemblyPath + ".SystemDevice";
			object objType =CreateObject(AssemblyPath,ClassNamespace);
			return (ISystemDevice)objType; 
		}
		#endregion
			#region ISystemDeviceDetail
			public static  ISystemDeviceDetail CreateSystemDeviceDetail()
		{
			string ClassNamespace = AssemblyPath + ".SystemDeviceDetail";
			object objType =CreateObject(AssemblyPath,ClassNamespace);
			return (ISystemDeviceDetail)objType; 
		}
			#endregion
				#region ISystemDeviceNonPRIVETIX
		public static  ISystemDeviceNonPRIVETIX CreateSystemDeviceNonPRIVETIX()
		{
			string ClassNamespace = AssemblyPath + ".SystemDeviceNonPRIVETIX";
			object objType =CreateObject(AssemblyPath,ClassNamespace);
			return (ISystemDeviceNonPRIVETIX)objType; 
		}
				#endregion
		#region ISystemAssets
		public static  ISystemAssets CreateSystemAssets()
		{
			string ClassNamespace = AssemblyPath + ".SystemAssets";
            object objType = CreateObject(AssemblyPath, ClassNamespace);
			return (ISystemAssets)objType; 
		}
		#endregion
		#region ISystemAssetsDetail
		public static  ISystemAssetsDetail CreateSystemAssetsDetail()
		{
			string ClassNamespace = AssemblyPath + ".SystemAssetsDetail";
			object objType =CreateObject(AssemblyPath,ClassNamespace);
			return (ISystemAssetsDetail)objType; 
		}
		#endregion
		#region IDepartment
		public static IDepartment CreateDepartment()
		{
			string ClassNamespace = AssemblyPath + ".Department";
			object objType  = CreateObject(AssemblyPath,ClassNamespace);
			return (IDepartment)objType;
		}
		#endregion
		#region IClientDevices
		public static IClientDevices CreateClientDevices()
		{
			string ClassNamespace = AssemblyPath + ".ClientDevices";
            object objType = CreateObject(AssemblyPath, ClassNamespace);

			return (IClientDevices)objType;

		}
		#endregion
        #region IDeviceHwIDs
        public static IDeviceHwIDs CreateDeviceHwIDs()
        {
            string ClassNamespace = AssemblyPath + ".DeviceHwIDs";
            object objType = CreateObject(AssemblyPath, ClassNamespace);

            return (IDeviceHwIDs)objType;

        }
        #endregion
		 
		#region IDevices
		public static IDevices CreateDevices()
		{
			string ClassNamespace = AssemblyPath + ".Devices";
			object objType  = CreateObject(AssemblyPath,ClassNamespace);
			return (IDevices)objType;
		}
		#endregion

		#region ISystemSoftInfo
		public static  ISystemSoftInfo CreateSystemSoftInfo()
		{
			string ClassNamespace = AssemblyPath + ".SystemSoftInfo";
			object objType =CreateObject(AssemblyPath,ClassNamespace);
			return (ISystemSoftInfo)objType; 
		}
		#endregion
		#region IMainVersion
		public static  IMainVersion CreateMainVersion()
		{
			string ClassNamespace = AssemblyPath + ".MainVersion";
			object objType =CreateObject(AssemblyPath,ClassNamespace);
			return (IMainVersion)objType; 
		}
		#endregion
		#region ISoftCategory
		public static  ISoftCategory CreateSoftCategory()
		{
			string ClassNamespace = AssemblyPath + ".SoftCategory";
			object objType =CreateObject(AssemblyPath,ClassNamespace);
			return (ISoftCategory)objType; 
		}
		#endregion
		#region ISoftRelCategory
		public static  ISoftRelCategory CreateSoftRelCategory()
		{
			string ClassNamespace = AssemblyPath + ".SoftRelCategory";
			object objType =CreateObject(AssemblyPath,ClassNamespace);
			return (ISoftRelCategory)objType; 
		}
		#endregion
		#region ISoftware
        public static ISoftware CreateSoftware()
		{
			string ClassNamespace = AssemblyPath + ".Software";
			object objType  = CreateObject(AssemblyPath,ClassNamespace);
			return (ISoftware)objType;
		}
		#endregion
		/// <summary>
		/// This is read once when the type initializes. Changing the "DAL" setting has no effect
		/// until the application restarts.
		/// </summary>
		private static readonly string AssemblyPath = ConfigurationManager.Instance.GetConfigString("DAL");

	}
}
