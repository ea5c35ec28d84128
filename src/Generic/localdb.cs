/*
 * Lazily fetches and keeps server-side settings (size count, size class list, barcode settings)
 * and the operator's rights, and holds the session state shared by the POS forms. CacheManager
 * makes one web-service client on first use and keeps each value it fetches, while option lookups
 * pass straight through to Torvoza.Eip.CacheManager. GlobalDorvitec exposes one CacheManager for
 * the whole process and a per-object RightAddList. RightAddList.Init fills a static rights table,
 * from the local store first and then the server. GetBarcodeSetting and Init read VersionMode and
 * GenericObject.IsOffline, so both should be set before the first call.
 */
using DorvitecLibGeneric;
using System;
using System.Data;
using System.Windows.Forms;
using Dorvitec.LocalBusiness;

namespace Dorvitec.Generic
{
    public class CacheManager
    {
        /// <summary>
        /// Stays null until _WsDorvitecGeneric is first read, so the lazy properties below share
        /// one client per CacheManager.
        /// </summary>
        private WebServiceDorvitecGeneric WsDorvitecGeneric = null;

        private WebServiceDorvitecGeneric _WsDorvitecGeneric
        {
            get
            {
                if (WsDorvitecGeneric == null)
                {
                    WsDorvitecGeneric = new WebServiceDorvitecGeneric();

                }
                return WsDorvitecGeneric;
            }
        }

        private int _MaxSizeCount = 0;
        public int MaxSizeCount
        {
            get
            {
                // Zero marks "not fetched yet", so if the service returns 0 it is not kept and the
                // next read calls the service again.
                if (_MaxSizeCount == 0)
                {
                    _MaxSizeCount = _WsDorvitecGeneric.GetMaxSizeCount();
                }
                return _MaxSizeCount;
            }
        }

        private Dorvitec.Generic.WsDorvitecGeneric.GoodsSizeClass[] _GoodsSizeClassList = null;
        public Dorvitec.Generic.WsDorvitecGeneric.GoodsSizeClass[] GoodsSizeClassList
        {
            get
            {
                // Once a non-null list is fetched it is kept for the CacheManager's lifetime, so
                // later changes on the server are not seen through this property.
                if (_GoodsSizeClassList == null)
                {
                    _GoodsSizeClassList = _WsDorvitecGeneric.GetGoodsSizeClassHorzList();
                }
                return _GoodsSizeClassList;
            }
        }
        /// <summary>
        /// Null until GetBarcodeSetting loads a table; any non-null table, even one with no rows,
        /// is kept and returned on later calls.
        /// </summary>
        private DataTable _DtBarcodeSetting = null;
        public String GetOption(String name)
        {
            // Nothing is cached here; every call asks Torvoza.Eip.CacheManager.
            return Torvoza.Eip.CacheManager.GetOption(name);
        }
        OptionsBusiness _LocalOption = new OptionsBusiness();
        /// <summary>
        /// 获取条码打印设置
        /// </summary>
        /// <returns></returns>
        public DataTable GetBarcodeSetting()
        {
            // In Offline version mode the local "barcodesetting" table is tried first. The server
            // is asked only when that gives null or no rows and GenericObject.IsOffline is false.
            if (_DtBarcodeSetting == null)
            {
                if (GlobalDorvitec.VersionMode == VersionMode.Offline)
                    _DtBarcodeSetting = Dorvitec.LocalBusiness.GenericBusiness.GetTableData("barcodesetting", "*", "");

                if (_DtBarcodeSetting == null || _DtBarcodeSetting.Rows.Count == 0)
                {
                    if (GenericObject.IsOffline == true)
                        return _DtBarcodeSetting;
                    // The server table replaces the local result; if it is null, the next call
                    // tries again.
                    _DtBarcodeSetting = Torvoza.Fgs.Agent.Generic.GetTableData("barcodesetting");
                }
            }
            return _DtBarcodeSetting;
        }

