/*
 * Lists terminal computers with paging and an optional prefix search, and shows a summary count in
 * the master page. InitSummaryDesc gets the total and abnormal counts and writes them into
 * lblInfo. BindData builds a filter from the query box and fetches the current page. It then
 * passes each item's Computer value through ComputerHelper.PrepareComputer before binding.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ZenvaNix.Common;
using ZenvaNix.Model;

namespace ZenvaNix.Web
{
    public partial class DriverManage : System.Web.UI.Page
    {
        BLL.SystemDevice sysDevice = new BLL.SystemDevice();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                InitSummaryDesc();
                BindData();
            }
        }

        private void InitSummaryDesc()
        {
            int total = 0;
            int abnormal = 0;
            sysDevice.GetSummaryDesc(out total, out abnormal);

            // Relies on the page sitting two master levels deep, with the outer master's cphMain
            // containing lblInfo.
            Label lblInfo = Master.Master.FindControl("cphMain").FindControl("lblInfo") as Label;
            lblInfo.Text = string.Format("共 <b>{0}</b> 台终端计算机，其中 <b>{1}</b> 台计算机驱动有异常。", total, abnormal);
        }

        protected void btnQuery_Click(object sender, EventArgs e)
        {
            BindData();
        }

        private void BindData()
        {
            string where = string.Empty;
            string strQuery = txtQuery.Text;
            // The filter is skipped for blank input or when the box holds exactly the literal
            // shown. Single quotes are doubled before the text goes into the LIKE pattern, so a
            // query of "10.0" matches user names or IPs that start with it.
            if (strQuery != "IP地址/计算机名" && !string.IsNullOrEmpty(strQuery.Trim()))
            {
                where = string.Format("T.Username like '{0}%' or T.IP like '{0}%'", strQuery.Replace("'", "''"));
            }
            int total = 0;
            List<SystemDevice> list = sysDevice.GetListPager(AspNetPager1.PageSize, AspNetPager1.CurrentPageIndex - 1, where, out total);
            AspNetPager1.RecordCount = total;
            for (int i = 0; i < list.Count; i++)
            {
                list[i].Computer = BLL.ComputerHelper.PrepareComputer(list[i].Computer);
            }
            rptList.DataSource = list;
            rptList.DataBind();
        }

        protected void AspNetPager1_PageChanged(object sender, EventArgs e)
        {
            BindData();
        }
    }
}
