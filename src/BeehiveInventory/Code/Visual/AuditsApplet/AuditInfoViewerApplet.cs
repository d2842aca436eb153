/*
 * Shows and edits one stock audit in a popup info-viewer window. The audit business component is
 * kept in CompList under the "StockAudit" id, and every handler fetches it from there.
 * InitView(object) saves the audit key in state, reloads the audit through LoadStockAudit and then
 * opens the window. InitialLoad fills this applet's tab pages with their user controls. The
 * cancel, recount, close and adjust handlers change the audit and then call
 * SetActionItemVisibility, which shows or hides the entries of the "btnAction" button according to
 * the audit status. The part, stock area and location popups hand their values back through
 * callback delegates.
 */
using System;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;

namespace Welririx.Inventory.Audits
{
    /// <summary>
    /// Oversee details about a Stock Audit
    /// </summary>
    public class AuditInfoViewerApplet : InfoViewerApplet
    {
        /// <summary>
        /// Id under which the audit component is stored in CompList and fetched by every handler,
        /// so each lookup must use this same constant.
        /// </summary>
        private const string m_STOCKAUDIT = "StockAudit";

        #region Startup

        public AuditInfoViewerApplet()
        {
        }

        /// <see cref="VisualApplet.PageUrl" />
        protected override string PageUrl
        {
            // Page opened by InitView(); the path is built on the base PagePath, so both share one
            // folder.
            get { return base.PagePath + "/StockAuditViewer.aspx"; }
        }

