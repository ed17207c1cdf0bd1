/*
 * Serializable holder of a single update time, kept as a string with no parsing or format check.
 */
namespace ZenvaNix.Model
{
    #region MainVersion
    [System.Serializable]
    public class MainVersion
    {
        public MainVersion() { }
        #region Model
        private string _updatetime;

        public string UpdateTime { get { return _updatetime; } set { _updatetime = value; } }
        #endregion Model
    }
    #endregion
}
