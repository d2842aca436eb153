/*
 * Lists stock audits whose status is "O" or "R", lets the user enter completion details in the
 * grid, and saves each edited row as its own transaction in CompleteAudit. LoadGridData fills the
 * QTYATADTTM column of each fetched row before the base class binds the grid. CompleteAudit stores
 * the key of the last completed audit in the state value "LastCompletedKey", OnViewCompletedAudit
 * reads it, and CleanUpStateSettings clears it. The popup methods open child applets seeded with
 * an edit box's current text, and their Return handlers write the chosen value back into that box.
 */
using System;
using System.Data;

using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.DB;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Search;

namespace Welririx.Inventory.Audits
{
  public class AuditCompletionApplet : SearchApplet
  {
    #region Private Members
    /// <summary>
    /// Key under which the audit component is held in CompList; SetDefaultValues looks it up so
    /// that only one component is ever registered.
    /// </summary>
    private const string m_STOCKAUDIT = "StockAudit";
    #endregion

    public AuditCompletionApplet() : base() {}
    
    protected override void CleanUpStateSettings()
    {
        // Drops the remembered completed audit so that OnViewCompletedAudit has nothing to open
        // once the state is cleaned up.
        ClearStateValue("LastCompletedKey");
        base.CleanUpStateSettings();
    }
    
    protected override Result SetDefaultValues()
    {
      Result res = Result.Success;
      
      try
      {
          res = base.SetDefaultValues();

            // Initialize the components
          if (res.IsSuccess && this.CompList.GetByID(m_STOCKAUDIT) == null)
          {
              // Runs only when the base defaults succeeded and no component is registered yet, so
              // repeated calls keep the existing audit and its AddedBy and AddedDateTime values.
              IStockAudit audit = (IStockAudit)ServerApplication.NewComponent("Welririx.Inventory.StockAudit", null, this.CurrentUser);
              
              if (audit != null)
              {
                  this.CompList.Add(audit, m_STOCKAUDIT);
                  audit.AddedBy = CurrentUser.Employee.ToString();
                  audit.AddedDateTime = DateTime.Now;
              }
          }
      }
      catch (Exception exc)
      {
          // Any exception during initialisation is turned into an error result with code 30107
          // instead of propagating to the caller.
          res = new Result(30107L, 
                           ResultSeverity.Error, "Error Initializing view in audit lookup applet", exc);
      }
      
      return res;
    }

    public override Result InitView()
    {
      Result res = Result.Success;

      res = InitView(false, this.PagePath + "/AuditCompletionLookup.ascx");
      
      return res;
    }

