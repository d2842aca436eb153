<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.InfoViewerPage" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:EditBox id="ebTransactionNumber" runat="server" DataType="Int32" CommonID="StockAdjustmentTransaction.TransactionNumber"/>
<wx:EditBox id="ebAuditNumber" runat="server" DataType="Int32" CommonID="StockAdjustmentTransaction.AuditKey"/>
<wx:EditBox id="ebStockKey" runat="server" DataType="Int32" CommonID="StockAdjustmentTransaction.StockInformationKey"/>
<wx:EditBox id="ebQuantity" runat="server" DataType="Decimal" CommonID="StockAdjustmentTransaction.Quantity"/>
<wx:EditBox id="ebUnitCost" runat="server" DataType="Decimal" CommonID="StockAdjustmentTransaction.UnitCost"/>
<wx:EditBox id="ebTransactionDate" runat="server" DataType="DateTime" CommonID="StockAdjustmentTransaction.TransactionDate"/>
