<%@ Page Language="C#" AutoEventWireup="true" CodeFile="CodeBehind/Inventory_MonthlyStock.aspx.cs" Inherits="Inventory_MonthlyStock" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Monthly Stock</title></head>
<body>
<form id="form1" runat="server">
<asp:Literal ID="Require_Var" runat="server" />
<script type="text/javascript">
// After an import: the page's exports and import work on the imported document
function displayMaterial() {
    document.getElementById('DocumentID').value = new URLSearchParams(location.search).get('DocumentID');
}
</script>
<asp:HiddenField ID="DocumentID" runat="server" Value="0" />
<asp:HiddenField ID="enableBtnApprove" runat="server" />
<h2><asp:Label ID="lbl_1_1" runat="server" /></h2>
<p><asp:Label ID="lbl_2_1" runat="server" /> <asp:DropDownList ID="ddlInv" runat="server" />
<asp:Label ID="lbl_2_2" runat="server" /> <asp:DropDownList ID="ddlCountStockMonth" runat="server" />
<asp:Label ID="lbl_2_3" runat="server" /> <asp:DropDownList ID="ddlCountStockYear" runat="server" />
<asp:Label ID="lbl_2_4" runat="server" /> <asp:Label ID="txtLastTransferDate" runat="server" /></p>
<p><asp:Label ID="lbl_2_8" runat="server" /></p>
<p><asp:Button ID="btnExportStock" runat="server" Text="CSV" OnClick="ExportStockExcel_Click" /> <asp:Label ID="lbl_2_6" runat="server" />
<asp:Button ID="btnExportStockCount" runat="server" Text="CSV" OnClick="ExportStockCount_Click" /> <asp:Label ID="lbl_2_21" runat="server" />
<asp:Button ID="btnImportStockCount" runat="server" Text="CSV" OnClick="ImportStockCount_Click" /> <asp:Label ID="lbl_2_20" runat="server" /></p>
<h3><asp:Label ID="lbl_2_7" runat="server" /></h3>
<p><asp:Label ID="lbl_2_9" runat="server" /> <asp:DropDownList ID="ddlInvHistory" runat="server" />
<asp:Label ID="lbl_2_10" runat="server" /> <asp:DropDownList ID="ddlDateFrom" runat="server" /><asp:DropDownList ID="ddlMonthFrom" runat="server" /><asp:DropDownList ID="ddlYearFrom" runat="server" />
<asp:Label ID="lbl_2_11" runat="server" /> <asp:DropDownList ID="ddlDateTo" runat="server" /><asp:DropDownList ID="ddlMonthTo" runat="server" /><asp:DropDownList ID="ddlYearTo" runat="server" /></p>
<div style="display:none">
<asp:Label ID="lbl_2_5" runat="server" /><asp:Label ID="lbl_2_12" runat="server" /><asp:Label ID="lbl_2_13" runat="server" /><asp:Label ID="lbl_2_14" runat="server" /><asp:Label ID="lbl_2_15" runat="server" /><asp:Label ID="lbl_2_16" runat="server" /><asp:Label ID="lbl_2_17" runat="server" /><asp:Label ID="lbl_2_18" runat="server" /><asp:Label ID="lbl_2_19" runat="server" />
<asp:Label ID="lbl_3_1" runat="server" /><asp:Label ID="lbl_3_2" runat="server" /><asp:Label ID="lbl_3_3" runat="server" /><asp:Label ID="lbl_3_4" runat="server" /><asp:Label ID="lbl_3_5" runat="server" /><asp:Label ID="lbl_3_6" runat="server" /><asp:Label ID="lbl_3_7" runat="server" /><asp:Label ID="lbl_3_8" runat="server" /><asp:Label ID="lbl_3_9" runat="server" /><asp:Label ID="lbl_3_10" runat="server" /><asp:Label ID="lbl_3_11" runat="server" /><asp:Label ID="lbl_3_12" runat="server" /><asp:Label ID="lbl_3_13" runat="server" /><asp:Label ID="lbl_3_14" runat="server" /><asp:Label ID="lbl_3_15" runat="server" /><asp:Label ID="lbl_3_16" runat="server" /><asp:Label ID="lbl_3_17" runat="server" /><asp:Label ID="lbl_3_18" runat="server" /><asp:Label ID="lbl_3_19" runat="server" /><asp:Label ID="lbl_3_20" runat="server" /><asp:Label ID="lbl_3_21" runat="server" /><asp:Label ID="lbl_3_22" runat="server" /><asp:Label ID="lbl_3_23" runat="server" /><asp:Label ID="lbl_3_24" runat="server" /><asp:Label ID="lbl_3_25" runat="server" /><asp:Label ID="lbl_3_26" runat="server" /><asp:Label ID="lbl_3_27" runat="server" /><asp:Label ID="lbl_3_28" runat="server" /><asp:Label ID="lbl_3_29" runat="server" /><asp:Label ID="lbl_3_30" runat="server" />
<asp:Label ID="lbl_4_1" runat="server" /><asp:Label ID="lbl_4_2" runat="server" /><asp:Label ID="lbl_4_3" runat="server" /><asp:Label ID="lbl_4_4" runat="server" /><asp:Label ID="lbl_4_5" runat="server" /><asp:Label ID="lbl_4_6" runat="server" /><asp:Label ID="lbl_4_7" runat="server" />
</div>
</form>
</body>
</html>
