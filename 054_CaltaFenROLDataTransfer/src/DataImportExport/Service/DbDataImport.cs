/*
 * Copies data from a remote Oracle schema into local tables over a database link named by DBName,
 * using Oracle SQL such as USER_DB_LINKS, MERGE and NVL. Import validates its parameters and loads
 * the format file limited to the selected forms. It checks that the file's task matches the chosen
 * one, creates the link only when it does not yet exist, runs DoDataCover and then drops the link.
 * DoDataCover walks the unit catalog table and then each report's base table and subtables,
 * setting TableName, Fields and Period on the parameter object before each dispatch.
 * GetOperationFactory picks one of three SQL builders by ImportMode, and every builder limits rows
 * with BuildWhereSql.
 */
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataTransfer.DataImportExport.Interface;
using CaltaFen.ROL.DataTransfer.DataImportExport.Until;
using CaltaFen.ROL.BLL.FormOperation;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CaltaFen.ROL.DataTransfer.DataImportExport.Service
{
    /// <summary>
    /// 从金税三期中间库中导入数据.
    /// </summary>
    public class DbDataImport : IDataImportMiddleBase
    {
        /// <summary>
        /// 远程数据库连接名称.
        /// </summary>
        private const string DBName = "THIRDDATABASELINK";

        /// <summary>
        /// DB库覆盖方式导入.
        /// </summary>
        /// <param name="context">The Context Object.</param>
        /// <param name="importPara">导入必须的参数.</param>
        public void Import(IContext context, ImportParaMiddleDb importPara)
        {

            #region check info
            Utility.CheckPara(context, importPara);
            Utility.CheckMiddleInformation(importPara.ConfigInfo);

            #endregion
            #region prepare information
            ImportParaMiddleDb importParaMiddle = importPara;
            ConfigInfo configInfo = importParaMiddle.ConfigInfo;
            // Only the selected forms are passed to the loader; a null project is reported as a
            // missing format file.
            List<string> formCodes = Utility.GetFormCodes(importParaMiddle.Forms);
            Project project = FormatFile.LoadFormatFile(importParaMiddle.FilePath, formCodes);
            if (project == null)
            {
                throw new DataImportException("数据格式文件不存在");
            }
            // When no task has the project's code, the check is skipped and import continues; a
            // task is rejected only when it is found and has a different ID.
            IRunTimeViewController runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            TaskDefine taskDefine = runTimeViewController.QueryTaskDefineByCode(project.Code);
            if (taskDefine != null && taskDefine.ID != importPara.TaskId)
            {
                throw new DataImportException("格式文件任务与所选任务不符");
            }
            // The link is created only when none with this name exists for the current user, so a
            // link left from an earlier run is reused.
            string sql = string.Format("SELECT COUNT(1) FROM USER_DB_LINKS WHERE DB_LINK='{0}'", DBName);
            if (int.Parse(context.Dao.ExecuteScalar(sql).ToString()) <= 0)
            {
                CreateMiddleDataBaseLink(importParaMiddle.Context, configInfo);
            }
            // If DoDataCover throws, the drop is not reached and the link remains until a later
            // Import finds it and reuses it.
            DoDataCover(project, importParaMiddle);
            DropMiddleDataBaseLink(importPara.Context);
            #endregion
        }

        /// <summary>
        /// 执行逻辑.
        /// </summary>
        /// <param name="project">整个表单的结构.</param>
        /// <param name="importParaMiddle">导入参数.</param>
        private void DoDataCover(Project project, ImportParaMiddleDb importParaMiddle)
        {
            // The unit catalog goes first. Its local table name comes from the first table
            // definition of its form; if the task or form is not found, TableName keeps its
            // previous value.
            unitcat unitcat = project.unitcat;
            if (unitcat != null)
            {
                ImportParaMiddleDb importParaUnitcat = importParaMiddle;
                IRunTimeViewController runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                TaskDefine taskDefine = runTimeViewController.QueryTaskDefineByCode(project.Code);
                if (taskDefine != null)
                {
                    FormDefine formDefine = runTimeViewController.QueryFormByCodeInTask(taskDefine.ID, unitcat.Code);
                    if (formDefine != null)
                    {
                        IDataDefinitionsRuntimeController dataDefRunController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                        TableDefine tableDefine = dataDefRunController.QueryTableDefineByForm(formDefine.ID).FirstOrDefault();
                        importParaUnitcat.TableName = tableDefine.TableName;
                    }
                }
                importParaUnitcat.Fields = unitcat.Column;
                importParaUnitcat.Period = project.Period;
                GetOperationFactory(importParaUnitcat);
            }
            // Each report adds its base table and then its subtables, using their Code directly as
            // the table name on both the local and the remote side.
            List<Report> reports = project.report;
            foreach (Report report in reports)
            {
                basetable basetable = report.basetable;
                if (basetable != null)
                {
                    ImportParaMiddleDb importParaBasetable = importParaMiddle;
                    importParaBasetable.TableName = basetable.Code;
                    importParaBasetable.Fields = basetable.Column;
                    importParaBasetable.Period = project.Period;
                    GetOperationFactory(importParaBasetable);
                }
                List<subtable> subtables = report.subtable;
                foreach (subtable subtable in subtables)
                {
                    ImportParaMiddleDb importParaSubtable = importParaMiddle;
                    importParaSubtable.TableName = subtable.Code;
                    importParaSubtable.Fields = subtable.Column;
                    importParaSubtable.Period = project.Period;
                    GetOperationFactory(importParaSubtable);
                }
            }
        }

        #region 数据导入方式操作

        /// <summary>
        /// 根据数据导入方式执行数据导入.
        /// </summary>
        /// <param name="importParaMiddle">导入参数.</param>
        private void GetOperationFactory(ImportParaMiddleDb importParaMiddle)
        {

            // Any other ImportMode matches no case, so the table is skipped without error.
            switch (importParaMiddle.ImportMode)
            {
                case DoDataType.Cover:
                    GetInsertSqlCover(importParaMiddle);
                    break;
                case DoDataType.Update:
                    GetUpdateSql(importParaMiddle);
                    break;
                case DoDataType.NullValueNoCover:
                    GetNullDataNoCoverSql(importParaMiddle);
                    break;
            }
        }

        /// <summary>
        ///  构造WHERE语句.
        /// </summary>
        /// <param name="para">参数.</param>
        private string BuildWhereSql(ImportParaMiddleDb para, string alias)
        {
            // Builds the row filter shared by delete, update and insert. For dwzdm "A01,B'2",
            // alias "T", a unit field DWZDM and a period field SQ with period P1, it yields "
            // WHERE  T.DWZDM IN ('A01','B''2') AND 1=1  AND T.SQ='P1' ".
            StringBuilder strWhere = new StringBuilder(" WHERE ");
            string fileNameDwdm = FormOperationHelper.CreateHepler().GetFieldName_Dwzdm(para.TableName);
            // Split always returns at least one element, so the unit filter is always added; an
            // empty dwzdm gives IN ('') and a null one throws.
            string[] dwzdms = para.dwzdm.Split(',');
            if (dwzdms.Length > 0)
            {
                StringBuilder sbdwzdms = new StringBuilder();
                for (int i = 0; i < dwzdms.Length; i++)
                {
                    // Doubling single quotes keeps a quote inside a unit code as part of the
                    // string literal.
                    sbdwzdms.Append("\'" + dwzdms[i].Replace("'", "''") + "\'");
                    if (i + 1 < dwzdms.Length)
                    {
                        sbdwzdms.Append(",");
                    }
                }
                strWhere.Append(string.Format(" {2}.{0} IN ({1}) AND", fileNameDwdm, sbdwzdms, alias));
            }
            // The constant true term closes the trailing AND left by the unit filter and lets the
            // period filter begin with AND.
            strWhere.Append(" 1=1 ");
            // Tables without a period field get no period condition, so rows from every period for
            // the selected units are affected.
            string fileSq = Utility.GetFieldName_Sq(para.TableName);
            if (!string.IsNullOrEmpty(fileSq))
            {
                string period = string.Format("{0}", para.Period).Replace("'", "''");
                strWhere.Append(string.Format(" AND {2}.{0}='{1}' ", fileSq, period, alias));
            }
            return strWhere.ToString();
        }
        /// <summary>
        /// 获取一个表格的数据关键标志集合.
        /// </summary>
        /// <param name="para">导入数据参数.</param>
        /// <returns></returns>
        private List<string> GetKeys(ImportParaMiddleDb para)
        {
            // Collects the codes of the table's business key fields in definition order. Key IDs
            // that resolve to no field definition are skipped, and a table missing from the
            // definitions stops the import. The MERGE builders join on these codes and leave them
            // out of the update list.
            IDataDefinitionsRuntimeController dataDefRunController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            TableDefine tableDefine = dataDefRunController.QueryTableDefineByCode(para.TableName);
            List<string> keys = new List<string>();
            if (tableDefine != null)
            {
                for (int i = 0; i < tableDefine.BizKeyFieldsID.Length; i++)
                {
                    FieldDefine fieldDefine = dataDefRunController.QueryFieldDefine(tableDefine.BizKeyFieldsID[i]);
                    if (fieldDefine != null)
                    {
                        keys.Add(fieldDefine.Code);
                    }
                }
            }
            else
            {
                throw new DataImportException("TableDefine中无法找到该表单定义");
            }
            return keys;
        }

        /// <summary>
        /// 覆盖导入数据方式.
        /// </summary>
        /// <param name="para">导入参数.</param>
        private void GetInsertSqlCover(ImportParaMiddleDb para)
        {
            // In replace mode, local rows matching the units and period are deleted first, then
            // remote rows under the same filter are inserted, so only that slice is replaced.
            // SELECT * relies on the remote table having the same columns in the same order as the
            // local one.
            string where = BuildWhereSql(para, "");
            string sqlDel = string.Format("DELETE FROM {0} {1} ", para.TableName, where);
            para.Context.Dao.ExecuteNonQuery(sqlDel);
            StringBuilder sb = new StringBuilder(string.Format("INSERT INTO {0}", para.TableName));
            sb.Append(string.Format("  SELECT *  FROM {0}@{1} {2} ", para.TableName, DBName, where));
            para.Context.Dao.ExecuteNonQuery(sb.ToString());
        }

        /// <summary>
        /// 不创建基线更新方式.
        /// </summary>
        /// <param name="para">导入参数.</param>
        private void GetUpdateSql(ImportParaMiddleDb para)
        {
            // In update mode, the MERGE joins local A with remote T on all business keys, updates
            // every non-key field of matched rows and inserts unmatched rows. With no keys, the ON
            // condition is only 1=1.
            List<string> keys = GetKeys(para);
            StringBuilder sb = new StringBuilder(string.Format("MERGE INTO {0} A USING {0}@{1} T ON (", para.TableName, DBName));
            foreach (string key in keys)
            {
                sb.Append(string.Format(" A.{0}=T.{0} AND ", key));
            }
            sb.AppendLine("1=1) WHEN MATCHED THEN UPDATE SET ");
            for (int i = 0; i < para.Fields.Count; i++)
            {
                // Key columns are left out of the SET list because Oracle rejects updating columns
                // referenced in the ON clause.
                if (!keys.Contains(para.Fields[i].Code))
                {
                    sb.Append(string.Format(" A.{0}=T.{0} ", para.Fields[i].Code));
                    // A comma follows when any later field is a non-key; after the last non-key
                    // field, the WHERE filter on alias A is appended. For Fields ID, NAME, AMT
                    // with key ID, this gives " A.NAME=T.NAME , A.AMT=T.AMT " followed by the
                    // WHERE.
                    if (para.Fields.Skip(i + 1).Any(f => !keys.Contains(f.Code)))
                    {
                        sb.Append(",");
                    }
                    else
                    {
                        sb.Append(string.Format(" {0} ", BuildWhereSql(para, "A")));
                    }
                }
            }
            // The insert branch lists every field, keys included, and takes its values from T; the
            // trailing WHERE on alias T limits inserted rows to the selected units and period.
            sb.AppendLine("WHEN NOT MATCHED THEN INSERT(");
            for (int i = 0; i < para.Fields.Count; i++)
            {
                sb.Append(string.Format("A.{0}", para.Fields[i].Code));
                if (i + 1 < para.Fields.Count)
                {
                    sb.Append(",");
                }
                else
                {
                    sb.Append(" ) ");
                }
            }
            sb.Append(" VALUES(");
            for (int i = 0; i < para.Fields.Count; i++)
            {
                sb.Append("T.").Append(para.Fields[i].Code);
                if (i + 1 < para.Fields.Count)
                {
                    sb.Append(",");
                }
                else
                {
                    sb.Append(string.Format(" ) {0}", BuildWhereSql(para, "T")));
                }
            }
            para.Context.Dao.ExecuteNonQuery(sb.ToString());
        }

        /// <summary>
        /// 空值不导入方式.
        /// </summary>
        /// <param name="para">导入参数.</param>
        private void GetNullDataNoCoverSql(ImportParaMiddleDb para)
        {
            // This MERGE has the same shape as GetUpdateSql and differs only in the SET
            // expressions. NVL keeps the local value when the remote one is null, so nulls never
            // overwrite existing data, while unmatched rows are still inserted with their nulls.
            List<string> keys = GetKeys(para);
            StringBuilder sb = new StringBuilder(string.Format("MERGE INTO {0} A USING {0}@{1} T ON (", para.TableName, DBName));
            foreach (string key in keys)
            {
                sb.Append(string.Format(" A.{0}=T.{0} AND ", key));
            }
            sb.AppendLine("1=1) WHEN MATCHED THEN UPDATE SET ");
            for (int i = 0; i < para.Fields.Count; i++)
            {
                if (!keys.Contains(para.Fields[i].Code)) //过滤关键字，不做update
                {
                    sb.AppendLine(string.Format("A.{0}=NVL(T.{0},A.{0})", para.Fields[i].Code));
                    if (para.Fields.Skip(i + 1).Any(f => !keys.Contains(f.Code)))
                    {
                        sb.Append(",");
                    }
                    else
                    {
                        sb.Append(string.Format(" {0}", BuildWhereSql(para, "A")));
                    }
                }
            }
            sb.AppendLine(" WHEN NOT MATCHED THEN INSERT(");
            for (int i = 0; i < para.Fields.Count; i++)
            {
                sb.Append(string.Format("A.{0}", para.Fields[i].Code));
                if (i + 1 < para.Fields.Count)
                {
                    sb.Append(",");
                }
                else
                {
                    sb.Append(" ) ");
                }
            }
            sb.Append(" VALUES(");
            for (int i = 0; i < para.Fields.Count; i++)
            {
                sb.Append("T.").Append(para.Fields[i].Code);
                if (i + 1 < para.Fields.Count)
                {
                    sb.Append(",");
                }
                else
                {
                    sb.Append(string.Format(" ) {0}", BuildWhereSql(para, "T")));
                }
            }
            para.Context.Dao.ExecuteNonQuery(sb.ToString());
        }

        #endregion 数据导入方式操作

        /// <summary>
        /// 创建远程数据库连接.
        /// </summary>
        /// <param name="context">The Context Object.</param>
        /// <param name="configInfo">配置信息.</param>
        private void CreateMiddleDataBaseLink(IContext context, ConfigInfo configInfo)
        {
            // The link connects with the configured user and password to the configured host and
            // service name over TCP, and the port is fixed at 1521.
            string sql = string.Format("CREATE DATABASE LINK {4}  CONNECT TO {0} IDENTIFIED BY \"{1}\" USING '(DESCRIPTION = (ADDRESS_LIST =(ADDRESS = (PROTOCOL = TCP)(HOST = {2})(PORT = 1521)))(CONNECT_DATA =(SERVICE_NAME = {3}) ))'",
                configInfo.UserName, configInfo.PassWord, configInfo.Ip, configInfo.DataBase, DBName);
            context.Dao.ForDdlOps().DoCreate(sql);
        }

        /// <summary>
        /// 删除数据库连接.
        /// </summary>
        /// <param name="context">The Context Object.</param>
        private void DropMiddleDataBaseLink(IContext context)
        {
            // Removes the link by the same constant name that Import checks and creates.
            string sql = string.Format("DROP DATABASE LINK {0}", DBName);
            context.Dao.ForDdlOps().DoDrop(sql);
        }
    }
}
