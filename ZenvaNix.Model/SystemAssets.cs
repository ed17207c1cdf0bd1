/*
 * Serializable per-client asset row that combines identity, network, department and employee
 * fields with four temperature readings and a fan reading. Read-only properties turn these values
 * into display text. The temperature descriptions and DSCount read their thresholds from
 * ConfigurationManager.Instance on every get, under the keys TempWarnCpu, TempWarnMainBoard,
 * TempWarnHardDisk and TempWarnGraphCard. Online is derived only from whether any reading is above
 * zero.
 */
using System;
using ZenvaNix.Config;

namespace ZenvaNix.Model
{
    #region SystemAssets
    /// <summary>
    /// 实体类SystemAssets (属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class SystemAssets
    {
        public SystemAssets()
        { }
        #region Model
        private int _ClientID;
        /// <summary>
        /// String fields start empty. IPDesc calls Equals on _IP, so IP must stay non-null.
        /// </summary>
        private string _PCID = "";
        private string _Username = "";
        private string _IP = "";
        private string _Computer = "";
        private long _UpdateVer;
        private string _ClassCnName = "";
        private string _DeviceDesc = "";
        private float _CpuTemp;
        private float _MainBoardTemp;
        private float _HardDiskTemp;
        private float _GraphCardTemp;
        private float _CpuFan;
        private string _AssetNO = "";
        private int _DptID;
        private string _DptName = "";
        private string _EmployeeName = "";
        private string _Descriptions = "";
        public int ClientID
        {
            set { _ClientID = value; }
            get { return _ClientID; }
        }
        public string PCID
        {
            set { _PCID = value; }
            get { return _PCID; }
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
        public long UpdateVer
        {
            set { _UpdateVer = value; }
            get { return _UpdateVer; }
        }
        public string ClassCnName
        {
            set { _ClassCnName = value; }
            get { return _ClassCnName; }
        }
        public string DeviceDesc
        {
            set { _DeviceDesc = value; }
            get { return _DeviceDesc; }
        }
        public float CpuTemp
        {
            set { _CpuTemp = value; }
            get { return _CpuTemp; }
        }
        public float MainBoardTemp
        {
            set { _MainBoardTemp = value; }
            get { return _MainBoardTemp; }
        }
        public float HardDiskTemp
        {
            set { _HardDiskTemp = value; }
            get { return _HardDiskTemp; }
        }
        public float GraphCardTemp
        {
            set { _GraphCardTemp = value; }
            get { return _GraphCardTemp; }
        }
        public float CpuFan
        {
            set { _CpuFan = value; }
            get { return _CpuFan; }
        }
        public string AssetNO
        {
            set { _AssetNO = value; }
            get { return _AssetNO; }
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
        public string EmployeeName
        {
            set { _EmployeeName = value; }
            get { return _EmployeeName; }
        }
        public string Descriptions
        {
            set { _Descriptions = value; }
            get { return _Descriptions; }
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

        public string CpuTempDesc
        {
            get { return TempToDesc(_CpuTemp, ConfigurationManager.Instance.GetConfigInt("TempWarnCpu")); }
        }
        public string MainBoardTempDesc
        {
            get { return TempToDesc(_MainBoardTemp, ConfigurationManager.Instance.GetConfigInt("TempWarnMainBoard")); }
        }
        public string HardDiskTempDesc
        {
            get { return TempToDesc(_HardDiskTemp, ConfigurationManager.Instance.GetConfigInt("TempWarnHardDisk")); }
        }
        public string GraphCardTempDesc
        {
            get { return TempToDesc(_GraphCardTemp, ConfigurationManager.Instance.GetConfigInt("TempWarnGraphCard")); }
        }

        /// <summary>
        /// Order matters here. At or above the threshold, the value is wrapped in a bkf4 span with
        /// one decimal, e.g. 72.46 against 70 gives 72.5℃ in the span. Only after that check is an
        /// exact 0 blanked, so a 0 reading still gets the span when the threshold is 0 or below.
        /// Readings above 0 and under 20 print as 20.0℃, e.g. 12.3 becomes 20.0℃, and negative
        /// readings print unchanged.
        /// </summary>
        private string TempToDesc(float temp, int warning)
        {
            if (temp >= warning)
            {
                return string.Format("<span class=\"bkf4\">{0:0.0}℃</span>",temp);
            }
            if (temp == 0)
            {
                return string.Empty;
            }
            return string.Format("{0:0.0}℃", temp > 0 && temp < 20 ? 20 : temp);
        }

        /// <summary>
        /// Rounds the fan reading to a whole number followed by 转, e.g. 2450.6 gives 2451转; a 0
        /// reading prints 0转 rather than blank.
        /// </summary>
        public string CpuFanDesc
        {
            get { return string.Format("{0:0}转", _CpuFan); }
        }

        /// <summary>
        /// Falls back to Username when EmployeeName is null or empty.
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
        /// Returns 1 as soon as any reading is strictly above its threshold and 0 otherwise, so the
        /// result is a flag, never a count. It uses &gt; where TempToDesc uses &gt;=, so a reading
        /// of 70 against a threshold of 70 is highlighted in its description but gives 0 here.
        /// </summary>
        public int DSCount
        {
            get
            {
                if (_CpuTemp > ConfigurationManager.Instance.GetConfigInt("TempWarnCpu"))
                {
                    return 1;
                }
                if (_MainBoardTemp > ConfigurationManager.Instance.GetConfigInt("TempWarnMainBoard"))
                {
                    return 1;
                }
                if (_HardDiskTemp > ConfigurationManager.Instance.GetConfigInt("TempWarnHardDisk"))
                {
                    return 1;
                }
                if (_GraphCardTemp > ConfigurationManager.Instance.GetConfigInt("TempWarnGraphCard"))
                {
                    return 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// True when any of the five readings, the fan included, is above zero; if all of them are
        /// zero or negative, the row counts as offline.
        /// </summary>
        public bool Online
        {
            get { return _CpuTemp > 0 || _MainBoardTemp > 0 || _HardDiskTemp>0 || _GraphCardTemp>0 || _CpuFan > 0; }
        }

        public string OnlineDesc
        {
            get { return Online ? "在线" : "离线"; }
        }

        #endregion Model

    }
    #endregion
}
