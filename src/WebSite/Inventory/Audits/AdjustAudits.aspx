<%@ Page Language="C#" Inherits="Welririx.Inventory.Audits.AdjustAudits" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:NavigationBar id="NavigationBar1" runat="server"/>
<wx:GroupBox id="gbAdditionalInfo" runat="server">
  <wx:RadioList id="rbUnitCost" runat="server" Values="SPCY,AVG,LAST,STD" Required="true"/>
  <wx:EditBox id="ebUnitCost" runat="server" DataType="Decimal"/>
  <wx:EditBox id="ebEmployee" runat="server"/>
  <wx:EditBox id="ebReason" runat="server"/>
  <wx:Label id="lblSourceBudgetNo" runat="server" Text="Source budget"/>
  <wx:UserControlContainer id="uccSourceBudgetNum" runat="server"/>
  <wx:Label id="lblDestBudgetNo" runat="server" Text="Destination budget"/>
  <wx:UserControlContainer id="uccDestBudgetNum" runat="server"/>
</wx:GroupBox>
<wx:GroupBox id="gbComments" runat="server">
  <wx:HTMLComments id="HTMLComments" runat="server"/>
</wx:GroupBox>
