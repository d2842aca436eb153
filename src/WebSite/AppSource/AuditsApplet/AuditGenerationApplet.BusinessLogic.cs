/*
 * Lists active stock information records and turns them into scheduled stock audits. PerformSearch
 * checks the "generate through" inputs and runs the query. LoadGridData then drops rows whose
 * audit criteria event rejects the chosen date. GenerateAll and GenerateSelected each reuse one
 * StockAudit component inside a single transaction, skipping stock areas the user lacks rights to.
 * On success they save counts, the last stock area and the list of refused areas into state and
 * switch to PostAuditGeneration.aspx, where InitialLoad reads those values back. The popup pairs
 * open child applets and write the returned value into an edit box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Inventory;

using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.Inventory.Audits
{
    /// <summary>
    /// Search applet for the audit generation lookup grid (gdAuditGenerateLookup) and its follow-up
    /// summary page.
    /// </summary>
    public class AuditGenerationApplet : Welririx.Search.SearchApplet
    {
        /// <summary>
        /// Key under which SetDefaultValues stores the StockAudit component in CompList.
        /// </summary>
        private const string m_STOCKAUDIT = "StockAudit";

		public AuditGenerationApplet()
		{
		}

        /// <summary>
        /// Resets the result state values, then runs the base defaults. Only if those succeed and
        /// no StockAudit component is listed yet is one added, so repeated calls keep a single
        /// component. Any exception becomes error result 30107 instead of propagating.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result oResult = Result.Success;

            try
            {
                // NoSAPermission is not reset here; it is cleared only in CleanUpStateSettings and
                // overwritten on each successful generation.
                this.SaveStateValue("StockArea", null);
                this.SaveStateValue("GenerateCount", null);
                this.SaveStateValue("StockInfoCount", null);

                oResult = base.SetDefaultValues();
                if (oResult.IsSuccess && this.CompList.GetByID(m_STOCKAUDIT) == null)
                {
                    IStockAudit oStkAudit = (IStockAudit)ServerApplication.NewComponent("Welririx.Inventory.StockAudit", null, this.CurrentUser);
                    if (oStkAudit != null)
                    {
                        this.CompList.Add(oStkAudit, m_STOCKAUDIT);
                        // The component is stamped with the current employee and time when it is
                        // added to CompList, not when audits are generated.
                        oStkAudit.AddedBy = this.CurrentUser.Employee.ToString();
                        oStkAudit.AddedDateTime = DateTime.Now;
                    }
                }
            }
            catch (Exception ex)
            {
                oResult = new Result(30107L, ResultSeverity.Error, "Error Initializing view in audit generation lookup applet", ex);
            }

            return oResult;
        }

        /// <summary>
        /// Clears all four state values the generation methods write, including NoSAPermission.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            this.ClearStateValue("StockArea");
            this.ClearStateValue("GenerateCount");
            this.ClearStateValue("StockInfoCount");
            this.ClearStateValue("NoSAPermission");
        }

		/// <summary>
		/// Loads the AuditScheduleLookup.ascx user control as this applet's view.
		/// </summary>
		public override Result InitView()
		{
			Result oResult = Result.Success;
			
			oResult = base.InitView(false, this.PagePath + "/AuditScheduleLookup.ascx");
			
			return oResult;
		}

		/// <summary>
		/// Fills one of two pages after the base load. On PostAuditGeneration.aspx it shows the
		/// summary saved by a generation method. On any other page it rebuilds the action button
		/// menu. Exceptions open an error box, and the base load's result is still returned.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result oResult = Result.Success;
			try
			{
				oResult = base.InitialLoad();
                if (this.VContext.Page.ViewPage == "PostAuditGeneration.aspx")
                {
                    // These state values are only set by a successful GenerateAll or
                    // GenerateSelected, so reaching this page any other way makes the casts below
                    // fail; the catch turns that into an error box.
                    ArrayList alNoSA = (ArrayList)this.GetStateValue("NoSAPermission");
                    int iGenerateCount = (int)this.GetStateValue("GenerateCount");

                    TextTemplate oFinishMsg = (TextTemplate)this.FindControl("ttFinishMsg");
                    if (iGenerateCount > 0)
                    {

                        // A count of zero or less shows the "nothing to generate" text instead.
                        oFinishMsg.Labels[0].Text = LoadLocalString("AuditsGenerated", iGenerateCount.ToString());
                    }
                    else
                    {
                        oFinishMsg.Labels[0].Text = LoadLocalString("NoAuditsFoundToGenerate");
                    }

                    TextTemplate ttAuditCount = (TextTemplate)this.FindControl("ttAuditCount");
                    ttAuditCount.Labels[1].Text = iGenerateCount.ToString();
                    TextTemplate ttStockInfoItems = (TextTemplate)this.FindControl("ttStockInfoItems");
                    // StockInfoCount means distinct stock keys in the grid for GenerateAll, but
                    // the number of selected rows for GenerateSelected.
                    ttStockInfoItems.Labels[1].Text = this.GetStateValue("StockInfoCount").ToString();

                    if (alNoSA.Count > 0)
                    {
                        // The label starts at 24 pixels and grows 24 per area, so three refused
                        // areas give 24 + 3×24 = 96 pixels.
                        int iCount = 1;
                        int iHeight = 24;
                        string sDisplay = "These are the list of stock areas, which you do not have access to: <br />";
                        Label lbDisplay = (Label)this.FindControl("lbNoSAPermission");
                        // The label renders raw HTML, which is why each area name is HTML-encoded
                        // while the header and separators are not.
                        lbDisplay.SetInnerHtml = true;

                        foreach (string sSA in alNoSA)
                        {
                            sDisplay += System.Web.HttpUtility.HtmlEncode(sSA);
                            iHeight += 24;
                            lbDisplay.Height = System.Web.UI.WebControls.Unit.Pixel(iHeight);

                            // A line break goes between entries only: with areas A, B and C,
                            // iCount is 1, 2, 3, so no break follows C.
                            if (iCount != alNoSA.Count)
                            {
                                sDisplay += "<br />";
                            }
                            iCount++;
                        }
                        lbDisplay.Text = sDisplay;
                    }
                }
                else
                {
                    // BTN Generate
                    Button btnAction = (Button)this.FindControl("btnAction");
                    // Cleared first so that reloading the page does not add the two commands
                    // again.
                    btnAction.ContextMenu.Clear();
                    // The command names match the public GenerateSelected and GenerateAll methods
                    // on this applet.
                    btnAction.ContextMenu.Add(new MenuCommand("Generate Selected", "GenerateSelected"));
                    btnAction.ContextMenu.Add(new MenuCommand("Generate All", "GenerateAll"));
                }
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return oResult;
		}

        /// <summary>
        /// Creates a scheduled audit for every row of the grid's data view. If the grid has no
        /// state, nothing happens and Success is returned. If the grid has state but no data, a
        /// "SelectItem" message is shown.
        /// </summary>
        public Result GenerateAll()
        {
            Result oResult = Result.Success;
            ArrayList alNoSA = new ArrayList();
            int iGenerated = 0;
            
            string CtrlName = this.GetDecoratedName("gdAuditGenerateLookup");

            GridState GridState = (GridState)this.GetControlValue(CtrlName);
            if (GridState != null)
            {
                if (GridState.Data != null)
                {
                    // Counted from the underlying table before the loop; it becomes StockInfoCount
                    // on the summary page.
                    int iCount = GetStockInfoCount(GridState);

                    IStockAudit oStockAudit = (IStockAudit)ServerApplication.NewComponent("Welririx.Inventory.StockAudit", null, this.CurrentUser);
                    
                    if (oStockAudit != null)
                    {
                        // The transaction name must match the CommitTransaction and
                        // RollBackTransaction calls below.
                        oStockAudit.BeginTransaction("GenerateAll");

                        // Generate everything
                        DataViewPager dvp = GridState.DataSource as DataViewPager;

                        // One component is reused for every row. Its properties are overwritten
                        // each pass and Add is called again, so each row yields its own audit
                        // record.
                        foreach (DataRowView drv in dvp)
                        {
                            // Quantity on hand is summed from the database at generation time
                            // rather than read from the grid row.
                            double StkOnHnd = GetQtyOnHand(Converter.CastToInt(drv["STKKEY"]));
                            
                            oStockAudit.StockArea.StockArea = drv["STKAREA"].ToString();
                            oStockAudit.StockArea.IsDeleted = 0;
                            oStockAudit.StockInformation.StockInformationKey = ServerApplication.GetInt(drv["STKKEY"]);
                            oStockAudit.QuantityOnHand = StkOnHnd;
                            oStockAudit.Status = Status.Scheduled;
                            oStockAudit.ScheduledDate = DateTime.Now;

                            // Rows in an area the user cannot access are skipped without affecting
                            // oResult; each such area is listed once for the summary page.
                            if (HaveStockAreaAccRight(oStockAudit.StockArea.StockArea))
                            {
                                oResult = oStockAudit.Add();
                                // The counter goes up before the Add result is checked; a failed
                                // Add breaks the loop and leads to rollback, so the saved count
                                // only ever comes from a fully successful run.
                                iGenerated++;
                            }
                            else
                            {
                                if (!alNoSA.Contains(oStockAudit.StockArea.StockArea))
                                {
                                    alNoSA.Add(oStockAudit.StockArea.StockArea);
                                }
                            }

                            // Only a failed Add can end the loop early; oResult is not touched on
                            // skipped rows.
                            if (!oResult.IsSuccess)
                            {
                                break;
                            }
                        }

                        if (oResult.IsSuccess)
                        {
                            oResult = oStockAudit.CommitTransaction("GenerateAll");
                            if (oResult.IsSuccess)
                            {
                                this.SaveStateValue("StockInfoCount", iCount);
                                this.SaveStateValue("GenerateCount", iGenerated);
                                // Holds the stock area of the last row processed, which may be one
                                // the user had no access to.
                                this.SaveStateValue("StockArea", oStockAudit.StockArea.StockArea);
                                this.SaveStateValue("NoSAPermission", alNoSA);
                                oResult = SetViewPage(this.PagePath + "/PostAuditGeneration.aspx");
                            }
                        }
                        else
                        {
                            // On failure the rollback result is merged with the failing Add result
                            // rather than replacing it.
                            oResult += oStockAudit.RollBackTransaction("GenerateAll");
                        }
                    }
                }
                else
                {
                    string Msg = "SelectItem";
                    oResult += LoadLocalString(ref Msg, "SelectItem");
                    this.OpenMessageBox(Msg);
                }
            }
            
            return oResult;
        }

        /// <summary>
        /// Same flow as GenerateAll, but it walks only the grid's selected rows and reads values
        /// from cells named by property path. If there is no data or no row is selected, the
        /// "SelectItem" message is shown instead.
        /// </summary>
        public Result GenerateSelected()
        {
            Result oResult = Result.Success;
            ArrayList alNoSA = new ArrayList();
            int iGenerated = 0;

            string CtrlName = this.GetDecoratedName("gdAuditGenerateLookup");

            GridState GridState = (GridState)this.GetControlValue(CtrlName);
            if (GridState != null)
            {
                if (GridState.Data != null && GridState.SelectedRows.Count > 0)
                {
                    IStockAudit oStockAudit = (IStockAudit)ServerApplication.NewComponent("Welririx.Inventory.StockAudit", null, this.CurrentUser);

                    if (oStockAudit != null)
                    {
                        oStockAudit.BeginTransaction("GenerateSelected");

                        foreach (GridState.GridRow dgRow in GridState.SelectedRows)
                        {
                            double StkOnHnd = GetQtyOnHand(Converter.CastToInt(dgRow.Cells["StockInformation.StockInformationKey"].Value));

                            oStockAudit.StockArea.StockArea = dgRow.Cells["StockInformation.StockArea.StockArea"].Value.ToString();
                            oStockAudit.StockArea.IsDeleted = 0;
                            // int.Parse throws on a non-numeric key; this method has no catch, so
                            // the exception leaves the method with the transaction still open.
                            oStockAudit.StockInformation.StockInformationKey = int.Parse(dgRow.Cells["StockInformation.StockInformationKey"].Value.ToString());
                            oStockAudit.QuantityOnHand = StkOnHnd;
                            oStockAudit.Status = Status.Scheduled;
                            oStockAudit.ScheduledDate = DateTime.Now;

                            if (HaveStockAreaAccRight(oStockAudit.StockArea.StockArea))
                            {
                                oResult = oStockAudit.Add();
                                iGenerated++;
                            }
                            else
                            {
                                if (!alNoSA.Contains(oStockAudit.StockArea.StockArea))
                                {
                                    alNoSA.Add(oStockAudit.StockArea.StockArea);
                                }
                            }

                            if (!oResult.IsSuccess)
                            {
                                break;
                            }
                        }

                        if (oResult.IsSuccess)
                        {
                            oResult = oStockAudit.CommitTransaction("GenerateSelected");
                            if (oResult.IsSuccess)
                            {
                                // Counts selected rows, not distinct stock keys, so two selected
                                // rows with the same key count as 2.
                                this.SaveStateValue("StockInfoCount", GridState.SelectedRows.Count);
                                this.SaveStateValue("GenerateCount", iGenerated);
                                this.SaveStateValue("StockArea", oStockAudit.StockArea.StockArea);
                                this.SaveStateValue("NoSAPermission", alNoSA);
                                oResult = SetViewPage(this.PagePath + "/PostAuditGeneration.aspx");
                            }
                        }
                        else
                        {
                            oResult += oStockAudit.RollBackTransaction("GenerateSelected");
                        }
                    }
                }
                else
                {
                    string Msg = "SelectItem";
                    oResult += LoadLocalString(ref Msg, "SelectItem");
                    this.OpenMessageBox(Msg);
                }
            }

            return oResult;
        }

        /// <summary>
        /// Sums the qty column of inventory.prtltsk for one stock key. The key is cast to int
        /// before being put into the SQL text. A failed query or no matching rows both give 0. For
        /// example, lot rows with 5 and 7.5 return 12.5.
        /// </summary>
        public double GetQtyOnHand(object StkKey)
        {
            Result oResult = Result.Success;
            int iStkKey = Converter.CastToInt(StkKey);
            double dQtyOnHand = 0;
            DataSet ds = null;

            String sqlstatement = "select SUM(qty) QTY from inventory.prtltsk where stkkey = " + iStkKey;
            oResult = DataServices.ExecSQL(this.CurrentUser.GetProvider(), sqlstatement, null, ref ds);

            if (oResult.IsSuccess)
            {
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    // SUM over no rows yields a DBNull, whose ToString is empty, so that case is
                    // skipped and 0 is returned.
                    if (dr["QTY"].ToString() != null && dr["QTY"].ToString().Length > 0)
                    {
                        dQtyOnHand += Converter.CastToDouble(dr["QTY"]);
                    }
                }
            }
            return dQtyOnHand;
        }

        /// <summary>
        /// Counts how often STKKEY changes from one row of the underlying table to the next,
        /// starting from 0. Keys 4, 4, 9 give 2. Keys 4, 9, 4 give 3, because the count matches
        /// distinct keys only when equal keys are adjacent. A first row with key 0 is not counted.
        /// </summary>
        public int GetStockInfoCount(GridState gs)
        {
            int iCount = 0;
            int iStkKey = 0;

            if (gs.Data.Table.Rows.Count > 0)
            {
                foreach (DataRow drRow in gs.Data.Table.Rows)
                {
                    if (iStkKey != ServerApplication.GetInt(drRow["STKKEY"])) 
                    {
                        iCount++;
                    }
                    iStkKey = ServerApplication.GetInt(drRow["STKKEY"]);
                }
            }
            return iCount;
        }

        /// <summary>
        /// Calls the base SetDefaultValues and base InitView directly. This skips this class's
        /// overrides, so the state values, the StockAudit component and the
        /// AuditScheduleLookup.ascx view set there are left as they are.
        /// </summary>
        public Result RestartProcess()
        {
            Result oResult = Result.Success;

            try
            {
                oResult = base.SetDefaultValues();
                if (oResult.IsSuccess)
                {
                    oResult = base.InitView();
                }
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }

            return oResult;
        }

        /// <summary>
        /// When "generate through" is checked, a date and a stock area are both required, and each
        /// missing one adds its own validation message. Only if both are present does the search
        /// run.
        /// </summary>
        protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            Result oResult = Result.Success;

            string cbGenerateThrough = this.GetDecoratedName("cbGenerateThrough");
            bool chkGenerateThrough = (bool)this.GetControlValue(cbGenerateThrough);

            string ebGenerateThroughDate = this.GetDecoratedName("ebGenerateThroughDate");
            DateTime GenerateThroughDate = (DateTime)this.GetControlValue(ebGenerateThroughDate);

            string StockArea = this.GetControlValueContaining("ebStockArea").ToString();

            bool isValid = true;

            if (chkGenerateThrough)
            {
                if (GenerateThroughDate == NullDefault.DateTimeDefault)
                {
                    oResult = Page.AddCommand(new CmdSetValidationMsg(ebGenerateThroughDate, "Enter a date."));
                    isValid = false;
                }

                if (StockArea.Length == 0)
                {
                    string sMsg = LoadLocalString("StockAreaRequired");
                    oResult += Page.AddCommand(new CmdSetValidationMsg(this.GetDecoratedName("ebStockArea"), sMsg));
                    isValid = false;
                }

                // MaxRecords is set to 0 whenever the box is checked, even when validation then
                // fails.
                this.MaxRecords = 0;
            }

            if (isValid)
            {
                try
                {
                    // Get active stock info's
                    wheres = new DBOperativeCollection();
                    wheres.Add(new IDOperativeByCommonID("Inventory", "StockInformation.IsDeleted", ComparisonOperator.Equal, 0));
                    oResult = base.PerformSearch(wheres, substitute);
                }
                catch (Exception ex)
                {
                    this.OpenErrorBox(ex);
                }
            }
            return oResult;
        }

        /// <summary>
        /// With "generate through" checked, each row's stock information is loaded and judged by
        /// its audit criteria event. Rows the event rejects are removed before the base load fills
        /// the grid. With the box unchecked, every row goes straight to the base load.
        /// </summary>
        protected override Result LoadGridData(DataTablePager table, GridState gridState)
        {
            Result oResult = Result.Success;

            string cbGenerateThrough = this.GetDecoratedName("cbGenerateThrough");
            bool chkGenerateThrough = (bool)this.GetControlValue(cbGenerateThrough);

            string ebGenerateThroughDate = this.GetDecoratedName("ebGenerateThroughDate");
            DateTime GenerateThroughDate = (DateTime)this.GetControlValue(ebGenerateThroughDate);

            ArrayList alRemRows = new ArrayList();

            if (chkGenerateThrough)
            {
                foreach (DataRow dr in table.Rows)
                {
                    // One StockInformation component is created and loaded per row, so this costs
                    // a database round trip per row.
                    int iStkKey = this.CurrentUser.GetProvider().GetInt(dr["STKKEY"]);
                    int ADTCritFrmla = this.CurrentUser.GetProvider().GetInt(dr["ADTCRITFRMLA"]);

                    IStockInformation oStkInfo = (IStockInformation)ServerApplication.NewComponent("Welririx.Inventory.StockInformation", null, this.CurrentUser);

                    if (oStkInfo != null)
                    {
                        oStkInfo.StockInformationKey = iStkKey;
                        oResult = oStkInfo.LoadByKey();

                        if (oResult.IsSuccess)
                        {
                            bool isValid = false;

                            // A criteria id above 1 names an event that is called with the through
                            // date and the loaded record and returns a bool. Ids of 1 or less keep
                            // the row unconditionally.
                            if (ADTCritFrmla > 1)
                            {
                                object odIsGenDate = null;
                                oResult = ServerApplication.InvokeSpecificEvent(ADTCritFrmla, this.CurrentUser, ref odIsGenDate, GenerateThroughDate, oStkInfo);

                                // If the event reports no data found, isValid stays false and the
                                // row is removed.
                                if (!oResult.IsNoDataFound)
                                {
                                    isValid = (bool)odIsGenDate;
                                }
                            }
                            else
                            {
                                isValid = true;
                            }

                            // A row whose LoadByKey fails is kept, since isValid is only evaluated
                            // on success.
                            if (!isValid)
                            {
                                // Rows are collected here and removed after the loop, because
                                // removing from table.Rows while enumerating it would break the
                                // foreach.
                                alRemRows.Add(dr);
                            }
                        }                        
                    }
                }
            }
            {
                if (alRemRows.Count > 0)
                {
                    foreach (DataRow dr in alRemRows)
                    {
                        table.Rows.Remove(dr);
                    }
                }

                // oResult holds only the last LoadByKey or event result from the loop. Whether the
                // grid loads therefore depends on the final row processed.
                if (oResult.IsSuccess)
                {
                    oResult = base.LoadGridData(table, gridState);
                }
                else if (oResult.Code == 97890L) //return only date failed show validation error
                {
                    oResult = Page.AddCommand(new CmdSetValidationMsg(ebGenerateThroughDate, oResult.Description));
                }

                return oResult;
            }
        }

        /// <summary>
        /// Passes the value of the control that raised the event, located by VContext.SourceID, to
        /// the part popup as its starting value.
        /// </summary>
        public Result OpenPartPopup()
        {
            string PartNo = this.GetControlValueContaining(VContext.SourceID).ToString();

            return CallChildApplet("Welririx.Inventory.Setup.PartPopupApplet", new EventDelegate(ReturnFromPartPopup), PartNo);
        }

        /// <summary>
        /// Writes the popup's first parameter into ebPartNumber. No parameters, or a bool first
        /// parameter, leave the box unchanged and return Success.
        /// </summary>
        public Result ReturnFromPartPopup(params object[] parameters)
        {
            Result oResult = Result.Success;

            if (parameters != null && parameters.Length > 0 && !(parameters[0] is bool))
            {
                string sData = parameters[0].ToString();

                string ebPartNo = this.GetDecoratedName("ebPartNumber");
                oResult += this.SetControlValue(ebPartNo, sData);
            }

            return oResult;
        }

        /// <summary>
        /// Seeds the stock area popup with the current ebStockArea value, converted to a string.
        /// </summary>
        public Result OpenStockAreaPopup()
        {
            object objSAval = this.GetControlValueContaining("ebStockArea");

            return CallChildApplet("Welririx.Inventory.Setup.StockAreaPopupApplet", new EventDelegate(ReturnFromStockAreaPopup), Converter.CastToString(objSAval));
        }

        /// <summary>
        /// Same rule as ReturnFromPartPopup, but the value goes into ebStockArea, which
        /// PerformSearch requires when "generate through" is checked.
        /// </summary>
        public Result ReturnFromStockAreaPopup(params object[] parameters)
        {
            Result oResult = Result.Success;

            if (parameters != null && parameters.Length > 0 && !(parameters[0] is bool))
            {
                string sData = parameters[0].ToString();

                string ebStockArea = this.GetDecoratedName("ebStockArea");
                oResult += this.SetControlValue(ebStockArea, sData);
            }

            return oResult;
        }

        /// <summary>
        /// Opens the location popup with no starting value.
        /// </summary>
        public Result StockLocationPopup()
        {
            Result oResult = Result.Success;

            oResult += this.CallChildApplet("Welririx.Inventory.Setup.LocationPopupApplet", new EventDelegate(ReturnFromStockLocationPopup));

            return oResult;
        }

        /// <summary>
        /// Writes the returned location into ebStockLocation under the same bool and
        /// empty-parameter rule as the other popup returns.
        /// </summary>
        public Result ReturnFromStockLocationPopup(params object[] parameters)
        {
            Result oResult = Result.Success;

            if (parameters != null && parameters.Length > 0 && !(parameters[0] is bool))
            {
                string sData = parameters[0].ToString();

                string ebLoc = this.GetDecoratedName("ebStockLocation");
                oResult += this.SetControlValue(ebLoc, sData);
            }

            return oResult;
        }

        /// <summary>
        /// Loads the stock area by ID and checks the user's access to the path Inventory Control /
        /// Stock Area / area. It returns true only if the load succeeded, found data and the access
        /// check passed. An unknown area therefore counts as not accessible.
        /// </summary>
        public bool HaveStockAreaAccRight(string sSA)
        {
            Result oResult = Result.Success;
            bool bRet = false;

            IStockArea oStkArea = (IStockArea)this.NewComponent("Welririx.Inventory.StockArea");
            oStkArea.StockArea = sSA;
            oStkArea.IsDeleted = 0;
            oResult = oStkArea.LoadByID();
            
            // The third path entry is taken from the loaded component, after LoadByID has run,
            // rather than from sSA.
            List<string> AccessList = new List<string>();
            AccessList.Add("Inventory Control");
            AccessList.Add("Stock Area");
            AccessList.Add(oStkArea.StockArea);

            if (oResult.IsSuccess && !oResult.IsNoDataFound && this.CurrentUser.HasAccess(AccessList))
            {
                bRet = true;
            }

            return bRet;
        }

    }
}
