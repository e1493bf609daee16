/*
 * Reads the next value of the mapping table's sequence with a single scalar query;
 * MappingDao.Insert uses it as the new row's id.
 */
using System;

using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.Survey.Mapping
{
    public class MappingTableProvider
    {
        #region Public Static Method

        public static IDao GetDAO()
        {
            return AppUtils.CurrentContext.Dao;
        }

        #endregion

        #region Get Table's Sequnce NextVal

        /// <summary>
        /// 获取下一个MappingUri表的序列值
        /// </summary>
        public static int GetSeqValueForNext()
        {
            IDao dao = GetDAO();

            // Convert.ToInt32 returns 0 for a null result.
            return Convert.ToInt32(dao.ExecuteScalar(GetSqlForNextSeq()));
        }

        private static string GetSqlForNextSeq()
        {
            // Yields 'select SEQ_MAPPING.nextval from dual'; each call advances the sequence.
            return string.Format("select {0}.{1} from {2}", MappingUriConst.Seq_Name, MappingUriConst.Seq_Sys_NextVal,
                                 MappingUriConst.Seq_Sys_Dual);
        }

        #endregion
    }
}
