<%@ Application Language="C#" CodeBehind="Global.asax.cs" Inherits="ZenvaNix.Web.Global" %>
