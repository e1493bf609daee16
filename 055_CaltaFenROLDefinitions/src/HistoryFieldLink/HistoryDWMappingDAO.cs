/*
 * Stores and maintains records that link a unit under one task to a unit under another task. The
 * records live in the table SYS_HistoryDWMapping and are keyed by an integer ID drawn from the
 * sequence SEQ_HISTORYDWMAPPING. Constructing the object ensures the sequence and then the table
 * exist, so every later method can assume both. Each read or write builds its SQL text here and
 * takes column lists, SET clauses and parameters from HistoryDWMappingDAOHelper, so column order
 * and parameter names there must stay in step with these statements. Writes run inside
 * Context.ForStepByStep().DoStep, while the existence check and the query by task call the DAO
 * directly.
 */
using System.Data;
using System.Linq;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using System.Collections.Generic;
using System.Text;
using CaltaFen.Nep.Special;
using System;

namespace CaltaFen.ROL.Definitions.HistoryFieldLink
{
    /// <summary>
    /// 历史单位对应关系DAO实现
    /// </summary>
    public class HistoryDWMappingDAO : IHistoryDWMappingDAO
    {
        private ParamType parmType;
        /// <summary>
        /// Resolved from AppUtils.CurrentContext on every access, so each call works against
        /// whatever context is current at that moment, not one captured at construction.
        /// </summary>
        private IContext Context
        {
            get { return AppUtils.CurrentContext; }
        }
        /// <summary>
        /// A new DatabaseHelper is built on each access; its ParameterToken prefixes every
        /// placeholder in the SQL assembled below.
        /// </summary>
        private DatabaseHelper Helper
        {
            get
            {
                return new DatabaseHelper(Context);
            }
        }

        public HistoryDWMappingDAO(ParamType parmType)
        {
            this.parmType = parmType;
            // The sequence has a minimum of 1, starts at 10000 and steps by 1, so IDs issued by
            // GetSeqValueForNext begin at 10000; it is created with the current DAO user as owner.
            if (!DboManager.ObjectExsist("SEQ_HISTORYDWMAPPING", DataBaseObjectType.Sequence))
            {
                DboManager.CreateSequence(new SequenceDescribe
                {
                    Name = "SEQ_HISTORYDWMAPPING",
                    Minvalue = "1",
                    Owner = Context.Dao.UserId,
                    StartWith = "10000",
                    IncrementBy = "1"
                });
            }
            if (!Context.Dao.ExistsTable(GetTableName()))
                CreateDWMappingTable();
        }

