/*
 * Serializable link between a category ID and a software ID, carrying a nullable sort number.
 */
using System;

namespace ZenvaNix.Model 
{

	#region SoftRelCategory
	/// <summary>
	/// 实体类SoftRelCategory (属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class SoftRelCategory
	{
		public SoftRelCategory()
		{}
		#region Model
		private int _catid;
		private int _softid;
		/// <summary>
		/// Starts at 0, not null, until a caller assigns otherwise.
		/// </summary>
		private int? _sortno=0;
		public int CatID
		{
			set{ _catid=value;}
			get{return _catid;}
		}
		public int SoftID
		{
			set{ _softid=value;}
			get{return _softid;}
		}
		public int? SortNO
		{
			set{ _sortno=value;}
			get{return _sortno;}
		}
		#endregion Model

	}
	#endregion
}