        Dorvitec.LocalBusiness.GenericBusiness _LocalGeneric = new Dorvitec.LocalBusiness.GenericBusiness();
    }
}

namespace Dorvitec.Generic
{
    /// <summary>
    /// Process-wide session state. Most members are static and shared by every form, while the
    /// instance fields hang off GlobalDorvitecObject, which must be assigned before use.
    /// </summary>
    public class GlobalDorvitec
    {
        /// <summary>
        /// Null until assigned, and instance fields such as UserID and ShopID are only reachable
        /// through it.
        /// </summary>
        private static GlobalDorvitec _GlobalDorvitecObject = null;
        private static VersionMode _VersionMode;
        public static VersionMode VersionMode
        {
            get
            {
                return _VersionMode;
            }
            set
            {
                _VersionMode = value;
            }
        }

        /// <summary>
        /// Shared reference that stays null until some caller assigns it.
        /// </summary>
        public static ScreenKeyboard.ScreenKeyboard FrmScreeKeyboard = null;
        private static bool _IsHaveCheckDog = false;
        private static bool _MiteNixMode = false;
        private static string _CustomerMathod = "";
        private static string _StaticUserID = "";
        private static string _StaticUserName = "";
        /// <summary>
        /// 获取和设置相关share option install plan page 2011-05-30.doc中的参数
        /// </summary>
        public static CacheManager CacheManager
        {
            get
            {
                // Created on the first read and kept for the process, so every caller sees the
                // same cached server values.
                if (_CacheManager == null)
                {
                    _CacheManager = new CacheManager();
                }
                return _CacheManager;
            }
        }
       
        private static Boolean _VipMode = false;
        private static bool _IsAgentMode = false;
        /// <summary>
        /// Defaults to two decimal places until a caller sets it.
        /// </summary>
        private static int _PriceDecimal = 2;
        private static CacheManager _CacheManager = null;

        /// <summary>
        /// 价格保留小数
        /// </summary>
        public static int PriceDecimal
        {
            get { return GlobalDorvitec._PriceDecimal; }
            set { GlobalDorvitec._PriceDecimal = value; }
        }

        /// <summary>
        /// 如果是代销客户端，这个属性要设置为true,其他渠道还是设置为false
        /// </summary>
        public static bool IsAgentMode
        {
            get
            {
                return _IsAgentMode;
            }
            set
            {
                _IsAgentMode = value;
            }
        }

        /// <summary>
        /// 静态属性，收银操作员ID
        /// </summary>
        public static string StaticUserID
        {
            get
            {
                return _StaticUserID;
            }
            set
            {
                _StaticUserID = value;
            }
        }
        /// <summary>
        /// 静态属性，收银操作员Name
        /// </summary>
        public static string StaticUserName
        {
            get
            {
                return _StaticUserName;
            }
            set
            {
                _StaticUserName = value;
            }
        }

        /// <summary>
        /// 获取或设置客户账号积分方法。B印记、V等级、S积分
        /// </summary>
        public static String CustomerMathod
        {
            get
            {
                return _CustomerMathod;
            }
            set
            {
                _CustomerMathod = value;
            }
        }

        /// <summary>
        /// Per-object field read through GlobalDorvitecObject, unlike the static settings around
        /// it.
        /// </summary>
        private String _ShopSort = "";
        /// <summary>
        /// 当前POS显示顺序: SID/货号/简码
        /// </summary>
        public String ShopSort
        {
            get
            {
                return _ShopSort;
            }
            set
            {
                _ShopSort = value;
            }
        }

        private RightAddList _rightList = null;
        /// <summary>
        /// 操作员右控List
        /// </summary>
        public RightAddList RightListObject
        {
            get
            {
                // Each GlobalDorvitec object gets its own RightAddList, but the rights table is
                // static, so Init on any instance replaces the rights seen by all of them.
                if (_rightList == null)
                {
                    _rightList = new RightAddList();
                }
                return _rightList;
            }
        }


