<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:EditBox id="ebCriterion" runat="server" CommonID="StockLocation.LocationName"/>
<wx:Grid id="gdPopup" runat="server" TableName="inventory.stockview" KeyField="locname" SelectMethod="SelectRow">
  <wx:GridColumn runat="server" CommonID="StockLocation.LocationName" DataField="locname" HeaderText="Location"/>
  <wx:GridColumn runat="server" CommonID="StockArea.StockArea" DataField="stkarea" HeaderText="Stock area"/>
  <wx:GridColumn runat="server" CommonID="PartCatalog.PartNumber" DataField="prtno" HeaderText="Part"/>
</wx:Grid>
