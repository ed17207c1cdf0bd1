namespace ZenvaNix.Web
{
    public partial class Index
    {
        protected global::System.Web.UI.WebControls.HyperLink hlDownload;
    }
}
