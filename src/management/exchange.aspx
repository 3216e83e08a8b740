<%@ Page Language="C#" AutoEventWireup="true" CodeFile="exchange.aspx.cs" Inherits="management_exchange" %>
<html>
<head runat="server">
<title>Exchanges</title>
<script type="text/javascript" src="../js/init.js"></script>
</head>
<body>
<form id="form1" runat="server">
<input type="button" value="Show Filter" onclick="grid.PerformCallback('s')" />
<input type="button" value="All Records" onclick="grid.PerformCallback('All')" />
<dx:ASPxComboBox ID="cmbExport" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cmbExport_SelectedIndexChanged">
<Items><dx:ListEditItem Text="Export to" Value="0" /><dx:ListEditItem Text="PDF" Value="1" /><dx:ListEditItem Text="XLS" Value="2" /><dx:ListEditItem Text="RTF" Value="3" /><dx:ListEditItem Text="CSV" Value="4" /></Items>
</dx:ASPxComboBox>
<dx:ASPxGridViewExporter ID="exporter" runat="server" GridViewID="ExchangeGrid" />
<asp:SqlDataSource ID="ExchangeSource" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>"
SelectCommand="select * from tbl_master_Exchange order by exh_name"
InsertCommand="insert into tbl_master_Exchange values (default, @exh_name, @exh_shortName, @exh_website, @exh_description, @exh_country, @exh_tradingHours, @exh_settlementCycle, @exh_regulator)"
UpdateCommand="update tbl_master_Exchange set exh_name = @exh_name, exh_shortName = @exh_shortName, exh_website = @exh_website, exh_description = @exh_description, exh_country = @exh_country, exh_tradingHours = @exh_tradingHours, exh_settlementCycle = @exh_settlementCycle, exh_regulator = @exh_regulator where exh_cntId = @exh_cntId"
DeleteCommand="delete from tbl_master_Exchange where exh_cntId = @exh_cntId" />
<asp:SqlDataSource ID="AddressSource" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>"
SelectCommand="select *, add_country as Country, add_state as State, add_city as City from tbl_master_address where add_cntId = @cnt and add_entity = @entity"
InsertCommand="insert into tbl_master_address values (default, @cnt, @entity, @add_addressType, @add_address1, @add_pin, @add_address2, @add_address3, @add_landMark, @Country, @State, @City, @add_area, @add_district, @add_contactPerson, @add_status, @add_remarks)"
UpdateCommand="update tbl_master_address set add_addressType = @add_addressType, add_address1 = @add_address1, add_pin = @add_pin, add_address2 = @add_address2, add_address3 = @add_address3, add_landMark = @add_landMark, add_country = @Country, add_state = @State, add_city = @City, add_area = @add_area, add_district = @add_district, add_contactPerson = @add_contactPerson, add_status = @add_status, add_remarks = @add_remarks where add_id = @add_id"
DeleteCommand="delete from tbl_master_address where add_id = @add_id">
<SelectParameters><asp:SessionParameter Name="cnt" SessionField="KeyVal_InternalID" /><asp:SessionParameter Name="entity" SessionField="ContactType" /></SelectParameters>
<InsertParameters><asp:SessionParameter Name="cnt" SessionField="KeyVal_InternalID" /><asp:SessionParameter Name="entity" SessionField="ContactType" /></InsertParameters>
</asp:SqlDataSource>
<asp:SqlDataSource ID="PhoneSource" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>"
SelectCommand="select * from tbl_master_phonefax where phf_cntId = @cnt and phf_entity = @entity"
InsertCommand="insert into tbl_master_phonefax values (default, @cnt, @entity, @phf_type, @phf_phoneNumber, @phf_countryCode, @phf_areaCode, @phf_extension, @phf_faxNumber, @phf_contactPerson, @phf_designation, @phf_department, @phf_relationship, @phf_availableFrom, @phf_availableTo, @phf_smsFacility, @phf_isDefault, @phf_status, @phf_remarks)"
UpdateCommand="update tbl_master_phonefax set phf_type = @phf_type, phf_phoneNumber = @phf_phoneNumber, phf_countryCode = @phf_countryCode, phf_areaCode = @phf_areaCode, phf_extension = @phf_extension, phf_faxNumber = @phf_faxNumber, phf_contactPerson = @phf_contactPerson, phf_designation = @phf_designation, phf_department = @phf_department, phf_relationship = @phf_relationship, phf_availableFrom = @phf_availableFrom, phf_availableTo = @phf_availableTo, phf_smsFacility = @phf_smsFacility, phf_isDefault = @phf_isDefault, phf_status = @phf_status, phf_remarks = @phf_remarks where phf_id = @phf_id"
DeleteCommand="delete from tbl_master_phonefax where phf_id = @phf_id">
<SelectParameters><asp:SessionParameter Name="cnt" SessionField="KeyVal_InternalID" /><asp:SessionParameter Name="entity" SessionField="ContactType" /></SelectParameters>
<InsertParameters><asp:SessionParameter Name="cnt" SessionField="KeyVal_InternalID" /><asp:SessionParameter Name="entity" SessionField="ContactType" /></InsertParameters>
</asp:SqlDataSource>
<asp:SqlDataSource ID="EmailSource" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>"
SelectCommand="select * from tbl_master_email where eml_cntId = @cnt and eml_entity = @entity"
InsertCommand="insert into tbl_master_email values (default, @cnt, @entity, @eml_type, @eml_email, @eml_ccEmail, @eml_website, @eml_facility, @eml_contactPerson, @eml_designation, @eml_department, @eml_relationship, @eml_isDefault, @eml_status, @eml_format, @eml_frequency, @eml_remarks)"
UpdateCommand="update tbl_master_email set eml_type = @eml_type, eml_email = @eml_email, eml_ccEmail = @eml_ccEmail, eml_website = @eml_website, eml_facility = @eml_facility, eml_contactPerson = @eml_contactPerson, eml_designation = @eml_designation, eml_department = @eml_department, eml_relationship = @eml_relationship, eml_isDefault = @eml_isDefault, eml_status = @eml_status, eml_format = @eml_format, eml_frequency = @eml_frequency, eml_remarks = @eml_remarks where eml_id = @eml_id"
DeleteCommand="delete from tbl_master_email where eml_id = @eml_id">
<SelectParameters><asp:SessionParameter Name="cnt" SessionField="KeyVal_InternalID" /><asp:SessionParameter Name="entity" SessionField="ContactType" /></SelectParameters>
<InsertParameters><asp:SessionParameter Name="cnt" SessionField="KeyVal_InternalID" /><asp:SessionParameter Name="entity" SessionField="ContactType" /></InsertParameters>
</asp:SqlDataSource>
<asp:SqlDataSource ID="CountrySelect" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>" SelectCommand="select cou_id, cou_country from tbl_master_country order by cou_country" />
<asp:SqlDataSource ID="StateSelect" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>" SelectCommand="select id, state from tbl_master_state where countryId = @country order by state">
<SelectParameters><asp:Parameter Name="country" Type="Int32" /></SelectParameters>
</asp:SqlDataSource>
<asp:SqlDataSource ID="SelectCity" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>" SelectCommand="select city_id, city_name from tbl_master_city where state_id = @state order by city_name">
<SelectParameters><asp:Parameter Name="state" Type="Int32" /></SelectParameters>
</asp:SqlDataSource>
<dx:ASPxGridView ID="ExchangeGrid" runat="server" ClientInstanceName="grid" DataSourceID="ExchangeSource" KeyFieldName="exh_cntId"
OnHtmlRowCreated="ExchangeGrid_HtmlRowCreated" OnCustomCallback="ExchangeGrid_CustomCallback">
<Columns>
<dx:GridViewDataTextColumn FieldName="exh_name" Caption="Name" />
<dx:GridViewDataTextColumn FieldName="exh_shortName" Caption="Short Name" />
<dx:GridViewDataTextColumn FieldName="exh_website" Visible="false" />
<dx:GridViewDataTextColumn FieldName="exh_description" Visible="false" />
<dx:GridViewDataTextColumn FieldName="exh_country" Visible="false" />
<dx:GridViewDataTextColumn FieldName="exh_tradingHours" Visible="false" />
<dx:GridViewDataTextColumn FieldName="exh_settlementCycle" Visible="false" />
<dx:GridViewDataTextColumn FieldName="exh_regulator" Visible="false" />
<dx:GridViewCommandColumn />
</Columns>
<Templates><EditForm>
<dx:ASPxPageControl ID="pageControl" runat="server">
<dx:TabPage runat="server">
<dx:ASPxGridViewTemplateReplacement runat="server" ReplacementType="EditFormEditors" />
<dx:ASPxGridViewTemplateReplacement ID="UpdateButton" runat="server" ReplacementType="EditFormUpdateButton" />
<dx:ASPxGridViewTemplateReplacement ID="CancelButton" runat="server" ReplacementType="EditFormCancelButton" />
</dx:TabPage>
<dx:TabPage runat="server">
<dx:ASPxPageControl ID="ASPxPageControl2" runat="server">
<dx:TabPage runat="server">
<dx:ASPxGridView ID="AddressGrid" runat="server" DataSourceID="AddressSource" KeyFieldName="add_id"
OnBeforePerformDataSelect="AddressGrid_BeforePerformDataSelect" OnCellEditorInitialize="AddressGrid_CellEditorInitialize"
OnHtmlRowCreated="AddressGrid_HtmlRowCreated" OnHtmlEditFormCreated="AddressGrid_HtmlEditFormCreated">
<Columns>
<dx:GridViewDataTextColumn FieldName="add_addressType" Caption="Type" />
<dx:GridViewDataTextColumn FieldName="add_address1" Caption="Address" />
<dx:GridViewDataTextColumn FieldName="add_pin" Caption="PIN" />
<dx:GridViewDataTextColumn FieldName="add_address2" Visible="false" />
<dx:GridViewDataTextColumn FieldName="add_address3" Visible="false" />
<dx:GridViewDataTextColumn FieldName="add_landMark" Visible="false" />
<dx:GridViewDataComboBoxColumn FieldName="Country" Visible="false" PropertiesComboBox-DataSourceID="CountrySelect" PropertiesComboBox-TextField="cou_country"
PropertiesComboBox-ValueField="cou_id" PropertiesComboBox-ClientSideEvents-SelectedIndexChanged="function(s,e){cState.PerformCallback(s.GetValue())}" />
<dx:GridViewDataComboBoxColumn FieldName="State" Visible="false" PropertiesComboBox-ClientInstanceName="cState"
PropertiesComboBox-ClientSideEvents-SelectedIndexChanged="function(s,e){cCity.PerformCallback(s.GetValue())}" />
<dx:GridViewDataComboBoxColumn FieldName="City" Visible="false" PropertiesComboBox-ClientInstanceName="cCity" />
<dx:GridViewDataTextColumn FieldName="add_area" Visible="false" />
<dx:GridViewDataTextColumn FieldName="add_district" Visible="false" />
<dx:GridViewDataTextColumn FieldName="add_contactPerson" Visible="false" />
<dx:GridViewDataTextColumn FieldName="add_status" Visible="false" />
<dx:GridViewDataTextColumn FieldName="add_remarks" Visible="false" />
<dx:GridViewCommandColumn />
</Columns>
<Templates><EditForm>
<dx:ASPxGridViewTemplateReplacement runat="server" ReplacementType="EditFormEditors" />
<dx:ASPxGridViewTemplateReplacement ID="UpdateButton" runat="server" ReplacementType="EditFormUpdateButton" />
<dx:ASPxGridViewTemplateReplacement ID="CancelButton" runat="server" ReplacementType="EditFormCancelButton" />
</EditForm></Templates>
</dx:ASPxGridView>
</dx:TabPage>
<dx:TabPage runat="server">
<dx:ASPxGridView ID="PhoneGrid" runat="server" DataSourceID="PhoneSource" KeyFieldName="phf_id"
OnBeforePerformDataSelect="AddressGrid_BeforePerformDataSelect" OnHtmlRowCreated="PhoneFaxGrid_HtmlRowCreated"
OnHtmlEditFormCreated="PhoneFaxGrid_HtmlEditFormCreated" OnRowValidating="PhoneGrid_RowValidating">
<Columns>
<dx:GridViewDataTextColumn FieldName="phf_type" Caption="Type (Residence, Office, Mobile, Fax)" />
<dx:GridViewDataTextColumn FieldName="phf_phoneNumber" Caption="Number" />
<dx:GridViewDataTextColumn FieldName="phf_countryCode" Visible="false" />
<dx:GridViewDataTextColumn FieldName="phf_areaCode" Visible="false" />
<dx:GridViewDataTextColumn FieldName="phf_extension" Visible="false" />
<dx:GridViewDataTextColumn FieldName="phf_faxNumber" Visible="false" />
<dx:GridViewDataTextColumn FieldName="phf_contactPerson" Visible="false" />
<dx:GridViewDataTextColumn FieldName="phf_designation" Visible="false" />
<dx:GridViewDataTextColumn FieldName="phf_department" Visible="false" />
<dx:GridViewDataTextColumn FieldName="phf_relationship" Visible="false" />
<dx:GridViewDataTextColumn FieldName="phf_availableFrom" Visible="false" />
<dx:GridViewDataTextColumn FieldName="phf_availableTo" Visible="false" />
<dx:GridViewDataTextColumn FieldName="phf_smsFacility" Visible="false" />
<dx:GridViewDataTextColumn FieldName="phf_isDefault" Visible="false" />
<dx:GridViewDataTextColumn FieldName="phf_status" Visible="false" />
<dx:GridViewDataTextColumn FieldName="phf_remarks" Visible="false" />
<dx:GridViewCommandColumn />
</Columns>
<Templates><EditForm>
<dx:ASPxGridViewTemplateReplacement runat="server" ReplacementType="EditFormEditors" />
<dx:ASPxGridViewTemplateReplacement ID="UpdateButton" runat="server" ReplacementType="EditFormUpdateButton" />
<dx:ASPxGridViewTemplateReplacement ID="CancelButton" runat="server" ReplacementType="EditFormCancelButton" />
</EditForm></Templates>
</dx:ASPxGridView>
</dx:TabPage>
<dx:TabPage runat="server">
<dx:ASPxGridView ID="EmailGrid" runat="server" DataSourceID="EmailSource" KeyFieldName="eml_id"
OnBeforePerformDataSelect="AddressGrid_BeforePerformDataSelect" OnHtmlRowCreated="EmailGrid_HtmlRowCreated"
OnHtmlEditFormCreated="EmailGrid_HtmlEditFormCreated" OnRowValidating="EmailGrid_RowValidating">
<Columns>
<dx:GridViewDataTextColumn FieldName="eml_type" Caption="Type" />
<dx:GridViewDataTextColumn FieldName="eml_email" Caption="E-mail" />
<dx:GridViewDataTextColumn FieldName="eml_ccEmail" Caption="CC E-mail" />
<dx:GridViewDataTextColumn FieldName="eml_website" Visible="false" />
<dx:GridViewDataTextColumn FieldName="eml_facility" Visible="false" />
<dx:GridViewDataTextColumn FieldName="eml_contactPerson" Visible="false" />
<dx:GridViewDataTextColumn FieldName="eml_designation" Visible="false" />
<dx:GridViewDataTextColumn FieldName="eml_department" Visible="false" />
<dx:GridViewDataTextColumn FieldName="eml_relationship" Visible="false" />
<dx:GridViewDataTextColumn FieldName="eml_isDefault" Visible="false" />
<dx:GridViewDataTextColumn FieldName="eml_status" Visible="false" />
<dx:GridViewDataTextColumn FieldName="eml_format" Visible="false" />
<dx:GridViewDataTextColumn FieldName="eml_frequency" Visible="false" />
<dx:GridViewDataTextColumn FieldName="eml_remarks" Visible="false" />
<dx:GridViewCommandColumn />
</Columns>
<Templates><EditForm>
<dx:ASPxPageControl ID="pageControl" runat="server">
<dx:TabPage runat="server">
<dx:ASPxGridViewTemplateReplacement runat="server" ReplacementType="EditFormEditors" />
<dx:ASPxGridViewTemplateReplacement ID="UpdateButton" runat="server" ReplacementType="EditFormUpdateButton" />
<dx:ASPxGridViewTemplateReplacement ID="CancelButton" runat="server" ReplacementType="EditFormCancelButton" />
</dx:TabPage>
</dx:ASPxPageControl>
</EditForm></Templates>
</dx:ASPxGridView>
</dx:TabPage>
</dx:ASPxPageControl>
</dx:TabPage>
</dx:ASPxPageControl>
</EditForm></Templates>
</dx:ASPxGridView>
</form>
</body>
</html>
