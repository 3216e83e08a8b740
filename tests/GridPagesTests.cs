/*
 * xUnit tests that drive the management grid pages through Site. Each test seeds rows with
 * Site.Sql, loads a page with Get, then posts a grid target and a command such as New|, Edit|id,
 * Update|, Delete|id, Filter| or CAll, followed by field name and value pairs, and checks the
 * returned Html or the table rows. Open loads a page and posts one command. Exchange builds on
 * Open to insert an exchange and open its edit form, so that the address, phone and email grids
 * nested under Kids can be reached.
 */
using Xunit;

public class GridPagesTests
{
    /// <summary>
    /// Prefix of the grids nested in the exchange edit form's page control; A, P and E below append
    /// each nested grid's edit-form prefix.
    /// </summary>
    const string Kids = "ExchangeGrid$ef$pageControl$ASPxPageControl2$";

    static Site Open(string page, string grid, string cmd)
    {
        var s = new Site();
        s.Get("/management/" + page);
        s.Post(grid, cmd);
        return s;
    }

    /// <summary>
    /// The id comes from the insert's returning clause and is sent straight into Edit|, so the
    /// exchange's edit form is open when the helper returns.
    /// </summary>
    static Site Exchange(string name) => Open("exchange.aspx", "ExchangeGrid", "Edit|" + Site.Sql("insert into tbl_master_Exchange (exh_name) values ('" + name + "') returning exh_cntId"));

    [Fact]
    public void SignedOutPageAnswersWithSignOff()
    {
        // The Site built with null must get the SignOff script both on a grid page and when saving
        // the rate popup with a fully filled form.
        var s = new Site(null);
        s.Get("/management/exchange.aspx");
        Assert.Contains("<script>SignOff();</script>", s.Html);
        s.Get("/management/FXCMRatePopup.aspx?id=Add");
        s.Post("", "", PopupPagesTests.Save);
        Assert.Contains("<script>SignOff();</script>", s.Html);
    }

    [Fact]
    public void PageAccessRefusesThePageAndDrivesDeleteAndUpdate()
    {
        // Both statements run in one call, and the returned value is the investment id. The access
        // row grants View on investment.aspx to the id 7 used by the next Site.
        string id = Site.Sql("insert into tbl_trans_PageAccess values ('7', 'investment.aspx', 'View'); insert into tbl_master_investment (invt_name) values ('Locked Fund') returning invt_id");
        var v = new Site("7");
        v.Get("/management/investment.aspx");
        // With View only, the grid offers no Delete| and the edit form shows the row but no
        // Update|; id 8, which has no access row, is refused the whole page.
        Assert.DoesNotContain("Delete|", v.Html);
        v.Post("InvestmentGrid", "Edit|" + id);
        Assert.Contains("Locked Fund", v.Html);
        Assert.DoesNotContain("Update|", v.Html);
        var none = new Site("8");
        none.Get("/management/investment.aspx");
        Assert.Contains("You have no access", none.Html);
    }

    [Theory]
    [InlineData("investment.aspx", "InvestmentGrid", "tbl_master_investment (invt_name)")]
    [InlineData("exchange.aspx", "ExchangeGrid", "tbl_master_Exchange (exh_name)")]
    public void FilterRowAndAll(string page, string grid, string table)
    {
        Site.Sql("insert into " + table + " values ('Gamma " + grid + "'), ('Delta " + grid + "')");
        // The exchange grid shows its filter row through its Cs command, the investment page
        // through btnShowFilter. Filtering column F0 with lower-case gamma must hide the Delta
        // row, and CAll must bring it back.
        var s = Open(page, grid, grid == "ExchangeGrid" ? "Cs" : "");
        if (grid != "ExchangeGrid") s.Post("", "", "btnShowFilter", "Filter");
        s.Post(grid, "Filter|", grid + "$F0", "gamma");
        Assert.DoesNotContain("Delta", s.Html);
        s.Post(grid, "CAll");
        Assert.Contains("Delta", s.Html);
    }

    [Theory]
    [InlineData("investment.aspx", "4", "text/csv", "\"Name\"")]
    [InlineData("exchange.aspx", "1", "application/pdf", "%PDF-1.4")]
    [InlineData("exchange.aspx", "2", "application/vnd.ms-excel", "<?xml")]
    [InlineData("exchange.aspx", "3", "application/rtf", "{\\rtf1")]
    public void Export(string page, string format, string type, string start)
    {
        // One row goes into each table so that either page has data to export. Formats 4, 1, 2 and
        // 3 must give CSV, PDF, Excel XML and RTF, checked by media type and by the start of the
        // body.
        Site.Sql("insert into tbl_master_investment (invt_name) values ('Export row'); insert into tbl_master_Exchange (exh_name) values ('Export row')");
        var s = new Site();
        s.Get("/management/" + page);
        Assert.Equal(type, s.Post("cmbExport", "S", "cmbExport", format).Content.Headers.ContentType.MediaType);
        Assert.StartsWith(start, s.Html);
        Assert.Contains("Export row", s.Html);
    }

