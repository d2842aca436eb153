using System;
using System.Web;
using System.Web.UI;
using Welririx.UI.Web.Controls;

namespace Welririx.Inventory.Audits
{
    public class PostAuditGeneration : Welririx.UI.Web.Controls.Page
    {
        #region Welririx Controls

        protected Welririx.UI.Web.Controls.TextTemplate ttFinishMsg;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.GroupBox gbTransactionSummary;
        protected Welririx.UI.Web.Controls.TextTemplate ttAuditCount;
        protected Welririx.UI.Web.Controls.TextTemplate ttStockInfoItems;
        protected Welririx.UI.Web.Controls.TextTemplate ttStockArea;
        protected Welririx.UI.Web.Controls.GroupBox gbPostAddMessage; 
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
