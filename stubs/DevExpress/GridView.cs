// Stand-in for the DevExpress ASPxGridView (v9 era): a table of the data source's rows, a filter row,
// New/Edit/Delete links, the EditForm template, and the exporter. The grid's state (the row being edited,
// the filter) travels in a hidden field, so that a grid inside another grid's edit form keeps working.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxClasses;
using DevExpress.Web.ASPxClasses.Internal;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView.Rendering;
using DevExpress.Web.Data;

namespace DevExpress.Web.Data
{
    public delegate void ASPxDataValidationEventHandler(object sender, ASPxDataValidationEventArgs e);

    public class ASPxDataValidationEventArgs : EventArgs
    {
        public ASPxDataValidationEventArgs(OrderedDictionary newValues, OrderedDictionary keys) { NewValues = newValues; Keys = keys; }
        public OrderedDictionary NewValues { get; private set; }
        public OrderedDictionary Keys { get; private set; }
        public string RowError { get; set; }
    }
}

namespace DevExpress.Web.ASPxGridView.Rendering
{
    public class GridViewTableCommandCell : TableCell { }

    public class GridViewCommandColumnButtonControl : WebControl
    {
        public GridViewCommandColumnButtonControl(string text, string url) : base(HtmlTextWriterTag.Span)
        {
            Controls.Add(new InternalHyperLink { Text = text, NavigateUrl = url });
        }
    }
}

namespace DevExpress.Web.ASPxGridView
{
    public enum GridViewRowType { Data }
    public enum GridViewTemplateReplacementType { EditFormEditors, EditFormUpdateButton, EditFormCancelButton }

    public delegate void ASPxGridViewTableRowEventHandler(object sender, ASPxGridViewTableRowEventArgs e);
    public delegate void ASPxGridViewEditorEventHandler(object sender, ASPxGridViewEditorEventArgs e);
    public delegate void ASPxGridViewEditFormEventHandler(object sender, ASPxGridViewEditFormEventArgs e);
    public delegate void ASPxGridViewCustomCallbackEventHandler(object sender, ASPxGridViewCustomCallbackEventArgs e);

    public class ASPxGridViewTableRowEventArgs : EventArgs
    {
        public ASPxGridViewTableRowEventArgs(TableRow row) { Row = row; }
        /// <summary>
        /// RowType is always Data, and HtmlRowCreated is raised only for data rows, unlike
        /// DevExpress, whose grid also raises it for header, group, footer and other rows and
        /// reports their type here.
        /// </summary>
        public GridViewRowType RowType { get { return GridViewRowType.Data; } }
        public TableRow Row { get; private set; }
    }

    public class ASPxGridViewEditorEventArgs : EventArgs
    {
        public ASPxGridViewEditorEventArgs(GridViewDataColumn column, ASPxEditBase editor, object keyValue) { Column = column; Editor = editor; KeyValue = keyValue; }
        public GridViewDataColumn Column { get; private set; }
        public ASPxEditBase Editor { get; private set; }
        public object KeyValue { get; private set; }
    }

    public class ASPxGridViewEditFormEventArgs : EventArgs { }

    public class ASPxGridViewCustomCallbackEventArgs : EventArgs
    {
        public ASPxGridViewCustomCallbackEventArgs(string parameters) { Parameters = parameters; }
        public string Parameters { get; private set; }
    }

    [ParseChildren(true)]
    public abstract class GridViewColumn
    {
        protected GridViewColumn() { Visible = true; }
        public string Caption { get; set; }
        public bool Visible { get; set; }
    }

    public class GridViewCommandColumn : GridViewColumn { }