        /// <summary>
        /// 是否有加密狗，2011-05-26 added for 加密狗
        /// </summary>
        public static bool IsHaveCheckDog
        {
            get
            {
                return _IsHaveCheckDog;
            }
            set
            {
                _IsHaveCheckDog = value;
            }
        }

        /// <summary>
        /// 是否特定客户模式
        /// </summary>
        public static bool MiteNixMode
        {
            get
            {
                return _MiteNixMode;
            }
            set
            {
                _MiteNixMode = value;
            }
        }

        public static bool VipMode
        {
            get
            {
                // Kept with the framework's Torvoza.Common.GlobalObject.VipMode.
                return Torvoza.Common.GlobalObject.VipMode;
            }
            set
            {
                Torvoza.Common.GlobalObject.VipMode = value;
            }
        }

        /// <summary>
        /// Per-object language code, "A" until changed.
        /// </summary>
        public string LanguageID = "A";
        private static string _ChannelID = "";
        /// <summary>
        /// 渠道编号
        /// </summary>
        public static string ChannelID
        {
            get
            {
                return _ChannelID;
            }
            set
            {
                _ChannelID = value;
            }
        }

        /// <summary>
        /// Per-object file paths that callers may reassign.
        /// </summary>
        public String LocalXmlName = "c:\\log\\localdb.xml";
        public string LogFileName = "c:\\log\\log.txt";

        public static GlobalDorvitec GlobalDorvitecObject
        {
            get
            {
                return _GlobalDorvitecObject;
            }
            set
            {
                _GlobalDorvitecObject = value;
            }
        }

        /// <summary>
        /// Session fields start as fixed display text or numbers and hold no real data until a
        /// caller overwrites them.
        /// </summary>
        public string UserID = "";
        public string Password = "";
        public string UserName = "用户名称";
        public string UserShift = "班次";
        public string ShopID = "";
        public string ShopName = "";
        public string ShopDate = "销售日期";
        public string Machine = "机器编号";
        public string Weather = "天气";
        public string TemperatureLow = "21";
        public string TemperatureHigh = "26";


        /// <summary>
        /// Static credentials, empty strings until set; nothing here checks their format.
        /// </summary>
        private static string _TaobaoPartner = "";
        private static string _TaobaoMD5Key = "";
        private static string _TaobaoSellerEmail = "";
        private static string _AlipayStoreID = "";
        /// <summary>
        /// 淘宝合作者身份(虚拟用户 Parter) 唯一ID
        /// 详情> 如何获得PID和KEY: http://selfhelp.alipay.com/
        /// </summary>
        public static String TaobaoPartner
        {
            get { return GlobalDorvitec._TaobaoPartner; }
            set { GlobalDorvitec._TaobaoPartner = value; }
        }

        /// <summary>
        /// 淘宝校验MD5Key
        /// 必填项，不能修改,16位即可
        /// </summary>
        public static String TaobaoMD5Key
        {
            get { return GlobalDorvitec._TaobaoMD5Key; }
            set { GlobalDorvitec._TaobaoMD5Key = value; }
        }

        /// <summary>
        /// 电子邮箱，同时注册为支付宝账户。购物消费款将直接转入支付宝账户
        /// </summary>
        public static String TaobaoSellerEmail
        {
            get { return GlobalDorvitec._TaobaoSellerEmail; }
            set { GlobalDorvitec._TaobaoSellerEmail = value; }
        }
        public static String AlipayStoreID
        {
            get { return GlobalDorvitec._AlipayStoreID; }
            set { GlobalDorvitec._AlipayStoreID = value; }
        }

        /// <summary>
        /// Null until a caller assigns a table.
        /// </summary>
        private static DataTable _DtWeiXinPartner = null;
        public static DataTable DtWeiXinPartner
        {
            get { return _DtWeiXinPartner; }
            set { _DtWeiXinPartner = value; }
        }
    }

    public class RightAddList
    {
        /// <summary>
        /// Static, so every RightAddList instance shares the table that the last Init loaded.
        /// </summary>
        private static DataTable _DtRightList = null;
        public static DataTable DtRightList
        {
            get
            {
                return _DtRightList;
            }
            set
            {
                _DtRightList = value;
            }
        }

