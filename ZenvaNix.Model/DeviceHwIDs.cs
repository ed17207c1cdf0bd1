/*
 * Serializable record that ties one hardware ID string to a device ID, with its own row ID.
 */
using System;

namespace ZenvaNix.Model
{
    #region DeviceHwIDs

    [Serializable]
    public class DeviceHwIDs
    {
        public DeviceHwIDs()
        { }
        #region Model
        private int _id;
        private int _deviceid;
        /// <summary>
        /// Starts as an empty string rather than null, so a new object's HwID can be read without a
        /// null check; the setter still accepts null.
        /// </summary>
        private string _hwid = "";
        public int ID
        {
            set { _id = value; }
            get { return _id; }
        }
        public int DeviceID
        {
            set { _deviceid = value; }
            get { return _deviceid; }
        }
        public string HwID
        {
            set { _hwid = value; }
            get { return _hwid; }
        }
        #endregion Model

    }
    #endregion
}
