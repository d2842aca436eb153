/*
 * Shows one stock adjustment transaction looked up by its number. SetDefaultValues registers a new
 * transaction component in CompList under a fixed id, and InitView fetches it by that id, so
 * SetDefaultValues must run first. InitView parses the key, loads the transaction, turns a
 * not-found result into an error that names the key, and then sets up the info viewer and opens an
 * 800 by 400 window.
 */
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.Inventory.Transactions
{
    /// <summary>
    /// Shows a stock adjustment transaction by its number.
    /// </summary>
    public class TransactionInfoViewerApplet : InfoViewerApplet
    {
        /// <summary>
        /// Id that links the component registered in SetDefaultValues with the one InitView
        /// fetches.
        /// </summary>
        private const string m_ADJ_TRANSACTION = "StockAdjustmentTransaction";

        #region Startup

        /// <see cref="VisualApplet.PageUrl" />
        protected override string PageUrl
        {
            get { return PagePath + "/TransactionInfoViewer.aspx"; }
        }

        /// <see cref="VisualApplet.SetDefaultValues()" />
        protected override Result SetDefaultValues()
        {
            Result res = Result.Success;

            res = base.SetDefaultValues();

            if (res.IsSuccess)
            {
                // The list is cleared first so the transaction is the only registered component;
                // if the clear fails, nothing is added.
                res = CompList.Clear();
                CompList.Add(NewComponent("Welririx.Inventory.StockAdjustmentTransaction"), m_ADJ_TRANSACTION);
            }

            return res;
        }

        #endregion

        #region Initial Load

        /// <summary>
        /// Loads the transaction of the number and shows it.
        /// </summary>
        public override Result InitView(object objKey)
        {
            Result res = Result.Success;

            IStockAdjustmentTransaction adt = (IStockAdjustmentTransaction)CompList.GetByID(m_ADJ_TRANSACTION);
            // int.Parse throws on a key that is not a whole number.
            adt.TransactionNumber = int.Parse(objKey.ToString());
            res = adt.LoadByKey();

            // Keeps the code but makes it an Error whose text names the missing number.
            if (res.IsNoDataFound)
                res = new Result(res.Code, ResultSeverity.Error, "No adjustment transaction " + objKey);

            if (res.IsSuccess)
                res = InitInfoViewer(objKey, m_ADJ_TRANSACTION);

            if (res.IsSuccess)
                res = OpenWindow(PageUrl, 800, 400);

            return res;
        }

        #endregion
    }
}
