/*
 * Runs the page that manages exchange records in a master grid (ExchangeGrid), with address,
 * phone/fax and email detail grids under it. On the first request the URL is passed to DBEngine's
 * page check. Every load stores "Exchanges" in session for other code to read. Grid events fill
 * the State and City combos from the two select data sources and enable the Delete link or show
 * the Update button according to Session["PageAccess"]. Email and phone rows are validated before
 * saving, and a combo choice writes the grid export to the response.
 */
using System;
using System.Data;
using DevExpress.Data;
using DevExpress.Web.ASPxGridView;
using DevExpress.Web.ASPxHiddenField;
using DevExpress.Web.ASPxPanel;
using DevExpress.Web.ASPxPopupControl;
using DevExpress.Web.ASPxRoundPanel;
using DevExpress.Web.ASPxTabControl;
using DevExpress.Web.Data;
using DevExpress.Web;
using System.Data.SqlTypes;
using System.Web.UI;
using DevExpress.Web.ASPxClasses;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView.Export;

public partial class management_exchange : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    public string pageAccess = "";
    #region Page Init and Page Load Events Regions
    //User DeFined Classes OBJECT    
    DBEngine oDBEngine = new DBEngine(String.Empty);
   

    /// <summary>
    /// Runs only on the first GET, not on postbacks or callbacks, so the page check happens once
    /// per visit. The full request URL is passed to DBEngine, which decides what that check does.
    /// </summary>
    protected void Page_PreInit(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            string url = System.Web.HttpContext.Current.Request.Url.ToString();
            oDBEngine.Call_CheckPageaccessebility(url);
        }

    }

    /// <summary>
    /// If there is no "userid" in session, a client call to SignOff() is added to the page;
    /// height() is registered on every load. Both functions must exist in the page's script.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (System.Web.HttpContext.Current.Session["userid"] == null)
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "SighOff", "<script>SignOff();</script>");
        }
        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "heightL", "<script>height();</script>");
        // These session values are rewritten on every request, so whatever reads them sees this
        // page as the current contact type and no selected Name.
        Session["requesttype"] = "Exchanges";
        Session["ContactType"] = "Exchanges";
        Session["Name"] = null;
    }
    #endregion
    #region private DataSource and StructureTable
    /// <summary>
    /// Runs before a detail grid selects its data. It stores that grid's master row key in
    /// Session["KeyVal_InternalID"], so anything that reads this key during the select sees the
    /// exchange row being expanded.
    /// </summary>
    protected void AddressGrid_BeforePerformDataSelect(object sender, EventArgs e)
    {
        Session["KeyVal_InternalID"] = (sender as ASPxGridView).GetMasterRowKeyValue();
    }
    #endregion

    #region Export Function
    /// <summary>
    /// The selected item's value picks the format: 1 PDF, 2 XLS, 3 RTF, 4 CSV, and the exporter
    /// writes it straight to the response. Any other number does nothing, and a value that is not
    /// numeric makes int.Parse throw.
    /// </summary>
    protected void cmbExport_SelectedIndexChanged(object sender, EventArgs e)
    {
        int Index = int.Parse(cmbExport.SelectedItem.Value.ToString());
        switch (Index)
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

    
    #region For Combo Box in grid

    /// <summary>
    /// Fills the State or City combo in the address edit form from the country or state already on
    /// the row. It also attaches a server callback so the client can refill the combo with another
    /// parent id. For example, an existing row with Country 3 gets the states for 3. Each branch
    /// returns, so one editor is handled per call.
    /// </summary>
    protected void AddressGrid_CellEditorInitialize(object sender, ASPxGridViewEditorEventArgs e)
    {
        ASPxGridView currentGrid = (ASPxGridView)sender;

        if (e.Column.FieldName == "State")
        {
            if (e.KeyValue != null)
            {

                object oCountry = currentGrid.GetRowValuesByKeyValue(e.KeyValue, new string[] { "Country" });
                // If the row has no country, the combo is left unfilled and no callback handler is
                // attached, so client callbacks for it will not refill it.
                if (oCountry == DBNull.Value) return;
                int Country = Convert.ToInt32(oCountry);

                ASPxComboBox cbState = e.Editor as ASPxComboBox;
                FillStateCombo(cbState, Country);
                cbState.Callback += new CallbackEventHandlerBase(cmbState_OnCallback);
            }
            else
            {
                // A new row has no key, so the country of the grid's first visible row (index 0)
                // is borrowed. It falls back to 1 when the grid is empty or that value is null.
                object oCountry = currentGrid.GetRowValues(0, new string[] { "Country" });

                if (oCountry != null && oCountry != DBNull.Value)
                {
                    int Country = Convert.ToInt32(oCountry);
                    ASPxComboBox cbState = e.Editor as ASPxComboBox;
                    FillStateCombo(cbState, Country);
                    cbState.Callback += new CallbackEventHandlerBase(cmbState_OnCallback);
                }
                else
                {
                    //If Opening new row When No Country exists

                    int Country = 1;

                    ASPxComboBox cbState = e.Editor as ASPxComboBox;
                    FillStateCombo(cbState, Country);
                    cbState.Callback += new CallbackEventHandlerBase(cmbState_OnCallback);
                }

            }
            // Returning here stops the City check below from running for the State editor.
            return;

        }
        if (e.Column.FieldName == "City")
        {
            if (e.KeyValue != null)
            {
                // Same approach as State, but keyed by the row's State. A new row takes the state
                // of row 0 or falls back to 1, and a DBNull state on an existing row leaves the
                // combo unfilled.
                object oState = currentGrid.GetRowValuesByKeyValue(e.KeyValue, new string[] { "State" });
                if (oState == DBNull.Value) return;
                int State = Convert.ToInt32(oState);
                ASPxComboBox cbCity = e.Editor as ASPxComboBox;
                FillCityCombo(cbCity, State);
                cbCity.Callback += new CallbackEventHandlerBase(cmbCity_OnCallback);
            }
            else
            {
                object oState = currentGrid.GetRowValues(0, new string[] { "State" });
                if (oState != null && oState != DBNull.Value)
                {
                    int State = Convert.ToInt32(oState);
                    ASPxComboBox cbCity = e.Editor as ASPxComboBox;
                    FillCityCombo(cbCity, State);
                    cbCity.Callback += new CallbackEventHandlerBase(cmbCity_OnCallback);
                }
                else
                {
                    //If opening new row When no State exists

                    int State = 1;
                    ASPxComboBox cbCity = e.Editor as ASPxComboBox;
                    FillCityCombo(cbCity, State);
                    cbCity.Callback += new CallbackEventHandlerBase(cmbCity_OnCallback);
                }
            }
            return;
        }



    }

    /// <summary>
    /// Replaces all items with the rows for the country. Column 1 of each row is the visible text
    /// and column 0 is the value, so a country with no states leaves the combo empty.
    /// </summary>
    protected void FillStateCombo(ASPxComboBox cmb, int country)
    {
        string[,] StateList = GetState(country);
        cmb.Items.Clear();
        for (int i = 0; i < StateList.GetLength(0); i++)
        {
            cmb.Items.Add(StateList[i, 1], StateList[i, 0]);
        }
    }
    /// <summary>
    /// Sets the first select parameter of StateSelect to the country id and runs the select. Rows
    /// are copied into an N×2 array of strings: [i,0] from the first field, [i,1] from the second.
    /// An empty result gives a 0×2 array.
    /// </summary>
    private string[,] GetState(int country)
    {


        // DefaultValue is changed on the shared data source, so later selects through StateSelect
        // in this request also use this country.
        StateSelect.SelectParameters[0].DefaultValue = country.ToString();

        DataView oDataView = (DataView)StateSelect.Select(DataSourceSelectArguments.Empty);
        string[,] strArr = new string[oDataView.Count, 2];

        for (int i = 0; i < oDataView.Count; i++)
        {
            strArr[i, 0] = oDataView[i][0].ToString();
            strArr[i, 1] = oDataView[i][1].ToString();
        }

        return strArr;
    }
    /// <summary>
    /// Works like FillStateCombo, but uses the SelectCity data source through GetCities.
    /// </summary>
    protected void FillCityCombo(ASPxComboBox cmb, int state)
    {
        string[,] CityList = GetCities(state);

        cmb.Items.Clear();
        for (int i = 0; i < CityList.GetLength(0); i++)
        {
            cmb.Items.Add(CityList[i, 1], CityList[i, 0]);
        }
    }

    /// <summary>
    /// Same copy as GetState: the first select parameter of SelectCity is set to the state id, and
    /// each row's first two fields become value and text.
    /// </summary>
    private string[,] GetCities(int state)
    {
        SelectCity.SelectParameters[0].DefaultValue = state.ToString();

        DataView oDataView = (DataView)SelectCity.Select(DataSourceSelectArguments.Empty);
        string[,] strArr = new string[oDataView.Count, 2];

        for (int i = 0; i < oDataView.Count; i++)
        {
            strArr[i, 0] = oDataView[i][0].ToString();
            strArr[i, 1] = oDataView[i][1].ToString();
        }

        return strArr;
    }
    /// <summary>
    /// Client callbacks send the parent id as the parameter text. It must convert to an int, or
    /// Convert.ToInt32 throws; a null parameter converts to 0.
    /// </summary>
    void cmbState_OnCallback(object source, CallbackEventArgsBase e)
    {
        FillStateCombo(source as ASPxComboBox, Convert.ToInt32(e.Parameter));
    }
    void cmbCity_OnCallback(object source, CallbackEventArgsBase e)
    {
        FillCityCombo(source as ASPxComboBox, Convert.ToInt32(e.Parameter));
    }
    #endregion

    #region grid disabling and enable rows

    /// <summary>
    /// On every data row, finds the first command column and checks each button in that row's
    /// command cell. The Delete link is enabled only when PageAccess, trimmed, is "DelAdd",
    /// "Delete" or "All". Other buttons are left as rendered.
    /// </summary>
    protected void ExchangeGrid_HtmlRowCreated(object sender, ASPxGridViewTableRowEventArgs e)
    {
        if (e.RowType == GridViewRowType.Data)
       {
           int columnWithButtonIndex = -1;
           for (int n = 0; n < ExchangeGrid.Columns.Count; n++)
           {
               if (ExchangeGrid.Columns[n] is GridViewCommandColumn)
               {
                   columnWithButtonIndex = n;
                   break;
               }
           }

           if (columnWithButtonIndex != -1)
           {
               #region PageAccess
               // The column's position in the grid is moved back by a fixed amount before it is
               // used as a cell index of the rendered row.
               columnWithButtonIndex = columnWithButtonIndex - 6;

 

               DevExpress.Web.ASPxGridView.Rendering.GridViewTableCommandCell cell = e.Row.Cells[columnWithButtonIndex] as DevExpress.Web.ASPxGridView.Rendering.GridViewTableCommandCell;
               for (int i = 0; i < cell.Controls.Count; i++)
               {


                   DevExpress.Web.ASPxGridView.Rendering.GridViewCommandColumnButtonControl button = cell.Controls[i] as DevExpress.Web.ASPxGridView.Rendering.GridViewCommandColumnButtonControl;
                   // The loop stops at the first control in the cell that is not a command button,
                   // so no buttons after it are checked.
                   if (button == null) return;
                   DevExpress.Web.ASPxClasses.Internal.InternalHyperLink link = button.Controls[0] as DevExpress.Web.ASPxClasses.Internal.InternalHyperLink;
                   if (link.Text == "Delete")
                   {
                       // Session["PageAccess"] must be set before rows render, because ToString()
                       // is called on it directly.
                       if (Session["PageAccess"].ToString().Trim() == "DelAdd" || Session["PageAccess"].ToString().Trim() == "Delete" || Session["PageAccess"].ToString().Trim() == "All")
                           link.Enabled = true;
                       else
                           link.Enabled = false;
                   }
               }

            

               #endregion

           }
       }

    }
    
    /// <summary>
    /// Same Delete-link rule as the exchange grid, applied to address rows. The sender is used
    /// because the detail grid is created per master row; the offset here is 11.
    /// </summary>
    protected void AddressGrid_HtmlRowCreated(object sender, ASPxGridViewTableRowEventArgs e)
    {
        ASPxGridView chield = (ASPxGridView)sender;

        if (e.RowType == GridViewRowType.Data)
        {
            int columnWithButtonIndex = -1;
            for (int n = 0; n < chield.Columns.Count; n++)
            {
                if (chield.Columns[n] is GridViewCommandColumn)
                {
                    columnWithButtonIndex = n;
                    break;
                }
            }

            if (columnWithButtonIndex != -1)
            {
                #region PageAccess
                columnWithButtonIndex = columnWithButtonIndex - 11;



                DevExpress.Web.ASPxGridView.Rendering.GridViewTableCommandCell cell = e.Row.Cells[columnWithButtonIndex] as DevExpress.Web.ASPxGridView.Rendering.GridViewTableCommandCell;
                for (int i = 0; i < cell.Controls.Count; i++)
                {


                    DevExpress.Web.ASPxGridView.Rendering.GridViewCommandColumnButtonControl button = cell.Controls[i] as DevExpress.Web.ASPxGridView.Rendering.GridViewCommandColumnButtonControl;
                    if (button == null) return;
                    DevExpress.Web.ASPxClasses.Internal.InternalHyperLink link = button.Controls[0] as DevExpress.Web.ASPxClasses.Internal.InternalHyperLink;
                    if (link.Text == "Delete")
                    {
                        if (Session["PageAccess"].ToString().Trim() == "DelAdd" || Session["PageAccess"].ToString().Trim() == "Delete" || Session["PageAccess"].ToString().Trim() == "All")
                            link.Enabled = true;
                        else
                            link.Enabled = false;
                    }
                }



                #endregion

            }
        }

    }
    /// <summary>
    /// Only when an existing row is edited, the template's Update button is shown if PageAccess is
    /// "Add", "Modify" or "All" and hidden otherwise. New-row forms keep the button as the template
    /// defines it.
    /// </summary>
    protected void AddressGrid_HtmlEditFormCreated(object sender, ASPxGridViewEditFormEventArgs e)
    {
        ASPxGridView grid = sender as ASPxGridView;
        if (!grid.IsNewRowEditing)
        {
            ASPxGridViewTemplateReplacement UpdateButton = grid.FindEditFormTemplateControl("UpdateButton") as ASPxGridViewTemplateReplacement;
            if (Session["PageAccess"].ToString().Trim() == "Add" || Session["PageAccess"].ToString().Trim() == "Modify" || Session["PageAccess"].ToString().Trim() == "All")
                UpdateButton.Visible = true;
            else
                UpdateButton.Visible = false;

        }

    }
    
    /// <summary>
    /// Same Delete-link rule for phone/fax rows, with an offset of 14 from the command column's
    /// position.
    /// </summary>
    protected void PhoneFaxGrid_HtmlRowCreated(object sender, ASPxGridViewTableRowEventArgs e)
    {
        ASPxGridView chield = (ASPxGridView)sender;

        if (e.RowType == GridViewRowType.Data)
        {
            int columnWithButtonIndex = -1;
            for (int n = 0; n < chield.Columns.Count; n++)
            {
                if (chield.Columns[n] is GridViewCommandColumn)
                {
                    columnWithButtonIndex = n;
                    break;
                }
            }

            if (columnWithButtonIndex != -1)
            {
                #region PageAccess
                columnWithButtonIndex = columnWithButtonIndex - 14;



                DevExpress.Web.ASPxGridView.Rendering.GridViewTableCommandCell cell = e.Row.Cells[columnWithButtonIndex] as DevExpress.Web.ASPxGridView.Rendering.GridViewTableCommandCell;
                for (int i = 0; i < cell.Controls.Count; i++)
                {


                    DevExpress.Web.ASPxGridView.Rendering.GridViewCommandColumnButtonControl button = cell.Controls[i] as DevExpress.Web.ASPxGridView.Rendering.GridViewCommandColumnButtonControl;
                    if (button == null) return;
                    DevExpress.Web.ASPxClasses.Internal.InternalHyperLink link = button.Controls[0] as DevExpress.Web.ASPxClasses.Internal.InternalHyperLink;
                    if (link.Text == "Delete")
                    {
                        if (Session["PageAccess"].ToString().Trim() == "DelAdd" || Session["PageAccess"].ToString().Trim() == "Delete" || Session["PageAccess"].ToString().Trim() == "All")
                            link.Enabled = true;
                        else
                            link.Enabled = false;
                    }
                }



                #endregion

            }
        }

    }

    /// <summary>
    /// Same Update-button rule as the address grid, for existing phone/fax rows.
    /// </summary>
    protected void PhoneFaxGrid_HtmlEditFormCreated(object sender, ASPxGridViewEditFormEventArgs e)
    {
        ASPxGridView grid = sender as ASPxGridView;
        if (!grid.IsNewRowEditing)
        {
            ASPxGridViewTemplateReplacement UpdateButton = grid.FindEditFormTemplateControl("UpdateButton") as ASPxGridViewTemplateReplacement;
            if (Session["PageAccess"].ToString().Trim() == "Add" || Session["PageAccess"].ToString().Trim() == "Modify" || Session["PageAccess"].ToString().Trim() == "All")
                UpdateButton.Visible = true;
            else
                UpdateButton.Visible = false;
        }

    }

    /// <summary>
    /// The email edit form nests its Update button inside a page control named "pageControl", so
    /// the search goes through that control.
    /// </summary>
    protected void EmailGrid_HtmlEditFormCreated(object sender, ASPxGridViewEditFormEventArgs e)
    {
        ASPxGridView grid = sender as ASPxGridView;
        if (!grid.IsNewRowEditing)
        {
            ASPxPageControl pageControl = grid.FindEditFormTemplateControl("pageControl") as ASPxPageControl;
            ASPxGridViewTemplateReplacement UpdateButton = pageControl.FindControl("UpdateButton") as ASPxGridViewTemplateReplacement;
            if (Session["PageAccess"].ToString().Trim() == "Add" || Session["PageAccess"].ToString().Trim() == "Modify" || Session["PageAccess"].ToString().Trim() == "All")
                UpdateButton.Visible = true;
            else
                UpdateButton.Visible = false;
        }

    }
    
    /// <summary>
    /// Same Delete-link rule for email rows, using an offset of 11.
    /// </summary>
    protected void EmailGrid_HtmlRowCreated(object sender, ASPxGridViewTableRowEventArgs e)
    {
        ASPxGridView chield = (ASPxGridView)sender;

        if (e.RowType == GridViewRowType.Data)
        {
            int columnWithButtonIndex = -1;
            for (int n = 0; n < chield.Columns.Count; n++)
            {
                if (chield.Columns[n] is GridViewCommandColumn)
                {
                    columnWithButtonIndex = n;
                    break;
                }
            }

            if (columnWithButtonIndex != -1)
            {
                #region PageAccess
                columnWithButtonIndex = columnWithButtonIndex - 11;



                DevExpress.Web.ASPxGridView.Rendering.GridViewTableCommandCell cell = e.Row.Cells[columnWithButtonIndex] as DevExpress.Web.ASPxGridView.Rendering.GridViewTableCommandCell;
                for (int i = 0; i < cell.Controls.Count; i++)
                {


                    DevExpress.Web.ASPxGridView.Rendering.GridViewCommandColumnButtonControl button = cell.Controls[i] as DevExpress.Web.ASPxGridView.Rendering.GridViewCommandColumnButtonControl;
                    if (button == null) return;
                    DevExpress.Web.ASPxClasses.Internal.InternalHyperLink link = button.Controls[0] as DevExpress.Web.ASPxClasses.Internal.InternalHyperLink;
                    if (link.Text == "Delete")
                    {
                        if (Session["PageAccess"].ToString().Trim() == "DelAdd" || Session["PageAccess"].ToString().Trim() == "Delete" || Session["PageAccess"].ToString().Trim() == "All")
                            link.Enabled = true;
                        else
                            link.Enabled = false;
                    }
                }



                #endregion

            }
        }
    }
    #endregion
    #region Show or Hide whole grid from filtering point

    /// <summary>
    /// Handles client custom callbacks: "s" turns on the filter row, and "All" clears the filter so
    /// every row shows again. Other parameters change nothing.
    /// </summary>
    protected void ExchangeGrid_CustomCallback(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewCustomCallbackEventArgs e)
    {
        if (e.Parameters == "s")
        {
            ExchangeGrid.Settings.ShowFilterRow = true;
        }
        if (e.Parameters == "All")
        {
            ExchangeGrid.FilterExpression = string.Empty;
        }
    }
    #endregion
    #region For check Email Id already Exists or not
  
    /// <summary>
    /// Rejects an email row when its email or CC email already exists in tbl_master_email, by
    /// setting RowError. EmailGrid is found by going through ExchangeGrid's edit form, then
    /// "pageControl", then "ASPxPageControl2", so the master row's edit form must be open.
    /// </summary>
    protected void EmailGrid_RowValidating(object sender, ASPxDataValidationEventArgs e)
    {
        ASPxPageControl pageControl = ExchangeGrid.FindEditFormTemplateControl("pageControl") as ASPxPageControl;
        ASPxPageControl pc = pageControl.FindControl("ASPxPageControl2") as ASPxPageControl;
        ASPxGridView Grid = pc.FindControl("EmailGrid") as ASPxGridView;
        string cc_email="";
        string email="";
        // A missing field leaves the value as an empty string, and the lookup below still runs
        // with that empty value.
        try
        {
            email=e.NewValues["eml_email"].ToString();
         }
        catch
        {

        }
        try
        {
             cc_email =e.NewValues["eml_ccEmail"].ToString();

        }
        catch
        { 
        
        }
        
        // When an existing row is edited, its own eml_id is excluded, so saving it unchanged does
        // not count as a duplicate of itself.
        if (!Grid.IsNewRowEditing)
        {                       
            string id = e.Keys[0].ToString();
            // Single quotes are doubled so each value fits inside the quoted literals of the
            // condition text given to GetFieldValue.
            string[,] emailFieldValue = oDBEngine.GetFieldValue("tbl_master_email", "eml_email", " eml_email='" + email.Replace("'", "''") + "' and eml_id<>'" + id.Replace("'", "''") + "'", 1);
            string wMailID = "";
            // The code treats "n" in the first cell as no match found; any other value is kept as
            // the matching address.
            if (emailFieldValue[0, 0] != "n")
                wMailID = emailFieldValue[0, 0];


            string[,] ccFieldValue = oDBEngine.GetFieldValue("tbl_master_email", "eml_ccEmail", " eml_ccEmail='" + cc_email.Replace("'", "''") + "' and eml_id<>'" + id.Replace("'", "''") + "'", 1);
            string ccMailID = "";
            if (ccFieldValue[0, 0] != "n")
                ccMailID = ccFieldValue[0, 0];


            // Either a match on email or a match on CC email is enough to block the save.
            if (wMailID == "" && ccMailID == "")
                return;
            else
                e.RowError = "Email Id Already Exists";
        }
        else
        {
            // New rows have no id yet, so any existing record with the same address counts as a
            // duplicate.
            string[,] emailFieldValue = oDBEngine.GetFieldValue("tbl_master_email", "eml_email", " eml_email='" + email.Replace("'", "''") + "'", 1);
            string wMailID = "";
            if (emailFieldValue[0, 0] != "n")
                wMailID = emailFieldValue[0, 0];


            string[,] ccFieldValue = oDBEngine.GetFieldValue("tbl_master_email", "eml_ccEmail", " eml_ccEmail='" + cc_email.Replace("'", "''") + "'", 1);
            string ccMailID = "";
            if (ccFieldValue[0, 0] != "n")
                ccMailID = ccFieldValue[0, 0];


            if (wMailID == "" && ccMailID == "")
                return;
            else
                e.RowError = "Email Id Already Exists";
        }

    }
    #endregion

    #region For checkinh mobile Number in phone grid
    /// <summary>
    /// Rows with type "Mobile" must have a number of exactly 10 characters, for example "98765"
    /// fails. Other phone types pass without checks.
    /// </summary>
    protected void PhoneGrid_RowValidating(object sender, ASPxDataValidationEventArgs e)
    {
        //For Phone Grid
        ASPxPageControl pageControl = ExchangeGrid.FindEditFormTemplateControl("pageControl") as ASPxPageControl;
        ASPxPageControl pc = pageControl.FindControl("ASPxPageControl2") as ASPxPageControl;
        ASPxGridView PhoneGrid = pc.FindControl("PhoneGrid") as ASPxGridView;
        
        
        string Type = Convert.ToString(e.NewValues["phf_type"]);
        if (Type == "Mobile")
        {
            string MobileNumber = Convert.ToString(e.NewValues["phf_phoneNumber"]);
            if (MobileNumber.Length != 10)
            {
                e.RowError = "Enter Valid Mobile Number";
            }
        }
        
    }
    #endregion
}