    public class GridViewDataColumn : GridViewColumn
    {
        public string FieldName { get; set; }
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridViewDataItemTemplateContainer))]
        public ITemplate DataItemTemplate { get; set; }
        internal virtual ASPxEditBase CreateEditor() { return new ASPxTextBox(); }
    }

    public class GridViewDataTextColumn : GridViewDataColumn { }

    public class ComboBoxProperties
    {
        readonly ClientSideEvents events = new ClientSideEvents();
        public string DataSourceID { get; set; }
        public string TextField { get; set; }
        public string ValueField { get; set; }
        public string ClientInstanceName { get; set; }
        public ClientSideEvents ClientSideEvents { get { return events; } }
    }

    public class GridViewDataComboBoxColumn : GridViewDataColumn
    {
        readonly ComboBoxProperties properties = new ComboBoxProperties();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ComboBoxProperties PropertiesComboBox { get { return properties; } }

        internal override ASPxEditBase CreateEditor()
        {
            var c = new ASPxComboBox { DataSourceID = properties.DataSourceID, TextField = properties.TextField, ValueField = properties.ValueField, ClientInstanceName = properties.ClientInstanceName };
            c.ClientSideEvents.SelectedIndexChanged = properties.ClientSideEvents.SelectedIndexChanged;
            return c;
        }
    }

    public class GridViewColumnCollection : List<GridViewColumn> { }

    public class GridViewEditFormTemplateContainer : Control, INamingContainer
    {
        public object KeyValue { get; internal set; }
    }

    public class GridViewDataItemTemplateContainer : Control, IDataItemContainer, INamingContainer
    {
        public object DataItem { get; internal set; }
        public int DataItemIndex { get; internal set; }
        public int DisplayIndex { get { return DataItemIndex; } }
    }

    public class GridViewTemplates
    {
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridViewEditFormTemplateContainer))]
        public ITemplate EditForm { get; set; }
    }

    public class GridViewSettings
    {
        public bool ShowFilterRow { get; set; }
    }

    public class ASPxGridViewTemplateReplacement : Control
    {
        public GridViewTemplateReplacementType ReplacementType { get; set; }
    }

    [ParseChildren(true), PersistChildren(false)]
    public class ASPxGridView : ASPxWebControl, INamingContainer
    {
        readonly GridViewColumnCollection columns = new GridViewColumnCollection();
        readonly GridViewTemplates templates = new GridViewTemplates();
        readonly GridViewSettings settings = new GridViewSettings();
        readonly Dictionary<string, ASPxEditBase> editors = new Dictionary<string, ASPxEditBase>();
        string filter = "", editKey;
        bool isNew, dirty;
        DataView view;
        GridViewEditFormTemplateContainer form;

        public string DataSourceID { get; set; }
        public object DataSource { get; set; }
        public string KeyFieldName { get; set; }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridViewColumnCollection Columns { get { return columns; } }
        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridViewTemplates Templates { get { return templates; } }
        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridViewSettings Settings { get { return settings; } }
        /// <summary>
        /// The expression is applied as a DataView RowFilter, so it takes DataView syntax rather
        /// than the DevExpress criteria language; setting it marks the grid to be rebuilt in
        /// OnPreRender.
        /// </summary>
        public string FilterExpression { get { return filter; } set { filter = value ?? ""; dirty = true; } }
        public bool IsNewRowEditing { get { return isNew; } }

        public event ASPxGridViewTableRowEventHandler HtmlRowCreated;
        public event ASPxGridViewEditorEventHandler CellEditorInitialize;
        public event ASPxGridViewEditFormEventHandler HtmlEditFormCreated;
        public event ASPxGridViewCustomCallbackEventHandler CustomCallback;
        public event ASPxDataValidationEventHandler RowValidating;
        public event EventHandler BeforePerformDataSelect;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            string state = Page.IsPostBack && !Context.Items.Contains(this.GetType()) ? Page.Request.Form[UniqueID + "$S"] : null;
            if (state != null)
            {
                string[] p = state.Split(new[] { '|' }, 4);
                editKey = p[0] == "" ? null : p[0];
                isNew = p[1] == "1";
                settings.ShowFilterRow |= p[2] == "1";
                filter = p[3];
            }
            if (DataSourceID != null) Build();
        }

        public override void DataBind()
        {
            Build();
        }

        protected override void OnPreRender(EventArgs e)
        {
            if (dirty)
            {
                // grids built anew in the edit form start from their markup, not from the posted state
                Context.Items[this.GetType()] = true;
                Build();
            }
            base.OnPreRender(e);
        }

        void Build()
        {
            dirty = false;
            Controls.Clear();
            editors.Clear();
            form = null;
            if (BeforePerformDataSelect != null) BeforePerformDataSelect(this, EventArgs.Empty);
            DataView selected = DataSourceID != null ? (DataView)SelectData(this, DataSourceID) : null;
            DataTable table = selected != null ? selected.Table : (DataTable)DataSource;
            view = new DataView(table ?? new DataTable()) { RowFilter = filter };
            List<GridViewColumn> visible = columns.Where(c => c.Visible).ToList();
            if (isNew) AddForm(null, visible.Count);
            for (int n = 0; n < view.Count; n++)
            {
                DataRowView r = view[n];
                string key = KeyFieldName != null ? Convert.ToString(r[KeyFieldName]) : n.ToString();
                var tr = new TableRow();
                foreach (GridViewColumn c in visible)
                {
                    var data = c as GridViewDataColumn;
                    TableCell cell = data == null ? new GridViewTableCommandCell() : new TableCell();
                    // Every command column gets Edit and Delete links on each row, and New in the
                    // header whenever KeyFieldName is set, unlike DevExpress, which shows only the
                    // command buttons made visible on the column.
                    if (data == null)
                        foreach (string cmd in new[] { "Edit", "Delete" })
                            cell.Controls.Add(new GridViewCommandColumnButtonControl(cmd, "javascript:" + PostBack(cmd + "|" + key)));
                    else if (data.DataItemTemplate != null)
                    {
                        var item = new GridViewDataItemTemplateContainer { DataItem = r, DataItemIndex = n };
                        data.DataItemTemplate.InstantiateIn(item);
                        cell.Controls.Add(item);
                    }
                    else cell.Text = HttpUtility.HtmlEncode(Convert.ToString(r[data.FieldName]));
                    tr.Cells.Add(cell);
                }
                Controls.Add(tr);
                tr.DataBind();
                if (HtmlRowCreated != null) HtmlRowCreated(this, new ASPxGridViewTableRowEventArgs(tr));
                if (key == editKey) AddForm(r, visible.Count);
            }
        }

        void AddForm(DataRowView row, int span)
        {
            form = new GridViewEditFormTemplateContainer { ID = "ef", KeyValue = row == null ? null : row[KeyFieldName] };
            // With no EditForm template this throws, unlike DevExpress, which falls back to its
            // built-in edit form.
            templates.EditForm.InstantiateIn(form);
            var tr = new TableRow();
            tr.Cells.Add(new TableCell { ColumnSpan = span });
            tr.Cells[0].Controls.Add(form);
            Controls.Add(tr);
            foreach (ASPxGridViewTemplateReplacement rep in Descendants(form).OfType<ASPxGridViewTemplateReplacement>().ToList())
            {
                if (rep.ReplacementType == GridViewTemplateReplacementType.EditFormUpdateButton) rep.Controls.Add(Link("Update", "Update|"));
                else if (rep.ReplacementType == GridViewTemplateReplacementType.EditFormCancelButton) rep.Controls.Add(Link("Cancel", "Cancel|"));
                else
                    foreach (GridViewDataColumn c in columns.OfType<GridViewDataColumn>())
                    {
                        ASPxEditBase editor = c.CreateEditor();
                        editor.ID = c.FieldName;
                        rep.Controls.Add(new LiteralControl("<div>" + HttpUtility.HtmlEncode(c.Caption ?? c.FieldName) + " "));
                        rep.Controls.Add(editor);
                        rep.Controls.Add(new LiteralControl("</div>"));
                        editors[c.FieldName] = editor;
                        if (CellEditorInitialize != null) CellEditorInitialize(this, new ASPxGridViewEditorEventArgs(c, editor, form.KeyValue));
                        var combo = editor as ASPxComboBox;
                        if (combo != null && combo.DataSourceID != null) combo.DataBind();
                        if (row != null) editor.Value = row[c.FieldName] is DBNull ? null : row[c.FieldName];
                    }
            }
            if (HtmlEditFormCreated != null) HtmlEditFormCreated(this, new ASPxGridViewEditFormEventArgs());
        }

        static IEnumerable<Control> Descendants(Control c)
        {
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control d in Descendants(child)) yield return d;
            }
        }

        LiteralControl Link(string text, string arg)
        {
            return new LiteralControl("<a href=\"javascript:" + HttpUtility.HtmlAttributeEncode(PostBack(arg)) + "\">" + text + "</a> ");
        }

        public Control FindEditFormTemplateControl(string id)
        {
            return form == null ? null : form.FindControl(id);
        }

        public object GetRowValues(int visibleIndex, string[] fieldNames)
        {
            // Only the value of the first field name is returned, from the filtered view, unlike
            // DevExpress, which returns an array of values when several field names are given.
            return visibleIndex < view.Count ? view[visibleIndex][fieldNames[0]] : null;
        }

        public object GetRowValuesByKeyValue(object keyValue, string[] fieldNames)
        {
            foreach (DataRowView r in view)
                if (Convert.ToString(r[KeyFieldName]) == Convert.ToString(keyValue)) return r[fieldNames[0]];
            return null;
        }

        // The key of the row whose edit form holds this grid
        public object GetMasterRowKeyValue()
        {
            for (Control c = Parent; c != null; c = c.Parent)
                if (c is GridViewEditFormTemplateContainer) return ((GridViewEditFormTemplateContainer)c).KeyValue;
            return null;
        }

        internal List<GridViewDataColumn> ExportColumns { get { return columns.OfType<GridViewDataColumn>().Where(c => c.Visible).ToList(); } }
        internal DataView Rows { get { return view; } }

        protected override void OnCallback(string parameter)
        {
            if (CustomCallback != null) CustomCallback(this, new ASPxGridViewCustomCallbackEventArgs(parameter));
            dirty = true;
        }

        protected override void OnCommand(string arg)
        {
            string[] p = arg.Split(new[] { '|' }, 2);
            DataSourceView source = DataSourceID != null ? FindDataSource(this, DataSourceID).GetView("") : null;
            DataSourceViewOperationCallback done = delegate(int affected, Exception ex) { return ex == null; };
            var keys = new OrderedDictionary();
            if (KeyFieldName != null) keys[KeyFieldName] = p[0] == "Delete" ? p[1] : editKey;
            if (p[0] == "Edit") { editKey = p[1]; isNew = false; }
            else if (p[0] == "New") { isNew = true; editKey = null; }
            else if (p[0] == "Cancel") { isNew = false; editKey = null; }
            else if (p[0] == "Delete") source.Delete(keys, null, done);
            else if (p[0] == "Update")
            {
                var values = new OrderedDictionary();
                foreach (var ed in editors) values[ed.Key] = "".Equals(ed.Value.Value) ? null : ed.Value.Value;
                var e = new ASPxDataValidationEventArgs(values, isNew ? new OrderedDictionary() : keys);
                if (RowValidating != null) RowValidating(this, e);
                if (e.RowError != null)
                {
                    form.Parent.Controls.AddAt(0, new LiteralControl("<p>" + HttpUtility.HtmlEncode(e.RowError) + "</p>"));
                    return;
                }
                if (isNew) source.Insert(values, done);
                else source.Update(keys, values, null, done);
                isNew = false;
                editKey = null;
            }
            else if (p[0] == "Filter")
            {
                var parts = new List<string>();
                int i = 0;
                foreach (GridViewDataColumn c in ExportColumns)
                {
                    string v = Page.Request.Form[UniqueID + "$F" + i++];
                    if (!string.IsNullOrEmpty(v))
                        parts.Add("Convert([" + c.FieldName + "], 'System.String') LIKE '*" + string.Concat(v.Select(ch => "[]*%".IndexOf(ch) >= 0 ? "[" + ch + "]" : ch == '\'' ? "''" : ch.ToString()).ToArray()) + "*'");
                }
                filter = string.Join(" AND ", parts.ToArray());
            }
            dirty = true;
        }

        protected override void Render(HtmlTextWriter w)
        {
            RenderClientObject(w, "");
            w.Write("<input type='hidden' name='" + UniqueID + "$S' value=\"" + HttpUtility.HtmlAttributeEncode(editKey + "|" + (isNew ? 1 : 0) + "|" + (settings.ShowFilterRow ? 1 : 0) + "|" + filter) + "\"/>");
            w.Write("<table id='" + ClientID + "' border='1'><tr>");
            List<GridViewColumn> visible = columns.Where(c => c.Visible).ToList();
            foreach (GridViewColumn c in visible)
                w.Write("<th>" + (c is GridViewCommandColumn ? (KeyFieldName != null ? Link("New", "New|").Text : "") : HttpUtility.HtmlEncode(c.Caption ?? ((GridViewDataColumn)c).FieldName)) + "</th>");
            w.Write("</tr>");
            if (settings.ShowFilterRow)
            {
                w.Write("<tr>");
                int i = 0;
                foreach (GridViewColumn c in visible)
                {
                    string name = UniqueID + "$F" + i;
                    w.Write("<td>" + (c is GridViewCommandColumn ? Link("Apply", "Filter|").Text
                        : "<input name='" + name + "' value=\"" + HttpUtility.HtmlAttributeEncode(filter == "" ? "" : Page.Request.Form[name]) + "\"/>") + "</td>");
                    if (!(c is GridViewCommandColumn)) i++;
                }
                w.Write("</tr>");
            }
            RenderChildren(w);
            w.Write("</table>");
        }
    }
}