        public Dorvitec.Generic.WsDorvitecGeneric.RightAdd GetRightAddObject(String moudleID)
        {
            // Instance wrapper so callers holding RightListObject need not use the static form.
            return GetRightAddObjectStatic(moudleID);
        }
        private static Dorvitec.Generic.WsDorvitecGeneric.RightAdd GetRightAddObjectStatic(String moudleID)
        {
            // The row comes from AccessRightManager, not from DtRightList; an unknown module gives
            // null, which callers must check.
            DataRow dr = Torvoza.Eip.AccessRightManager.GetRightAddRow(moudleID);
            if (dr == null)
                return null;

            Dorvitec.Generic.WsDorvitecGeneric.RightAdd ra = new Dorvitec.Generic.WsDorvitecGeneric.RightAdd();
            // Each flag is read by column name, so the row must carry ModuleID, AddNew, Modify,
            // DeleteRec, ReadRec, Post and AddIn.
            ra.ModuleID = GenericObject.ConvertToString(dr["ModuleID"]);
            ra.AddNew = GenericObject.ConvertToBoolean(dr["AddNew"]);
            ra.Modify = GenericObject.ConvertToBoolean(dr["Modify"]);
            ra.DeleteRec = GenericObject.ConvertToBoolean(dr["DeleteRec"]);
            ra.ReadRec = GenericObject.ConvertToBoolean(dr["ReadRec"]);
            ra.Post = GenericObject.ConvertToBoolean(dr["Post"]);
            ra.AddIn = GenericObject.ConvertToBoolean(dr["AddIn"]);

            return ra;
        }

        /// <summary>
        /// The field overload checks one named right column for the module; the overloads without
        /// it check the module as a whole.
        /// </summary>
        public static bool IsHaveModuleRightStatic(String moduleID, String field)
        {
            return Torvoza.Eip.AccessRightManager.IsHaveRight(moduleID, field);

        }

        public bool IsHaveModuleRight(String moduleID)
        {
            return Torvoza.Eip.AccessRightManager.IsHaveRight(moduleID);

        }

        public static bool IsHaveModuleRightStatic(String moduleID)
        {
            return Torvoza.Eip.AccessRightManager.IsHaveRight(moduleID);
        }


        /// <summary>
        /// 获取操作员右控信息
        /// </summary>
        /// <param name="userID">操作员ID</param>
        public void Init(String userID)
        {
            // Cleared first so a previous operator's rights do not survive a load that finds
            // nothing.
            _DtRightList = null;
            if (GlobalDorvitec.VersionMode == VersionMode.Offline)
                _DtRightList = _LocalRight.GetRightAdd(userID);

            if (_DtRightList == null || _DtRightList.Rows.Count == 0)
            {
                // Online, the first table of the returned DataSet becomes the rights list.
                if (GenericObject.IsOffline == false)
                    _DtRightList = Torvoza.Com.Agent.Right.GetRightAddByUser(userID).Tables[0];
            }

            // Keying on ModuleID lets rows be looked up by module. Setting the key fails if
            // ModuleID repeats in the loaded rows. While offline with no local table nothing is
            // loaded, and the operator has no rights.
            if (_DtRightList != null)
                _DtRightList.PrimaryKey = new DataColumn[] { _DtRightList.Columns["ModuleID"] };
        }

        ///<summary>
        ///获取操作员右控
        ///</summary>
        ///<param name="userID">操作员ID</param>
        ///<param name="wsGeneric">Generic业务对象</param>
        [Obsolete("请使用Init方法，因为参数wsGeneric已取消")]
        public void Init(String userID, WebServiceDorvitecGeneric wsGeneric)
        {
            // wsGeneric is ignored; the call behaves exactly like Init(userID).
            Init(userID);
        }

        /// <summary>
        /// Local rights store, queried only in Offline version mode.
        /// </summary>
        RightBusiness _LocalRight = new RightBusiness();
    }
}
