/*
 * Reads the subjects in a consolidation system's subject table that have no end version, sorted by
 * code, mapping each row through Read into a Subject. WorkPaperProvider uses this list as the rows
 * of its trial balance.
 */
using System.Collections.Generic;
using System.Data;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 合并体系的会计科目（ISubject 的服务端，客户端所调的成员）：体系的科目表
    /// CFS_SUB_体系ID（CFSTableProvider.GetSubjectTableNameByTaskAndCldSystemId），列 Cfs_T1_*，
    /// 版本列 Sys_Ver_Begin、Sys_Ver_End。
    /// </summary>
    public class SubjectManager
    {
        /// <summary>
        /// The closing and opening field columns hold field names that callers evaluate later. Enum
        /// columns are cast from their integer values without a range check.
        /// </summary>
        private static Subject Read(IDataRecord r)
        {
            return new Subject
            {
                SubjectCode = DaoQuery.Str(r, CfsTableFieldConst.CT_CFS_T1_CODE),
                SubjectName = DaoQuery.Str(r, CfsTableFieldConst.CT_CFS_T1_TITLE),
                SubjectLevel = DaoQuery.Int(r, CfsTableFieldConst.CT_CFS_T1_LEVEL),
                CldType = (CldType)DaoQuery.Int(r, CfsTableFieldConst.CT_CFS_T1_METHOD),
                ParentCode = DaoQuery.Str(r, CfsTableFieldConst.CT_CFS_T1_PARENT),
                Enable = DaoQuery.Int(r, CfsTableFieldConst.CT_CFS_T1_ENABLED) != 0,
                Direction = (DebitCreditDirection)DaoQuery.Int(r, CfsTableFieldConst.CT_CFS_T1_DIRECT),
                FinalFiled = DaoQuery.Str(r, CfsTableFieldConst.CT_CFS_T1_ENDPRDFIELD),
                InitialFiled = DaoQuery.Str(r, CfsTableFieldConst.CT_CFS_T1_FROMPRDFIELD),
                SubjectType = (SubjectType)DaoQuery.Int(r, CfsTableFieldConst.CT_CFS_T1_SUBTYPE),
                IsCategory = (IsCategory)DaoQuery.Int(r, CfsTableFieldConst.CT_CFS_T1_ENUMTYPE)
            };
        }

        /// <summary>
        /// 体系科目表中现行版本（没有结束版本）的科目，按代码排列；体系号不大于 0 时为空
        /// </summary>
        public List<Subject> GetDefaultSubjectVersion(int cldId)
        {
            // The table name is resolved per system at run time, so it is concatenated into the
            // SQL. An empty name means there is no table, and the method returns an empty list
            // without querying.
            string table = CFSTableProvider.GetSubjectTableNameByTaskAndCldSystemId(cldId, CfsParamType.cfs_Runtime);
            if (table.Length == 0)
            {
                return new List<Subject>();
            }
            return DaoQuery.Query("select * from " + table + " where " + CfsTableFieldConst.SYS_VER_END + " is null order by " +
                CfsTableFieldConst.CT_CFS_T1_CODE, Read);
        }
    }
}
