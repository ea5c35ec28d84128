/*
 * Starts a session for one operator and prints what the rights list, the cache and the Utility
 * helpers return for it. The global object, its local database path, the user and the version mode
 * are set first, because every later read goes through that shared static state. The run ends by
 * logging and echoing the log's tail.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Dorvitec.Generic;
using Dorvitec.Generic.WsDorvitecGeneric;
using Dorvitec.GenericBusiness;
using DorvitecLibGeneric;

namespace Example
{
    /// <summary>
    /// The host's part: sets up the session for an operator and prints what each part of the
    /// library gives.
    /// Usage: [operator] [offline]
    /// </summary>
    class Program
    {
        static void Main(String[] args)
        {
            // Without arguments the operator is "001".
            String userID = args.Length > 0 ? args[0] : "001";
            String dir = AppDomain.CurrentDomain.BaseDirectory;
            // A fresh global object must exist before the property set on the next line and before
            // any rights or cache read.
            GlobalDorvitec.GlobalDorvitecObject = new GlobalDorvitec();
            GlobalDorvitec.GlobalDorvitecObject.LocalXmlName = Path.Combine(dir, "localdb.xml");
            GlobalDorvitec.StaticUserID = userID;
            // Any second argument other than "offline" leaves the version mode at its current
            // value.
            if (args.Length > 1 && args[1] == "offline")
                GlobalDorvitec.VersionMode = VersionMode.Offline;
            Console.WriteLine("Operator " + userID + ", " + GlobalDorvitec.VersionMode + " version");

            RightAddList rights = GlobalDorvitec.GlobalDorvitecObject.RightListObject;
            // Init must run before the checks below, since the instance and static checks both
            // answer from the rights it loaded.
            rights.Init(userID);
            RightAdd ra = rights.GetRightAddObject("Sale");
            Console.WriteLine("Sale rights: AddNew={0} Modify={1} DeleteRec={2} ReadRec={3} Post={4} AddIn={5}",
                ra.AddNew, ra.Modify, ra.DeleteRec, ra.ReadRec, ra.Post, ra.AddIn);
            Console.WriteLine("Has Sale: " + rights.IsHaveModuleRight("Sale") + ", may modify Sale: "
                + RightAddList.IsHaveModuleRightStatic("Sale", "Modify") + ", has AllowFindBillFilterDays: "
                + RightAddList.IsHaveModuleRightStatic("AllowFindBillFilterDays"));

            CacheManager cache = GlobalDorvitec.CacheManager;
            Console.WriteLine("Option FindBillFilterDays: " + cache.GetOption("FindBillFilterDays"));
            Console.WriteLine("Always online: " + Utility.IsAlwaysOnLineMode());
            foreach (DataRow dr in cache.GetBarcodeSetting().Rows)
                Console.WriteLine("Barcode setting: " + String.Join(", ", dr.ItemArray));
            Console.WriteLine("Most sizes in a class: " + cache.MaxSizeCount);
            foreach (GoodsSizeClass sizeClass in cache.GoodsSizeClassList)
                Console.WriteLine("Size class " + sizeClass.SizeClassID + ": " + String.Join(" ", sizeClass.Sizes));
            Console.WriteLine("Bill query days: " + Utility.GetFindBillFilterDays()
                + ", bills from " + Utility.GetFromDateByOptions(DateTime.MinValue));

            Utility.WriteSysLog(userID, "Example", "Start", "", "");
            Utility.WriteSysLog2(userID, "Example", "Stop", "", "");
            // Reverse, Take(2), Reverse gives the file's last two lines in written order, here the
            // Start and Stop entries just appended.
            foreach (String line in File.ReadAllLines(Path.Combine(dir, "syslog.txt")).Reverse().Take(2).Reverse())
                Console.WriteLine("Log: " + line);
        }
    }
}
