namespace ZenvaNix.Web
{
    public partial class SoftCategoryManage
    {
        protected global::System.Web.UI.WebControls.LinkButton lbtnDelCheckedTop;
        protected global::System.Web.UI.WebControls.Repeater rptList;
        protected global::Wuqi.Webdiyer.AspNetPager AspNetPager1;
    }
}
