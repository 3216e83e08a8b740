// Investments, exchanges, page access and sign-off, through the pages as a user runs them.
using System.Text.RegularExpressions;
using Xunit;

public class GridPagesTests
{
    const string Ef = "ExchangeGrid$ef$pageControl$", Kids = Ef + "ASPxPageControl2$";

    static Site Exchange(string name)
    {
        string id = Site.Sql("insert into tbl_master_Exchange (exh_name, exh_shortName) values ('" + name + "', 'X') returning exh_cntId");
        var s = new Site();
        s.Get("/management/exchange.aspx");
        s.Post("ExchangeGrid", "Edit|" + id);
        return s;
    }

    [Fact]
    public void SignedOutPageAnswersWithSignOff()
    {
        var s = new Site(null);
        s.Get("/management/exchange.aspx");
        Assert.Contains("<script>SignOff();</script>", s.Html);
    }

    [Fact]
    public void PageAccessRefusesThePageAndDrivesDeleteAndUpdate()
    {
        string id = Site.Sql("insert into tbl_trans_PageAccess values ('7', 'investment.aspx', 'View'); insert into tbl_master_investment (invt_name) values ('Locked Fund') returning invt_id");
        var v = new Site("7");
        v.Get("/management/investment.aspx");
        Assert.DoesNotContain("Delete|", v.Html);
        v.Post("InvestmentGrid", "Delete|" + id);
        Assert.Contains("Locked Fund", v.Html);
        v.Post("InvestmentGrid", "Edit|" + id);
        Assert.DoesNotContain("Update|", v.Html);
        var none = new Site("8");
        none.Get("/management/investment.aspx");
        Assert.Contains("You have no access", none.Html);
    }

    [Fact]
    public void InvestmentFilterRowAndAll()
    {
        Site.Sql("insert into tbl_master_investment (invt_name) values ('Gamma Fund'), ('Delta Fund')");
        var s = new Site();
        s.Get("/management/investment.aspx");
        s.Post("", "", "btnShowFilter", "Filter");
        s.Post("InvestmentGrid", "Filter|", "InvestmentGrid$F0", "gamma");
        Assert.Contains("Gamma Fund", s.Html);
        Assert.DoesNotContain("Delta Fund", s.Html);
        s.Post("InvestmentGrid", "CAll");
        Assert.Contains("Delta Fund", s.Html);
    }

    [Fact]
    public void InvestmentExport()
    {
        Site.Sql("insert into tbl_master_investment (invt_name) values ('Export Fund')");
        var s = new Site();
        s.Get("/management/investment.aspx");
        var r = s.Post("cmbExport", "S", "cmbExport", "4");
        Assert.Equal("text/csv", r.Content.Headers.ContentType.MediaType);
        Assert.Contains("\"Export Fund\",\"\"", s.Html);
    }

    [Fact]
    public void InvestmentAddEditDeleteWithNoneFirst()
    {
        var s = new Site();
        s.Get("/management/investment.aspx");
        s.Post("InvestmentGrid", "New|");
        Assert.Matches("principalAssetClass'[^>]*><option value=\"\"[^>]*>None</option>", s.Html);
        s.Post("InvestmentGrid", "Update|", "InvestmentGrid$ef$invt_name", "Omega Fund", "InvestmentGrid$ef$invt_principalAssetClass", "");
        string id = Site.Sql("select invt_id from tbl_master_investment where invt_name = 'Omega Fund' and invt_principalAssetClass is null");
        s.Post("InvestmentGrid", "Edit|" + id);
        s.Post("InvestmentGrid", "Update|", "InvestmentGrid$ef$invt_principalAssetClass", "2");
        Assert.Equal("Debt", Site.Sql("select ac_name from tbl_master_investment join tbl_master_assetClass on ac_id = invt_principalAssetClass where invt_id = " + id));
        s.Post("InvestmentGrid", "Delete|" + id);
        Assert.Equal("", Site.Sql("select invt_id from tbl_master_investment where invt_id = " + id));
    }

