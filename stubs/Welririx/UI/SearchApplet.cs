// Stand-in for the Welririx platform: the lookup applet that searches a grid's table by the criteria typed into its view.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Search
{
    public abstract class SearchApplet : VisualApplet
    {
        /// <summary>At most this many rows; 0 = all.</summary>
        public int MaxRecords { get; set; } = 100;

        public virtual Result PerformSearch()
        {
            return PerformSearch(new DBOperativeCollection(), false);
        }

        /// <summary>
        /// Searches the grid's table with the criteria of the view's controls that carry a CommonID
        /// (unless substitute) AND the given wheres, then hands the rows to LoadGridData.
        /// </summary>
        protected virtual Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            Grid grid = AllControls().OfType<Grid>().First();
            DBOperativeCollection all = substitute ? new DBOperativeCollection() : Criteria();
            all.AddRange(wheres);

            List<object> parameters = new List<object>();
            string where;
            try
            {
                where = all.Render(id => grid.Columns.First(c => c.CommonID == id).DataField, parameters);
            }
            catch (InvalidOperationException)
            {
                return new Result(30403, ResultSeverity.Error, "A criterion has no column in " + grid.ID);
            }

            string sql = "SELECT * FROM " + grid.TableName + (where == "" ? "" : " WHERE " + where)
                + " ORDER BY " + grid.KeyField + (MaxRecords > 0 ? " LIMIT " + MaxRecords : "");
            DataSet ds = null;
            Result res = DataServices.ExecSQL(CurrentUser.GetProvider(), sql, parameters.ToArray(), ref ds);
            if (res.IsSuccess)
            {
                DataTablePager table = new DataTablePager();
                table.Merge(ds.Tables[0]);
                res = LoadGridData(table, grid.State);
            }
            return res;
        }

        /// <summary>Text: case-insensitive prefix; typed boxes and drop-downs: equal; ranges: from/to.</summary>
        private DBOperativeCollection Criteria()
        {
            DBOperativeCollection criteria = new DBOperativeCollection();
            foreach (IValueControl control in AllControls().OfType<IValueControl>().Where(c => !string.IsNullOrEmpty(c.CommonID)))
            {
                EditBox box = control as EditBox;
                SearchRange range = control as SearchRange;
                if (range != null)
                {
                    if (range.From != "") criteria.Add(new IDOperativeByCommonID("", range.CommonID, ComparisonOperator.GreaterThanOrEqualTo, Typed(range.From)));
                    if (range.To != "") criteria.Add(new IDOperativeByCommonID("", range.CommonID, ComparisonOperator.LessThanOrEqualTo, Typed(range.To)));
                }
                else if (box != null && box.Text.Trim() != "")
                {
                    bool prefix = box.DataType == EditBoxDataType.String && !(box is DropDownBox);
                    criteria.Add(new IDOperativeByCommonID("", box.CommonID, prefix ? ComparisonOperator.StartsWith : ComparisonOperator.EqualTo, box.Value));
                }
            }
            return criteria;
        }

        private static object Typed(string text)
        {
            DateTime date;
            double number;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return number;
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) return date;
            return text;
        }

        /// <summary>Binds the rows to the grid.</summary>
        protected virtual Result LoadGridData(DataTablePager table, GridState gridState)
        {
            gridState.Bind(table);
            return Result.Success;
        }
    }
}
