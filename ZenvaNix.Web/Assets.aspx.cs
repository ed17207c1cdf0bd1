/*
 * Edits the registration fields of one asset record. On first load it checks for a session user
 * and fills the department drop-down. When the cid query value parses as an int, it also loads
 * that record into the controls and selects the record's department. The record's ClientID is kept
 * in hfClientID, so the submit postback knows which row to update. EditAssets reads the trimmed
 * text and the selected department and calls Update. Every result dialog except ShowWarning first
 * disables the inputs, then reloads or redirects the top window.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ZenvaNix.Model;

namespace ZenvaNix.Web
{
    /// <summary>
    /// 资产手动编辑登记界面。
    /// </summary>
    public partial class Assets : System.Web.UI.Page
    {
        private BLL.SystemAssets systemassets = new BLL.SystemAssets();
        private BLL.Department department = new BLL.Department();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Without a user the page disables its controls, shows the login dialog and
                // returns before binding anything.
                if (Session["user"] == null)
                {
                    ShowResult2Login("请先登录！");
                    return;
                }
                // The list must be bound before LoadAssets runs, so the record's department can be
                // found among its items.
                BindDepartmentList();
                // A missing or non-numeric cid leaves the form empty and hfClientID unset, so a
                // later submit does nothing.
                string sid = Request.QueryString["cid"];
                if (!string.IsNullOrEmpty(sid))
                {
                    int id = 0;
                    if (int.TryParse(sid, out id))
                    {
                        LoadAssets(id);
                    }
                }
            }
        }

        private void LoadAssets(int clientid)
        {
            SystemAssets model = systemassets.GetModel(clientid);
            if (model != null)
            {
                ControlAssignment(model);
                // Compares the record's DptID as text with each item's value and selects the first
                // match. If nothing matches, the first item, "0", stays selected.
                foreach (ListItem item in ddlDepartment.Items)
                {
                    if (model.DptID.ToString() == item.Value)
                    {
                        item.Selected = true;
                        break;
                    }
                }
            } 
            else
            {
                ShowResult2Close("用户信息读取失败！");
            }
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            if (Session["user"] == null)
            {
                ShowResult2Login("请先登录！");
                return;
            }
            // The row to update comes only from the ID stored in the hidden field during load; the
            // query string is not read again here.
            if (!string.IsNullOrEmpty(hfClientID.Value))
            {
                int id = 0;
                if (int.TryParse(hfClientID.Value, out id))
                {
                    EditAssets(id);
                }
            }
        }

        private void ControlAssignment(SystemAssets model)
        {
            hfClientID.Value = model.ClientID.ToString();
            txtAssetNO.Text = model.AssetNO;
            txtEmployeeName.Text = model.EmployeeName;
            txtDescriptions.Text = model.Descriptions;
        }

        /// <summary>
        /// Item "0" goes first so an asset without a department has a value to select. The
        /// department rows follow in the order GetModelList returns them.
        /// </summary>
        private void BindDepartmentList()
        {
            List<Department> list = department.GetModelList(string.Empty);
            ddlDepartment.Items.Clear();
            ddlDepartment.Items.Add(new ListItem("未设定", "0"));
            foreach (Department item in list)
            {
                ddlDepartment.Items.Add(new ListItem(item.DptName, item.DptID.ToString()));
            }
        }

        private void EditAssets(int clientid)
        {
            string assetno = txtAssetNO.Text.Trim();
            string empname = txtEmployeeName.Text.Trim();
            string descriptions = txtDescriptions.Text.Trim();
            // If nothing is selected or the value does not parse, dptid stays 0, the same value as
            // the unset item.
            int dptid = 0;
            if (ddlDepartment.SelectedIndex >= 0)
            {
                string dptvalue = ddlDepartment.SelectedValue;
                int.TryParse(dptvalue, out dptid);
            }
            // When Update returns true, the top window reloads with no message. When it returns
            // false, the failure dialog is shown.
            if (systemassets.Update(clientid, assetno, dptid, empname, descriptions))
            {
                SucceedClose();
            }
            else
            {
                ShowResult2Close("更新失败！");
            }
        }

        private void ControlsEnabled(bool enabled)
        {
            txtAssetNO.Enabled = enabled;
            ddlDepartment.Enabled = enabled;
            txtEmployeeName.Enabled = enabled;
            txtDescriptions.Enabled = enabled;
            btnSubmit.Enabled = enabled;
        }

        private void ShowWarning(string msg)
        {
            Common.Tools.Custom(this.Page, "art.dialog({ title: '提示', content: '" + msg + "', lock:true, ok: function() { return true; } });");
        }

        /// <summary>
        /// Reloads the top window by assigning its own href back to it.
        /// </summary>
        private void SucceedClose()
        {
            ControlsEnabled(false);
            Common.Tools.Custom(this.Page, "window.top.location.href=window.top.location.href;");
        }

        private void ShowResult2Close(string msg)
        {
            ControlsEnabled(false);
            Common.Tools.Custom(this.Page, "art.dialog({ title: '提示', content: '" + msg + "', lock:true, ok: function() { return true; }, close: function() {window.top.location.href=window.top.location.href;} });");
        }

        private void ShowResult2Login(string msg)
        {
            ControlsEnabled(false);
            Common.Tools.Custom(this.Page, "art.dialog({ title: '提示', content: '" + msg + "', lock:true, ok: function() { return true; }, close: function() {window.top.location.href='login.aspx';} });");
        }
    }
}
