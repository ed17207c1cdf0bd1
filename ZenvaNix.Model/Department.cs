/*
 * Serializable pair of a department's integer ID and name, stored and returned with no checks; the
 * name is null until set, unlike the string fields of several other records here, which start
 * empty.
 */
using System;

namespace ZenvaNix.Model
{
	#region Department
	/// <summary>
	/// 实体类Department (属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class Department
	{
        public Department()
        { }
        #region Model
        private int _dptid;
        private string _dptname;
        public int DptID
        {
            set { _dptid = value; }
            get { return _dptid; }
        }
        public string DptName
        {
            set { _dptname = value; }
            get { return _dptname; }
        }
        #endregion Model
	}

	#endregion
}
