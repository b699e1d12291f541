/*
 * Builds a per-material stock table for an inventory. StockCountColumn gives the document types
 * that move stock and their signs, and MonthlyStockCountViewDetail turns them into one signed sum
 * per material. The unit converter then reads a column of that table in stock count units.
 */
using System;
using System.Data;
using MySql.Data.MySqlClient;
using POSMySQL.POSControl;

namespace POSInventoryStockCardModule
{
    public class StockCardModule
    {
        // The document types that move stock, with their sign (MovementInStock 1 or -1)
        public static DataTable StockCountColumn(CDBUtil dbUtil, MySqlConnection conn)
        {
            return dbUtil.List("SELECT DocumentTypeID, MovementInStock FROM DocumentType WHERE MovementInStock<>0", conn);
        }

        // A row a material; Summary is the inventory's stock at dateTo from the approved documents of tableColumn's types
        public static DataTable MonthlyStockCountViewDetail(CDBUtil dbUtil, MySqlConnection conn, DataTable tableColumn,
            int inventoryId, DateTime dateFrom, DateTime dateTo, int option1, int option2, int option3, int option4, string option5)
        {
            // Builds a sign expression from tableColumn. For example, rows (1, 1) and (2, -1) give
            // 0 + IF(a.DocumentTypeID=1, 1, 0) + IF(a.DocumentTypeID=2, -1, 0), so 5 units on a
            // type-2 document count as -5. Types not in the table, or an empty table, add 0.
            string movement = "0";
            foreach (DataRow row in tableColumn.Rows)
            {
                movement += " + IF(a.DocumentTypeID=" + row["DocumentTypeID"] + ", " + row["MovementInStock"] + ", 0)";
            }

            // Only documents with status 2 dated up to and including dateTo count; IFNULL gives 0
            // to materials with no such document.
            MySqlCommand selCmd = new MySqlCommand("SELECT m.MaterialID, m.MaterialCode, m.MaterialName, -1 AS ProductAmount, " +
                " m.UnitName, m.StockCountUnitName, m.StockCountUnitRatio, " +
                " IFNULL((SELECT SUM(b.ProductAmount * (" + movement + ")) " +
                " FROM Document a " +
                " INNER JOIN DocDetail b " +
                " ON a.DocumentID=b.DocumentID " +
                " AND a.ShopID=b.ShopID " +
                " WHERE b.ProductID=m.MaterialID " +
                " AND a.ShopID=@inventoryId " +
                " AND a.DocumentStatus=2 " +
                " AND a.DocumentDate<=@dateTo), 0) AS Summary " +
                " FROM Materials m " +
                " ORDER BY m.MaterialCode ASC", conn);
            selCmd.Parameters.Add(new MySqlParameter("@inventoryId", inventoryId));
            selCmd.Parameters.Add(new MySqlParameter("@dateTo", dateTo));
            DataTable table = new DataTable();
            new MySqlDataAdapter(selCmd).Fill(table);
            return table;
        }

        // The row's amount in column, counted in the material's stock count unit
        public static decimal ConvertMaterialAmountInStockCountToStockCountUnit(DataTable table, int rowIndex, string column)
        {
            DataRow row = table.Rows[rowIndex];
            // For example, an amount of 24 with StockCountUnitRatio 12 gives 2; a ratio of 0
            // throws DivideByZeroException.
            return Convert.ToDecimal(row[column]) / Convert.ToDecimal(row["StockCountUnitRatio"]);
        }
    }
}
