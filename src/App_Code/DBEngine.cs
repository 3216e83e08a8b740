/*
 * Each query opens its own connection from the string given to the constructor, or from the
 * default setting when that string is null or empty, fills a DataTable and disposes the
 * connection. The table, fields and where overload assembles a select and passes its parameters
 * through; the value helpers and the page-access check all read from the tables it returns.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web;

/// <summary>
/// The pages' way to the database (appSettings DBConnectionDefault) and the page-access check.
/// </summary>
public class DBEngine
{
    private string strConnection;

    public DBEngine(string connection)
    {
        strConnection = String.IsNullOrEmpty(connection) ? ConfigurationManager.AppSettings["DBConnectionDefault"] : connection;
    }

    #region Select
    public DataTable GetDataTable(string query, params SqlParameter[] parameters)
    {
        using (SqlConnection con = new SqlConnection(strConnection))
        {
            SqlCommand cmd = new SqlCommand(query, con);
            cmd.Parameters.AddRange(parameters);
            DataTable dt = new DataTable();
            // Fill opens the closed connection itself and closes it again, so no Open call is
            // needed here.
            new SqlDataAdapter(cmd).Fill(dt);
            return dt;
        }
    }

    public DataTable GetDataTable(string table, string fields, string where, params SqlParameter[] parameters)
    {
        // Only the parameters travel apart from the SQL text; table, fields and where are joined
        // into it as given, and an empty where adds no clause.
        return GetDataTable("select " + fields + " from " + table + (String.IsNullOrEmpty(where) ? "" : " where " + where), parameters);
    }

    /// <summary>The rows' first count fields as text; when no row matches, [0, 0] is "n".</summary>
    public string[,] GetFieldValue(string table, string fields, string where, int count)
    {
        DataTable dt = GetDataTable(table, fields, where);
        // At least one row is allocated so that [0, 0] exists: with no match and count 3 the
        // result is one row {"n", "", ""}, while matched rows overwrite that first row.
        string[,] values = new string[Math.Max(dt.Rows.Count, 1), count];
        for (int i = 0; i < count; i++)
        {
            values[0, i] = i == 0 ? "n" : "";
        }
        for (int r = 0; r < dt.Rows.Count; r++)
        {
            for (int i = 0; i < count; i++)
            {
                values[r, i] = dt.Rows[r][i].ToString();
            }
        }
        return values;
    }

    public int getCount(string table, string where)
    {
        return Convert.ToInt32(GetDataTable(table, "count(*)", where).Rows[0][0]);
    }

    public DateTime GetDate()
    {
        return Convert.ToDateTime(GetDataTable("select getdate()").Rows[0][0]);
    }
    #endregion

    #region Page Access
    /// <summary>Session["PageAccess"]: the user's access to the page; without any the page is refused. Signed out, nothing is granted and the page's SignOff() runs.</summary>
    public void Call_CheckPageaccessebility(string url)
    {
        HttpContext context = HttpContext.Current;
        object user = context.Session["userid"];
        if (user == null)
        {
            context.Session["PageAccess"] = "";
            return;
        }
        // Only the file name of the path is compared, case-insensitively:
        // "/management/exchange.aspx" gives "exchange.aspx".
        string page = Path.GetFileName(new Uri(url).AbsolutePath);
        DataTable dt = GetDataTable("tbl_trans_PageAccess", "pa_access", "pa_userId=@user and lower(pa_page)=lower(@page)",
            new SqlParameter("@user", user.ToString()), new SqlParameter("@page", page));
        if (dt.Rows.Count == 0)
        {
            context.Response.Write("You have no access to " + HttpUtility.HtmlEncode(page) + ".");
            // Response.End ends the request by aborting the thread, which keeps the next statement
            // from reading Rows[0] of an empty table.
            context.Response.End();
        }
        context.Session["PageAccess"] = dt.Rows[0][0].ToString();
    }
    #endregion
}
