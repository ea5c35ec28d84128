// Stand-in for the Generic web service's client; its server can't be had here, so it answers from
// the stand-in server's server.xml (see Framework.cs) and this machine's clock.
using System;
using System.Linq;
using Dorvitec.Generic.WsDorvitecGeneric;

namespace Dorvitec.Generic
{
    public class WebServiceDorvitecGeneric
    {
        /// <summary>
        /// The most sizes that one size class has.
        /// </summary>
        public int GetMaxSizeCount()
        {
            return GetGoodsSizeClassHorzList().Select(c => c.Sizes.Length).DefaultIfEmpty(0).Max();
        }

        /// <summary>
        /// One GoodsSizeClass per size class of the GoodsSize table, its sizes in order.
        /// </summary>
        public GoodsSizeClass[] GetGoodsSizeClassHorzList()
        {
            return Torvoza.Fgs.Agent.Generic.GetTableData("GoodsSize").Select()
                .GroupBy(dr => GenericObject.ConvertToString(dr["SizeClassID"]))
                .Select(g => new GoodsSizeClass { SizeClassID = g.Key, Sizes = g.Select(dr => GenericObject.ConvertToString(dr["SizeID"])).ToArray() })
                .ToArray();
        }

        public DateTime GetServerDate()
        {
            return DateTime.Now;
        }

        public void WriteLog(String hostName, String userID, String moduleName, String action, String remark,
            String programName, String version, String value3, String value4, String value5)
        {
            Torvoza.Eip.BusinessCommon.WriteLine(hostName, userID, moduleName, action, remark, programName, version, value3, value4, value5);
        }
    }
}

namespace Dorvitec.Generic.WsDorvitecGeneric
{
    public class RightAdd
    {
        public String ModuleID;
        public bool AddNew;
        public bool Modify;
        public bool DeleteRec;
        public bool ReadRec;
        public bool Post;
        public bool AddIn;
    }

    public class GoodsSizeClass
    {
        public String SizeClassID;
        public String[] Sizes;
    }
}
