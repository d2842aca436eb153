using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Inventory.Audits
{
    /// <summary>
    /// Lookup scrren that lets you lookup Stock Audits
    /// </summary>
    public class AuditLookup :
        System.Web.UI.UserControl
    {
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

        protected Welririx.UI.Web.Controls.EditBox ebPartClassification;
        protected Welririx.UI.Web.Controls.EditBox ebPartDescription;
        protected Welririx.UI.Web.Controls.EditBox ebPartNumber;
        protected Welririx.UI.Web.Controls.EditBox ebStockLocation;
        protected Welririx.UI.Web.Controls.Grid gdAuditLookup;
        protected Welririx.UI.Web.Controls.EditBox ebAuditNumber;
        protected Welririx.UI.Web.Controls.DropDownBox ddStatus;
        protected Welririx.UI.Web.Controls.EditBox ebCompletedBy;

        protected Welririx.UI.Web.Controls.GridColumn gcStatus;

        protected Welririx.UI.Web.Controls.SearchRange SearchRange1;
        protected Welririx.UI.Web.Controls.SearchRange SearchRange2;
        protected Welririx.UI.Web.Controls.EditBox ebStockArea;

        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        protected override void OnInit(EventArgs e)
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
