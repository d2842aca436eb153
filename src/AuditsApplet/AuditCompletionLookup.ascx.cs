using System;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.DB;
using Welririx.Core.Data.Paging;

using Welririx.UI.Web.Controls;

namespace Welririx.Inventory.Audits
{
  public class AuditCompletionLookup : System.Web.UI.UserControl
  {
    protected NavigationBar NavigationBar1;
    protected EditBox ebPartClassification;
    protected EditBox ebPartDescription;
    protected EditBox ebPartNumber;
    protected EditBox ebStockLocation;
    protected EditBox ebStockArea;
    protected SearchRange SearchRange1;
    protected GridColumn gcCompleted;
    protected GridColumn gcCountedQty;
    protected GridColumn gcCompletedBy;
    protected GridColumn gcWorkHours;
    protected Grid gdAuditCompletionLookup;
    protected EditBox ebAuditNumber;

    private void Page_Load(object sender, System.EventArgs e)
    {
    }

    override protected void OnInit(EventArgs e)
    {
      //
      // CODEGEN: This call is required by the ASP.NET Web Form Designer.
      //
      InitializeComponent();
      base.OnInit(e);
    }
    
    /// <summary>
    ///		Required method for Designer support - do not modify
    ///		the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.Load += new System.EventHandler(this.Page_Load);
    }
  }
}
