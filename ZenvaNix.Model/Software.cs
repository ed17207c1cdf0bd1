/*
 * Serializable record describing one software entry. It holds a title, description, process and
 * version strings, a nullable integer release date, size, image, URL and link strings, sign, info,
 * key and last-update strings, and a nullable sort number. Every property only stores and returns
 * its field.
 */
using System;

namespace ZenvaNix.Model
{
	#region Software
	/// <summary>
	/// 实体类Software (属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class Software
	{
		public Software()
		{}
		#region Model
		private int _id;
		private string _title;
		private string _desc;
		private string _process;
		private string _version;
        /// <summary>
        /// FVersion starts as the string "0", while Version starts as null, so the two differ on a
        /// new object.
        /// </summary>
        private string _fversion="0";
		/// <summary>
		/// RDate is a nullable int, not a DateTime, and stays null until it is set.
		/// </summary>
		private int? _rdate;
		private string _size;
		private string _img;
		private string _url;
		private string _openlink;
		private string _sign;
		private string _info;
		private string _smkey;
		private string _nLastUpdate;
		/// <summary>
		/// SortNO defaults to 0 rather than null.
		/// </summary>
		private int? _sortno=0;
		public int ID
		{
			set{ _id=value;}
			get{return _id;}
		}
		public string Title
		{
			set{ _title=value;}
			get{return _title;}
		}
		public string Desc
		{
			set{ _desc=value;}
			get{return _desc;}
		}
		public string Process
		{
			set{ _process=value;}
			get{return _process;}
		}
		public string Version
		{
			set{ _version=value;}
			get{return _version;}
		}
        public string FVersion
        {
            set { _fversion = value; }
            get { return _fversion; }
        }
		public int? RDate
		{
			set{ _rdate=value;}
			get{return _rdate;}
		}
		public string Size
		{
			set{ _size=value;}
			get{return _size;}
		}
		public string Img
		{
			set{ _img=value;}
			get{return _img;}
		}
		public string Url
		{
			set{ _url=value;}
			get{return _url;}
		}
		public string Openlink
		{
			set{ _openlink=value;}
			get{return _openlink;}
		}
		public string Sign
		{
			set{ _sign=value;}
			get{return _sign;}
		}
		public string Info
		{
			set{ _info=value;}
			get{return _info;}
		}
		public string SMKey
		{
			set{ _smkey=value;}
			get{return _smkey;}
		}
		public string nLastUpdate
		{
			set{ _nLastUpdate=value;}
			get{return _nLastUpdate;}
		}
		public int? SortNO
		{
			set{ _sortno=value;}
			get{return _sortno;}
		}
		#endregion Model

	}
	#endregion Software
}
