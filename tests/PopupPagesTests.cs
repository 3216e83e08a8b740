// The FX margin rate popup, the NSDL bill and the demat customer rectification, as a user runs them.
using System.Text.RegularExpressions;
using Xunit;

public class PopupPagesTests
{
    static string Alert(Site s) => Regex.Match(s.Html, "alert\\('([^']*)'").Groups[1].Value;
    static string Cp(Site s) => Regex.Match(s.Html, "cpretValue:'([^']*)'").Groups[1].Value;

    static Site Rate(string id, params string[] values)
    {
        var s = new Site();
        s.Get("/management/FXCMRatePopup.aspx?id=" + id);
        s.Post("", "", new[] { "btnSave", "Save", "txtFromCurrency", "Euro [EUR]", "txtFromCurrency_hidden", "2", "txtToCurrency", "Yen [JPY]", "txtToCurrency_hidden", "5", "txtFXRate", "1.25" }.Concat(values).ToArray());
        return s;
    }

    [Fact]
    public void AddRateRefusesEachBadInput()
    {
        Assert.Equal("Please Select From Currency.", Alert(Rate("Add", "txtFromCurrency", "", "DtAddRateDate", "1/2/2026")));
        Assert.Equal("Please Select To Currency.", Alert(Rate("Add", "txtToCurrency", "", "DtAddRateDate", "1/2/2026")));
        Assert.Equal("Please Select Rate Date.", Alert(Rate("Add", "DtAddRateDate", "")));
        Assert.Equal("Please Insert FX Margin Rate.", Alert(Rate("Add", "txtFXRate", "", "DtAddRateDate", "1/2/2026")));
        Assert.Equal("From Currency and To Currency can not be same.", Alert(Rate("Add", "txtToCurrency_hidden", "2", "DtAddRateDate", "1/2/2026")));
        Assert.Equal("Please Select a valid Currency.", Alert(Rate("Add", "txtToCurrency_hidden", "5 or 1=1", "DtAddRateDate", "1/2/2026")));
    }

    [Fact]
    public void AddRateSavesOnceThenFindsTheCombination()
    {
        Assert.Equal("Successfully Saved", Alert(Rate("Add", "DtAddRateDate", "2/3/2026")));
        Assert.Equal("1.2500", Site.Sql("select FxMargin_Rate from Trans_FxMargin where FxMargin_DateFrom = '2026-02-03'"));
        Assert.Equal("This Combination Already Exist. !", Alert(Rate("Add", "DtAddRateDate", "2/3/2026", "txtFromCurrency_hidden", "5", "txtToCurrency_hidden", "2")));
    }

    [Fact]
    public void OpenRateFillsTheFieldsAndEditKeepsItsDate()
    {
        string id = Site.Sql("insert into Trans_FxMargin (FxMargin_DateFrom, FxMargin_CurFrom, FxMargin_CurTo, FxMargin_Rate) values ('2026-04-05', 1, 3, 2.5) returning FxMargin_ID");
        var s = new Site();
        s.Get("/management/FXCMRatePopup.aspx?id=" + id);
        Assert.Contains("value=\"US Dollar [USD]\"", s.Html);
        Assert.Contains("value=\"Pound Sterling [GBP]\"", s.Html);
        Assert.Contains("disabled='disabled' value=\"4/5/2026 12:00:00 AM\"", s.Html);
        s.Post("", "", "btnSave", "Save", "txtFXRate", "2.75");
        Assert.Equal("Successfully Saved", Alert(s));
        Assert.Equal("2.7500|1", Site.Sql("select FxMargin_Rate, FxMargin_ModifyUser from Trans_FxMargin where FxMargin_ID = " + id));
        Assert.Equal("This Combination does not Exist. !", Alert(Rate(id, "DtAddRateDate", "4/6/2026")));
    }

    [Fact]
    public void CancelClosesThePopup()
    {
        var s = new Site();
        s.Get("/management/FXCMRatePopup.aspx?id=Add");
        s.Post("", "", "btnCancel", "Cancel");
        Assert.Contains("<script>parent.editwin.close();</script>", s.Html);
    }

    [Fact]
    public void CurrencyPickerListsWhatMatchesTheTypedText()
    {
        var s = new Site();
        s.Get("/management/FXCMRatePopup.aspx?id=Add");
        Assert.Contains("onkeyup=\"CallAjax(this,&#39;GenericAjaxList&#39;,event,&#39;Currency&#39;)\"", s.Html);
        s.Get("/management/GenericAjaxList.aspx?detail=Currency&text=po'");
        Assert.Equal("", s.Html);
        s.Get("/management/GenericAjaxList.aspx?detail=Currency&text=po");
        Assert.Equal("3\tPound Sterling [GBP]\n", s.Html);
    }

    static Site Bill(string month, params string[] steps)
    {
        var s = new Site();
        s.Get("/management/frmNsdlBill.aspx");
        foreach (string step in steps) s.Post("cmb", "C" + step, "cmbMonth", month, "ddlBillOrder", "Name");
        return s;
    }

    static void Month(string m, bool prices = true, string isin = "INE009A01021")
    {
        Site.Sql("insert into tbl_master_DpCalendar values ('NSDL', 'IN300001', '2026-" + m + "-02');" + (prices ? "insert into tbl_trans_DpPrice values ('NSDL', 'INE009A01021', '2026-" + m + "-02', 10);" : "")
            + "insert into tbl_master_isin values ('INE009A01021', 'Infosys') on conflict do nothing; insert into tbl_master_NsdlClient values ('IN300001', 'B" + m + "1', 'Zed'), ('IN300001', 'B" + m + "2', 'Amy');"
            + "insert into tbl_trans_NsdlTransaction (nt_dpId, nt_benAccount, nt_isin, nt_date, nt_qty) values ('IN300001', 'B" + m + "1', '" + isin + "', '2026-" + m + "-02', 1), ('IN300001', 'B" + m + "1', 'INE009A01021', '2026-" + m + "-03', 1), ('IN300001', 'B" + m + "2', 'INE009A01021', '2026-" + m + "-03', 1)");
    }

