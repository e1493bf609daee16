/*
 * Reads and writes Jio scheme records by Guid through a shared table helper, and keeps each
 * mapping (field, form, entity, formula, period) as a raw byte array. The Can* methods are the
 * checks run before an insert, update or delete. Insert and update both reject a display title
 * already used by another scheme, and the base delete check always allows. These methods are
 * virtual so a subclass can add its own rules, returning false with the reason in msg.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixScheme
{
    /// <summary>
    /// Jio方案的访问：方案基本信息与各映射文件的查询、更新，及增删改前的检查。
    /// </summary>
    public class TaltalixSchemeAccess
    {
        /// <summary>
        /// 按Guid查询方案；方案不存在时返回null。
        /// </summary>
        public TaltalixSchemeBaseInfo QuerySchemeBaseInfo(IContext context, Guid schemeGuid)
        {
            // The Guid is stored as bytes, so the key is matched on Guid.ToByteArray() and not on
            // its string form.
            Dictionary<Field, object> paramsDic = new Dictionary<Field, object>(1);
            paramsDic.Add(TaltalixSchemeTableHelper.FieldSchemeGuid, schemeGuid.ToByteArray());
            ITableData data = TableSingletonManager.GetInstance().QueryTableData(context.Dao, paramsDic,
                TaltalixSchemeTableHelper.SchemeTableName, TaltalixSchemeTableHelper.QueryBaseInfoByGuidFuncName,
                TableSingletonManager.GetInstance().GetTaltalixSchemeTableDefineFactory());
            // The as-cast gives null when the query finds no row or returns another ITableData
            // type.
            return data as TaltalixSchemeBaseInfo;
        }

        public IList<TaltalixSchemeBaseInfo> QueryAllSchemeBaseInfo(IContext context)
        {
            return Helper.GetAllSchemeBaseInfos(context.Dao);
        }

        public byte[] QuerySchemeFieldMap(IContext context, Guid schemeGuid)
        {
            return Helper.QueryFieldMapByGuid(context.Dao, schemeGuid);
        }

        public byte[] QuerySchemeFormMap(IContext context, Guid schemeGuid)
        {
            return Helper.QueryFormMapByGuid(context.Dao, schemeGuid);
        }

        public byte[] QuerySchemeEntityMap(IContext context, Guid schemeGuid)
        {
            return Helper.QueryEntityMapByGuid(context.Dao, schemeGuid);
        }

        public byte[] QuerySchemeFormulaMap(IContext context, Guid schemeGuid)
        {
            return Helper.QueryFormulaMapByGuid(context.Dao, schemeGuid);
        }

        public byte[] QuerySchemePeriodMap(IContext context, Guid schemeGuid)
        {
            return Helper.QueryPeriodMapByGuid(context.Dao, schemeGuid);
        }

        public int UpdateSchemeFieldMap(IContext context, byte[] fieldMap, Guid schemeGuid)
        {
            return Helper.UpdateFieldMapByGuid(context.Dao, fieldMap, schemeGuid);
        }

        public int UpdateSchemeFormMap(IContext context, byte[] formMap, Guid schemeGuid)
        {
            return Helper.UpdateFormMapByGuid(context.Dao, formMap, schemeGuid);
        }

        public int UpdateSchemeEntityMap(IContext context, byte[] entityMap, Guid schemeGuid)
        {
            return Helper.UpdateEntityMapByGuid(context.Dao, entityMap, schemeGuid);
        }

        public int UpdateSchemeFormulaMap(IContext context, byte[] formulaMap, Guid schemeGuid)
        {
            return Helper.UpdateFormulaMapByGuid(context.Dao, formulaMap, schemeGuid);
        }

        public int UpdateSchemePeriodMap(IContext context, byte[] periodMap, Guid schemeGuid)
        {
            return Helper.UpdatePeriodMapByGuid(context.Dao, periodMap, schemeGuid);
        }

        /// <summary>
        /// 方案名不能与其他方案重复。
        /// </summary>
        public virtual bool CanUpdateSchemeBaseInfo(IContext context, TaltalixSchemeBaseInfo updateSchemeBaseInfo, out string msg)
        {
            // Update and insert share one rule, so a change to CheckTitle affects both.
            return CheckTitle(context, updateSchemeBaseInfo, out msg);
        }

        public virtual bool CanInsertSchemeBaseInfo(IContext context, TaltalixSchemeBaseInfo insertBaseInfo, out string msg)
        {
            return CheckTitle(context, insertBaseInfo, out msg);
        }

        public virtual bool CanDeleteSchemeBaseInfo(IContext context, TaltalixSchemeBaseInfo deleteSchemeInfo, out string msg)
        {
            // Deletion is never blocked here; msg is still set because out parameters must be
            // assigned.
            msg = String.Empty;
            return true;
        }

        /// <summary>
        /// 是否已有另一个（Guid不同的）方案用了同一显示名。
        /// </summary>
        protected virtual bool IsTitleExist(IContext context, TaltalixSchemeBaseInfo baseInfo)
        {
            // Loads every scheme on each check, so the cost grows with the number of schemes.
            foreach (var schemeBaseInfo in Helper.GetAllSchemeBaseInfos(context.Dao))
            {
                // The Guid comparison stops a scheme from clashing with its own record. Saving
                // scheme A under its current title passes, while giving scheme B that same title
                // fails.
                if (baseInfo.GetDisplayTitle() == schemeBaseInfo.GetDisplayTitle()
                    && schemeBaseInfo.GetGuidStr() != baseInfo.GetGuidStr())
                {
                    return true;
                }
            }
            return false;
        }

        private bool CheckTitle(IContext context, TaltalixSchemeBaseInfo baseInfo, out string msg)
        {
            if (IsTitleExist(context, baseInfo))
            {
                // msg carries the reason for the user; callers must check the bool first, because
                // msg is empty on success.
                msg = string.Format("已存在名为【{0}】的Jio方案，请更改方案名。", baseInfo.GetDisplayTitle());
                return false;
            }
            msg = String.Empty;
            return true;
        }

        /// <summary>
        /// Fetched on every access and not cached in a field.
        /// </summary>
        private static TaltalixSchemeTableHelper Helper
        {
            get { return TaltalixSchemeTableHelper.TaltalixSchemeTableHelperInstance(); }
        }
    }
}