    [Fact]
    public void ExchangeFilterByCallbackAndAll()
    {
        Site.Sql("insert into tbl_master_Exchange (exh_name) values ('Calcutta Exchange'), ('Delhi Exchange')");
        var s = new Site();
        s.Get("/management/exchange.aspx");
        s.Post("ExchangeGrid", "Cs");
        s.Post("ExchangeGrid", "Filter|", "ExchangeGrid$F0", "calcutta");
        Assert.DoesNotContain("Delhi Exchange", s.Html);
        s.Post("ExchangeGrid", "CAll");
        Assert.Contains("Delhi Exchange", s.Html);
    }

    [Fact]
    public void ExchangeExportsEachFormat()
    {
        Site.Sql("insert into tbl_master_Exchange (exh_name) values ('Madras Exchange')");
        var s = new Site();
        foreach (var (v, type, start) in new[] { ("1", "application/pdf", "%PDF-1.4"), ("2", "application/vnd.ms-excel", "<?xml"), ("3", "application/rtf", "{\\rtf1"), ("4", "text/csv", "\"Name\"") })
        {
            s.Get("/management/exchange.aspx");
            var r = s.Post("cmbExport", "S", "cmbExport", v);
            Assert.Equal(type, r.Content.Headers.ContentType.MediaType);
            Assert.StartsWith(start, s.Html);
            Assert.Contains("Madras Exchange", s.Html);
        }
    }

    [Fact]
    public void ExchangeAddEditDelete()
    {
        var s = new Site();
        s.Get("/management/exchange.aspx");
        s.Post("ExchangeGrid", "New|");
        s.Post("ExchangeGrid", "Update|", Ef + "exh_name", "Pune Exchange", Ef + "exh_regulator", "SEBI");
        string id = Site.Sql("select exh_cntId from tbl_master_Exchange where exh_name = 'Pune Exchange' and exh_regulator = 'SEBI'");
        s.Post("ExchangeGrid", "Edit|" + id);
        s.Post("ExchangeGrid", "Update|", Ef + "exh_shortName", "PSE");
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
        s.Post(A + "State", "C2", A + "Country", "2");
        Assert.Matches("_State'[^>]*><option value=\"3\"[^>]*>New York</option></select>", s.Html);
        s.Post(A + "City", "C3", A + "State", "3");
        s.Post(Kids + "AddressGrid", "Update|", A + "add_address1", "1 Wall Street", A + "City", "4");
        Assert.Equal("2|3|4|Exchanges", Site.Sql("select add_country, add_state, add_city, add_entity from tbl_master_address join tbl_master_Exchange on exh_cntId = add_cntId where exh_name = 'Address Exchange'"));
    }

    [Fact]
    public void MobileNumberMustHaveTenDigits()
    {
        const string P = Kids + "PhoneGrid$ef$";
        var s = Exchange("Phone Exchange");
        s.Post(Kids + "PhoneGrid", "New|");
        s.Post(Kids + "PhoneGrid", "Update|", P + "phf_type", "Mobile", P + "phf_phoneNumber", "98765");
        Assert.Contains("Enter Valid Mobile Number", s.Html);
        s.Post(Kids + "PhoneGrid", "Update|", P + "phf_type", "Mobile", P + "phf_phoneNumber", "9876543210");
        Assert.Contains("<td>9876543210</td>", s.Html);
    }

    [Fact]
    public void EmailMustNotExistAlready()
    {
        const string E = Kids + "EmailGrid$ef$pageControl$";
        Site.Sql("insert into tbl_master_email (eml_email, eml_ccEmail) values ('taken@x.in', 'cc@x.in')");
        var s = Exchange("Email Exchange");
        s.Post(Kids + "EmailGrid", "New|");
        s.Post(Kids + "EmailGrid", "Update|", E + "eml_email", "taken@x.in");
        Assert.Contains("Email Id Already Exists", s.Html);
        s.Post(Kids + "EmailGrid", "Update|", E + "eml_email", "desk@x.in", E + "eml_ccEmail", "desk2@x.in");
        string id = Site.Sql("select eml_id from tbl_master_email where eml_email = 'desk@x.in'");
        s.Post(Kids + "EmailGrid", "Edit|" + id);
        s.Post(Kids + "EmailGrid", "Update|", E + "eml_type", "Official");
        Assert.Equal("Official", Site.Sql("select eml_type from tbl_master_email where eml_id = " + id));
    }
}
