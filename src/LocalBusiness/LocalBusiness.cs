using System;
using System.Data;
using Dorvitec.Generic;

namespace Dorvitec.LocalBusiness
{
    /// <summary>
    /// Reads the offline version's local database, the DataSet XML file named by
    /// GlobalDorvitec.GlobalDorvitecObject.LocalXmlName.
    /// </summary>
    public class GenericBusiness
    {
        /// <summary>
        /// The table's rows matching where ("" for all) with the columns in fields ("*" for all);
        /// null when the file holds no such table.
        /// </summary>
        public static DataTable GetTableData(String tableName, String fields, String where)
        {
            DataSet ds = new DataSet();
            ds.ReadXml(GlobalDorvitec.GlobalDorvitecObject.LocalXmlName);
            DataTable dt = ds.Tables[tableName];
            if (dt == null)
                return null;

            DataView view = new DataView(dt, where, "", DataViewRowState.CurrentRows);
            if (fields == "*")
                return view.ToTable();
            return view.ToTable(false, fields.Split(','));
        }
    }

    /// <summary>
    /// Operator rights in the local database.
    /// </summary>
    public class RightBusiness
    {
        /// <summary>
        /// The operator's rows of the local RightAdd table; null when there is no such table.
        /// </summary>
        public DataTable GetRightAdd(String userID)
        {
            DataTable dt = GenericBusiness.GetTableData("RightAdd", "*", "");
            if (dt == null)
                return null;

            DataTable rights = dt.Clone();
            foreach (DataRow dr in dt.Rows)
            {
                if (GenericObject.ConvertToString(dr["UserNo"]) == userID)
                    rights.ImportRow(dr);
            }
            return rights;
        }
    }

    /// <summary>
    /// Options in the local database.
    /// </summary>
    public class OptionsBusiness
    {
    }
}
