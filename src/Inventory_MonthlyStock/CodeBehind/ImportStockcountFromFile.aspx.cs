using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;
using POSMySQL.POSControl;

// Reads a stock count sheet made by the monthly page's Export stock count into the document's DocDetailTemp lines
public partial class ImportStockcountFromFile : System.Web.UI.Page
{
    CDBUtil dbUtil = new CDBUtil();
    MySqlConnection conn = new MySqlConnection();
    FormatClass formatClass = new FormatClass();
    UtilityFunction posUtil = new UtilityFunction();

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            conn = dbUtil.EstablishConnection();
            posUtil.FormatParam(ref formatClass, Convert.ToInt32(Request.QueryString["LangID"]), conn);
        }
        catch (Exception ex)
        {
            // Failures are only logged, and the page still loads.
            LoggingErrorMessage.LoggingErrorMessage.WriteErrorLog(Server.MapPath("../LogFiles") + Path.DirectorySeparatorChar, "ImportStockcountFromFile", "PageLoad", ex.ToString());
        }
    }

    protected void btnImport_Click(object sender, EventArgs e)
    {
        int documentId = int.Parse(Request.QueryString["DocumentID"]);
        int shopId = int.Parse(Request.QueryString["DocumentShopID"]);
        MySqlCommand selCmd = new MySqlCommand("SELECT COUNT(*) FROM DocDetail " +
            " WHERE DocumentID=@documentId " +
            " AND ShopID=@shopId", conn);
        selCmd.Parameters.Add(new MySqlParameter("@documentId", documentId));
        selCmd.Parameters.Add(new MySqlParameter("@shopId", shopId));
        // Import only updates lines already on the document and never adds any, so a document
        // without lines is refused.
        if (Convert.ToInt32(selCmd.ExecuteScalar()) == 0)
        {
            lblMessage.Text = "The stock count document has no lines: nothing was imported.";
            return;
        }
        if (!fileStockCount.HasFile)
        {
            lblMessage.Text = "Choose the filled stock count file.";
            return;
        }

        // Deleting first makes a rerun start from a fresh copy of DocDetail instead of adding
        // duplicates. The file's counts go into this copy, not into DocDetail.
        MySqlCommand updCmd = new MySqlCommand("DELETE FROM DocDetailTemp " +
            " WHERE DocumentID=@documentId " +
            " AND ShopID=@shopId; " +
            " INSERT INTO DocDetailTemp SELECT * FROM DocDetail " +
            " WHERE DocumentID=@documentId " +
            " AND ShopID=@shopId", conn);
        updCmd.Parameters.Add(new MySqlParameter("@documentId", documentId));
        updCmd.Parameters.Add(new MySqlParameter("@shopId", shopId));
        updCmd.ExecuteNonQuery();

        // The command and its @documentId and @shopId parameters are reused for every file line.
        updCmd.CommandText = "UPDATE DocDetailTemp b " +
            " INNER JOIN Materials c " +
            " ON b.ProductID=c.MaterialID " +
            " SET b.ProductAmount=@amount " +
            " WHERE b.DocumentID=@documentId " +
            " AND b.ShopID=@shopId " +
            " AND c.MaterialCode=@materialCode";
        // Placeholders, set for each file line before it runs.
        updCmd.Parameters.Add(new MySqlParameter("@amount", 0m));
        updCmd.Parameters.Add(new MySqlParameter("@materialCode", ""));
        CultureInfo culture = new CultureInfo(formatClass.CultureString);
        StreamReader reader = new StreamReader(fileStockCount.FileContent);
        string line = reader.ReadLine(); // header: Code, Name, Count, Unit
        while ((line = reader.ReadLine()) != null)
        {
            // Splits only on commas followed by an even number of quotes, i.e. outside quotes.
            // "A1","Box, large","3" gives three fields.
            string[] fields = Regex.Split(line, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
            decimal amount;
            // Lines with fewer than three fields, or a count that does not parse in the language's
            // culture, are skipped and keep their copied amount.
            if (fields.Length > 2 && decimal.TryParse(fields[2].Trim('"'), NumberStyles.Number, culture, out amount))
            {
                updCmd.Parameters["@amount"].Value = amount;
                // Undoes the quote doubling of the export. A code not on the document updates no
                // row and raises no error.
                updCmd.Parameters["@materialCode"].Value = fields[0].Trim('"').Replace("\"\"", "\"");
                // A later line with the same code overwrites an earlier one.
                updCmd.ExecuteNonQuery();
            }
        }

        // Reloads the opener's monthly page on this document, with staff values read from its
        // require_var, then closes this window.
        string javaScript = "var staff = window.opener.require_var; window.opener.location = 'Inventory_MonthlyStock.aspx?StaffID=' + staff.staffId + '&StaffRoleID=' + staff.staffRole + '&LangID=' + staff.langId + " +
            "'&DocumentID=" + documentId + "&DocumentShopID=" + shopId + "&Action=1'; window.close();";
        Page.ClientScript.RegisterStartupScript(GetType(), "KEY", javaScript, true);
    }

    protected void Page_Unload(object sender, EventArgs e)
    {
        // Closes the connection opened in Page_Load; each request opens its own.
        conn.Close();
    }
}
