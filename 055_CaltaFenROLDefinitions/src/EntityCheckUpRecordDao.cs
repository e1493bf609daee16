/*
 * Stores unit check-up results and compares reporting units between a current-year table and a
 * last-year table. EntityCheckUp first reads saved decrease reasons through QueryAllRecordByTask.
 * It then loads both years' units with GetEntityQuery and InitEntityRows, optionally narrows them
 * with FilterByCondition, and sorts them into buckets keyed by EntityCheckUpType;
 * InitEntityCheckUpRecordObj creates all the buckets before any are filled. ParseRowDataToRecord
 * turns rows into records and GetErrorDesc attaches their messages. The Save overloads write
 * reasons to the table resolved for the ParamType given at construction, using an Oracle MERGE or
 * a MySQL REPLACE chosen by GetSaveSql, and every saved row carries the period "none".
 */
using System;
using System.Collections.Generic;
using System.Data;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataAccess;
using System.Linq;
using CaltaFen.Framework;
using System.Text;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Reads and writes check-up reasons and runs the unit check; instances share no state beyond
    /// the ParamType passed to the constructor.
    /// </summary>
    public  class EntityCheckUpRecordDao:IEntityCheckUpRecordDao
    {

        /// <summary>
        /// Selects which parameter table GetTableName resolves for every read and write, and stays
        /// fixed for the life of the instance.
        /// </summary>
        private readonly ParamType _paramType;
        public EntityCheckUpRecordDao(ParamType paramType)
        {
            _paramType = paramType;
        }


        /// <summary>
        /// 数据库操作助手
        /// </summary>
        private DatabaseHelper Helper
        {
            // A new DatabaseHelper over the current application context is built on every access.
            // The code here uses it only for ParameterToken, the prefix that turns a column name
            // into a parameter placeholder in generated SQL.
            get { return new DatabaseHelper(AppUtils.CurrentContext); }
        }
        /// <summary>
        /// 获取指标表的名称
        /// </summary>
        /// <returns></returns>
        private string GetTableName()
        {
            // Both the save statements and QueryAllRecordByTask use this table, so instances built
            // with different ParamType values read and write different tables.
            return ParamTableProvider.GetTableName(ParamTableType.EntityCheckUp, _paramType);
        }

        #region 数据库操作
        /// <summary>
        /// 通过单条记录的KEY值获得SQL命令需要的参数
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        private IDaParameter[] GetParams(IDao dao, EntityCheckUpRecord record)
        {
            // Builds the five parameters that single-record save SQL binds. They are named after
            // the columns, so they match both the MERGE source in GetTempStr and the placeholders
            // in MysqlSaveSql.
            IDaParameter[] parameters = new IDaParameter[5];
            IDaParameter paraConTaskid = dao.CreateParameter();
            paraConTaskid.DbType = DbType.Int32;
            paraConTaskid.ParameterName = "ECU_TASKID";
            paraConTaskid.Value = record.Key.TaskId;
            parameters[0] = paraConTaskid;

            IDaParameter paraPeriod = dao.CreateParameter();
            paraPeriod.DbType = DbType.String;
            paraPeriod.ParameterName = "ECU_PERIOD";
            // The period is always written as the literal "none", whatever record.Key.Period
            // holds. QueryAllRecordByTask maps a null or empty period to "none", so it reads these
            // rows back.
            paraPeriod.Value = "none";
            parameters[1] = paraPeriod;

            IDaParameter paraDwzdm = dao.CreateParameter();
            paraDwzdm.DbType = DbType.String;
            paraDwzdm.ParameterName = "ECU_DWZDM";
            paraDwzdm.Value = record.Key.DWZDM;
            parameters[2] = paraDwzdm;

            IDaParameter paraDwmc = dao.CreateParameter();
            paraDwmc.DbType = DbType.String;
            paraDwmc.ParameterName = "ECU_DWMC";
            paraDwmc.Value = record.CheckUpData.DWMC;
            parameters[3] = paraDwmc;

            IDaParameter paraJsys = dao.CreateParameter();
            paraJsys.DbType = DbType.String;
            paraJsys.ParameterName = "ECU_JSYS";
            // ECU_JSYS takes the record's ZJYS. ParseRowDataToRecord fills ZJYS from a saved
            // reason's JSYS, so the two fields make a round trip.
            paraJsys.Value = record.CheckUpData.ZJYS;
            parameters[4] = paraJsys;

            return parameters;
        }

        /// <summary>
        /// 通过单条记录的KEY值获得SQL命令需要的参数
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        private IDaParameter[] GetParams(IDao dao, EntityCheckUpDecrease record)
        {
            // Same five parameters as the EntityCheckUpRecord overload, but read straight from the
            // flat decrease object instead of through Key and CheckUpData.
            IDaParameter[] parameters = new IDaParameter[5];
            IDaParameter paraConTaskid = dao.CreateParameter();
            paraConTaskid.DbType = DbType.Int32;
            paraConTaskid.ParameterName = "ECU_TASKID";
            paraConTaskid.Value = record.TaskId;
            parameters[0] = paraConTaskid;

            IDaParameter paraPeriod = dao.CreateParameter();
            paraPeriod.DbType = DbType.String;
            paraPeriod.ParameterName = "ECU_PERIOD";
            // The period is "none" again, so both overloads write rows under the same period and
            // overwrite each other's rows for the same task and unit code.
            paraPeriod.Value = "none";
            parameters[1] = paraPeriod;

            IDaParameter paraDwzdm = dao.CreateParameter();
            paraDwzdm.DbType = DbType.String;
            paraDwzdm.ParameterName = "ECU_DWZDM";
            paraDwzdm.Value = record.DWZDM;
            parameters[2] = paraDwzdm;

            IDaParameter paraDwmc = dao.CreateParameter();
            paraDwmc.DbType = DbType.String;
            paraDwmc.ParameterName = "ECU_DWMC";
            paraDwmc.Value = record.DWMC;
            parameters[3] = paraDwmc;

            IDaParameter paraJsys = dao.CreateParameter();
            paraJsys.DbType = DbType.String;
            paraJsys.ParameterName = "ECU_JSYS";
            paraJsys.Value = record.JSYS;
            parameters[4] = paraJsys;

            return parameters;
        }


        private string GetTempStr()
        {
            // Builds the USING source of the Oracle MERGE, a SELECT that projects each bound
            // parameter as a column of the same name, so s1.ECU_TASKID and the other columns are
            // the incoming values. The FROM and WHERE read Sys_EntityCheckUp under a fixed filter,
            // and the MERGE gets one source row for each row that filter matches.
            StringBuilder sbTemp = new StringBuilder();
            sbTemp.Append(" select ");
            sbTemp.Append(Helper.ParameterToken).Append("ECU_TASKID").Append(" as ").Append("ECU_TASKID").Append(",");
            sbTemp.Append(Helper.ParameterToken).Append("ECU_PERIOD").Append(" as ").Append("ECU_PERIOD").Append(",");
            sbTemp.Append(Helper.ParameterToken).Append("ECU_DWZDM").Append(" as ").Append("ECU_DWZDM").Append(",");
            sbTemp.Append(Helper.ParameterToken).Append("ECU_DWMC").Append(" as ").Append("ECU_DWMC").Append(",");
            sbTemp.Append(Helper.ParameterToken).Append("ECU_JSYS").Append(" as ").Append("ECU_JSYS");
            sbTemp.Append(" from ");
            sbTemp.Append(" Sys_EntityCheckUp where ecu_taskid=0 and ecu_dwzdm='0000000000' ");
            return sbTemp.ToString();
        }

        /// <summary>
        /// 根据某种类型校验出的源单位关系保存在数据库中
        /// 如果数据重复，则先删除源数据
        ///  存在TaskId,Period,DWZDM的记录则修改，其他的记录增加
        /// </summary>
        /// <param name="records"></param>
        public bool Save(EntityCheckUpRecord[] records)
        {
            // Pivots the records into one value array per column, the shape the bulk call takes:
            // element i of each array belongs to record i. For example, three records give five
            // arrays of length three. An empty input gives five empty arrays.
            int len = records.Length;
            IDictionary<string, object[]> objList = new Dictionary<string, object[]>();
            objList.Add("ECU_TASKID", new Object[len]);
            objList.Add("ECU_PERIOD", new Object[len]);
            objList.Add("ECU_DWZDM", new Object[len]);
            objList.Add("ECU_DWMC", new Object[len]);
            objList.Add("ECU_JSYS", new Object[len]);
            int i = 0;
            foreach (var record in records)
            {
                objList["ECU_TASKID"][i] = record.Key.TaskId;
                // The period is fixed to "none", as in GetParams, so bulk saves and single saves
                // target the same rows.
                objList["ECU_PERIOD"][i] = "none";
                objList["ECU_DWMC"][i] = record.CheckUpData.DWMC;
                objList["ECU_DWZDM"][i] = record.Key.DWZDM;
                objList["ECU_JSYS"][i] = record.CheckUpData.ZJYS;
                i++;
            }

            
            // The DAO comes from ParamTableProvider, while GetSaveSql decides the SQL dialect from
            // the current context's DAO.
            var dao = ParamTableProvider.GetDAO();

            // Turns each column array into a named bulk parameter. Only ECU_TASKID is bound as
            // Int32 and every other column as a string, chosen by key name, so a new numeric
            // column needs its own case in the switch.
            BulkValuesParameter[] parameters = new BulkValuesParameter[5];
            i = 0;
            foreach (string key in objList.Keys)
            {
                DbType dbType = DbType.String;
                switch (key)
                {
                    case "ECU_TASKID":
                        dbType = DbType.Int32;
                        break;
                    default:
                        dbType = DbType.String;
                        break;
                }
                parameters[i] = new BulkValuesParameter(key, dbType, (Array)objList[key]);
                i++;
            }
            // Reuses the statement text from GetSaveSql with the arrays bound as the parameter
            // values, so the single-record and bulk paths share one SQL shape.
            StringBuilder sb = GetSaveSql();
            dao.ForBulkOps().ExecuteNonQuery(sb.ToString(), 0, parameters.ToArray());
            
            // The method has no path that returns false; the result only tells the caller that the
            // call finished.
            return true;
        }

        /// <summary>
        /// 数据库的类型不同其保存的SQL语句也不一样
        /// Mysql和Orcl
        /// </summary>
        /// <returns></returns>
        private StringBuilder GetSaveSql()
        {
            StringBuilder sbSql = new StringBuilder();

            // MySQL gets the REPLACE statement and every other database type gets the MERGE, so a
            // third database falls into the Oracle branch.
            var dbType = AppUtils.CurrentContext.Dao.DatabaseType;
            if (dbType == DatabaseType.MySql)
            {
                //mysql
                sbSql = MysqlSaveSql();
            }
            else
            {
                //orcl
                sbSql = OrclSaveSql();
            }
            return sbSql;
        }

        private StringBuilder OrclSaveSql()
        {
            // The MERGE matches on task, period and unit code. A match updates only ECU_JSYS, so a
            // stored unit name is never changed by a later save; no match inserts all five columns
            // from the source row.
            StringBuilder sbSql = new StringBuilder();
            string tbName = GetTableName();

            sbSql.Append("merge into ");
            sbSql.Append(tbName);
            sbSql.Append(" t1 using(  ");
            sbSql.Append(GetTempStr());
            sbSql.Append(") s1 on ");
            sbSql.Append("(");
            sbSql.Append("t1.ECU_TASKID").Append("=").Append("s1.ECU_TASKID");
            sbSql.Append(" and ");
            sbSql.Append("t1.ECU_PERIOD").Append("=").Append("s1.ECU_PERIOD");
            sbSql.Append(" and ");
            sbSql.Append("t1.ECU_DWZDM").Append("=").Append("s1.ECU_DWZDM");
            sbSql.Append(")");

            sbSql.Append(" when matched then ");
            sbSql.Append(" update ").Append(" set ");
            sbSql.Append("t1.ECU_JSYS").Append("=").Append("s1.ECU_JSYS");
            sbSql.Append(" when not matched then Insert ");
            sbSql.Append("(");
            sbSql.Append("t1.").Append("ECU_TASKID").Append(",");
            sbSql.Append("t1.").Append("ECU_PERIOD").Append(",");
            sbSql.Append("t1.").Append("ECU_DWZDM").Append(",");
            sbSql.Append("t1.").Append("ECU_JSYS").Append(",");
            sbSql.Append("t1.").Append("ECU_DWMC");
            sbSql.Append(")");
            sbSql.Append(" values ");
            sbSql.Append("(");
            sbSql.Append("s1.").Append("ECU_TASKID").Append(",");
            sbSql.Append("s1.").Append("ECU_PERIOD").Append(",");
            sbSql.Append("s1.").Append("ECU_DWZDM").Append(",");
            sbSql.Append("s1.").Append("ECU_JSYS").Append(",");
            sbSql.Append("s1.").Append("ECU_DWMC");
            sbSql.Append(")");

            return sbSql;
        }

        private StringBuilder MysqlSaveSql()
        {
            StringBuilder sbSql = new StringBuilder();
            // REPLACE INTO without a column list fills the table's columns in their declared
            // order, so the values must stay in the order task, period, unit code, reason, unit
            // name. {0} is the parameter token and {1} the table name; with a token of @ the text
            // reads "replace into T values(@ECU_TASKID,@ECU_PERIOD,...)". REPLACE removes any row
            // that clashes on a primary or unique key before it inserts.
            sbSql.AppendFormat("replace into {1} values({0}{2},{0}{3},{0}{4},{0}{5},{0}{6})", Helper.ParameterToken, GetTableName(), "ECU_TASKID", "ECU_PERIOD", "ECU_DWZDM", "ECU_JSYS", "ECU_DWMC");
            return sbSql;
        }


        /// <summary>
        /// 根据某种类型校验出的源单位关系保存在数据库中
        /// 如果数据重复，则先删除源数据
        ///  存在TaskId,Period,DWZDM的记录则修改，其他的记录增加
        /// </summary>
        /// <param name="records"></param>
        public bool Save(EntityCheckUpDecrease[] records)
        {
            // Same pivot as the other array overload, but the unit name, code and reason are taken
            // straight from each decrease object.
            int len = records.Length;
            IDictionary<string, object[]> objList = new Dictionary<string, object[]>();
            objList.Add("ECU_TASKID", new Object[len]);
            objList.Add("ECU_PERIOD", new Object[len]);
            objList.Add("ECU_DWZDM", new Object[len]);
            objList.Add("ECU_DWMC", new Object[len]);
            objList.Add("ECU_JSYS", new Object[len]);
            int i = 0;
            foreach (var record in records)
            {
                objList["ECU_TASKID"][i] = record.TaskId;
                objList["ECU_PERIOD"][i] = "none";
                objList["ECU_DWMC"][i] = record.DWMC;
                objList["ECU_DWZDM"][i] = record.DWZDM;
                objList["ECU_JSYS"][i] = record.JSYS;
                i++;
            }


            var dao = ParamTableProvider.GetDAO();

            BulkValuesParameter[] parameters = new BulkValuesParameter[5];
            i = 0;
            foreach (string key in objList.Keys)
            {
                DbType dbType = DbType.String;
                switch (key)
                {
                    case "ECU_TASKID":
                        dbType = DbType.Int32;
                        break;
                    default:
                        dbType = DbType.String;
                        break;
                }
                parameters[i] = new BulkValuesParameter(key, dbType, (Array)objList[key]);
                i++;
            }
            StringBuilder sb = GetSaveSql();
            dao.ForBulkOps().ExecuteNonQuery(sb.ToString(), 0, parameters.ToArray());

            return true;
        }

        /// <summary>
        /// 保存减少的数据到数据库中的方法
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        public bool Save(EntityCheckUpDecrease record)
        {
            // Binds GetParams' five named parameters to whichever statement GetSaveSql picks and
            // runs it once.
            var dao = ParamTableProvider.GetDAO();
            StringBuilder sbSql = GetSaveSql();
            dao.ExecuteNonQuery(sbSql.ToString(), GetParams(dao, record));
            return true;
        }

        /// <summary>
        /// 根据某种类型校验出的源单位关系保存在数据库中
        /// 如果数据重复，则先删除源数据
        ///  存在TaskId,Period,DWZDM的记录则修改，其他的记录增加
        /// </summary>
        /// <param name="record"></param>
        public bool Save(EntityCheckUpRecord record)
        {
            // Same path as the decrease overload; the reason comes from CheckUpData.ZJYS and the
            // unit code from Key.DWZDM.
            var dao = ParamTableProvider.GetDAO(); 
            StringBuilder sbSql = GetSaveSql();
            dao.ExecuteNonQuery(sbSql.ToString(), GetParams(dao, record));
            return true;
        }

        #endregion
        /// <summary>
        /// 查询source单位的信息
        /// 返回结果：单位代码唯一不会重复的【减少的数据】
        /// </summary>
        /// <param name="taskid"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public IDictionary<string, EntityCheckUpDecrease> QueryAllRecordByTask(int taskid, string period)
        {
            // The SQL is built by concatenation. taskid is an int, so it goes in as digits. The
            // period has every single quote doubled before it is wrapped in quotes: for example
            // a'b becomes 'a''b'. A null or empty period becomes 'none', the period every Save
            // writes.
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" select ");
            sbSql.Append("*");
            sbSql.Append(" from ");
            sbSql.Append(GetTableName());
            sbSql.Append(" where ");
            sbSql.Append("ECU_TASKID").Append("=");
            sbSql.Append(taskid);
            sbSql.Append(" and ").Append("ECU_PERIOD").Append("=");
            sbSql.Append("'").Append(string.IsNullOrEmpty(period) ? "none" : period.Replace("'", "''")).Append("'");
            // CheckUpData runs the query and returns the rows keyed by unit code, stamped with
            // these taskid and period values.
            var lib = CheckUpData(sbSql.ToString(),taskid,period);
            return lib;
        }

        /// <summary>
        /// 转换行数据为校验结果数据
        /// </summary>
        /// <param name="taskid"></param>
        /// <param name="period"></param>
        /// <param name="type"></param>
        /// <param name="condition"></param>
        /// <param name="row"></param>
        /// <param name="jsRecordInDb"></param>
        /// <param name="lasyYECount"></param>
        /// <param name="currentYECount"></param>
        /// <returns></returns>
        private EntityCheckUpRecord ParseRowDataToRecord(int taskid, string period, EntityCheckUpType type,
            EntityCheckUpCondition condition, IDataRow row, IDictionary<string, EntityCheckUpDecrease> jsRecordInDb,int lasyYECount,int currentYECount)
        {
            // Builds one record from one row for the given check type, with both counts copied in
            // as they stand at the call.
            EntityCheckUpRecord record = new EntityCheckUpRecord();

            record.LastEntityCount = lasyYECount;
            record.CurrentEntityCount = currentYECount;



            EntityCheckUpKey key = new EntityCheckUpKey();
            key.TaskId = taskid;
            key.Period = period;
            key.DWZDM = row.EntityKeyData;
            key.CheckType = type;
            record.Key = key;
            
            EntityCheckUpData data = new EntityCheckUpData();

            // For decreases, the reason comes only from a saved reason with the same unit code.
            // Without one, ZJYS stays unset, and the unit code and last-year code columns are not
            // read at all. Other types read the reason, unit code and last-year code from the
            // columns named in PublicOption.
            if (type == EntityCheckUpType.Decrease)
            {
                if (jsRecordInDb != null && jsRecordInDb.ContainsKey(key.DWZDM))
                {
                    EntityCheckUpDecrease rd = null;
                    jsRecordInDb.TryGetValue(key.DWZDM,out rd);
                    if (rd != null)
                    {
                        data.ZJYS = rd.JSYS;
                    }

                }
            }
            else
            {
                data.ZJYS = row.GetValue(condition.PublicOption.XBYS).AsString;
                data.DWDM = row.GetValue(condition.PublicOption.DWDM).AsString;
                data.SNDM = row.GetValue(condition.PublicOption.SNDM).AsString;
            }
            
            // Decreases take their name from the row caption, because the row comes from the
            // last-year table; every other type reads the configured name column.
            data.DWMC = type == EntityCheckUpType.Decrease ? row.RowCaption : row.GetValue(condition.PublicOption.DWMC).AsString;
            // For decreases nothing has been written to SNDM here, so GetErrorDesc gets no
            // last-year code. Types GetErrorDesc does not list, such as ExistedYDM, get null, and
            // their description is left unset.
            string desc = GetErrorDesc(type, data.SNDM);
            if (!string.IsNullOrEmpty(desc))
            {
                data.ErrorDescription = desc;
            }           


            record.CheckUpData = data;

            return record;
        }


        /// <summary>
        /// 解析数据为记录个体
        /// </summary>
        /// <param name="lastYEntitys"></param>
        /// <param name="condition"></param>
        /// <param name="jsRecordInDb"></param>
        /// <param name="lasyYECount"></param>
        /// <param name="currentYECount"></param>
        /// <param name="nameRecord"></param>
        /// <returns></returns>
        private IDictionary<string, EntityCheckUpRecord> ParseRowDataToRecord(IDictionary<string, IDataRow> lastYEntitys,
            EntityCheckUpCondition condition, IDictionary<string, EntityCheckUpDecrease> jsRecordInDb,
            int lasyYECount,int currentYECount,out IDictionary<string,EntityCheckUpRecord> nameRecord)
        {
            // With both dictionaries null, this returns a single record under key "-1" that holds
            // only the two counts; EntityCheckUp stores it as bucket -1. Otherwise it builds the
            // history-mode decrease bucket from saved reasons.
            nameRecord = new Dictionary<string, EntityCheckUpRecord>();
            IDictionary<string, EntityCheckUpRecord> resulset = new Dictionary<string, EntityCheckUpRecord>();

            if (lastYEntitys == null && jsRecordInDb == null)
            {
                EntityCheckUpRecord record = new EntityCheckUpRecord();

                record.LastEntityCount = lasyYECount;
                record.CurrentEntityCount = currentYECount;
                resulset.Add("-1",record);
                return resulset;
            }

            // Only saved reasons whose unit code is among last year's units produce records. Each
            // one goes into the result keyed by unit code, and into nameRecord keyed by unit name,
            // where the first one with a given name wins.
            foreach (var key in jsRecordInDb.Keys)
            {
                if (lastYEntitys.ContainsKey(key))
                {
                    EntityCheckUpRecord record = new EntityCheckUpRecord();
                    EntityCheckUpDecrease r = jsRecordInDb[key];
                    record.LastEntityCount = lasyYECount;
                    record.CurrentEntityCount = currentYECount;
                    
                    EntityCheckUpKey ekey = new EntityCheckUpKey();
                    // The key takes its task and period from the condition, not from the saved
                    // reason, and its type is always Decrease.
                    ekey.TaskId = condition.TaskId;
                    ekey.Period = condition.Period;
                    ekey.DWZDM = key;
                    ekey.CheckType = EntityCheckUpType.Decrease;
                    record.Key = ekey;

                    EntityCheckUpData data = new EntityCheckUpData();
                    data.ZJYS = r.JSYS;
                    data.DWMC = r.DWMC;
                    // The description is fixed to the same decrease message GetErrorDesc returns
                    // for Decrease.
                    string desc = "减少?";
                    if (!string.IsNullOrEmpty(desc))
                    {
                        data.ErrorDescription = desc;
                    }
                    record.CheckUpData = data;
                    resulset.Add(key, record);

                    if (!nameRecord.ContainsKey(data.DWMC))
                    {
                        nameRecord.Add(data.DWMC, record);
                    }
                }
            }

            return resulset;
        }


        /// <summary>
        /// 获得错误描述
        /// </summary>
        /// <param name="type"></param>
        /// <param name="sndm"></param>
        /// <returns></returns>
        private string GetErrorDesc(EntityCheckUpType type, string sndm)
        {
            // Every listed case overwrites desc, so the starting value taken from sndm never
            // reaches the caller. Only NotFoundYDM uses sndm: sndm 12 gives a message with 【12】
            // inside. Unlisted types, such as ExistedYDM, SameDW and Exit, return null.
            string desc = string.IsNullOrEmpty(sndm) ? "" : sndm;
            switch (type)
            {
                case EntityCheckUpType.Add:
                    desc = "新增?";
                    break;
                case EntityCheckUpType.Decrease:
                    desc = "减少?";
                    break;

                case EntityCheckUpType.NotFoundYDM:
                    desc = string.Format("上年代码【{0}】不存在",sndm);
                    break;

                case EntityCheckUpType.NotExistedYDM:
                    desc = "连续上报单位上年代码不能为空";
                    break;
                case EntityCheckUpType.NotExistedYDM2:
                    desc = "新增单位上年代码应该为空";

                    break;
                default:
                    desc = null;
                    break;
            }

            return desc;
        }

        /// <summary>
        /// 初始化实体数据
        /// </summary>
        /// <param name="currentTable"></param>
        /// <param name="scop"></param>
        /// <param name="entityRow"></param>
        /// <returns></returns>
        private IList<IDataRow> InitEntityRows(IEntityTable currentTable, string scop,out IDataRow entityRow)
        {
            // With an empty scope, this returns every row and entityRow stays null. Otherwise it
            // looks up the scope row, builds the tree, and returns all child rows with the scope
            // row appended last when it is found. A scope that matches nothing and has no children
            // gives an empty list, never null.
            IList<IDataRow> allEntity = null;
            entityRow = null;


            if (string.IsNullOrEmpty(scop))
            {
                allEntity = currentTable.GetAllRows();
            }
            else
            {
                entityRow = currentTable.FindByEntityKey(scop);

                // The full tree is built only on the scoped path, before child rows are asked for.
                currentTable.BuildFullTree();


                allEntity = currentTable.GetAllChildRows(scop) ?? new List<IDataRow>();


                if (entityRow != null)
                {
                    allEntity.Add(entityRow);
                }
            }
            return allEntity;
        }


        /// <summary>
        /// 通过别的条件："user_code == 'S00001'" ,进行过滤值
        /// </summary>
        /// <param name="allEntity"></param>
        /// <param name="context"></param>
        /// <param name="entityView"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        private IList<IDataRow> FilterByCondition(IList<IDataRow> allEntity,IContext context,EntityViewDefine entityView,EntityCheckUpCondition condition)
        {
            // Loads the current-year table through GetEntityTable with the configured filter
            // applied. It keeps only the input rows whose key is present in that table, dropping
            // null entries, and keeps the input row objects rather than the filtered table's rows.
            IEntityTable currentTable = GetEntityTable(context, entityView, condition.CurrentYTask.ToPeriod,
                                                       condition.TaskId, condition);

            IList<IDataRow> resulst = new List<IDataRow>(allEntity.Count);
            foreach (var item in allEntity)
            {
                if (item != null)
                {
                    IDataRow row = currentTable.FindByEntityKey(item.EntityKey);
                    if (row != null)
                    {
                        resulst.Add(item);
                    }
                }
            }

            return resulst;
        }


        /// <summary>
        /// 通过别的条件："user_code == 'S00001'" ,进行过滤值
        /// </summary>
        /// <param name="context"></param>
        /// <param name="allEntity"></param>
        /// <param name="entityQuery"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        private IList<IDataRow> FilterByCondition(IContext context,IList<IDataRow> allEntity,IEntityQuery entityQuery,string condition)
        {
            // The filter is set on the caller's query object and stays there after the call; the
            // query is then run again. Rows are kept by EntityKey presence in that result, in
            // their input order, and null entries are dropped.
            entityQuery.RowFilter = condition;
            IEntityTable lastTable = entityQuery.ExecuteQuery(context);

            IList<IDataRow> resulst = new List<IDataRow>(allEntity.Count);
            foreach (var item in allEntity)
            {
                if (item != null)
                {
                    IDataRow row = lastTable.FindByEntityKey(item.EntityKey);
                    if (row != null)
                    {
                        resulst.Add(item);
                    }
                }
            }

            return resulst;
        }


        /// <summary>
        /// 单位校验方法
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="scop"></param>
        /// <param name="IsQueryHistory"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public IDictionary<int, IDictionary<string, EntityCheckUpRecord>> EntityCheckUp(
            EntityCheckUpCondition condition, string scop, bool IsQueryHistory, IContext context)
        {
            
            // Saved reasons for this task and period. They fill reasons into decrease records and,
            // in history mode, become the whole decrease bucket.
            var jslib = QueryAllRecordByTask(condition.TaskId,condition.Period);
            
            EntityViewDefine currentView = condition.CurrentEntityView;
            EntityViewDefine lastView = condition.LastYEntityView;
            // Every bucket exists from the start, so the records[type] lookups below can index
            // directly.
            IDictionary<int, IDictionary<string, EntityCheckUpRecord>> records =
                InitEntityCheckUpRecordObj();

            IEntityQuery currentEntityQuery = GetEntityQuery(context, currentView,
                                                             condition.CurrentYTask.ToPeriod,
                                                             condition.TaskId, condition);

            // A missing PublicOption gives an empty filter, and the filter step is then skipped
            // for both years.
            string filterCondition = condition.PublicOption != null ? condition.PublicOption.FilterCondition : "";

            using (var currentTable = currentEntityQuery.ExecuteQuery(context))
            {
                IList<IDataRow> allCurrentEntitys = null;
                IDataRow currentEntityRow = null;
                // When scop is given and found, InitEntityRows sets currentEntityRow to the scope
                // unit, whose last-year code is read next.
                allCurrentEntitys = InitEntityRows(currentTable, scop, out currentEntityRow);

                //通过别的条件："user_code == 'S00001'" ,进行过滤值
                if (!string.IsNullOrEmpty(filterCondition))
                {
                    allCurrentEntitys = FilterByCondition(context, allCurrentEntitys, currentEntityQuery, filterCondition);
                }


                #region 判断上报有无单位
                // The scope unit's last-year code names its counterpart in the last-year table,
                // which scopes the last-year side to that unit and its children.
                string parDwCode = currentEntityRow == null ? null : currentEntityRow.GetValue(condition.PublicOption.SNDM).AsString;

                // The last-year query uses the check task and the last-year period. When CheckTask
                // differs from condition.TaskId, GetEntityQuery loads every field of the view's
                // table instead of the six configured columns.
                IEntityQuery lastEntityQuery = GetEntityQuery(context, lastView,
                                                              condition.LastYTask.ToPeriod,
                                                              condition.CheckTask, condition);


                using (var lastTable = lastEntityQuery.ExecuteQuery(context))
                {
                    IList<IDataRow> allLastEntitys = null;
                    // There are three cases. No scope gives all last-year units. A scope whose
                    // unit has a last-year code gives that unit's subtree. A scope whose unit has
                    // no last-year code, or was not found, gives an empty list, and then every
                    // current unit meets the Add rule below.
                    if (!string.IsNullOrEmpty(parDwCode) || string.IsNullOrEmpty(scop))
                    {
                        // This reuses currentEntityRow as the out variable, so it now holds the
                        // last-year scope row; nothing below reads it again.
                        allLastEntitys = InitEntityRows(lastTable, parDwCode, out currentEntityRow);

                        //通过别的条件："user_code == 'S00001'" ,进行过滤值
                        if (!string.IsNullOrEmpty(filterCondition))
                        {
                            allLastEntitys = FilterByCondition(context, allLastEntitys, lastEntityQuery, filterCondition);
                        }
                    }
                    else//**** 直接将上年度的层级设置为空集合 ****
                    {
                        allLastEntitys = new List<IDataRow>();
                    }

                    #endregion
                    #region 变量定义
                    //上年度数据中的本年DWZDM对应的数据形成的字典
                    IDictionary<string, IDataRow> lastToCurrentEntitys = new Dictionary<string, IDataRow>();

                    //上年度数据中的DWZDM对应的数据形成的字典
                    IDictionary<string, IDataRow> lastYEntitys = new Dictionary<string, IDataRow>();

                    //本年中的本年DWZDM对应的数据形成的字典
                    IDictionary<string, IDataRow> currentYEntitysCode = new Dictionary<string, IDataRow>();

                    //本年中的DWZDM对应的数据形成的字典
                    IDictionary<string, IDataRow> currentYEntitys = new Dictionary<string, IDataRow>();


                    // Both counts start at -1 and are set only after the pass they describe. Each
                    // record keeps whatever value the counts hold when it is built.
                    int lasyYECount = -1;
                    int currentYECount = -1;
                    #endregion

                    #region 先对本年数据进行 昙花一现已作废

                    foreach (var item in allCurrentEntitys)
                    {
                        // The last-year code this unit claims, read from the configured SNDM
                        // column.
                        string yOldCode = item.GetValue(condition.PublicOption.SNDM).AsString;
                        if (!string.IsNullOrEmpty(yOldCode))
                        {
                            IDataRow _tempRow = null;
                            // The first unit to claim a code is remembered. Any later claimant
                            // puts both that first unit and itself into ExistedYDM, each only
                            // once. Example: A, B and C all claim X; at B, both A and B are added;
                            // at C, only C is added.
                            currentYEntitysCode.TryGetValue(yOldCode, out _tempRow);
                            if (_tempRow == null)
                            {
                                currentYEntitysCode.Add(yOldCode, item);
                            }
                            else
                            {
                                int ydm = (int)EntityCheckUpType.ExistedYDM;
                                if (!records[ydm].ContainsKey(_tempRow.EntityKeyData))
                                {
                                    records[ydm].Add(_tempRow.EntityKeyData, ParseRowDataToRecord(condition.TaskId, condition.Period,
                                    EntityCheckUpType.ExistedYDM, condition, _tempRow, jslib, lasyYECount, currentYECount));
                                }


                                if (!records[ydm].ContainsKey(item.EntityKeyData))
                                {
                                    records[ydm].Add(item.EntityKeyData,
                                                     ParseRowDataToRecord(condition.TaskId, condition.Period, EntityCheckUpType.ExistedYDM, condition,
                                                                          item, jslib,lasyYECount,currentYECount));
                                }
                               
                            }
                        }

                        // XBYS is read as an int here but compared as the string "0" later. The
                        // paired messages tie XBYS 0 with an empty code to NotExistedYDM (code
                        // required), and a non-zero XBYS with a code to NotExistedYDM2 (code
                        // should be empty).
                        int xbys = item.GetValue(condition.PublicOption.XBYS).AsInt;

                        if (xbys == 0 && string.IsNullOrEmpty(yOldCode))
                        {
                            int nnCode = (int)EntityCheckUpType.NotExistedYDM;
                            if (!records[nnCode].ContainsKey(item.EntityKeyData))
                            {
                                records[nnCode].Add(item.EntityKeyData,
                                              ParseRowDataToRecord(condition.TaskId, condition.Period,
                                              EntityCheckUpType.NotExistedYDM, condition, item, jslib,lasyYECount,currentYECount));
                            }
                        }

                        if (xbys != 0 && !string.IsNullOrEmpty(yOldCode))
                        {
                            int nnCode = (int)EntityCheckUpType.NotExistedYDM2;
                            if (!records[nnCode].ContainsKey(item.EntityKeyData))
                            {
                                records[nnCode].Add(item.EntityKeyData,
                                              ParseRowDataToRecord(condition.TaskId, condition.Period,
                                              EntityCheckUpType.NotExistedYDM2, condition, item, jslib, lasyYECount, currentYECount));
                            }
                        }
                        // Every current unit is indexed by its own key. Dictionary.Add throws if
                        // two rows share the same EntityKeyData.
                        currentYEntitys.Add(item.EntityKeyData, item);

                        // The first unit to claim a last-year code owns it here, which is what the
                        // decrease test below looks up.
                        if (!string.IsNullOrEmpty(yOldCode) && !lastToCurrentEntitys.ContainsKey(yOldCode))
                        {
                            lastToCurrentEntitys.Add(yOldCode, item);
                        }
                    }

                    #endregion

                    #region 对上年度单位进行分析

                    currentYECount = allCurrentEntitys.Count;

                    IDictionary<string, EntityCheckUpRecord> nR = new Dictionary<string, EntityCheckUpRecord>();
                    // In normal mode, a last-year unit that no current unit claims through SNDM
                    // becomes a decrease. Its record also goes into nR under its unit name, with
                    // the first name winning, for the same-name pairing later.
                    if (!IsQueryHistory)
                    {
                        foreach (var item in allLastEntitys)
                        {
                            string key = item.EntityKeyData;//上年单位代码
                            IDataRow crow = null;
                            lastToCurrentEntitys.TryGetValue(key, out crow);//被本年度赋值上年单位代码的单位

                            if (crow == null)
                            {
                                //未被上年度赋值本年度的时候
                                int xk = (int)EntityCheckUpType.Decrease;
                                if (!records[xk].ContainsKey(item.EntityKeyData))
                                {
                                    EntityCheckUpRecord r = ParseRowDataToRecord(condition.TaskId, condition.Period,
                                                      EntityCheckUpType.Decrease, condition, item, jslib,lasyYECount,currentYECount);

                                    records[xk].Add(item.EntityKeyData, r);
                                    if (!nR.ContainsKey(r.CheckUpData.DWMC))
                                    {
                                        nR.Add(r.CheckUpData.DWMC, r);
                                    }
                                }

                            }

                            // Every last-year unit is indexed, whether claimed or not, because the
                            // Add and NotFoundYDM tests check claims against this dictionary.
                            lastYEntitys.Add(item.EntityKeyData, item);

                        }
                    }
                    else
                    {
                        // In history mode, last-year units are only indexed. The decrease bucket
                        // and nR are then replaced by records built from saved reasons whose code
                        // is still a last-year unit.
                        foreach (var item in allLastEntitys)
                        {
                            lastYEntitys.Add(item.EntityKeyData, item);
                        }

                        int xk = (int)EntityCheckUpType.Decrease;

                        
                        records[xk] = ParseRowDataToRecord(lastYEntitys, condition, jslib, lasyYECount,
                                                                     currentYECount, out nR);
                    }

                    #endregion

                    #region 对本年度单位进行分析

                    // This is set only after the decrease records are built, so the Add and
                    // NotFoundYDM records get the last-year count.
                    lasyYECount = allLastEntitys.Count;

                    IDictionary<string, EntityCheckUpRecord> nRecord = new Dictionary<string, EntityCheckUpRecord>();
                    int key_Rec = -1;
                    // Bucket -1 is replaced by the single record keyed "-1", which carries both
                    // final counts.
                    records[key_Rec] = ParseRowDataToRecord(null, condition, null, lasyYECount,
                                                                     currentYECount, out nRecord);
                    foreach (string key in currentYEntitys.Keys)
                    {
                        IDataRow row = currentYEntitys[key];

                        // ddqDwCode holds the XBYS column and ddqScoreStr holds the last-year code
                        // column.
                        string ddqDwCode = row.GetValue(condition.PublicOption.XBYS).AsString;
                        string ddqScoreStr = row.GetValue(condition.PublicOption.SNDM).AsString;

                        // A unit counts as added when XBYS is not "0", or when it is "0" but its
                        // last-year code is empty or not among the last-year units. Example: XBYS
                        // "0" with code X present in last year is not added; XBYS "0" with code Y
                        // absent is added and also meets the NotFoundYDM rule below.
                        if (ddqDwCode != "0" || (ddqDwCode == "0" && (string.IsNullOrEmpty(ddqScoreStr) || !lastYEntitys.ContainsKey(ddqScoreStr))))
                        {
                            int jy = (int)EntityCheckUpType.Add;
                            if (!records[jy].ContainsKey(row.EntityKeyData))
                            {
                                records[jy].Add(row.EntityKeyData, ParseRowDataToRecord(condition.TaskId, condition.Period,
                                                               EntityCheckUpType.Add, condition, row, jslib, lasyYECount, currentYECount));
                            }
                        }

                        // NotFoundYDM covers XBYS "0" with a non-empty code missing from last
                        // year, and XBYS "6" with an empty code. A unit with XBYS "0" and an empty
                        // code lands in Add here and already sits in NotExistedYDM from the first
                        // pass.
                        if ((ddqDwCode == "0" && !string.IsNullOrEmpty(ddqScoreStr) && !lastYEntitys.ContainsKey(ddqScoreStr)) || (ddqDwCode == "6" && string.IsNullOrEmpty(ddqScoreStr)))
                        {
                            int bc = (int)EntityCheckUpType.NotFoundYDM;
                            if (!records[bc].ContainsKey(row.EntityKeyData))
                            {
                                records[bc].Add(row.EntityKeyData, 
                                ParseRowDataToRecord(condition.TaskId, condition.Period,
                                                     EntityCheckUpType.NotFoundYDM, condition, row, jslib,lasyYECount,currentYECount));
                            }

                        }
                    }

                    #endregion

                    #region 存在的单位(上年度，本年度都存在，名称，单位都不倒)

                    // The pairing step runs only when both the Add and the Decrease buckets have
                    // entries.
                    IDictionary<string, EntityCheckUpRecord> tcur = null;
                    IDictionary<string, EntityCheckUpRecord> tlsr = null;
                    records.TryGetValue((int)EntityCheckUpType.Add, out tcur);
                    records.TryGetValue((int)EntityCheckUpType.Decrease, out tlsr);

                    if (tcur != null && tcur.Count > 0 && tlsr != null && tlsr.Count > 0)
                    {
                        foreach (var c in tcur.Keys)
                        {
                            EntityCheckUpRecord cRecord = tcur[c];
                            EntityCheckUpRecord lRecord = null;
                            // When the same unit code appears in both buckets, the Exit bucket
                            // gets the current record under code+"0". It also gets, under
                            // code+"1", a clone of the last-year record with reason, unit code
                            // field and last-year code copied from the current record. Example:
                            // code 42 gives keys "420" and "421".
                            tlsr.TryGetValue(c, out lRecord);
                            if (lRecord != null)
                            {
                                int exitUp = (int)EntityCheckUpType.Exit;
                                records[exitUp].Add(c + "0", cRecord);

                                EntityCheckUpRecord uR = lRecord.Clone();
                                uR.CheckUpData.ZJYS = cRecord.CheckUpData.ZJYS;
                                uR.CheckUpData.DWDM = cRecord.CheckUpData.DWDM;
                                uR.CheckUpData.SNDM = cRecord.CheckUpData.SNDM;

                                records[exitUp].Add(c + "1", uR);
                            }

                            // Same-name pairing looks the current unit's name up in nR, the
                            // decreases keyed by name, and fills SameDW with the same "0"/"1"
                            // keys. TryGetValue resets lRecord to null on a miss, so the code
                            // match above cannot leak into this test.
                            nR.TryGetValue(cRecord.CheckUpData.DWMC, out lRecord);
                            if (lRecord != null)
                            {
                                int exitUp = (int)EntityCheckUpType.SameDW;
                                records[exitUp].Add(c + "0", cRecord);

                                EntityCheckUpRecord uR = lRecord.Clone();
                                uR.CheckUpData.ZJYS = cRecord.CheckUpData.ZJYS;
                                uR.CheckUpData.DWDM = cRecord.CheckUpData.DWDM;
                                uR.CheckUpData.SNDM = cRecord.CheckUpData.SNDM;

                                records[exitUp].Add(c + "1", uR);
                            }
                        }
                    }

                    #endregion
                }
            }

            return records;
        }


        /// <summary>
        /// 初始化存储最后校验结果的数据对象
        /// </summary>
        /// <returns></returns>
        private IDictionary<int, IDictionary<string, EntityCheckUpRecord>> InitEntityCheckUpRecordObj()
        {
            // One empty bucket for each type the check fills, plus -1 for the count summary.
            // EntityCheckUp indexes records[...] directly, so a new type must be added here or the
            // indexer throws KeyNotFoundException.
            IDictionary<int, IDictionary<string, EntityCheckUpRecord>> records =
                new Dictionary<int, IDictionary<string, EntityCheckUpRecord>>();
            records.Add((int)EntityCheckUpType.Add, new Dictionary<string, EntityCheckUpRecord>());
            records.Add((int)EntityCheckUpType.Decrease, new Dictionary<string, EntityCheckUpRecord>());
            records.Add((int)EntityCheckUpType.ExistedYDM, new Dictionary<string, EntityCheckUpRecord>());
            records.Add((int)EntityCheckUpType.NotExistedYDM, new Dictionary<string, EntityCheckUpRecord>());
            records.Add((int)EntityCheckUpType.NotFoundYDM, new Dictionary<string, EntityCheckUpRecord>());
            records.Add((int)EntityCheckUpType.SameDW, new Dictionary<string, EntityCheckUpRecord>());

            //本年度和上年度的都存在单位
            records.Add((int)EntityCheckUpType.Exit, new Dictionary<string, EntityCheckUpRecord>());
            records.Add((int)EntityCheckUpType.NotExistedYDM2, new Dictionary<string, EntityCheckUpRecord>());

            records.Add(-1, new Dictionary<string, EntityCheckUpRecord>());
            return records;
        }

        /// <summary>
        /// 读取在本年度校验中出现的的单位
        /// </summary>
        /// <param name="sqlStr">查询语句</param>
        /// <param name="taskid">期次编号</param>
        /// <param name="period">时期</param>
        /// <returns></returns>
        private IDictionary<string, EntityCheckUpDecrease> CheckUpData(string sqlStr,int taskid,string period)
        {
            // Each result row becomes a decrease object whose task and period come from the
            // arguments, not from the row. Name and reason are taken through ToString of the
            // reader columns. The objects are keyed by unit code, and a repeated code makes
            // Dictionary.Add throw.
            var dao = ParamTableProvider.GetDAO();
            IDictionary<string, EntityCheckUpDecrease> dllist = new Dictionary<string, EntityCheckUpDecrease>();
            
            using (var readers = dao.ExecuteReader(sqlStr))
            {
                while (readers.Read())
                {
                    EntityCheckUpDecrease decLib = new EntityCheckUpDecrease();
                    decLib.TaskId = taskid;
                    decLib.Period = period;
                    decLib.DWZDM = readers["ECU_DWZDM"].ToString();
                    decLib.DWMC = readers["ECU_DWMC"].ToString();
                    decLib.JSYS = readers["ECU_JSYS"].ToString();
                    dllist.Add(decLib.DWZDM, decLib);
                }
            }
            return dllist;
        }

        /// <summary>
        /// 在内存中建立相同的单位
        /// </summary>
        /// <param name="records"></param>
        private void CheckUpInMemery(IDictionary<int, IDictionary<string, EntityCheckUpRecord>> records)
        {

            // Makes sure the SameDW and Exit buckets exist and then, when Add and Decrease both
            // have entries, compares every added record with every decreased one. Equal unit codes
            // copy clones into Exit and equal names copy clones into SameDW. The work grows with
            // the product of the sizes: 100 added by 50 decreased gives 5000 comparisons.
            IDictionary<string, EntityCheckUpRecord> recordC = null;
            IDictionary<string, EntityCheckUpRecord> rr= null;
            records.TryGetValue((int)EntityCheckUpType.SameDW, out recordC);
            records.TryGetValue((int)EntityCheckUpType.Exit, out rr);

            if (recordC == null)
            {
                recordC = new Dictionary<string, EntityCheckUpRecord>();
                records.Add((int)EntityCheckUpType.SameDW, recordC);
            }
            if (rr == null)
            {
                rr = new Dictionary<string, EntityCheckUpRecord>();
                records.Add((int)EntityCheckUpType.Exit, rr);
            }


            IDictionary<string, EntityCheckUpRecord> a1r = null;
            IDictionary<string, EntityCheckUpRecord> a2r = null ;

            records.TryGetValue((int)EntityCheckUpType.Add, out a1r);
            records.TryGetValue((int)EntityCheckUpType.Decrease, out a2r);

            if (a1r == null || a2r == null)
            {
                return ;
            }

            if (a1r.Count == 0 || a2r.Count == 0)
            {
                return ;
            }
           
            foreach (EntityCheckUpRecord cre in a1r.Values)
            {
                foreach (EntityCheckUpRecord lre in a2r.Values)
                {
                    if (cre.Key.DWZDM == lre.Key.DWZDM)
                    {
                        rr.Add(cre.Key.DWZDM, cre.Clone());
                        rr.Add(lre.Key.DWZDM, lre.Clone());
                    }

                    if (cre.CheckUpData.DWMC == lre.CheckUpData.DWMC)//单位重名判断，只判断这两个结果集合中的单位
                    {
                        recordC.Add(lre.Key.DWZDM, cre.Clone());
                        recordC.Add(lre.Key.DWZDM, lre.Clone());
                    }
                }
            }
        }


        #region 表操作助手
        /// <summary>
        /// 获得某年度单体
        /// </summary>
        /// <param name="context"></param>
        /// <param name="entityView">实施视图</param>
        /// <returns></returns>
        private IEntityTable GetEntityTable(IContext context, EntityViewDefine entityView, string period, int taskId, EntityCheckUpCondition condition)
        {
            // Delegates with the filter flag on, so the configured row filter always applies
            // through this overload.
            return GetEntityTable(context, entityView, period, taskId, condition, true);
        }


        /// <summary>
        /// 获得某年度单体
        /// </summary>
        /// <param name="context"></param>
        /// <param name="entityView">实施视图</param>
        /// <returns></returns>
        private IEntityTable GetEntityTable(IContext context, EntityViewDefine entityView, string period, int taskId, EntityCheckUpCondition condition, bool filter)
        {
            IEntityQuery entityQuerySrc = DefaultDataAccessProvider.NewEntityQuery(context);

            // For the task being checked, the query loads only the six configured columns and
            // looks for versioned parents. For any other task, it loads every field of the view's
            // table.
            if (taskId == condition.TaskId)
            {
                entityQuerySrc.AddColumn(condition.PublicOption.DWZDM);
                entityQuerySrc.AddColumn(condition.PublicOption.DWDM);
                entityQuerySrc.AddColumn(condition.PublicOption.DWMC);
                entityQuerySrc.AddColumn(condition.PublicOption.SNDM);
                entityQuerySrc.AddColumn(condition.PublicOption.XBYS);
                entityQuerySrc.AddColumn(condition.PublicOption.BBLX);
                entityQuerySrc.LookForVersionedParents = true;
            }
            else
            {
                ICollection<FieldDefine> colFields = DataDefinitionsManagerFactory.NewInstance()
                                                            .GetRuntimeController()
                                                            .GetAllFieldsInTable(
                                                                                entityView.TableID);

                foreach (FieldDefine oField in colFields)
                {
                    entityQuerySrc.AddColumn(oField);
                }
            }

            // The version window comes from the task's period definition, so rows are read as of
            // that period's start and end dates.
            TaskPeriodDurDefine taskDurDef =
                        ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(
                                                                                                                    taskId,
                                                                                                                    period);

            entityQuerySrc.QueryVersionDate = taskDurDef.EndDate; 
            entityQuerySrc.QueryVersionStartDate = taskDurDef.StartDate; 

            entityQuerySrc.LoadMode = EntityLoadMode.Simple;
            // Rows are filtered by the current user's authority, and no data area is set.
            entityQuerySrc.FilterRowByAuthority = true;
            entityQuerySrc.EntityView = entityView;
            entityQuerySrc.DataAreaCode = "";

            // The row filter applies only with the filter flag; an unconfigured filter is written
            // as an empty string.
            if (filter)
                entityQuerySrc.RowFilter = string.IsNullOrEmpty(condition.PublicOption.FilterCondition) ? "" : condition.PublicOption.FilterCondition;
            entityQuerySrc.DefaultTaskId = taskId;
            // The query runs here and the loaded table is returned to the caller.
            return entityQuerySrc.ExecuteReader(context);
        }

        private IEntityQuery GetEntityQuery(IContext context, EntityViewDefine entityView, string period, int taskId, EntityCheckUpCondition condition)
        {
            // Same setup as GetEntityTable, but with no row filter and no execution. Callers run
            // ExecuteQuery themselves and may set RowFilter first, as FilterByCondition does.
            IEntityQuery entityQuerySrc = DefaultDataAccessProvider.NewEntityQuery(context);

            if (taskId == condition.TaskId)
            {
                entityQuerySrc.AddColumn(condition.PublicOption.DWZDM);
                entityQuerySrc.AddColumn(condition.PublicOption.DWDM);
                entityQuerySrc.AddColumn(condition.PublicOption.DWMC);
                entityQuerySrc.AddColumn(condition.PublicOption.SNDM);
                entityQuerySrc.AddColumn(condition.PublicOption.XBYS);
                entityQuerySrc.AddColumn(condition.PublicOption.BBLX);
                entityQuerySrc.LookForVersionedParents = true;
            }
            else
            {
                ICollection<FieldDefine> colFields = DataDefinitionsManagerFactory.NewInstance()
                                                            .GetRuntimeController()
                                                            .GetAllFieldsInTable(
                                                                                entityView.TableID);

                foreach (FieldDefine oField in colFields)
                {
                    entityQuerySrc.AddColumn(oField);
                }
            }

            TaskPeriodDurDefine taskDurDef =
                        ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(
                                                                                                                    taskId,
                                                                                                                    period);

            entityQuerySrc.QueryVersionDate = taskDurDef.EndDate;
            entityQuerySrc.QueryVersionStartDate = taskDurDef.StartDate;
            entityQuerySrc.LoadMode = EntityLoadMode.Simple;
            entityQuerySrc.FilterRowByAuthority = true;
            entityQuerySrc.EntityView = entityView;
            entityQuerySrc.DataAreaCode = "";
            entityQuerySrc.DefaultTaskId = taskId;

            return  entityQuerySrc;
        }
        #endregion
    }
}
