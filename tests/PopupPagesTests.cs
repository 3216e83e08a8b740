/*
 * xUnit tests for the FX margin rate popup, the NSDL bill page and the demat rectify-customer
 * page. Each builds a fresh Site, seeds rows through Site.Sql, loads the page and posts buttons or
 * callbacks, then reads back an alert, a callback value or table rows. Find returns the first
 * capture group of a pattern in the current Html, or an empty string when nothing matches. Save is
 * a complete valid rate form; Rate appends pairs to it that the tests expect to replace single
 * fields.
 */
using System.Text.RegularExpressions;
using Xunit;

public class PopupPagesTests
{
    static string Find(Site s, string pattern) => Regex.Match(s.Html, pattern).Groups[1].Value;

    /// <summary>
    /// Euro with id 2 to Yen with id 5 at 1.25 on 1/2/2026, where each _hidden field carries the id
    /// beside the typed name.
    /// </summary>
    internal static readonly string[] Save = { "btnSave", "Save", "txtFromCurrency", "Euro", "txtFromCurrency_hidden", "2", "txtToCurrency", "Yen", "txtToCurrency_hidden", "5", "txtFXRate", "1.25", "DtAddRateDate", "1/2/2026" };

    static string Rate(string id, params string[] values)
    {
        var s = new Site();
        s.Get("/management/FXCMRatePopup.aspx?id=" + id);
        s.Post("", "", Save.Concat(values).ToArray());
        return Find(s, "alert\\('([^']*)'");
    }

    [Fact]
    public void AddRateRefusesEachBadInput()
    {
        // Each call empties or spoils one field of an otherwise valid form. The last call passes
        // text that is not a plain id, which must be refused as an invalid currency.
        Assert.Equal("Please Select From Currency.", Rate("Add", "txtFromCurrency", ""));
        Assert.Equal("Please Select To Currency.", Rate("Add", "txtToCurrency", ""));
        Assert.Equal("Please Select Rate Date.", Rate("Add", "DtAddRateDate", ""));
        Assert.Equal("Please Insert FX Margin Rate.", Rate("Add", "txtFXRate", ""));
        Assert.Equal("From Currency and To Currency can not be same.", Rate("Add", "txtToCurrency_hidden", "2"));
        Assert.Equal("Please Select a valid Currency.", Rate("Add", "txtToCurrency_hidden", "5 or 1=1"));
    }

    [Fact]
    public void AddRateSavesOnceThenFindsTheCombination()
    {
        // 2/3/2026 is read month first, so the saved row is dated 2026-02-03, and the rate 1.25
        // comes back with four decimals.
        Assert.Equal("Successfully Saved", Rate("Add", "DtAddRateDate", "2/3/2026"));
        Assert.Equal("1.2500", Site.Sql("select FxMargin_Rate from Trans_FxMargin where FxMargin_DateFrom = '2026-02-03'"));
        // The same date with from and to swapped (5 to 2) still counts as the existing combination
        // and is refused.
        Assert.Equal("This Combination Already Exist. !", Rate("Add", "DtAddRateDate", "2/3/2026", "txtFromCurrency_hidden", "5", "txtToCurrency_hidden", "2"));
    }

