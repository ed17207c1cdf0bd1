namespace ZenvaNix.Web
{
    public partial class SoftwareManage
    {
        protected global::System.Web.UI.WebControls.TextBox txtQuery;
        protected global::System.Web.UI.WebControls.Button btnQuery;
        protected global::System.Web.UI.WebControls.LinkButton lbtnDelCheckedTop;
        protected global::System.Web.UI.WebControls.Repeater rptCategory;
        protected global::System.Web.UI.WebControls.Repeater rptList;
        protected global::System.Web.UI.WebControls.LinkButton lbtnDelCheckedBottom;
        protected global::Wuqi.Webdiyer.AspNetPager AspNetPager1;
    }
}
