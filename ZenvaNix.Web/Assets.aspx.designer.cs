namespace ZenvaNix.Web
{
    public partial class Assets
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm frmAssets;
        protected global::System.Web.UI.WebControls.HiddenField hfClientID;
        protected global::System.Web.UI.WebControls.TextBox txtAssetNO;
        protected global::System.Web.UI.WebControls.DropDownList ddlDepartment;
        protected global::System.Web.UI.WebControls.TextBox txtEmployeeName;
        protected global::System.Web.UI.WebControls.TextBox txtDescriptions;
        protected global::System.Web.UI.WebControls.LinkButton btnSubmit;
    }
}
