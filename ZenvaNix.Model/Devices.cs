/*
 * Serializable description of a device: an integer ID, a hash string, class and description text,
 * and an integer driver state. String fields start empty, and each property stores and returns its
 * field as given, with no validation.
 */
namespace ZenvaNix.Model
{
    #region Devices
    /// <summary>
    /// 实体类Devices (属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [System.Serializable]
    public class Devices
    {
        public Devices() { }
        #region Model
        private int _deviceid;
        /// <summary>
        /// The three string fields start empty rather than null, so fresh objects read as blank
        /// text; the setters still accept null.
        /// </summary>
        private string _hwidhash = "";
        private string _deviceclass = "";
        private string _devicedesc = "";
        /// <summary>
        /// The backing field is named _dtldriverstate, while the property is PRIVETIXDriverState;
        /// both refer to the same value.
        /// </summary>
        private int _dtldriverstate;
        public int DeviceID
        {
            set { _deviceid = value; }
            get { return _deviceid; }
        }
        public string HwIDhash
        {
            set { _hwidhash = value; }
            get { return _hwidhash; }
        }
        public string DeviceClass
        {
            set { _deviceclass = value; }
            get { return _deviceclass; }
        }
        public string DeviceDesc
        {
            set { _devicedesc = value; }
            get { return _devicedesc; }
        }
        public int PRIVETIXDriverState
        {
            set { _dtldriverstate = value; }
            get { return _dtldriverstate; }
        }
        #endregion Model
    }
    #endregion
}
