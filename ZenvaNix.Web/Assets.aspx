<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Assets.aspx.cs" Inherits="ZenvaNix.Web.Assets" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>资产登记</title>
    <script type="text/javascript" src="scripts/artDialog.js"></script>
</head>
<body>
    <form id="frmAssets" runat="server">
        <asp:HiddenField ID="hfClientID" runat="server" />
        <table>
            <tr><td>资产编号</td><td><asp:TextBox ID="txtAssetNO" runat="server" /></td></tr>
            <tr><td>部门</td><td><asp:DropDownList ID="ddlDepartment" runat="server" /></td></tr>
            <tr><td>使用人</td><td><asp:TextBox ID="txtEmployeeName" runat="server" /></td></tr>
            <tr><td>备注</td><td><asp:TextBox ID="txtDescriptions" runat="server" TextMode="MultiLine" /></td></tr>
            <tr><td></td><td><asp:LinkButton ID="btnSubmit" runat="server" OnClick="btnSubmit_Click">保存</asp:LinkButton></td></tr>
        </table>
    </form>
</body>
</html>
