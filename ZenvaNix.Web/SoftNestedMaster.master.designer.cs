namespace ZenvaNix.Web
{
    public partial class SoftNestedMaster
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder snmcHead;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder nmcList;
        protected global::System.Web.UI.WebControls.Label lblInfo;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder snmcData;
    }
}