namespace DevExpress.Web.ASPxGridView.Export
{
    // Sends the grid's rows, as filtered, as a download: PDF, XLS (SpreadsheetML), RTF or CSV
    public class ASPxGridViewExporter : Control
    {
        public string GridViewID { get; set; }

        List<string[]> Lines()
        {
            var grid = (ASPxGridView)NamingContainer.FindControl(GridViewID);
            var cols = grid.ExportColumns;
            var lines = new List<string[]> { cols.Select(c => c.Caption ?? c.FieldName).ToArray() };
            foreach (DataRowView r in grid.Rows) lines.Add(cols.Select(c => Convert.ToString(r[c.FieldName])).ToArray());
            return lines;
        }

        void Send(string contentType, string extension, string body)
        {
            HttpResponse r = Page.Response;
            r.Clear();
            r.ContentType = contentType;
            r.AddHeader("Content-Disposition", "attachment; filename=" + GridViewID + "." + extension);
            r.BinaryWrite(Encoding.UTF8.GetBytes(body));
            r.End();
        }

        public void WriteCsvToResponse()
        {
            Send("text/csv", "csv", string.Join("\r\n", Lines().Select(l => string.Join(",", l.Select(v => "\"" + v.Replace("\"", "\"\"") + "\"").ToArray())).ToArray()) + "\r\n");
        }

