/*
 * Serializable record that links a client to a device by their integer IDs, with the driver state
 * and an update time kept as plain ints; properties only store and return their fields, with no
 * checks.
 */
namespace ZenvaNix.Model
{
    #region ClientDevices
    /// <summary>
    /// 实体类ClientDevices (属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [System.Serializable]
    public class ClientDevices
    {
        public ClientDevices() { }
        #region Model
        private int _clientdeviceid;
        private int _clientid;
        private int _deviceid;
        private int _driverstate;
        /// <summary>
        /// Update time is an int, not a DateTime, and is stored as given with no conversion; it
        /// defaults to 0.
        /// </summary>
        private int _updatetime;
        public int ClientDeviceID
        {
            set { _clientdeviceid = value; }
            get { return _clientdeviceid; }
        }
        public int ClientID
        {
            set { _clientid = value; }
            get { return _clientid; }
        }
        public int DeviceID
        {
            set { _deviceid = value; }
            get { return _deviceid; }
        }
        public int DriverState
        {
            set { _driverstate = value; }
            get { return _driverstate; }
        }
        public int UpdateTime
        {
            set { _updatetime = value; }
            get { return _updatetime; }
        }
        #endregion Model
    }
    #endregion
}
