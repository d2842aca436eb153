<%@ Control Language="C#" Inherits="Welririx.Inventory.Audits.StockAuditViewer_Information" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:EditBox id="ebOnHandQty" runat="server" DataType="Decimal" ReadOnly="true" CommonID="StockAudit.QuantityOnHand"/>
<wx:EditBox id="ebCountedQty" runat="server" DataType="Decimal" CommonID="StockAudit.CountQuantity"/>
<wx:EditBox id="ebCompletedBy" runat="server" CommonID="StockAudit.CompletedBy.EmployeeID"/>
<wx:EditBox id="ebCompletedDate" runat="server" DataType="DateTime" CommonID="StockAudit.CompletedDateTime"/>
<wx:EditBox id="ebWorkHours" runat="server" DataType="Decimal" CommonID="StockAudit.CompletionHours"/>
<wx:EditBox id="ebAdjustmentTransaction" runat="server" DataType="Int32" ReadOnly="true" CommonID="StockAudit.AdjustmentTransaction.TransactionNumber"/>
