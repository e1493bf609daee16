/*
 * Reads and writes rows that link a character ID to a show-module ID in one table, whose name
 * NoticeTableProvider resolves from the parameter type chosen at construction. The insert methods
 * get a DAO from NoticeTableProvider.GetDAO, fill missing IDs from a sequence, and then run an
 * Oracle-style MERGE that inserts only pairs not yet present. The delete and query methods use the
 * DAO of AppUtils.CurrentContext, and every row they read is mapped by GenerateCharacterInModule.
 * The batch insert pairs GetSourceTableSqlStr with a parameter array whose names must match the
 * placeholders that method writes.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;

using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.PortalIndexModules.DAO
{
    /// <summary>
    /// <c>CharacterInModuleDAO</c>是有关id，characterid，showmoduleid表的数据库访问类。
    /// </summary>
    /// <description>
    /// ID : int
    /// CHARACTERID : int
    /// SHOWMODULEID : int
    /// </description>
    internal class CharacterInModuleDAO : ICharacterInModuleDAO
    {
        #region Fields

        /// <summary>
        /// Selects the table name that GetTableName resolves. The parameterless constructor keeps
        /// qpt_Runtime, the other constructor replaces it, and it cannot change after construction.
        /// </summary>
        private readonly NoticeParamType _paramType = NoticeParamType.qpt_Runtime;

        #endregion

        #region Constructors

        /// <summary>
        /// 初始化一个<see cref="CharacterInModuleDAO"/>实例。
        /// </summary>
        public CharacterInModuleDAO() { }

        /// <summary>
        /// 初始化一个<see cref="CharacterInModuleDAO"/>实例。
        /// </summary>
        /// <param name="paramType">参数类型。</param>
        public CharacterInModuleDAO(NoticeParamType paramType)
        {
            _paramType = paramType;
        }

        #endregion
        /// <summary>
        /// 向数据库中插入一行记录。
        /// </summary>
        public bool InsertCharacterInModule(CharacterInModule characterInModule)
        {
            IDao dao = NoticeTableProvider.GetDAO();
            // An ID of zero or less counts as unset, so the next sequence value is written back to
            // the argument before the SQL is built. That value is used up even if the merge then
            // inserts nothing.
            if (characterInModule.ID <= 0)
                characterInModule.ID = NoticeTableProvider.GetSeqValueForNext(dao, NoticeTableType.qt_CharacterInModule);
            StringBuilder sql = new StringBuilder();
            // The MERGE matches on the CHARACTERID and SHOWMODULEID pair and inserts only when no
            // row has it, so adding an existing pair changes no row instead of creating a
            // duplicate.
            sql.Append("merge into ").Append(GetTableName()).Append(" using dual on ")
                .Append("(").Append("CHARACTERID").Append("=").Append(":").Append("CHARACTERID").Append(" and ").Append("SHOWMODULEID").Append("=").Append(":").Append("SHOWMODULEID").Append(")")
                .Append(" when not matched then insert ")
                .Append("(")
                .Append("ID").Append(",").Append("CHARACTERID").Append(",").Append("SHOWMODULEID")
                .Append(")")
                .Append(" values ")
                .Append("(")
                .Append(":").Append("ID").Append(",").Append(":").Append("CHARACTERID").Append(",").Append(":").Append("SHOWMODULEID")
                .Append(")");
            IDaParameter[] ps = new IDaParameter[]
            {
                dao.CreateParameter("ID",DbType.Int32,characterInModule.ID),
                dao.CreateParameter("CHARACTERID",DbType.Int32,characterInModule.CharacterID),
                dao.CreateParameter("SHOWMODULEID",DbType.Int32,characterInModule.ShowModuleID)
            };
            // The merge affects one row when it inserts and none when the pair already exists, so
            // true means a new row was added.
            bool result = dao.ExecuteNonQuery(sql.ToString(), ps) > 0;
            return result;
        }
        /// <summary>
        /// 向数据库中插入一组记录。
        /// </summary>
        /// <param name="characterInModuleList">要插入的记录列表。</param>
        /// <returns>真正更改的行数。</returns>
        public int InsertCharacterInModules(List<CharacterInModule> characterInModuleList)
        {
            IDao dao = NoticeTableProvider.GetDAO();
            // Sequence IDs are assigned on this array and the parameters are read from it, while
            // GetSourceTableSqlStr uses the list only for its count.
            CharacterInModule[] items = characterInModuleList.ToArray();
            int count = characterInModuleList.Count;
            // Returning here keeps GetSourceTableSqlStr from being called with zero items, where
            // its last select would use the parameter suffix -1.
            if (count == 0)
                return 0;
            for (int i = 0; i < count; i++)
            {
                if (items[i].ID <= 0)
                    items[i].ID = NoticeTableProvider.GetSeqValueForNext(dao, NoticeTableType.qt_CharacterInModule);
            }
            StringBuilder sql = new StringBuilder();
            // The source t2 is a derived table with one row per item. Rows whose pair already
            // exists in t1 are skipped, so the returned count covers only new rows.
            sql.Append("merge into ").Append(GetTableName()).Append(" t1 using ")
                .Append(GetSourceTableSqlStr(characterInModuleList)).Append(" t2 on ")
                .Append("(").Append("t1").Append(".").Append("CHARACTERID").Append("=").Append("t2").Append(".").Append("CHARACTERID").Append(" and ")
                .Append("t1").Append(".").Append("SHOWMODULEID").Append("=").Append("t2").Append(".").Append("SHOWMODULEID").Append(")")
                .Append(" when not matched then insert ")
                .Append("(")
                .Append("ID").Append(",").Append("CHARACTERID").Append(",").Append("SHOWMODULEID")
                .Append(")")
                .Append(" values ")
                .Append("(")
                .Append("t2").Append(".").Append("ID").Append(",").Append("t2").Append(".").Append("CHARACTERID").Append(",").Append("t2").Append(".").Append("SHOWMODULEID")
                .Append(")");
            // Holds three parameters per item in the order ID, CHARACTERID, SHOWMODULEID. For two
            // items the array has six entries, and entries 3 to 5 are ID1, CHARACTERID1 and
            // SHOWMODULEID1, matching the placeholders GetSourceTableSqlStr writes.
            IDaParameter[] ps = new IDaParameter[count * 3];
            for (int i = 0; i < count; i++)
            {
                ps[i * 3] = dao.CreateParameter("ID" + i, DbType.Int32, items[i].ID);
                ps[i * 3 + 1] = dao.CreateParameter("CHARACTERID" + i, DbType.Int32, items[i].CharacterID);
                ps[i * 3 + 2] = dao.CreateParameter("SHOWMODULEID" + i, DbType.Int32, items[i].ShowModuleID);
            }
            return dao.ExecuteNonQuery(sql.ToString(), ps);
        }
        /// <summary>
        /// 从数据库中删除一行数据。
        /// </summary>
        public bool DeleteCharacterInModule(CharacterInModule characterInModule)
        {
            StringBuilder sql = new StringBuilder();
            // Deletes by the pair rather than by the object's ID, so the row goes even if the
            // object's ID differs from the stored one.
            sql.Append(" delete from ").Append(GetTableName()).Append(" where ").Append("CHARACTERID").Append("=").Append(":").Append("CHARACTERID").Append(" and ").Append("SHOWMODULEID").Append("=").Append(":").Append("SHOWMODULEID");
            // Deletes and queries run on the current context's DAO, while the inserts call
            // NoticeTableProvider.GetDAO.
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter[] ps = new IDaParameter[]
            {
                dao.CreateParameter("CHARACTERID",DbType.Int32,characterInModule.CharacterID),
                dao.CreateParameter("SHOWMODULEID",DbType.Int32,characterInModule.ShowModuleID)
            };
            bool result = dao.ExecuteNonQuery(sql.ToString(), ps) > 0;
            return result;
        }
        /// <summary>
        /// 从数据库中删除指定主键的行数据。
        /// </summary>
        public bool DeleteCharacterInModuleById(int id)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(" delete from ").Append(GetTableName()).Append(" where ").Append("ID").Append("=").Append(":").Append("ID");
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter[] ps = new IDaParameter[]
            {
                dao.CreateParameter("ID",DbType.Int32,id)
            };
            bool result = dao.ExecuteNonQuery(sql.ToString(), ps) > 0;
            return result;
        }
        /// <summary>
        /// 根据characterid数据项从数据库中删除一组行。
        /// </summary>
        public int DeleteCharacterInModuleByCharacterId(int characterId)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(" delete from ").Append(GetTableName()).Append(" where ").Append("CHARACTERID").Append("=").Append(":").Append("CHARACTERID");
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter[] ps = new IDaParameter[]
            {
                dao.CreateParameter("CHARACTERID",DbType.Int32,characterId)
            };
            // Returns the number of rows removed, which is zero when the character has no links.
            return dao.ExecuteNonQuery(sql.ToString(), ps);
        }
        /// <summary>
        /// 根据showmoduleid数据项从数据库中删除一组行。
        /// </summary>
        public int DeleteCharacterInModuleByShowModuleId(int showModuleId)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(" delete from ").Append(GetTableName()).Append(" where ").Append("SHOWMODULEID").Append("=").Append(":").Append("SHOWMODULEID");
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter[] ps = new IDaParameter[]
            {
                dao.CreateParameter("SHOWMODULEID",DbType.Int32,showModuleId)
            };
            // Removes every link to the module across all characters and returns how many rows
            // went.
            return dao.ExecuteNonQuery(sql.ToString(), ps);
        }
        /// <summary>
        /// 根据characterid和showmoduleid数据项查询一条记录。
        /// </summary>
        public CharacterInModule GetCharacterInModule(int characterId, int showModuleId)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ").Append("*").Append(" from ").Append(GetTableName()).Append(" where ").Append("CHARACTERID").Append("=").Append(":").Append("CHARACTERID").Append(" and ").Append("SHOWMODULEID").Append("=").Append(":").Append("SHOWMODULEID");
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter[] ps = new IDaParameter[]
            {
                dao.CreateParameter("CHARACTERID",DbType.Int32,characterId),
                dao.CreateParameter("SHOWMODULEID",DbType.Int32,showModuleId)
            };
            // Only the first row read is mapped, and the using block disposes the reader on both
            // return paths.
            using (IDataReader dataReader = dao.ExecuteReader(sql.ToString(), ps))
            {
                if (dataReader.Read())
                    return GenerateCharacterInModule(dataReader);
                return null;
            }
        }
        /// <summary>
        /// 根据主键数据项查询获取characterinmodule的信息。
        /// </summary>
        public CharacterInModule GetCharacterInModuleById(int id)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ").Append("*").Append(" from ").Append(GetTableName()).Append(" where ").Append("ID").Append("=").Append(":").Append("ID");
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter pID = dao.CreateParameter("ID", DbType.Int32, id);
            using (IDataReader dataReader = dao.ExecuteReader(sql.ToString(), new IDaParameter[] { pID }))
            {
                if (dataReader.Read())
                    return GenerateCharacterInModule(dataReader);
                return null;
            }
        }
        /// <summary>
        /// 根据characterid数据项查询获取一组characterinmodule的信息。
        /// </summary>
        public List<CharacterInModule> GetCharacterInModuleByCharacterId(int characterId)
        {
            List<CharacterInModule> resultList = new List<CharacterInModule>();
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ").Append("*").Append(" from ").Append(GetTableName()).Append(" where ").Append("CHARACTERID").Append("=").Append(":").Append("CHARACTERID");
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter pCharacterId = dao.CreateParameter("CHARACTERID", DbType.Int32, characterId);
            using (IDataReader dataReader = dao.ExecuteReader(sql.ToString(), new IDaParameter[] { pCharacterId }))
            {
                while (dataReader.Read())
                    resultList.Add(GenerateCharacterInModule(dataReader));
                // When no rows match, this returns null instead of an empty list, so callers must
                // check for null before iterating.
                return resultList.Count > 0 ? resultList : null;
            }
        }
        /// <summary>
        /// 根据showmoduleid数据项查询获取一组characterinmodule的信息。
        /// </summary>
        public List<CharacterInModule> GetCharacterInModuleByShowModuleId(int showModuleId)
        {
            List<CharacterInModule> resultList = new List<CharacterInModule>();
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ").Append("*").Append(" from ").Append(GetTableName()).Append(" where ").Append("SHOWMODULEID").Append("=").Append(":").Append("SHOWMODULEID");
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter pShowModuleId = dao.CreateParameter("SHOWMODULEID", DbType.Int32, showModuleId);
            using (IDataReader dataReader = dao.ExecuteReader(sql.ToString(), new IDaParameter[] { pShowModuleId }))
            {
                while (dataReader.Read())
                    resultList.Add(GenerateCharacterInModule(dataReader));
                // Follows the same null-when-empty rule as the character query above.
                return resultList.Count > 0 ? resultList : null;
            }
        }
        /// <summary>
        /// 根据指定的数据行生成characterinmodule对象。
        /// </summary>
        private CharacterInModule GenerateCharacterInModule(IDataReader dataReader)
        {
            // Each column is checked for DBNull before conversion. A missing value throws
            // NullReferenceException with a message naming the missing item instead of returning a
            // partly filled object.
            if (dataReader == null)
                return null;
            #region ID
            object objID = dataReader["ID"];
            if (objID is DBNull)
                throw new NullReferenceException("来源数据错误：关联项不存在。");
            #endregion
            #region CHARACTERID
            object objCHARACTERID = dataReader["CHARACTERID"];
            if (objCHARACTERID is DBNull)
                throw new NullReferenceException("来源数据错误：未设置公告。");
            #endregion
            #region SHOWMODULEID
            object objSHOWMODULEID = dataReader["SHOWMODULEID"];
            if (objSHOWMODULEID is DBNull)
                throw new NullReferenceException("来源数据错误：未设置关联模块。");
            #endregion
            // Convert.ToInt32 accepts whatever numeric type the provider returns for each column.
            CharacterInModule characterInModule = new CharacterInModule(Convert.ToInt32(objID), Convert.ToInt32(objCHARACTERID), Convert.ToInt32(objSHOWMODULEID));
            return characterInModule;
        }

        /// <summary>
        /// Builds the t2 source for the batch merge as one select from DUAL per item, joined by
        /// UNION, with placeholders suffixed by the item index. For two items it gives ( select
        /// :ID0 as ID,:CHARACTERID0 as CHARACTERID,:SHOWMODULEID0 as SHOWMODULEID from  DUAL UNION
        /// select :ID1 … from DUAL). The list must hold at least one item.
        /// </summary>
        private string GetSourceTableSqlStr(List<CharacterInModule> characterInModuleList)
        {
            int count = characterInModuleList.Count;
            StringBuilder sql = new StringBuilder();
            sql.Append("(");
            // The loop stops one item short, so the final select written below, without a trailing
            // UNION, closes the list.
            for (int i = 0; i < count - 1; i++)
            {
                // UNION, unlike UNION ALL, drops rows that are identical in all three values
                // before the merge sees them.
                sql.Append(" select ").Append(":").Append("ID" + i).Append(" as ").Append("ID")
                    .Append(",").Append(":").Append("CHARACTERID" + i).Append(" as ").Append("CHARACTERID")
                    .Append(",").Append(":").Append("SHOWMODULEID" + i).Append(" as ").Append("SHOWMODULEID")
                    .Append(" from ").Append(" DUAL UNION ");
            }
            sql.Append(" select ").Append(":").Append("ID" + (count - 1)).Append(" as ").Append("ID")
                    .Append(",").Append(":").Append("CHARACTERID" + (count - 1)).Append(" as ").Append("CHARACTERID")
                    .Append(",").Append(":").Append("SHOWMODULEID" + (count - 1)).Append(" as ").Append("SHOWMODULEID")
                    .Append(" from ").Append("DUAL");
            sql.Append(")");
            return sql.ToString();
        }

        /// <summary>
        /// Every statement in this class takes its table name from here, using the fixed table type
        /// and _paramType.
        /// </summary>
        private string GetTableName()
        {
            return NoticeTableProvider.GetTableName(NoticeTableType.qt_CharacterInModule, _paramType);
        }
    }
}
