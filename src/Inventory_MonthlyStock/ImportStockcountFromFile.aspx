<%@ Page Language="C#" AutoEventWireup="true" CodeFile="CodeBehind/ImportStockcountFromFile.aspx.cs" Inherits="ImportStockcountFromFile" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Import Stock Count</title></head>
<body>
<form id="form1" runat="server">
<asp:FileUpload ID="fileStockCount" runat="server" />
<asp:Button ID="btnImport" runat="server" Text="Import" OnClick="btnImport_Click" />
<p><asp:Label ID="lblMessage" runat="server" /></p>
</form>
</body>
</html>
