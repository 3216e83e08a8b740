/*
 * Shows and saves one FX margin rate record, a rate for a from/to currency pair starting on a
 * given date, inside a popup window. Page_Load reads the record key from the id query value: the
 * value Add means a new record, and anything else loads the existing Trans_FxMargin row into the
 * controls once, through filldata. btnSave_Click checks the inputs, counts matching rows for the
 * pair and date, then passes three index-aligned 16-entry arrays to one stored procedure whose
 * Action entry is Insert or Edit. Results reach the browser only as registered startup scripts
 * that alert, refresh the opener grid or close the window.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;



public partial class management_FXCMRatePopup : System.Web.UI.Page
{
    /// <summary>
    /// Built from the DBConnectionDefault app setting; it serves the row load, the currency
    /// lookups, the existence counts and the server date.
    /// </summary>
    DBEngine oDBEngine = new DBEngine(ConfigurationSettings.AppSettings["DBConnectionDefault"]);
    GenericMethod Gm = new GenericMethod();
    /// <summary>
    /// Set on every Page_Load from the id query value and read later by filldata and btnSave_Click;
    /// Add selects the insert path.
    /// </summary>
    string id;

    private static string JsStringEncode(string value)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (char c in value)
        {
            if (char.IsLetterOrDigit(c) || c == ' ' || c == '_' || c == '-' || c == '.')
                sb.Append(c);
            else
                sb.AppendFormat("\\u{0:x4}", (int)c);
        }
        return sb.ToString();
    }

    private void filldata()
    {
        // Single quotes in the key are doubled before it is placed in the quoted filter. Later
        // lines read Rows[0], so a key that matches no row makes them throw.
        System.Data.DataTable tabledata = oDBEngine.GetDataTable("select * from Trans_FxMargin where FxMargin_ID='" + id.Replace("'", "''") + "'");

        // Each lookup returns one row of two columns: [0,0] is the display text built as name plus
        // the alpha code in brackets, such as Euro [EUR], and [0,1] is the currency id, which goes
        // to the hidden box that the save reads.
        string[,] FromCurrencyData = oDBEngine.GetFieldValue("Master_Currency", "isnull(rtrim(Currency_Name),'')+' ['+isnull(rtrim(Currency_AlphaCode),'')+']',Currency_id", "Currency_id='" + tabledata.Rows[0]["FxMargin_CurFrom"].ToString() + "'", 2);
        txtFromCurrency.Text = FromCurrencyData[0, 0].Trim();
        txtFromCurrency_hidden.Text = FromCurrencyData[0, 1].Trim();

        string[,] ToCurrencyData = oDBEngine.GetFieldValue("Master_Currency", "isnull(rtrim(Currency_Name),'')+' ['+isnull(rtrim(Currency_AlphaCode),'')+']',Currency_id", "Currency_id='" + tabledata.Rows[0]["FxMargin_CurTo"].ToString() + "'", 2);
        txtToCurrency.Text = ToCurrencyData[0, 0].Trim();
        txtToCurrency_hidden.Text = ToCurrencyData[0, 1].Trim();

        DtAddRateDate.Value = Convert.ToDateTime(tabledata.Rows[0]["FxMargin_DateFrom"]);
        // The date is locked in edit mode because the edit save only goes ahead when a row with
        // the same date and currencies already exists.
        DtAddRateDate.ClientEnabled = false;
        txtFXRate.Text = tabledata.Rows[0]["FxMargin_Rate"].ToString();

    }

    protected void Page_PreInit(object sender, EventArgs e)
    {
        string[] CSRFData = new string[] { "null" };
        // Runs before the page builds its controls, passing the FormsLoad mode and a one-element
        // array holding the text null.
        Gm.PageInitializer(GenericMethod.WhichCall.FormsLoad, CSRFData);
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing session only emits a SignOff script; the rest of Page_Load still runs.
        if (System.Web.HttpContext.Current.Session["userid"] == null)
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "SighOff", "<script>SignOff();</script>");
        }

        // A request with no id query value throws here, since ToString is called on the lookup
        // result.
        id = Request.QueryString["id"].ToString();

        // Loading only on the first request keeps postbacks from overwriting what the user typed
        // before pressing Save.
        if (!IsPostBack && id != "Add")
        {
            filldata();

        }

        // The handlers are added again on every request, so they are present after postbacks too.
        txtFromCurrency.Attributes.Add("onkeyup", "CallAjax(this,'GenericAjaxList',event,'" + Gm.GetCurrencyDetail() + "')");
        txtToCurrency.Attributes.Add("onkeyup", "CallAjax(this,'GenericAjaxList',event,'" + Gm.GetCurrencyDetail() + "')");
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        if (Session["userid"] == null)
            return;

        string From_Currency = "";
        string To_Currency = "";

        // When the hidden value holds a tilde, only the text before the first one is kept as the
        // id, so 5~x gives 5.
        if (txtFromCurrency_hidden.Text.Contains("~"))
            From_Currency = txtFromCurrency_hidden.Text.Split('~')[0];
        else
            From_Currency = txtFromCurrency_hidden.Text;

        if (txtToCurrency_hidden.Text.Contains("~"))
            To_Currency = txtToCurrency_hidden.Text.Split('~')[0];
        else
            To_Currency = txtToCurrency_hidden.Text;

        // Checks run in this order, and the first one that fails shows its alert, moves focus to
        // that field and ends the save.
        if (txtFromCurrency.Text.Length == 0)
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "fxratealert", "alert('Please Select From Currency.');", true);
            txtFromCurrency.Focus();
            return;
        }

        if (txtToCurrency.Text.Length == 0)
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "fxratealert", "alert('Please Select To Currency.');", true);
            txtToCurrency.Focus();
            return;
        }

        // Empty date text, or text equal to that fixed date string, counts as no date chosen.
        if (DtAddRateDate.Text.Length == 0 || DtAddRateDate.Value == "" || DtAddRateDate.Text == "1/1/1900 12:00:00 AM")
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "fxratealert", "alert('Please Select Rate Date.');", true);
            DtAddRateDate.Focus();
            return;
        }

        if (txtFXRate.Text.Length == 0)
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "fxratealert", "alert('Please Insert FX Margin Rate.');", true);
            txtFXRate.Focus();
            return;
        }


        // The ids are compared as text, so this runs before either is known to be numeric.
        if (From_Currency == To_Currency)
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "fxratealert", "alert('From Currency and To Currency can not be same.');", true);
            txtFromCurrency.Focus();
            return;
        }

        long parsedCurrency;
        // Both ids must parse as whole numbers because the count filters below place them in the
        // SQL without quotes; the parsed value itself is not used.
        if (!long.TryParse(From_Currency, out parsedCurrency) || !long.TryParse(To_Currency, out parsedCurrency))
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "fxratealert", "alert('Please Select a valid Currency.');", true);
            txtFromCurrency.Focus();
            return;
        }

        if (id == "Add")
        {
            // The refresh-and-close script is registered before the duplicate check, so it is
            // emitted whether or not the save goes ahead.
            string viewtype = JsStringEncode(id);
            string clientstartupscript = "<script language='javascript'>window.opener.PopulateGrid('" + viewtype + "');window.close();</script>";
            ClientScript.RegisterStartupScript(this.GetType(), "JScript", clientstartupscript);

            string AlertMsg;

            // A pair stored in either direction on the same date counts as a duplicate; with ids 3
            // and 7, an existing 7 to 3 row blocks a new 3 to 7. The date is written with the
            // current culture's default format.
            int Count = oDBEngine.getCount("Trans_FxMargin", "FxMargin_DateFrom='" + Convert.ToDateTime(DtAddRateDate.Value).ToString() + "' and (FxMargin_CurFrom=" + From_Currency + " OR FxMargin_CurFrom=" + To_Currency + ") and (FxMargin_CurTo=" + To_Currency + " OR FxMargin_CurTo=" + From_Currency + ")");
            if (Count > 0)
            {
                AlertMsg = "alert('This Combination Already Exist. !'); parent.editwin.close();";
                System.Web.UI.ScriptManager.RegisterStartupScript(this, typeof(System.Web.UI.Page), this.UniqueID, AlertMsg, true);
                return;
            }

            // Entry i of the three arrays gives parameter name, type code and value. All sixteen
            // are filled, and for Insert only entries 1 to 6 carry the form values.
            string[] strQuerystr = new string[16];
            string[] strQuerystrlen = new string[16];
            string[] strQuerytypeval = new string[16];

            // Action For Insert
            strQuerystr[0] = "Action";
            strQuerystrlen[0] = "V";
            strQuerytypeval[0] = "Insert";

            strQuerystr[1] = "Insert_RateDate";
            strQuerystr[2] = "Insert_FromCurrency";
            strQuerystr[3] = "Insert_ToCurrency";
            strQuerystr[4] = "Insert_CreateUser";
            strQuerystr[5] = "Insert_CreateDateTime";
            strQuerystr[6] = "Insert_Rate";
            strQuerystrlen[1] = "D";
            strQuerystrlen[2] = "I";
            strQuerystrlen[3] = "I";
            strQuerystrlen[4] = "I";
            strQuerystrlen[5] = "D";
            strQuerystrlen[6] = "DE";
            strQuerytypeval[1] = Convert.ToDateTime(DtAddRateDate.Value).ToString();
            strQuerytypeval[2] = From_Currency;
            strQuerytypeval[3] = To_Currency;
            // The creating user comes from the session, which the check at the top of this method
            // ensures is set.
            strQuerytypeval[4] = System.Web.HttpContext.Current.Session["userid"].ToString();
            strQuerytypeval[5] = oDBEngine.GetDate().ToString();
            strQuerytypeval[6] = txtFXRate.Text;

            strQuerystr[7] = "Update_RateDate";
            strQuerystr[8] = "Update_FromCurrency";
            strQuerystr[9] = "Update_ToCurrency";
            strQuerystr[10] = "Update_ModifyUser";
            strQuerystr[11] = "Update_ModifyDateTime";
            strQuerystr[12] = "Update_Rate";
            strQuerystrlen[7] = "D";
            strQuerystrlen[8] = "I";
            strQuerystrlen[9] = "I";
            strQuerystrlen[10] = "I";
            strQuerystrlen[11] = "D";
            strQuerystrlen[12] = "DE";
            // The Update and Delete entries get fixed values on the insert path.
            strQuerytypeval[7] = "1900-01-01";
            strQuerytypeval[8] = "0";
            strQuerytypeval[9] = "0";
            strQuerytypeval[10] = "0";
            strQuerytypeval[11] = "1900-01-01";
            strQuerytypeval[12] = "0";

            strQuerystr[13] = "Delete_RateDate";
            strQuerystr[14] = "Delete_FromCurrency";
            strQuerystr[15] = "Delete_ToCurrency";
            strQuerystrlen[13] = "D";
            strQuerystrlen[14] = "I";
            strQuerystrlen[15] = "I";
            strQuerytypeval[13] = "1900-01-01";
            strQuerytypeval[14] = "0";
            strQuerytypeval[15] = "0";

            SQLProcedures.SelectProcedureArr("InsertFetchUpDel_FXCoversionMarginRate", strQuerystr, strQuerystrlen, strQuerytypeval);
            AlertMsg = "alert('Successfully Saved'); parent.editwin.close();";
            System.Web.UI.ScriptManager.RegisterStartupScript(this, typeof(System.Web.UI.Page), this.UniqueID, AlertMsg, true);
        }
        else
        {
            // The record key is script-encoded before it is written into the PopulateGrid call.
            string viewtype = JsStringEncode(id);
            string clientstartupscript = "<script language='javascript'>window.opener.PopulateGrid('" + viewtype + "');window.close();</script>";
            ClientScript.RegisterStartupScript(this.GetType(), "JScript", clientstartupscript);
            string AlertMsg;
           
            // Check That Combination For Same Already Exist or Not
            int Count = oDBEngine.getCount("Trans_FxMargin", "FxMargin_DateFrom='" + Convert.ToDateTime(DtAddRateDate.Value).ToString() + "' and FxMargin_CurFrom=" + From_Currency + " and FxMargin_CurTo=" + To_Currency + "");
            if (Count == 0)
            {
                AlertMsg = "alert('This Combination does not Exist. !'); parent.editwin.close();";
                System.Web.UI.ScriptManager.RegisterStartupScript(this, typeof(System.Web.UI.Page), this.UniqueID, AlertMsg, true);
                return;
            }


            // The same parameter layout as the insert path, with Action set to Edit; only the
            // Update entries 7 to 12 carry form values. The record key in id is not among the
            // parameters.
            string[] strQuerystr = new string[16];
            string[] strQuerystrlen = new string[16];
            string[] strQuerytypeval = new string[16];

            // Action For Update
            strQuerystr[0] = "Action";
            strQuerystrlen[0] = "V";
            strQuerytypeval[0] = "Edit";

            strQuerystr[1] = "Insert_RateDate";
            strQuerystr[2] = "Insert_FromCurrency";
            strQuerystr[3] = "Insert_ToCurrency";
            strQuerystr[4] = "Insert_CreateUser";
            strQuerystr[5] = "Insert_CreateDateTime";
            strQuerystr[6] = "Insert_Rate";
            strQuerystrlen[1] = "D";
            strQuerystrlen[2] = "I";
            strQuerystrlen[3] = "I";
            strQuerystrlen[4] = "I";
            strQuerystrlen[5] = "D";
            strQuerystrlen[6] = "DE";
            strQuerytypeval[1] = "1900-01-01";
            strQuerytypeval[2] = "0";
            strQuerytypeval[3] = "0";
            strQuerytypeval[4] = "0";
            strQuerytypeval[5] = "1900-01-01";
            strQuerytypeval[6] = "0";

            strQuerystr[7] = "Update_RateDate";
            strQuerystr[8] = "Update_FromCurrency";
            strQuerystr[9] = "Update_ToCurrency";
            strQuerystr[10] = "Update_ModifyUser";
            strQuerystr[11] = "Update_ModifyDateTime";
            strQuerystr[12] = "Update_Rate";
            strQuerystrlen[7] = "D";
            strQuerystrlen[8] = "I";
            strQuerystrlen[9] = "I";
            strQuerystrlen[10] = "I";
            strQuerystrlen[11] = "D";
            strQuerystrlen[12] = "DE";
            strQuerytypeval[7] = Convert.ToDateTime(DtAddRateDate.Value).ToString();
            strQuerytypeval[8] = From_Currency;
            strQuerytypeval[9] = To_Currency;
            strQuerytypeval[10] = System.Web.HttpContext.Current.Session["userid"].ToString();
            strQuerytypeval[11] = oDBEngine.GetDate().ToString();
            strQuerytypeval[12] = txtFXRate.Text;

            strQuerystr[13] = "Delete_RateDate";
            strQuerystr[14] = "Delete_FromCurrency";
            strQuerystr[15] = "Delete_ToCurrency";
            strQuerystrlen[13] = "D";
            strQuerystrlen[14] = "I";
            strQuerystrlen[15] = "I";
            strQuerytypeval[13] = "1900-01-01";
            strQuerytypeval[14] = "0";
            strQuerytypeval[15] = "0";

            SQLProcedures.SelectProcedureArr("InsertFetchUpDel_FXCoversionMarginRate", strQuerystr, strQuerystrlen, strQuerytypeval);
           
            AlertMsg = "alert('Successfully Saved'); parent.editwin.close();";
            System.Web.UI.ScriptManager.RegisterStartupScript(this, typeof(System.Web.UI.Page), this.UniqueID, AlertMsg, true);

        }



    }
    protected void btnCancel_Click(object sender, EventArgs e)
    {
        // Closes the popup without saving anything.
        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript4", "<script>parent.editwin.close();</script>");
    }

}
