// Stand-in for the client framework and its server, which can't be had here. The server's tables
// are one DataSet XML file, server.xml in the program's folder, read on each call; its system log
// is syslog.txt beside it, one tab-separated line an entry, the time first.
using System;
using System.Data;
using System.IO;
using Dorvitec.Generic;

namespace Torvoza.Fgs.Agent
{
    public class Generic
    {
        /// <summary>
        /// The server's table, null when absent.
        /// </summary>
        public static DataTable GetTableData(String table)
        {
            DataSet ds = new DataSet();
            ds.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "server.xml"));
            return ds.Tables[table];
        }

        public static bool IsExistColumn(String table, String column)
        {
            DataTable dt = GetTableData(table);
            return dt != null && dt.Columns.Contains(column);
        }

        /// <summary>
        /// The column of the first row whose key matches, null when none.
        /// </summary>
        public static object GetScaleData(String table, String keyColumn, String keyValue, String column)
        {
            foreach (DataRow dr in GetTableData(table).Rows)
            {
                if (GenericObject.ConvertToString(dr[keyColumn]) == keyValue)
                    return dr[column];
            }
            return null;
        }
    }
}

namespace Torvoza.Com.Agent
{
    public class Right
    {
        /// <summary>
        /// Tables[0] holds the operator's RightAdd rows.
        /// </summary>
        public static DataSet GetRightAddByUser(String userID)
        {
            DataTable dt = Torvoza.Fgs.Agent.Generic.GetTableData("RightAdd");
            DataSet ds = new DataSet();
            ds.Tables.Add(dt.Clone());
            foreach (DataRow dr in dt.Rows)
            {
                if (GenericObject.ConvertToString(dr["UserNo"]) == userID)
                    ds.Tables[0].ImportRow(dr);
            }
            return ds;
        }
    }
}

namespace Torvoza.Eip
{
    public class CacheManager
    {
        /// <summary>
        /// The option's value, "" when missing.
        /// </summary>
        public static String GetOption(String name)
        {
            return Convert.ToString(Torvoza.Fgs.Agent.Generic.GetScaleData("Options", "Name", name, "Value"));
        }
    }

    /// <summary>
    /// Answers from the rights that RightAddList.Init loaded, keyed by ModuleID.
    /// </summary>
    public class AccessRightManager
    {
        public static DataRow GetRightAddRow(String moduleID)
        {
            if (RightAddList.DtRightList == null)
                return null;
            return RightAddList.DtRightList.Rows.Find(moduleID);
        }

        public static bool IsHaveRight(String moduleID)
        {
            return GetRightAddRow(moduleID) != null;
        }

        public static bool IsHaveRight(String moduleID, String field)
        {
            DataRow dr = GetRightAddRow(moduleID);
            return dr != null && GenericObject.ConvertToBoolean(dr[field]);
        }
    }

    public class BusinessCommon
    {
        public static void WriteSysLog(String userID, String moduleName, String action, String remark, String value3)
        {
            WriteLine(userID, moduleName, action, remark, value3);
        }

        internal static void WriteLine(params String[] values)
        {
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "syslog.txt"),
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + String.Join("\t", values) + Environment.NewLine);
        }
    }
}

namespace Torvoza.Common
{
    public class GlobalObject
    {
        private static bool _VipMode = false;
        public static bool VipMode
        {
            get
            {
                return _VipMode;
            }
            set
            {
                _VipMode = value;
            }
        }
    }
}
