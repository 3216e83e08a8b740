using System;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// The server side of CallAjax: one line "id TAB text" for each item of the list that the detail names
/// and that begins with the typed text.
/// </summary>
public partial class management_GenericAjaxList : System.Web.UI.Page
{
    DBEngine oDBEngine = new DBEngine(String.Empty);

    protected void Page_Load(object sender, EventArgs e)
    {
        Response.ContentType = "text/plain";
        SqlParameter text = new SqlParameter("@text", Request.QueryString["text"] + "%");
        DataTable dt;
        switch (Request.QueryString["detail"])
        {
            case "Currency":
                dt = oDBEngine.GetDataTable("Master_Currency", "Currency_id, isnull(rtrim(Currency_Name),'')+' ['+isnull(rtrim(Currency_AlphaCode),'')+']'", "lower(Currency_Name) like lower(@text) or lower(Currency_AlphaCode) like lower(@text) order by Currency_Name", text);
                break;
            case "Client":
                dt = oDBEngine.GetDataTable("tbl_master_contact", "cnt_internalId, cnt_firstName+' ['+cnt_internalId+']'", "lower(cnt_firstName) like lower(@text) order by cnt_firstName", text);
                break;
            default:
                return;
        }
        foreach (DataRow row in dt.Rows)
        {
            Response.Write(row[0] + "\t" + row[1] + "\n");
        }
    }
}
