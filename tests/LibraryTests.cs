/*
 * Tests the library against a server and a local database kept as DataSet XML files, which the
 * constructor rewrites before each test. Tests run one at a time because they share static state
 * (version mode, IsOffline, the global object) and the same files. The helpers build XML rows, and
 * Login sets the user and loads rights. The tests cover size caching, where barcode settings and
 * rights come from, log lines, the always-online rule and the bill date limits.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Dorvitec.Generic;
using Dorvitec.Generic.WsDorvitecGeneric;
using Dorvitec.GenericBusiness;
using DorvitecLibGeneric;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dorvitec.Tests
{
    /// <summary>
    /// Each test starts online, in the online version, with the server tables below and an empty
    /// local database.
    /// </summary>
    public class LibraryTests
    {
        private static readonly String Dir = AppDomain.CurrentDomain.BaseDirectory;
        private static readonly String SysLog = Path.Combine(Dir, "syslog.txt");
        /// <summary>
        /// Operator 001 has 7 FindBillDays and M01 rights; 002 has a blank FindBillDays and all
        /// flags on AllowFindBillFilterDays; 003 has no rows. Class C1 has three sizes, so the most
        /// sizes in a class is 3.
        /// </summary>
        private static readonly String ServerTables = Option("FindBillFilterDays", "-1")
            + "<barcodesetting><Printer>server</Printer></barcodesetting>"
            + "<Right><UserNo>001</UserNo><FindBillDays>7</FindBillDays></Right>"
            + "<Right><UserNo>002</UserNo><FindBillDays></FindBillDays></Right>"
            + RightAdd("001", "M01", "1", "0", "true", "0", "1", "0")
            + RightAdd("002", "AllowFindBillFilterDays", "1", "1", "1", "1", "1", "1")
            + Size("C1", "S") + Size("C1", "M") + Size("C1", "L") + Size("C2", "28");

        /// <summary>
        /// Resets what earlier tests changed. A new global object drops rights loaded before, and
        /// deleting the log makes lines[0] this test's first entry.
        /// </summary>
        public LibraryTests()
        {
            GlobalDorvitec.VersionMode = VersionMode.Online;
            GenericObject.IsOffline = false;
            GlobalDorvitec.GlobalDorvitecObject = new GlobalDorvitec();
            GlobalDorvitec.GlobalDorvitecObject.LocalXmlName = Path.Combine(Dir, "localdb.xml");
            Write("server.xml", ServerTables);
            Write("localdb.xml", "");
            File.Delete(SysLog);
        }

        private static void Write(String file, String tables)
        {
            // ReadXml infers one table per repeated element under the root, named after it, so an
            // empty string gives a file with no tables.
            File.WriteAllText(Path.Combine(Dir, file), "<NewDataSet>" + tables + "</NewDataSet>");
        }

        private static String Option(String name, String value)
        {
            return "<Options><Name>" + name + "</Name><Value>" + value + "</Value></Options>";
        }

        private static String Size(String sizeClassID, String sizeID)
        {
            return "<GoodsSize><SizeClassID>" + sizeClassID + "</SizeClassID><SizeID>" + sizeID + "</SizeID></GoodsSize>";
        }

        /// <summary>
        /// flags follow the order of names and need at least six; "1" and "true" read as true.
        /// </summary>
        private static String RightAdd(String userNo, String moduleID, params String[] flags)
        {
            String[] names = { "AddNew", "Modify", "DeleteRec", "ReadRec", "Post", "AddIn" };
            String xml = "<RightAdd><UserNo>" + userNo + "</UserNo><ModuleID>" + moduleID + "</ModuleID>";
            for (int i = 0; i < names.Length; i++)
                xml += "<" + names[i] + ">" + flags[i] + "</" + names[i] + ">";
            return xml + "</RightAdd>";
        }

        private static void Login(String userID)
        {
            GlobalDorvitec.StaticUserID = userID;
            // Init also feeds the static checks, which read RightAddList.DtRightList.
            GlobalDorvitec.GlobalDorvitecObject.RightListObject.Init(userID);
        }

        [Fact]
        public void SizeDataLoadsOnFirstReadAndIsReused()
        {
            CacheManager cache = new CacheManager();
            Assert.Equal(3, cache.MaxSizeCount);
            Assert.Equal(new[] { "C1", "C2" }, cache.GoodsSizeClassList.Select(c => c.SizeClassID));
            Assert.Equal(new[] { "S", "M", "L" }, cache.GoodsSizeClassList[0].Sizes);

            // The server now holds only C9, yet the same instance still answers 3 and C1, so its
            // first read is kept.
            Write("server.xml", Size("C9", "X"));
            Assert.Equal(3, cache.MaxSizeCount);
            Assert.Equal("C1", cache.GoodsSizeClassList[0].SizeClassID);
        }

        [Fact]
        public void GetOptionGivesTheOptionsValue()
        {
            Assert.Equal("-1", GlobalDorvitec.CacheManager.GetOption("FindBillFilterDays"));
        }

        [Fact]
        public void BarcodeSettingComesFromTheLocalDatabaseOnlyInTheOfflineVersion()
        {
            Write("localdb.xml", "<barcodesetting><Printer>local</Printer></barcodesetting>");
            GlobalDorvitec.VersionMode = VersionMode.Offline;
            // The offline version reads the local "local" row, while the online version reads the
            // server even though the local table exists.
            Assert.Equal("local", new CacheManager().GetBarcodeSetting().Rows[0]["Printer"]);
            GlobalDorvitec.VersionMode = VersionMode.Online;
            Assert.Equal("server", new CacheManager().GetBarcodeSetting().Rows[0]["Printer"]);
        }

        [Fact]
        public void BarcodeSettingFallsBackToTheServerOnlyWhileOnline()
        {
            GlobalDorvitec.VersionMode = VersionMode.Offline;
            GenericObject.IsOffline = true;
            CacheManager cache = new CacheManager();
            // The offline version with no local table and the network lost gives null.
            Assert.Null(cache.GetBarcodeSetting());

            GenericObject.IsOffline = false;
            // The same instance now falls back to the server, so the earlier null was not kept.
            Assert.Equal("server", cache.GetBarcodeSetting().Rows[0]["Printer"]);
        }

        [Fact]
        public void SessionStateIsSharedAndVipModeIsKeptWithTheFramework()
        {
            GlobalDorvitec.VipMode = true;
            // VipMode set through GlobalDorvitec is stored on the framework's GlobalObject.
            Assert.True(Torvoza.Common.GlobalObject.VipMode);
            Assert.True(GlobalDorvitec.VipMode);
            GlobalDorvitec.VipMode = false;
            Assert.False(GlobalDorvitec.VipMode);

            Assert.Same(GlobalDorvitec.CacheManager, GlobalDorvitec.CacheManager);
        }

        [Fact]
        public void InitLoadsEachOperatorsRightsFromTheServer()
        {
            RightAddList rights = GlobalDorvitec.GlobalDorvitecObject.RightListObject;
            rights.Init("001");
            Assert.True(rights.IsHaveModuleRight("M01"));

            rights.Init("002");
            // Init replaces the previous operator's rights: 002 has no M01.
            Assert.False(rights.IsHaveModuleRight("M01"));
            Assert.True(rights.IsHaveModuleRight("AllowFindBillFilterDays"));
#pragma warning disable 618
            // Warning 618 is the obsolete-member warning; this overload with a null second
            // argument still loads 001's rights.
            rights.Init("001", null);
#pragma warning restore 618
            Assert.True(rights.IsHaveModuleRight("M01"));
        }

        [Fact]
        public void InitInTheOfflineVersionReadsLocalRightsFirstThenTheServer()
        {
            GlobalDorvitec.VersionMode = VersionMode.Offline;
            Write("localdb.xml", RightAdd("001", "L01", "1", "1", "1", "1", "1", "1"));
            RightAddList rights = new RightAddList();
            rights.Init("001");
            Assert.True(rights.IsHaveModuleRight("L01"));
            // 001's local rows win and the server's M01 is not merged in.
            Assert.False(rights.IsHaveModuleRight("M01"));

            rights.Init("002");
            // The local table has no 002 rows, so 002's rights come from the server.
            Assert.True(rights.IsHaveModuleRight("AllowFindBillFilterDays"));

            Write("localdb.xml", "");
            GenericObject.IsOffline = true;
            rights.Init("002");
            // With no local table and the network lost, no rights are loaded.
            Assert.False(rights.IsHaveModuleRight("AllowFindBillFilterDays"));
        }

        [Fact]
        public void RightChecksAnswerFromTheLoadedRights()
        {
            RightAddList rights = new RightAddList();
            rights.Init("001");
            RightAdd ra = rights.GetRightAddObject("M01");
            Assert.Equal("M01", ra.ModuleID);
            // Matches the "1","0","true","0","1","0" flags of 001's M01 row.
            Assert.Equal(new[] { true, false, true, false, true, false }, new[] { ra.AddNew, ra.Modify, ra.DeleteRec, ra.ReadRec, ra.Post, ra.AddIn });
            Assert.Null(rights.GetRightAddObject("M99"));
            Assert.False(RightAddList.IsHaveModuleRightStatic("M99"));
            // DeleteRec holds "true", read as true; Modify holds "0".
            Assert.True(RightAddList.IsHaveModuleRightStatic("M01", "DeleteRec"));
            Assert.False(RightAddList.IsHaveModuleRightStatic("M01", "Modify"));
        }

        [Fact]
        public void SysLogsAreWrittenAndWriteSysLog2NeverThrows()
        {
            Utility.WriteSysLog("001", "Sale", "Open", "note", "v3");
            Utility.WriteSysLog2("001", "Sale", "Close", "note", "v3");
            String[] lines = File.ReadAllLines(SysLog);
            // The line is the time, then the five values separated by tabs.
            Assert.EndsWith("\t001\tSale\tOpen\tnote\tv3", lines[0]);
            // WriteSysLog2 puts the host name before the user and writes more fields after the
            // remark.
            Assert.Contains("\t" + Dns.GetHostName() + "\t001\tSale\tClose\tnote\t", lines[1]);

            File.Delete(SysLog);
            // A directory at the log's path makes appending fail; the test passes only if
            // WriteSysLog2 lets no exception out.
            Directory.CreateDirectory(SysLog);
            try
            {
                Utility.WriteSysLog2("001", "Sale", "Close", "note", "v3");
            }
            finally
            {
                // Removed so the next constructor's File.Delete is not given a directory.
                Directory.Delete(SysLog);
            }
        }

        [Fact]
        public void AlwaysOnlineOnlyWhenOnlineAndSavingNeitherLocallyNorToTheTempTable()
        {
            Assert.True(Utility.IsAlwaysOnLineMode());
            GenericObject.IsOffline = true;
            Assert.False(Utility.IsAlwaysOnLineMode());

            GenericObject.IsOffline = false;
            // Each rewrite leaves only that option; either setting turns always-online off.
            Write("server.xml", Option("IsSaveToLocal", "True"));
            Assert.False(Utility.IsAlwaysOnLineMode());
            Write("server.xml", Option("IsSaveToTempTable", "1"));
            Assert.False(Utility.IsAlwaysOnLineMode());
        }

        [Fact]
        public void FindBillFilterDaysTakesTheUserValueThenTheOptionBehindTheRightThenTheDefault()
        {
            Login("001");
            // 001's own value 7 is used.
            Assert.Equal(7, Utility.GetFindBillFilterDays());
            Login("002");
            // 002's blank value and its AllowFindBillFilterDays right give the option's -1.
            Assert.Equal(-1, Utility.GetFindBillFilterDays());
            Login("003");
            // 003 has no value and no right, so the result is 0.
            Assert.Equal(0, Utility.GetFindBillFilterDays());
        }

        [Fact]
        public void FromDateIsLimitedToWholeDaysBackFromTheServerDate()
        {
            DateTime early = new DateTime(2000, 1, 1, 9, 30, 0);
            Login("001");
            DateTime begin = DateTime.Today.AddDays(-7);
            // With 7 days, a date before today minus 7 days is raised to that day at midnight.
            Assert.Equal(begin, Utility.GetFromDateByOptions(early));
            Assert.Equal(begin, Utility.GetFromDateByOptions(DateTime.MinValue));
            // A later time is returned unchanged.
            Assert.Equal(begin.AddHours(9), Utility.GetFromDateByOptions(begin.AddHours(9)));

            Login("002");
            // -1 leaves the date as given.
            Assert.Equal(early, Utility.GetFromDateByOptions(early));
            Login("003");
            // 0 gives today at midnight.
            Assert.Equal(DateTime.Today, Utility.GetFromDateByOptions(early));
        }
    }
}
