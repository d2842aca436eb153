<%@ Control Language="C#" Inherits="Welririx.Inventory.Audits.StockAuditViewer_Comments" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:HTMLComments id="HTMLComments" runat="server" CommonID="StockAudit.Comments"/>
