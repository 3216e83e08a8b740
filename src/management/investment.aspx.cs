/*
 * Code-behind for an ASP.NET page that shows investments in a DevExpress grid and enables or
 * disables its row actions based on the access level stored in Session["PageAccess"]. Page_PreInit
 * passes the request URL to the DBEngine access check on the first request, and Page_Load
 * registers client scripts. Grid events add a "None" choice to one combo editor and set the delete
 * link and update button per row from that shared session value. A combo box picks the export
 * format, and client callbacks turn on the filter row or clear the filter.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using DevExpress.Web;
using DevExpress.Web.ASPxGridView;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView.Export;

public partial class management_investment : System.Web.UI.Page
{


    #region Local Variable
    public string  pageAccess = "";
    DBEngine oDBEngine = new DBEngine(string.Empty);
    #endregion

    #region Framework Function
    protected void Page_PreInit(object sender, EventArgs e)
    {
        // Runs only on the initial request, so postbacks skip the URL check.
        if (!IsPostBack)
        {
            string containingUrl = HttpContext.Current.Request.Url.ToString();
            oDBEngine.Call_CheckPageaccessebility(containingUrl);
        }

    }
	protected void Page_Load(object sender, EventArgs e)
    {
        // With no user id in session the client SignOff() script is queued, but the page still
        // finishes loading and height() is registered too.
        if (HttpContext.Current.Session["userid"] == null)
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "SighOff", "<script>SignOff();</script>");
        }
        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "heightL", "<script>height();</script>");
    }
    protected void btnSearch(object sender, System.EventArgs e)
    {
        InvestmentGrid.Settings.ShowFilterRow = true;
    }
    protected void cmbExport_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        // The selected item value must parse as an integer, or int.Parse throws. Values outside 1
        // to 4 match no case, so nothing is exported.
        int index = int.Parse(cmbExport.SelectedItem.Value.ToString());
        switch (index)
        {
            case 1:
                exporter.WritePdfToResponse();
                break;
            case 2:
                exporter.WriteXlsToResponse();
                break;
            case 3:
                exporter.WriteRtfToResponse();
                break;
            case 4:
                exporter.WriteCsvToResponse();
                break;

        }
    }
    #endregion
    #region Grid Related Function
    #region Grid Load And Update Row Function
    protected void InvestmentGrid_CellEditorInitialize(object sender, ASPxGridViewEditorEventArgs e)
    {
        if (e.Column.FieldName == "invt_principalAssetClass")
        {
            ASPxComboBox editCombo = e.Editor as ASPxComboBox;
            // The handler is attached each time this editor is initialized, so the extra item is
            // added after the combo's data is bound.
            editCombo.DataBound += new EventHandler(editCombo_DataBound);
        }
    }
    void editCombo_DataBound(object sender, EventArgs e)
    {
        // Inserting in DataBound puts the null-valued "None" entry at the top of the already bound
        // list instead of having binding replace it.
        ListEditItem item = new ListEditItem("None", null);
        (sender as ASPxComboBox).Items.Insert(0, item);
    }
    protected void InvestmentGrid_HtmlRowCreated(object sender, ASPxGridViewTableRowEventArgs e)
    {
        if (e.RowType == GridViewRowType.Data)
        {
            int cmdCellIndex = -1;
            for (int i = 0; i < InvestmentGrid.Columns.Count; i++)
            {
                if (InvestmentGrid.Columns[i] is GridViewCommandColumn)
                {
                    cmdCellIndex = i;
                    break;
                }
            }
            if (cmdCellIndex == -1)
            {
                return;
            }
            // The cell used is one before the command column, e.g. a command column at position 3
            // reads cell 2.
            cmdCellIndex -= 1;
            DevExpress.Web.ASPxGridView.Rendering.GridViewTableCommandCell cmdCell = e.Row.Cells[cmdCellIndex] as DevExpress.Web.ASPxGridView.Rendering.GridViewTableCommandCell;
            for (int i = 0; i < cmdCell.Controls.Count; i++)
            {
                DevExpress.Web.ASPxGridView.Rendering.GridViewCommandColumnButtonControl button = cmdCell.Controls[i] as DevExpress.Web.ASPxGridView.Rendering.GridViewCommandColumnButtonControl;
                // Scanning stops at the first control that is not a command button, leaving any
                // later buttons unchanged.
                if (button == null)
                {
                    return;
                }
                DevExpress.Web.ASPxClasses.Internal.InternalHyperLink link = button.Controls[0] as DevExpress.Web.ASPxClasses.Internal.InternalHyperLink;

                // The delete button is recognised by its displayed text.
                if (link.Text == "Delete")
                {
                    string access = Convert.ToString(Session["PageAccess"]);
                    // Only DelAdd, Delete or All enable deleting; any other value, including
                    // empty, disables it.
                    if (access == "DelAdd" || access == "Delete" || access == "All")
                    {
                        link.Enabled = true;
                    }
                    else
                    {
                        link.Enabled = false;
                    }
                    
                }
            }
        }
    }
    #endregion

    protected void InvestmentGrid_HtmlEditFormCreated(object sender, ASPxGridViewEditFormEventArgs e)
    {
        // The new-row edit form keeps its update button; only edits of existing rows are
        // restricted.
        if (!InvestmentGrid.IsNewRowEditing)
        {
            ASPxGridViewTemplateReplacement UpdateButton = InvestmentGrid.FindEditFormTemplateControl("UpdateButton") as ASPxGridViewTemplateReplacement;
            // The trimmed session value must be Add, Edit or All for the update button to show.
            if (Session["PageAccess"].ToString().Trim() == "Add" || Session["PageAccess"].ToString().Trim() == "Edit" || Session["PageAccess"].ToString().Trim() == "All")
            {
                UpdateButton.Visible = true;
            }
            else
            {
                UpdateButton.Visible = false;
            }
        }
    }
    protected void InvestmentGrid_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e)
    {
        // The two checks are independent; any other parameter leaves the grid unchanged.
        if (e.Parameters=="s")
        {
            InvestmentGrid.Settings.ShowFilterRow = true;
        }
        if (e.Parameters == "All")
        {
            InvestmentGrid.FilterExpression = string.Empty;
        }
    }
    #endregion

}
