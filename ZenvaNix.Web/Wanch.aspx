<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Wanch.aspx.cs" Inherits="ZenvaNix.Web.Wanch" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>网关入口</title>
</head>
<body>
    <p>访问地址：<asp:HyperLink ID="HyperLink1" runat="server" /></p>
</body>
</html>
