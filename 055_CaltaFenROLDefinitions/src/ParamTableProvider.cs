/*
 * Builds the physical names of the parameter tables, their key and index names, and creates the
 * tables themselves. GetTableName maps a ParamTableType to a base name, puts "SYS_" in front, and
 * then adds "DES_", "TMP1_" or "TMP2_" for design-time or temporary copies, so one table kind can
 * exist under several physical names. GetParmaryKeyName, GetUniqueIdxName and GetIndexName derive
 * constraint and index names from strings such as those table names. CreateAllParamTable and
 * CreateTempParamTable each make one ParamTableProvider and call its CreateTable methods in a
 * fixed sequence, passing either literal names or names from GetTableName. A table created from a
 * literal is found through GetTableName only when the literal equals what GetTableName returns for
 * some type and mode.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    public partial class ParamTableProvider
    {
        /// <summary>
        /// Reads the Dao from Nep.AppUtils.CurrentContext on every call and keeps no copy here, so
        /// each caller gets whatever Dao that context holds at that moment.
        /// </summary>
        public static CaltaFen.Nep.DA.IDao GetDAO()
        {
            return Nep.AppUtils.CurrentContext.Dao;
        }
        /// <summary>
        /// Builds the name in two steps: a base name chosen by tableType, then prefixes chosen by
        /// paramType, which defaults to RunTime. For example, FieldDefine with DesignTime gives
        /// "FieldDefine", then "SYS_FieldDefine", then "DES_SYS_FieldDefine". The casing of each
        /// literal is kept as written, because nothing here converts case.
        /// </summary>
        public static string GetTableName(ParamTableType tableType, ParamType paramType = ParamType.RunTime)
        {
            string tableName;
            // Base names do not always follow the enum member names: Formula gives "formulaVar"
            // while FormulaFormula gives "Formula", TaskPlan gives "PlanTask", TaskExtendDefine
            // gives "TASKEXPANDDEFINE" and PrintTemplet gives "PRINTT".
            switch (tableType)
            {
                case ParamTableType.Formula:
                    tableName = "formulaVar";
                    break;
                case ParamTableType.DataArea:
                    tableName = "DataArea";
                    break;
                case ParamTableType.DataAreaGroup:
                    tableName = "DataAreaGroup";
                    break;
                case ParamTableType.DataAreaGroupLink:
                    tableName = "DataAreaGroupLink";
                    break;
                case ParamTableType.EntityView:
                    tableName = "EntityView";
                    break;
                case ParamTableType.FieldDefine:
                    tableName = "FieldDefine";
                    break;
                case ParamTableType.FieldGroup:
                    tableName = "FieldGroup";
                    break;
                case ParamTableType.FieldGroupLink:
                    tableName = "FieldGroupLink";
                    break;
                case ParamTableType.TableAuth:
                    tableName = "TableAuth";
                    break;
                case ParamTableType.TableDefine:
                    tableName = "TableDefine";
                    break;
                case ParamTableType.FormulaFormula:
                    tableName = "Formula";
                    break;
                case ParamTableType.FormulaScheme:
                    tableName = "FormulaScheme";
                    break;
                case ParamTableType.DataLinkDefine:
                    tableName = "DataLinkDefine";
                    break;
                case ParamTableType.DataRegionDefine:
                    tableName = "DataRegionDefine";
                    break;
                case ParamTableType.FormDefine:
                    tableName = "FormDefine";
                    break;
                case ParamTableType.FormGroup:
                    tableName = "FormGroup";
                    break;
                case ParamTableType.FormGroupLink:
                    tableName = "FormGroupLink";
                    break;
                case ParamTableType.Task:
                    tableName = "Task";
                    break;
                case ParamTableType.PrintTemplet:
                    tableName = "PRINTT";
                    break;
                case ParamTableType.PrintTempletGroup:
                    tableName = "PRINTGRP";
                    break;
                case ParamTableType.GatherTemplet:
                    tableName = "GatherTemplet";
                    break;
                // Event and SYS_EVENT both give the base name "EVENT", so the two enum values
                // resolve to the same physical table, for example "SYS_EVENT" at run time.
                case ParamTableType.Event:
                    tableName = "EVENT";
                    break;
                case ParamTableType.DeletedDataLog:
                    tableName = "DeletedDataLog";
                    break;
                case ParamTableType.TaskGroup:
                    tableName = "TaskGroup";
                    break;
                case ParamTableType.TaskPlan:
                    tableName = "PlanTask";
                    break;
                case ParamTableType.TaskType:
                    tableName = "TaskType";
                    break;
                case ParamTableType.TaskState:
                    tableName = "TaskState";
                    break;
                // These three base names already start with "sys_", and the "SYS_" prefix is still
                // added below, so SinglePointLogin at run time gives "SYS_sys_singlepointlogin".
                case ParamTableType.SinglePointLogin:
                    tableName = "sys_singlepointlogin";
                    break;
                case ParamTableType.SaveToken:
                    tableName = "sys_savetoken";
                    break;
                case ParamTableType.ApplyState:
                    tableName = "sys_applystate";
                    break;
                case ParamTableType.SubjectInfo:
                    tableName = "SYS_SUBJECTINFO";
                    break;
                case ParamTableType.TaskDepend:
                    tableName = "TASKDEPENDENCE";
                    break;
                case ParamTableType.TaskLink:
                    tableName = "TaskLink";
                    break;
                case ParamTableType.MailServers:
                    tableName = "MAILSERVERS";
                    break;
                case ParamTableType.Retrievepws:
                    tableName = "RETRIEVEPWS";
                    break;
                case ParamTableType.SplitScheme:
                    tableName = "SplitScheme";
                    break;
                case ParamTableType.DataVersion:
                    // After prefixing, this gives "SYS_DATAVERSION", the same literal that
                    // CreateAllParamTable passes when it creates the table.
                    tableName = "DATAVERSION";
                    break;
                case ParamTableType.FixedDataIncrement:
                    tableName = "FIXEDDATAINCREMENT";
                    break;
                case ParamTableType.FloatDataIncrement:
                    tableName = "FLOATDATAINCREMENT";
                    break;
                case ParamTableType.TaskPeriodDuration:
                    tableName = "TASKPERIODDURATION";
                    break;
                case ParamTableType.TaskExtendDefine:
                    tableName = "TASKEXPANDDEFINE";
                    break;
                case ParamTableType.FormulaScriptDefine:
                    tableName = "FORMULASCRIPTDEFINE";
                    break;
                case ParamTableType.DW:
                    tableName = "DW";
                    break;
                case ParamTableType.ButtonConfig:
                    tableName = "ButtonConfig";
                    break;
                case ParamTableType.EntityCheckUpScheme:
                    tableName = "EntityCheckUpScheme";
                    break;
                case ParamTableType.EntityCheckUpPublic:
                    tableName = "EntityCheckUpPublic";
                    break;
                case ParamTableType.EntityCheckUp:
                    tableName = "EntityCheckUp";
                    break;
                case ParamTableType.LoginTemplate:
                    tableName = "LoginTemplate";
                    break;
                case ParamTableType.BusinessConfig:
                    tableName = "BUSINESS_CONFIG";
                    break;
                case ParamTableType.SYS_EVENT:
                    tableName = "EVENT";
                    break;
                default:
                    // Every enum value without a case here throws NotImplementedException,
                    // whatever paramType is. A new table kind therefore needs a case in this
                    // switch before GetTableName, or any create call that uses it, can work.
                    throw new NotImplementedException("不支持的参数表类型");
            }
            // "SYS_" goes on every base name before the mode prefix, so a mode prefix always comes
            // first, as in "TMP1_SYS_Task".
            tableName = "SYS_" + tableName;
            // RunTime and any ParamType value not listed fall to the default branch and return the
            // plain "SYS_" name without a further prefix.
            switch (paramType)
            {
                case ParamType.DesignTime:
                    return "DES_" + tableName;
                case ParamType.TempTime1:
                    return "TMP1_" + tableName;
                case ParamType.TempTime2:
                    return "TMP2_" + tableName;
                default:
                    return tableName;
            }
        }
        /// <summary>
        /// Prepends "PK_" to the given name and caps the result at 30 characters. A null tableName
        /// still gives "PK_", because C# string concatenation treats null as empty.
        /// </summary>
        public static string GetParmaryKeyName(string tableName)
        {
            var pkName = "PK_" + tableName;
            // Substring keeps the first 30 characters, so any two table names that match in their
            // first 27 characters get the same key name. For example,
            // "TMP1_SYS_FORMULASCRIPTDEFINE" (28 characters) gives the 31-character
            // "PK_TMP1_SYS_FORMULASCRIPTDEFINE", which is cut to "PK_TMP1_SYS_FORMULASCRIPTDEFIN".
            // "DES_SYS_FORMULASCRIPTDEFINE" gives exactly 30 characters and is kept whole.
            if (pkName.Length > 30)
                pkName = pkName.Substring(0, 30);
            return pkName;
        }
        /// <summary>
        /// 获取唯一索引名
        /// </summary>
        /// <param name="codeName">业务字段名</param>
        /// <returns></returns>
        public static string GetUniqueIdxName(string codeName)
        {
            // Works the same way as GetParmaryKeyName but with the four-character "IDX_" prefix,
            // so only the first 26 characters of codeName survive. A 30-character codeName gives
            // 34 characters, cut back to 30, which drops its last four characters.
            var pkName = "IDX_" + codeName;
            if (pkName.Length > 30)
                pkName = pkName.Substring(0, 30);
            return pkName;
        }
        /// <summary>
        /// 获取索引名
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="indexName">索引名</param>
        /// <returns></returns>
        public static string GetIndexName(string tableName, string indexName)
        {
            // Replace removes every "SYS_" in the upper-cased name, not just a leading one, while
            // mode prefixes such as "DES_" stay. A null tableName or indexName throws
            // NullReferenceException at the first call made on it.
            var table=tableName.ToUpper().Replace("SYS_".ToUpper(),"");
            // Only the first "DEFINE" is removed, six characters at the found position. The
            // ignore-case comparison has no effect here because the name was already upper-cased.
            var index = table.IndexOf("DEFINE", StringComparison.OrdinalIgnoreCase);
            if(index>-1)
            {
                table = table.Remove(index, 6);
            }
            index = -1;
            // Everything up to and including the first underscore in indexName is dropped. A name
            // with no underscore is used whole, and a name ending in its only underscore, such as
            // "CODE_", leaves an empty suffix.
            index = indexName.IndexOf("_");
            // Unlike the other two name helpers, this result is not capped at 30 characters, and
            // no separator is placed between the table part and the suffix. For example, tableName
            // "DES_SYS_FieldDefine" with indexName "IX_Code" becomes "DES_SYS_FIELDDEFINE", then
            // "DES_FIELDDEFINE", then "DES_FIELD", and the result is "IDX_DES_FIELDCode", because
            // the suffix keeps its original case.
            var pkName = "IDX_" + table + (index > -1 ? indexName.Substring(index + 1) : indexName);
            return pkName;
        }
        /// <summary>
        /// Creates every run-time parameter table, design-time copies for a subset of them, and the
        /// service, data-packaging and task-extension tables, in one fixed sequence. The sections
        /// run in this order: check and user tables by literal name, then task, login and subject
        /// tables, then the run-time definition tables, then their design-time copies, then the
        /// service and sync tables, and then the remaining mixed tables.
        /// </summary>
        public static void CreateAllParamTable()
        {
            try
            {
                // A single provider instance handles every create call below, so any state the
                // CreateTable methods keep on the instance is shared across the whole sequence.
                var provider = new ParamTableProvider();
                // The check, user, organization, control-data and portal tables below use literal
                // names, not GetTableName, and get no design-time copy in this method.
                provider.CreateTableCheckEntity("SYS_CHECK_ENTITY");
                provider.CreateTableCheck("SYS_CHECK");
                provider.CreateTableCheckErrorExplain("SYS_CHECK_ERROREXPLAIN");
                provider.CreateTableCheckErrorInfo("SYS_CHECK_ERRORINFO");
                provider.CreateTableCheckFormula("SYS_CHECK_FORMULA");
                provider.CreateTableTaltalixConfig("SYS_JIOCONFIG");
                provider.CreateTableTaltalixScheme("SYS_TRANSFERSCHEME");
                provider.CreateTableNbTask("SYS_TRANSFERTASKCONFIG");
                provider.CreateTableUsers("SYS_USERs");
                provider.CreateTablePwdHistory("SYS_PWDHISTORY");
                provider.CreateTableRoles("SYS_ROLES");
                provider.CreateTableOrganizations("SYS_ORGANIZATIONS");
                provider.CreateTableUsersLink("SYS_USERSLINK");
                provider.CreateTableUserEntityLink("SYS_USERENTITYLINK");
                provider.CreateTableControlDataI("SYS_CONTROLDATA_I");
                provider.CreateTableControlDataS("SYS_CONTROLDATA_S");
                provider.CreateTableEntityCheckRecord("SYS_ENTITYCOUNTCHECKRECORD");
                provider.CreateTableEntityCheckResult("SYS_ENTITYCOUNTCHECKRESULT");
                // Apart from "DW" at the end, this is the only name in the sequence that does not
                // start with "SYS_".
                provider.CreateTableAreaSetting("T$_AREASETTING");
                provider.CreateTableSystemOption("SYS_OPTION");
                provider.CreateTableDataUpload("SYS_DATAUPLOAD");
                provider.CreateTablePortalTab("SYS_TABS");
                provider.CreateTablePortalModule("SYS_MODULES");
                // From here on, many names come from GetTableName with RunTime, so they match what
                // GetTableName returns for the same type. The later block repeats DataArea through
                // Task with DesignTime, which gives "DES_SYS_" names.
                provider.CreateTableDeletedDataLog(ParamTableProvider.GetTableName(ParamTableType.DeletedDataLog, ParamType.RunTime));
                //任务信息
                provider.CreateTableTaskGroup(ParamTableProvider.GetTableName(ParamTableType.TaskGroup, ParamType.RunTime));
                provider.CreateTablePlanTask(ParamTableProvider.GetTableName(ParamTableType.TaskPlan, ParamType.RunTime));
                provider.CreateTableTaskType(ParamTableProvider.GetTableName(ParamTableType.TaskType, ParamType.RunTime));
                provider.CreateTableTaskState(ParamTableProvider.GetTableName(ParamTableType.TaskState, ParamType.RunTime));
                //单点登录
                provider.CreateTableSinglePointLogin(ParamTableProvider.GetTableName(ParamTableType.SinglePointLogin, ParamType.RunTime));
                provider.CreateTableSaveToken(ParamTableProvider.GetTableName(ParamTableType.SaveToken, ParamType.RunTime));
                provider.CreateTableApplyState(ParamTableProvider.GetTableName(ParamTableType.ApplyState, ParamType.RunTime));
                //科目信息
                provider.CreateTableSubjectInfo(ParamTableProvider.GetTableName(ParamTableType.SubjectInfo, ParamType.RunTime));

                //////////////////////////////////////////////////////////////////////////
                //Create DataArea table
                provider.CreateTableDataArea(ParamTableProvider.GetTableName(ParamTableType.DataArea, ParamType.RunTime));
                //Create DataAreaGroup table
                provider.CreateTableDataAreaGroup(ParamTableProvider.GetTableName(ParamTableType.DataAreaGroup, ParamType.RunTime));
                //Create DataAreaGroupLink table
                provider.CreateDataAreaGroupLink(ParamTableProvider.GetTableName(ParamTableType.DataAreaGroupLink, ParamType.RunTime));
                //Create DataLinkDefine table
                provider.CreateTableDataLink(ParamTableProvider.GetTableName(ParamTableType.DataLinkDefine, ParamType.RunTime));
                //Create DataRegionDefine table
                provider.CreateTableDataRegion(ParamTableProvider.GetTableName(ParamTableType.DataRegionDefine, ParamType.RunTime));
                //Create EntityView table
                provider.CreateTableEntityView(ParamTableProvider.GetTableName(ParamTableType.EntityView, ParamType.RunTime));
                //Create FieldDefine table
                provider.CreateTableFieldDefine(ParamTableProvider.GetTableName(ParamTableType.FieldDefine, ParamType.RunTime));
                //Create FieldGroup table
                provider.CreateTableFieldGroup(ParamTableProvider.GetTableName(ParamTableType.FieldGroup, ParamType.RunTime));
                //Create FieldGroupLink table
                provider.CreateTableFieldGroupLink(ParamTableProvider.GetTableName(ParamTableType.FieldGroupLink, ParamType.RunTime));
                //Create FormDefine table
                provider.CreateTableFormDefine(ParamTableProvider.GetTableName(ParamTableType.FormDefine, ParamType.RunTime));
                //Create FormGroup table
                provider.CreateTableFormGroup(ParamTableProvider.GetTableName(ParamTableType.FormGroup, ParamType.RunTime));
                //Create FormGroupLink table
                provider.CreateTableFormGroupLink(ParamTableProvider.GetTableName(ParamTableType.FormGroupLink, ParamType.RunTime));
                //Create Formula table
                provider.CreateTableFormula(ParamTableProvider.GetTableName(ParamTableType.FormulaFormula, ParamType.RunTime));
                //Create FormulaScheme table
                provider.CreateTableFormulaScheme(ParamTableProvider.GetTableName(ParamTableType.FormulaScheme, ParamType.RunTime));
                //Create PrintTemplet table
                provider.CreateTablePrintTemplet(ParamTableProvider.GetTableName(ParamTableType.PrintTemplet, ParamType.RunTime));
                //Create PrintTempletGroup table
                provider.CreateTablePrintTempletGroup(ParamTableProvider.GetTableName(ParamTableType.PrintTempletGroup, ParamType.RunTime));
                //Create TableAuth table
                provider.CreateTableTableAuth(ParamTableProvider.GetTableName(ParamTableType.TableAuth, ParamType.RunTime));
                //Create TableDefine table
                provider.CreateTableTableDefine(ParamTableProvider.GetTableName(ParamTableType.TableDefine, ParamType.RunTime));
                //Create Task table
                provider.CreateTableTask(ParamTableProvider.GetTableName(ParamTableType.Task, ParamType.RunTime));
                //Create GatherTemplet table
                provider.CreateTableGatherTemplet(ParamTableProvider.GetTableName(ParamTableType.GatherTemplet, ParamType.RunTime));
                //Create Event table
                provider.CreateTableEvent(ParamTableProvider.GetTableName(ParamTableType.Event, ParamType.RunTime));
                //Create TaskLink table
                provider.CreateTableTaskLink(ParamTableProvider.GetTableName(ParamTableType.TaskLink, ParamType.RunTime));
                //Create MAILSERVERS table
                provider.CreateTableMailServers(ParamTableProvider.GetTableName(ParamTableType.MailServers, ParamType.RunTime));
                //Create RETRIEVEPWS table
                provider.CreateTableRetrievepws(ParamTableProvider.GetTableName(ParamTableType.Retrievepws, ParamType.RunTime));
                //Create SplitScheme table
                provider.CreateTableSplitScheme(ParamTableProvider.GetTableName(ParamTableType.SplitScheme, ParamType.RunTime));
                //信息定义
                provider.CreateTableProfile();
                //////////////////////////////////////////////////////////////////////////
                //Create DataArea table
                provider.CreateTableDataArea(ParamTableProvider.GetTableName(ParamTableType.DataArea, ParamType.DesignTime));
                //Create DataAreaGroup table
                provider.CreateTableDataAreaGroup(ParamTableProvider.GetTableName(ParamTableType.DataAreaGroup, ParamType.DesignTime));
                //Create DataAreaGroupLink table
                provider.CreateDataAreaGroupLink(ParamTableProvider.GetTableName(ParamTableType.DataAreaGroupLink, ParamType.DesignTime));
                //Create DataLinkDefine table
                provider.CreateTableDataLink(ParamTableProvider.GetTableName(ParamTableType.DataLinkDefine, ParamType.DesignTime));
                //Create DataRegionDefine table
                provider.CreateTableDataRegion(ParamTableProvider.GetTableName(ParamTableType.DataRegionDefine, ParamType.DesignTime));
                //Create EntityView table
                provider.CreateTableEntityView(ParamTableProvider.GetTableName(ParamTableType.EntityView, ParamType.DesignTime));
                //Create FieldDefine table
                provider.CreateTableFieldDefine(ParamTableProvider.GetTableName(ParamTableType.FieldDefine, ParamType.DesignTime));
                //Create FieldGroup table
                provider.CreateTableFieldGroup(ParamTableProvider.GetTableName(ParamTableType.FieldGroup, ParamType.DesignTime));
                //Create FieldGroupLink table
                provider.CreateTableFieldGroupLink(ParamTableProvider.GetTableName(ParamTableType.FieldGroupLink, ParamType.DesignTime));
                //Create FormDefine table
                provider.CreateTableFormDefine(ParamTableProvider.GetTableName(ParamTableType.FormDefine, ParamType.DesignTime));
                //Create FormGroup table
                provider.CreateTableFormGroup(ParamTableProvider.GetTableName(ParamTableType.FormGroup, ParamType.DesignTime));
                //Create FormGroupLink table
                provider.CreateTableFormGroupLink(ParamTableProvider.GetTableName(ParamTableType.FormGroupLink, ParamType.DesignTime));
                //Create Formula table
                provider.CreateTableFormula(ParamTableProvider.GetTableName(ParamTableType.FormulaFormula, ParamType.DesignTime));
                //Create FormulaScheme table
                provider.CreateTableFormulaScheme(ParamTableProvider.GetTableName(ParamTableType.FormulaScheme, ParamType.DesignTime));
                //Create PrintTemplet table
                provider.CreateTablePrintTemplet(ParamTableProvider.GetTableName(ParamTableType.PrintTemplet, ParamType.DesignTime));
                //Create PrintTempletGroup table
                provider.CreateTablePrintTempletGroup(ParamTableProvider.GetTableName(ParamTableType.PrintTempletGroup, ParamType.DesignTime));
                //Create TableAuth table
                provider.CreateTableTableAuth(ParamTableProvider.GetTableName(ParamTableType.TableAuth, ParamType.DesignTime));
                //Create TableDefine table
                provider.CreateTableTableDefine(ParamTableProvider.GetTableName(ParamTableType.TableDefine, ParamType.DesignTime));
                //Create Task table
                provider.CreateTableTask(ParamTableProvider.GetTableName(ParamTableType.Task, ParamType.DesignTime));
                //////////////////////////////////////////////////////////////////////////
                /*服务信息*/
                provider.CreateTableServer("SYS_SERVER");
                // The service and synchronization tables use literal names and are created only
                // once, with no design-time copy.
                provider.CreateTableSynchronization("SYS_SYNCHRONIZATION");
                provider.CreateTableSYS_SYNCHRONIZATIONGROUP("SYS_SYNCHRONIZATIONGROUP");
                provider.CreateTableSYS_SYNCHRONIZATIONLINK("SYS_SYNCHRONIZATIONLINK");
                provider.CreateTableSYS_SYNCHRONIZERECORD("SYS_SYNCHRONIZERECORD");
                provider.CreateTableSYS_PARAMDELETEHISTORY("SYS_PARAMDELETEHISTORY");
                provider.CreateTableSYS_SERVERROOTENTITYKEY("SYS_SERVERROOTENTITYKEY");
                provider.CreateTableSYS_SYNCHRONIZESERVER("SYS_SYNCHRONIZESERVER");
                provider.CreateTableSYS_TEMPSYNCHRONIZEID("SYS_TEMPSYNCHRONIZEID");
                provider.CreateTableSynchLog("SYS_SYNCHLOG");
                provider.CreateTablePublishHistory("SYS_PUBLISHHISTORY");
                provider.CreateTableServerTaskConfig("SYS_SERVERTASKCONFIG");
                provider.CreateTable_SYS_SYNINCRECORD("SYS_SYNINCRECORD");
                provider.CreateTable_SYS_AUTHORITYDELHISTORY("SYS_AUTHORITYDELHISTORY");
                provider.CreateTable_SYS_ENUMOPERATIONHISTORY("SYS_ENUMOPERATIONHISTORY");
                provider.CreateTable_SYS_GLOBALUSERS("SYS_GLOBALUSERS");
                //////////////////////////////////////////////////////////////////////////
                provider.CreateTableTaskLink(ParamTableProvider.GetTableName(ParamTableType.TaskLink, ParamType.DesignTime));
                // TaskLink and SplitScheme get their design-time copies here, apart from the main
                // design-time block. Their run-time copies were created earlier in the run-time
                // definition block.
                provider.CreateTableSplitScheme(ParamTableProvider.GetTableName(ParamTableType.SplitScheme, ParamType.DesignTime));
                //////////////////////////////////////////////////////////////////////////
                /*基础数据打包*/
                provider.CreateDataVersionTable("SYS_DATAVERSION");
                // These literals match what GetTableName returns for FixedDataIncrement and
                // FloatDataIncrement at run time, "SYS_" plus the base name.
                provider.CreateFixedIncrementTable("SYS_FIXEDDATAINCREMENT");
                provider.CreateFloatTableIncrementTable("SYS_FLOATDATAINCREMENT");
                //////////////////////////////////////////////////////////////////////////
                provider.CreateTaskPeriodDurationTable(ParamTableProvider.GetTableName(ParamTableType.TaskPeriodDuration, ParamType.DesignTime));
                // TaskPeriodDuration is created twice, the design-time copy first and then the
                // run-time one. TaskExtendDefine, just below, gets only a design-time copy.
                provider.CreateTaskPeriodDurationTable(ParamTableProvider.GetTableName(ParamTableType.TaskPeriodDuration, ParamType.RunTime));//运行时也建

                //任务表拓展定义
                provider.CreateTaskExtendDefineTable(ParamTableProvider.GetTableName(ParamTableType.TaskExtendDefine, ParamType.DesignTime));
                //公式语句定义
                provider.CreateFormulaScriptDefineTable(ParamTableProvider.GetTableName(ParamTableType.FormulaScriptDefine, ParamType.DesignTime));
                // FormulaScriptDefine gets both a "DES_SYS_" and a "SYS_" copy. A PK_ name built
                // from either one stays within 30 characters.
                provider.CreateFormulaScriptDefineTable(ParamTableProvider.GetTableName(ParamTableType.FormulaScriptDefine, ParamType.RunTime));
                //零售实体与流向实体关系表
                provider.Create_SYS_ENTITYGROUP("SYS_ENTITYGROUP");
                //流向关联规则定义表
                provider.CreateTable_SYS_ENTITYGROUPLINK("SYS_ENTITYGROUPLINK");
                // The literal "DW" has no prefix, whereas GetTableName(ParamTableType.DW) returns
                // "SYS_DW", which is a different name.
                provider.CreateTableDW("DW");



            }
            catch
            {
                // A bare throw rethrows the same exception with its original stack trace, so the
                // first create call that fails stops every call after it and passes the error to
                // the caller.
                throw;
            }
}
        /// <summary>
        /// 为零售项目建合并数据库
        /// </summary>
        /// <param name="type"></param>
        public static void CreateTempParamTable(ParamType type)
        {
            // Only the two temporary modes do anything. For RunTime or DesignTime the method
            // returns at once, creates nothing and throws nothing.
            if (type != ParamType.TempTime1 && type != ParamType.TempTime2)
                return;
            try
            { 
                // Creates only the formula-related subset, with "TMP1_" or "TMP2_" names from
                // GetTableName; for example, TempTime2 with DataArea gives "TMP2_SYS_DataArea".
                // TaskDepend is created here but not in CreateAllParamTable, while DataAreaGroup,
                // DataAreaGroupLink and TableAuth are left out.
                var provider = new ParamTableProvider();
                //需要打包的参数表以零售项目，只需考虑公式相关的参数表
                //Create DataArea table
                provider.CreateTableDataArea(ParamTableProvider.GetTableName(ParamTableType.DataArea, type));
                //Create DataLinkDefine table
                provider.CreateTableDataLink(ParamTableProvider.GetTableName(ParamTableType.DataLinkDefine, type));
                //Create DataRegionDefine table
                provider.CreateTableDataRegion(ParamTableProvider.GetTableName(ParamTableType.DataRegionDefine, type));
                //Create EntityView table
                provider.CreateTableEntityView(ParamTableProvider.GetTableName(ParamTableType.EntityView, type));
                //Create FieldDefine table
                provider.CreateTableFieldDefine(ParamTableProvider.GetTableName(ParamTableType.FieldDefine, type));
                //Create FieldGroup table
                provider.CreateTableFieldGroup(ParamTableProvider.GetTableName(ParamTableType.FieldGroup, type));
                //Create FieldGroupLink table
                provider.CreateTableFieldGroupLink(ParamTableProvider.GetTableName(ParamTableType.FieldGroupLink, type));
                //Create FormDefine table
                provider.CreateTableFormDefine(ParamTableProvider.GetTableName(ParamTableType.FormDefine, type));
                //Create FormGroup table
                provider.CreateTableFormGroup(ParamTableProvider.GetTableName(ParamTableType.FormGroup, type));
                //Create FormGroupLink table
                provider.CreateTableFormGroupLink(ParamTableProvider.GetTableName(ParamTableType.FormGroupLink, type));
                //Create Formula table
                provider.CreateTableFormula(ParamTableProvider.GetTableName(ParamTableType.FormulaFormula, type));
                //Create FormulaScheme table
                provider.CreateTableFormulaScheme(ParamTableProvider.GetTableName(ParamTableType.FormulaScheme, type));
                //Create PrintTemplet table
                provider.CreateTablePrintTemplet(ParamTableProvider.GetTableName(ParamTableType.PrintTemplet, type));
                //Create PrintTempletGroup table
                provider.CreateTablePrintTempletGroup(ParamTableProvider.GetTableName(ParamTableType.PrintTempletGroup, type));
                //Create TableDefine table
                provider.CreateTableTableDefine(ParamTableProvider.GetTableName(ParamTableType.TableDefine, type));
                //Create Task table
                provider.CreateTableTask(ParamTableProvider.GetTableName(ParamTableType.Task, type));
                //Create TaskDepend table
                provider.CreateTableTaskDepend(ParamTableProvider.GetTableName(ParamTableType.TaskDepend, type));
            }
            catch
            {
                // Rethrows unchanged, so a failing create call skips the rest of the temporary
                // tables and the error reaches the caller.
                throw;
            }
        }
    }
}
