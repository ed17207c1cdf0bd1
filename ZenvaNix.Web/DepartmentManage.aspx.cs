/*
 * Lists departments one page at a time and deletes the checked ones. BindData asks the business
 * layer for the page the pager points to and sets the pager's record count from the returned
 * total. Deleting collects the IDs from each checked repeater row into a comma list and removes
 * those departments. It then calls UpdateWhenDelDpt with the same list for the assets that pointed
 * at them, and reloads the page with a dialog.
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
    /// <summary>
    /// 部门管理。
    /// </summary>
    public partial class DepartmentManage : System.Web.UI.Page
    {
        BLL.Department department = new BLL.Department();
        BLL.SystemAssets systemassets = new BLL.SystemAssets();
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
            List<Department> list = department.GetListPager(AspNetPager1.PageSize, AspNetPager1.CurrentPageIndex - 1, where, out total);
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
                    if (int.TryParse(((HiddenField)rptList.Items[i].FindControl("htxtDptID")).Value, out id))
                    {
                        // For example, checking rows with IDs 3 and 7 gives "3,7,", and the trim
                        // below leaves "3,7". Rows whose hidden value is not numeric are skipped.
                        sb.AppendFormat("{0},", id);
                    }
                }
            }
            string dptIdList = sb.ToString().TrimEnd(",".ToCharArray());
            // Assets are changed only after DeleteList reports success.
            if (department.DeleteList(dptIdList))
            {
                systemassets.UpdateWhenDelDpt(dptIdList);
                Tools.Custom(this.Page, "art.dialog.alert('部门删除成功！',function(){window.location.href = window.location.href;})");
            }
            else
            {
                Tools.Custom(this.Page, "art.dialog.alert('删除失败！',function(){window.location.href = window.location.href;})");
            }
        }
    }
}
