namespace ZenvaNix.Web
{
    public partial class AssetsDetails
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Literal lSummary;
        protected global::System.Web.UI.WebControls.Repeater rptDetail;
    }
}