    [Fact]
    public void OpenRateFillsTheFieldsAndEditKeepsItsDate()
    {
        // Currencies 1 and 3 must show as US Dollar and Pound Sterling, and the date field is
        // disabled, so an edit cannot change it.
        string id = Site.Sql("insert into Trans_FxMargin (FxMargin_DateFrom, FxMargin_CurFrom, FxMargin_CurTo, FxMargin_Rate) values ('2026-04-05', 1, 3, 2.5) returning FxMargin_ID");
        var s = new Site();
        s.Get("/management/FXCMRatePopup.aspx?id=" + id);
        Assert.Matches("US Dollar \\[USD\\].*Pound Sterling \\[GBP\\].*disabled='disabled' value=\"4/5/2026 12:00:00 AM\"", s.Html.Replace("\n", ""));
        // Posting only the rate updates the row to 2.75 and sets FxMargin_ModifyUser to 1.
        s.Post("", "", "btnSave", "Save", "txtFXRate", "2.75");
        Assert.Equal("2.7500|1", Site.Sql("select FxMargin_Rate, FxMargin_ModifyUser from Trans_FxMargin where FxMargin_ID = " + id));
        // A full form for this id with another date must be refused, since no rate exists for that
        // combination.
        Assert.Equal("This Combination does not Exist. !", Rate(id, "DtAddRateDate", "4/6/2026"));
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
        // The currency box calls GenericAjaxList for Currency. That list answers with one line per
        // match, the id, a tab and then the name, so "po" must give Pound Sterling alone.
        Assert.Contains("CallAjax(this,&#39;GenericAjaxList&#39;,event,&#39;Currency&#39;)", s.Html);
        s.Get("/management/GenericAjaxList.aspx?detail=Currency&text=po");
        Assert.Equal("3\tPound Sterling [GBP]\n", s.Html);
    }

    /// <summary>
    /// Each step is posted to cmb as callback C plus the step, with the month and bill order Name;
    /// the result is cpretValue from the last response.
    /// </summary>
    static string Bill(string month, params string[] steps)
    {
        var s = new Site();
        s.Get("/management/frmNsdlBill.aspx");
        foreach (string step in steps) s.Post("cmb", "C" + step, "cmbMonth", month, "ddlBillOrder", "Name");
        return Find(s, "cpretValue:'([^']*)'");
    }

    // Working days, prices, the lists, and three transactions of accounts Bm1 (Zed) and Bm2 (Amy) in month m
    static void Month(string m, bool prices = true, string isin = "I1")
    {
        string d = "'2026-" + m + "-02'", a = "('IN300001', 'B" + m;
        Site.Sql("insert into tbl_master_DpCalendar values ('NSDL', 'IN300001', " + d + ");" + (prices ? "insert into tbl_trans_DpPrice values ('NSDL', 'I1', " + d + ");" : "")
            + "insert into tbl_master_isin values ('I1') on conflict do nothing; insert into tbl_master_NsdlClient values " + a + "1', 'Zed'), " + a + "2', 'Amy');"
            + "insert into tbl_trans_NsdlTransaction (nt_dpId, nt_benAccount, nt_isin, nt_date) values " + a + "1', '" + isin + "', " + d + "), " + a + "1', 'I1', " + d + "), " + a + "2', 'I1', " + d + ")");
    }

    [Fact]
    public void BillOpensWithBillDateDueDateAndMonth()
    {
        var s = new Site();
        s.Get("/management/frmNsdlBill.aspx");
        // The due date 07-04-2027 is seven days after the bill date 31-03-2027, and Mar is the
        // selected month.
        Assert.Matches("txtbillDate' value=\"31-03-2027\".*txtDueDate' value=\"07-04-2027\"", s.Html.Replace("\n", ""));
        Assert.Contains("<option value=\"Mar\" selected='selected'>", s.Html);
    }

    [Fact]
    public void GenerateBillsTheMonthOnce()
    {
        Month("10");
        // Steps 0, 3 and 1 are sent in turn, and only the last message is checked. Bills are
        // ordered by name, so Amy's B102, with one transaction, gets 0001 and 25, and Zed's B101,
        // with two, gets 0002 and 50.
        Assert.Equal("Bill Successfully Generated.", Bill("Oct", "0", "3", "1"));
        Assert.Equal("NSDL/202610/0001|B102|25|2026-2027\nNSDL/202610/0002|B101|50|2026-2027",
            Site.Sql("select dpb_billNumber, dpb_benAccount, dpb_amount, dpb_financialYear from tbl_trans_DpBill where dpb_startDate = '2026-10-01' order by 1"));
        // Generating October again must be refused with the period already billed.
        Assert.Equal("Bill already generated for these dates:\\n01 Oct 2026 - 31 Oct 2026", Bill("Oct", "1"));
    }

