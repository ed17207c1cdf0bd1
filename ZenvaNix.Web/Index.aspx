<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Index.aspx.cs" Inherits="ZenvaNix.Web.Index" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>终端客户端</title>
</head>
<body>
    <h2>终端客户端</h2>
    <p>客户端在终端计算机上运行，上报硬件、驱动与温度信息，并按软件目录安装软件。</p>
    <p><asp:HyperLink ID="hlDownload" runat="server" Text="下载客户端" /></p>
</body>
</html>
