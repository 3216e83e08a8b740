<%@ Page Language="C#" AutoEventWireup="true" CodeFile="GenericAjaxList.aspx.cs" Inherits="management_GenericAjaxList" %>
