using System;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.DB;
using Welririx.Core.Data.Paging;

using Welririx.UI.Web.Controls;

namespace Welririx.Inventory.Audits
{
    public class AdjustAudits : Welririx.UI.Web.Controls.Page
    {
        protected NavigationBar NavigationBar1;
        protected HTMLComments HTMLComments;
        protected GroupBox gbComments;
        protected EditBox ebReason;
        protected EditBox ebEmployee;
        protected Label lblSourceBudgetNo;
        protected UserControlContainer uccSourceBudgetNum;
        protected Label lblDestBudgetNo;
        protected UserControlContainer uccDestBudgetNum;
        protected GroupBox gbAdditionalInfo;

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