        /// <see cref="VisualApplet.SetDefaultValues()" />
        protected override Result SetDefaultValues()
        {
            Result res = Result.Success;

            // The base defaults run first; if they fail, every later step is skipped, because each
            // one is gated on res.IsSuccess.
            res = base.SetDefaultValues();

            try
            {
                if (res.IsSuccess)
                {
                    // CompList is emptied first, so the only component left under the id is the
                    // new audit created below.
                    res = CompList.Clear();
                    if (res.IsSuccess)
                    {
                        // If NewComponent returns null, nothing is added and res stays at the
                        // success from Clear, so CompList is left empty.
                        IStockAudit stockAudit = (IStockAudit)ServerApplication.NewComponent("Welririx.Inventory.StockAudit", null, CurrentUser);
                        if (stockAudit != null)
                        {
                            CompList.Add(stockAudit, m_STOCKAUDIT);

                            // The new audit is stamped with the current user's employee text and
                            // the server's local time.
                            stockAudit.AddedBy = CurrentUser.Employee.ToString();
                            stockAudit.AddedDateTime = DateTime.Now;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // An exception is shown in an error box, and the method returns whatever res held
                // before the throw.
                OpenErrorBox(exc);
            }

            return res;
        }

        /// <summary>
        /// When this applet is finished.it will clear all variable from the session
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            // "AuditKey" is written in InitView(object) and read back in LoadStockAudit, so it is
            // dropped here along with the base state.
            ClearStateValue("AuditKey");
        }

        #endregion

        #region Initial Load

        /// <see cref="VisualApplet.InitView()" />
        public override Result InitView()
        {
            Result res = Result.Success;

            // Opens the viewer page as an 800 by 636 window.
            res = OpenWindow(PageUrl, 800, 636);

            return res;
        }

        /// <see cref="VisualApplet.InitView(object)" />
        public override Result InitView(object objKey)
        {
            Result res = Result.Success;

            try
            {
                // The info viewer is set up with the key and the component id before the key is
                // stored.
                res = InitInfoViewer(objKey, m_STOCKAUDIT);
                // The key must be a boxed int. A string such as "12" throws InvalidCastException,
                // which the catch below shows in an error box. The key is saved even when
                // InitInfoViewer failed, because the save comes before the success check.
                int auditKey = (int)objKey;
                // Must come before LoadStockAudit, which reads the key back from state rather than
                // taking it as a parameter.
                SaveStateValue("AuditKey", auditKey);

                if (res.IsSuccess)
                {
                    // The window opens only after the audit has loaded; on failure a "LoadError"
                    // message box is shown instead and no window opens.
                    res = LoadStockAudit();
                    if (res.IsSuccess)
                        res = InitView();
                    else
                    {
                        string key = "LoadError";
                        // key is passed by ref and then handed to OpenMessageBox, so whatever
                        // LoadLocalString leaves in it becomes the message text.
                        res += LoadLocalString(ref key, "LoadError");
                        OpenMessageBox(key);
                    }


                }
            }
            catch (Exception exc)
            {
                OpenErrorBox(exc);
            }

            return res;
        }

        /// <see cref="InfoViewerApplet.InitialLoad()" />
        protected override Result InitialLoad()
        {
            Result res = Result.Success;

            try
            {
                // The loop below runs whatever the base result is; each LoadContent call
                // overwrites res.
                res = base.InitialLoad();

                //We must swap out the ASCX dynamically
                StockAuditViewer viewer = (StockAuditViewer)VContext.Page;
                // The page is cast to StockAuditViewer, so this applet only works on that page,
                // and the control id must match the one in its markup.
                Welririx.UI.Web.Controls.TabPane tpADTInfoViewer = (Welririx.UI.Web.Controls.TabPane)viewer.FindControl("tpADTInfoViewer");

                foreach (Welririx.UI.Web.Controls.TabPage current in tpADTInfoViewer.Controls)
                {
                    // Only tab pages whose moniker matches this applet's moniker are claimed.
                    // Setting AppletId routes their events back to this instance.
                    if (current.Moniker == VContext.Moniker.MonikerName)
                    {
                        current.AppletId = VContext.InstanceId;

                        // The Method string picks the user control to load. Any other value leaves
                        // the tab empty and res unchanged.
                        switch (current.Method)
                        {
                            case "SwapTab_Information":
                                res = current.LoadContent(PagePath + "/StockAuditViewer_Information.ascx");
                                break;
                            case "SwapTab_Comments":
                                res = current.LoadContent(PagePath + "/StockAuditViewer_Comments.ascx");
                                break;
                        }

                        // The first failed LoadContent stops the loop, so later tabs stay unloaded
                        // and the button visibility is not set.
                        if (res.HasFailed)
                            break;
                    }
                }

                if (res.IsSuccess)
                    res = SetActionItemVisibility();
            }
            catch (Exception exc)
            {
                OpenErrorBox(exc);
            }

            return res;
        }

        #endregion


        #region GUI Operations

        #region InfoViewerNextPrevious

        /// <see cref="InfoViewerApplet.InfoNextButtonClicked(object, bool)" />
        public override Result InfoNextButtonClicked(object val, bool windowClosed)
        {
            Result res = Result.Success;

            // The base handles the move to another record; the buttons are then recomputed for the
            // audit that CompList now holds.
            res = base.InfoNextButtonClicked(val, windowClosed);

            if (res.IsSuccess)
                res = SetActionItemVisibility();

            return res;
        }

        /// <see cref="InfoViewerApplet.InfoPreviousButtonClicked(object, bool)" />
        public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
        {
            Result res = Result.Success;

            // Same as the next-button handler: the buttons are recomputed only when the base move
            // succeeds.
            res = base.InfoPreviousButtonClicked(val, windowClosed);

            if (res.IsSuccess)
                res = SetActionItemVisibility();


            return res;
        }
        #endregion

        public Result UpdateStockAudit()
        {
            Result res = Result.Success;

            // When validation fails, nothing is updated and success is returned; any messages are
            // left to ValidatePageControls.
            if (ValidatePageControls())
            {
                IStockAudit stockAudit = (IStockAudit)CompList.GetByID(m_STOCKAUDIT);
                if (stockAudit != null)
                {
                    try
                    {
                        // Update runs inside a named transaction, and the same name must be passed
                        // to the commit and to the rollback.
                        stockAudit.BeginTransaction("UpdateStockAudit");
                        stockAudit.ProcessCollectionsRecursively = true;
                        res = stockAudit.Update();

                        if (res.IsSuccess)
                            stockAudit.CommitTransaction("UpdateStockAudit");
                        else
                            stockAudit.RollBackTransaction("UpdateStockAudit");

                        // The success command is queued only after a successful update and commit.
                        if (res.IsSuccess)
                            res = Page.AddCommand(new Welririx.UI.Web.Controls.CmdUpdateRecordSuccess());
                    }
                    catch (System.Exception exc)
                    {
                        OpenErrorBox(exc);
                        // After an exception the transaction is rolled back under the same name;
                        // res keeps the value it had before the throw.
                        stockAudit.RollBackTransaction("UpdateStockAudit");
                    }
                }

                if (res.IsSuccess)
                    res = SetActionItemVisibility();
            }

            return res;
        }

        /// <summary>
        /// Zoom to the ADT that generated the cost on a variance
        /// </summary>
        public Result OnZoomAdjustmentTransaction()
        {
            // Reads the value of the control that raised the event, which is expected to hold a
            // transaction key.
            object objAdtKey = GetControlValue(VContext.SourceID);

            // Parses the text form of the value. "0" or "-3" returns success without opening
            // anything; non-numeric text throws FormatException, which is not caught here.
            if (int.Parse(objAdtKey.ToString()) > 0)
            {
                // The child viewer receives the original control value, not the parsed int.
                return CallChildApplet("Welririx.Inventory.Transactions.TransactionInfoViewerApplet", null, objAdtKey);
            }
            return Result.Success;
        }

        public Result OnCancelAudit()
        {
            Result res = Result.Success;

            IStockAudit audit = (IStockAudit)CompList.GetByID(m_STOCKAUDIT);
            // The status is changed in memory, then saved. The buttons are refreshed whether or
            // not the save succeeded, and that result is added to res.
            audit.Status = Status.CANCELLED;
            res = audit.Update();
            res += SetActionItemVisibility();

            return res;
        }

        public Result OnRecountAudit()
        {
            Result res = Result.Success;

            IStockAudit audit = (IStockAudit)CompList.GetByID(m_STOCKAUDIT);
            // Unlike UpdateStockAudit, no transaction or validation wraps this call; the buttons
            // are refreshed afterwards either way.
            res = audit.RecountAudit();
            res += SetActionItemVisibility();

            return res;
        }

        public Result OnCloseAudit()
        {
            Result res = Result.Success;

            IStockAudit audit = (IStockAudit)CompList.GetByID(m_STOCKAUDIT);
            // Same pattern as recount: close the audit, then refresh the buttons and add their
            // result.
            res = audit.CloseAudit();
            res += SetActionItemVisibility();

            return res;
        }

        public Result OnAdjustAudit()
        {
            // Both adjust entry points open the same child applet with the same close callback,
            // which applies the returned adjustment.
            return CallChildApplet("Welririx.Inventory.Audits.AdjustAuditsApplet", new EventDelegate(OnAdjustAuditClose), null);
        }

        public Result OnCloseAdjustAudit()
        {
            // Identical to OnAdjustAudit, so the close-and-adjust action differs from adjust only
            // in which button is visible.
            return CallChildApplet("Welririx.Inventory.Audits.AdjustAuditsApplet", new EventDelegate(OnAdjustAuditClose), null);

        }

        public Result OnAdjustAuditClose(params object[] obj)
        {
            Result res = Result.Success;

            // A null or empty return array ends the call with success, and the buttons are not
            // refreshed.
            if (obj == null || obj.Length == 0) return res;

            IStockAudit audit = (IStockAudit)CompList.GetByID(m_STOCKAUDIT);
            // The child must return at least three items: [0] the transaction, [1] a costing
            // abbreviation, [2] a boxed decimal. Fewer items throw IndexOutOfRangeException; a
            // boxed double in [2] throws InvalidCastException.
            string costingAbbreviation = obj[1].ToString();
            decimal unitCost = (decimal)obj[2];
            IStockAdjustmentTransaction adt = (IStockAdjustmentTransaction)obj[0];

            // When no transaction is returned, only the button refresh below runs.
            if (adt != null)
            {
                // The audit is closed first unless it is already CLOSED; if closing fails, the
                // adjustment is skipped.
                if (audit.Status != Status.CLOSED)
                    res = audit.CloseAudit();

                if (res.IsSuccess)
                {
                    // A user without access to the audit's stock area gets a failure Result with
                    // code 0 and the localized "NoStockAreaPermission" text.
                    if (audit.StockArea.HasStockAreaAccess() == false)
                    {
                        string key = "NoStockAreaPermission";
                        LoadLocalString(ref key, key);
                        res = new Result(0, ResultSeverity.Failure, key);
                    }

                    if (res.IsSuccess)
                    {

                        // For "SPCY" the unit cost returned by the child is used. Any other
                        // abbreviation, for example an average-cost code, looks the cost up from
                        // the audit's stock information.
                        if (costingAbbreviation == "SPCY")
                        {
                            adt.UnitCost = unitCost;
                        }
                        else
                            adt.UnitCost = audit.StockInformation.GetUnitCostForCostingAbbreviation(costingAbbreviation);

                        res = adt.AddAuditAdjustment(audit);

                        if (!res.IsSuccess)
                        {
                            // These two codes are mapped to localized messages with code 0; every
                            // other failure code is returned unchanged.
                            if (res.Code == 2538008) //Cannot specify unit cost
                            {
                                string key = "NoCostAdjust";
                                LoadLocalString(ref key, key);
                                res = new Result(0, ResultSeverity.Failure, key);
                            }
                            else if (res.Code == 67996) //The adjustment would be 0
                            {
                                string key = "AdjustWouldBeZero";
                                LoadLocalString(ref key, key);
                                res = new Result(0, ResultSeverity.Failure, key);
                            }
                        }
                    }

                }
            }

            // The buttons are refreshed only on success, so a failed adjustment leaves them as
            // they were.
            if (res.IsSuccess)
                res = SetActionItemVisibility();

            return res;
        }

        #region Popups

        /// <summary>
        /// Function to handle open the part popup
        /// </summary>
        /// <returns>A new process indicator value</returns>
        public Result OpenPartPopup()
        {
            // Reads the value of the control linked to the event source and passes its text to the
            // part popup as the starting key.
            string key = GetControlValueContaining(VContext.SourceID).ToString();

            return CallChildApplet("Welririx.Inventory.Setup.PartPopupApplet", new EventDelegate(ReturnFromPartPopup), key);
        }

        /// <summary>
        /// This function initializes the PartNumber and PartDescription edit boxes when 
        /// the popup window closes
        /// </summary>
        /// <param name="parameters">Array that has the return value from the selection list 
        /// popup window</param>
        /// <returns>A new process indicator value</returns>
        public Result ReturnFromPartPopup(params object[] parameters)
        {
            Result res = Result.Success;

            // A null or empty array, or a bool as the first item, is ignored, and the edit boxes
            // stay unchanged.
            if (parameters != null && parameters.Length > 0 && !(parameters[0] is bool))
            {
                string newPartNumber = parameters[0].ToString();

                string newDescription = "";

                // The part catalog is loaded by part number only to fetch the description. If it
                // is not found or fails to load, the description stays "" while the part number is
                // still written.
                IPartCatalog pCat = (IPartCatalog)NewComponent("Welririx.Inventory.PartCatalog");

                if (pCat != null)
                {
                    pCat.PartNumber = newPartNumber;
                    res += pCat.Load();
                    if (res.IsSuccess && !res.IsNoDataFound)
                        newDescription = pCat.Description;
                }

                res += SetControlValue("ebPartNumber", newPartNumber);
                res += SetControlValue("ebPartDescription", newDescription);
            }

            return res;
        }

        /// <summary>
        /// Function to handle open the stock area popup
        /// </summary>
        /// <returns>A new process indicator value</returns>
        public Result OpenStockAreaPopup()
        {
            // No starting key is passed, unlike the part popup.
            return CallChildApplet("Welririx.Inventory.Setup.StockAreaPopupApplet", new EventDelegate(ReturnFromStockAreaPopup));
        }

        /// <summary>
        /// This function initializes the Stock Area edit box when the popup window closes
        /// </summary>
        /// <param name="parameters">Array that has the return value from the selection list 
        /// popup window</param>
        /// <returns>A new process indicator value</returns>
        public Result ReturnFromStockAreaPopup(params object[] parameters)
        {
            Result res = Result.Success;

            if (parameters != null && parameters.Length > 0 && !(parameters[0] is bool))
            {
                string newStockArea = parameters[0].ToString();
                // The stock area box is set through its decorated name, while the part boxes are
                // set by their plain ids.
                string editBoxName = GetDecoratedName("ebStockArea");

                res += SetControlValue(editBoxName, newStockArea);
            }

            return res;
        }

        /// <summary>
        /// This function initializes the Stock Location on different applet open
        /// </summary>
        /// <returns>A new process indicator value</returns>
        public Result StockLocationPopup()
        {
            Result res = Result.Success;

            // The popup's result is passed back through ReturnFromStockLocationPopup.
            res += CallChildApplet("Welririx.Inventory.Setup.LocationPopupApplet", new EventDelegate(ReturnFromStockLocationPopup));

            return res;
        }

        /// <summary>
        /// This function initializes the StockLocation business component Name and Primary Key
        /// </summary>
        /// <param name="parameters">Array that has the return value from the 
        /// StockLocation popup window</param>
        /// <returns>A new process indicator value</returns>
        public Result ReturnFromStockLocationPopup(params object[] parameters)
        {
            Result res = Result.Success;
            if (parameters != null && parameters.Length > 0 && !(parameters[0] is bool))
            {
                string newStockLocationName = parameters[0].ToString();

                // The chosen name goes straight into the audit component's stock location, not
                // into a page control. The method returns success even when no audit is found.
                IStockAudit audit = (IStockAudit)CompList.GetByID(m_STOCKAUDIT);
                if (audit != null)
                    audit.StockInformation.StockLocation.LocationName = newStockLocationName;
            }

            return res;
        }
        #endregion
        #endregion

        #region Helper Methods

        /// <summary>
        /// Set the dynamic visibility of the audit navigation toolbar
        /// </summary>
        Result SetActionItemVisibility()
        {
            Result res = Result.Success;

            IStockAudit audit = (IStockAudit)CompList.GetByID(m_STOCKAUDIT);

            // Without right 10584, no commands are sent and the buttons keep whatever visibility
            // they already had.
            if (HasRight(10584) == false)
                return res;

            // True when the user has stock-area access and the adjustment transaction number is 0
            // or 1. For example, number 0 with access gives true; number 5 gives false.
            bool bAuditPostedOrClosedWithNoAdjustment = audit.StockArea.HasStockAreaAccess() && ((audit.AdjustmentTransaction.TransactionNumber > 1) == false);

            // IN_PROCESS shows only cancel, and CANCELLED hides everything. ON_HOLD shows cancel,
            // recount and close; POSTED shows cancel and close. Both of these hide adjust and show
            // close-and-adjust per the flag. CLOSED shows only adjust, per the flag. Any other
            // status sends no commands.
            switch (audit.Status)
            {
                case Status.IN_PROCESS:
                case Status.CANCELLED:
                    if (audit.Status == Status.IN_PROCESS)
                        res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetActionButtonCommandsVisibility("btnAction", true, "actionCancel", true));
                    else
                        res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetActionButtonCommandsVisibility("btnAction", true, "actionCancel", false));
                    res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetActionButtonCommandsVisibility("btnAction", true, "actionRecount", false));
                    res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetActionButtonCommandsVisibility("btnAction", true, "actionAdjust", false));
                    res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetActionButtonCommandsVisibility("btnAction", true, "actionClose", false));
                    res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetActionButtonCommandsVisibility("btnAction", true, "actionCloseAdjust", false));
                    break;

                case Status.ON_HOLD:
                case Status.POSTED:
                    res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetActionButtonCommandsVisibility("btnAction", true, "actionCancel", true));
                    if (audit.Status != Status.POSTED)
                        res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetActionButtonCommandsVisibility("btnAction", true, "actionRecount", true));
                    else
                        res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetActionButtonCommandsVisibility("btnAction", true, "actionRecount", false));
                    res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetActionButtonCommandsVisibility("btnAction", true, "actionAdjust", false));
                    res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetActionButtonCommandsVisibility("btnAction", true, "actionClose", true));
                    res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetActionButtonCommandsVisibility("btnAction", true, "actionCloseAdjust", bAuditPostedOrClosedWithNoAdjustment));
                    break;

                case Status.CLOSED:
                    res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetActionButtonCommandsVisibility("btnAction", true, "actionCancel", false));
                    res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetActionButtonCommandsVisibility("btnAction", true, "actionRecount", false));
                    res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetActionButtonCommandsVisibility("btnAction", true, "actionClose", false));
                    res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetActionButtonCommandsVisibility("btnAction", true, "actionCloseAdjust", false));
                    res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetActionButtonCommandsVisibility("btnAction", true, "actionAdjust", bAuditPostedOrClosedWithNoAdjustment));
                    break;
                default:
                    break;
            }



            return res;
        }

        /// <summary>
        /// Load the stock audit from the session
        /// </summary>
        Result LoadStockAudit()
        {
            Result res = Result.Success;
            try
            {
                IStockAudit stockAudit = (IStockAudit)CompList.GetByID(m_STOCKAUDIT);
                // If no audit is in CompList, success is returned without loading anything.
                if (stockAudit != null)
                {
                    // The component is cleared first, then given the key from state, and LoadByKey
                    // fills it for that key.
                    res = stockAudit.Clear();
                    if (res.IsSuccess)
                    {
                        // The state value must be a boxed int; a missing value throws during the
                        // unboxing, the catch below shows it, and res stays at its previous value.
                        stockAudit.AuditKey = (int)GetStateValue("AuditKey");
                        res = stockAudit.LoadByKey();
                    }
                }
            }
            catch (System.Exception exc)
            {
                OpenErrorBox(exc);
            }
            return res;
        }
        #endregion
    }
}
