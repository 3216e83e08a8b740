// Stand-in for the larger program's sign-in: sets the session values that the pages read
// (userid, LastFinYear, FinYearEnd, userlastsegment) from the request, then goes to ReturnUrl.
// No password: it is not a sign-in service.
using System.Web;
using System.Web.SessionState;

public class SignIn : IHttpHandler, IRequiresSessionState
{
    static readonly string[] Fields = { "userid", "LastFinYear", "FinYearEnd", "userlastsegment" };

    public bool IsReusable { get { return true; } }

    public void ProcessRequest(HttpContext context)
    {
        HttpRequest q = context.Request;
        if (q["userid"] == null)
        {
            context.Response.Write("Sign in with /signin.axd?userid=&amp;LastFinYear=&amp;FinYearEnd=&amp;userlastsegment=&amp;ReturnUrl=");
            return;
        }
        foreach (string f in Fields) context.Session[f] = q[f];
        string back = q["ReturnUrl"];
        if (back != null && back.StartsWith("/")) context.Response.Redirect(back);
        else context.Response.Write("Signed in as " + HttpUtility.HtmlEncode(q["userid"]));
    }
}