    [Fact]
    public void BillOpensWithBillDateDueDateAndMonth()
    {
        var s = Bill("Mar");
        Assert.Contains("name='txtbillDate' value=\"31-03-2027\"", s.Html);
        Assert.Contains("name='txtDueDate' value=\"07-04-2027\"", s.Html);
        Assert.Contains("<option value=\"Mar\" selected='selected'>", s.Html);
    }

    [Fact]
    public void GenerateBillsTheMonthOnce()
    {
        Month("10");
        Assert.Equal("Bill Successfully Generated.", Cp(Bill("Oct", "0", "3", "1")));
        Assert.Equal("NSDL/202610/0001|B102|1|25|2026-2027,NSDL/202610/0002|B101|2|50|2026-2027",
            Site.Sql("select string_agg(dpb_billNumber || '|' || dpb_benAccount || '|' || dpb_transactions || '|' || dpb_amount || '|' || dpb_financialYear, ',' order by dpb_billNumber) from tbl_trans_DpBill where dpb_startDate = '2026-10-01'"));
        Assert.Equal("Bill already generated for these dates:\\n01 Oct 2026 - 31 Oct 2026", Cp(Bill("Oct", "1")));
    }

    [Fact]
    public void GenerateChecksWorkingDaysPricesAndLists()
    {
        Assert.Equal("40", Cp(Bill("Aug", "0")));
        Month("07", false);
        Assert.Equal("50", Cp(Bill("Jul", "3")));
        Month("06", true, "INE000X00000");
        Assert.Equal("Please Update ISIN List.", Cp(Bill("Jun", "1")));
        Assert.Equal("There is No Transaction to be billed between 01 May 2026 and 31 May 2026.", Cp(Bill("May", "1")));
    }

    [Fact]
    public void DeleteTheMonthsBill()
    {
        Month("09");
        Assert.Equal("Bill Successfully Generated.", Cp(Bill("Sep", "1")));
        Assert.Equal("Bill Successfully Deleted.", Cp(Bill("Sep", "2")));
        Assert.Equal("2001 Sep 2026 - 30 Sep 2026", Cp(Bill("Sep", "2")));
    }

    static Site Rectify(string clientId, params string[] customers)
    {
        string id = Site.Sql("insert into Trans_DematTransactions (dt_dpId, dt_clientId, dt_isin, dt_qty) values ('IN300002', '" + clientId + "', 'INE009A01021', 100) returning dt_id");
        foreach (string c in customers)
            Site.Sql("insert into tbl_master_contact (cnt_internalId, cnt_firstName) values ('" + c + "', 'Client " + c + "') on conflict do nothing; insert into tbl_master_contactDPDetails (dpd_cntId, dpd_dpId, dpd_clientId) values ('" + c + "', 'IN300002', '" + clientId + "')");
        var s = new Site();
        s.Get("/management/frm_Demat_RectifyCustomer.aspx?Id=" + id + "&DP_Client=IN300002-" + clientId + "&SettNumType=N&ISIN=INE009A01021&Qty=100");
        return s;
    }

    [Fact]
    public void ListsTheClientsOfTheAccountOrTheNoClientRow()
    {
        var s = Rectify("C1", "CA1", "CB1");
        Assert.Contains("Multiple Clients found for DPID=IN300002, ClientID=C1", s.Html);
        Assert.Contains("<td>Client CA1</td>", s.Html);
        Assert.DoesNotContain("trNoClient", s.Html);
        Assert.Contains("trNoClient", Rectify("C2").Html);
    }

    [Fact]
    public void SplitGivesTheTransactionToTheChosenClients()
    {
        var s = Rectify("C3", "CA3", "CB3");
        string[] ids = Regex.Matches(s.Html, "name=\"chkClient\" value='(\\d+)'").Select(m => m.Groups[1].Value).ToArray();
        s.Post("", "", "btnSaveMulti", "Save", "hid", ids[0] + "," + ids[1] + "~70,30");
        Assert.Contains("updateCustomer();", s.Html);
        Assert.Equal("CA3|70,CB3|30", Site.Sql("select string_agg(dt_customerId || '|' || dt_qty, ',' order by dt_customerId) from Trans_DematTransactions where dt_clientId = 'C3'"));
    }

    [Fact]
    public void AssignOneClientOrShowTheError()
    {
        Site.Sql("insert into tbl_master_contact (cnt_internalId, cnt_firstName) values ('CD4', 'Dev')");
        var s = Rectify("C4");
        s.Post("", "", "btnSave", "Save", "txtClient_hidden", "CZ9");
        Assert.Contains("No client has the internal id CZ9", s.Html);
        s.Post("", "", "btnSave", "Save", "txtClient", "Dev [CD4]", "txtClient_hidden", "CD4");
        Assert.Contains("updateCustomer();", s.Html);
        Assert.Equal("CD4|CD4", Site.Sql("select dt_customerId || '|' || dpd_cntId from Trans_DematTransactions join tbl_master_contactDPDetails on dpd_clientId = dt_clientId where dt_clientId = 'C4'"));
    }
}
