using System;
using System.Web;
using System.Web.UI;

/// <summary>
/// What the pages share: the PreInit work and the details of the lists that CallAjax shows.
/// </summary>
public class GenericMethod
{
    public enum WhichCall
    {
        FormsLoad
    }

    /// <summary>On FormsLoad, the page-access check of the current page. A CSRFData of "null" carries no token to check.</summary>
    public void PageInitializer(WhichCall call, string[] CSRFData)
    {
        Page page = HttpContext.Current.Handler as Page;
        if (call == WhichCall.FormsLoad && !page.IsPostBack)
        {
            new DBEngine(String.Empty).Call_CheckPageaccessebility(HttpContext.Current.Request.Url.ToString());
        }
    }

    /// <summary>The list of currencies, as GenericAjaxList names it.</summary>
    public string GetCurrencyDetail()
    {
        return "Currency";
    }
}
