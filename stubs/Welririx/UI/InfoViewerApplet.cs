// Stand-in for the Welririx platform: the applet that shows one record, bound to its components, with next/previous.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
    public abstract class InfoViewerApplet : VisualApplet
    {
        private List<object> m_keys = new List<object>();

        internal object InfoKey { get; private set; }

        /// <summary>Shows the key; next/previous go over the keys of the grid the viewer was opened from.</summary>
        protected Result InitInfoViewer(object key, string compId)
        {
            InfoKey = key;
            GridState state = Parent == null ? null : Parent.AllControls().OfType<Grid>()
                .Select(g => g.State).FirstOrDefault(s => s.DataSource != null && Keys(s).Contains(key));
            m_keys = state == null ? new List<object> { key } : Keys(state);
            return Result.Success;
        }

        private static List<object> Keys(GridState state)
        {
            return state.DataSource.Cast<System.Data.DataRowView>().Select(r => r[state.Grid.KeyField]).ToList();
        }

        public virtual Result InfoNextButtonClicked(object val, bool windowClosed)
        {
            return Move(val, 1, windowClosed);
        }

        public virtual Result InfoPreviousButtonClicked(object val, bool windowClosed)
        {
            return Move(val, -1, windowClosed);
        }

        private Result Move(object val, int step, bool windowClosed)
        {
            int index = m_keys.IndexOf(val) + step;
            if (windowClosed || index < 0 || index >= m_keys.Count)
                return Result.Success;
            return InitView(m_keys[index]);
        }

        /// <summary>The component and property path a CommonID names, if its first part is a component id.</summary>
        private object Bound(IValueControl control, out string[] path)
        {
            path = (control.CommonID ?? "").Split('.');
            return path.Length > 1 ? CompList.GetByID(path[0]) : null;
        }

        /// <summary>A property by name, also where a class implements it explicitly for an interface.</summary>
        private static PropertyInfo Property(object target, string name)
        {
            Type type = target.GetType();
            return type.GetProperty(name) ?? type.GetInterfaces().Select(i => i.GetProperty(name)).First(p => p != null);
        }

        internal override void ShowBoundValues()
        {
            foreach (IValueControl control in AllControls().OfType<IValueControl>())
            {
                string[] path;
                object target = Bound(control, out path);
                if (target == null)
                    continue;
                for (int i = 1; target != null && i < path.Length; i++)
                    target = Property(target, path[i]).GetValue(target);
                control.Value = target;
            }
        }

        internal override void OnControlValueSet(IValueControl control)
        {
            string[] path;
            object target = Bound(control, out path);
            System.Web.UI.WebControls.TextBox box = control as System.Web.UI.WebControls.TextBox;
            if (target == null || (box != null && box.ReadOnly))
                return;

            for (int i = 1; i < path.Length - 1; i++)
                target = Property(target, path[i]).GetValue(target);
            PropertyInfo property = Property(target, path[path.Length - 1]);
            property.SetValue(target, Convert.ChangeType(control.Value, property.PropertyType, CultureInfo.InvariantCulture));
        }
    }
}
