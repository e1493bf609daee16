/*
 * Drops the per-type parameter tables, creates and lists the database sequences that give
 * parameter tables their primary keys, moves synchronised sequences into a new value range, builds
 * SQL that reads the next or current sequence value, and creates a partition-setting table.
 * GetSeqName is the shared mapping from a ParamTableType to a sequence name. The two name lists,
 * the SQL helpers and the range reset all use it. It throws NotImplementedException for any type
 * it does not map. Table names come from GetTableName for each table kind and ParamType. Every
 * drop goes through DelTableIfExist, so a table that is already gone is skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.Authority;
using CaltaFen.JavaLib;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Nep.Extensions.Workflows;
using CaltaFen.Nep.Def;
using CaltaFen.Nep.EntityMapping;
using CaltaFen.Nep.Extensions;
using CaltaFen.Nep.Extensions.Workflows.LifeCycle;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 参数表数据生成
    /// </summary>
    public partial class ParamTableProvider
    {
        /// <summary>
        /// 删除临时参数表
        /// </summary>
        /// <param name="type"></param>
        public static void DelTempParamTable(ParamType type)
        {
            // Only System and Business do anything; any other ParamType returns without dropping.
            // The list covers sixteen table kinds, fewer than the twenty-seven that DelParamTable
            // drops.
            if (type == ParamType.System || type == ParamType.Business)
            {
                try
                {
                    // Each kind is dropped on its own in the listed order. A missing table is
                    // skipped, so a repeated call is harmless, but a failing drop stops the list
                    // at that point.
                    DelTableIfExist(GetTableName(ParamTableType.DATAAREA, type));
                    DelTableIfExist(GetTableName(ParamTableType.DATALINK, type));
                    DelTableIfExist(GetTableName(ParamTableType.DATAREGION, type));
                    DelTableIfExist(GetTableName(ParamTableType.ENTITYVIEW, type));
                    DelTableIfExist(GetTableName(ParamTableType.FIELD, type));
                    DelTableIfExist(GetTableName(ParamTableType.FIELDGROUP, type));
                    DelTableIfExist(GetTableName(ParamTableType.TABLEGROUP, type));
                    DelTableIfExist(GetTableName(ParamTableType.FORM, type));
                    DelTableIfExist(GetTableName(ParamTableType.FORMGROUP, type));
                    DelTableIfExist(GetTableName(ParamTableType.FORMULAGROUP, type));
                    DelTableIfExist(GetTableName(ParamTableType.FORMULA, type));
                    DelTableIfExist(GetTableName(ParamTableType.FORMULASCHEME, type));
                    DelTableIfExist(GetTableName(ParamTableType.PRINTFORMAT, type));
                    DelTableIfExist(GetTableName(ParamTableType.PRINTFORMATGROUP, type));
                    DelTableIfExist(GetTableName(ParamTableType.TABLE, type));
                    DelTableIfExist(GetTableName(ParamTableType.TASKDEFINE, type));
                }
                catch
                {
                    // The exception propagates unchanged, and tables later in the list stay in
                    // place.
                    throw;
                }
            }
        }

        /// <summary>
        /// Drops the full table set for EitherTempOrOfficial, then System, then Business; an
        /// exception in one call stops the later ones.
        /// </summary>
        public static void ResetAllParamTable() {
            DelParamTable(ParamType.EitherTempOrOfficial);
            DelParamTable(ParamType.System);
            DelParamTable(ParamType.Business);
        }

        /// <summary>
        /// 删除参数表
        /// </summary>
        public static void DelParamTable(ParamType paramType)
        {
            // Tables are dropped one at a time with no transaction visible here, so a failure
            // partway through leaves the earlier tables dropped and the later ones still present.
            try
            {
                DelTableIfExist(GetTableName(ParamTableType.DATAAREA, paramType));
                DelTableIfExist(GetTableName(ParamTableType.DATALINK, paramType));
                DelTableIfExist(GetTableName(ParamTableType.DATAREGION, paramType));
                DelTableIfExist(GetTableName(ParamTableType.ENTITYVIEW, paramType));
                DelTableIfExist(GetTableName(ParamTableType.FIELD, paramType));
                DelTableIfExist(GetTableName(ParamTableType.FIELDGROUP, paramType));
                DelTableIfExist(GetTableName(ParamTableType.TABLEGROUP, paramType));
                DelTableIfExist(GetTableName(ParamTableType.FORM, paramType));
                DelTableIfExist(GetTableName(ParamTableType.FORMGROUP, paramType));
                DelTableIfExist(GetTableName(ParamTableType.FORMULAGROUP, paramType));
                DelTableIfExist(GetTableName(ParamTableType.FORMULA, paramType));
                DelTableIfExist(GetTableName(ParamTableType.FORMULASCHEME, paramType));
                DelTableIfExist(GetTableName(ParamTableType.PRINTFORMAT, paramType));
                DelTableIfExist(GetTableName(ParamTableType.PRINTFORMATGROUP, paramType));
                DelTableIfExist(GetTableName(ParamTableType.TABLE, paramType));
                DelTableIfExist(GetTableName(ParamTableType.TASKDEFINE, paramType));
                // From this kind down, the tables are not in DelTempParamTable's list, so only
                // this method removes them.
                DelTableIfExist(GetTableName(ParamTableType.EMP_ATTACH, paramType));
                DelTableIfExist(GetTableName(ParamTableType.TASKGROUPDEFINE, paramType));
                DelTableIfExist(GetTableName(ParamTableType.PLANTASKDEFINE, paramType));
                DelTableIfExist(GetTableName(ParamTableType.TASKTYPEDEFINE, paramType));
                DelTableIfExist(GetTableName(ParamTableType.TASKSTATEDEFINE, paramType));
                DelTableIfExist(GetTableName(ParamTableType.I_SPLITSEQUENCE, paramType));
                DelTableIfExist(GetTableName(ParamTableType.APPLYFORM, paramType));
                DelTableIfExist(GetTableName(ParamTableType.DATAUPLOAD_ATTACH, paramType));
                DelTableIfExist(GetTableName(ParamTableType.DATAUPLOAD_SPLIT, paramType));
                // 个人授权个性化分组
                DelTableIfExist(GetTableName(ParamTableType.AUTH_PRIVILEGE_GROUP, paramType));
                DelTableIfExist(GetTableName(ParamTableType.AUTH_DATAUPLOAD, paramType));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns true only when the table existed and DropTable was called; the callers in this
        /// file ignore the result. The existence check and the drop are two separate calls to
        /// DboManager.
        /// </summary>
        private static bool DelTableIfExist(string tableName)
        {
            if (DboManager.TableExsist(tableName))
            {
                DboManager.DropTable(tableName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 从配置中读取用于参数表主键的数据库序列，并对应到数据库
        /// </summary>
        public static void CreateAllSequence()
        {
            // An instance is needed because the CreateSeq methods are instance members. The 41
            // calls run in this order, and an exception in any one of them stops the ones after
            // it.
            ParamTableProvider prov = new ParamTableProvider();
            prov.CreateSeqDataAreaDefine();
            prov.CreateSeqDataLink();
            prov.CreateSeqDataRegion();
            prov.CreateSeqEntityViewDefine();
            prov.CreateSeqFieldDefine();
            prov.CreateSeqFieldGroup();
            prov.CreateSeqFormDefine();
            prov.CreateSeqFormGroup();
            prov.CreateSeqFormulaDefine();
            prov.CreateSeqFormulaScheme();
            prov.CreateSeqPrintTemplet();
            prov.CreateSeqPrintTempletGroup();
            prov.CreateSeqTableAuthDefine();
            prov.CreateSeqTableDefine();
            prov.CreateSeqTaskDefine();
            prov.CreateSeqGatherTemplet();
            prov.CreateSeqActorId(); 
            prov.CreateSeqEntityCheckRecordId();
            prov.CreateSeqCheckId();
            prov.CreateSeqErrorId();
            prov.CreateSeqSystemLog();
            prov.CreateSeqPortal();
            prov.CreateSeqTaskDepend();
            prov.CreateSeqTaskRelaton();
            prov.CreateSeqRetrievepws();
            prov.CreateSeqDataUpload();
            prov.CreateSeqSplitScheme();
            prov.CreateSeqTaskGroup();
            prov.CreateSeqPlanTask();
            prov.CreateSeqTaskType();
            prov.CreateSeqTaskState();
            prov.CreateSeqSinglePointLogin();
            prov.CreateSeqSYNCHRONIZATION();
            prov.CreateSeqSYNCHRONIZERECORD();
            prov.CreateSeqSynchLog();
            prov.CreateSeqPublishHistory();
            prov.CreateSEQ_SYS_SYNINCRECORD();
            prov.Create_SYS_SEQ_GUID();
            prov.Create_SEQ_SSYS_ENUMOPERATIONHISTORY();
            prov.CreateSeqDataVersion();
            prov.Create_SEQ_SYS_ENTITYGROUP();
        }

        /// <summary>
        /// 获取所有序列名
        /// </summary>
        /// <returns></returns>
        public static List<string> GetAllSequenceName()
        {
            // Builds a fixed list of 16 names from GetSeqName plus 17 literal names, 33 in all.
            // Names keep their mixed case, such as SEQ_SYS_TaskLink, so a lookup against the
            // catalogue has to upper-case them first, as ResetSeqStartEndValue does.
            return new List<string>
            {
                GetSeqName(ParamTableType.DATAAREA),
                GetSeqName(ParamTableType.DATALINK),
                GetSeqName(ParamTableType.DATAREGION),

                GetSeqName(ParamTableType.ENTITYVIEW),
                GetSeqName(ParamTableType.FIELD),
                GetSeqName(ParamTableType.FIELDGROUP),

                GetSeqName(ParamTableType.FORM),
                GetSeqName(ParamTableType.FORMGROUP),
                GetSeqName(ParamTableType.FORMULA),
                GetSeqName(ParamTableType.FORMULASCHEME),

                GetSeqName(ParamTableType.PRINTFORMAT),
                GetSeqName(ParamTableType.PRINTFORMATGROUP),

                GetSeqName(ParamTableType.TABLE_AUTH),
                GetSeqName(ParamTableType.TABLE),
                GetSeqName(ParamTableType.TASKDEFINE),
                GetSeqName(ParamTableType.GATHER_TEMPLET),
                "SEQ_ACTORKEY",
                "SEQ_ENTITYCOUNTCHECKID",
                "SEQ_CHECKID",
                "SEQ_ERRORID",
                "SEQ_PORTAL",
                "SEQ_SYS_TASKDEPENDENCE",
                "SEQ_SYS_TaskLink",
                "SEQ_SYS_RETRIEVEPWS",
                "SEQ_DATAUPLOAD",
                "SEQ_TASKGROUPDEFINE",
                "SEQ_PLANTASKDEFINE",
                "SEQ_TASKTYPEDEFINE",
                "SEQ_TASKSTATEDEFINE",
                "SEQ_SYNCHRONIZATION",
                "SEQ_SYNCHRONIZERECORD",
                "SEQ_SYNCHLOG",
                "SEQ_DATAMULTIVERSION"
            };
        }

        /// <summary>
        /// 获得需要同步的序列
        /// </summary>
        /// <returns></returns>
        public static List<string> GetAllSynSequenceName()
        {
            // Leaves out the DATAAREA and GATHER_TEMPLET sequences and most literal names from
            // GetAllSequenceName. Every type passed here is mapped in GetSeqName, so building the
            // list does not throw.
            List<string> list = new List<string>();
            list.Add(GetSeqName(ParamTableType.DATALINK));
            list.Add(GetSeqName(ParamTableType.DATAREGION));

            list.Add(GetSeqName(ParamTableType.ENTITYVIEW));
            list.Add(GetSeqName(ParamTableType.FIELD));
            list.Add(GetSeqName(ParamTableType.FIELDGROUP));

            list.Add(GetSeqName(ParamTableType.FORM));
            list.Add(GetSeqName(ParamTableType.FORMGROUP));
            list.Add(GetSeqName(ParamTableType.FORMULA));
            list.Add(GetSeqName(ParamTableType.FORMULASCHEME));

            list.Add(GetSeqName(ParamTableType.PRINTFORMAT));
            list.Add(GetSeqName(ParamTableType.PRINTFORMATGROUP));

            list.Add(GetSeqName(ParamTableType.TABLE_AUTH));
            list.Add(GetSeqName(ParamTableType.TABLE));
            list.Add(GetSeqName(ParamTableType.TASKDEFINE));
            list.Add("SEQ_ACTORKEY");
            list.Add("SEQ_PORTAL");
            list.Add("SEQ_SYS_TaskLink");
            list.Add("SEQ_DATAUPLOAD");
            list.Add("SEQ_SYNCHRONIZATION");
            list.Add("SEQ_SYNCHRONIZERECORD");
            // Appends the sequence names supplied by the CFS data control. Duplicates are not
            // removed, so a name that appears twice is handled twice by ResetSeqStartEndValue.
            list.AddRange(MSDManagerFactory.GetCFSDataControl().GetAllSequences());
            return list;
        }

        /// <summary>
        /// 重置指定序列的可用范围
        /// </summary>
        public static void ResetSeqStartEndValue(int newStartValue, int newEndValue)
        {
            // The name list and the DAO are obtained once, before the step runs, and every
            // iteration shares them.
            var seqNames = ParamTableProvider.GetAllSynSequenceName();
            var dao = ParamTableProvider.GetDAO();
            var sql = string.Empty;
            // The whole loop runs as a single callback passed to DoStep on the current context's
            // step-by-step runner. The ctx argument is not used inside it.
            AppUtils.CurrentContext.ForStepByStep().DoStep(ctx =>
            {
                foreach (var seqName in seqNames)
                {
                    // A failure on one sequence is swallowed so the remaining sequences are still
                    // processed, unless the sequence was dropped and could not be created again.
                    var dropped = false;
                    try
                    {
                        // Unquoted Oracle names are stored in upper case in user_sequences, so
                        // SEQ_SYS_TaskLink must become SEQ_SYS_TASKLINK before the existence check
                        // and the query match it.
                        var seq_name = seqName.ToUpper();
                        if (DboManager.ObjectExsist(seq_name, DataBaseObjectType.SEQUENCE))
                        {
                            // Reads the sequence's row from Oracle's user_sequences view. Only the
                            // columns at index 2 (last_number) and index 3 (increment_by) are read
                            // below, and the name is placed straight into the SQL text.
                            sql = string.Format("select min_value,max_value,last_number,increment_by {0}  from user_sequences  where sequence_name='{0}' ", seq_name);
                            using (var reader = dao.ExecuteReader(sql))
                            {
                                if (reader.Read())
                                {
                                    // In Oracle, last_number is the highest value written to disk,
                                    // which can be ahead of values handed out when the sequence
                                    // caches. Convert.ToInt32 throws OverflowException above int
                                    // range, and the catch swallows that because nothing was
                                    // dropped yet.
                                    var curValue = Convert.ToInt32(reader[2]);
                                    var increment = Convert.ToInt32(reader[3]);
                                    // Example with range 1000 to 1999: a current value of 1500 is
                                    // recreated with minvalue 1000, maxvalue 1999 and start 1500.
                                    // A value of 500 takes the next branch and starts at 1000. A
                                    // value of 2500 matches neither branch and is left untouched.
                                    if (curValue <= newEndValue && curValue >= newStartValue)
                                    {
                                        sql = string.Format("drop sequence {0}", seq_name);
                                        dao.ForDdlOps().DoDrop(sql);
                                        dropped = true;
                                        // Starting at curValue lets numbering continue from where
                                        // it stood, only now bounded by the new min and max; the
                                        // old increment is carried over unchanged.
                                        sql = string.Format("create sequence {0} minvalue {1} maxvalue {2} start with {3} increment by {4} ", seq_name, newStartValue, newEndValue, curValue, increment);
                                        dao.ForDdlOps().DoCreate(sql);
                                    }
                                    else if (curValue < newStartValue)
                                    {
                                        sql = string.Format("drop sequence {0}", seq_name);
                                        dao.ForDdlOps().DoDrop(sql);
                                        dropped = true;
                                        // A sequence below the range restarts at newStartValue, so
                                        // its next value is the first one inside the new range.
                                        sql = string.Format("create sequence {0} minvalue {1} maxvalue {2} start with {3} increment by {4} ", seq_name, newStartValue, newEndValue, newStartValue, increment);
                                        dao.ForDdlOps().DoCreate(sql);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Rethrowing leaves the foreach and the DoStep callback, so sequences
                        // after this one are not processed.
                        if (dropped)
                            throw;
                    }
                }
            });          
        }

        /// <summary>
        ///  获得用于获取下一个主键值的语句片段
        /// </summary>
        public static string GetSeqFieldForNext(ParamTableType tableType)
        {
            // Gives an Oracle-style expression for use inside other SQL; for example, FIELD gives
            // "SEQ_FIELDDEFINE.nextval".
            return GetSeqName(tableType) + ".nextval";
        }

        /// <summary>
        /// 获得用于获取当前主键值的语句片段
        /// </summary>
        private static string GetSeqFieldForCur(ParamTableType tableType)
        {
            // For example, FIELD gives "SEQ_FIELDDEFINE.currval". In Oracle, currval fails in a
            // session that has not called nextval on that sequence yet.
            return GetSeqName(tableType) + ".currval";
        }

        /// <summary>
        /// 获得用于获取当前主键值的查询语句
        /// </summary>
        public static string GetSqlForCurSeq(ParamTableType tableType)
        {
            DatabaseHelper db = new DatabaseHelper(AppUtils.CurrentContext);
            // DatabaseHelper builds the database-specific current-value expression, and the format
            // call adds "dual", giving "select <expr> from dual".
            return string.Format("select " + db.GetCurrentSequenceValueSqlSeqName(GetSeqName(tableType)) + " from {0}", "dual");
        }

        /// <summary>
        /// 获得用于获取下一个主键值的语句
        /// </summary>
        private static string GetSqlForNextSeq(ParamTableType tableType)
        {
            DatabaseHelper db = new DatabaseHelper(AppUtils.CurrentContext);
            // Same shape as GetSqlForCurSeq, but uses DatabaseHelper's next-value expression.
            return string.Format("select " + db.GetNextSequenceValueSqlBySeqName(GetSeqName(tableType)) + " from {0}", "dual");
        }

        /// <summary>
        /// 获得下一个主键值
        /// </summary>
        public static int GetSeqValueForNext(ParamTableType tableType)
        {
            IDao dao = ParamTableProvider.GetDAO();
            // Each call moves the sequence forward by one value. An unmapped table type throws in
            // GetSeqName before any SQL runs.
            return Convert.ToInt32(dao.ExecuteScalar(GetSqlForNextSeq(tableType)));
        }

        /// <summary>
        /// 获得当前主键值
        /// </summary>
        public static int GetSeqValueForCur(ParamTableType tableType)
        {
            IDao dao = ParamTableProvider.GetDAO();
            // The result depends on the session used by the DAO, so it reflects a nextval issued
            // earlier on that same session.
            return Convert.ToInt32(dao.ExecuteScalar(GetSqlForCurSeq(tableType)));
        }

        /// <summary>
        /// 根据参数表类型获取序列名
        /// </summary>
        private static string GetSeqName(ParamTableType tableType)
        {
            string name;
            // Types such as FORMULAGROUP, TABLEGROUP and EMP_ATTACH have no case here and reach
            // the default, so any sequence helper called with them throws.
            switch (tableType)
            {
                case ParamTableType.ENTITYVIEW:
                    name = "SEQ_ENTITYVIEW"; break;
                case ParamTableType.FIELD:
                    name = "SEQ_FIELDDEFINE"; break;
                case ParamTableType.FIELDGROUP:
                    name = "SEQ_FIELDGROUP"; break;
                case ParamTableType.TABLE:
                    name = "SEQ_TABLEDEFINE"; break;
                case ParamTableType.PRINTFORMAT:
                    name = "SEQ_PRINT"; break;
                case ParamTableType.PRINTFORMATGROUP:
                    name = "SEQ_PRINTGRP"; break;
                case ParamTableType.FORMULA:
                    name = "SEQ_FORMULADEFINE"; break;
                case ParamTableType.FORMULAVAR:
                    name = "SEQ_FORMULAVAR"; break;
                case ParamTableType.FORMULASCHEME:
                    name = "SEQ_FORMULASCHEMEDEFINE"; break;
                case ParamTableType.DATALINK:
                    name = "SEQ_DATALINKDEFINE"; break;
                case ParamTableType.DATAREGION:
                    name = "SEQ_DATAREGION"; break;
                case ParamTableType.FORM:
                    name = "SEQ_FORMDEFINE"; break;
                case ParamTableType.FORMGROUP:
                    name = "SEQ_FORMGROUPDEFINE"; break;
                case ParamTableType.TASKDEFINE:
                    name = "SEQ_TASKDEFINE"; break;
                case ParamTableType.DATAAREA:
                    name = "SEQ_DATAAREADEFINE"; break;
                case ParamTableType.TABLE_AUTH:
                    name = "SEQ_TABLE_AUTH"; break;
                case ParamTableType.GATHER_TEMPLET:
                    name = "SEQ_GATHER_TEMPLET"; break;
                case ParamTableType.SYS_EVENT:
                    name = "SEQ_SYS_EVENT"; break;
                case ParamTableType.SYS_TASKLINK:
                    name = "SEQ_SYS_TaskLink"; break;
                case ParamTableType.SYS_RETRIEVEPWS:
                    name = "SEQ_SYS_RETRIEVEPWS"; break;
                case ParamTableType.SPLITSCHEME:
                    name = "SEQ_SYS_SplitScheme"; break;
                case ParamTableType.SYS_BUSINESSCONFIG:
                    name = "SEQ_BUSINESS_CONFIG"; break;
                case ParamTableType.TASKGROUPDEFINE:
                    name = "SEQ_TASKGROUPDEFINE"; break;
                case ParamTableType.PLANTASKDEFINE:
                    name = "SEQ_PLANTASKDEFINE"; break;
                case ParamTableType.TASKTYPEDEFINE:
                    name = "SEQ_TASKTYPEDEFINE"; break;
                case ParamTableType.TASKSTATEDEFINE:
                    name = "SEQ_TASKSTATEDEFINE"; break;
                case ParamTableType.DATAMULTIVERSION:
                    name = "SEQ_DATAMULTIVERSION"; break;
                case ParamTableType.I_SPLITSEQUENCE:
                    // Unlike the other names, this one has no SEQ_ prefix and is lower case, and
                    // it is returned exactly as written.
                    name = "emp_splsequence"; break;
                case ParamTableType.LOGIN_TEMPLATE:
                    name = "SEQ_SYS_LoginTemplate"; break;
                case ParamTableType.WEBSERVICE_LOG:
                    name = "SEQ_WebsreviceLog"; break;
                case ParamTableType.SinglePointLogin:
                    // value chosen here: SEQ_ and the table's name, as the others; nothing reads it yet
                    name = "SEQ_SINGLEPOINTLOGIN"; break;
                case ParamTableType.CHECK_LOG:
                    name = "SEQ_CheckLog"; break;
                default:
                    throw new NotImplementedException("不支持的参数表类型");
            }
            return name;
        }

        /// <summary>
        /// 创建分区设置表
        /// </summary>
        private void CreateTableAreaSetting(string tableName)
        {
            // An existing table is kept as it is, and its columns are not compared with the
            // definition below, so repeated calls do nothing.
            if (DboManager.TableExsist(tableName))
                return;
            // Columns are keyed by their database name; adding the same name twice makes
            // Dictionary.Add throw ArgumentException.
            Dictionary<string, FieldItem> fields = new Dictionary<string, FieldItem>();
            FieldItem fldItem = new FieldItem();
            // AS_CODE is a two-character, non-null column and the only one marked as key.
            fldItem.ColumnDbName = "AS_CODE";
            fldItem.ColumnName = "分区标识";
            fldItem.DbDataType = DataType.VarChar;
            fldItem.ColumnSize = 2;
            fldItem.NumericPrecision = 0;
            fldItem.NumericScale = 0;
            fldItem.AllowDBNull = false;
            fldItem.IsKey = true;
            fields.Add(fldItem.ColumnDbName, fldItem);

            fldItem = new FieldItem();
            fldItem.ColumnDbName = "AS_USER";
            fldItem.ColumnName = "所在用户";
            fldItem.DbDataType = DataType.VarChar;
            fldItem.ColumnSize = 50;
            fldItem.NumericPrecision = 0;
            fldItem.NumericScale = 0;
            fldItem.AllowDBNull = true;
            fldItem.IsKey = false;
            fields.Add(fldItem.ColumnDbName, fldItem);

            fldItem = new FieldItem();
            fldItem.ColumnDbName = "AS_TABLESPACE";
            fldItem.ColumnName = "所在表空间";
            fldItem.DbDataType = DataType.VarChar;
            fldItem.ColumnSize = 50;
            fldItem.NumericPrecision = 0;
            fldItem.NumericScale = 0;
            fldItem.AllowDBNull = true;
            fldItem.IsKey = false;
            fields.Add(fldItem.ColumnDbName, fldItem);

            // The table is created first and the primary key is added after it as a separate
            // constraint step.
            DboManager.CreateTable(tableName, fields);
            TableDescribe table = new TableDescribe();
            table.Name = tableName;
            string pkString = "";
            // Builds a comma-separated list of the key columns. Here only AS_CODE is a key, so the
            // string becomes "AS_CODE," and is trimmed to "AS_CODE".
            foreach (KeyValuePair<string, FieldItem> kp in fields)
            {
                if (kp.Value.IsKey)
                {
                    pkString += kp.Value.ColumnDbName + ",";
                }
            }
            // With no key columns the string stays empty and no primary key constraint is added.
            if (!string.IsNullOrEmpty(pkString))
            {
                DboManager.AddConstraint(tableName, ConstraintType.PrimaryKey, table, pkString.TrimEnd(new char[] { ',' }));
            }
        }
    }
}
