/*
 * Lets the user pick which client a demat transaction belongs to, using data from the query string
 * (Id, DP_Client, SettNumType, ISIN, Qty). Every load lists matching clients through
 * sp_Show_Individual_DematCustomer. Users can save several clients with new quantities, or link
 * one client. Calls share fixed five-slot parameter arrays that are cleared and refilled before
 * each call. Each save then runs the client function updateCustomer().
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using DevExpress.Web.ASPxGridView;
using DevExpress.Web.ASPxEditors;
public partial class management_frm_Demat_RectifyCustomer : System.Web.UI.Page
{

    private string internal_id ="";
    /// <summary>
    /// Collects "internalid,qty~" pairs for the update procedure. It is built fresh on each
    /// request, because page fields do not survive postbacks.
    /// </summary>
    private string internalid_newqty ="";

    public string[] InputName = new string[5];
    public string[] InputType = new string[5];
    public string[] InputValue = new string[5];
    private string transactionid;
    private string sourceDPID;
    private string sourceClient;
    private string sett_num_type;
    private string isin;
    private string qty;
    private DataTable dt;
    private DataView dvw;
    private string[] arrParam;

    /// <summary>
    /// The query string is parsed and the grid rebound on every request, postbacks included. This
    /// refills dt before the button handlers need it.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!this.ClientScript.IsStartupScriptRegistered("Today"))
        {
            this.ClientScript.RegisterStartupScript(typeof(Page), "Today", "<script>PageLoad();</script>");
        }

        transactionid = Request.QueryString["Id"]; 
        string sourceDPClient = Request.QueryString["DP_Client"];
        // DP_Client must contain a '-': "DP1 - C9" gives DPID "DP1" and client "C9". Without a
        // '-', reading [1] throws.
        string[] arrDPClient = sourceDPClient.Split('-');
        sourceDPID = arrDPClient[0].Trim();
        sourceClient = arrDPClient[1].Trim();
        sett_num_type = Request.QueryString["SettNumType"];
        isin = Request.QueryString["ISIN"];
        qty = Request.QueryString["Qty"];

        bindGrid(transactionid);       
    }

    #region bind Grid

    /// <summary>
    /// Runs only for a signed-in user. Rows found show the grid rows and a message with the values
    /// HTML-encoded; no rows shows only the no-client row. Errors go to lblStatus.
    /// </summary>
    protected void bindGrid(string id)
    {
        if (Session["userid"] != null)
        {
            ClearArray();
            InputName[0] = "transaction_id";
            InputType[0] = "V";
            InputValue[0] = id;

            try
            {
                dt = SQLProcedures.SelectProcedureArr("sp_Show_Individual_DematCustomer", InputName, InputType, InputValue);
                if (dt.Rows.Count > 0)
                {
                    trNoClient.Visible = false;
                    trGrid1.Visible = true;
                    trGrid2.Visible = true;
                    trGrid3.Visible = true;
                    tdGrid1.InnerHtml = "Multiple Clients found for DPID=" + HttpUtility.HtmlEncode(sourceDPID) + ", ClientID=" + HttpUtility.HtmlEncode(sourceClient) + ", ISIN=" + HttpUtility.HtmlEncode(isin)
                      + ", SettlementNumber=" + HttpUtility.HtmlEncode(sett_num_type) + ", Transaction Quantity=" + HttpUtility.HtmlEncode(qty) + ".<br/>Please select ONE client.";
                    gridRectCust.DataSource = dt;
                    gridRectCust.DataBind();
                }
                else
                {
                    trNoClient.Visible = true;
                    trGrid1.Visible = false;
                    trGrid2.Visible = false;
                    trGrid3.Visible = false;
                }

            }
            catch (Exception ex)
            {
                lblStatus.Text = ex.Message;
            }
        }
    }
    /// <summary>
    /// Resets the shared parameter arrays before each stored-procedure call fills them.
    /// </summary>
    protected void ClearArray()
    {
        Array.Clear(InputName, 0, InputName.Length - 1);
        Array.Clear(InputType, 0, InputType.Length - 1);
        Array.Clear(InputValue, 0, InputValue.Length - 1);
    
    }
    #endregion


    /// <summary>
    /// The hidden field holds "ids~quantities", with each list split by commas. "5,7~10,20" filters
    /// dt to id 5 and to id 7 and builds "X,10~Y,20~" from their cnt_internalid values. Ids must be
    /// numeric for the RowFilter, and each must match a row.
    /// </summary>
    protected void btnSaveMulti_Click(object sender, EventArgs e)
    {
        try
        {
            arrParam = hid.Value.Trim().Split('~');
            string[] id = arrParam[0].Split(',');
            string[] qty = arrParam[1].Split(',');
            dvw = dt.DefaultView;
            for (int i = 0; i < id.Length; i++)
            {

                dvw.RowFilter = "id=" + id[i];
                internalid_newqty += dvw.ToTable().Rows[0]["cnt_internalid"].ToString() + "," + qty[i] + "~";

            }
            UpdateCustomer();
        }
        catch (Exception ex)
        {
            lblStatus.Text = ex.Message;
        }
    }
    /// <summary>
    /// Sends the user id, transaction id and collected pairs to sp_Update_DematCustomer, then tells
    /// the page script to run updateCustomer().
    /// </summary>
    protected void UpdateCustomer()
    {
        if (Session["userid"] != null)
        {
            ClearArray();
            InputName[0] = "userid";
            InputName[1] = "transaction_id";
            InputName[2] = "internalid_newqty";
            InputType[0] = "V";
            InputType[1] = "V";
            InputType[2] = "V";
            InputValue[0] = Session["userid"].ToString();
            InputValue[1] = transactionid;
            InputValue[2] = internalid_newqty;

            try
            {
                dt = SQLProcedures.SelectProcedureArr("sp_Update_DematCustomer", InputName, InputType, InputValue);
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "client", "updateCustomer();", true);
            }
            catch (Exception ex)
            {
                lblStatus.Text = ex.Message;
            }
        }
    }

    /// <summary>
    /// Links the single client whose internal id is in txtClient_hidden to the transaction's DP and
    /// client ids through sp_Insert_DematCustomer. Nothing happens without a session user id.
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        internal_id = txtClient_hidden.Text;

        if (Session["userid"] != null)
        {
            ClearArray();
            InputName[0] = "userid";
            InputName[1] = "internalid";
            InputName[2] = "dpid";
            InputName[3] = "clientid";
            InputName[4] = "transaction_id";

            InputType[0] = "V";
            InputType[1] = "V";
            InputType[2] = "V";
            InputType[3] = "V";
            InputType[4] = "V";

            InputValue[0] = Session["userid"].ToString();
            InputValue[1] = internal_id;
            InputValue[2] = sourceDPID;
            InputValue[3] = sourceClient;
            InputValue[4] = transactionid;

            try
            {
                dt = SQLProcedures.SelectProcedureArr("sp_Insert_DematCustomer", InputName, InputType, InputValue);
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "client1", "updateCustomer();", true);
            }
            catch (Exception ex)
            {
                lblStatus.Text = ex.Message;
            }
        }
    


    }
}
