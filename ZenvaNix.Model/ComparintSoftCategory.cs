/*
 * Orders SoftCategory objects by their nullable CatSortNO for sorting methods that take an
 * IComparer. Null objects come first, and among non-null objects those without a sort number come
 * before those with one.
 */
using System;
using System.Collections.Generic;

namespace ZenvaNix.Model
{
    public class ComparintSoftCategory : IComparer<SoftCategory>
    {
        #region IComparer<SoftCategory> Members

        public int Compare(SoftCategory x, SoftCategory y)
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
                    // When both have values they compare by value, e.g. 3 against 5 gives a
                    // negative result. A value against no value gives 1, and two missing values
                    // compare equal.
                    if (x.CatSortNO.HasValue)
                    {
                        if (y.CatSortNO.HasValue)
                        {
                            return x.CatSortNO.Value.CompareTo(y.CatSortNO.Value);
                        }
                        return 1;
                    }
                    else
                    {
                        if (y.CatSortNO.HasValue)
                        {
                            return -1;
                        }
                        return 0;
                    }
                    
                }
            }
        }

        #endregion
    }
}
