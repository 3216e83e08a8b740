<%@ Page Language="C#" AutoEventWireup="true" CodeFile="investment.aspx.cs" Inherits="management_investment" %>
<html>
<head runat="server">
<title>Investments</title>
<script type="text/javascript" src="../js/init.js"></script>
</head>
<body>
<form id="form1" runat="server">
<asp:Button ID="btnShowFilter" runat="server" Text="Filter" OnClick="btnSearch" />
<input type="button" value="Show Filter" onclick="grid.PerformCallback('s')" />
<input type="button" value="All Records" onclick="grid.PerformCallback('All')" />
<dx:ASPxComboBox ID="cmbExport" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cmbExport_SelectedIndexChanged">
<Items>
<dx:ListEditItem Text="Export to" Value="0" />
<dx:ListEditItem Text="PDF" Value="1" />
<dx:ListEditItem Text="XLS" Value="2" />
<dx:ListEditItem Text="RTF" Value="3" />
<dx:ListEditItem Text="CSV" Value="4" />
</Items>
</dx:ASPxComboBox>
<dx:ASPxGridViewExporter ID="exporter" runat="server" GridViewID="InvestmentGrid" />
<asp:SqlDataSource ID="InvestmentDataSource" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>"
SelectCommand="select invt_id, invt_name, invt_principalAssetClass, invt_description from tbl_master_investment order by invt_name"
InsertCommand="insert into tbl_master_investment (invt_name, invt_principalAssetClass, invt_description) values (@invt_name, @invt_principalAssetClass, @invt_description)"
UpdateCommand="update tbl_master_investment set invt_name = @invt_name, invt_principalAssetClass = @invt_principalAssetClass, invt_description = @invt_description where invt_id = @invt_id"
DeleteCommand="delete from tbl_master_investment where invt_id = @invt_id" />
<asp:SqlDataSource ID="AssetClassDataSource" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>"
SelectCommand="select ac_id, ac_name from tbl_master_assetClass order by ac_name" />
<dx:ASPxGridView ID="InvestmentGrid" runat="server" ClientInstanceName="grid" DataSourceID="InvestmentDataSource" KeyFieldName="invt_id"
OnCellEditorInitialize="InvestmentGrid_CellEditorInitialize" OnHtmlRowCreated="InvestmentGrid_HtmlRowCreated"
OnHtmlEditFormCreated="InvestmentGrid_HtmlEditFormCreated" OnCustomCallback="InvestmentGrid_CustomCallback">
<Columns>
<dx:GridViewDataTextColumn FieldName="invt_name" Caption="Name" />
<dx:GridViewDataComboBoxColumn FieldName="invt_principalAssetClass" Caption="Principal Asset Class"
PropertiesComboBox-DataSourceID="AssetClassDataSource" PropertiesComboBox-TextField="ac_name" PropertiesComboBox-ValueField="ac_id" />
<dx:GridViewDataTextColumn FieldName="invt_description" Caption="Description" Visible="false" />
<dx:GridViewCommandColumn />
</Columns>
<Templates>
<EditForm>
<dx:ASPxGridViewTemplateReplacement runat="server" ReplacementType="EditFormEditors" />
<dx:ASPxGridViewTemplateReplacement ID="UpdateButton" runat="server" ReplacementType="EditFormUpdateButton" />
<dx:ASPxGridViewTemplateReplacement ID="CancelButton" runat="server" ReplacementType="EditFormCancelButton" />
</EditForm>
</Templates>
</dx:ASPxGridView>
</form>
</body>
</html>
