using System;
using System.Web;
using System.Web.UI;
using Welririx.UI.Web.Controls;

namespace Welririx.Inventory.Audits
{
    public class AuditScheduleLookup : System.Web.UI.UserControl
    {
        #region Welririx Added Controls

        protected EditBox ebPartClassification;
        protected EditBox ebPartDescription;
        protected EditBox ebStockArea;
        protected EditBox ebStockLocation;
        protected CheckBox cbGenerateThrough;
        protected EditBox ebGenerateThroughDate;
        protected Grid gdAuditGenerateLookup;
        protected MenuCommand mcGenerateSelected;
        protected NavigationBar NavigationBar1;
        protected MenuCommand menuCommand1;
        protected Button button1;
        protected GridColumn gcStockKey;
        protected GridColumn gcHandlerKey;
        protected EditBox ebPartNumber;

        #endregion


        protected void Page_Load(object sender, EventArgs e)
        {

        }


        #region Web Form Designer generated code

        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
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
        #endregion
    }
}
