/*
 * Nested master page whose load handler is empty, so everything it shows comes from its markup and
 * its content pages.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ZenvaNix.Web
{
    public partial class AssetsNestedMaster : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
