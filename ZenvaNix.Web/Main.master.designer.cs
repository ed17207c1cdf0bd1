namespace ZenvaNix.Web
{
    public partial class Main
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder cphHead;
        protected global::System.Web.UI.HtmlControls.HtmlForm frmMaster;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder cphMenu;
        protected global::System.Web.UI.WebControls.Label lblNickName;
        protected global::System.Web.UI.WebControls.Button btnExit;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder cphMain;
    }
}
