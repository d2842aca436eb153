// Stand-in for the Welririx platform: the applet (screen controller) base and its context.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web.Events
{
    /// <summary>Called with the values a child applet returns.</summary>
    public delegate Result EventDelegate(params object[] parameters);
}

namespace Welririx.UI.Web
{
    public class Moniker
    {
        public string MonikerName { get; internal set; }
    }

    public class VisualContext
    {
        /// <summary>Id of the control that raised the event.</summary>
        public string SourceID { get; internal set; }
        public Controls.Page Page { get; internal set; }
        public Moniker Moniker { get; } = new Moniker();
        public string InstanceId { get; internal set; }
    }

    public abstract class VisualApplet
    {
        private static readonly Dictionary<string, Dictionary<string, string>> m_strings = new Dictionary<string, Dictionary<string, string>>();
        private readonly Dictionary<string, object> m_state = new Dictionary<string, object>();
        private string m_lookupView;

        internal AppletHost Host { get; set; }
        internal EventDelegate OnReturn { get; set; }
        internal VisualApplet Parent { get; set; }

        public IAccessUserBase CurrentUser { get; internal set; }
        public ComponentList CompList { get; } = new ComponentList();
        public VisualContext VContext { get; } = new VisualContext();
        public Controls.Page Page { get { return VContext.Page; } }

        /// <summary>The namespace without Welririx., dots as slashes: Inventory/Audits.</summary>
        public string PagePath { get { return GetType().Namespace.Substring("Welririx.".Length).Replace('.', '/'); } }

        protected virtual string PageUrl { get { return m_lookupView; } }

        #region Life cycle

        protected internal virtual Result SetDefaultValues()
        {
            return Result.Success;
        }

        /// <summary>Shows the lookup view again, if one was shown.</summary>
        public virtual Result InitView()
        {
            return m_lookupView == null ? Result.Success : ShowView(m_lookupView);
        }

        public virtual Result InitView(object arg)
        {
            return InitView();
        }

        /// <summary>Shows a lookup view (.ascx).</summary>
        protected Result InitView(bool modal, string ascx)
        {
            m_lookupView = ascx;
            return ShowView(ascx);
        }

        protected internal virtual Result InitialLoad()
        {
            return Result.Success;
        }

        protected internal virtual void CleanUpStateSettings()
        {
            m_state.Clear();
        }

        protected Result OpenWindow(string url, int width, int height)
        {
            return ShowView(url);
        }

        protected Result OpenModalWindow(string url, int width, int height, string title)
        {
            return ShowView(url);
        }

        protected Result SetViewPage(string url)
        {
            return ShowView(url);
        }

        private Result ShowView(string path)
        {
            Control view = ViewLoader.Load(path);
            Controls.Page page = view as Controls.Page;
            if (page == null)
            {
                page = new Controls.Page();
                page.Controls.Add(view);
            }
            page.ViewPage = Path.GetFileName(path);
            page.Applet = this;
            VContext.Page = page;
            Host.Write("VIEW " + path);

            Result res = InitialLoad();
            ShowBoundValues();
            return res;
        }

        /// <summary>Shows the properties of components bound to controls.</summary>
        internal virtual void ShowBoundValues()
        {
        }

        /// <summary>Writes a control's value to the property it is bound to.</summary>
        internal virtual void OnControlValueSet(IValueControl control)
        {
        }

        #endregion

        #region Child applets

        protected Result CallChildApplet(string typeName, EventDelegate onReturn, params object[] args)
        {
            return Host.Open(this, typeName, onReturn, args);
        }

        /// <summary>Closes this applet and hands the values to the parent's delegate.</summary>
        protected Result CloseModalView(params object[] values)
        {
            return Host.CloseApplet(this, values);
        }

        #endregion

        #region Controls

        internal IEnumerable<Control> AllControls()
        {
            Stack<Control> stack = new Stack<Control>();
            if (Page != null) stack.Push(Page);
            while (stack.Count > 0)
            {
                Control control = stack.Pop();
                yield return control;
                foreach (Control child in control.Controls.Cast<Control>().Reverse())
                    stack.Push(child);
            }
        }

        /// <summary>A control by its plain id or its decorated name.</summary>
        public Control FindControl(string id)
        {
            return AllControls().FirstOrDefault(c => c.ID != null && (c.ID == id || c.ClientID == id));
        }

