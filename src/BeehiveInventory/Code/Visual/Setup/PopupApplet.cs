using Welririx.Core;
using Welririx.Search;
using Welririx.UI.Web.Controls;

namespace Welririx.Inventory.Setup
{
    /// <summary>
    /// A selection popup: starts searched with the value its opener passes, and returns the key of
    /// the row the user selects in its grid (gdPopup) with CloseModalView.
    /// </summary>
    public abstract class PopupApplet : SearchApplet
    {
        #region Methods

        /// <summary>
        /// Shows the popup's view, named after the applet: PartPopupApplet shows PartPopup.ascx.
        /// </summary>
        public override Result InitView()
        {
            Result res = Result.Success;

            res = InitView(false, PagePath + "/" + GetType().Name.Replace("Applet", "") + ".ascx");

            return res;
        }

        /// <summary>
        /// Shows the view with the passed value as the criterion, searched.
        /// </summary>
        public override Result InitView(object criterion)
        {
            Result res = Result.Success;

            res = InitView();

            if (res.IsSuccess)
                res = SetControlValue("ebCriterion", criterion.CastToString());

            if (res.IsSuccess)
                res = PerformSearch();

            return res;
        }

        /// <summary>
        /// Returns the key of the selected row to the opener.
        /// </summary>
        public Result SelectRow()
        {
            GridState gState = (GridState)GetControlValue("gdPopup");

            if (gState == null || gState.SelectedKey == null)
                return Result.Success;

            return CloseModalView(gState.SelectedKey);
        }

        #endregion
    }

    /// <summary>
    /// Selects a part; returns its part number.
    /// </summary>
    public class PartPopupApplet : PopupApplet
    {
    }

    /// <summary>
    /// Selects a stock area; returns its id.
    /// </summary>
    public class StockAreaPopupApplet : PopupApplet
    {
    }

    /// <summary>
    /// Selects a stock location; returns its name.
    /// </summary>
    public class LocationPopupApplet : PopupApplet
    {
    }
}
