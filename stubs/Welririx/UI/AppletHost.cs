// Stand-in for the Welririx platform: the host that starts applets, passes the user's input to them
// and writes what a browser would show, one line each (VIEW, MESSAGE, ERROR, VALIDATION, COMMAND, OPEN, CLOSE, rows).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
    public class AppletHost
    {
        private readonly List<VisualApplet> m_applets = new List<VisualApplet>();
        private readonly TextWriter m_writer;
        private int m_instances;

        public IAccessUserBase User { get; private set; }
        public List<string> Output { get; } = new List<string>();

        /// <summary>The applet on top, whose view is shown.</summary>
        public VisualApplet Current { get { return m_applets.LastOrDefault(); } }

        public AppletHost(IAccessUserBase user, TextWriter writer = null)
        {
            User = user;
            m_writer = writer;
        }

        internal void Write(string line)
        {
            Output.Add(line);
            if (m_writer != null)
                m_writer.WriteLine(line);
        }

        #region What the user does

        /// <summary>Starts an applet, with an argument when one is given.</summary>
        public Result Start(string typeName, params object[] args)
        {
            return Report(() => Open(null, typeName, null, args));
        }

        /// <summary>A click on a button or menu command: the applet's public method of that name.</summary>
        public Result Invoke(string method, string sourceId = null)
        {
            VisualApplet applet = Current;
            MethodInfo info = applet.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (info == null)
                return Report(() => new Result(30404, ResultSeverity.Error, "No command " + method));

            applet.VContext.SourceID = sourceId;
            return Report(() => (Result)info.Invoke(applet, null));
        }

        /// <summary>A value typed into a control.</summary>
        public Result SetValue(string controlId, object value)
        {
            return Current.SetControlValue(controlId, value);
        }

        /// <summary>Rows selected in a grid; a grid with a SelectMethod runs it.</summary>
        public Result Select(string gridId, params int[] rows)
        {
            Grid grid = (Grid)Current.FindControl(gridId);
            grid.State.Select(rows);
            return grid.SelectMethod == null ? Result.Success : Invoke(grid.SelectMethod, gridId);
        }

        /// <summary>A cell of a grid row edited.</summary>
        public Result Edit(string gridId, int row, string commonId, object value)
        {
            ((Grid)Current.FindControl(gridId)).State.Edit(row, commonId, value);
            return Result.Success;
        }

        /// <summary>The user closes the window: the parent gets no values.</summary>
        public Result Close()
        {
            return Report(() => CloseApplet(Current, null));
        }

        public Result Next()
        {
            InfoViewerApplet viewer = (InfoViewerApplet)Current;
            return Report(() => viewer.InfoNextButtonClicked(viewer.InfoKey, false));
        }

        public Result Previous()
        {
            InfoViewerApplet viewer = (InfoViewerApplet)Current;
            return Report(() => viewer.InfoPreviousButtonClicked(viewer.InfoKey, false));
        }

        #endregion

        #region Applets

        internal Result Open(VisualApplet parent, string typeName, EventDelegate onReturn, object[] args)
        {
            Type type = ServerApplication.FindType(typeName);
            if (type == null)
                return new Result(30405, ResultSeverity.Error, "No applet " + typeName);

            VisualApplet applet = (VisualApplet)Activator.CreateInstance(type);
            applet.Host = this;
            applet.CurrentUser = User;
            applet.Parent = parent;
            applet.OnReturn = onReturn;
            applet.VContext.Moniker.MonikerName = typeName;
            applet.VContext.InstanceId = (++m_instances).ToString();
            m_applets.Add(applet);
            Write("OPEN " + typeName);

            Result res = applet.SetDefaultValues();
            if (res.IsSuccess)
                res = args != null && args.Length > 0 ? applet.InitView(args[0]) : applet.InitView();
            return res;
        }

        internal Result CloseApplet(VisualApplet applet, object[] values)
        {
            applet.CleanUpStateSettings();
            m_applets.Remove(applet);
            Write("CLOSE " + applet.GetType().FullName);
            return applet.OnReturn == null ? Result.Success : applet.OnReturn(values ?? new object[0]);
        }

        private Result Report(Func<Result> action)
        {
            Result res;
            try
            {
                res = action();
            }
            catch (Exception ex)
            {
                Exception inner = ex is TargetInvocationException ? ex.InnerException : ex;
                res = new Result(30406, ResultSeverity.Error, inner.GetType().Name, inner);
            }

            if (res.HasFailed)
                Write("ERROR " + res.Description);
            if (Current != null)
                Current.ShowBoundValues();
            Show();
            return res;
        }

        #endregion

        #region What the browser shows

        /// <summary>Writes the view on top: values, buttons and grid rows.</summary>
        public void Show()
        {
            if (Current == null || Current.Page == null)
                return;

            Write("SHOW " + Current.Page.ViewPage);
            foreach (Control control in Current.AllControls().Where(c => c.ID != null && c.Visible))
            {
                Grid grid = control as Grid;
                Button button = control as Button;
                TextTemplate template = control as TextTemplate;
                IValueControl value = control as IValueControl;
                if (grid != null)
                    ShowGrid(grid);
                else if (button != null)
                    Write("  " + button.ID + ": " + (button.ContextMenu.Count == 0 ? button.Text + " (" + button.CommandName + ")"
                        : string.Join(", ", button.ContextMenu.Cast<MenuCommand>().Where(m => m.Visible).Select(m => m.Text + " (" + m.Method + ")"))));
                else if (template != null)
                    Write("  " + template.ID + ": " + string.Join(" ", template.Labels.Select(l => l.Text)));
                else if (value != null && !(control.Parent is TextTemplate))
                {
                    string text = control is ITextControl ? ((ITextControl)control).Text : Convert.ToString(value.Value);
                    if (text != "" && text != ".." && text != "False")
                        Write("  " + control.ID + " = " + text);
                }
            }
        }

        private void ShowGrid(Grid grid)
        {
            List<GridColumn> columns = grid.Columns.Where(c => c.Visible).ToList();
            Write("  " + grid.ID + ": " + string.Join(" | ", columns.Select(c => c.HeaderText ?? c.DataField)));
            if (grid.State.DataSource == null)
                return;
            for (int i = 0; i < grid.State.DataSource.Count; i++)
            {
                System.Data.DataRowView row = grid.State.DataSource[i];
                Write("    [" + i + "] " + string.Join(" | ", columns.Select(c => Format(row[c.DataField]))));
            }
        }

        private static string Format(object value)
        {
            return value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm") : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
