<%@ Page Title="部门管理" Language="C#" MasterPageFile="~/AssetsNestedMaster.master" AutoEventWireup="true" CodeBehind="DepartmentManage.aspx.cs" Inherits="ZenvaNix.Web.DepartmentManage" %>
<asp:Content ContentPlaceHolderID="snmcData" runat="server">
    <asp:LinkButton ID="lbtnDelCheckedTop" runat="server" OnClick="lbtnDelChecked_Click">删除选中</asp:LinkButton>
    <table class="list">
        <tr><th></th><th>编号</th><th>部门名称</th></tr>
        <asp:Repeater ID="rptList" runat="server">
            <ItemTemplate>
                <tr>
                    <td><asp:CheckBox ID="cbCheckBox" runat="server" /><asp:HiddenField ID="htxtDptID" runat="server" Value='<%# Eval("DptID") %>' /></td>
                    <td><%# Eval("DptID") %></td>
                    <td><%# HttpUtility.HtmlEncode(Eval("DptName")) %></td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
    <webdiyer:AspNetPager ID="AspNetPager1" runat="server" PageSize="10" OnPageChanged="AspNetPager1_PageChanged" />
</asp:Content>