    public Result CompleteAudit()
    {
      Result res = Result.Success;
      
      // Get the GridState object and check what have been updated
      string id = GetDecoratedName("gdAuditCompletionLookup");
      // The grid state lists the rows the user edited since the last AcceptEdits; a null state or
      // an empty list leaves res as Success and saves nothing.
      GridState gdState = (GridState)GetControlValue(id);
      
      // Check if we have any updated rows
      if (gdState != null && gdState.UpdatedRows.Count > 0)
      {
          IStockAudit audit;
          string stInvalidEmployee;
          string stCompletedAudit;
          Result resAllRows = Result.Success;
          // Go through updated rows and save the info in database
          foreach (GridState.GridRow row in gdState.UpdatedRows)
          {
              // A new component is created for each row, so field values from one row are not
              // carried into the next.
              audit = (IStockAudit)ServerApplication.NewComponent("Welririx.Inventory.StockAudit", null, this.CurrentUser);
              
              // Load the audit we are about to update
              if (audit != null)
              {
                  audit.AuditKey = int.Parse(row.Cells["StockAudit.AuditKey"].Value.ToString());
                  res = audit.LoadByKey();
              }

              if (res.IsSuccess)
              {
                  // Set the completed by
                  audit.CompletedBy.EmployeeID = row.Cells["StockAudit.CompletedBy.EmployeeID"].Value.ToString();
                  // A blank employee cell falls back to the current user's employee ID, but only
                  // when that user has a non-empty ID.
                  if (audit.CompletedBy.EmployeeID.Trim() == "" && CurrentUser.Employee.EmployeeID != "")
                      audit.CompletedBy.EmployeeID = CurrentUser.Employee.EmployeeID;
                  res = audit.CompletedBy.Load();
              }

              // An unknown employee, signalled as a no-data result, goes to the else branch, which
              // reports the ID and breaks out of the loop; rows already committed stay committed.
              if ( res.IsSuccess && !res.IsNoDataFound )
              {
                  // Set the completed date time
                  audit.CompletedDateTime = DateTime.Parse(row.Cells["StockAudit.CompletedDateTime"].Value.ToString());

                  // Set the quantity
                  audit.CountQuantity = Double.Parse(row.Cells["StockAudit.CountQuantity"].Value.ToString());

                  //Set the hours
                  audit.CompletionHours = Double.Parse(row.Cells["StockAudit.CompletionHours"].Value.ToString());

                  // Start transaction and update the database
                  audit.BeginTransaction("CompleteAudit");
                  // Update and commit share the transaction name "CompleteAudit"; a failed update
                  // rolls back, and that failure is collected into resAllRows below.
                  res = audit.Update();
                  if (res.IsSuccess)
                  {
                      res = audit.CommitTransaction("CompleteAudit");
                      // Update the search grid
                      if (res.IsSuccess)
                      {
                        // Edits are accepted before the search reruns, so the saved rows are no
                        // longer reported as updated when the grid refreshes.
                        gdState.AcceptEdits();
                        this.PerformSearch();
                        gdState.Refresh(true);

                        stCompletedAudit = base.LoadLocalString("CompletedAuditLink", new string[] {audit.AuditKey.ToString()});
                        SetControlValueContaining("lblCompletedAudit", stCompletedAudit);
                        // With several rows saved, each success overwrites this value, so it ends
                        // up holding the last audit that committed.
                        SaveStateValue("LastCompletedKey", audit.AuditKey);
                      }
                  }
                  else
                  {
                      audit.RollBackTransaction("CompleteAudit");
                  }
                  // Keep a failed row's result: the next row sets res anew
                  resAllRows += res;
              }
              else
              {
                  stInvalidEmployee = "InvalidEmployee";
                  res += base.LoadLocalString(ref stInvalidEmployee, stInvalidEmployee,
                                              new string[] { audit.CompletedBy.EmployeeID });
                  res += base.OpenMessageBox(stInvalidEmployee);
                  break;
              }
          }
          // Combines the collected row results with res, so that a failure on an earlier row is
          // still returned after a later row succeeds.
          res += resAllRows;
      }
      
      return res;
    }

    protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
    {
      Result res = Result.Success;

      try
      {
        // Clear existing criteria/wheres 
        wheres = new DBOperativeCollection();

        // Allow only Open or Reset Audits
        DBOperativeCollection wheres1 = new DBOperativeCollection();
        // The incoming wheres are discarded, so only this status group reaches the base search,
        // with the two status tests nested as one group.
        wheres1.Add(new IDOperativeByCommonID("Inventory", "StockAudit.Status", ComparisonOperator.EqualTo, "O"));
        wheres1.Add(new IDOperativeByCommonID("Inventory", "StockAudit.Status", ComparisonOperator.EqualTo, "R"));
        wheres.Add(new IDOpNestCollection(wheres1, Concatinator.And, Concatinator.Or));
        
        res = base.PerformSearch(wheres, substitute);
      }
      catch (Exception exc)
      {
        // The exception is shown in an error box and res keeps its earlier value, so the caller
        // still sees Success.
        this.OpenErrorBox(exc);
      }
      
      return res;
    }

    protected override Result LoadGridData(DataTablePager table, GridState gridState)
    {
      Result res = Result.Success;

      // One component is reused for every row and cleared at the start of each pass.
      IStockAudit audit = (IStockAudit)ServerApplication.NewComponent("Welririx.Inventory.StockAudit", null, this.CurrentUser);
      
      // Calculate the QtyAtAuditDateTime
      if ( !table.Columns.Contains("ADTNO") || !table.Columns.Contains("QTYATADTTM") )
      {
        // If either column is absent, the method returns at once and base.LoadGridData is not
        // called.
        return res;
      }

      int iAuditKey = -1;
      foreach ( DataRow row in table.Rows )
      {
        audit.Clear();
        // ADTNO holds the audit key used to load the audit for this row.
        iAuditKey = ServerApplication.GetInt(row["ADTNO"]);
        
        if (audit != null)
        {
          audit.AuditKey = iAuditKey;
          res = audit.LoadByKey();

          // The completion time is set to now before the calculation, and the calculated quantity
          // is written into the row's QTYATADTTM cell.
          if (res.IsSuccess)
          {
            // Set the audit completion time to current time
            audit.CompletedDateTime = DateTime.Now;
            
            // The Calculations
            res = audit.SetCalculatedQuantityForCompletedAudit();
            
            if ( res.IsSuccess )
            {
              row["QTYATADTTM"] = audit.CalculatedQuantityAtAuditDateTime;
            }
          }
        }
      }
      
      // res holds the result of the last row processed, so the grid is bound unless that row's
      // load or calculation failed.
      if (res.IsSuccess)
      {
        res = base.LoadGridData(table, gridState);
      }

      return res;
    }

