<%@ Control Language="C#" Inherits="Welririx.Inventory.Audits.AuditScheduleLookup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:NavigationBar id="NavigationBar1" runat="server"/>
<wx:EditBox id="ebPartNumber" runat="server" CommonID="PartCatalog.PartNumber"/>
<wx:EditBox id="ebPartDescription" runat="server" CommonID="PartCatalog.Description"/>
<wx:EditBox id="ebPartClassification" runat="server" CommonID="PartCatalog.Classification"/>
<wx:EditBox id="ebStockArea" runat="server" CommonID="StockInformation.StockArea.StockArea"/>
<wx:EditBox id="ebStockLocation" runat="server" CommonID="StockLocation.LocationName"/>
<wx:CheckBox id="cbGenerateThrough" runat="server" Text="Generate through"/>
<wx:EditBox id="ebGenerateThroughDate" runat="server" DataType="DateTime"/>
<wx:Button id="button1" runat="server" Text="Generate">
  <wx:MenuCommand id="mcGenerateSelected" runat="server" Text="Generate Selected" Method="GenerateSelected"/>
  <wx:MenuCommand id="menuCommand1" runat="server" Text="Generate All" Method="GenerateAll"/>
</wx:Button>
<wx:Button id="btnAction" runat="server" Text="Action"/>
<wx:Grid id="gdAuditGenerateLookup" runat="server" TableName="inventory.stockview" KeyField="stkkey">
  <wx:GridColumn id="gcStockKey" runat="server" CommonID="StockInformation.StockInformationKey" DataField="stkkey" HeaderText="Stock key"/>
  <wx:GridColumn runat="server" CommonID="PartCatalog.PartNumber" DataField="prtno" HeaderText="Part"/>
  <wx:GridColumn runat="server" CommonID="PartCatalog.Description" DataField="prtdesc" HeaderText="Description"/>
  <wx:GridColumn runat="server" CommonID="PartCatalog.Classification" DataField="prtclass" Visible="false"/>
  <wx:GridColumn runat="server" CommonID="StockInformation.StockArea.StockArea" DataField="stkarea" HeaderText="Area"/>
  <wx:GridColumn runat="server" CommonID="StockLocation.LocationName" DataField="locname" HeaderText="Location"/>
  <wx:GridColumn id="gcHandlerKey" runat="server" CommonID="StockInformation.AuditCriteriaFormula" DataField="adtcritfrmla" HeaderText="Criteria"/>
  <wx:GridColumn runat="server" CommonID="StockInformation.IsDeleted" DataField="isdeleted" Visible="false"/>
</wx:Grid>
