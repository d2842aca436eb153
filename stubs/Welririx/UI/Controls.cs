// Stand-in for the Welririx platform: the web controls the views use, on System.Web's controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web;
using WebControls = System.Web.UI.WebControls;

namespace Welririx.UI.Web.Controls
{
    /// <summary>A control that holds a value the applet reads and sets.</summary>
    public interface IValueControl
    {
        object Value { get; set; }
        /// <summary>The property or column the control stands for, if any.</summary>
        string CommonID { get; }
    }

    public enum EditBoxDataType { String, Int32, Decimal, DateTime }

    public class EditBox : WebControls.TextBox, IValueControl
    {
        public EditBoxDataType DataType { get; set; }
        public string CommonID { get; set; }
        public bool Required { get; set; }

        /// <summary>"" / 0 / 0m / NullDefault.DateTimeDefault when empty.</summary>
        public virtual object Value
        {
            get
            {
                string text = Text.Trim();
                switch (DataType)
                {
                    case EditBoxDataType.Int32: return text == "" ? 0 : int.Parse(text, CultureInfo.InvariantCulture);
                    case EditBoxDataType.Decimal: return text == "" ? 0m : decimal.Parse(text, CultureInfo.InvariantCulture);
                    case EditBoxDataType.DateTime: return text == "" ? NullDefault.DateTimeDefault : DateTime.Parse(text, CultureInfo.InvariantCulture);
                    default: return Text;
                }
            }
            set
            {
                if (value is DateTime)
                    Text = (DateTime)value == NullDefault.DateTimeDefault ? "" : ((DateTime)value).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                else
                    Text = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }

    public class HTMLComments : EditBox { }

    public class DropDownBox : EditBox { }

    public class CheckBox : WebControls.CheckBox, IValueControl
    {
        public string CommonID { get; set; }
        public object Value { get { return Checked; } set { Checked = Convert.ToBoolean(value); } }
    }

    /// <summary>A radio list whose value is the selected value; Values lists them, comma separated.</summary>
    public class RadioList : WebControls.RadioButtonList, IValueControl
    {
        public string CommonID { get; set; }
        public bool Required { get; set; }
        public string Values
        {
            get { return string.Join(",", Items.Cast<WebControls.ListItem>().Select(i => i.Value)); }
            set { Items.Clear(); foreach (string v in value.Split(',')) Items.Add(v); }
        }
        public object Value { get { return SelectedValue; } set { SelectedValue = Convert.ToString(value); } }
    }

    /// <summary>A from/to criterion; its value is written "from..to".</summary>
    public class SearchRange : Control, IValueControl
    {
        public string CommonID { get; set; }
        public string From { get; set; } = "";
        public string To { get; set; } = "";
        public object Value
        {
            get { return From + ".." + To; }
            set
            {
                string[] parts = Convert.ToString(value).Split(new[] { ".." }, StringSplitOptions.None);
                From = parts[0].Trim();
                To = parts.Length > 1 ? parts[1].Trim() : "";
            }
        }
    }

    public class Label : WebControls.Label, IValueControl
    {
        public bool SetInnerHtml { get; set; }
        public string CommonID { get; set; }
        public object Value { get { return Text; } set { Text = Convert.ToString(value, CultureInfo.InvariantCulture); } }
    }

    /// <summary>A text made of labels.</summary>
    public class TextTemplate : Control
    {
        public List<Label> Labels { get { return Controls.OfType<Label>().ToList(); } }
    }

    public class MenuCommand : Control
    {
        public string Text { get; set; }
        public string Method { get; set; }

        public MenuCommand() { }

        public MenuCommand(string text, string method)
        {
            Text = text;
            Method = method;
        }
    }

    public class MenuCommandCollection : CollectionBase
    {
        public void Add(MenuCommand command)
        {
            List.Add(command);
        }
    }

    public class Button : WebControls.Button
    {
        private readonly MenuCommandCollection m_menu = new MenuCommandCollection();

        public MenuCommandCollection ContextMenu { get { return m_menu; } }
    }

    public class GridColumn : Control
    {
        public string CommonID { get; set; }
        public string DataField { get; set; }
        public string HeaderText { get; set; }
        public bool Editable { get; set; }
    }

    /// <summary>A grid over the rows of TableName; its value is its GridState.</summary>
    public class Grid : Control, IValueControl
    {
        public string TableName { get; set; }
        public string KeyField { get; set; }
        /// <summary>The applet method run when the user selects rows.</summary>
        public string SelectMethod { get; set; }
        public string CommonID { get { return null; } }
        public GridState State { get; private set; }
        public List<GridColumn> Columns { get { return Controls.OfType<GridColumn>().ToList(); } }

        public Grid()
        {
            State = new GridState(this);
        }

        public object Value { get { return State; } set { } }
    }

    /// <summary>What a grid shows and what the user selected and edited in it.</summary>
    public class GridState
    {
        public class Cell
        {
            public object Value { get; set; }
        }

        public class GridRow
        {
            public int Index { get; private set; }
            public Dictionary<string, Cell> Cells { get; private set; }

            internal GridRow(int index, Dictionary<string, Cell> cells)
            {
                Index = index;
                Cells = cells;
            }
        }

        internal GridState(Grid grid)
        {
            Grid = grid;
            SelectedRows = new List<GridRow>();
            UpdatedRows = new List<GridRow>();
        }

        internal Grid Grid { get; private set; }
        public Core.Data.Paging.DataViewPager DataSource { get; private set; }
        public System.Data.DataView Data { get { return DataSource; } }
        public List<GridRow> SelectedRows { get; private set; }
        public List<GridRow> UpdatedRows { get; private set; }
        public object SelectedKey { get { return SelectedRows.Count == 0 ? null : DataSource[SelectedRows[0].Index][Grid.KeyField]; } }

        /// <summary>Shows new rows; the selection and the edits start anew.</summary>
        public void Bind(System.Data.DataTable table)
        {
            DataSource = new Core.Data.Paging.DataViewPager(table);
            Refresh(true);
            AcceptEdits();
        }

        /// <summary>Starts a new list of edits: rows already handed out stay valid.</summary>
        public void AcceptEdits()
        {
            UpdatedRows = new List<GridRow>();
        }

        public void Refresh(bool clearSelection)
        {
            if (clearSelection)
                SelectedRows = new List<GridRow>();
        }

        public void Select(IEnumerable<int> rows)
        {
            SelectedRows = rows.Select(NewRow).ToList();
        }

        /// <summary>Sets a cell of a row, which becomes one of the updated rows.</summary>
        public void Edit(int row, string commonId, object value)
        {
            GridRow edited = UpdatedRows.FirstOrDefault(r => r.Index == row);
            if (edited == null)
                UpdatedRows.Add(edited = NewRow(row));
            edited.Cells[commonId].Value = value;
        }

        private GridRow NewRow(int index)
        {
            System.Data.DataRowView data = DataSource[index];
            return new GridRow(index, Grid.Columns.ToDictionary(c => c.CommonID, c => new Cell { Value = data[c.DataField] }));
        }
    }

    public class TabPane : Control { }

    /// <summary>A tab whose content the applet named by Moniker loads.</summary>
    public class TabPage : Control
    {
        public string Moniker { get; set; }
        public string Method { get; set; }
        public string AppletId { get; set; }

        public Result LoadContent(string ascx)
        {
            Controls.Clear();
            Controls.Add(ViewLoader.Load(ascx));
            return Result.Success;
        }
    }

    public class NavigationBar : Control { }
    public class GroupBox : Control { }
    public class UserControlContainer : Control { }

    /// <summary>A page: the view shown, and the commands the applet sends to it.</summary>
    public class Page : System.Web.UI.Page
    {
        /// <summary>File name of the view shown.</summary>
        public string ViewPage { get; set; }
        internal VisualApplet Applet { get; set; }

        public Result AddCommand(PageCommand command)
        {
            command.Execute(this);
            Applet.Host.Write(command.ToString());
            return Result.Success;
        }
    }

    public class InfoViewerPage : Page { }

    public abstract class PageCommand
    {
        public virtual void Execute(Page page) { }
    }

    public class CmdSetValidationMsg : PageCommand
    {
        private readonly string m_control, m_message;

        public CmdSetValidationMsg(string control, string message)
        {
            m_control = control;
            m_message = message;
        }

        public override string ToString() { return "VALIDATION " + m_control + ": " + m_message; }
    }

    public class CmdUpdateRecordSuccess : PageCommand
    {
        public override string ToString() { return "COMMAND record updated"; }
    }

    /// <summary>Shows or hides a command of a button's menu.</summary>
    public class CmdSetActionButtonCommandsVisibility : PageCommand
    {
        private readonly string m_button, m_command;
        private readonly bool m_buttonVisible, m_visible;

        public CmdSetActionButtonCommandsVisibility(string button, bool buttonVisible, string command, bool visible)
        {
            m_button = button;
            m_buttonVisible = buttonVisible;
            m_command = command;
            m_visible = visible;
        }

        public override void Execute(Page page)
        {
            Button button = (Button)page.Applet.FindControl(m_button);
            button.Visible = m_buttonVisible;
            foreach (MenuCommand command in button.ContextMenu)
                if (command.ID == m_command)
                    command.Visible = m_visible;
        }

        public override string ToString() { return "COMMAND " + m_button + "." + m_command + (m_visible ? " shown" : " hidden"); }
    }
}
