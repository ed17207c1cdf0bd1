/*
 * Lists software with a category filter, a text search and paging, and deletes the checked entries
 * together with their files. BindCategory marks the category whose CatID equals the catid query
 * value as current. BindData uses the same value to choose between the by-category query and the
 * unfiltered one. Any listed item whose Img is empty or not found on disk is given the
 * DefaultImage setting. Deleting first removes each item's image and package files, then the
 * database rows and, on success, their category links.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using ZenvaNix.Model;
using ZenvaNix.Common;
using System.Text;
using System.IO;
using ZenvaNix.Config;

namespace ZenvaNix.Web
{
    /// <summary>
    /// 软件管理。
    /// </summary>
    public partial class SoftwareManage : System.Web.UI.Page
    {
        private static readonly string FILEPATH_SAVE = ConfigurationManager.Instance.GetConfigString("SoftwareFile").TrimEnd(new char[] { '/', '\\' }).Replace("/", "\\");
        /// <summary>
        /// Normalised in the same way as FILEPATH_SAVE.
        /// </summary>
        private static readonly string IMGPATH_SAVE = ConfigurationManager.Instance.GetConfigString("SoftImages").TrimEnd(new char[] { '/', '\\' }).Replace("/", "\\");
        BLL.Software software = new BLL.Software();
        BLL.SoftRelCategory softRelCategory = new BLL.SoftRelCategory();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindCategory();
                BindData();
            }
        }

        private void BindCategory()
        {
            string catid = Request.QueryString["catid"];
            int id = 0;
            BLL.SoftCategory softCategory = new BLL.SoftCategory();

            List<SoftCategory> list = softCategory.GetListLimit();
            // A missing or non-numeric catid leaves every category unmarked, and BindData then
            // lists all software.
            if (int.TryParse(catid, out id))
            {
                foreach (SoftCategory item in list)
                {
                    if (item.CatID == id)
                    {
                        item.IsCurrent = true;
                        break;
                    }
                }
            }
            rptCategory.DataSource = list;
            rptCategory.DataBind();
        }

        protected void btnQuery_Click(object sender, EventArgs e)
        {
            BindData();
        }

        private void BindData()
        {
            string where = string.Empty;
            string catid = Request.QueryString["catid"];
            int id = 0;
            string strQuery = txtQuery.Text;
            // The search is skipped for blank input or when the box holds exactly the literal
            // shown. Single quotes are doubled, and the text may match anywhere in Title or Desc.
            if (strQuery != "软件名称" && !string.IsNullOrEmpty(strQuery.Trim()))
            {
                where = string.Format("T.Title like '%{0}%' or T.Desc like '%{0}%'", strQuery.Replace("'", "''"));
            }
            int total = 0;
            List<Software> list = new List<Software>();
            // The same catid that marks the current category chooses the by-category query, so the
            // list and the highlighted category agree.
            if (int.TryParse(catid, out id))
            {
                list = software.GetListPagerByCatID(AspNetPager1.PageSize, AspNetPager1.CurrentPageIndex - 1, id, where, out total);
            }
            else
            {
                list = software.GetListPager(AspNetPager1.PageSize, AspNetPager1.CurrentPageIndex - 1, where, out total);
            }
            // Img is a virtual path; it is mapped with Server.MapPath to check whether the file
            // exists.
            foreach (Software item in list)
            {
                if (string.IsNullOrEmpty(item.Img))
                {
                    item.Img = ConfigurationManager.Instance.GetConfigString("DefaultImage");
                }
                else
                {
                    if (!File.Exists(Server.MapPath(item.Img)))
                    {
                        item.Img = ConfigurationManager.Instance.GetConfigString("DefaultImage");
                    }
                }
            }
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
                    if (int.TryParse(((HiddenField)rptList.Items[i].FindControl("htxtSoftID")).Value, out id))
                    {
                        sb.AppendFormat("{0},", id);
                    }
                }
            }
            string softIdList = sb.ToString().TrimEnd(",".ToCharArray());
            // Files are removed before the rows, because DelSoftfileList reads Img and Url from
            // the very rows that DeleteList removes.
            DelSoftfileList(softIdList);
            if (software.DeleteList(softIdList))
            {
                softRelCategory.DeleteBySoftwareList(softIdList);
                Tools.Custom(this.Page, "art.dialog.alert('软件删除成功！',function(){window.location.href = window.location.href;})");
            }
            else
            {
                Tools.Custom(this.Page, "art.dialog.alert('删除失败！',function(){window.location.href = window.location.href;})");
            }
        }

        private void DelSoftfileList(string softidlist)
        {
            // For example, "3,7" becomes the condition "id in (3,7)".
            List<Software> list = software.GetModelList("id in (" + softidlist + ")");
            foreach (Software item in list)
            {
                // An exception for one item is caught and ignored, so the remaining items are
                // still processed.
                try
                {
                    if (!string.IsNullOrEmpty(item.Img))
                    {
                        File.Delete(Server.MapPath(item.Img));
                    }
                    if (!string.IsNullOrEmpty(item.Url))
                    {
                        // The substring keeps the separator found by LastIndexOfAny, so a Url of
                        // "files/setup.exe" gives "/setup.exe". That name is then appended to the
                        // mapped FILEPATH_SAVE folder.
                        string filename = item.Url.Substring(item.Url.LastIndexOfAny(new char[] { '/', '\\' }));
                        File.Delete(Server.MapPath(FILEPATH_SAVE + "\\") + filename);
                    }
                }
                catch (Exception)
                {
                    
                }
            }
        }
    }
}
