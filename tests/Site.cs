// Drives the running site over HTTP as a browser does: signs in through the stand-in, gets a page and posts it back.
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public class Site
{
    readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri("http://127.0.0.1:8080") };
    string url = "";
    public string Html = "";

    public Site(string user = "1")
    {
        if (user != null) Get("/signin.axd?userid=" + user + "&LastFinYear=2026-2027&FinYearEnd=3/31/2027&userlastsegment=5");
    }

    public HttpResponseMessage Get(string path)
    {
        url = path;
        return Keep(http.GetAsync(path).Result);
    }

    HttpResponseMessage Keep(HttpResponseMessage r)
    {
        Html = r.Content.ReadAsStringAsync().Result;
        return r;
    }

    // The page's inputs and selected options, the event target and argument, then the given name/value pairs
    public HttpResponseMessage Post(string target, string arg, params string[] values)
    {
        var form = new Dictionary<string, string>();
        foreach (Match m in Regex.Matches(Html, "<input([^>]*)>"))
        {
            string a = m.Groups[1].Value, name = Attr(a, "name"), type = Attr(a, "type");
            if (name != null && type != "submit" && type != "checkbox") form[name] = WebUtility.HtmlDecode(Attr(a, "value") ?? "");
        }
        foreach (Match m in Regex.Matches(Html, "<select[^>]*name='([^']*)'[^>]*>(.*?)</select>", RegexOptions.Singleline))
        {
            Match o = Regex.Match(m.Groups[2].Value, "<option value=\"([^\"]*)\" selected");
            if (!o.Success) o = Regex.Match(m.Groups[2].Value, "<option value=\"([^\"]*)\"");
            form[m.Groups[1].Value] = WebUtility.HtmlDecode(o.Groups[1].Value);
        }
        form["__EVENTTARGET"] = target;
        form["__EVENTARGUMENT"] = arg;
        for (int i = 0; i < values.Length; i += 2) form[values[i]] = values[i + 1];
        return Keep(http.PostAsync(url, new FormUrlEncodedContent(form)).Result);
    }

    static string Attr(string a, string name)
    {
        Match m = Regex.Match(a, " " + name + "=['\"]([^'\"]*)['\"]");
        return m.Success ? m.Groups[1].Value : null;
    }

    public static string Sql(string sql)
    {
        var p = Process.Start(new ProcessStartInfo("psql") { ArgumentList = { "-h", "127.0.0.1", "-U", "postgres", "-d", "broking", "-qtAc", sql }, RedirectStandardOutput = true, Environment = { ["PGPASSWORD"] = "postgres" } });
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return output.Trim();
    }
}
