<%@ Page Title="首页" Language="C#" MasterPageFile="~/Main.master" AutoEventWireup="true" CodeBehind="Home.aspx.cs" Inherits="ZenvaNix.Web._Home" %>
<asp:Content ContentPlaceHolderID="cphMain" runat="server">
    <h2>终端管理</h2>
    <p>从上方菜单进入驱动管理、部门管理、软件分类与软件管理。</p>
</asp:Content>
