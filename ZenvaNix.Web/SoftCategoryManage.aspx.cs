/*
 * Lists software categories one page at a time and deletes the checked ones. BindData requests the
 * page the pager points to and sets the pager's record count from the returned total. Deleting
 * collects the IDs from each checked repeater row into a comma list and removes those categories.
 * It then calls DeleteByCategoryList with the same list for the software-to-category links, and
 * reloads the page with a dialog.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ZenvaNix.Common;
using System.Text;
using ZenvaNix.Model;

namespace ZenvaNix.Web
{
    public partial class SoftCategoryManage : System.Web.UI.Page
    {
        BLL.SoftCategory softCategory = new BLL.SoftCategory();
        BLL.SoftRelCategory softRelCategory = new BLL.SoftRelCategory();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindData();
            }
        }

        private void BindData()
        {
            string where = string.Empty;
            int total = 0;
            // The pager's page index starts at 1 and the query's at 0, so page 1 is requested as
            // index 0.
            List<SoftCategory> list = softCategory.GetListPager(AspNetPager1.PageSize, AspNetPager1.CurrentPageIndex - 1, where, out total);
            AspNetPager1.RecordCount = total;
            rptList.DataSource = list;
            rptList.DataBind();
        }

        protected void AspNetPager1_PageChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void lbtnDelChecked_Click(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < rptList.Items.Count; i++)
            {
                CheckBox cb = (CheckBox)rptList.Items[i].FindControl("cbCheckBox");
                if (cb.Checked)
                {
                    int id = 0;
                    if (int.TryParse(((HiddenField)rptList.Items[i].FindControl("htxtCatID")).Value, out id))
                    {
                        // For example, checking rows with IDs 2 and 5 gives "2,5,", and the trim
                        // below leaves "2,5". Rows whose hidden value is not numeric are skipped.
                        sb.AppendFormat("{0},", id);
                    }
                }
            }
            string catIdList = sb.ToString().TrimEnd(",".ToCharArray());
            // The category links are removed only after DeleteList reports success.
            if (softCategory.DeleteList(catIdList))
            {
                softRelCategory.DeleteByCategoryList(catIdList);
                Tools.Custom(this.Page, "art.dialog.alert('分类删除成功！',function(){window.location.href = window.location.href;})");
            }
            else
            {
                Tools.Custom(this.Page, "art.dialog.alert('删除失败！',function(){window.location.href = window.location.href;})");
            }
        }
    }
}
