/*
 * Looks up the date of an inventory's latest document of a given type, using a connection the
 * caller has already opened. Both public methods go through one private query that takes
 * MAX(DocumentDate). Each reports whether a date was found through its bool result and a ref date.
 * DocumentTypeId must be set before GetLastCountDate is called.
 */
using System;
using MySql.Data.MySqlClient;
using POSMySQL.POSControl;

namespace InventoryStockCount
{
    public class StockCountMonthly
    {
        int shopId;
        public int DocumentTypeId;

        public StockCountMonthly(int shopId)
        {
            this.shopId = shopId;
        }

        // Date of the inventory's latest document of DocumentTypeId; lastCountDate stays when there is none
        public bool GetLastCountDate(CDBUtil dbUtil, MySqlConnection conn, int inventoryId, ref DateTime lastCountDate)
        {
            return GetLastDocumentDate(conn, inventoryId, DocumentTypeId, ref lastCountDate);
        }

        // Whether the inventory has a transfer document (type 10), with the latest one's date
        public bool CheckTransferDocument(CDBUtil dbUtil, MySqlConnection conn, int inventoryId, ref DateTime lastTransfer)
        {
            return GetLastDocumentDate(conn, inventoryId, 10, ref lastTransfer);
        }

        bool GetLastDocumentDate(MySqlConnection conn, int inventoryId, int documentTypeId, ref DateTime lastDate)
        {
            MySqlCommand selCmd = new MySqlCommand("SELECT MAX(DocumentDate) FROM Document " +
                " WHERE ShopID=@shopId " +
                " AND DocumentTypeID=@documentTypeId", conn);
            // inventoryId is bound to @shopId, so documents are matched on Document.ShopID.
            selCmd.Parameters.Add(new MySqlParameter("@shopId", inventoryId));
            selCmd.Parameters.Add(new MySqlParameter("@documentTypeId", documentTypeId));
            object result = selCmd.ExecuteScalar();
            // MAX over no matching rows still gives one NULL row, which ExecuteScalar returns as
            // DBNull. In that case the method returns false and lastDate keeps its old value.
            if (result == DBNull.Value)
                return false;
            lastDate = Convert.ToDateTime(result);
            return true;
        }
    }
}
