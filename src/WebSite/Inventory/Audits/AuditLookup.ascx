<%@ Control Language="C#" Inherits="Welririx.Inventory.Audits.AuditLookup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:NavigationBar id="NavigationBar1" runat="server"/>
<wx:EditBox id="ebAuditNumber" runat="server" DataType="Int32" CommonID="StockAudit.AuditKey"/>
<wx:EditBox id="ebPartNumber" runat="server" CommonID="PartCatalog.PartNumber"/>
<wx:EditBox id="ebPartDescription" runat="server" CommonID="PartCatalog.Description"/>
<wx:EditBox id="ebPartClassification" runat="server" CommonID="PartCatalog.Classification"/>
<wx:EditBox id="ebStockArea" runat="server" CommonID="StockArea.StockArea"/>
<wx:EditBox id="ebStockLocation" runat="server" CommonID="StockLocation.LocationName"/>
<wx:DropDownBox id="ddStatus" runat="server" CommonID="StockAudit.Status"/>
<wx:EditBox id="ebCompletedBy" runat="server" CommonID="StockAudit.CompletedBy.EmployeeID"/>
<wx:SearchRange id="SearchRange1" runat="server" CommonID="StockAudit.ScheduledDate"/>
<wx:SearchRange id="SearchRange2" runat="server" CommonID="StockAudit.CompletedDateTime"/>
<wx:CheckBox id="cbRequiringAdjustment" runat="server" Text="Requiring adjustment"/>
<wx:Button id="btnAction" runat="server" Text="Action"/>
<wx:Grid id="gdAuditLookup" runat="server" TableName="inventory.auditview" KeyField="adtno">
  <wx:GridColumn runat="server" CommonID="StockAudit.AuditKey" DataField="adtno" HeaderText="Audit"/>
  <wx:GridColumn id="gcStatus" runat="server" CommonID="StockAudit.Status" DataField="status" HeaderText="Status"/>
  <wx:GridColumn runat="server" CommonID="PartCatalog.PartNumber" DataField="prtno" HeaderText="Part"/>
  <wx:GridColumn runat="server" CommonID="PartCatalog.Description" DataField="prtdesc" HeaderText="Description"/>
  <wx:GridColumn runat="server" CommonID="PartCatalog.Classification" DataField="prtclass" Visible="false"/>
  <wx:GridColumn runat="server" CommonID="StockArea.StockArea" DataField="stkarea" HeaderText="Area"/>
  <wx:GridColumn runat="server" CommonID="StockLocation.LocationName" DataField="locname" HeaderText="Location"/>
  <wx:GridColumn runat="server" CommonID="StockAudit.ScheduledDate" DataField="schdate" HeaderText="Scheduled"/>
  <wx:GridColumn runat="server" CommonID="StockAudit.QuantityOnHand" DataField="qtyonhand" HeaderText="On hand"/>
  <wx:GridColumn runat="server" CommonID="StockAudit.CalculatedQuantityAtAuditDateTime" DataField="qtyatadttm" HeaderText="At audit time"/>
  <wx:GridColumn runat="server" CommonID="StockAudit.CountQuantity" DataField="cntqty" HeaderText="Counted"/>
  <wx:GridColumn runat="server" CommonID="StockAudit.CompletedBy.EmployeeID" DataField="cmpltby" HeaderText="By"/>
  <wx:GridColumn runat="server" CommonID="StockAudit.CompletedDateTime" DataField="cmpltdate" HeaderText="Completed"/>
</wx:Grid>
