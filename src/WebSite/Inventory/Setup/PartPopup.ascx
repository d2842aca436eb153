<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:EditBox id="ebCriterion" runat="server" CommonID="PartCatalog.PartNumber"/>
<wx:Grid id="gdPopup" runat="server" TableName="inventory.part" KeyField="prtno" SelectMethod="SelectRow">
  <wx:GridColumn runat="server" CommonID="PartCatalog.PartNumber" DataField="prtno" HeaderText="Part"/>
  <wx:GridColumn runat="server" CommonID="PartCatalog.Description" DataField="prtdesc" HeaderText="Description"/>
  <wx:GridColumn runat="server" CommonID="PartCatalog.Classification" DataField="prtclass" HeaderText="Class"/>
</wx:Grid>
