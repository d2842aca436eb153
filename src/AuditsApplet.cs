/*
 * Drives a stock audit lookup screen. It searches audits into the grid "gdAuditLookup" and runs
 * bulk actions on the selected rows from the action button's menu: cancel, recount, close, adjust,
 * or close and then adjust. Each action reads the grid state and creates a fresh audit component
 * per selected row. It loads that component by the row's "StockAudit.AuditKey" cell, acts on it,
 * and then reruns PerformSearch and reports counts in a message box. The two adjust actions open
 * the AdjustAuditsApplet child applet, which calls back into OnAdjustAudits or
 * OnAdjustAndCloseAudits with an adjustment transaction, a costing abbreviation and a unit cost.
 * The part, stock area and location popups write the value they return into the matching filter
 * edit boxes.
 */
using System;
using System.Text;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.Inventory.Audits
{
    /// <summary>
    /// Search applet whose bulk actions all work from the selection in the "gdAuditLookup" grid, so
    /// each one depends on GetDecoratedName resolving that grid inside the loaded AuditLookup.ascx
    /// view.
    /// </summary>
    public class AuditLookupApplet : Welririx.Search.SearchApplet
    {

        #region Members

        /// <summary>
        /// SetDefaultValues stores its new audit in CompList under this key and looks it up again
        /// to avoid adding a second one.
        /// </summary>
        private const String m_STOCKAUDIT = "StockAudit";                               // key for the stock audit component
        #endregion

        #region Constructors

        public AuditLookupApplet()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// SetDefaultValues
        /// </summary>
        protected override Result SetDefaultValues()
        {
            // Stays Success unless the base call fails or an exception is caught.
            Result res = Result.Success;

            try
            {
                // Defaults are set by the base class first, and the audit component is added only
                // if that step succeeded.
                res = base.SetDefaultValues();

                // The CompList check makes repeated calls harmless: once an audit is stored under
                // the key, it is not replaced.
                if (res.IsSuccess == true 
                    && CompList.GetByID(m_STOCKAUDIT) == null)
                {
                    // If the component cannot be created and comes back null, nothing is added and
                    // the method still returns the base result.
                    IStockAudit sa = (IStockAudit)ServerApplication.NewComponent("Welririx.Inventory.StockAudit", null, this.CurrentUser);

                    if (sa != null)
                    {
                        // The component is registered first, and the added-by and added-time
                        // values are then set on the same reference.
                        CompList.Add(sa, m_STOCKAUDIT);

                        // set the added by and added date time.
                        sa.AddedBy = CurrentUser.Employee.ToString();
                        // Local server time, not UTC.
                        sa.AddedDateTime = DateTime.Now;
                    }
                }
            
            }
            catch (Exception ex)
            {
                // Any exception during setup is turned into a disastrous result rather than being
                // thrown to the caller.
                res = new Result(30107, ResultSeverity.Disastrous, "Error Initializing view in audit lookup applet", ex);
            } 

            return res;
        }



        /// <summary>
        /// Inits the lookup view.
        /// </summary>
        public override Result InitView()
        {
            // Overwritten right away by the InitView call below.
            Result res = Result.Success;

            // Loads the AuditLookup.ascx user control from the applet's page path. That control
            // holds the grid and the filter boxes the other methods read.
            res = InitView(false, PagePath + "/AuditLookup.ascx");

            return res;
        }

       
        /// <summary>
        /// Initial load; fills the menu of the action button.
        /// </summary>
        protected override Result InitialLoad()
        {
            // Returned as whatever the base InitialLoad gave, even if filling the menu fails.
            Result res = Result.Success;
            // A failure while building the menu, such as btnAction not being found, is shown to
            // the user and not returned.
            try
            {
                // The menu is filled even when the base load reports a failure, because res is not
                // checked here.
                res = base.InitialLoad();
                // The cast assumes the view has a Button named btnAction with a context menu.
                Button btAction = (Button)FindControl("btnAction");
                // Cleared first so a repeated initial load does not list each command twice.
                btAction.ContextMenu.Clear();
                // The second argument is the command name. Each name matches a public method on
                // this applet: "CancelSelected" runs CancelSelected().
                btAction.ContextMenu.Add(new MenuCommand(LoadLocalString("CancelSelected", new string[] { }),
                    "CancelSelected"));
                btAction.ContextMenu.Add(new MenuCommand(LoadLocalString("AdjustSelected", new string[] { }),
                    "AdjustSelected"));
                // The label key and the command differ here: the "RecountSelected" text runs
                // RecountSelectedAudits.
                btAction.ContextMenu.Add(new MenuCommand(LoadLocalString("RecountSelected", new string[] { }),
                    "RecountSelectedAudits"));
                // The "CloseSelected" label runs CloseSelectedAudits.
                btAction.ContextMenu.Add(new MenuCommand(LoadLocalString("CloseSelected", new string[] { }),
                    "CloseSelectedAudits"));
                // The "CloseAdjustSelected" label runs CloseAndAdjustAudits, which closes the
                // audits and then adjusts them through the child applet.
                btAction.ContextMenu.Add(new MenuCommand(LoadLocalString("CloseAdjustSelected", new string[] { }),
                    "CloseAndAdjustAudits"));
            }
            catch (Exception ex)
            {
                // The exception is displayed, but res still holds the base result, so the caller
                // may see Success.
                OpenErrorBox(ex);
            }
            
            // This is the base InitialLoad result, unchanged by anything the menu code did.
            return res;
        }

        /// <summary>
        /// Recounts the selected audits.
        /// </summary>
        public Result RecountSelectedAudits()
        {
            // Stays Success and nothing is shown when the grid state cannot be read.
            Result res = Result.Success;

            // The grid's client name is decorated, so the raw id "gdAuditLookup" cannot be passed
            // to GetControlValue directly.
            String gridName = GetDecoratedName("gdAuditLookup");
            GridState gState = (GridState)GetControlValue(gridName);

            if (gState != null)
            {
                // check if there are selected records
                if (gState.SelectedRows.Count > 0)
                {
                    // These two counters feed the two lines of the final message.
                    int iNumRecount = 0;
                    int iNumBadStatus = 0;
					
					// Each row gets its own new component, and each RecountAudit call stands
					// alone, so a later break does not undo earlier recounts.
					foreach (GridState.GridRow aRow in gState.SelectedRows)
                    {
                        //create the main audit component
                        IStockAudit mAudit = (IStockAudit)ServerApplication.NewComponent(
                        "Welririx.Inventory.StockAudit", null, this.CurrentUser);

                        //get the primary key of the selected row
                        mAudit.AuditKey = int.Parse(aRow.Cells["StockAudit.AuditKey"].Value.ToString());

                        // load it
                        res = mAudit.LoadByKey();

                        // A row whose audit fails to load, or is not found, is skipped and counted
                        // in neither tally.
                        if (res.IsSuccess && !res.IsNoDataFound)
                        {
                            // Recount this Audit
                            res = mAudit.RecountAudit();

                            // quit if there is an error
                            if (!res.IsSuccess)
                            {
                                // Stops at the first failing recount. The rows after it are not
                                // processed and no summary is shown.
                                break;
                            }

                            // A successful result with this code goes into the invalid-status
                            // tally. For example, with three rows of which one returns this code,
                            // the message reports 2 recounted and 1 invalid.
                            if (res.Code == 2706999)
                            {
                                ++iNumBadStatus;
                            }
                            else
                            {
                                ++iNumRecount;
                            }
                        }
                    }

                    // res here is the result of the last row processed, so the summary appears
                    // only when that row's step succeeded.
                    if (res.IsSuccess)
                    {
                        StringBuilder sbMsg = new StringBuilder();
                        // The search is rerun before the message so the grid shows the new audit
                        // state.
                        PerformSearch();
                        string msg = "NumberOfAuditsRecount";

                        // Replaces the key in msg with the localized text, which is then used as a
                        // format string with the recount count as {0}.
                        LoadLocalString(ref msg, msg);

                        msg = String.Format(msg, iNumRecount);
                        sbMsg.AppendLine(msg);

                        // The invalid-status line is added only when at least one audit was
                        // rejected.
                        if (iNumBadStatus > 0)
                        {
                            string msg2 = "InvalidStatusForRecount";
                            LoadLocalString(ref msg2, msg2);
                            msg2 = String.Format(msg2, iNumBadStatus);
                            sbMsg.AppendLine(msg2);
                        }

                        
                        // The method's result becomes the message box result.
                        res = OpenMessageBox(sbMsg.ToString());
                    }
                }
                else
                {
                    // An empty selection gets the "SelectItem" prompt instead of any action.
                    string msg = "SelectItem";
                    // The localized lookup result is merged into res with +=, while the
                    // OpenMessageBox result below is not.
                    res += LoadLocalString(ref msg, msg);
                    OpenMessageBox(msg);
                }
            }

            return res;
        }

        /// <summary>
        /// Closes the selected audits.
        /// </summary>
        public Result CloseSelectedAudits()
        {
            // Stays Success when the grid state is missing.
            Result res = Result.Success;

            String gridName = GetDecoratedName("gdAuditLookup");
            GridState gState = (GridState)GetControlValue(gridName);

            if (gState != null)
            {
                // check if there are selected records
                if (gState.SelectedRows.Count > 0)
                {
                    // These counters feed the closed and invalid-status lines of the summary.
                    int iNumClosed = 0;
                    int iNumBadStatus = 0;
					
					// One new component per selected row, and each CloseAudit runs on its own, so
					// audits closed before a failure stay closed.
					foreach (GridState.GridRow aRow in gState.SelectedRows)
                    {
                        //create the main audit component
                        IStockAudit mAudit = (IStockAudit)ServerApplication.NewComponent(
                        "Welririx.Inventory.StockAudit", null, this.CurrentUser);

                        //get the primary key of the selected row
                        mAudit.AuditKey = int.Parse(aRow.Cells["StockAudit.AuditKey"].Value.ToString());

                        // load it
                        res = mAudit.LoadByKey();

                        // Audits that fail to load, or are not found, are skipped without being
                        // counted.
                        if (res.IsSuccess && !res.IsNoDataFound)
                        {
                            // Close this Audit
                            res = mAudit.CloseAudit();

                            // quit if there is an error
                            if (!res.IsSuccess)
                            {
                                // The first close failure ends the loop and suppresses the
                                // summary.
                                break;
                            }
                            // A successful close carrying this code goes into the invalid-status
                            // tally instead of the closed tally.
                            if (res.Code == 2706999)
                            {
                                ++iNumBadStatus;
                            }
                            else
                            {
                                ++iNumClosed;
                            }
                            
                        }
                    }
                    if (res.IsSuccess)
                    {
                        StringBuilder sbMsg = new StringBuilder();
                        // The grid is refreshed before the summary so closed audits show their new
                        // status.
                        PerformSearch();
                        string msg = "NumberOfAuditsClosed";
                        // Unlike the recount path, res is replaced here by the localized lookup
                        // result.
                        res = LoadLocalString(ref msg, msg);
                        msg = String.Format(msg, iNumClosed);
                        sbMsg.AppendLine(msg);
                        if (iNumBadStatus > 0)
                        {
                            string msg2 = "InvalidStatusForClosed";
                            LoadLocalString(ref msg2, msg2);
                            msg2 = String.Format(msg2, iNumBadStatus);
                            sbMsg.AppendLine(msg2);
                        }
						
						// The message box result is merged into the returned result.
						res += OpenMessageBox(sbMsg.ToString());
                    }

                }
                else
                {
                    // Shown when nothing is selected.
                    string msg = "SelectItem";
                    res += LoadLocalString(ref msg, msg);
                    OpenMessageBox(msg);
                }
            }

            return res;
        }

        /// <summary>
        /// Cancel selected records
        /// </summary>
        public Result CancelSelected()
        {
            // Stays Success when the grid state is missing.
            Result res = Result.Success;
            String gridName = GetDecoratedName("gdAuditLookup");

            GridState gState = (GridState)GetControlValue(gridName);

            if (gState != null)
            {
                // check if there are selected records
                if ((gState.Data != null) && (gState.SelectedRows.Count > 0))
                {
                    // cancel the records
                    int iNumCanceled = 0;
                    // Each selected audit is cancelled in its own "CancelAudit" transaction, so
                    // cancellations committed before a failure remain.
                    foreach (GridState.GridRow aRow in gState.SelectedRows)
                    {
                        IStockAudit iAudit =
                        (IStockAudit)ServerApplication.NewComponent(
                        "Welririx.Inventory.StockAudit", null, this.CurrentUser);

                        // set the key so that Load by Key can find the one we are after.
                        if (iAudit != null)
                        {
                            // The key cell is parsed as an int, so a non-numeric or empty cell
                            // throws here.
                            iAudit.AuditKey = int.Parse(aRow.Cells["StockAudit.AuditKey"].Value.ToString());

                            res = iAudit.LoadByKey();
                        }
                        // Only audits with Open status are cancelled. Others are skipped without a
                        // message and are not counted.
                        if (res.IsSuccess && (iAudit.Status == Status.Open))
                        {
                            //begin a transaction
                            iAudit.BeginTransaction("CancelAudit");

                            // The status change is persisted only by the Update call that follows,
                            // inside the transaction.
                            iAudit.Status = Status.Cancelled;
                            res = iAudit.Update();
                            // Counted once Update returns, before the commit. The count is only
                            // shown if the loop finishes successfully.
                            iNumCanceled++;
                            if (res.IsSuccess)
                            {
                                //Commit the transaction

                                res = iAudit.CommitTransaction("CancelAudit");

                                // A failed commit stops the loop, and no summary is shown.
                                if (!res.IsSuccess)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                // A failed update rolls back only this audit's transaction before
                                // stopping the loop.
                                iAudit.RollBackTransaction("CancelAudit");
                                break;
                            }
                        }
                    }

                    if (res.IsSuccess)
                    {
                        // The grid is refreshed so cancelled audits show their new status.
                        PerformSearch();

                        string sStrings = "CancelAudits";
                        // Loads the "CancelAudits" text, a format string that takes the cancelled
                        // count as {0}.
                        res += LoadLocalString(ref sStrings, "CancelAudits");

                        sStrings = String.Format(sStrings, iNumCanceled);
                        
                        OpenMessageBox(sStrings);
                    }
                }
                else
                {
                    string msg = "SelectItem";
                    // The same "SelectItem" prompt used by the other actions when there is no
                    // selection.
                    res += LoadLocalString(ref msg, "SelectItem");

                    OpenMessageBox(msg);
                }
            }

            return res;

        }

        /// <summary>
        /// Adjust the selected audits
        /// </summary>
        public Result AdjustSelected()
        {
            // Stays Success when the grid state is missing.
            Result res = Result.Success;

            String gridName = GetDecoratedName("gdAuditLookup");
            GridState gState = (GridState)GetControlValue(gridName);
            // Set once the child applet has been opened. It decides whether the "no closed audits"
            // message is shown.
            bool bOpenedAdjust = false;

            if (gState != null)
            {
                // check if there are selected records
                if ((gState.Data != null) && (gState.SelectedRows.Count > 0))
                {
                    // This loop only looks for one Closed audit. OnAdjustAudits later walks the
                    // whole selection again to apply the adjustments.
                    foreach (GridState.GridRow aRow in gState.SelectedRows)
                    {
                        IStockAudit iAudit =
                        (IStockAudit)ServerApplication.NewComponent(
                        "Welririx.Inventory.StockAudit", null, this.CurrentUser);

                        // set the key so that Load by Key can find the one we are after.
                        if (iAudit != null)
                        {
                            iAudit.AuditKey = int.Parse(aRow.Cells["StockAudit.AuditKey"].Value.ToString());

                            res = iAudit.LoadByKey();
                        }

                        // Only the first selected audit with Closed status triggers the child
                        // applet. The loop then stops, so the applet opens once however many
                        // audits are closed.
                        if (res.IsSuccess && (iAudit.Status == Status.Closed))
                        {

                            // open the AdjustAuditsApplet
                            res = CallChildApplet("Welririx.Inventory.Audits.AdjustAuditsApplet",
                                             new EventDelegate(this.OnAdjustAudits));
                            // Set even if CallChildApplet returns a failure, so the message below
                            // is then skipped.
                            bOpenedAdjust = true;
                            break;
                        }
                    }

                    // Reached with the flag still false when no selected audit has Closed status.
                    if (!bOpenedAdjust)
                    {
                        //we had active lines but there were no closed audits selected
                        string msg = "AdjustClosedAudits";
                        res += LoadLocalString(ref msg, "AdjustClosedAudits");
                        OpenMessageBox(msg);
                    }
                }
                else
                {
                    string msg = "SelectItem";
                    res += LoadLocalString(ref msg, "SelectItem");
                    OpenMessageBox(msg);
                }
            }

            return res;
        }

        /// <summary>
        /// Method called from the popup menu to adjust audit records
        /// </summary>
        public Result OnAdjustAudits(params object[] obj)
        {
            // Stays Success when the arguments do not match the expected shape, and nothing is
            // done in that case.
            Result res = Result.Success;

            // The child applet's arguments are used as follows: [0] the adjustment transaction,
            // [1] a costing abbreviation, [2] a unit cost.
            if (obj != null && obj.Length > 1 && obj[0] is IStockAdjustmentTransaction)
            {

                string sCostAbv = obj[1].ToString();
                // This is an unboxing cast, so the value must be a boxed decimal and not another
                // numeric type.
                decimal dUnitCost = (decimal)obj[2];


                IStockAdjustmentTransaction iAdj = (IStockAdjustmentTransaction)obj[0];

                if (iAdj != null)// This should always work
                {

                    // A single "AdjustAudit" transaction covers every audit in the selection. It
                    // is committed once at the end or rolled back as a whole.
                    iAdj.BeginTransaction("AdjustAudit");

                    String gridName = GetDecoratedName("gdAuditLookup");
                    GridState gState = (GridState)GetControlValue(gridName);

                    // loop through the grid to get all selected rows
                    if (gState != null && gState.SelectedRows.Count > 0)
                    {
                        // Counts only audits for which AddAuditAdjustment succeeded.
                        int iNumAdjusted = 0;

                        // this is the list of audit keys that we cannot post an adjustment to.
                        System.Collections.ArrayList alAuditsNotAdjusted = new System.Collections.ArrayList();

                        // Every selected row is visited again here. Rows that are not in Closed
                        // status are skipped without a message.
                        foreach (GridState.GridRow aRow in gState.SelectedRows)
                        {
                            //Create the audit component
                            IStockAudit iAudit =
                            (IStockAudit)ServerApplication.NewComponent(
                            "Welririx.Inventory.StockAudit", null, this.CurrentUser);

                            // set the key so that Load by Key can find the one we are after.
                            if (iAudit != null)
                            {
                                iAudit.AuditKey = int.Parse(aRow.Cells["StockAudit.AuditKey"].Value.ToString());

                                // The load result is kept in res, but the status check below runs
                                // either way.
                                res = iAudit.LoadByKey();

                                // Only audits with Closed status receive an adjustment.
                                if (iAudit.Status == Status.Closed)
                                {
                                    // One audit in a stock area the user cannot access aborts the
                                    // whole batch. The Error result leads to the rollback below,
                                    // and no adjustment in this call is kept.
                                    if (!iAudit.StockArea.HasStockAreaAccess())
                                    {
                                        string sLangStr = "NoStockAreaPermission";
                                        LoadLocalString(ref sLangStr, sLangStr);
                                        res = new Result(0, ResultSeverity.Error, sLangStr);
                                        break;
                                    }
                                    
                                    if (res.IsSuccess)
                                    {
                                        // With "SPCY", every audit uses the single unit cost from
                                        // the child applet. Any other abbreviation looks up each
                                        // audit's own cost for that abbreviation.
                                        if (sCostAbv == "SPCY")
                                        {
                                            // UnitCost is set on the shared transaction just
                                            // before each AddAuditAdjustment, so each added
                                            // adjustment uses the cost set for its audit.
                                            iAdj.UnitCost = dUnitCost;
                                        }
                                        else
                                        {
                                            
                                            iAdj.UnitCost = iAudit.StockInformation.GetUnitCostForCostingAbbreviation(sCostAbv);
                                        }
                                        
                                        res = iAdj.AddAuditAdjustment(iAudit);

                                        if (!res.IsSuccess)
                                        {
                                            // An audit rejected with this code is recorded by key
                                            // so the summary can list it. res is then reset so the
                                            // batch goes on.
                                            if (res.Code == 2538008)
                                            {
                                                // The key is kept in its own list, separate from
                                                // iNumAdjusted, so these audits appear in the
                                                // summary but not in the adjusted count.
                                                alAuditsNotAdjusted.Add(iAudit.AuditKey);
                                                res = Result.Success;
                                            }
                                            else if (res.Code == 2538007 ||
                                                res.Code == 67996)
                                            {
                                                //no cost
                                                res = Result.Success;
                                            }
                                            else
                                            {
                                                // Any other failure stops the loop and leaves res
                                                // failed, so the transaction is rolled back below.
                                                break;
                                            }

                                        }
                                        else
                                        {
                                            iNumAdjusted++;
                                        }
                                    }
                                    
                                }
                            }
                        }
                        //end for

                        if (res.IsSuccess)
                        {
                            // The commit result is merged into res, and the summary is shown only
                            // if the commit succeeded.
                            res += iAdj.CommitTransaction("AdjustAudit");

                            if (res.IsSuccess)
                            {
                                String sStrings = "AuditsAdjusted";
                                res += LoadLocalString(ref sStrings, "AuditsAdjusted");

                                // The adjusted count is placed into the "AuditsAdjusted" text as
                                // {0}.
                                sStrings = String.Format(sStrings, iNumAdjusted);

                                if (alAuditsNotAdjusted.Count > 0)
                                {

                                    String sStrings2 = "NotAdjustedNoCost";
                                    String sASList = "";
                                    //add all to this string
                                    foreach (int iAuditKey in alAuditsNotAdjusted)
                                    {
                                        // Keys are joined with HTML breaks for the message box.
                                        // For example, keys 101 and 102 give "101 </br> 102 </br>
                                        // ".
                                        sASList += iAuditKey + " </br> "; //new line
                                    }

                                    // The key list is passed as an extra argument to the localized
                                    // "NotAdjustedNoCost" text.
                                    LoadLocalString(ref sStrings2, sStrings2, sASList);

                                    // Two breaks separate the adjusted count from the list of
                                    // audits that were not adjusted.
                                    sStrings += "</br></br>" + sStrings2;

                                }

                                OpenMessageBox(sStrings);
                            }
                        }

                        else
                        {
                            // Undoes every adjustment added in this call, including ones that
                            // succeeded before the failure.
                            iAdj.RollBackTransaction("AdjustAudit");
                        }
                    }
                }
            }


            return res;
        }

        /// <summary>
        /// Closes and adjust of the selected audits
        /// </summary>
        public Result CloseAndAdjustAudits()
        {
            // Stays Success when the grid state is missing, or when no selected audit has a status
            // that opens the applet.
            Result res = Result.Success;
            string gridName = GetDecoratedName("gdAuditLookup");
            GridState gState = (GridState)GetControlValue(gridName);

            if (gState != null)
            {
                // check if there are selected records
                if (gState.SelectedRows.Count > 0)
                {
                    // Like AdjustSelected, this only finds one suitable audit to open the child
                    // applet. The callback then handles the whole selection.
                    foreach (GridState.GridRow aRow in gState.SelectedRows)
                    {
                        // Created through the typed helper instead of by component name.
                        IStockAudit audit = base.NewComponent<IStockAudit>();

                        if (audit != null)
                        {
                            audit.AuditKey = int.Parse(aRow.Cells["StockAudit.AuditKey"].Value.ToString());

                            // If the component is null this load is skipped, and res keeps the
                            // previous row's result.
                            res = audit.LoadByKey();
                        }

                        if (res.IsSuccess)
                        {
                            // The applet opens for the first audit in Open, Closed or
                            // WorkInProgress status. If no audit qualifies, nothing happens and no
                            // message is shown.
                            if (audit.Status == Status.Open ||
                                audit.Status == Status.Closed ||
                                audit.Status == Status.WorkInProgress)
                            {
                                // The callback closes the audits first and then adjusts them.
                                res = CallChildApplet("Welririx.Inventory.Audits.AdjustAuditsApplet",
                                new EventDelegate(this.OnAdjustAndCloseAudits));
                                break;
                            }
                           
                        }
                        
                    }
                }
                else
                {
                    // Uses the overload that returns the localized text directly.
                    OpenMessageBox(LoadLocalString("SelectItem"));
                }
            }

            return res;
        }

        /// <summary>
        /// Callback from AdjustAuditsApplet for close-and-adjust. It closes every selected audit
        /// and then passes the same arguments to OnAdjustAudits, which adjusts only audits that are
        /// by then Closed.
        /// </summary>
        public Result OnAdjustAndCloseAudits(params object[] obj)
        {
            Result res = Result.Success;

            // The same argument shape that OnAdjustAudits expects, checked here before any audit
            // is closed.
            if (obj != null && obj.Length > 1 && obj[0] is IStockAdjustmentTransaction)
            {

                String gridName = GetDecoratedName("gdAuditLookup");
                GridState gState = (GridState)GetControlValue(gridName);

                if (gState != null)
                {
                    int iNumClosed = 0, iNumInvalidStatus = 0;
                    
					// Each close stands alone, so audits closed before a failure stay closed even
					// though no adjustment follows.
					foreach (GridState.GridRow aRow in gState.SelectedRows)
                    {
                        IStockAudit audit = base.NewComponent<IStockAudit>();
                        if (audit != null)
                        {

                            // set the key so that Load by Key can find the one we are after.
                            audit.AuditKey = int.Parse(aRow.Cells["StockAudit.AuditKey"].Value.ToString());
                            res = audit.LoadByKey();
                            // Audits that fail to load, or are not found, are skipped.
                            if (res.IsSuccess && !res.IsNoDataFound)
                            {


                                res = audit.CloseAudit();

                                if (!res.IsSuccess)
                                {
                                    // A close failure stops the loop, and both the message and the
                                    // adjustment step are skipped.
                                    break;
                                }

                                // A close that succeeds with this code goes into the
                                // invalid-status count reported to the user.
                                if (res.Code == 2706999)
                                {
                                    ++iNumInvalidStatus;
                                }
                                else
                                {
                                    ++iNumClosed;
                                }
                            }

                        }
                    }

                    if (res.IsSuccess)
                    {
                        StringBuilder sbMsg = new StringBuilder();

                        // Only the invalid-status line is added to the message.
                        if (iNumInvalidStatus > 0)
                        {
                            string msg2 = String.Format(LoadLocalString("InvalidStatusForClosed"), iNumInvalidStatus);
                            sbMsg.AppendLine(msg2);
                        }

                        // The message box is opened even when no line was added, so its text may
                        // be empty.
                        res += OpenMessageBox(sbMsg.ToString());
                    }


                    if (res.IsSuccess)
                    {
                        // Runs only after the close step and the message succeeded. It receives
                        // the original child applet arguments unchanged.
                        res += OnAdjustAudits(obj);
                    }

                    // The grid is refreshed whether or not the close or adjust steps succeeded.
                    PerformSearch();

                }
            }
            return res;
        }


        public Result OpenPartPopup()
        {
            // Reads the control whose name contains the event source id, and passes its text as
            // the popup's starting part number.
            String sPartNumber = GetControlValueContaining(VContext.SourceID).ToString();

            // Call the Part Number Popup Applet
            return CallChildApplet("Welririx.Inventory.Setup.PartPopupApplet",
            new EventDelegate(this.ReturnFromPartPopup), new object[] { sPartNumber });
        }

        
        public Result ReturnFromPartPopup(params object[] parameters)
        {
            Result res = Result.Success;

            // Only a non-bool first value is taken as a selected part number. A bool result leaves
            // the edit box unchanged.
            if (parameters != null && parameters.Length > 0 && (parameters[0] is bool) == false)
            {
                string sPartNumber = parameters[0].ToString();

                 
                String ebControlName = GetDecoratedName("ebPartNumber");

                // The chosen part number goes into the ebPartNumber filter box.
                res += SetControlValue(ebControlName, sPartNumber);
            }

            return res;
        }

        /// <summary>
        /// Open the stock area popup
        /// </summary>
        public Result OpenStockAreaPopup()
        {
            // The current stock area filter text is passed to the popup as its starting value.
            object objStockArea = GetControlValueContaining("ebStockArea");

            return CallChildApplet("Welririx.Inventory.Setup.StockAreaPopupApplet",
            new EventDelegate(this.ReturnFromStockAreaPopup), 
                                   new object[] { objStockArea.CastToString() });
        }

        /// <summary>
        /// Return from the stock area applet
        /// </summary>
        public Result ReturnFromStockAreaPopup(params object[] parameters)
        {
            Result res = Result.Success;

            // As with the part popup, a bool first value means no stock area is written back.
            if (parameters != null && parameters.Length > 0 && (parameters[0] is bool) == false)
            {
                String strStockArea = parameters[0].ToString();

               

                var ebControlName = GetDecoratedName("ebStockArea");

                // The returned stock area goes into the ebStockArea filter box.
                res += SetControlValue(ebControlName, strStockArea);
            }

            return res;
        }

        /// <summary>
        /// Opens the stock location popup.
        /// </summary>
        public Result StockLocationPopup()
        {
            var res = Result.Success;

            // Unlike the part and stock area popups, no starting value is passed to the location
            // popup.
            res += CallChildApplet("Welririx.Inventory.Setup.LocationPopupApplet",
                                       new EventDelegate(ReturnFromStockLocationPopup));

            return res;
        }

        /// <summary>
        /// Method called when returning from the stock location popup
        /// </summary>
        public Result ReturnFromStockLocationPopup(params object[] parameters)
        {
            Result res = Result.Success;

            // A non-bool first value is treated as the location code to copy into the filter.
            if (parameters != null && parameters.Length > 0 && (parameters[0] is bool) == false)
            {
                String sLocationCode = parameters[0].ToString();

                res += SetControlValue(GetDecoratedName("ebStockLocation"), sLocationCode);
            }

            return res;
        }


        /// <summary>
        /// Performs the search, limited to audits requiring adjustment when that option is checked.
        /// </summary>
        public override Result PerformSearch()
        {
            // The returned result is either the custom search or the base search, never both.
            Result res = Result.Success;
            var query = new DBOperativeCollection();
            // This is an unboxing cast, so the checkbox value must come back as a boxed bool.
            var requireAdjustment = (bool)GetControlValueContaining("cbRequiringAdjustment");
            
            // When checked, the base search is replaced with a query built only from the
            // conditions below.
            if (requireAdjustment)
            {
                var compDbName = "Inventory";

                //Add status Open and Closed
                String propName = "StockAudit.Status";

                var statuses = new DBOperativeCollection();
                // These two equality tests on the status column are grouped as a nested
                // collection.
                statuses.Add(new IDOperativeByCommonID(compDbName, propName, ComparisonOperator.EqualTo, "O"));
                statuses.Add(new IDOperativeByCommonID(compDbName, propName, ComparisonOperator.EqualTo, "C"));
                // The nested group keeps the two status tests together as one unit within the
                // outer query, joined using the Concatinator values given here.
                query.Add(new IDOpNestCollection(statuses, Concatinator.And, Concatinator.Or));
                

                //add count quantity = quantity on hand
                propName = "StockAudit.CountQuantity";

                // The right side is another column, not a constant, so the test compares the two
                // quantities on each audit. For example, a count of 10 against 12 on hand is
                // included, and 12 against 12 is left out.
                query.Add(new IDOperativeByCommonID(compDbName, propName, ComparisonOperator.NotEqualTo, new IDOperativeByCommonID(compDbName, "StockAudit.QuantityOnHand")));
                
                // Runs the base search overload with the query built here.
                res += PerformSearch(query,false);

            }
            else
            {
                res += base.PerformSearch();
            }

            return res;
        }

        /// <summary>
        /// Loads the grid data.
        /// </summary>
        protected override Result LoadGridData(Welririx.Core.Data.Paging.DataTablePager table, GridState gridState)
        {
            // Stays Success when the required columns are missing, and the grid is then not loaded
            // through the base method.
            Result res = Result.Success;

            // Instantiate a new audit component
            var audit = (IStockAudit)ServerApplication.NewComponent("Welririx.Inventory.StockAudit", null, this.CurrentUser);

            //make sure we have the neceassary columns
            if (!table.Columns.Contains("ADTNO") || !table.Columns.Contains("STATUS") || !table.Columns.Contains("QTYATADTTM"))
            {
                // Returns before base.LoadGridData, so a table without these columns is not passed
                // to the grid.
                return res;
            }

            // Holds the key for the current row only and is reassigned for each qualifying row.
            int iAuditKey;
            foreach (System.Data.DataRow dr in table.Rows)
            {
                // Only rows whose status is "O", in any letter case, get a recalculated quantity.
                // Other rows keep the value the query returned.
                if (dr["ADTNO"] != null && dr["STATUS"].ToString().ToUpper() == "O")
                {
                    // One component is reused for all rows and cleared before each load, so no
                    // values carry over from the previous audit.
                    audit.Clear();
                    // Converted with the application's helper, not a direct cast, since the cell
                    // comes back as an object.
                    iAuditKey = ServerApplication.GetInt(dr["ADTNO"]);

                    if (audit != null)
                    {
                        audit.AuditKey = iAuditKey;
                        res = audit.LoadByKey();

                        if (res.IsSuccess)
                        {
                            // The current time is used as the completion time for the calculation.
                            // No Update is called here, so this value is not saved.
                            audit.CompletedDateTime = System.DateTime.Now;
                            // The calculated quantity is taken from the component only if this
                            // calculation succeeds.
                            res = audit.SetCalculatedQuantityForCompletedAudit();

                            if (res.IsSuccess)
                            {
                                // Writes the quantity into the row in place, before the base
                                // method binds the table to the grid.
                                dr["QTYATADTTM"] = audit.CalculatedQuantityAtAuditDateTime;
                            }
                        }
                    }
                }
            }


            // res holds the result of the last open row processed, so a failure on that row keeps
            // the grid from loading.
            if (res.IsSuccess)
            {
                // The base method receives the table with the updated quantity column.
                res = base.LoadGridData(table, gridState);
            }

            return res;
        }

        #endregion
    }
}
