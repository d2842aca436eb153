/*
 * Runs the modal "Adjustment Information" dialog for stock adjustments. InitView opens
 * AdjustAudits.aspx at 800x536. SetDefaultValues registers a stock adjustment transaction
 * component under a fixed key. OnRadioSelected toggles the unit cost box. SaveAdjustment validates
 * the dialog and then closes it, passing back the transaction, cost method and cost.
 */
using System;

using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.DB;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Inventory.Audits
{
  public class AdjustAuditsApplet : ChildVisualApplet
  {
    /// <summary>
    /// Key for the adjustment transaction in CompList; SetDefaultValues and SaveAdjustment must use
    /// the same key.
    /// </summary>
    protected const string m_ADJ_TRANSACTION = "StockAdjustmentTransaction";
    
    public AdjustAuditsApplet() : base() {}

    protected override string PageUrl
    {
      get
      {
        return this.PagePath + "/AdjustAudits.aspx";
      }
    }

    public override Result InitView()
    {
      Result res = Result.Success;

      res = this.OpenModalWindow(this.PageUrl, 800, 536, "Adjustment Information");
      
      return res;
    }

    protected override Result SetDefaultValues()
    {
      Result res = Result.Success;

      try
      {
        res = base.SetDefaultValues();

        // Initialize the components
        if (res.IsSuccess && this.CompList.GetByID(m_ADJ_TRANSACTION) == null)
        {
          // Created only when nothing is stored under the key, so later calls reuse the existing
          // component. A null result registers nothing.
          IStockAdjustmentTransaction adjTransaction = (IStockAdjustmentTransaction)ServerApplication.NewComponent("Welririx.Inventory.StockAdjustmentTransaction", null, this.CurrentUser);
          
          if (adjTransaction != null)
          {
            this.CompList.Add(adjTransaction, m_ADJ_TRANSACTION);
          }
        }      
      }
      catch (Exception exc)
      {
        // The exception is shown to the user, not rethrown; res keeps the base call's result.
        this.OpenErrorBox(exc);
      }

      return res;
    }

    public Result SaveAdjustment()
    {
      Result res = Result.Success;

      if (this.ValidatePageControls())
      {
          res = this.ValidateChildApplets();
          // The dialog closes only on success with Information severity; any other result is
          // returned unchanged.
          if (res.IsSuccess && res.Severity == ResultSeverity.Information)
          {
              // get the adjustment component
              IStockAdjustmentTransaction adjTransaction = (IStockAdjustmentTransaction)CompList.GetByID(m_ADJ_TRANSACTION);
              // Without a stored transaction, res from validation is returned and the dialog stays
              // open.
              if (adjTransaction != null)
              {
                  //Set unit cost method.
                  string sCostMethod = GetControlValue("rbUnitCost").ToString();
                  //Get unit cost.
                  decimal dCost = (decimal)GetControlValue("ebUnitCost");
                  //Return values.
                  res = CloseModalView(adjTransaction, sCostMethod, dCost);
              }
          }

      }
        return res;
    }

    public Result OnRadioSelected()
    {
        Result res = Result.Success;

        // Only the "SPCY" option enables the unit cost box; any other selection disables it.
        if (GetControlValue("rbUnitCost").ToString() == "SPCY")
        {
            EnableControl("ebUnitCost", true);
        }
        else
        {
            EnableControl("ebUnitCost", false);
        }

        return res;
    }
  }
}
