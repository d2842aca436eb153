using System;
using System.Web;
using System.Web.UI;
using Welririx.UI.Web.Controls;

namespace Welririx.Inventory.Audits
{
    public class StockAuditViewer_Information : System.Web.UI.UserControl
    {

        #region Welririx Added Controls

        protected Welririx.UI.Web.Controls.EditBox ebCompletedBy;
        protected Welririx.UI.Web.Controls.EditBox ebCompletedDate;
        protected Welririx.UI.Web.Controls.EditBox ebWorkHours;
        protected Welririx.UI.Web.Controls.EditBox ebOnHandQty;
        protected Welririx.UI.Web.Controls.EditBox ebCountedQty; 

        #endregion


        protected void Page_Load(object sender, EventArgs e)
        {

        }

        #region Web Form Designer generated code

        override protected void OnInit(EventArgs e)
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
