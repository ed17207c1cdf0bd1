<%@ Page Title="软件分类" Language="C#" MasterPageFile="~/SoftNestedMaster.master" AutoEventWireup="true" CodeBehind="SoftCategoryManage.aspx.cs" Inherits="ZenvaNix.Web.SoftCategoryManage" %>
<asp:Content ContentPlaceHolderID="snmcData" runat="server">
    <asp:LinkButton ID="lbtnDelCheckedTop" runat="server" OnClick="lbtnDelChecked_Click">删除选中</asp:LinkButton>
    <table class="list">
        <tr><th></th><th>编号</th><th>分类名称</th><th>排序</th></tr>
        <asp:Repeater ID="rptList" runat="server">
            <ItemTemplate>
                <tr>
                    <td><asp:CheckBox ID="cbCheckBox" runat="server" /><asp:HiddenField ID="htxtCatID" runat="server" Value='<%# Eval("CatID") %>' /></td>
                    <td><%# Eval("CatID") %></td>
                    <td><a href="SoftwareManage.aspx?catid=<%# Eval("CatID") %>"><%# HttpUtility.HtmlEncode(Eval("CatName")) %></a></td>
                    <td><%# Eval("CatSortNO") %></td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
    <webdiyer:AspNetPager ID="AspNetPager1" runat="server" PageSize="10" OnPageChanged="AspNetPager1_PageChanged" />
</asp:Content>
