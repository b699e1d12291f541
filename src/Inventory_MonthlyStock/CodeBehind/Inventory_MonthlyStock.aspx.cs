/*
 * Runs a monthly stock count page for one inventory, from language setup through to CSV export and
 * import. OnInit runs first and fills the lbl_group_index labels from a language file, so their
 * text is ready when later code reads it as captions or CSV headers. Page_Load opens the MySQL
 * connection kept in conn, and on first load it fills the inventory list, the date lists and the
 * count month. The export handlers build CSV rows from GetStock, which reads either a saved
 * document's detail rows or a computed monthly summary. Page_Unload closes conn at the end of each
 * request.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Data;
using MySql.Data.MySqlClient;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using POSMySQL.POSControl;
using InventoryStockCount;
using pRoMiSeLanguage;
using System.Globalization;
using POSInventoryPOROModule;
using System.Configuration;
using System.Text;
using System.IO;
using LoggingErrorMessage;

using POSInventoryStockCardModule;
public partial class Inventory_MonthlyStock : System.Web.UI.Page
{
    CDBUtil dbUtil = new CDBUtil();
    /// <summary>
    /// Replaced by the connection opened in Page_Load; every query method on the page uses it, and
    /// Page_Unload closes it.
    /// </summary>
    MySqlConnection conn = new MySqlConnection();
    ProductLevel productLevel = new ProductLevel();
    /// <summary>
    /// Starts as "0"; Page_Load overwrites it from the DBShopID app setting and writes it into the
    /// client script object.
    /// </summary>
    string dbShopId = "0";
    /// <summary>
    /// Defaults to 2 until OnInit or Page_Load reads LangID from the request.
    /// </summary>
    int langId = 2;
    string resultText = "";
    int staffRole;
    POSInventoryPOROModule.POSInventoryPOROModule PosPORO;
    int staffId;
    /// <summary>
    /// Parsed from DBShopID and used as the inventory preselected in both inventory lists; stays 0
    /// if that parse fails.
    /// </summary>
    private int defaultInv;
    /// <summary>
    /// Both dates are overwritten through ref parameters in GetStockCountDate; DateTime.Now only
    /// applies if a call leaves them unchanged.
    /// </summary>
    DateTime lastCountDate = DateTime.Now;
    DateTime lastTransfer = DateTime.Now;
    /// <summary>
    /// Invariant culture, so "yyyy" gives plain digits that match the values of the year lists.
    /// </summary>
    IFormatProvider dateProvider = System.Globalization.CultureInfo.InvariantCulture;    
    /// <summary>
    /// Built in Page_Load from formatClass.CultureString and used for quantity and date text.
    /// </summary>
    CultureInfo culture;
    FormatClass formatClass = new FormatClass();
    UtilityFunction posUtil = new UtilityFunction();

    /// <summary>
    /// The page works only when StaffID, StaffRoleID and LangID are all present; otherwise it just
    /// writes a script that closes the window.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {

        if ((Request.Params.Get("StaffID") != null) && (Request.Params.Get("StaffRoleID") != null) && (Request.Params.Get("LangID") != null))
        {

            // A missing or non-numeric DBShopID is ignored here, so defaultInv keeps its previous
            // value of 0.
            try
            {
                dbShopId = System.Configuration.ConfigurationManager.AppSettings["DBShopID"];
                defaultInv = int.Parse(dbShopId);
            }
            catch (Exception ex)
            {

            }

            // Builds an object literal for client script; ToJsNumber lets through only integer
            // text or null for the request values.
            StringBuilder java = new StringBuilder();
            java.Append("{");
            java.Append("\"staffId\":" + ToJsNumber(Request.Params.Get("StaffID")));//section 0
            java.Append(",\"staffRole\":" + ToJsNumber(Request.Params.Get("StaffRoleID")));//section 1  
            java.Append(",\"langId\":" + ToJsNumber(Request.Params.Get("LangID")));//section 2
            java.Append(",\"dbShopId\":" + dbShopId);//section 3           
            java.Append(",\"docStatus\":0");//section 6
            java.Append("}");

            // Exposes the object as the global require_var for the page's client scripts.
            Require_Var.Text = "<script type=\"text/javascript\"> require_var = " + java.ToString() + "</script>";

            // Any failure while connecting or parsing ids is logged to LogFiles, and the page goes
            // on loading.
            try
            {
                conn = dbUtil.EstablishConnection();

                staffRole = Convert.ToInt32(Request.Params.Get("StaffRoleID")); // ref key
                staffId = Convert.ToInt32(Request.Params.Get("StaffID"));
                langId = Convert.ToInt32(Request.Params.Get("LangID"));

                posUtil.FormatParam(ref formatClass, langId, conn);
                culture = new CultureInfo(formatClass.CultureString);
            }
            catch (Exception ex)
            {
                LoggingErrorMessage.LoggingErrorMessage.WriteErrorLog(Server.MapPath("../LogFiles") + Path.DirectorySeparatorChar, "StockCountMonthly", "PageLoad", ex.ToString());


            }

            // Runs on every request, postbacks included, and needs conn for its settings query.
            SetVisibleStockCountButton();

            // BindInv and BindDateDropDownlist must run before GetStockCountDate, which reads
            // ddlInv.SelectedValue and sets selections in the month and year lists.
            if (!IsPostBack)
            {
                BindInv();
                this.BindDateDropDownlist();
                this.GetStockCountDate();
                enableBtnApprove.Value = "1";

                // Query values that are absent count as 0; values that are present must be
                // integers, or int.Parse throws.
                int nDocID, nShopID, nAction;
                if (Request.QueryString["DocumentID"] != null)
                    nDocID = int.Parse(Request.QueryString["DocumentID"]);
                else
                    nDocID = 0;
                if (Request.QueryString["DocumentShopID"] != null)
                    nShopID = int.Parse(Request.QueryString["DocumentShopID"]);
                else
                    nShopID = 0;
                if (Request.QueryString["Action"] != null)
                    nAction = int.Parse(Request.QueryString["Action"]);
                else
                    nAction = 0;

                // Only when a document id, a shop id and Action=1 are all given does the page show
                // an alert and call the client's displayMaterial.
                if (nDocID > 0 && nShopID > 0 && nAction == 1)
                {
                    Page.ClientScript.RegisterStartupScript(GetType(), "myalert", "alert('Refresh Data');", true);
                    Page.ClientScript.RegisterStartupScript(GetType(), "LoadData", "displayMaterial();", true);
                }
            }


        }
        else
        {
            Response.Write("<script type=\"text/javascript\">window.close();</script>");
        }




    }

    /// <summary>
    /// Turns request text into a script-safe number. For example, "42" gives "42", " 7" gives "7"
    /// because NumberStyles.Integer allows surrounding spaces, and "4a" or null gives "null".
    /// </summary>
    private string ToJsNumber(string value)
    {
        long number;
        if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            return number.ToString(CultureInfo.InvariantCulture);
        return "null";
    }

    protected void ExportStockExcel_Click(object sender, EventArgs e)
    {
        this.ExportStockCountToCSV(false);
    }

    /// <summary>
    /// Writes one of two CSV layouts. With true it writes four columns (code, name, amount, unit),
    /// matching the import file format. With false it writes seven columns that start with a row
    /// number. Column headers come from the translated lbl_4 labels, so header text follows the
    /// language.
    /// </summary>
    private void ExportStockCountToCSV(bool exportCSVForImportStockCount)
    {
        DataTable dt = new DataTable();

        if (exportCSVForImportStockCount)
        {
            dt.Columns.Add(lbl_4_2.Text);
            dt.Columns.Add(lbl_4_3.Text);
            dt.Columns.Add(lbl_4_5.Text);
            dt.Columns.Add(lbl_4_7.Text);
        }
        else
        {
            dt.Columns.Add(lbl_4_1.Text);
            dt.Columns.Add(lbl_4_2.Text);
            dt.Columns.Add(lbl_4_3.Text);            
            dt.Columns.Add(lbl_4_4.Text);
            dt.Columns.Add(lbl_4_5.Text);
            dt.Columns.Add(lbl_4_6.Text);
            dt.Columns.Add(lbl_4_7.Text);
        }

        // Nothing is exported when GetStock returns null.
        DataTable dataTable = this.GetStock();
        if (dataTable != null)
        {
            if (exportCSVForImportStockCount)
            {                
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    DataRow dataRow = dataTable.Rows[i];
                    DataRow dr = dt.NewRow();
                    // An amount of -1 is written as 0; any other amount, such as 12.5, is
                    // formatted with MaterialQtyFormat in the page culture.
                    decimal amount = Convert.ToDecimal(dataRow["ProductAmount"]) == -1 ? 0 : Convert.ToDecimal(dataRow["ProductAmount"]);
                    dr[0] = dataRow["MaterialCode"];
                    dr[1] = dataRow["MaterialName"];
                    dr[2] = amount.ToString(formatClass.MaterialQtyFormat, culture);
                    dr[3] = dataRow["UnitName"];
                    dt.Rows.Add(dr);
                }
                ExportDataTableToCSV.ExportDataToCSV(dt, "StockCount");
            }
            else
            {
                // The document query selects no Summary column, so this branch only handles tables
                // from the monthly view that carry one.
                if (dataTable.Columns.Contains("Summary"))
                {
                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {                        
                        DataRow dataRow = dataTable.Rows[i];
                        DataRow dr = dt.NewRow();
                        dr[0] = i + 1;
                        dr[1] = dataRow["MaterialCode"].ToString();
                        dr[2] = dataRow["MaterialName"].ToString();
                        // Converts the row's Summary amount into the stock count unit; the next
                        // two columns are written as 0.
                        dr[3] = StockCardModule.ConvertMaterialAmountInStockCountToStockCountUnit(dataTable, i, "Summary").ToString(formatClass.MaterialQtyFormat, culture);
                        dr[4] = 0;
                        dr[5] = 0;
                        dr[6] = dataRow["StockCountUnitName"];
                        dt.Rows.Add(dr);
                    }
                }
                else
                {
                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        DataRow dataRow = dataTable.Rows[i];
                        DataRow dr = dt.NewRow();
                        // The net column is amount minus discount. For example, amount 10 and
                        // discount 3 give 7, while an amount of -1 counts as 0, so a discount of 3
                        // then gives -3.
                        decimal discount = Convert.ToDecimal(dataRow["ProductDiscount"]);
                        decimal amount = Convert.ToDecimal(dataRow["ProductAmount"]) == -1 ? 0 : Convert.ToDecimal(dataRow["ProductAmount"]);
                        decimal sumtotal = amount - discount;
                        dr[0] = i + 1;
                        dr[1] = dataRow["MaterialCode"];
                        dr[2] = dataRow["MaterialName"];
                        dr[3] = discount.ToString(formatClass.MaterialQtyFormat, culture);
                        dr[4] = amount.ToString(formatClass.MaterialQtyFormat, culture);
                        dr[5] = sumtotal.ToString(formatClass.MaterialQtyFormat, culture);
                        dr[6] = dataRow["UnitName"];
                        dt.Rows.Add(dr);
                    }
                }
                // The file name is the translated page title label.
                ExportDataTableToCSV.ExportDataToCSV(dt, lbl_1_1.Text);
            }            
        }
    }

    protected void ExportStockCount_Click(object sender, EventArgs e)
    {
        this.ExportStockCountToCSV(true);
    }

    /// <summary>
    /// Opens the import page in a new window and passes document type 7, the same type used by the
    /// inventory list and the last-count lookup, together with the current document, inventory,
    /// language and staff.
    /// </summary>
    protected void ImportStockCount_Click(object sender, EventArgs e)
    {
        int shopId = int.Parse(ddlInv.SelectedValue);
        int documentId = int.Parse(DocumentID.Value != null ? DocumentID.Value: "0");
        string javaScript;
        var url = "ImportStockcountFromFile.aspx?RequestFormID=MonthlyStock&DocumentTypeID=7&DocumentID=" + documentId + "&DocumentShopID=" + shopId + "&LangID=" + langId + "&StaffID=" + staffId;        
        javaScript = "window.open('" + url + "','_blank','location=1,status=1,scrollbars=1,width=980,height=600')";
        Page.ClientScript.RegisterStartupScript(GetType(), "KEY", javaScript, true);
    }

    /// <summary>
    /// Chooses a data source by DocumentID. A nonzero id reads that document's detail rows. Zero
    /// computes the monthly stock count view for the selected inventory and month.
    /// </summary>
    private DataTable GetStock()
    {
        DataTable dtRes = null;
        int shopId = int.Parse(ddlInv.SelectedValue);
        int documentId = int.Parse(DocumentID.Value != null ? DocumentID.Value : "0");

        if(documentId!=0)
        {
            bool useTemp = false;
            MySqlParameter myParaShopId = new MySqlParameter("@shopId", shopId);
            MySqlParameter myParaDocId = new MySqlParameter("@documentId", documentId);
            // If any rows exist in DocDetailTemp for this document and shop, the detail query
            // reads that table instead of DocDetail.
            MySqlCommand selCmd = new MySqlCommand(" SELECT COUNT(*) FROM DocDetailTemp " +
                " WHERE DocumentID=@documentId " +
                " AND ShopID=@shopId", conn);
            selCmd.Parameters.Add(myParaDocId);
            selCmd.Parameters.Add(myParaShopId);
            MySqlDataReader myReader = selCmd.ExecuteReader();
            while (myReader.Read())
            {
                if(myReader.GetInt32(0) > 0)
                {
                    useTemp = true;
                }
            }
            if (myReader != null)
                myReader.Close();

            // The LEFT JOIN keeps detail rows that have no matching material; their code and name
            // come back null and sort by those values.
            selCmd = new MySqlCommand("SELECT a.DocumentStatus, b.ProductDiscount, b.ProductAmount, b.UnitName, c.MaterialCode, c.MaterialName " +
                " FROM Document a " +
                " INNER JOIN " + (useTemp ? " DocDetailTemp " : " DocDetail ")+ " b " +
                " ON a.DocumentID=b.DocumentID " +
                " AND a.ShopID=b.ShopID " +
                " LEFT JOIN Materials c " +
                " ON b.ProductID=c.MaterialID " +
                " WHERE a.DocumentID=@documentId " +
                " AND a.ShopID=@shopId " +
                " ORDER BY c.MaterialCode ASC, MaterialName ASC", conn);

            selCmd.Parameters.Add(myParaDocId);
            selCmd.Parameters.Add(myParaShopId);
            myReader = selCmd.ExecuteReader();

            dtRes = new DataTable();
            dtRes.Load(myReader);

            if (myReader != null)
                myReader.Close();
        }
        else
        {
            // Covers the whole selected month. For example, month 2 of a leap year gives days 1 to
            // 29.
            DateTime DateFrom = new DateTime(int.Parse(ddlCountStockYear.SelectedValue), int.Parse(ddlCountStockMonth.SelectedValue), 1);
            DateTime DateTo = new DateTime(int.Parse(ddlCountStockYear.SelectedValue), int.Parse(ddlCountStockMonth.SelectedValue), DateTime.DaysInMonth(int.Parse(ddlCountStockYear.SelectedValue), int.Parse(ddlCountStockMonth.SelectedValue)));
            DataTable tableColumn = StockCardModule.StockCountColumn(dbUtil, conn);
            dtRes = StockCardModule.MonthlyStockCountViewDetail(dbUtil, conn, tableColumn,
                        int.Parse(ddlInv.SelectedValue), DateFrom, DateTo, 1, 1, 1, 1, "1");
        }
        return dtRes;
    }
    /// <summary>
    /// Closes the shared connection after every request, so each request opens its own in
    /// Page_Load.
    /// </summary>
    protected void Page_Unload(object sender, EventArgs e)
    {
        conn.Close();
    }

    /// <summary>
    /// Sets the default count month for the selected inventory. If CheckTransferDocument reports a
    /// transfer, the month and year lists are locked to the transfer's month. Otherwise the
    /// previous month is selected.
    /// </summary>
    protected void GetStockCountDate()
    {
        StockCountMonthly stockCountData = new StockCountMonthly(int.Parse(ddlInv.SelectedValue));

        stockCountData.DocumentTypeId = 7;

        stockCountData.GetLastCountDate(dbUtil,
               conn,
               Convert.ToInt32(ddlInv.SelectedValue),
               ref lastCountDate);

        bool userwarn = false;

        userwarn = stockCountData.CheckTransferDocument(dbUtil, conn, Convert.ToInt32(ddlInv.SelectedValue), ref lastTransfer);

        if (userwarn)
        {
            ddlCountStockMonth.Enabled = false;
            ddlCountStockYear.Enabled = false;

            if (userwarn)
            {
                txtLastTransferDate.Text = lastTransfer.ToString(formatClass.FullDateFormat, culture);
                ddlCountStockMonth.SelectedValue = lastTransfer.Month.ToString();
                ddlCountStockYear.SelectedValue = lastTransfer.ToString("yyyy", dateProvider);
            }
            else
            {
                txtLastTransferDate.Text = "-";
                ddlCountStockMonth.SelectedValue = lastCountDate.Month.ToString();
                ddlCountStockYear.SelectedValue = lastCountDate.ToString("yyyy", dateProvider);
            }

            // If the transfer is from an earlier year, the history start year is last year;
            // otherwise it is the transfer's year. A transfer from two years back therefore yields
            // last year.
            if (int.Parse(lastTransfer.ToString("yyyy", dateProvider)) < int.Parse(DateTime.Now.ToString("yyyy", dateProvider)))
            {
                ddlYearFrom.SelectedValue = (int.Parse(DateTime.Now.ToString("yyyy", dateProvider)) - 1).ToString();
            }
            else
            {
                ddlYearFrom.SelectedValue = lastTransfer.ToString("yyyy", dateProvider);
            }

        }
        else
        {
            // Select last month as default
            txtLastTransferDate.Text = "-";
            // AddMonths(-1) moves January to December of the previous year. "{0:##}" gives "1"
            // through "12" with no leading zero, matching the Month.ToString values used
            // elsewhere.
            ddlCountStockMonth.SelectedValue = String.Format("{0:##}", new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).AddMonths(-1).Month);
            ddlCountStockYear.SelectedValue = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).AddMonths(-1).ToString("yyyy", dateProvider);
        }

        int year = Int32.Parse(ddlCountStockYear.SelectedValue);
        int month = Int32.Parse(ddlCountStockMonth.SelectedValue);
        int day = DateTime.DaysInMonth(year, month);
        // When the selected month's last day is still ahead of today, as for the current month,
        // lbl_2_8 takes the text of lbl_3_30.
        if (DateTime.Today < new DateTime(year, month, day))
        {
            lbl_2_8.Text = lbl_3_30.Text;
        }
    }

    protected void BindDateDropDownlist()
    {
        // Sets the static provider before any list is built, so every list created afterwards uses
        // the page culture.
        DateDropdownItem.dateProvider = culture;
        DateDropdownItem.CreateDateDropdownList(ref ddlDateFrom);
        DateDropdownItem.CreateDateDropdownList(ref ddlDateTo);
        // The day range defaults to the 1st through the last day of the current month.
        ddlDateFrom.SelectedValue = "1";
        ddlDateTo.SelectedValue = String.Format("{0:0}", DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month));        

        DateDropdownItem.CreateMonthDropdownList(ref ddlCountStockMonth);        
        DateDropdownItem.CreateMonthDropdownList(ref ddlMonthFrom);
        DateDropdownItem.CreateMonthDropdownList(ref ddlMonthTo);
        ddlMonthFrom.SelectedValue = DateTime.Now.AddMonths(-1).Month.ToString();
        ddlMonthTo.SelectedValue = DateTime.Now.Month.ToString();

        DateDropdownItem.CreateYearDropdownList(ref ddlCountStockYear);
        DateDropdownItem.CreateYearDropdownList(ref ddlYearFrom);        
        DateDropdownItem.CreateYearDropdownList(ref ddlYearTo);
        ddlYearTo.SelectedValue = DateTime.Now.ToString("yyyy", dateProvider);
    }

    public void BindInv()
    {

        // Lists the inventories available to the staff role for document type 7. The same ListItem
        // instances are added to both the count and history lists.
        PosPORO = new POSInventoryPOROModule.POSInventoryPOROModule(dbUtil, conn, staffId, defaultInv, langId);
        List<ListInventory_Data> Inv = new List<ListInventory_Data>();
        PosPORO.ListInventoryName(staffRole, 7, ref Inv, ref resultText);

        if (Inv.Count > 0)
        {
            for (int i = 0; i <= Inv.Count - 1; i++)
            {
                ListItem item = new ListItem();
                item.Text = Inv[i].InventoryName;
                item.Value = Inv[i].InventoryID.ToString();
                ddlInv.Items.Add(item);
                ddlInvHistory.Items.Add(item);

            }
        }

        ddlInv.SelectedValue = defaultInv.ToString();
        ddlInvHistory.SelectedValue = defaultInv.ToString();

    }

    /// <summary>
    /// Translate Fixed Text Messages into Current Language
    /// </summary>
    /// 
    protected void Translate()
    {
            // Reads the language XML from the Resources folder under the application's physical
            // path.
            string langPath = "Language_03.xml";
            string fullPath = Request.PhysicalApplicationPath;
            fullPath = Path.Combine(fullPath, "Resources", langPath);

            List <Language_Data> Lang = new List<Language_Data>();
            Lang = pRoMiSeLanguage.pRoMiSeLanguage.ListLangInfo(20003, 1, -1, langId, fullPath);            

            // Each group fills lbl_group_1, lbl_group_2 and so on in order. If a label is missing,
            // the exception is caught before i++, so the next entry goes to that same index.
            int i = 1;
            foreach (Language_Data list in Lang)
            {

                try
                {
                    
                    Label lProperty = (Label)this.FindControl("lbl_1_" + i);
                    lProperty.Text = list.Lang;
                    i++;
                }
                catch
                {
                }
            }

            Lang = pRoMiSeLanguage.pRoMiSeLanguage.ListLangInfo(20003, 2, -1, langId, fullPath);

            i = 1;
            foreach (Language_Data list in Lang)
            {

                try
                {                    
                    Label lProperty = (Label)this.FindControl("lbl_2_" + i);
                    lProperty.Text = list.Lang;
                    i++;
                }
                catch
                {
                }
            }

            Lang = pRoMiSeLanguage.pRoMiSeLanguage.ListLangInfo(20003, 3, -1, langId,fullPath);

            i = 1;
            foreach (Language_Data list in Lang)
            {

                try
                {
                    
                    Label lProperty = (Label)this.FindControl("lbl_3_" + i);
                    lProperty.Text = list.Lang;
                    i++;
                }
                catch
                {
                }
            }

            Lang = pRoMiSeLanguage.pRoMiSeLanguage.ListLangInfo(20003, 4, -1, langId, fullPath);

            i = 1;
            foreach (Language_Data list in Lang)
            {

                try
                {
                    
                    Label lProperty = (Label)this.FindControl("lbl_4_" + i);
                    lProperty.Text = list.Lang;
                    i++;
                }
                catch
                {
                }
            }
    }

    private void SetVisibleStockCountButton()
    {
        // Hides the export-for-import and import buttons and their captions with display:none
        // unless the program property allows CSV import.
        if (!CanImportStockFromCSVFile())
        {
            btnExportStockCount.Style.Add("display", "none");
            lbl_2_21.Style.Add("display", "none");
            btnImportStockCount.Style.Add("display", "none");
            lbl_2_20.Style.Add("display", "none");
        }
    }

    private bool CanImportStockFromCSVFile()
    {
        DataTable table;
        string Sql = "Select * From ProgramPropertyValue Where ProgramTypeID = 3 AND PropertyID = 22";
        table = dbUtil.List(Sql, conn);
        // Returns true only when the first matching row's PropertyValue parses to 1; with no rows
        // the result is false.
        if (table.Rows.Count > 0 && int.Parse(table.Rows[0]["PropertyValue"].ToString()) == 1)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs before Page_Load, so the labels are translated, using the request's LangID or the
    /// default of 2, before any code reads them as headers.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
        if (Request.Params.Get("LangID") != null)
        {
            langId = int.Parse(Request.Params.Get("LangID"));
        }
        this.Translate();
    }
}
