<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AssetsDetails.aspx.cs" Inherits="ZenvaNix.Web.AssetsDetails" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>资产详情</title>
    <style type="text/css">.bkf4 { color: #d00; font-weight: bold; }</style>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Literal ID="lSummary" runat="server" />
        <table width="688" class="detail">
            <tr><th>设备类别</th><th>设备</th><th>温度</th></tr>
            <asp:Repeater ID="rptDetail" runat="server">
                <ItemTemplate>
                    <tr>
                        <td><%# HttpUtility.HtmlEncode(Eval("ClassCnName")) %></td>
                        <td><%# HttpUtility.HtmlEncode(Eval("DeviceDesc")) %></td>
                        <td><%# Eval("DeviceTempDesc") %></td>
                    </tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
    </form>
</body>
</html>
