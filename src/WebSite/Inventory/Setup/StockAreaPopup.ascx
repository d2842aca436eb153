<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:EditBox id="ebCriterion" runat="server" CommonID="StockArea.StockArea"/>
<wx:Grid id="gdPopup" runat="server" TableName="inventory.stkarea" KeyField="stkarea" SelectMethod="SelectRow">
  <wx:GridColumn runat="server" CommonID="StockArea.StockArea" DataField="stkarea" HeaderText="Stock area"/>
  <wx:GridColumn runat="server" CommonID="StockArea.Description" DataField="areadesc" HeaderText="Description"/>
</wx:Grid>
