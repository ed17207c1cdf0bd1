<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Login.aspx.cs" Inherits="ZenvaNix.Web.Login" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>登录</title>
    <script type="text/javascript" src="scripts/artDialog.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr><td>帐号</td><td><asp:TextBox ID="txtAccount" runat="server" /></td></tr>
            <tr><td>密码</td><td><asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></td></tr>
            <tr><td></td><td><asp:Button ID="btnLogin" runat="server" Text="登录" OnClick="btnLogin_Click" /></td></tr>
        </table>
    </form>
</body>
</html>