        /// <summary>The control's ClientID, e.g. AuditLookup_gdAuditLookup.</summary>
        protected string GetDecoratedName(string id)
        {
            Control control = FindControl(id);
            return control == null ? id : control.ClientID;
        }

        protected object GetControlValue(string name)
        {
            IValueControl control = FindControl(name) as IValueControl;
            return control == null ? null : control.Value;
        }

        protected object GetControlValueContaining(string part)
        {
            IValueControl control = AllControls().OfType<IValueControl>().FirstOrDefault(c => ((Control)c).ClientID.Contains(part));
            return control == null ? null : control.Value;
        }

        protected internal Result SetControlValue(string name, object value)
        {
            return SetValue(FindControl(name) as IValueControl, name, value);
        }

        protected Result SetControlValueContaining(string part, object value)
        {
            return SetValue(AllControls().OfType<IValueControl>().FirstOrDefault(c => ((Control)c).ClientID.Contains(part)), part, value);
        }

        private Result SetValue(IValueControl control, string name, object value)
        {
            if (control == null)
                return new Result(30401, ResultSeverity.Error, "No control " + name);
            control.Value = value;
            OnControlValueSet(control);
            return Result.Success;
        }

        protected void EnableControl(string id, bool enable)
        {
            ((System.Web.UI.WebControls.WebControl)FindControl(id)).Enabled = enable;
        }

        /// <summary>Required controls must have a value; each one without gets a validation message.</summary>
        protected bool ValidatePageControls()
        {
            bool valid = true;
            foreach (IValueControl control in AllControls().OfType<IValueControl>())
            {
                bool required = control is EditBox ? ((EditBox)control).Required : control is RadioList && ((RadioList)control).Required;
                if (required && Convert.ToString(control.Value) == "")
                {
                    Page.AddCommand(new CmdSetValidationMsg(((Control)control).ClientID, "A value is required."));
                    valid = false;
                }
            }
            return valid;
        }

        protected Result ValidateChildApplets()
        {
            return Result.Success;
        }

        #endregion

        #region Messages and strings

        protected Result OpenMessageBox(string text)
        {
            Host.Write("MESSAGE " + text);
            return Result.Success;
        }

        protected void OpenErrorBox(Exception exception)
        {
            Host.Write("ERROR " + exception.Message);
        }

        /// <summary>The local string of the key (Strings.resx in the view folder), args filling {0}...</summary>
        protected string LoadLocalString(string key, params string[] args)
        {
            string text = key;
            LoadLocalString(ref text, key, args);
            return text;
        }

        protected Result LoadLocalString(ref string text, string key, params string[] args)
        {
            Dictionary<string, string> strings;
            lock (m_strings)
            {
                if (!m_strings.TryGetValue(PagePath, out strings))
                {
                    string file = Path.Combine(ViewLoader.WebRoot, PagePath, "Strings.resx");
                    strings = File.Exists(file)
                        ? XElement.Load(file).Elements("data").ToDictionary(d => (string)d.Attribute("name"), d => (string)d.Element("value"))
                        : new Dictionary<string, string>();
                    m_strings[PagePath] = strings;
                }
            }

            string value;
            if (!strings.TryGetValue(key, out value))
            {
                text = key;
                return new Result(30402, ResultSeverity.Warning, "No local string " + key);
            }
            text = args != null && args.Length > 0 ? string.Format(value, args) : value;
            return Result.Success;
        }

        #endregion

        #region State, rights and components

        protected void SaveStateValue(string key, object value)
        {
            m_state[key] = value;
        }

        protected object GetStateValue(string key)
        {
            object value;
            return m_state.TryGetValue(key, out value) ? value : null;
        }

        protected void ClearStateValue(string key)
        {
            m_state.Remove(key);
        }

        protected bool HasRight(int rightNo)
        {
            return CurrentUser.HasRight(rightNo);
        }

        protected object NewComponent(string typeName)
        {
            return ServerApplication.NewComponent(typeName, null, CurrentUser);
        }

        /// <summary>Creates class X for the interface IX, in the interface's namespace.</summary>
        protected T NewComponent<T>()
        {
            return (T)NewComponent(typeof(T).Namespace + "." + typeof(T).Name.Substring(1));
        }

        #endregion
    }

    public abstract class ChildVisualApplet : VisualApplet
    {
    }
}
