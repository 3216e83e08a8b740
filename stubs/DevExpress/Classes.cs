// Stand-in for the DevExpress ASP.NET controls (v9 era): the base of the controls, callbacks and client objects.
// Plain HTML and ordinary postbacks; PerformCallback(arg) on a client object posts the page back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web
{
    public delegate void CallbackEventHandlerBase(object source, CallbackEventArgsBase e);

    public class CallbackEventArgsBase : EventArgs
    {
        public CallbackEventArgsBase(string parameter) { Parameter = parameter; }
        public string Parameter { get; private set; }
    }
}

namespace DevExpress.Web.ASPxClasses
{
    public delegate void CustomJSPropertiesEventHandler(object sender, CustomJSPropertiesEventArgs e);

    public class CustomJSPropertiesEventArgs : EventArgs
    {
        public readonly Dictionary<string, object> Properties = new Dictionary<string, object>();
    }

    public class ClientSideEvents
    {
        public string EndCallback { get; set; }
        public string SelectedIndexChanged { get; set; }
    }

    public abstract class ASPxWebControl : WebControl, IPostBackEventHandler
    {
        readonly ClientSideEvents events = new ClientSideEvents();
        protected string callbackArg;

        public string ClientInstanceName { get; set; }
        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ClientSideEvents ClientSideEvents { get { return events; } }
        public event CustomJSPropertiesEventHandler CustomJSProperties;

        protected string ClientName { get { return ClientInstanceName ?? ClientID; } }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.ClientScript.GetPostBackEventReference(this, "");
        }

        protected string PostBack(string arg)
        {
            return Page.ClientScript.GetPostBackEventReference(this, arg);
        }

        // The client object: cp... properties, PerformCallback, and EndCallback after this control's callback
        protected void RenderClientObject(HtmlTextWriter w, string members)
        {
            var e = new CustomJSPropertiesEventArgs();
            if (CustomJSProperties != null) CustomJSProperties(this, e);
            var s = new StringBuilder("<script>var " + ClientName + "={");
            foreach (var p in e.Properties) s.Append(p.Key + ":'" + HttpUtility.JavaScriptStringEncode(Convert.ToString(p.Value)) + "',");
            // PerformCallback posts the whole page back here, and EndCallback runs on the next
            // page load; the real DevExpress controls send an asynchronous callback without a full
            // postback.
            s.Append("PerformCallback:function(a){__doPostBack('" + UniqueID + "','C'+a)}" + members + "};");
            if (callbackArg != null && events.EndCallback != null)
                s.Append("window.addEventListener('load',function(){(" + events.EndCallback + ")(" + ClientName + ",{})});");
            w.Write(s.Append("</script>").ToString());
        }

        public void RaisePostBackEvent(string arg)
        {
            if (arg.StartsWith("C"))
            {
                callbackArg = arg.Substring(1);
                OnCallback(callbackArg);
            }
            else OnCommand(arg);
        }

        protected virtual void OnCallback(string parameter) { }
        protected virtual void OnCommand(string arg) { }

        // The rows of a data source control found by its ID from this control's naming containers up
        internal static IDataSource FindDataSource(Control from, string id)
        {
            Control ds = null;
            for (Control n = from; ds == null && n != null; n = n.NamingContainer) ds = n.FindControl(id);
            return (IDataSource)ds;
        }

        internal static IEnumerable SelectData(Control from, string id)
        {
            IEnumerable rows = null;
            FindDataSource(from, id).GetView("").Select(DataSourceSelectArguments.Empty, delegate(IEnumerable d) { rows = d; });
            return rows;
        }
    }
}

namespace DevExpress.Web.ASPxClasses.Internal
{
    public class InternalHyperLink : HyperLink { }
}

// Namespaces that exchange.aspx.cs imports and uses nothing from
namespace DevExpress.Data { class Placeholder { } }
namespace DevExpress.Web.ASPxHiddenField { class Placeholder { } }
namespace DevExpress.Web.ASPxPanel { class Placeholder { } }
namespace DevExpress.Web.ASPxPopupControl { class Placeholder { } }
namespace DevExpress.Web.ASPxRoundPanel { class Placeholder { } }