        /// <summary>
        /// 创建单位关联关系表
        /// </summary>
        private void CreateDWMappingTable()
        {
            // The check is repeated here, so calling this when the table already exists does
            // nothing.
            if (Context.Dao.ExistsTable(GetTableName()))
            {
                return;
            }
            // Keyed by database column name. ID is the only non-nullable column; the current task
            // code and unit are 20 and 50 characters wide, the target task code and unit 20 and
            // 20.
            var items = new Dictionary<string, FieldItem>();
            //ID
            var fItem = new FieldItem
            {
                ColumnDbName = "ID",
                ColumnName = "主键ID",
                DbDataType = DataType.Integer,
                ColumnSize = 2,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = false,
                IsKey = true
            };
            items.Add(fItem.ColumnDbName, fItem);

            //当前任务CODE
            fItem = new FieldItem
            {
                ColumnDbName = "HDW_CURTASKCODE",
                ColumnName = "当前任务CODE",
                DbDataType = DataType.String,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            items.Add(fItem.ColumnDbName, fItem);

            //当前任务下的务单位
            fItem = new FieldItem
            {
                ColumnDbName = "HDW_CURDW",
                ColumnName = "当前任下的务单位主代码",
                DbDataType = DataType.String,
                ColumnSize = 50,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            items.Add(fItem.ColumnDbName, fItem);

            //目标任务CODE
            fItem = new FieldItem
            {
                ColumnDbName = "HDW_TARTASKCODE",
                ColumnName = "目标任务",
                DbDataType = DataType.String,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            items.Add(fItem.ColumnDbName, fItem);

            //目标任务下的单位
            fItem = new FieldItem
            {
                ColumnDbName = "HDW_TARDW",
                ColumnName = "目标任务下的单位主代码",
                DbDataType = DataType.String,
                ColumnSize = 20,
                NumericPrecision = 0,
                NumericScale = 0,
                AllowDBNull = true,
                IsKey = false
            };
            items.Add(fItem.ColumnDbName, fItem);

            // The table is created first and the primary key is added afterwards as a separate
            // constraint, built from every entry flagged IsKey.
            DboManager.CreateTable(GetTableName(), items);

            //创建联合主键
            var t = new TableDescribe();
            t.Name = GetTableName();
            var fields = "";
            // Only ID has IsKey set, so fields ends as "ID," and the trim leaves "ID"; flagging a
            // second column would give a composite key such as "ID,HDW_CURDW".
            foreach (var item in items)
            {
                if (!item.Value.IsKey)
                    continue;
                fields += (item.Value.ColumnDbName + ",");
            }
            // If no column were flagged, no primary key constraint would be added.
            if (!string.IsNullOrEmpty(fields))
            {
                DboManager.AddConstraint(GetTableName(), ConstraintType.PrimaryKey, t, fields.TrimEnd(','));
            }
        }

        /// <summary>
        /// 获取单位对应关系的表名
        /// </summary>
        /// <returns>单位对应关系的表名</returns>
        private string GetTableName()
        {
            return "SYS_HistoryDWMapping";
        }

        /// <summary>
        /// Reads the next value of SEQ_HISTORYDWMAPPING with a select from dual whose sequence
        /// expression comes from DatabaseHelper, and converts the scalar to int inside a DoStep
        /// call.
        /// </summary>
        private int GetSeqValueForNext()
        {
            var dao = Context.Dao;
            var worker = Context.ForStepByStep();
            var sqlStr = string.Format("select {0} from {1}", Helper.GetNextSequenceValueSqlBySeqName("SEQ_HISTORYDWMAPPING"), "dual");
            return worker.DoStep<int>(con =>
            {
                return Convert.ToInt32(dao.ExecuteScalar(sqlStr));
            });
        }

        /// <summary>
        /// 查找单位对应的关系是否已经存在
        /// 相同当前任务CODE，当前任务下的务单位，目标任务，目标任务下的单位为相同
        /// </summary>
        /// <param name="dwMapping">单位对应关系</param>
        /// <returns>true:已存在,false:不存在</returns>
        private bool FindDWMappingExists(HistoryDWMappingDefine dwMapping)
        {
            // Stays false when the scalar comes back null; otherwise any count above zero counts
            // as a match.
            var result = false;
            var sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" select count(*) from ");
            sqlBuilder.Append(GetTableName());
            sqlBuilder.Append(" where ");
            // The current task, current unit, target task and target unit are all compared.
            sqlBuilder.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "HDW_CURTASKCODE").Append(" and ");
            sqlBuilder.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "HDW_CURDW").Append(" and ");
            sqlBuilder.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "HDW_TARTASKCODE").Append(" and ");
            // Each clause reads column=token+column; if the token were ':' the last one would be
            // HDW_TARDW=:HDW_TARDW. The parameter names below equal the column names so they bind
            // to these placeholders. Under standard SQL equality, a null field in dwMapping
            // matches no row.
            sqlBuilder.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "HDW_TARDW");

            var dao = Context.Dao;
            var paras = new[]
            {
                dao.CreateParameter("HDW_CURTASKCODE", DbType.String, dwMapping.CurTaskCode),
                dao.CreateParameter("HDW_CURDW", DbType.String, dwMapping.CurDW),
                dao.CreateParameter("HDW_TARTASKCODE", DbType.String, dwMapping.TarTaskCode),
                dao.CreateParameter("HDW_TARDW", DbType.String, dwMapping.TarDW)
            };

