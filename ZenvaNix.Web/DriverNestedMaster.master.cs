/*
 * Nested master page for the driver pages. Its load handler is empty, so it only supplies the
 * layout and placeholders from its markup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ZenvaNix.Web
{
    /// <summary>
    /// 驱动母版页。
    /// </summary>
    public partial class DriverNestedMaster : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
