/*
 * Runs the monthly NSDL bill page. On first load it checks page access and fills the bill date,
 * due date and month from the session's financial year end. Every browser action arrives through
 * cmb_Callback with a parameter from 0 to 3. That handler works out the month's start and end
 * dates, looks up the company, segment and DP identifiers, and runs one stored procedure into the
 * shared Dt table. cmb_CustomJSProperties then reads the status code in Dt's first cell and turns
 * it into the cpretValue property for the client script. Page fields start fresh on each request,
 * so both handlers depend on the callback filling them earlier in the same request.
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
using DevExpress.Web;
using DevExpress.Web.ASPxEditors;
using System.Data.SqlClient;
using System.Web.Profile;
using DevExpress.Web.ASPxGridView;
using System.Text;

public partial class management_frmNsdlBill : System.Web.UI.Page
{
    public string[] InputName = new string[5];
    public string[] InputType = new string[5];
    public string[] InputValue = new string[5];
    /// <summary>
    /// Filled by cmb_Callback and read, then emptied, by cmb_CustomJSProperties; column 0 of the
    /// first row carries the status code that selects the message.
    /// </summary>
    DataTable Dt = new DataTable();
    StringBuilder strBuilder = new StringBuilder();
    string readline = string.Empty;
    DBEngine oDBEngine = new DBEngine(System.Configuration.ConfigurationSettings.AppSettings["DBConnectionDefault"]);
    #region Framework Function
    protected void Page_PreInit(object sender, EventArgs e)
    {
        // The access check runs only on the first GET, not on postbacks or callbacks.
        if (!IsPostBack)
        {
            string containingUrl = HttpContext.Current.Request.Url.ToString();
            oDBEngine.Call_CheckPageaccessebility(containingUrl);
        }

    }
	#region  Local Declaration
    /// <summary>
    /// These values are set by cmb_Callback and are lost between requests, so the message text in
    /// cmb_CustomJSProperties only has them when the callback ran in the same request.
    /// </summary>
    string billStartDate;
    string billEndDate;
    string dueDate;
    string financilaYear;
    string CompanyId;
    string SegmentId;
    string dpId;
    string dp;
    #endregion
  
    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing userid means the session has ended, so the client SignOff script is queued;
        // the rest of Page_Load still runs.
        if(HttpContext.Current.Session["userid"]==null)
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "SighOff", "<script>SignOff();</script>");
        }
        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "heightL", "<script>height();</script>");
        // Set on every request because page fields do not survive between requests.
        dp = "NSDL";
        if (!ClientScript.IsStartupScriptRegistered("Today"))
            ClientScript.RegisterStartupScript(typeof(System.Web.UI.Page), "Today", "<script>PageLoad();</script>");

        if (!IsPostBack)
        {
            // Defaults are filled only on first load, so a postback keeps the dates and month the
            // user typed.
            bindFrmToDate();
        }
        
    }
    #endregion
    private void bindFrmToDate()
    {
        // Bill date is the financial year end and the due date is seven days later; cmbMonth is
        // matched by its three-letter month name, for example "Mar".
        DateTime StartDateLastFin = Convert.ToDateTime(Session["FinYearEnd"]);
        txtbillDate.Text = StartDateLastFin.ToString("dd-MM-yyyy");
        txtDueDate.Text = StartDateLastFin.AddDays(7).ToString("dd-MM-yyyy");
        cmbMonth.Value = String.Format("{0:MMM}", StartDateLastFin);
    }
    protected void cmb_Callback(object source, CallbackEventArgsBase e)
    {
       DataTable dtCompAndDP;
       financilaYear = System.Web.HttpContext.Current.Session["LastFinYear"].ToString();
        int month;


        // The fixed year only lets the month name parse; only the month number is used.
        DateTime time = DateTime.Parse("1." + cmbMonth.SelectedItem.Text + " 2008");
        month = time.Month;

        string[] financialyr = financilaYear.Split('-');
        // The session financial year holds two years joined by a dash. January to March (month 1
        // to 3) fall in the second year, and April to December in the first. March gives month 3,
        // which is no more than 3, so the part after the dash is used.
        if(month <=3 )
        {
             financilaYear=financialyr[1];
        }
        else
        {
             financilaYear=financialyr[0];
        }
        int lastSegment = Convert.ToInt32(Session["userlastsegment"]);
        // Gets the exchange rows of the company in the user's last-used segment, kept only where
        // the built segment name matches that segment's name. The first row then gives the company
        // id in column 0, the internal segment id in column 1 and the DP code in column 2. The
        // code expects at least one row.
        dtCompAndDP = oDBEngine.GetDataTable("(select exch_compId,exch_internalId,exch_TMCode, isnull((select exh_shortName from tbl_master_Exchange where exh_cntId=tbl_master_companyExchange.exch_exchId)+'-'+exch_segmentId,exch_membershiptype) as Segment from tbl_master_companyExchange where exch_compid in  (select top 1 ls_lastCompany from tbl_trans_Lastsegment where ls_lastSegment="+lastSegment+")) as D ", "*", "Segment in(select seg_name from tbl_master_segment where seg_id="+lastSegment+")");

        CompanyId = dtCompAndDP.Rows[0][0].ToString();
        dpId = dtCompAndDP.Rows[0][2].ToString();

        SegmentId = dtCompAndDP.Rows[0][1].ToString();

        billStartDate = "01 " + cmbMonth.SelectedItem.Text + " " + financilaYear;

        // First day of the month, plus one month, minus one tick gives the last moment of the
        // month. For month 2 this lands on the 28th or 29th, depending on the year.
        DateTime LastDayofMonth = new DateTime(Convert.ToInt32(financilaYear),   month, 1);
        LastDayofMonth = LastDayofMonth.AddMonths(1);
        LastDayofMonth = LastDayofMonth.AddTicks(-1);
        billEndDate = string.Format("{0:dd MMMM yyyy}",LastDayofMonth);
        dueDate = txtbillDate.Text;

        // Parameter 0 asks for the month's working days before billing; the other parameters
        // generate (1), delete (2) or check DP price working days (3).
        if (e.Parameter == "0")
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]);
        
            try
            {
                SqlCommand cmd = new SqlCommand("Cdsl_WorkingDays_in_Month", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@currentDate", billStartDate);
                cmd.Parameters.AddWithValue("@dpId", dpId);
                cmd.Parameters.AddWithValue("@dp", dp);
                cmd.CommandTimeout = 0;
                SqlDataAdapter da = new SqlDataAdapter();
                da.SelectCommand = cmd;
                da.Fill(Dt);

                // With no rows returned, Dt is rebuilt as one column holding "40", which
                // cmb_CustomJSProperties sends back as the no-working-days code.
                if(Dt.Rows.Count==0)
                {
                    Dt.Reset();
                    DataColumn dc = new DataColumn();
                    Dt.Columns.Add(dc);
                    DataRow dr = Dt.NewRow();
                    dr[0]="40";
                    Dt.Rows.Add(dr);
                }

                
            }
            finally
            {
                if (con != null)
                    con.Dispose();
            }
        }

        else if (e.Parameter == "1")
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]);
            try
            {
                SqlCommand cmd = new SqlCommand("sp_NsdlBill", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@startDate", billStartDate);
                cmd.Parameters.AddWithValue("@endDate", billEndDate);
                // Bill and due dates come straight from the editors' current values, not from the
                // dueDate field set above.
                cmd.Parameters.AddWithValue("@BillDate", txtbillDate.Value);
                cmd.Parameters.AddWithValue("@companyId", CompanyId);
                cmd.Parameters.AddWithValue("@DpId", dpId);
                cmd.Parameters.AddWithValue("@user", Session["userid"]);
                cmd.Parameters.AddWithValue("@DPChargeMembers_SegmentID", SegmentId);
                cmd.Parameters.AddWithValue("@param", ddlBillOrder.SelectedItem.Value);
                cmd.Parameters.AddWithValue("@DueDate", txtDueDate.Value);
                cmd.CommandTimeout = 0;
                SqlDataAdapter da = new SqlDataAdapter();
                da.SelectCommand = cmd;
                da.Fill(Dt);

                // When column 1 of the first result row is "2" or "3", the view formatting step
                // runs for the selected month with the same company, DP and segment.
                if (Dt.Rows[0][1].ToString() == "2" || Dt.Rows[0][1].ToString() == "3")
                {
                    cdslBillViewCalculation cdslBillformat = new cdslBillViewCalculation();
                    //Procedure to calulate the values and view part....
                    cdslBillformat.cdslBillViewFormatting(cmbMonth.SelectedItem.Value.ToString(), CompanyId, dpId, SegmentId, dp);
                }
            }
            finally
            {
                if (con != null)
                    con.Dispose();
            }
        }

        else if (e.Parameter == "2")
        {
            string dpType="NSDL";
            SqlConnection con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]);
            try
            {
                SqlCommand cmd = new SqlCommand("sp_NsdlBill_Delete", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("startdate", billStartDate);
                cmd.Parameters.AddWithValue("enddate", billEndDate);
                cmd.Parameters.AddWithValue("dp", dpType);
                // The full session financial year string is passed here, not the single year
                // worked out above.
                string lastFinYear = System.Web.HttpContext.Current.Session["LastFinYear"].ToString().Trim();
                cmd.Parameters.AddWithValue("financialYear", lastFinYear);
                cmd.CommandTimeout = 0;
                SqlDataAdapter da = new SqlDataAdapter();
                da.SelectCommand = cmd;
                da.Fill(Dt);
            }
            finally
            {
                if (con != null)
                    con.Dispose();
            }
        }
        else if (e.Parameter == "3")
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]);
            try
            {
                
                SqlCommand cmd = new SqlCommand("Cdsl_DpPrice_WorkingDays_in_Month", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@currentDate", billStartDate);
                cmd.Parameters.AddWithValue("@dp","NSDL");
                cmd.CommandTimeout = 0;
                SqlDataAdapter da = new SqlDataAdapter();
                da.SelectCommand = cmd;
                da.Fill(Dt);

                if (Dt.Rows.Count == 0)
                {
                    Dt.Reset();
                    DataColumn dc = new DataColumn();
                    Dt.Columns.Add(dc);
                    DataRow dr = Dt.NewRow();
                    dr[0] = "50";
                    Dt.Rows.Add(dr);
                }


            }
            finally
            {
                if (con != null)
                    con.Dispose();
            }
        }
    }

    protected void cmb_CustomJSProperties(object sender, DevExpress.Web.ASPxClasses.CustomJSPropertiesEventArgs e)
    {
        string datesFrom = "";
        // An empty Dt, as on a request with no callback, leaves cpretValue unset.
        if (Dt.Rows.Count > 0)
        {
            #region Bill Already Generated
            // Code "1" lists column 1 of every row, joined by ", ", as the dates that already have
            // a bill.
            if (Dt.Rows[0][0].ToString() == "1")
            {
                for(int i = 0; i<Dt.Rows.Count; i++)
                {
                    if (i==0)
			            datesFrom+= Dt.Rows[i][1];
                    else
			            datesFrom += ", " + Dt.Rows[i][1];
                }

                e.Properties["cpretValue"] = "Bill already generated for these dates:\n" +  datesFrom;
            }
            #endregion
            #region Bill Generated
            else if (Dt.Rows[0][0].ToString() == "2")
            {
                e.Properties["cpretValue"] = "Bill Successfully Generated.";
                
            }
            #endregion
            #region No Transaction To Bill
            else if (Dt.Rows[0][0].ToString() == "3")
            {
                e.Properties["cpretValue"] = "There is No Transaction to be billed between " + billStartDate + " and " + billEndDate + ".";
            }
            #endregion
            #region Bill Deleted Successfully
            else if (Dt.Rows[0][0].ToString() == "10")
            {
                e.Properties["cpretValue"] = "Bill Successfully Deleted.";
            }
            #endregion
            #region No Bill Found to be deleted for deleting Range
            else if (Dt.Rows[0][0].ToString() == "20")
            {
                // Codes "20" and "30" send the code followed straight by the comma-joined dates,
                // so the client script must split off the two-digit prefix itself.
                for (int i = 0; i < Dt.Rows.Count; i++)
                {
                    if (datesFrom=="")
                        datesFrom= Dt.Rows[i][1].ToString();
                    else 
                        datesFrom += ", " + Dt.Rows[i][1].ToString();
                }
            
                e.Properties["cpretValue"] = "20" + datesFrom;
            }
            #endregion
            #region No Working Days
            else if (Dt.Rows[0][0].ToString() == "40")
            {
                e.Properties["cpretValue"] = "40";
            }
            #endregion
            #region Some Bill not Generated for Deleting Range
            else if (Dt.Rows[0][0].ToString() == "30")
            {
                for (int i = 0; i < Dt.Rows.Count; i++)
                {
                    if (datesFrom == "")
                        datesFrom = Dt.Rows[i][1].ToString();
                    else
                        datesFrom += ", " + Dt.Rows[i][1].ToString();
                }

                e.Properties["cpretValue"] = "30" + datesFrom;
            }
            #endregion
            #region No Working Days 50
            else if (Dt.Rows[0][0].ToString() == "50")
            {
                e.Properties["cpretValue"] = "50";
            }
            #endregion
            #region ISIN List not updated
            else if (Dt.Rows[0][0].ToString() == "111")
            {
                e.Properties["cpretValue"] = "Please Update ISIN List.";
            }
            #endregion
            #region CLient List not updated
            else if (Dt.Rows[0][0].ToString() == "222")
            {
                e.Properties["cpretValue"] = "Please Update Client List.";
            }
            else if (Dt.Rows[0][0].ToString() == "60")
            {
                    // Code "60" sends "60;" and then the URL-encoded start time, end time and
                    // segment id joined by commas.
                    e.Properties["cpretValue"] = "60;" + Server.UrlEncode(Dt.Rows[0]["StartTime"].ToString()+","+Dt.Rows[0]["EndTime"].ToString()+","+Dt.Rows[0]["SegmentID"].ToString());
            }
            #endregion
            #region Some Problem Occured
            else
                e.Properties["cpretValue"] = "A problem occurred please try later.";
            #endregion
            // Clearing the rows means a later render in the same request sends no stale message.
            Dt.Clear();
            datesFrom = "";
            
        }
       
    }
}
