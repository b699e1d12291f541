/*
 * Helpers for the web POS pages: opening MySQL connections, reading query results and per-language
 * formats, filling date dropdowns and sending a DataTable to the browser as CSV. The database
 * helpers expect an open connection that the caller closes.
 */
using System;
using System.Configuration;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using MySql.Data.MySqlClient;

namespace POSMySQL.POSControl
{
    public class CDBUtil
    {
        public MySqlConnection EstablishConnection()
        {
            // Reads the POSConnection entry from the application config and returns the connection
            // already open; the caller owns it and must close it.
            MySqlConnection conn = new MySqlConnection(ConfigurationManager.ConnectionStrings["POSConnection"].ConnectionString);
            conn.Open();
            return conn;
        }

        public DataTable List(string sql, MySqlConnection conn)
        {
            DataTable table = new DataTable();
            new MySqlDataAdapter(sql, conn).Fill(table);
            return table;
        }
    }

    public class FormatClass
    {
        public string CultureString;
        public string MaterialQtyFormat;
        public string FullDateFormat;
    }

    public class UtilityFunction
    {
        public void FormatParam(ref FormatClass formatClass, int langId, MySqlConnection conn)
        {
            MySqlCommand selCmd = new MySqlCommand("SELECT CultureString, MaterialQtyFormat, FullDateFormat " +
                " FROM LanguageFormat " +
                " WHERE LangID=@langId", conn);
            selCmd.Parameters.Add(new MySqlParameter("@langId", langId));
            // Only one reader may be open on a connection, so it is closed below before the
            // connection is used again. With no matching row the fields keep their values; with
            // several rows, the last one wins.
            MySqlDataReader myReader = selCmd.ExecuteReader();
            while (myReader.Read())
            {
                formatClass.CultureString = myReader.GetString(0);
                formatClass.MaterialQtyFormat = myReader.GetString(1);
                formatClass.FullDateFormat = myReader.GetString(2);
            }
            myReader.Close();
        }
    }

    public class ProductLevel
    {
    }

    public class DateDropdownItem
    {
        /// <summary>
        /// Shared by every caller and sets the culture of the month names; null falls back to the
        /// current culture.
        /// </summary>
        public static IFormatProvider dateProvider;

        public static void CreateDateDropdownList(ref DropDownList dropDownList)
        {
            for (int i = 1; i <= 31; i++)
                dropDownList.Items.Add(i.ToString());
        }

        public static void CreateMonthDropdownList(ref DropDownList dropDownList)
        {
            for (int i = 1; i <= 12; i++)
                dropDownList.Items.Add(new ListItem(new DateTime(2000, i, 1).ToString("MMMM", dateProvider), i.ToString()));
        }

        public static void CreateYearDropdownList(ref DropDownList dropDownList)
        {
            // Eleven items: the current year and the ten before it, oldest first.
            for (int i = DateTime.Now.Year - 10; i <= DateTime.Now.Year; i++)
                dropDownList.Items.Add(i.ToString());
        }
    }

    public class ExportDataTableToCSV
    {
        public static void ExportDataToCSV(DataTable table, string fileName)
        {
            // Starts with a byte-order mark so spreadsheet programs read the text as UTF-8.
            StringBuilder csv = new StringBuilder("\uFEFF");
            // Index -1 writes the header row of column names. Every field is quoted, with inner
            // quotes doubled, so commas and line breaks inside values survive.
            for (int i = -1; i < table.Rows.Count; i++)
            {
                for (int j = 0; j < table.Columns.Count; j++)
                {
                    object value = i < 0 ? table.Columns[j].ColumnName : table.Rows[i][j];
                    csv.Append((j > 0 ? "," : "") + "\"" + value.ToString().Replace("\"", "\"\"") + "\"");
                }
                csv.Append("\r\n");
            }

            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.ContentType = "text/csv";
            response.ContentEncoding = Encoding.UTF8;
            response.AddHeader("Content-Disposition", "attachment; filename*=UTF-8''" + Uri.EscapeDataString(fileName + ".csv"));
            response.Write(csv.ToString());
            // Ends the request, so no page code after this call runs and nothing more is written.
            response.End();
        }
    }
}
