/*
 * Prunes the formula mapping table: when SYS_TRANSFER_FML exists, UpdateFmlMap deletes rows whose
 * FML_ID no longer appears in SYS_FORMULA, then calls the two cache-clearing methods.
 */
using System;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.DataTransfer.ErrorExplain
{
    /// <summary>
    /// 外部公式方案值集
    /// </summary>
    public static class FmlMapService
    {
        //更新sql
        private static readonly string DeleteSql = string.Format("DELETE FROM {0} WHERE {1} NOT IN (SELECT SYS_FORMULA.FML_ID FROM SYS_FORMULA)", FmlMapDb.FmlTransTName, FmlMapDb.Id);

        /// <summary>
        /// 更新指标映射表
        /// </summary>
        /// <param name="context">上下文</param>
        public static void UpdateFmlMap(IContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            IDao dao = context.Dao;
            if (dao == null)
            {
                throw new NullReferenceException("dao");
            }
            //如果指标映射表存在
            if (dao.ExistsTable(FmlMapDb.FmlTransTName))
            {
                //先删除指标不存在的映射关系
                dao.ExecuteNonQuery(DeleteSql);
                //再删除缓存
                FmlMapCache.ClearFmlMap();
                FmlMapByExcelCache.ClearCacheByExcel();
            }
        }
    }



}
