/*
 * Serializable row describing one device of a client: its class name, description and an integer
 * driver state, which DriverStateDesc turns into display text.
 */
using System;

namespace ZenvaNix.Model
{
    #region SystemDeviceDetail

    [Serializable]
    public class SystemDeviceDetail
    {
        public SystemDeviceDetail()
        { }
        #region Model
        private int _ClientID;
        private int _DeviceID;
        private string _ClassCnName="";
        private string _DeviceDesc = "";
        private int _DriverState;

        public int ClientID
        {
            set { _ClientID = value; }
            get { return _ClientID; }
        }
        public int DeviceID
        {
            set { _DeviceID = value; }
            get { return _DeviceID; }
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
        public int DriverState
        {
            set { _DriverState = value; }
            get { return _DriverState; }
        }
        /// <summary>
        /// States 0 and 22 give 正常. Any other negative value gives 无驱动 in a bkf4 span, and any
        /// other positive value gives 驱动异常 in a bkf4 span, e.g. -1 gives 无驱动 and 5 gives 驱动异常.
        /// </summary>
        public string DriverStateDesc
        {
            get
            {
                if (_DriverState == 0 || 22 == _DriverState)
                {
                    return "正常";
                }
                else
                {
                    if (_DriverState < 0)
                    {
                        return "<span class=\"bkf4\">无驱动</span>";
                    }
                    else
                    {
                        return "<span class=\"bkf4\">驱动异常</span>";
                    }
                }
            }
        }
        #endregion Model
    }
    #endregion
}
