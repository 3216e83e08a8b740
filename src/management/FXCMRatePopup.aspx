<%@ Page Language="C#" AutoEventWireup="true" CodeFile="FXCMRatePopup.aspx.cs" Inherits="management_FXCMRatePopup" %>
<html>
<head runat="server"><title>FX Margin Rate</title><script type="text/javascript" src="../js/init.js"></script></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
From Currency <asp:TextBox ID="txtFromCurrency" runat="server" autocomplete="off" /><asp:TextBox ID="txtFromCurrency_hidden" runat="server" style="display:none" /><br />
To Currency <asp:TextBox ID="txtToCurrency" runat="server" autocomplete="off" /><asp:TextBox ID="txtToCurrency_hidden" runat="server" style="display:none" /><br />
Rate Date <dx:ASPxDateEdit ID="DtAddRateDate" runat="server" /><br />
FX Margin Rate <asp:TextBox ID="txtFXRate" runat="server" /><br />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
</form>
</body>
</html>
