namespace ZenvaNix.Web
{
    public partial class AdminPwd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HiddenField hfUserID;
        protected global::System.Web.UI.WebControls.TextBox txtLogin;
        protected global::System.Web.UI.WebControls.TextBox txtOldPwd;
        protected global::System.Web.UI.WebControls.TextBox txtNewPwd;
        protected global::System.Web.UI.WebControls.TextBox txtRepeat;
        protected global::System.Web.UI.WebControls.LinkButton btnSubmit;
    }
}
