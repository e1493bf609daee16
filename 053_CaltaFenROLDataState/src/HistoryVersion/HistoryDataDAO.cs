/*
 * Writes one fixed-form cell value as a new row of T_FIXEDINCREMENT, tagged with its version,
 * form, region and data-link ids. The class is a lazily built singleton reached through Instance.
 * Each insert runs on the DAO taken from AppUtils.CurrentContext at the moment of the call.
 */
using System;
using System.Web;

using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using System.Data;

namespace CaltaFen.ROL.DataState.HistoryVersion
{
    /// <summary>
    /// 历史数据管理类
    /// </summary>
    internal sealed class HistoryDataDAO
    {
        private HistoryDataDAO()
        { }

        #region 单例
        /// <summary>
        /// 使用嵌套的类以实现Singlton模式的Lazy化
        /// </summary>
        private class Nested
        {
            /// <summary>
            /// The empty static constructor keeps Nested from being marked beforefieldinit, so the
            /// instance is built only when Instance is first read, and CLR type initialisation
            /// guards that creation across threads.
            /// </summary>
            static Nested()
            {
            }

            internal static readonly HistoryDataDAO instance = new HistoryDataDAO();
        }

        /// <summary>
        /// 返回类的实例
        /// </summary>
        public static HistoryDataDAO Instance
        {
            get { return Nested.instance; }
        }
        #endregion

        /// <summary>
        /// 向固定表中添加一条记录
        /// </summary>
        /// <param name="versionid">历史数据唯一标识</param>
        /// <param name="formid">表单ID</param>
        /// <param name="regionid">固定表单区域ID</param>
        /// <param name="datalinkid">DataLink表ID</param>
        /// <param name="datavalue">该单元格数据</param>
        public void AddFixedFormData(string versionid, int formid, string regionid, int datalinkid, string datavalue)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            string sql = "INSERT INTO T_FIXEDINCREMENT (F_ID,F_VERSIONID,F_FORMID,F_REGIONID,F_DATALINKID,F_DATAVALUE) VALUES(:ID,:VERSIONID,:FORMID,:REGIONID,:DATALINKID,:DATAVALUE)";

            // Every call generates a fresh GUID as F_ID, so two calls with the same arguments
            // insert two rows rather than replacing one.
            IDaParameter p_id = dao.CreateParameter("ID", System.Data.DbType.String, Guid.NewGuid().ToString());
            IDaParameter p_versionid = dao.CreateParameter("VERSIONID", System.Data.DbType.String, versionid);
            IDaParameter p_formid = dao.CreateParameter("FORMID", System.Data.DbType.Int32, formid);
            IDaParameter p_regionid = dao.CreateParameter("REGIONID", System.Data.DbType.String, regionid);
            IDaParameter p_datalinkid = dao.CreateParameter("DATALINKID", System.Data.DbType.Int32, datalinkid);
            IDaParameter p_datavalue = dao.CreateParameter("DATAVALUE", System.Data.DbType.String, datavalue);

            // The parameters are bound by name to the colon-prefixed placeholders in the
            // statement.
            dao.ExecuteNonQuery(sql, new IDaParameter[] { p_id, p_versionid, p_formid, p_regionid, p_datalinkid, p_datavalue });
        }
    }
}
