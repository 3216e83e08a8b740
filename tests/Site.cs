// Drives the running site over HTTP as a browser does: signs in through the stand-in, gets a page and posts it back.
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public class Site
{
    /// <summary>
    /// The cookie container keeps the session cookie from sign-in, so every later request from this
    /// instance runs as that user.
    /// </summary>
    readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri("http://127.0.0.1:8080") };
    /// <summary>
    /// Post sends the form back to the last path fetched, so call Get before Post.
    /// </summary>
    string url = "";
    public string Html = "";

    public Site(string user = "1")
    {
        // Passing null skips sign-in and leaves the client anonymous.
        if (user != null) Get("/signin.axd?userid=" + user + "&LastFinYear=2026-2027&FinYearEnd=3/31/2027&userlastsegment=5");
    }

    /// <summary>
    /// Blocks until the response arrives, then records the path and keeps the body in Html.
    /// </summary>
    public HttpResponseMessage Get(string path) => Keep(http.GetAsync(url = path).Result);

    HttpResponseMessage Keep(HttpResponseMessage r)
    {
        Html = r.Content.ReadAsStringAsync().Result;
        return r;
    }

    // The page's inputs and selected options, the event target and argument, then the given name/value pairs
    public HttpResponseMessage Post(string target, string arg, params string[] values)
    {
        var form = new Dictionary<string, string> { ["__EVENTTARGET"] = target, ["__EVENTARGUMENT"] = arg };
        // Submit and checkbox inputs are left out; TryAdd keeps the first of any duplicate names
        // and never replaces the event target or argument.
        foreach (Match m in Regex.Matches(Html, "<input[^>]* name=['\"]([^'\"]*)['\"][^>]*>"))
            if (!Regex.IsMatch(m.Value, "type=\"(submit|checkbox)\"")) form.TryAdd(m.Groups[1].Value, WebUtility.HtmlDecode(Regex.Match(m.Value, " value=['\"]([^'\"]*)").Groups[1].Value));
        foreach (Match m in Regex.Matches(Html, "<select[^>]*name='([^']*)'[^>]*>(<option value=\"([^\"]*)\")?(.*?</select>)", RegexOptions.Singleline))
            form[m.Groups[1].Value] = Regex.Match(m.Groups[4].Value, "\"([^\"]*)\" selected") is { Success: true } s ? s.Groups[1].Value : m.Groups[3].Value;
        // Values come in name, value pairs that override the page's own values.
        for (int i = 0; i < values.Length; i += 2) form[values[i]] = values[i + 1];
        return Keep(http.PostAsync(url, new FormUrlEncodedContent(form)).Result);
    }

    public static string Sql(string sql)
    {
        // The quiet, tuples-only, unaligned flags make psql print bare values, so a one-row,
        // one-column query yields just that value once trimmed.
        var p = Process.Start(new ProcessStartInfo("psql") { ArgumentList = { "-h", "127.0.0.1", "-U", "postgres", "-d", "broking", "-qtAc", sql }, RedirectStandardOutput = true, Environment = { ["PGPASSWORD"] = "postgres" } });
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return output.Trim();
    }
}