    [Fact]
    public void GenerateChecksWorkingDaysPricesAndLists()
    {
        // Step 0 for an empty August answers 40; step 3 for July, with transactions but no prices,
        // answers 50.
        Assert.Equal("40", Bill("Aug", "0"));
        Month("07", false);
        Assert.Equal("50", Bill("Jul", "3"));
        Month("06", true, "I0");
        // June's Zed transaction uses I0, which is not in the ISIN list, so generation must stop;
        // May has no transactions at all.
        Assert.Equal("Please Update ISIN List.", Bill("Jun", "1"));
        Assert.Equal("There is No Transaction to be billed between 01 May 2026 and 31 May 2026.", Bill("May", "1"));
    }

    [Fact]
    public void DeleteTheMonthsBill()
    {
        Month("09");
        Assert.Equal("Bill Successfully Generated.", Bill("Sep", "1"));
        Assert.Equal("Bill Successfully Deleted.", Bill("Sep", "2"));
        Assert.Equal("2001 Sep 2026 - 30 Sep 2026", Bill("Sep", "2"));
    }

    static Site Rectify(string account, params string[] clients)
    {
        // Inserts one demat transaction for the account on DP IN300002, plus a contact named
        // "Client " plus the id, linked to that account, for each client. It then opens the
        // rectify page for that transaction with quantity 100.
        string id = Site.Sql("insert into Trans_DematTransactions (dt_dpId, dt_clientId) values ('IN300002', '" + account + "') returning dt_id");
        foreach (string c in clients)
            Site.Sql("insert into tbl_master_contact (cnt_internalId, cnt_firstName) values ('" + c + "', 'Client " + c + "'); insert into tbl_master_contactDPDetails (dpd_cntId, dpd_dpId, dpd_clientId) values ('" + c + "', 'IN300002', '" + account + "')");
        var s = new Site();
        s.Get("/management/frm_Demat_RectifyCustomer.aspx?Id=" + id + "&DP_Client=IN300002-" + account + "&SettNumType=N&ISIN=I&Qty=100");
        return s;
    }

    [Fact]
    public void ListsTheClientsOfTheAccountOrTheNoClientRow()
    {
        var s = Rectify("C1", "CA1", "CB1");
        Assert.Contains("Multiple Clients found for DPID=IN300002, ClientID=C1", s.Html);
        Assert.Contains("<td>Client CA1</td>", s.Html);
        // An account with no linked client must show the trNoClient row.
        Assert.Contains("trNoClient", Rectify("C2").Html);
    }

    [Fact]
    public void SplitGivesTheTransactionToTheChosenClients()
    {
        var s = Rectify("C3", "CA3", "CB3");
        // The client ids are read from the page's checkboxes; hid carries the two ids, a tilde,
        // then their quantities 70 and 30. The transaction must end up as two rows, one per
        // client.
        var ids = Regex.Matches(s.Html, "chkClient\" value='(\\d+)'").Select(m => m.Groups[1].Value).ToArray();
        s.Post("", "", "btnSaveMulti", "Save", "hid", ids[0] + "," + ids[1] + "~70,30");
        Assert.Contains("updateCustomer();", s.Html);
        Assert.Equal("CA3|70\nCB3|30", Site.Sql("select dt_customerId, dt_qty from Trans_DematTransactions where dt_clientId = 'C3' order by 1"));
    }

    [Fact]
    public void AssignOneClientOrShowTheError()
    {
        // CD4 exists as a contact but is linked to no account, and CZ9 exists nowhere.
        Site.Sql("insert into tbl_master_contact (cnt_internalId) values ('CD4')");
        var s = Rectify("C4");
        s.Post("", "", "btnSave", "Save", "txtClient_hidden", "CZ9");
        Assert.Contains("No client has the internal id CZ9", s.Html);
        s.Post("", "", "btnSave", "Save", "txtClient_hidden", "CD4");
        Assert.Contains("updateCustomer();", s.Html);
        // Assigning CD4 must set the transaction's customer and also link CD4 to account C4, which
        // started with no linked client.
        Assert.Equal("CD4|CD4", Site.Sql("select dt_customerId, dpd_cntId from Trans_DematTransactions, tbl_master_contactDPDetails where dpd_clientId = 'C4' and dt_clientId = 'C4'"));
    }
}
