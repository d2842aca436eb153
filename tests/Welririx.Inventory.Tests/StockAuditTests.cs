using Welririx.Core;
using Xunit;

namespace Welririx.Inventory.Tests
{
    public class StockAuditTests : Database
    {
        private IStockAudit Load(int auditKey)
        {
            IStockAudit audit = (IStockAudit)ServerApplication.NewComponent("Welririx.Inventory.StockAudit", null, User);
            audit.AuditKey = auditKey;
            Assert.False(audit.LoadByKey().IsNoDataFound);
            return audit;
        }

        [Fact]
        public void CloseAuditClosesOpenAndResetAuditsOnly()
        {
            Assert.Equal(0, Load(2).CloseAudit().Code);
            Assert.Equal("C", StatusOf(2));
            Assert.Equal(50.0, Scalar("SELECT qtyatadttm FROM inventory.stkadt WHERE adtno = 2"));
            Assert.Equal(0, Load(3).CloseAudit().Code);
            Assert.Equal("C", StatusOf(3));

            Result refused = Load(5).CloseAudit();
            Assert.True(refused.IsSuccess);
            Assert.Equal(2706999, refused.Code);
            Assert.Equal("X", StatusOf(5));
        }
    }
}
