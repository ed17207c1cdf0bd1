namespace ZenvaNix.Web
{
    public partial class Wanch
    {
        protected global::System.Web.UI.WebControls.HyperLink HyperLink1;
    }
}
