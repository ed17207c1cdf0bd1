/*
 * Serializable row holding a sequence number, device ID, description and hardware ID string. A
 * comparer alongside it sorts such rows by ascending DeviceID for IComparer-based sorting.
 */
using System;
using System.Collections.Generic;

namespace ZenvaNix.Model
{
    #region SystemDeviceNonPRIVETIX

    [Serializable]
    public class SystemDeviceNonPRIVETIX
    {
        public SystemDeviceNonPRIVETIX()
        { }
        #region Model
        private int _SEQNO;
        private int _DeviceID;
        private string _DeviceDesc = "";
        private string _HwID = "";
        public int SEQNO
        {
            set { _SEQNO = value; }
            get { return _SEQNO; }
        }
        public int DeviceID
        {
            set { _DeviceID = value; }
            get { return _DeviceID; }
        }
        public string DeviceDesc
        {
            set { _DeviceDesc = value; }
            get { return _DeviceDesc; }
        }
        public string HwID
        {
            set { _HwID = value; }
            get { return _HwID; }
        }
        #endregion Model

    }

    /// <summary>
    /// Puts null rows before any non-null row and treats two nulls as equal. SEQNO plays no part,
    /// so rows sharing a DeviceID compare equal, and their order after sorting is left to the sort
    /// algorithm.
    /// </summary>
    public class ComparintSystemDeviceNonPRIVETIX : IComparer<SystemDeviceNonPRIVETIX>
    {
        #region IComparer<SystemDeviceNonPRIVETIX> Members

        public int Compare(SystemDeviceNonPRIVETIX x, SystemDeviceNonPRIVETIX y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (y == null)
                {
                    return 1;
                }
                else
                {
                    return x.DeviceID.CompareTo(y.DeviceID);
                }
            }
        }

        #endregion
    }
    #endregion
}
