/*
 * Maps a DataRow to Business and copies only UID; a null row or a DBNull UID leaves UID at 0.
 */
using System;
using System.Data;
using QueuingSystem.Common.Database.Tenant;

namespace QueuingSystem.Common.Database.Model
{
    public class BusinessModel
    {
        public static Business DataRowToModel(DataRow row)
        {
            Business model = new Business();
            if (row != null && row["UID"] != DBNull.Value)
            {
                model.UID = Convert.ToInt32(row["UID"]);
            }
            return model;
        }
    }
}
