<%@ Page Title="驱动管理" Language="C#" MasterPageFile="~/DriverNestedMaster.master" AutoEventWireup="true" CodeBehind="DriverManage.aspx.cs" Inherits="ZenvaNix.Web.DriverManage" %>
<asp:Content ContentPlaceHolderID="dnmcData" runat="server">
    <asp:TextBox ID="txtQuery" runat="server" Text="IP地址/计算机名" />
    <asp:Button ID="btnQuery" runat="server" Text="查询" OnClick="btnQuery_Click" />
    <table class="list">
        <tr><th>IP地址</th><th>计算机名</th><th>使用人</th><th>部门</th><th>计算机型号</th><th>处理器</th><th>内存(GB)</th><th>驱动状态</th><th></th></tr>
        <asp:Repeater ID="rptList" runat="server">
            <ItemTemplate>
                <tr>
                    <td><%# Eval("IPDesc") %></td>
                    <td><%# HttpUtility.HtmlEncode(Eval("Username")) %></td>
                    <td><%# HttpUtility.HtmlEncode(Eval("EmployeeNameDesc")) %></td>
                    <td><%# HttpUtility.HtmlEncode(Eval("DptName")) %></td>
                    <td><%# HttpUtility.HtmlEncode(Eval("Computer")) %></td>
                    <td><%# HttpUtility.HtmlEncode(Eval("CpuDesc")) %></td>
                    <td><%# Eval("MemsizeGB") %></td>
                    <td><%# Eval("DriverStates") %></td>
                    <td><a href="Assets.aspx?cid=<%# Eval("ClientID") %>">资产登记</a>
                        <a href="AssetsDetails.aspx?cid=<%# Eval("ClientID") %>&amp;uv=<%# Eval("UpdateVer") %>">资产详情</a></td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
    <webdiyer:AspNetPager ID="AspNetPager1" runat="server" PageSize="10" OnPageChanged="AspNetPager1_PageChanged" />
</asp:Content>
