using System;
using ZenvaNix.Config;

namespace ZenvaNix.Model
{
    #region SystemAssetsDetail

    [Serializable]
    public class SystemAssetsDetail
    {
        public SystemAssetsDetail()
        { }
        #region Model
        private int _ClientID;
        private int _DeviceID;
        /// <summary>
        /// String fields start as "" so that the display properties never meet a null. ClassGUID
        /// must match one of the four keys in DeviceTempDesc to get a temperature.
        /// </summary>
        private string _ClassCnName = "";
        private string _DeviceDesc = "";
        private string _ClassGUID = "";
        private float _DeviceTemp;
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
        public string ClassGUID
        {
            set { _ClassGUID = value; }
            get { return _ClassGUID; }
        }
        public float DeviceTemp
        {
            set { _DeviceTemp = value; }
            get { return _DeviceTemp; }
        }

        /// <summary>
        /// Only four ClassGUID keys are mapped to a warning threshold in config. Any other device
        /// class gets an empty string, whatever its DeviceTemp is.
        /// </summary>
        public string DeviceTempDesc
        {
            get
            {
                // These keys must stay the same as those in SetTemp, or a stored temperature would
                // never be shown.
                switch (_ClassGUID)
                {
                    case "{50127DC3-0F36-415E-A6CC-4CB3BE910B65}":
                        return TempToDesc(_DeviceTemp, ConfigurationManager.Instance.GetConfigInt("TempWarnCpu"));
                    case "{4D36E97D-E325-11CE-BFC1-08002BE10318}":
                        return TempToDesc(_DeviceTemp, ConfigurationManager.Instance.GetConfigInt("TempWarnMainBoard"));
                    case "{4D36E967-E325-11CE-BFC1-08002BE10318}":
                        return TempToDesc(_DeviceTemp, ConfigurationManager.Instance.GetConfigInt("TempWarnHardDisk"));
                    case "{4D36E968-E325-11CE-BFC1-08002BE10318}":
                        return TempToDesc(_DeviceTemp, ConfigurationManager.Instance.GetConfigInt("TempWarnGraphCard"));
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Values at or above warning are wrapped in the "bkf4" highlight span. A reading between 0
        /// and 20 exclusive is shown as 20; for example, 12.3 shows "20.0℃". Unlike
        /// SystemAssets.TempToDesc, a 0 is shown as "0.0℃" instead of blank.
        /// </summary>
        private string TempToDesc(float temp, int warning)
        {
            if (temp >= warning)
            {
                return string.Format("<span class=\"bkf4\">{0:0.0}℃</span>", temp);
            }
            return string.Format("{0:0.0}℃", temp > 0 && temp < 20 ? 20 : temp);
        }

        /// <summary>
        /// Copies one of the four per-machine temperatures into model.DeviceTemp, chosen by
        /// ClassGUID. A model with any other class is left unchanged. model must not be null.
        /// </summary>
        public static void SetTemp(SystemAssetsDetail model, float cpuTmp, float mainboardTmp, float harddiskTmp, float graphcardTmp)
        {
            switch (model.ClassGUID)
            {
                case "{50127DC3-0F36-415E-A6CC-4CB3BE910B65}":
                    model.DeviceTemp = cpuTmp;
                    break;
                case "{4D36E97D-E325-11CE-BFC1-08002BE10318}":
                    model.DeviceTemp = mainboardTmp;
                    break;
                case "{4D36E967-E325-11CE-BFC1-08002BE10318}":
                    model.DeviceTemp = harddiskTmp;
                    break;
                case "{4D36E968-E325-11CE-BFC1-08002BE10318}":
                    model.DeviceTemp = graphcardTmp;
                    break;
            }
        }
        #endregion Model
    }
    #endregion
}
