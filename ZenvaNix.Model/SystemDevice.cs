/*
 * Serializable per-client device summary with identity, CPU and memory text, an update version,
 * department and employee fields, and a DSCount value, plus read-only display properties derived
 * from them. DSCount here is set by the caller rather than computed from temperatures as in
 * SystemAssets.
 */
using System;

namespace ZenvaNix.Model
{
    #region SystemDevice
    /// <summary>
    /// 实体类SystemDevice (属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class SystemDevice
    {
        public SystemDevice()
        { }
        #region Model
        private int _ClientID;
        private string _Username = "";
        private string _IP = "";
        private string _Computer = "";
        private string _CpuDesc = "";
        /// <summary>
        /// Memory size is kept as text, not a number, and starts empty.
        /// </summary>
        private string _MemsizeGB = "";
        private long _UpdateVer;
        private int _DSCount;
        private string _EmployeeName = "";
        private int _DptID;
        private string _DptName = "";
        public int ClientID
        {
            set { _ClientID = value; }
            get { return _ClientID; }
        }
        public string Username
        {
            set { _Username = value; }
            get { return _Username; }
        }
        public string IP
        {
            set { _IP = value; }
            get { return _IP; }
        }
        public string Computer
        {
            set { _Computer = value; }
            get { return _Computer; }
        }
        public string CpuDesc
        {
            set { _CpuDesc = value; }
            get { return _CpuDesc; }
        }
        public string MemsizeGB
        {
            set { _MemsizeGB = value; }
            get { return _MemsizeGB; }
        }
        public long UpdateVer
        {
            set { _UpdateVer = value; }
            get { return _UpdateVer; }
        }
        public int DSCount
        {
            set { _DSCount = value; }
            get { return _DSCount; }
        }
        public string EmployeeName
        {
            set { _EmployeeName = value; }
            get { return _EmployeeName; }
        }
        public int DptID
        {
            set { _DptID = value; }
            get { return _DptID; }
        }
        public string DptName
        {
            set { _DptName = value; }
            get { return _DptName; }
        }

        public string IPDesc
        {
            get
            {
                if (_IP.Equals("0.0.0.0"))
                {
                    return string.Empty;
                }
                return _IP;
            }
        }

        /// <summary>
        /// Uses Username whenever EmployeeName is null or empty.
        /// </summary>
        public string EmployeeNameDesc
        {
            get
            {
                if (string.IsNullOrEmpty(_EmployeeName))
                {
                    return _Username;
                }
                return _EmployeeName;
            }
        }

        /// <summary>
        /// A positive count gives a bkf4 span containing the count, e.g. 3 gives 3个设备异常 in the
        /// span; a count of 0 or below gives 正常.
        /// </summary>
        public string DriverStates
        {
            get
            {
                if (_DSCount > 0)
                {
                    return string.Format("<span class=\"bkf4\">{0}个设备异常</span>", _DSCount);
                }
                return "正常";
            }
        }

        #endregion Model
    }
    #endregion
}
