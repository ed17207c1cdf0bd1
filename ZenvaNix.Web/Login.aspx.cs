/*
 * Code-behind for the administrator login page. The button handler checks that both fields are
 * filled, then passes the account and the Md5Encrypt form of the password to BLL.Authorize.Login.
 * On success it stores the user in Session["user"], records the login time and redirects to
 * Home.aspx; otherwise ShowWarning shows a dialog through Tools.Custom.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ZenvaNix.Model;
using ZenvaNix.Common;
using ZenvaNix.Common.DEncrypt;

namespace ZenvaNix.Web
{
    /// <summary>
    /// 管理员登录。
    /// </summary>
    public partial class Login : System.Web.UI.Page
    {
        private BLL.Authorize auth = new BLL.Authorize();

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void btnLogin_Click(object sender, EventArgs e)
        {
            string account = txtAccount.Text.Trim();
            // Unlike the account, the password is not trimmed, so surrounding spaces count.
            string password = txtPassword.Text;
            Authorize user;
            if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(password))
            {
                ShowWarning("请输入帐号和密码！");
            }
            else if (auth.Login(account, Md5Encrypt.Encrypt(password), out user))
            {
                // Response.Redirect(string) ends the current request, so the session entry and the
                // login time must be written before it.
                Session["user"] = user;
                auth.UpdateLastLoginTime(user.ID, DateTime.Now);
                Response.Redirect("Home.aspx");
            }
            else
            {
                ShowWarning("帐号或密码错误！");
            }
        }

        private void ShowWarning(string msg)
        {
            // The message is placed inside single quotes in the art.dialog script that
            // Tools.Custom adds to the page.
            Tools.Custom(this.Page, "art.dialog({ title: '提示', content: '" + msg + "', lock:true, ok: function() { return true; } });");
        }
    }
}