    [Fact]
    public void InvestmentAddEditDeleteWithNoneFirst()
    {
        var s = Open("investment.aspx", "InvestmentGrid", "New|");
        // The principal asset class list must open with an empty-valued None option; saving with
        // it selected must store null, which the next query requires.
        Assert.Matches("principalAssetClass'[^>]*><option value=\"\"[^>]*>None<", s.Html);
        s.Post("InvestmentGrid", "Update|", "InvestmentGrid$ef$invt_name", "Omega Fund");
        string id = Site.Sql("select invt_id from tbl_master_investment where invt_name = 'Omega Fund' and invt_principalAssetClass is null");
        s.Post("InvestmentGrid", "Edit|" + id);
        s.Post("InvestmentGrid", "Update|", "InvestmentGrid$ef$invt_principalAssetClass", "2");
        // The grid row shows the name, then the class id 2 chosen in the edit.
        Assert.Contains("<td>Omega Fund</td><td>2</td>", s.Html);
        s.Post("InvestmentGrid", "Delete|" + id);
        Assert.DoesNotContain("Omega Fund", s.Html);
    }

    [Fact]
    public void ExchangeAddEditDelete()
    {
        var s = Open("exchange.aspx", "ExchangeGrid", "New|");
        // Exchange edit fields sit under pageControl, unlike the flat investment edit form.
        s.Post("ExchangeGrid", "Update|", "ExchangeGrid$ef$pageControl$exh_name", "Pune Exchange", "ExchangeGrid$ef$pageControl$exh_regulator", "SEBI");
        string id = Site.Sql("select exh_cntId from tbl_master_Exchange where exh_name = 'Pune Exchange' and exh_regulator = 'SEBI'");
        s.Post("ExchangeGrid", "Edit|" + id);
        s.Post("ExchangeGrid", "Update|", "ExchangeGrid$ef$pageControl$exh_shortName", "PSE");
        Assert.Contains("<td>PSE</td>", s.Html);
        s.Post("ExchangeGrid", "Delete|" + id);
        Assert.DoesNotContain("Pune Exchange", s.Html);
    }

    [Fact]
    public void AddressWithCountryStateAndCityLists()
    {
        const string A = Kids + "AddressGrid$ef$";
        var s = Exchange("Address Exchange");
        s.Post(Kids + "AddressGrid", "New|");
        // The first address is saved with country and state empty; the final query expects it as
        // the row with no country or state and city 1.
        s.Post(Kids + "AddressGrid", "Update|", A + "Country", "", A + "State", "");
        s.Post(Kids + "AddressGrid", "New|");
        // Posting C2 to State with Country 2 must refill the state list with New York (value 3)
        // alone; C3 to City with State 3 refills the cities in the same way.
        s.Post(A + "State", "C2", A + "Country", "2");
        Assert.Matches("_State'[^>]*><option value=\"3\"[^>]*>New York</option></select>", s.Html);
        s.Post(A + "City", "C3", A + "State", "3");
        s.Post(Kids + "AddressGrid", "Update|", A + "City", "4");
        // Rows are sorted by country; the expected text joins rows with newlines and columns with
        // |, and both addresses carry the entity Exchanges.
        Assert.Equal("2|3|4|Exchanges\n||1|Exchanges", Site.Sql("select add_country, add_state, add_city, add_entity from tbl_master_address join tbl_master_Exchange on exh_cntId = add_cntId where exh_name = 'Address Exchange' order by 1"));
    }

    [Fact]
    public void MobileNumberMustHaveTenDigits()
    {
        const string P = Kids + "PhoneGrid$ef$";
        var s = Exchange("Phone Exchange");
        s.Post(Kids + "PhoneGrid", "New|");
        // Five digits must be refused with the message; the ten-digit number is then saved and
        // shown in the grid.
        s.Post(Kids + "PhoneGrid", "Update|", P + "phf_type", "Mobile", P + "phf_phoneNumber", "98765");
        Assert.Contains("Enter Valid Mobile Number", s.Html);
        s.Post(Kids + "PhoneGrid", "Update|", P + "phf_type", "Mobile", P + "phf_phoneNumber", "9876543210");
        Assert.Contains("<td>9876543210</td>", s.Html);
    }

    [Fact]
    public void EmailMustNotExistAlready()
    {
        const string E = Kids + "EmailGrid$ef$pageControl$";
        Site.Sql("insert into tbl_master_email (eml_email) values ('taken@x.in')");
        var s = Exchange("Email Exchange");
        s.Post(Kids + "EmailGrid", "New|");
        s.Post(Kids + "EmailGrid", "Update|", E + "eml_email", "taken@x.in");
        Assert.Contains("Email Id Already Exists", s.Html);
        s.Post(Kids + "EmailGrid", "Update|", E + "eml_email", "desk@x.in");
        s.Post(Kids + "EmailGrid", "Edit|" + Site.Sql("select eml_id from tbl_master_email where eml_email = 'desk@x.in'"));
        s.Post(Kids + "EmailGrid", "Update|", E + "eml_type", "Official");
        Assert.Contains("<td>Official</td><td>desk@x.in</td>", s.Html);
    }
}
