/*
 * Keeps per-day login counts in one shared in-memory record and writes each finished day to the
 * SYS_CSONLINEINFO table. AddUser and GetCurOnlineInfo first call Init, which creates the table if
 * needed and loads or builds today's record. On the first call after the day changes, Init stores
 * the old record and starts a new one. Each logged-in key is held in CacheMgr for one hour: adding
 * a new key raises the day's total and the active count, and removing it, or its dispose callback,
 * lowers the active count. All state is in static fields shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;

using CaltaFen.Framework.Cache;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.Portal.Modules.CSWinMain {
    public static class CsOnlineMgr {
        #region 成员变量
        /// <summary>
        /// Set once Init has prepared the table and today's record. It is cleared again when the
        /// day string changes, so the next Init redoes that work.
        /// </summary>
        private static bool _hasTable = false;
        private static object _lockObj = new object();
        /// <summary>
        /// Shared record for the day held in _curDate. It stays null until the first Init, so
        /// RemoveUser needs AddUser or GetCurOnlineInfo to have run first.
        /// </summary>
        private static CsOnlineInfo _curOnlineInfo;
        /// <summary>
        /// Day key in yyyy-MM-dd form. Null means Init has never run, which is how Init tells a
        /// first start apart from a day change.
        /// </summary>
        private static string _curDate = null;
        /// <summary>
        /// 全局cache检查timer
        /// </summary>
        private static System.Timers.Timer _checkTimer;
        #endregion
        #region 外部方法
        /// <summary>
        /// 用户在线时间检查
        /// </summary>
        /// <param name="userName">用户名</param>
        public static void UpdateUserCheck(string userName) {
        }
        /// <summary>
        /// 移除用户
        /// </summary>
        /// <param name="context"></param>
        /// <param name="key"></param>
        public static void RemoveUser(IContext context, string key) {
            // Only a key still held in the cache lowers the active count, so a key that is already
            // gone changes nothing here.
            if (CacheMgr.Get(key) != null) {
                CacheMgr.Remove(key);
                _curOnlineInfo.CurActive -= 1;
            }
        }
        /// <summary>
        /// 添加用户
        /// </summary>
        /// <param name="context"></param>
        /// <param name="key"></param>
        public static void AddUser(IContext context, string key) {           
            // Init runs first so that a day change is handled before this login is counted.
            Init(context);
            // A key that is not yet cached counts as a new login, and TotalCount and CurActive
            // both rise by one. A key already cached changes no counter.
            if (CacheMgr.Get(key) == null) {
                _curOnlineInfo.TotalCount += 1;
                var activeUser = new ActiveUser() {
                    LoginTime = DateTime.Now
                };
                
                // The entry is cached for one hour from now, with RemoveActiveUser registered as
                // its dispose callback.
                CacheMgr.Add(key, activeUser, DateTime.Now,new TimeSpan(1,0,0),RemoveActiveUser);
                _curOnlineInfo.CurActive += 1;
            } else {
                var user = CacheMgr.Get(key);
            }
        }
        /// <summary>
        /// Dispose callback for cached users. It lowers the active count of whatever record is
        /// current at that moment, which after a day change is the new day's record, since Init
        /// carries CurActive over.
        /// </summary>
        private static void RemoveActiveUser(CacheDisposeArgs e) {
            if (_curOnlineInfo != null) {
                _curOnlineInfo.CurActive -= 1;
            }
        }
        /// <summary>
        /// 获取当前在线信息
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static CsOnlineInfo GetCurOnlineInfo(IContext context) {
            Init(context);
            return _curOnlineInfo;
        }
        #endregion
        #region 仅限内部调用方法
        /// <summary>
        /// 初始化系统
        /// </summary>
        private static void Init(IContext context) {
            // Today as a yyyy-MM-dd string; comparing it with _curDate is how a new day is
            // detected.
            var now = DateTime.Today.ToString("yyyy-MM-dd");
            if (_curDate != null && !_curDate.Equals(now)) {
                //重新生成表信息
                _hasTable = false;
            }
            // The flag is checked without the lock for the common case, then checked again inside
            // the lock so that only one caller rebuilds the record.
            if (_hasTable) {
                return;
            }
            lock (_lockObj) {
                if (_hasTable) {
                    return;
                }
                CreateDataBase(context);
                // An empty _curDate means first start. The code reuses a row already stored for
                // today if there is one; otherwise it begins a record with TotalCount 0 and
                // HisCount set to the sum over all stored days.
                if (string.IsNullOrEmpty(_curDate)) {
                    //第一次启动服务才进入
                    _curDate = DateTime.Today.ToString("yyyy-MM-dd");
                    _curOnlineInfo = GetOnlineInfo(context,_curDate);
                    if (_curOnlineInfo == null) {
                        //之前没有记录过，初始化
                        _curOnlineInfo = new CsOnlineInfo();
                        _curOnlineInfo.CurDate = _curDate;
                        _curOnlineInfo.HisCount = GetTotalHistory(context);
                        _curOnlineInfo.CurActive = 0;
                    }
                } else {
                    //已经启动后跨天了。
                    if (_curOnlineInfo.TotalCount > 0) {
                        //大于的历史的记录才会入库
                        UpdateOnlineInfo(context, _curOnlineInfo, _curOnlineInfo.CurDate);
                    }
                    // On a day change, a fresh record starts at TotalCount 0 while CurActive
                    // carries over, so 5 users still cached at the change stay counted as 5 active
                    // in the new day.
                    var curActive = _curOnlineInfo.CurActive;
                    _curDate = now;
                    _curOnlineInfo = new CsOnlineInfo();
                    _curOnlineInfo.CurDate = _curDate;
                    _curOnlineInfo.HisCount = GetTotalHistory(context);
                    _curOnlineInfo.CurActive = curActive;
                }
                // Set last, inside the lock, so other callers skip Init only once the new record
                // is in place.
                _hasTable = true;
            }
        }

        /// <summary>
        /// 获取历史在线信息
        /// </summary>
        /// <param name="context"></param>
        /// <param name="curDate"></param>
        /// <returns></returns>
        private static CsOnlineInfo GetOnlineInfo(IContext context,string  curDate) {
            // Reads the stored row for the given day. On a hit it also assigns the new record to
            // _curOnlineInfo before returning it, and CurActive stays 0 because only the day's
            // total is stored.
            IDao dao = context.Dao;
            string sql = "select CS_DATE, CS_TOTALONLINE, CS_EXTINFO from SYS_CSONLINEINFO where CS_DATE=:CS_DATE";
            IDaParameter prd = dao.CreateParameter("CS_DATE",DbType.String,curDate);
            using (IDaReader r = dao.ExecuteReader(sql,prd)) {
                if (r.Read()) {
                    _curOnlineInfo = new CsOnlineInfo();
                    _curOnlineInfo.CurDate = curDate;
                    // Column 1 is CS_TOTALONLINE, read as a decimal and converted. CS_EXTINFO is
                    // selected but not copied into the record.
                    _curOnlineInfo.TotalCount = Convert.ToInt32(r.GetDecimal(1));
                    _curOnlineInfo.HisCount = GetTotalHistory(context);
                    return _curOnlineInfo;
                }
                return null;
            }
        }
        /// <summary>
        /// 获取历史登录人次总和
        /// </summary>
        /// <returns></returns>
        private static int GetTotalHistory(IContext context) {
            // Sums CS_TOTALONLINE over every stored day. With no rows, SUM yields NULL, which
            // arrives as DBNull and is mapped to 0.
            IDao dao = context.Dao;
            string sql = @"select Sum(cs_totalonline) from SYS_CSONLINEINFO";
            using (IDaReader reader = dao.ExecuteReader(sql)) {
                if (reader.Read()) {
                    if (reader.GetValue(0) == DBNull.Value) {
                        return 0;
                    }
                    int hisCount = Convert.ToInt32(reader[0]);
                    return hisCount;
                }
            }
            return 0;
        }
        /// <summary>
        /// 数据库中操作
        /// </summary>
        /// <param name="context"></param>
        /// <param name="onlineInfo"></param>
        /// <param name="curDate"></param>
        public static void UpdateOnlineInfo(IContext context, CsOnlineInfo onlineInfo, string curDate) {
            // Upsert by day: the number of existing rows for curDate picks update or insert, and
            // both statements take the same three named parameters.
            IDao dao = context.Dao;
            string sql = "select count(1) from SYS_CSONLINEINFO where CS_DATE=:CS_DATE";
            IDaParameter p1 = dao.CreateParameter("CS_DATE",DbType.String,curDate);
            object o = dao.ExecuteScalar(sql,p1);

            // A null or empty scalar means no row. Otherwise its text is parsed, so a count of 1
            // selects the update branch.
            int retCount = o == null ? 0 : string.IsNullOrEmpty(o.ToString()) ? 0 : int.Parse(o.ToString());
            
            IDaParameter[] paramsVal = new IDaParameter[3];
            paramsVal[0] = dao.CreateParameter("CS_TOTALONLINE", DbType.Int32, onlineInfo.TotalCount); ;
            paramsVal[1] = dao.CreateParameter("CS_EXTINFO",DbType.String, onlineInfo.ExtInfo);
            paramsVal[2] = dao.CreateParameter("CS_DATE",DbType.String, curDate);
            if (retCount > 0) {
                sql = "update SYS_CSONLINEINFO set CS_TOTALONLINE=:CS_TOTALONLINE, "+
                      "CS_EXTINFO = :CS_EXTINFO where CS_DATE=:CS_DATE";
                
                 
            }
            else {
                sql = "insert into SYS_CSONLINEINFO (CS_DATE, CS_TOTALONLINE, CS_EXTINFO) "+"values (:CS_DATE, :CS_TOTALONLINE, :CS_EXTINFO)";
                
                
            }

            // The step runner receives the lambda, the SQL and the parameters. The lambda ignores
            // its string argument and runs the captured sql with the given parameters on the
            // context's Dao.
            Action<IContext, string, IDaParameter[]> func = (x, y, z) => { x.Dao.ExecuteNonQuery(sql, z);};
            context.ForStepByStep().DoStep(func, sql, paramsVal);
            
        }
        /// <summary>
        /// 创建在线表
        /// </summary>
        private static void CreateDataBase(IContext context) {
            // The table is created only once. CS_DATE is its primary key, so it holds at most one
            // row per day.
            IDao dao = context.Dao;
            if (dao.ExistsTable("SYS_CSONLINEINFO")) {
                return;
            }
            string createDal = "Create table SYS_CSONLINEINFO (CS_DATE VARCHAR2(20) not null PRIMARY KEY,"
                + " CS_TOTALONLINE NUMBER(10),"
                + " CS_EXTINFO  VARCHAR2(1000))";
            dao.ForDdlOps().DoCreate(createDal);
        }

        #endregion
    }
}
