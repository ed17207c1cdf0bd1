namespace ZenvaNix.Web
{
    public partial class DriverNestedMaster
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder dnmcHead;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder nmcList;
        protected global::System.Web.UI.WebControls.Label lblInfo;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder dnmcData;
    }
}
