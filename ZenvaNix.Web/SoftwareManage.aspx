<%@ Page Title="软件管理" Language="C#" MasterPageFile="~/SoftNestedMaster.master" AutoEventWireup="true" CodeBehind="SoftwareManage.aspx.cs" Inherits="ZenvaNix.Web.SoftwareManage" %>
<asp:Content ContentPlaceHolderID="nmcList" runat="server">
    <a href="SoftwareManage.aspx">全部</a>
    <asp:Repeater ID="rptCategory" runat="server">
        <ItemTemplate>
            <a href="SoftwareManage.aspx?catid=<%# Eval("CatID") %>"<%# (bool)Eval("IsCurrent") ? " class=\"current\"" : "" %>><%# HttpUtility.HtmlEncode(Eval("CatName")) %></a>
        </ItemTemplate>
    </asp:Repeater>
</asp:Content>
<asp:Content ContentPlaceHolderID="snmcData" runat="server">
    <asp:TextBox ID="txtQuery" runat="server" Text="软件名称" />
    <asp:Button ID="btnQuery" runat="server" Text="查询" OnClick="btnQuery_Click" />
    <asp:LinkButton ID="lbtnDelCheckedTop" runat="server" OnClick="lbtnDelChecked_Click">删除选中</asp:LinkButton>
    <table class="list">
        <tr><th></th><th>图标</th><th>软件名称</th><th>版本</th><th>大小</th><th>说明</th></tr>
        <asp:Repeater ID="rptList" runat="server">
            <ItemTemplate>
                <tr>
                    <td><asp:CheckBox ID="cbCheckBox" runat="server" /><asp:HiddenField ID="htxtSoftID" runat="server" Value='<%# Eval("ID") %>' /></td>
                    <td><img src="<%# HttpUtility.HtmlAttributeEncode((string)Eval("Img")) %>" width="32" height="32" alt="" /></td>
                    <td><%# HttpUtility.HtmlEncode(Eval("Title")) %></td>
                    <td><%# HttpUtility.HtmlEncode(Eval("Version")) %></td>
                    <td><%# HttpUtility.HtmlEncode(Eval("Size")) %></td>
                    <td><%# HttpUtility.HtmlEncode(Eval("Desc")) %></td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
    <asp:LinkButton ID="lbtnDelCheckedBottom" runat="server" OnClick="lbtnDelChecked_Click">删除选中</asp:LinkButton>
    <webdiyer:AspNetPager ID="AspNetPager1" runat="server" PageSize="10" OnPageChanged="AspNetPager1_PageChanged" />
</asp:Content>
