using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ZenvaNix.Config;

namespace ZenvaNix.Web
{
    /// <summary>
    /// 用户终端客户端介绍页。
    /// </summary>
    public partial class Index : System.Web.UI.Page
    {
        /// <summary>
        /// The value is read once, when the class is first used, and is not read again on later
        /// requests.
        /// </summary>
        protected static readonly string downloadurl = ConfigurationManager.Instance.GetConfigString("ClientDownloadUrl");

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Set only on the first request; the link keeps the value after that.
                hlDownload.NavigateUrl = downloadurl;
            }
        }
    }
}