            var obj = dao.ExecuteScalar(sqlBuilder.ToString(), paras);
            if (obj != null)
            {
                result = Convert.ToInt32(obj) > 0;
            }
            return result;
        }

        /// <summary>
        /// 根据ID删除单位对应的关系
        /// </summary>
        /// <param name="dwMappingID">单位对应的关系ID</param>
        public void DeleteDWMapping(int dwMappingID)
        {
            // ID is the primary key, so this removes one row or none.
            var sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" delete from ");
            sqlBuilder.Append(GetTableName());
            sqlBuilder.Append(" where ");
            sqlBuilder.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "ID");
            var dao = Context.Dao;
            var paraId = dao.CreateParameter("ID", DbType.Int32, dwMappingID);
            Context.ForStepByStep().DoStep(con => { dao.ExecuteNonQuery(sqlBuilder.ToString(), new[] { paraId }); });
        }

        /// <summary>
        /// 根据IDs删除单位对应的关系
        /// </summary>
        /// <param name="dwMappings">待删除的对应关系的对象的集合</param>
        public
            void DeleteDWMappings(IList<HistoryDWMappingDefine> dwMappings)
        {
            // Projects each object to its ID and hands the list to the integer overload, so only
            // the ID of each object matters here.
            var ids1 = from dw in dwMappings
                       select dw.ID;
            DeleteDWMappings(ids1.ToList());
        }
        /// <summary>
        /// 根据IDs删除单位对应的关系
        /// </summary>
        /// <param name="dwMappingIDs">待删除的对应关系的ID的集合</param>
        public void DeleteDWMappings(IList<int> dwMappingIDs)
        {
            var sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" delete from ");
            sqlBuilder.Append(GetTableName());
            sqlBuilder.Append(" where ");
            sqlBuilder.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "ID");
            var dao = Context.Dao;
            // The same single-ID statement is reused, but the parameter is a BulkValuesParameter
            // carrying all IDs and is executed through ForBulkOps, not as an IN list.
            var paraId = new BulkValuesParameter("ID", DbType.Int32, dwMappingIDs.ToArray());
            Context.ForStepByStep().DoStep(con => { dao.ForBulkOps().ExecuteNonQuery(sqlBuilder.ToString(), new[] { paraId }); });
        }

        /// <summary>
        /// 根据任务CODE获取单位对应关系的信息
        /// </summary>
        /// <param name="curTskCode">当前任务CODE</param>
        /// <param name="tarTskCode">目标任务CODE</param>
        /// <returns>单位的对应关系的集合</returns>
        public IList<HistoryDWMappingDefine> GetDWMappingsByTask(string curTskCode, string tarTskCode)
        {
            var sqlBuilder = new StringBuilder();
            sqlBuilder.Append("select  ");
            // The unprefixed column list from GetSqlStrOfInsert(false) doubles as the select list,
            // giving ID, HDW_CURTASKCODE, HDW_CURDW, HDW_TARTASKCODE, HDW_TARDW in that order;
            // DataReader2HistoryDWMapping reads those positions 0 to 4.
            sqlBuilder.Append(HistoryDWMappingDAOHelper.GetSqlStrOfInsert(false));
            sqlBuilder.Append(" from ");
            sqlBuilder.Append(GetTableName());
            sqlBuilder.Append(" where ");
            sqlBuilder.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "HDW_CURTASKCODE");
            sqlBuilder.Append(" and ");
            sqlBuilder.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "HDW_TARTASKCODE");

            var dao = Context.Dao;
            var paras = new[]
            {
                dao.CreateParameter("HDW_CURTASKCODE", DbType.String, curTskCode),
                dao.CreateParameter("HDW_TARTASKCODE", DbType.String, tarTskCode)
            };
            // Only rows matching both task codes are returned; with no match the list is empty,
            // not null. The using block disposes the reader once the list is returned.
            using (var reader = dao.ExecuteReader(sqlBuilder.ToString(), paras))
            {
                var lstDWs = new List<HistoryDWMappingDefine>();
                while (reader.Read())
                {
                    var dwMapping = new HistoryDWMappingDefine();
                    HistoryDWMappingDAOHelper.DataReader2HistoryDWMapping(reader, ref dwMapping);
                    lstDWs.Add(dwMapping);
                }
                return lstDWs;
            }
        }

        /// <summary>
        /// 插入单位对应关系
        /// </summary>
        /// <param name="dwMapping">单位对应关系</param>
        public void InsertDWMapping(HistoryDWMappingDefine dwMapping)
        {
            // When a match on the four key fields exists, the call becomes an update keyed on
            // dwMapping.ID, not on the row that was found; if the caller's ID is below 1, that
            // update can hit no row at all.
            if (FindDWMappingExists(dwMapping))
            {
                UpdateDWMapping(dwMapping);
                return;
            }
            // Reached only when no matching row exists. An ID of 0 or below is replaced by the
            // next sequence value and written back into the caller's object, while an ID of 1 or
            // more is inserted as given.
            if (dwMapping.ID < 1)
            {
                dwMapping.ID = GetSeqValueForNext();
            }
            var sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" insert into ");
            sqlBuilder.Append(GetTableName());
            sqlBuilder.Append("(");
            // Column names and placeholders come from the same helper method, once without and
            // once with the parameter token, so they keep the order of the five parameters from
            // GetHistoryDWMappingParas.
            sqlBuilder.Append(HistoryDWMappingDAOHelper.GetSqlStrOfInsert(false));
            sqlBuilder.Append(") values (");
            sqlBuilder.Append(HistoryDWMappingDAOHelper.GetSqlStrOfInsert(true));
            sqlBuilder.Append(")");

            var dao = Context.Dao;
            Context.ForStepByStep().DoStep(
                con => { dao.ExecuteNonQuery(sqlBuilder.ToString(), HistoryDWMappingDAOHelper.GetHistoryDWMappingParas(dao, dwMapping)); });
        }

        /// <summary>
        /// 插入单位对应关系
        /// </summary>
        /// <param name="dwMappings">单位对应关系集合</param>
        public void InsertDWMappings(IList<HistoryDWMappingDefine> dwMappings)
        {
            // Items are not batched: a list of n items runs n existence checks and n separate
            // insert or update statements, each possibly drawing its own sequence value.
            foreach (var dwMapping in dwMappings)
            {
                InsertDWMapping(dwMapping);
            }
        }

        /// <summary>
        /// 更新对应关系
        /// </summary>
        /// <param name="dwMapping">单位对应关系</param>
        public void UpdateDWMapping(HistoryDWMappingDefine dwMapping)
        {
            var sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" update ");
            sqlBuilder.Append(GetTableName());
            sqlBuilder.Append(" set ");
            // The SET clause covers the four code columns but not ID; the ID parameter from
            // GetHistoryDWMappingParas serves only the WHERE clause below.
            sqlBuilder.Append(HistoryDWMappingDAOHelper.GetSqlStrOfUpdate());
            sqlBuilder.Append(" where ");
            sqlBuilder.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "ID");

            var dao = Context.Dao;
            Context.ForStepByStep().DoStep(
                con => { dao.ExecuteNonQuery(sqlBuilder.ToString(), HistoryDWMappingDAOHelper.GetHistoryDWMappingParas(dao, dwMapping)); });
        }

        /// <summary>
        /// 更新对应关系
        /// </summary>
        /// <param name="dwMappings">单位对应关系</param>
        public void UpdateDWMappings(IList<HistoryDWMappingDefine> dwMappings)
        {
            // Builds the same statement as UpdateDWMapping but runs it once through ForBulkOps
            // with five parallel value arrays, so position i of the arrays updates the record
            // whose ID is dwMappings[i].ID.
            var sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" update ");
            sqlBuilder.Append(GetTableName());
            sqlBuilder.Append(" set ");
            sqlBuilder.Append(HistoryDWMappingDAOHelper.GetSqlStrOfUpdate());
            sqlBuilder.Append(" where ");
            sqlBuilder.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "ID");

            var dao = Context.Dao;
            Context.ForStepByStep().DoStep(
                con => { dao.ForBulkOps().ExecuteNonQuery(sqlBuilder.ToString(), HistoryDWMappingDAOHelper.GetHistoryDWMappingParas(dao, dwMappings.ToList())); });
        }
    }
}