    public Result OnZoomAudit()
    {
        // open an audit info viewer applet
        string id = GetDecoratedName("gdAuditCompletionLookup");
        GridState gdState = (GridState)GetControlValue(id);

        // Check if a record is selected & uses appKey to pass to the zoom applet
        if (gdState != null && gdState.SelectedKey != null)
        {
            // The selected key is cast to int and passed to the info viewer; ReturnFromZoom reruns
            // the search when the viewer returns.
            int appKey = (int)gdState.SelectedKey;
            return CallChildApplet("Welririx.Inventory.Audits.AuditInfoViewerApplet",
                                    new EventDelegate(ReturnFromZoom),
                                    appKey);
        }

        return Result.Success;
    }

    public Result OnViewCompletedAudit()
    {
        // The value exists only after CompleteAudit has committed an audit in this state; the
        // viewer is opened with no return callback.
        if (GetStateValue("LastCompletedKey") != null)
        {
            int appKey = (int)GetStateValue("LastCompletedKey");

            return CallChildApplet("Welririx.Inventory.Audits.AuditInfoViewerApplet",
                                    null,
                                    appKey);
        }
        return Result.Success;
    }
    
    public Result OpenPartPopup()
    {
      // get the value of what was user was typing before clicking popup button
      string ctrlVal = GetControlValueContaining(VContext.SourceID).ToString();

      return CallChildApplet("Welririx.Inventory.Setup.PartPopupApplet",
                               new EventDelegate(ReturnFromPartPopup),
                               ctrlVal);
    }
    
    public Result ReturnFromZoom(params object[] parameters)
    {
        return PerformSearch();
    }
    
    public Result ReturnFromPartPopup(params object[] parameters)
    {
      Result res = Result.Success;

      // A first parameter of type bool, or an empty or null array, leaves the part number box
      // unchanged; any other first value is written into it as text.
      if (parameters != null && parameters.Length > 0 && !(parameters[0] is bool))
      {
        string ctrlVal = parameters[0].ToString();
        string controlId = GetDecoratedName("ebPartNumber");
        res += SetControlValue(controlId, ctrlVal);
      }

      return res;    
    }
    
    public Result OpenStockAreaPopup()
    {
      // get the value of what was user was typing before clicking popup button
      object ctrlVal = GetControlValueContaining("ebStockArea");

      // Converter.CastToString turns the box's current value into the popup's starting text.
      return CallChildApplet("Welririx.Inventory.Setup.StockAreaPopupApplet",
                               new EventDelegate(ReturnFromStockAreaPopup),
                               Converter.CastToString(ctrlVal));
    }
    
    public Result ReturnFromStockAreaPopup(params object[] parameters)
    {
      Result res = Result.Success;

      if (parameters != null && parameters.Length > 0 && !(parameters[0] is bool))
      {
        string ctrlVal = parameters[0].ToString();
        string controlId = GetDecoratedName("ebStockArea");
        res += SetControlValue(controlId, ctrlVal);
      }

      return res;    
    }

    public Result StockLocationPopup()
    {
        Result res = Result.Success;
        // get the value of what was user was typing before clicking popup button
        object ctrlVal = GetControlValueContaining("ebStockLocation");
        // Same pattern as the stock area popup: the callback writes the chosen location back into
        // ebStockLocation.
        res += CallChildApplet("Welririx.Inventory.Setup.LocationPopupApplet", 
                                new EventDelegate(ReturnFromStockLocationPopup), 
                                Converter.CastToString(ctrlVal));
        return res;
    }

    
    public Result ReturnFromStockLocationPopup(params object[] parameters)
    {
      Result res = Result.Success;

      if (parameters != null && parameters.Length > 0 && !(parameters[0] is bool))
      {
        string ctrlVal = parameters[0].ToString();
        string controlId = GetDecoratedName("ebStockLocation");
        res += SetControlValue(controlId, ctrlVal);
      }

      return res;    
    }
  }
}
