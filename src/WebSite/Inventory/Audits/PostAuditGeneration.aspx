<%@ Page Language="C#" Inherits="Welririx.Inventory.Audits.PostAuditGeneration" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:NavigationBar id="NavigationBar1" runat="server"/>
<wx:TextTemplate id="ttFinishMsg" runat="server"><wx:Label runat="server"/></wx:TextTemplate>
<wx:GroupBox id="gbTransactionSummary" runat="server">
  <wx:TextTemplate id="ttAuditCount" runat="server"><wx:Label runat="server" Text="Audits generated:"/><wx:Label runat="server"/></wx:TextTemplate>
  <wx:TextTemplate id="ttStockInfoItems" runat="server"><wx:Label runat="server" Text="Stock items:"/><wx:Label runat="server"/></wx:TextTemplate>
  <wx:TextTemplate id="ttStockArea" runat="server"><wx:Label runat="server" Text="Stock areas without access are listed below."/></wx:TextTemplate>
</wx:GroupBox>
<wx:GroupBox id="gbPostAddMessage" runat="server">
  <wx:Label id="lbNoSAPermission" runat="server"/>
</wx:GroupBox>
<wx:Button id="btnRestart" runat="server" Text="Generate more" CommandName="RestartProcess"/>
