/*
 * Serializable software category: ID, name, an IsCurrent flag and a nullable sort number that
 * ComparintSoftCategory uses for ordering.
 */
using System;

namespace ZenvaNix.Model
{
    #region SoftCategory
	/// <summary>
	/// 实体类SoftCategory (属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class SoftCategory
	{
		public SoftCategory()
		{}
		#region Model
		private int _catid;
		private string _catname;
        private bool _IsCurrent;

		/// <summary>
		/// Defaults to 0, so a new category sorts among the numbered ones unless CatSortNO is set
		/// to null.
		/// </summary>
		private int? _catsortno=0;
		public int CatID
		{
			set{ _catid=value;}
			get{return _catid;}
		}
		public string CatName
		{
			set{ _catname=value;}
			get{return _catname;}
		}
		public int? CatSortNO
		{
			set{ _catsortno=value;}
			get{return _catsortno;}
		}

        public bool IsCurrent
        {
            set { _IsCurrent = value; }
            get { return _IsCurrent; }
        }
		#endregion Model

	}
    #endregion
}
