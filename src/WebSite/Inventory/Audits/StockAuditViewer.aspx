<%@ Page Language="C#" Inherits="Welririx.Inventory.Audits.StockAuditViewer" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:NavigationBar id="nbStockAuditViewer" runat="server"/>
<wx:GroupBox id="GroupBox1" runat="server">
  <wx:EditBox id="ebAuditNumber" runat="server" DataType="Int32" ReadOnly="true" CommonID="StockAudit.AuditKey"/>
  <wx:EditBox id="ebPartNumber" runat="server" CommonID="StockAudit.StockInformation.PartCatalog.PartNumber"/>
  <wx:EditBox id="ebPartDescription" runat="server" CommonID="StockAudit.StockInformation.PartCatalog.Description"/>
  <wx:EditBox id="ebStockArea" runat="server" CommonID="StockAudit.StockArea.StockArea"/>
  <wx:EditBox id="ebStockLocation" runat="server" CommonID="StockAudit.StockInformation.StockLocation.LocationName"/>
  <wx:EditBox id="edScheduled" runat="server" DataType="DateTime" ReadOnly="true" CommonID="StockAudit.ScheduledDate"/>
</wx:GroupBox>
<wx:Button id="btnAction" runat="server" Text="Action">
  <wx:MenuCommand id="actionCancel" runat="server" Text="Cancel" Method="OnCancelAudit"/>
  <wx:MenuCommand id="actionRecount" runat="server" Text="Recount" Method="OnRecountAudit"/>
  <wx:MenuCommand id="actionClose" runat="server" Text="Close" Method="OnCloseAudit"/>
  <wx:MenuCommand id="actionAdjust" runat="server" Text="Adjust" Method="OnAdjustAudit"/>
  <wx:MenuCommand id="actionCloseAdjust" runat="server" Text="Close and adjust" Method="OnCloseAdjustAudit"/>
</wx:Button>
<wx:TabPane id="tpADTInfoViewer" runat="server">
  <wx:TabPage id="tabInformation" runat="server" Moniker="Welririx.Inventory.Audits.AuditInfoViewerApplet" Method="SwapTab_Information"/>
  <wx:TabPage id="tabComments" runat="server" Moniker="Welririx.Inventory.Audits.AuditInfoViewerApplet" Method="SwapTab_Comments"/>
</wx:TabPane>
