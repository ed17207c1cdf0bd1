/*
 * Shows one asset's summary table and its detail rows for one update version. Both cid and uv must
 * be present in the query string and parse, as int and long, or the page renders empty.
 * ShowSummary formats the cached software-info record and its department into an HTML table.
 * BindData fetches the detail list for the same ID and version and binds it to the repeater. When
 * tmp holds four numbers, BindData first applies them to every row through
 * SystemAssetsDetail.SetTemp.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using ZenvaNix.Model;

namespace ZenvaNix.Web
{
    /// <summary>
    /// 显示资产详细记录。
    /// </summary>
    public partial class AssetsDetails : System.Web.UI.Page
    {
        BLL.SystemSoftInfo ssi = new BLL.SystemSoftInfo();
        BLL.Department dp = new BLL.Department();
        BLL.SystemAssetsDetail sdd = new BLL.SystemAssetsDetail();
        /// <summary>
        /// Set by TryParse in Page_Load and read by both ShowSummary and BindData. These fields are
        /// not kept across postbacks.
        /// </summary>
        private int id;
        private long updateVer;
        private string temp = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                string scid = Request.QueryString["cid"];
                string suv = Request.QueryString["uv"];
                // tmp is optional; a null or empty value skips the extra step in BindData.
                temp = Request.QueryString["tmp"];
                if (!string.IsNullOrEmpty(scid) && int.TryParse(scid, out id)
                    && !string.IsNullOrEmpty(suv) && long.TryParse(suv, out updateVer))
                {
                    ShowSummary();
                    BindData();
                }
            }
        }

        private void BindData()
        {
            List<SystemAssetsDetail> list = sdd.GetList(id, updateVer);
            if (!string.IsNullOrEmpty(temp))
            {
                // For example, "1.5|2|3|4" splits into four parts and each is parsed into
                // tempsfloat. "1|2|3" has only three parts and is ignored, as is any set where one
                // part fails to parse.
                string[] temps = temp.Split(new char[] { '|' });
                float[] tempsfloat = new float[4];
                if (temps.Length == tempsfloat.Length)
                {
                    bool parsesucceed = true;
                    for (int i = 0; i < tempsfloat.Length; i++)
                    {
                        // &= keeps the result false once any part fails, while still running every
                        // TryParse.
                        parsesucceed &= float.TryParse(temps[i], out tempsfloat[i]);
                    }
                    if (parsesucceed)
                    {
                        for (int i = 0; i < list.Count; i++)
                        {
                            SystemAssetsDetail.SetTemp(list[i], tempsfloat[0], tempsfloat[1], tempsfloat[2], tempsfloat[3]);
                        }
                    }
                }
            }
            rptDetail.DataSource = list;
            rptDetail.DataBind();
        }

        private void ShowSummary()
        {
            SystemSoftInfo model = ssi.GetModelByCache(id);
            if (model != null)
            {
                Department dptModel = dp.GetModelByCache(model.DptID);
                // Every value is HTML-encoded before it is inserted. Placeholders {4} and {7} put
                // the user name and the IP in one cell. The computer value is encoded first and
                // then passed through ComputerHelper.PrepareComputer. A missing department gives
                // an empty cell, and a null model leaves the literal empty.
                lSummary.Text = string.Format("<table width=\"688\" class=\"summary\"><tr><td align=\"right\" width=\"94\">资产编号</td><td colspan=\"3\" align=\"left\">{0}</td></tr><tr><td align=\"right\">用户名</td><td align=\"left\">{1}</td><td align=\"right\" width=\"94\">计算机名</td><td align=\"left\">{4}({7})</td></tr><tr><td align=\"right\">部门</td><td align=\"left\">{2}</td><td align=\"right\">计算机型号</td><td align=\"left\">{5}</td></tr><tr><td align=\"right\">备注</td><td align=\"left\">{3}</td><td align=\"right\">操作系统</td><td align=\"left\">{6}</td></tr></table>",
                    HttpUtility.HtmlEncode(model.AssetNo),
                    HttpUtility.HtmlEncode(model.EmployeeName),
                    HttpUtility.HtmlEncode(dptModel != null ? dptModel.DptName : string.Empty),
                    HttpUtility.HtmlEncode(model.Descriptions),
                    HttpUtility.HtmlEncode(model.Username),
                    BLL.ComputerHelper.PrepareComputer(HttpUtility.HtmlEncode(model.Computer)),
                    HttpUtility.HtmlEncode(model.OSVer),
                    HttpUtility.HtmlEncode(model.IP));
            }
        }
    }
}
