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
        <dxe:ASPxComboBox ID="cmbExport" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cmbExport_SelectedIndexChanged">
            <Items>
                <dxe:ListEditItem Text="Export to" Value="0" />
                <dxe:ListEditItem Text="PDF" Value="1" />
                <dxe:ListEditItem Text="XLS" Value="2" />
                <dxe:ListEditItem Text="RTF" Value="3" />
                <dxe:ListEditItem Text="CSV" Value="4" />
            </Items>
        </dxe:ASPxComboBox>
        <dxwgv:ASPxGridViewExporter ID="exporter" runat="server" GridViewID="InvestmentGrid" />
        <asp:SqlDataSource ID="InvestmentDataSource" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>"
            SelectCommand="select invt_id, invt_name, invt_principalAssetClass, invt_description from tbl_master_investment order by invt_name"
            InsertCommand="insert into tbl_master_investment (invt_name, invt_principalAssetClass, invt_description) values (@invt_name, @invt_principalAssetClass, @invt_description)"
            UpdateCommand="update tbl_master_investment set invt_name = @invt_name, invt_principalAssetClass = @invt_principalAssetClass, invt_description = @invt_description where invt_id = @invt_id"
            DeleteCommand="delete from tbl_master_investment where invt_id = @invt_id" />
        <asp:SqlDataSource ID="AssetClassDataSource" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>"
            SelectCommand="select ac_id, ac_name from tbl_master_assetClass order by ac_name" />
        <dxwgv:ASPxGridView ID="InvestmentGrid" runat="server" ClientInstanceName="grid" DataSourceID="InvestmentDataSource" KeyFieldName="invt_id"
            OnCellEditorInitialize="InvestmentGrid_CellEditorInitialize" OnHtmlRowCreated="InvestmentGrid_HtmlRowCreated"
            OnHtmlEditFormCreated="InvestmentGrid_HtmlEditFormCreated" OnCustomCallback="InvestmentGrid_CustomCallback">
            <Columns>
                <dxwgv:GridViewDataTextColumn FieldName="invt_name" Caption="Name" />
                <dxwgv:GridViewDataComboBoxColumn FieldName="invt_principalAssetClass" Caption="Principal Asset Class"
                    PropertiesComboBox-DataSourceID="AssetClassDataSource" PropertiesComboBox-TextField="ac_name" PropertiesComboBox-ValueField="ac_id" />
                <dxwgv:GridViewDataTextColumn FieldName="invt_description" Caption="Description" Visible="false" />
                <dxwgv:GridViewCommandColumn />
            </Columns>
            <Templates>
                <EditForm>
                    <dxwgv:ASPxGridViewTemplateReplacement runat="server" ReplacementType="EditFormEditors" />
                    <dxwgv:ASPxGridViewTemplateReplacement ID="UpdateButton" runat="server" ReplacementType="EditFormUpdateButton" />
                    <dxwgv:ASPxGridViewTemplateReplacement ID="CancelButton" runat="server" ReplacementType="EditFormCancelButton" />
                </EditForm>
            </Templates>
        </dxwgv:ASPxGridView>
    </form>
</body>
</html>
