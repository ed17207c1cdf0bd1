/*
 * Orders SystemAssets objects by ascending ClientID for IComparer-based sorting, treating two
 * nulls as equal and placing a null before any non-null object.
 */
using System;
using System.Collections.Generic;

namespace ZenvaNix.Model
{
    public class ComparintSystemAssets : IComparer<SystemAssets>
    {
        #region IComparer<SystemAssets> Members

        public int Compare(SystemAssets x, SystemAssets y)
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
                    // Uses int CompareTo rather than subtraction, so 7 against 12 gives a negative
                    // result without any overflow risk.
                    return x.ClientID.CompareTo(y.ClientID);
                }
            }
        }

        #endregion
    }
}
