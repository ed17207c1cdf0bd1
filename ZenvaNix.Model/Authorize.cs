/*
 * Holds one login account record as a serializable plain object: account name, password string,
 * nickname, a nullable level and a nullable last login time, each exposed through a property that
 * stores and returns its private field with no checks.
 */
using System;
namespace ZenvaNix.Model
{
	#region Authorize
	/// <summary>
	/// 实体类Authorize (属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class Authorize
	{  
        public Authorize()
        { }
        #region Model
        private int _id;
        private string _loginaccount;
        private string _loginpwd;
        private string _nickname;
        /// <summary>
        /// Starts at 0 rather than null, so a new object reports level 0 until a caller assigns
        /// null explicitly.
        /// </summary>
        private int? _level = 0;
        private DateTime? _lastlogintime;
        public int ID
        {
            set { _id = value; }
            get { return _id; }
        }
        public string LoginAccount
        {
            set { _loginaccount = value; }
            get { return _loginaccount; }
        }
        public string LoginPwd
        {
            set { _loginpwd = value; }
            get { return _loginpwd; }
        }
        public int? Level
        {
            set { _level = value; }
            get { return _level; }
        }
        public string NickName
        {
            set { _nickname = value; }
            get { return _nickname; }
        }
        public DateTime? LastLoginTime
        {
            set { _lastlogintime = value; }
            get { return _lastlogintime; }
        }
        #endregion Model
	}
	#endregion
}
