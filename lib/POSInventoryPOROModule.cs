/*
 * Lists the inventories a staff role may use for a document type, through a module that holds the
 * caller's open connection.
 */
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using POSMySQL.POSControl;

namespace POSInventoryPOROModule
{
    public class ListInventory_Data
    {
        public int InventoryID;
        public string InventoryName;
    }

    public class POSInventoryPOROModule
    {
        MySqlConnection conn;

        /// <summary>
        /// Only conn is kept; the other arguments are not stored.
        /// </summary>
        public POSInventoryPOROModule(CDBUtil dbUtil, MySqlConnection conn, int staffId, int defaultInv, int langId)
        {
            this.conn = conn;
        }

        // The inventories that the staff role may use for the document type
        public bool ListInventoryName(int staffRoleId, int documentTypeId, ref List<ListInventory_Data> inventories, ref string resultText)
        {
            MySqlCommand selCmd = new MySqlCommand("SELECT a.InventoryID, a.InventoryName " +
                " FROM Inventory a " +
                " INNER JOIN StaffRoleInventory b " +
                " ON a.InventoryID=b.InventoryID " +
                " WHERE b.StaffRoleID=@staffRoleId " +
                " AND b.DocumentTypeID=@documentTypeId " +
                " ORDER BY a.InventoryID", conn);
            selCmd.Parameters.Add(new MySqlParameter("@staffRoleId", staffRoleId));
            selCmd.Parameters.Add(new MySqlParameter("@documentTypeId", documentTypeId));
            // Rows are appended to the caller's list in InventoryID order; the list is not cleared
            // first.
            MySqlDataReader myReader = selCmd.ExecuteReader();
            while (myReader.Read())
            {
                ListInventory_Data inventory = new ListInventory_Data();
                inventory.InventoryID = myReader.GetInt32(0);
                inventory.InventoryName = myReader.GetString(1);
                inventories.Add(inventory);
            }
            // The reader is closed before returning, since the shared connection can hold only one
            // open reader.
            myReader.Close();

            // Counts the whole list, so items that were already in it before the call also count.
            // resultText is set only when the method returns false.
            if (inventories.Count == 0)
            {
                resultText = "No inventory may be used by this staff role for this document type";
                return false;
            }
            return true;
        }
    }
}