        public void WriteXlsToResponse()
        {
            // The workbook is SpreadsheetML XML in which every cell is typed String, so numbers
            // and dates arrive as text, unlike DevExpress, which writes a binary xls file.
            var s = new StringBuilder("<?xml version=\"1.0\"?><?mso-application progid=\"Excel.Sheet\"?><Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\"><Worksheet ss:Name=\"" + GridViewID + "\"><Table>");
            foreach (string[] l in Lines())
                s.Append("<Row>" + string.Concat(l.Select(v => "<Cell><Data ss:Type=\"String\">" + HttpUtility.HtmlEncode(v) + "</Data></Cell>").ToArray()) + "</Row>");
            Send("application/vnd.ms-excel", "xls", s.Append("</Table></Worksheet></Workbook>").ToString());
        }

        public void WriteRtfToResponse()
        {
            var s = new StringBuilder("{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0 Arial;}}\\f0\\fs20\n");
            foreach (string[] l in Lines())
            {
                foreach (char ch in string.Join("\t", l))
                    s.Append(ch == '\t' ? "\\tab " : ch == '\\' || ch == '{' || ch == '}' ? "\\" + ch : ch > 127 ? "\\u" + (short)ch + "?" : ch.ToString());
                s.Append("\\par\n");
            }
            Send("application/rtf", "rtf", s.Append("}").ToString());
        }

        // One page as tall as the rows need
        public void WritePdfToResponse()
        {
            List<string[]> lines = Lines();
            var text = new StringBuilder("BT /F1 9 Tf 30 " + (lines.Count * 12 + 20) + " Td 12 TL\n");
            foreach (string[] l in lines)
                text.Append("(" + new string(string.Join("   |   ", l).Select(ch => ch > 126 ? '?' : ch).ToArray()).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") Tj T*\n");
            string[] objects = { "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 " + (lines.Count * 12 + 40) + "] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>", "<< /Length " + (text.Length + 2) + " >>\nstream\n" + text + "ET\nendstream" };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 6\n0000000000 65535 f \n");
            foreach (int o in offsets) pdf.Append(o.ToString("D10") + " 00000 n \n");
            pdf.Append("trailer\n<< /Size 6 /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            Send("application/pdf", "pdf", pdf.ToString());
        }
    }
}
