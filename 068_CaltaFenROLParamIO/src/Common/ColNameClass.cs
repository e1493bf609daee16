/*
 * Holds the fixed names of the temporary files used by parameter import and export and, for each
 * temporary table, a list of its column names. The .TXT names all begin with TMP1_, the prefix
 * StringUtil.TableFix also holds, while the XML and batch names do not. Every list method is
 * static and builds a new List on each call, adding names in a fixed order, so a caller may change
 * its copy without affecting other callers. Most lists carry SERVERCODE and UPDATETIME; the
 * form-group link, business configuration and script lists do not.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.ParamIO.Common
{
    public class ColNameClass
    {
        #region 临时文件名称定义
        /// <summary>
        /// xml文件名称
        /// </summary>
        public const string ImputXml = "paramdef.xml";

        /// <summary>
        /// bat批处理文件名
        /// </summary>
        public const string Imputbat = "Execute.bat";

        /// <summary>
        /// 加载任务
        /// </summary>
        public const string ImputTask = "TMP1_SYS_TASK.TXT";

        /// <summary>
        /// Task-link temporary file name; it has no summary like its neighbours but follows the
        /// same upper-case TMP1_SYS_ pattern and .TXT ending.
        /// </summary>
        public const string ImputTaskLink = "TMP1_SYS_TASKLINK.TXT";

        /// <summary>
        /// 加载数据表
        /// </summary>
        public const string ImputTableDefine = "TMP1_SYS_TABLEDEFINE.TXT";

        /// <summary>
        /// /加载数据项
        /// </summary>
        public const string ImputField = "TMP1_SYS_FIELDDEFINE.TXT";
        /// <summary>
        /// Field-group temporary file name, in the same upper-case TMP1_SYS_ form as the others.
        /// </summary>
        public const string ImputFieldGroup = "TMP1_SYS_FIELDGROUP.TXT";
        /// <summary>
        /// Unlike the other TMP1_ names, this one mixes case (FIELDGroupLink), so on a
        /// case-sensitive file system or in an ordinal comparison it must be used exactly as
        /// written.
        /// </summary>
        public const string ImputFieldGroupLink = "TMP1_SYS_FIELDGroupLink.TXT";
        /// <summary>
        /// 加载将数据表单
        /// </summary>
        public const string ImputForm = "TMP1_SYS_FORMDEFINE.TXT";
        /// <summary>
        /// 加载报表分组信息
        /// </summary>
        public const string ImputFormGroup = "TMP1_SYS_FORMGROUP.TXT";
        /// <summary>
        /// 加载报表分组连接信息
        /// </summary>
        public const string ImputFormGroupLink = "TMP1_SYS_FORMGROUPLINK.TXT";
        /// <summary>
        /// 加载公式信息
        /// </summary>
        public const string ImputFormula = "TMP1_SYS_FORMULA.TXT";
        /// <summary>
        /// 加载公式方案
        /// </summary>
        public const string ImputFormulaScheme = "TMP1_SYS_FORMULASCHEME.TXT";
        /// <summary>
        /// 加载打印组信息
        /// </summary>
        public const string ImputGRP = "TMP1_SYS_PRINTGRP.TXT";
        /// <summary>
        /// 加载打印模板信息
        /// </summary>
        public const string ImputPrint = "TMP1_SYS_PRINTT.TXT";
        /// <summary>
        /// 加载实体视图
        /// </summary>
        public const string ImputEntityView = "TMP1_SYS_ENTITYVIEW.TXT";
        /// <summary>
        /// 加载数据区域
        /// </summary>
        public const string ImputDataRegion = "TMP1_SYS_DATAREGIONDEFINE.TXT";
        /// <summary>
        /// 加载数据链接
        /// </summary>
        public const string ImputDataLink = "TMP1_SYS_DATALINKDEFINE.TXT";
        /// <summary>
        /// 加载系统配置
        /// </summary>
        public const string InputConfig = "TMP1_SYS_BUSINESS_CONFIG.TXT";
        /// <summary>
        /// 加载公式脚本
        /// </summary>
        public const string InputScript = "TMP1_SYS_FORMULASCRIPTDEFINE.TXT";
        #endregion

        #region 各临时表所需要的字段

        /// <summary>
        /// 数据表的列
        /// </summary>
        public static List<string> getTableDefineCol()
        {
            // Builds 24 names: the TD_ definition columns, then SERVERCODE and UPDATETIME, then
            // two lower-case dimension columns, so a reader that goes by position finds
            // td_dimension_name at index 22 and td_dimension_list at index 23.
            List<string> retList = new List<string>();
            retList.Add("TD_ID");
            retList.Add("TD_TaskId");
            retList.Add("TD_TITLE");
            retList.Add("TD_ORDER");
            retList.Add("TD_Code");
            retList.Add("TD_DESC");
            retList.Add("TD_TABLE_NAME");
            retList.Add("TD_TABLE_KIND");
            retList.Add("TD_USE_DATAAREAS");
            retList.Add("TD_ALLOW_BALANCE");
            retList.Add("TD_HUGEREC");
            retList.Add("TD_OWN_GRPID");
            retList.Add("TD_GATHER_TYPE");
            retList.Add("TD_ROWID");
            retList.Add("TD_PERIODID");
            retList.Add("TD_BIZKEY_FDS");
            retList.Add("TD_VERSION");
            retList.Add("TD_NEED_SYNC");
            retList.Add("TD_DictStruct");
            retList.Add("TD_SupportDataVer");
            retList.Add("SERVERCODE");
            retList.Add("UPDATETIME");
            //列维补充上去的字段
            retList.Add("td_dimension_name");
            retList.Add("td_dimension_list");
            return retList;
        }

        /// <summary>
        /// 数据项的列
        /// </summary>
        public static List<string> getFieldCol()
        {
            // Builds 29 names for field rows; the list has no task column, only FD_OWN_TABLEID,
            // and FD_ID sits at index 0 with SERVERCODE and UPDATETIME as the final two.
            List<string> retList = new List<string>();
            retList.Add("FD_ID");
            retList.Add("FD_TITLE");
            retList.Add("FD_CODE");
            retList.Add("FD_DESC");
            retList.Add("FD_TYPE");
            retList.Add("FD_SIZE");
            retList.Add("FD_NULLABLE");
            retList.Add("FD_FIXEDSIZE");
            retList.Add("FD_GLBUNIQUE");
            retList.Add("FD_Temp");
            retList.Add("FD_ISMONEY");
            retList.Add("FD_NEEDSYNC");
            retList.Add("FD_DIGITS");
            retList.Add("FD_VALUETYPE");
            retList.Add("FD_GATHERTYPE");
            retList.Add("FD_ALLOWTMPCODE");
            retList.Add("FD_ALLOWMULTSEL");
            retList.Add("FD_LEAFONLY");
            retList.Add("FD_SHOWFORMAT");
            retList.Add("FD_DEF_VALUE");
            retList.Add("FD_VERTITY");
            retList.Add("FD_CALC"); ;
            retList.Add("FD_OWN_TABLEID");
            retList.Add("FD_REF_Field");
            retList.Add("FD_TABLE_NAME");
            retList.Add("FD_FIELD_NAME"); ;
            retList.Add("FD_ORDER");
            retList.Add("SERVERCODE");
            retList.Add("UPDATETIME");
            return retList;
        }

        /// <summary>
        /// 数据项分组的列
        /// </summary>
        public static List<string> getFieldGroupCol()
        {
            // Builds 8 names for field groups; FG_TaskId is the second entry, and SERVERCODE and
            // UPDATETIME close the list as in the table and field lists.
            List<string> retList = new List<string>();
            retList.Add("FG_ID");
            retList.Add("FG_TaskId");
            retList.Add("FG_PID");
            retList.Add("FG_ORDER");
            retList.Add("FG_TITLE");
            retList.Add("FG_DESC");
            retList.Add("SERVERCODE");
            retList.Add("UPDATETIME");
            return retList;
        }

        /// <summary>
        /// 报表的列
        /// </summary>
        public static List<string> getFormCol()
        {
            // Builds 22 names that open with the lower-case fm_binarydata and fm_xlsdata, so FM_ID
            // is at index 2, not 0; four more lower-case fm_ columns follow UPDATETIME, ending
            // with fm_big_data_changed.
            List<string> retList = new List<string>();
            retList.Add("fm_binarydata");
            retList.Add("fm_xlsdata");
            retList.Add("FM_ID");
            retList.Add("FM_TASKID");
            retList.Add("FM_TITLE");
            retList.Add("FM_ORDER");
            retList.Add("FM_CODE");
            retList.Add("FM_SUBTITLE");
            retList.Add("FM_DESC");
            retList.Add("FM_SERIALNUMBER");
            retList.Add("FM_UNIT");
            retList.Add("FM_CONDITION");
            retList.Add("FM_FILLGUID");
            retList.Add("fm_textdata");
            retList.Add("FM_VERSIONFLAG");
            retList.Add("FM_FORMTYPE");
            retList.Add("SERVERCODE");
            retList.Add("UPDATETIME");
            retList.Add("fm_fetchcondition");
            retList.Add("fm_analdata");
            retList.Add("fm_formulashare");
            retList.Add("fm_big_data_changed");
            return retList;
        }

        /// <summary>
        /// 公式列
        /// </summary>
        public static List<string> getFormulaCol()
        {
            // Builds 18 names; FML_SchemeID and FML_FormID sit at indexes 3 and 4, and two
            // lower-case fml_ columns follow UPDATETIME at the end.
            List<string> retList = new List<string>();
            retList.Add("FML_ID");
            retList.Add("FML_Order");
            retList.Add("FML_Title");
            retList.Add("FML_SchemeID");
            retList.Add("FML_FormID");
            retList.Add("FML_Code");
            retList.Add("FML_Expression");
            retList.Add("FML_Descripton");
            retList.Add("FML_DataItems");
            retList.Add("FML_AdjustItems");
            retList.Add("FML_AutoExecute");
            retList.Add("FML_UseCalculate");
            retList.Add("FML_CheckType");
            retList.Add("FML_UseBalance");
            retList.Add("SERVERCODE");
            retList.Add("UPDATETIME");
            retList.Add("fml_formulalevelcode");
            retList.Add("fml_submitcheckstrategy");
            return retList;
        }

        /// <summary>
        /// 任务列
        /// </summary>
        public static List<string> getTaskDefineCol()
        {
            // Builds 20 names: 13 TSK_ columns, then SERVERCODE and UPDATETIME at indexes 13 and
            // 14, then five more task columns, the last two in lower case.
            List<string> retList = new List<string>();
            retList.Add("TSK_ID");
            retList.Add("TSK_Order");
            retList.Add("TSK_Title");
            retList.Add("TSK_Description");
            retList.Add("TSK_MasterEntitiesID");
            retList.Add("TSK_FromPeriod");
            retList.Add("TSK_ToPeriod");
            retList.Add("TSK_RunOptions");
            retList.Add("TSK_FILEFIX");
            retList.Add("TSK_WorkingGuide");
            retList.Add("TSK_TaskSign");
            retList.Add("TSK_SUBMITCHECKLV");
            retList.Add("TSK_PERIODOFFSET");
            retList.Add("SERVERCODE");
            retList.Add("UPDATETIME");
            retList.Add("TSK_GROUP_NAME");
            retList.Add("TSK_USEANAL");
            retList.Add("TSK_ANALSOURETASKID");
            retList.Add("tsk_extension_prop");
            retList.Add("tsk_big_data_changed");
            return retList;
        }
        /// <summary>
        /// 任务连接信息首先页面的列
        /// </summary>
        public static List<string> getTaskLinkDefineCol()
        {
            // Builds 13 names: nine TR_ columns, then SERVERCODE and UPDATETIME, then the
            // lower-case tr_linkperiod and tr_desc at indexes 11 and 12.
            List<string> retList = new List<string>();
            retList.Add("TR_ID");
            retList.Add("TR_CODE");
            retList.Add("TR_STASKID");
            retList.Add("TR_TTASKID");
            retList.Add("TR_SDACODE");
            retList.Add("TR_TDACODE");
            retList.Add("TR_PRRIODOFFISET");
            retList.Add("TR_CFORMULA");
            retList.Add("TR_TFORMULA");
            retList.Add("SERVERCODE");
            retList.Add("UPDATETIME");
            retList.Add("tr_linkperiod");
            retList.Add("tr_desc");
            return retList;
        }

        /// <summary>
        /// 报表分组的列
        /// </summary>
        public static List<string> getFormGroupCol()
        {
            // Builds 9 names: seven FMGP_ columns, including FMGP_PARENTID, followed by SERVERCODE
            // and UPDATETIME.
            List<string> retList = new List<string>();
            retList.Add("FMGP_ID");
            retList.Add("FMGP_TASKID");
            retList.Add("FMGP_PARENTID");
            retList.Add("FMGP_ORDER");
            retList.Add("FMGP_TITLE");
            retList.Add("FMGP_CODE");
            retList.Add("FMGP_DESC");
            retList.Add("SERVERCODE");
            retList.Add("UPDATETIME");
            return retList;

        }

        /// <summary>
        /// 报表分组连接信息的列
        /// </summary>
        public static List<string> getFormGroupLinkCol()
        {
            // Builds only the two lower-case link columns gl_groupId and gl_formId, with no
            // SERVERCODE or UPDATETIME, so code that expects those two columns in every list must
            // treat this one apart.
            List<string> retList = new List<string>();
            retList.Add("gl_groupId");
            retList.Add("gl_formId");
            return retList;
        }

        /// <summary>
        /// 数据区域的列
        /// </summary>
        public static List<string> getDataRegionCol()
        {
            // Builds 22 names in lower camel case with the dr_ prefix; the four region bounds sit
            // at indexes 9 to 12, and SERVERCODE and UPDATETIME stay upper case at the end.
            List<string> retList = new List<string>();

            retList.Add("dr_id");
            retList.Add("dr_order");
            retList.Add("dr_title");
            retList.Add("dr_formId");
            retList.Add("dr_regionKind");
            retList.Add("dr_singleTableID");
            retList.Add("dr_fullDeleteByForm");
            retList.Add("dr_formHasDataProof");
            retList.Add("dr_listPageSize");
            retList.Add("dr_regionLeft");
            retList.Add("dr_regionTop");
            retList.Add("dr_regionRight");
            retList.Add("dr_regionBottom");
            retList.Add("dr_bindingExpression");
            retList.Add("dr_filterCondition");
            retList.Add("dr_inputOrderFieldId");
            retList.Add("dr_sortFieldsList");
            retList.Add("dr_RowsInFloatRegion");
            retList.Add("dr_GatherFields");
            retList.Add("dr_GetherSetting");
            retList.Add("SERVERCODE");
            retList.Add("UPDATETIME");
            return retList;
        }

        /// <summary>
        /// 数据链接的列
        /// </summary>
        public static List<string> getDataLinkCol()
        {
            // Builds 19 names; dl_posX and dl_posY sit at indexes 6 and 7, dl_colNum and dl_rowNum
            // at 8 and 9, and three lower-case condition and filter columns follow UPDATETIME.
            List<string> retList = new List<string>();

            retList.Add("dl_id");
            retList.Add("dl_order");
            retList.Add("dl_title");
            retList.Add("dl_dataRegionId");
            retList.Add("dl_linkExpression");
            retList.Add("dl_bindingExpression");
            retList.Add("dl_posX");
            retList.Add("dl_posY");
            retList.Add("dl_colNum");
            retList.Add("dl_rowNum");
            retList.Add("dl_selectorViewId");
            retList.Add("dl_editMode");
            retList.Add("dl_enumStyle");
            retList.Add("dl_formMaked");
            retList.Add("SERVERCODE");
            retList.Add("UPDATETIME");
            retList.Add("dl_userowcond");
            retList.Add("dl_usecolcond");
            retList.Add("dl_filterenumbyauth");
            return retList;
        }

        /// <summary>
        /// 实体视图的列
        /// </summary>
        /// <returns></returns>
        public static List<string> getEntityViewCol()
        {
            // Builds 15 names, thirteen EV_ columns followed by SERVERCODE and UPDATETIME, with no
            // lower-case columns after them, unlike the form or task lists.
            List<string> retList = new List<string>();
            retList.Add("EV_ID");
            retList.Add("EV_ORDER");
            retList.Add("EV_TITLE");
            retList.Add("EV_TABLEID");
            retList.Add("EV_ISDEF");
            retList.Add("EV_IconId");
            retList.Add("EV_CAP_FDS");
            retList.Add("EV_P_POINTER");
            retList.Add("EV_P_PRECODE");
            retList.Add("EV_SORT_FDS");
            retList.Add("EV_ROW_FILTER");
            retList.Add("EV_CACHE_MODE");
            retList.Add("EV_ALLOW_SIGN");
            retList.Add("SERVERCODE");
            retList.Add("UPDATETIME");
            return retList;
        }

        /// <summary>
        /// 公式方案列
        /// </summary>
        public static List<string> getFormulaSchemeCol()
        {
            // Builds 13 names; here FS_Description comes before FS_Title, the reverse of the task
            // list, which matters to any reader that maps columns by position.
            List<string> retList = new List<string>();
            retList.Add("FS_ID");
            retList.Add("FS_Order");
            retList.Add("FS_Description");
            retList.Add("FS_Title");
            retList.Add("FS_TaskID");
            retList.Add("FS_AutoExecute");
            retList.Add("FS_UseCalculate");
            retList.Add("FS_UseCheck");
            retList.Add("FS_UseBalance");
            retList.Add("FS_UseFinacial");
            retList.Add("FS_ListInMenu");
            retList.Add("SERVERCODE");
            retList.Add("UPDATETIME");
            return retList;
        }

        /// <summary>
        /// 打印组列
        /// </summary>
        public static List<string> getPrintGroupCol()
        {
            // Builds 14 names; entries six and seven carry the PT_ prefix inside this PG_ list and
            // must be used as written, and pg_taskid comes last.
            List<string> retList = new List<string>();
            retList.Add("PG_ID");
            retList.Add("PG_ORDER");
            retList.Add("PG_PID");
            retList.Add("PG_TITLE");
            retList.Add("PG_CURGROUP");
            retList.Add("PT_DESCRIPTION");
            retList.Add("PT_VERSION");
            retList.Add("PG_PrintData");

            retList.Add("SERVERCODE");
            retList.Add("UPDATETIME");
            retList.Add("pg_activecondition");
            retList.Add("pg_big_data_changed");
            retList.Add("pg_gathercover_data");
            retList.Add("pg_taskid");
            return retList;
        }

        /// <summary>
        /// 打印模板
        /// </summary>
        public static List<string> getPrintCol()
        {
            // Builds 10 names; PT_GROUP_ID and PT_FORM_ID sit at indexes 2 and 4, and the single
            // lower-case pt_big_data_changed follows UPDATETIME.
            List<string> retList = new List<string>();
            retList.Add("PT_ID");
            retList.Add("PT_ORDER");
            retList.Add("PT_GROUP_ID");
            retList.Add("PT_TITLE");
            retList.Add("PT_FORM_ID");
            retList.Add("PT_PRINT_DATA");
            retList.Add("PT_PPRINT_LABELS");
            retList.Add("SERVERCODE");
            retList.Add("UPDATETIME");
            retList.Add("pt_big_data_changed");
            return retList;
        }

        /// <summary>
        /// 业务配置列
        /// </summary>
        public static List<string> getConfigCol()
        {
            // Builds 6 CFG_ names with no SERVERCODE or UPDATETIME; CFG_CONFIG and CFG_CONFIGKEY
            // are separate entries at indexes 3 and 4.
            List<string> retList = new List<string>();
            retList.Add("CFG_ID");
            retList.Add("CFG_TASKID");
            retList.Add("CFG_DESC");
            retList.Add("CFG_CONFIG");
            retList.Add("CFG_CONFIGKEY");
            retList.Add("CFG_CATEGORY");
            return retList;
        }

        /// <summary>
        /// 公式脚本列
        /// </summary>
        public static List<string> getScriptCol()
        {
            // Builds just FSD_TASKID and FSD_SCRIPT, in that order, with no id, SERVERCODE or
            // UPDATETIME column.
            List<string> retList = new List<string>();
            retList.Add("FSD_TASKID");
            retList.Add("FSD_SCRIPT");
            return retList;
        }

        #endregion
    }
}
