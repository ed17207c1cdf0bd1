namespace ZenvaNix.Web
{
    public partial class DriverManage
    {
        protected global::System.Web.UI.WebControls.TextBox txtQuery;
        protected global::System.Web.UI.WebControls.Button btnQuery;
        protected global::System.Web.UI.WebControls.Repeater rptList;
        protected global::Wuqi.Webdiyer.AspNetPager AspNetPager1;
    }
}
