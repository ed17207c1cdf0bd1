/*
 * Serializable per-client snapshot of software and hardware facts: PC identity, OS, DirectX and IE
 * version strings, IP and user, memory and disk sizes, an update version, five readings, asset
 * number, department ID, employee name and descriptions. Each property only stores and returns its
 * field, with no formatting or checks. The readings are ints while SystemAssets holds floats, so
 * an explicit float-to-int cast between the two drops the fraction, e.g. 45.8 becomes 45.
 */
namespace ZenvaNix.Model
{
    #region SystemSoftInfo
    [System.Serializable]
    public class SystemSoftInfo
    {
        public SystemSoftInfo() { }
        #region Model
        /// <summary>
        /// String fields start empty and numeric fields start at 0, so a fresh object reads as
        /// blank rather than null.
        /// </summary>
        private int _clientid;
        private string _pcid = "";
        private string _computer = "";
        private string _osver = "";
        private string _directxver = "";
        private string _iever = "";
        private string _ip = "";
        private string _username = "";
        /// <summary>
        /// Memory and disk sizes are plain ints; the code fixes no unit and does no conversion.
        /// </summary>
        private int _imemsize;
        private int _ihddsize;
        private long _updatever;
        /// <summary>
        /// The five readings, the fan one included, are stored exactly as assigned, with no range
        /// check, so negative or zero values are kept as they are.
        /// </summary>
        private int _cpu_temperature;
        private int _mainboard_temperature;
        private int _hdd_temperature;
        private int _display_temperature;
        private int _cpufan_temperature;
        private string _assetno = "";
        /// <summary>
        /// Only the department ID is held here; unlike SystemAssets and SystemDevice, this type has
        /// no department name field.
        /// </summary>
        private int _dptid;
        private string _employeename = "";
        private string _descriptions = "";
        public int ClientID
        {
            get { return _clientid; }
            set { _clientid = value; }
        }
        public string PCID
        {
            get { return _pcid; }
            set { _pcid = value; }
        }
        public string Computer
        {
            get { return _computer; }
            set { _computer = value; }
        }
        public string OSVer
        {
            get { return _osver; }
            set { _osver = value; }
        }
        public string DirectXVer
        {
            get { return _directxver; }
            set { _directxver = value; }
        }
        public string IEVer
        {
            get { return _iever; }
            set { _iever = value; }
        }
        public string IP
        {
            get { return _ip; }
            set { _ip = value; }
        }
        public string Username
        {
            get { return _username; }
            set { _username = value; }
        }
        public int iMemsize
        {
            get { return _imemsize; }
            set { _imemsize = value; }
        }
        public int iHDDsize
        {
            get { return _ihddsize; }
            set { _ihddsize = value; }
        }
        public long UpdateVer
        {
            get { return _updatever; }
            set { _updatever = value; }
        }
        public int CPU_TEMPERATURE
        {
            get { return _cpu_temperature; }
            set { _cpu_temperature = value; }
        }
        public int MainBoard_TEMPERATURE
        {
            get { return _mainboard_temperature; }
            set { _mainboard_temperature = value; }
        }
        public int HDD_TEMPERATURE
        {
            get { return _hdd_temperature; }
            set { _hdd_temperature = value; }
        }
        public int Display_TEMPERATURE
        {
            get { return _display_temperature; }
            set { _display_temperature = value; }
        }
        public int CPUfan_TEMPERATURE
        {
            get { return _cpufan_temperature; }
            set { _cpufan_temperature = value; }
        }
        public string AssetNo
        {
            get { return _assetno; }
            set { _assetno = value; }
        }
        public int DptID
        {
            get { return _dptid; }
            set { _dptid = value; }
        }
        public string EmployeeName
        {
            get { return _employeename; }
            set { _employeename = value; }
        }
        public string Descriptions
        {
            get { return _descriptions; }
            set { _descriptions = value; }
        }
        #endregion Model
    }
    #endregion
}
