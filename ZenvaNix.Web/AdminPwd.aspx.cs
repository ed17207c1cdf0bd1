/*
 * Lets a signed-in account change its password. On first load the page copies the ID and login of
 * the Authorize object in Session["user"] into a hidden field and the login box. On submit it
 * checks those values and the three password boxes in turn, and stops at the first failed check
 * with a dialog. Only when every check passes does it send the login, the MD5-hashed current
 * password and the MD5-hashed new password to the business layer. The returned code decides
 * between a plain warning and a dialog that sends the top window to login.aspx when it closes.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using ZenvaNix.Model;
using ZenvaNix.Common;
using ZenvaNix.Common.DEncrypt;
using System.Text.RegularExpressions;

namespace ZenvaNix.Web
{
    public partial class AdminPwd : System.Web.UI.Page
    {
        private BLL.Authorize auth = new BLL.Authorize();

        protected void Page_Load(object sender, EventArgs e)
        {
            // The fields are filled only on the first request, so on a postback the hidden field
            // and the login box keep the values they carried in.
            if (!IsPostBack)
            {
                object obj = Session["user"];
                if (obj != null)
                {
                    Authorize user = obj as Authorize;
                    hfUserID.Value = user.ID.ToString();
                    txtLogin.Text = user.LoginAccount;
                }
            }
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            string uid = hfUserID.Value;
            string login = txtLogin.Text;
            string currentpwd = txtOldPwd.Text;
            string newpwd = txtNewPwd.Text;
            string repeat = txtRepeat.Text;

            // An empty uid or login means the first load found no session user, so nothing is
            // sent.
            if (string.IsNullOrEmpty(uid) || string.IsNullOrEmpty(login))
            {
                ShowWarning("请先登录！");
            }
            else if (string.IsNullOrEmpty(currentpwd))
            {
                ShowWarning("请输入当前密码！");
            }
            else if (string.IsNullOrEmpty(newpwd))
            {
                ShowWarning("请输入新密码！");
            }
            else if (!Regex.IsMatch(newpwd, "^[A-Za-z0-9.@]*$"))
            {
                txtNewPwd.Text = "";
                txtRepeat.Text = "";
                ShowWarning("密码必须由字母、数字、@ 与 . 等符号组成！");
            }
            else if (newpwd != repeat)
            {
                txtNewPwd.Text = "";
                txtRepeat.Text = "";
                ShowWarning("两次输入的新密码不一致！");
            }
            else
            {
                // Both passwords go through Md5Encrypt.Encrypt here, so only their hashed forms
                // are passed to ChangePassword.
                int result = auth.ChangePassword(login, Md5Encrypt.Encrypt(currentpwd), Md5Encrypt.Encrypt(newpwd));
                // Codes 1 and 0 end with the login redirect, and -1 and -2 only warn. Any other
                // value shows no dialog.
                switch (result)
                {
                    case 1:
                        ShowResult2Login("密码修改成功,请点击确定重新登录！");
                        break;

                    case 0:
                        ShowResult2Login("当前帐号不存在,请点击确定重新登录！");
                        break;

                    case -1:
                        ShowWarning("当前密码错误！");
                        break;

                    case -2:
                        ShowWarning("密码修改失败！");
                        break;
                }
            }
        }

        /// <summary>
        /// Inserts msg between single quotes in an artDialog script and hands the script to
        /// Tools.Custom to run on the page.
        /// </summary>
        private void ShowWarning(string msg)
        {
            Common.Tools.Custom(this.Page, "art.dialog({ title: '提示', content: '" + msg + "', lock:true, ok: function() { return true; } });");
        }

        /// <summary>
        /// Shows the same dialog as ShowWarning, but its close handler moves window.top, not just
        /// this frame, to login.aspx.
        /// </summary>
        private void ShowResult2Login(string msg)
        {
            Common.Tools.Custom(this.Page, "art.dialog({ title: '提示', content: '" + msg + "', lock:true, ok: function() { return true; }, close: function() {window.top.location.href='login.aspx';} });");
        }
    }
}
