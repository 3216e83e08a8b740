<%@ Page Language="C#" AutoEventWireup="true" CodeFile="frmNsdlBill.aspx.cs" Inherits="management_frmNsdlBill" %>
<html>
<head runat="server"><title>NSDL Bill</title><script type="text/javascript" src="../js/init.js"></script>
<script type="text/javascript">
// Generate runs the checks 0 (working days) and 3 (prices), then 1; each step is a callback of cmb
function Run(step) { sessionStorage.nsdlStep = step; cmb.PerformCallback(step); }
function cmbEnd(s) {
    var step = sessionStorage.nsdlStep, v = s.cpretValue || '';
    sessionStorage.nsdlStep = '';
    if (step == '0') { if (v == '40') alert('There are no working days in the month.'); else Run('3'); }
    else if (step == '3') { if (v == '50') alert('There are no DP prices for the month.'); else Run('1'); }
    else if (step == '2' && (v.indexOf('20') == 0 || v.indexOf('30') == 0)) alert('No bill to delete for ' + v.substring(2));
    else if (step) alert(v);
}
</script></head>
<body>
<form id="form1" runat="server">
Month <dx:ASPxComboBox ID="cmbMonth" runat="server"><Items><dx:ListEditItem Text="Jan" Value="Jan" /><dx:ListEditItem Text="Feb" Value="Feb" /><dx:ListEditItem Text="Mar" Value="Mar" /><dx:ListEditItem Text="Apr" Value="Apr" /><dx:ListEditItem Text="May" Value="May" /><dx:ListEditItem Text="Jun" Value="Jun" />
<dx:ListEditItem Text="Jul" Value="Jul" /><dx:ListEditItem Text="Aug" Value="Aug" /><dx:ListEditItem Text="Sep" Value="Sep" /><dx:ListEditItem Text="Oct" Value="Oct" /><dx:ListEditItem Text="Nov" Value="Nov" /><dx:ListEditItem Text="Dec" Value="Dec" /></Items></dx:ASPxComboBox>
Bill Date <dx:ASPxDateEdit ID="txtbillDate" runat="server" EditFormatString="dd-MM-yyyy" />
Due Date <dx:ASPxDateEdit ID="txtDueDate" runat="server" EditFormatString="dd-MM-yyyy" />
Bill Order <asp:DropDownList ID="ddlBillOrder" runat="server"><asp:ListItem Value="BenAccount">Client ID</asp:ListItem><asp:ListItem Value="Name">Client Name</asp:ListItem></asp:DropDownList>
<input type="button" value="Generate" onclick="Run('0')" />
<input type="button" value="Delete" onclick="if (confirm('Delete the bill of the month?')) Run('2')" />
<dx:ASPxComboBox ID="cmb" runat="server" ClientInstanceName="cmb" OnCallback="cmb_Callback" OnCustomJSProperties="cmb_CustomJSProperties" ClientSideEvents-EndCallback="cmbEnd" />
</form>
</body>
</html>
