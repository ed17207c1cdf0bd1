/*
 * Shows the httpUrl setting as both the text and the target of one link, set on the first request.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ZenvaNix.Config;

namespace ZenvaNix.Web
{
    /// <summary>
    /// 网关入口。
    /// </summary>
    public partial class Wanch : System.Web.UI.Page
    {
        /// <summary>
        /// The value is read once, when the class is first used, and is shared by every request.
        /// </summary>
        protected static readonly string accessUrl = ConfigurationManager.Instance.GetConfigString("httpUrl");

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                HyperLink1.NavigateUrl = accessUrl;
                HyperLink1.Text = accessUrl;
            }
        }
    }
}
