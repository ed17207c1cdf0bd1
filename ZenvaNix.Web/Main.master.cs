/*
 * Master page that shows the session user's nickname. It sends any request without Session["user"]
 * to Login.aspx, postbacks included. The exit button abandons the session before making the same
 * redirect.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ZenvaNix.Model;

namespace ZenvaNix.Web
{
    public partial class Main : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            object obj = this.Session["user"];
            if (obj != null)
            {
                Authorize user = obj as Authorize;
                lblNickName.Text = user.NickName;
            }
            else
            {
                this.Response.Redirect("Login.aspx");
            }
        }

        protected void btnExit_Click(object sender, EventArgs e)
        {
            this.Session.Abandon();
            this.Response.Redirect("Login.aspx");
        }
    }
}
