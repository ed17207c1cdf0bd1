<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AdminPwd.aspx.cs" Inherits="ZenvaNix.Web.AdminPwd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>修改密码</title>
    <script type="text/javascript" src="scripts/artDialog.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hfUserID" runat="server" />
        <table>
            <tr><td>帐号</td><td><asp:TextBox ID="txtLogin" runat="server" ReadOnly="true" /></td></tr>
            <tr><td>当前密码</td><td><asp:TextBox ID="txtOldPwd" runat="server" TextMode="Password" /></td></tr>
            <tr><td>新密码</td><td><asp:TextBox ID="txtNewPwd" runat="server" TextMode="Password" /></td></tr>
            <tr><td>重复新密码</td><td><asp:TextBox ID="txtRepeat" runat="server" TextMode="Password" /></td></tr>
            <tr><td></td><td><asp:LinkButton ID="btnSubmit" runat="server" OnClick="btnSubmit_Click">确定</asp:LinkButton></td></tr>
        </table>
    </form>
</body>
</html>
