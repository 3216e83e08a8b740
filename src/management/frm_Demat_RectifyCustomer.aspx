<%@ Page Language="C#" AutoEventWireup="true" CodeFile="frm_Demat_RectifyCustomer.aspx.cs" Inherits="management_frm_Demat_RectifyCustomer" %>
<html>
<head runat="server"><title>Rectify Customer</title><script type="text/javascript" src="../js/init.js"></script>
<script type="text/javascript">
// writes "id,id~qty,qty" of the ticked clients into hid
function SaveMulti() {
    var ids = [], qtys = [], boxes = document.getElementsByName('chkClient');
    for (var i = 0; i < boxes.length; i++)
        if (boxes[i].checked) { ids.push(boxes[i].value); qtys.push(document.getElementById('qty' + boxes[i].value).value); }
    document.getElementById('hid').value = ids.join(',') + '~' + qtys.join(',');
    return ids.length > 0;
}
function updateCustomer() { if (window.opener) window.opener.location.reload(); window.close(); }
</script></head>
<body>
<form id="form1" runat="server">
<table>
<tr id="trNoClient" runat="server"><td>No client has this DP account. Client <asp:TextBox ID="txtClient" runat="server" autocomplete="off" onkeyup="CallAjax(this,'GenericAjaxList',event,'Client')" /><asp:TextBox ID="txtClient_hidden" runat="server" style="display:none" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" /></td></tr>
<tr id="trGrid1" runat="server"><td id="tdGrid1" runat="server"></td></tr>
<tr id="trGrid2" runat="server"><td><dx:ASPxGridView ID="gridRectCust" runat="server"><Columns>
<dx:GridViewDataTextColumn FieldName="id" Caption="Select"><DataItemTemplate><input type="checkbox" name="chkClient" value='<%# Eval("id") %>' /></DataItemTemplate></dx:GridViewDataTextColumn>
<dx:GridViewDataTextColumn FieldName="Name" Caption="Client" />
<dx:GridViewDataTextColumn FieldName="cnt_internalid" Caption="Internal ID" />
<dx:GridViewDataTextColumn FieldName="id" Caption="Quantity"><DataItemTemplate><input id='qty<%# Eval("id") %>' /></DataItemTemplate></dx:GridViewDataTextColumn>
</Columns></dx:ASPxGridView></td></tr>
<tr id="trGrid3" runat="server"><td><asp:HiddenField ID="hid" runat="server" /><asp:Button ID="btnSaveMulti" runat="server" Text="Save" OnClick="btnSaveMulti_Click" OnClientClick="return SaveMulti();" /></td></tr>
</table>
<asp:Label ID="lblStatus" runat="server" />
</form>
</body>
</html>
