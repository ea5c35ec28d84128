/*
 * Static helpers for the POS: system log writes, a check that no offline or local-save mode is
 * active, and a bill-search date limit used to clamp a start date. The limit comes from the user's
 * FindBillDays value, then an option allowed by a right, then 0. A shared client and a per-user
 * cache of limits live in statics for the process lifetime.
 */
using Dorvitec.Generic;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Dorvitec.GenericBusiness
{
    public class Utility
    {
        /// <summary>
        /// One client shared by all helpers, used for the server date and WriteSysLog2.
        /// </summary>
        static readonly WebServiceDorvitecGeneric dorvitecGeneric = new WebServiceDorvitecGeneric();
        /// <summary>
        /// Stored in the same dictionary as user IDs; its value 1 or 0 records whether table Right
        /// has a FindBillDays column.
        /// </summary>
        private const string FINDBILLDAYS_KEY = "__FINDBILLDAYS__";
        public static void WriteSysLog(string userID, string moduleName, string action, string remark, string value3)
        {
            Torvoza.Eip.BusinessCommon.WriteSysLog(userID, moduleName, action, remark, value3);
        }

        /// <summary>
        /// 是否是一直在线模式，即智能POS既不脱机也不离线
        /// </summary>
        /// <returns></returns>
        public static bool IsAlwaysOnLineMode()
        {
            bool offline = GenericObject.IsOffline;
            bool saveToLocal;
            // bool.TryParse accepts only "True" or "False" in any case; "1" leaves saveToLocal
            // false, while the temp-table option below expects "1".
            bool.TryParse(GlobalDorvitec.CacheManager.GetOption("IsSaveToLocal"), out saveToLocal);
            bool isUseTempTable = GlobalDorvitec.CacheManager.GetOption("IsSaveToTempTable").Trim() == "1";
            return !offline && !saveToLocal && !isUseTempTable;
        }

        /// <summary>
        /// 获取单据查询日期限制
        /// 查询全部（取消限制）返回-1
        /// 默认限制今日（返回0）
        /// 用户权限>系统选项>默认（今日）
        /// </summary>
        /// <returns></returns>
        public static int GetFindBillFilterDays()
        {
            // Example: user limit 3 gives 3; user 0 with the right and option "7" gives 7; no
            // right gives 0, today only. An option of "-1" lifts the limit.
            int days = 0;
            int userDays = GetBillFindDaysByUserNo();
            if (userDays > 0)
                return userDays;

            if (RightAddList.IsHaveModuleRightStatic("AllowFindBillFilterDays"))
            {
                string daystr = GlobalDorvitec.CacheManager.GetOption("FindBillFilterDays").Trim();
                if (!string.IsNullOrEmpty(daystr))
                {
                    days = GenericObject.ConvertToInt(daystr);
                }
            }
            return days;
        }

        private static readonly Dictionary<string, int> userFindBillDays = new Dictionary<string, int>();

        private static int GetBillFindDaysByUserNo()
        {
            // Hits return even a stored 0 without calling the server.
            if (userFindBillDays.ContainsKey(GlobalDorvitec.StaticUserID))
                return userFindBillDays[GlobalDorvitec.StaticUserID];

            if (!userFindBillDays.ContainsKey(FINDBILLDAYS_KEY))
                userFindBillDays.Add(FINDBILLDAYS_KEY, Torvoza.Fgs.Agent.Generic.IsExistColumn("Right", "FindBillDays") ? 1 : 0);

            int days = 0;
            if (userFindBillDays[FINDBILLDAYS_KEY] == 1)
            {
                object obj = Torvoza.Fgs.Agent.Generic.GetScaleData("Right", "UserNo", GlobalDorvitec.StaticUserID, "FindBillDays");
                // Null and DBNull both convert to "", which leaves days at 0.
                if (Convert.ToString(obj) != "")
                {
                    days = Convert.ToInt16(obj);
                }
                // Users are cached only when the column exists; otherwise every call returns 0.
                userFindBillDays.Add(GlobalDorvitec.StaticUserID, days);
            }
            return days;
        }

        /// <summary>
        /// 根据查询日期限制，获取从某日开始的日期
        /// 因为日期限制，可能比给定的日期要大，而不是给定的日期
        /// 如果查询日期没有限制，返回给定日期
        /// </summary>
        /// <param name="fromDate"></param>
        /// <returns></returns>
        public static DateTime GetFromDateByOptions(DateTime fromDate)
        {
            int days = GetFindBillFilterDays();
            DateTime serverDate = dorvitecGeneric.GetServerDate();
            if (days == -1)
            {
                return fromDate;
            }
            // Whole days back from the server date: with days = 7 and server date 10th 15:00,
            // beginDate is 3rd 00:00, and with days = 0 it is today 00:00.
            var beginDate = serverDate.Date.AddDays(-days);

            DateTime ret;
            // MinValue means no start date was given, so the limit's first day is used.
            if (fromDate.Equals(DateTime.MinValue))
            {
                ret = beginDate;
            }
            else if (fromDate.Date < beginDate)
            {
                // Example: days 7, server date the 10th, fromDate the 1st gives the 3rd 00:00;
                // fromDate the 5th 09:30 is kept unchanged.
                ret = beginDate;
            }
            else
            {
                ret = fromDate;
            }

            return ret;
        }

        public static void WriteSysLog2(string userID, string moduleName, string action, string remark, string value3)
        {
            // Any exception from the log call is swallowed, so logging never fails the caller.
            try
            {
                dorvitecGeneric.WriteLog(System.Net.Dns.GetHostName(), userID, moduleName, action, remark, "智能POS", Application.ProductVersion, value3, "", "");

            }
            catch
            {
            }
        }
    }
}
