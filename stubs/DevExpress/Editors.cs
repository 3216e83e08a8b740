// Stand-in for the DevExpress ASP.NET editors (v9 era): text box, combo box, date edit and page control.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.ASPxEditors
{
    public abstract class ASPxEditBase : ASPxWebControl, IPostBackDataHandler
    {
        public abstract object Value { get; set; }
        public bool ClientEnabled
        {
            get { return (bool?)ViewState["ClientEnabled"] ?? true; }
            set { ViewState["ClientEnabled"] = value; }
        }

        public virtual bool LoadPostData(string key, NameValueCollection post)
        {
            SetPosted(post[key]);
            // Returning false means the empty RaisePostDataChangedEvent is never called, so these
            // editors raise no change event from posted data, unlike DevExpress editors, which
            // raise ValueChanged when the posted value differs.
            return false;
        }

        public void RaisePostDataChangedEvent() { }
        protected abstract void SetPosted(string value);

        // An input named after the control; a disabled one still posts its value through a hidden twin
        protected void RenderInput(HtmlTextWriter w, string text)
        {
            string value = HttpUtility.HtmlAttributeEncode(text);
            if (ClientEnabled) w.Write("<input id='" + ClientID + "' name='" + UniqueID + "' value=\"" + value + "\"/>");
            else w.Write("<input id='" + ClientID + "' disabled='disabled' value=\"" + value + "\"/><input type='hidden' name='" + UniqueID + "' value=\"" + value + "\"/>");
            RenderClientObject(w, ",GetValue:function(){return document.getElementById('" + ClientID + "').value}");
        }
    }

    public class ASPxTextBox : ASPxEditBase
    {
        public string Text { get; set; }
        public override object Value { get { return Text; } set { Text = Convert.ToString(value); } }
        protected override void SetPosted(string value) { Text = value; }
        protected override void Render(HtmlTextWriter w) { RenderInput(w, Text); }
    }

    public class ASPxDateEdit : ASPxEditBase
    {
        object value;
        public string EditFormatString { get; set; }
        public override object Value { get { return value; } set { this.value = value; } }

        // Text follows EditFormatString, else the culture's date and time
        public string Text
        {
            get { return value is DateTime ? (EditFormatString != null ? ((DateTime)value).ToString(EditFormatString) : value.ToString()) : ""; }
            set
            {
                DateTime d;
                bool ok = EditFormatString != null ? DateTime.TryParseExact(value, EditFormatString, CultureInfo.CurrentCulture, DateTimeStyles.None, out d) : DateTime.TryParse(value, out d);
                this.value = ok ? (object)d : null;
            }
        }

        protected override void SetPosted(string posted) { Text = posted; }
        protected override void Render(HtmlTextWriter w) { RenderInput(w, Text); }
    }

    public class ListEditItem
    {
        public ListEditItem() { }
        public ListEditItem(string text, object value) { Text = text; Value = value; }
        public string Text { get; set; }
        public object Value { get; set; }
    }

    public class ListEditItemCollection : List<ListEditItem>
    {
        public void Add(string text, object value) { Add(new ListEditItem(text, value)); }
    }

    [ParseChildren(true), PersistChildren(false)]
    public class ASPxComboBox : ASPxEditBase
    {
        readonly ListEditItemCollection items = new ListEditItemCollection();
        object value;
        string kept;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ListEditItemCollection Items { get { return items; } }
        public string DataSourceID { get; set; }
        public string TextField { get; set; }
        public string ValueField { get; set; }
        public bool AutoPostBack { get; set; }
        public event EventHandler DataBound;
        public event EventHandler SelectedIndexChanged;
        public event CallbackEventHandlerBase Callback;

        public ListEditItem SelectedItem
        {
            get { return items.Find(i => Convert.ToString(i.Value) == Convert.ToString(value)); }
        }

        public override object Value
        {
            get { ListEditItem item = SelectedItem; return item != null ? item.Value : value; }
            set { this.value = value; }
        }

        public override void DataBind()
        {
            items.Clear();
            foreach (object row in SelectData(this, DataSourceID))
                items.Add(Convert.ToString(DataBinder.Eval(row, TextField)), DataBinder.Eval(row, ValueField));
            if (DataBound != null) DataBound(this, EventArgs.Empty);
        }

        // The items that a callback filled come back with the post, as the client keeps them
        public override bool LoadPostData(string key, NameValueCollection post)
        {
            kept = post[key + "$P"];
            if (!string.IsNullOrEmpty(kept))
            {
                items.Clear();
                foreach (string line in kept.Split('\n')) items.Add(line.Substring(line.IndexOf('\t') + 1), line.Substring(0, line.IndexOf('\t')));
            }
            return base.LoadPostData(key, post);
        }

        protected override void SetPosted(string posted) { value = posted; }

        protected override void OnCallback(string parameter)
        {
            if (Callback != null) Callback(this, new CallbackEventArgsBase(parameter));
            kept = string.Join("\n", items.ConvertAll(i => i.Value + "\t" + i.Text).ToArray());
        }

        protected override void OnCommand(string arg)
        {
            if (SelectedIndexChanged != null) SelectedIndexChanged(this, EventArgs.Empty);
        }

        protected override void Render(HtmlTextWriter w)
        {
            string change = AutoPostBack ? PostBack("S") : ClientSideEvents.SelectedIndexChanged != null ? "(" + ClientSideEvents.SelectedIndexChanged + ")(window." + ClientName + ",{})" : "";
            w.Write("<select id='" + ClientID + "' name='" + UniqueID + "' onchange=\"" + HttpUtility.HtmlAttributeEncode(change) + "\">");
            ListEditItem selected = SelectedItem;
            foreach (ListEditItem i in items)
                w.Write("<option value=\"" + HttpUtility.HtmlAttributeEncode(Convert.ToString(i.Value)) + "\"" + (i == selected ? " selected='selected'" : "") + ">" + HttpUtility.HtmlEncode(i.Text) + "</option>");
            w.Write("</select><input type='hidden' name='" + UniqueID + "$P' value=\"" + HttpUtility.HtmlAttributeEncode(kept) + "\"/>");
            RenderClientObject(w, ",GetValue:function(){return document.getElementById('" + ClientID + "').value}");
        }
    }
}

namespace DevExpress.Web.ASPxTabControl
{
    /// <summary>
    /// The empty body renders as a plain WebControl span around the child controls, with no tab
    /// strip and no switching between pages, unlike DevExpress, which shows tab headers and one
    /// active page at a time.
    /// </summary>
    [ParseChildren(false), PersistChildren(true)]
    public class ASPxPageControl : WebControl, INamingContainer
    {
    }

    // Every tab page is rendered, one after the other
    [ParseChildren(false), PersistChildren(true)]
    public class TabPage : WebControl
    {
    }
}
