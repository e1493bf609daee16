/*
 * Holds string constants that name database tables, their columns and their sequences, plus small
 * fragments for writing SQL. Most groups give a table name first and then the column names for
 * that table. Several column strings repeat across groups with identical values, such as Cccs_Id,
 * Ccsi_Id, Td_Id and DWZDM. Every member is const, so each value is copied into the assemblies
 * that reference it, and changing a value means recompiling those assemblies.
 */
namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 表，视图字段常量类
    /// </summary>
    public class CfsTableFieldConst
    {
        /// <summary>
        /// These are lower-case words for reading a sequence's next or current value, plus the
        /// table name such a select runs against. Combine them with one of the SEQ_ names below.
        /// </summary>
        public const string Seq_Sys_NextVal = "nextval";
        public const string Seq_Sys_CurrVal = "currval";
        public const string Seq_Sys_Dual = "dual";
        /// <summary>
        /// This colon goes in front of a parameter name to form a placeholder in SQL text, so a
        /// column name X becomes ":X".
        /// </summary>
        public const string SQL_PARAM_MARK = ":";

        #region 常用表结构和字段名定义
        /// <summary>
        /// This holds the text "PK_", which is meant to be put in front of another name rather than
        /// used as a column by itself.
        /// </summary>
        public const string PRE_PK_FIELD = "PK_";

        /// <summary>
        /// Most sequence names are "seq_" plus the upper-cased table name; for example,
        /// SEQ_CLDRULES matches CLDRulesTableName "CFS_CLDRules". SEQ_SEGMENTRPTDETAIL,
        /// SEQ_SEGMENTRPTQC and SEQ_SEGMENTRPTQCITEM follow the shorter table names SRDetail,
        /// QUERYCALIBER and QUERYCALIBERITEM instead.
        /// </summary>
        public const string SEQ_CLDCOMPANIES = "seq_CFS_CLDCOMPANIES";
        public const string SEQ_CLDCOMPSOLUTION = "seq_CFS_CLDCOMPSOLUTION";
        public const string SEQ_CLDRULEDETAIL = "seq_CFS_CLDRULEDETAIL";
        public const string SEQ_CLDRULEGROUP = "seq_CFS_CLDRULEGROUP";
        public const string SEQ_CLDRULES = "seq_CFS_CLDRULES";
        public const string SEQ_CLDSYSINFO = "seq_CFS_CLDSYSINFO";
        public const string SEQ_CLDTABLELIST = "seq_CFS_CLDTABLELIST";
        public const string SEQ_COMMONSIDETAIL = "seq_CFS_COMMONSIDETAIL";
        public const string SEQ_COMMONSUBITEM = "seq_CFS_COMMONSUBITEM";
        public const string SEQ_COMPCLDSTATUS = "seq_CFS_COMPCLDSTATUS";
        public const string SEQ_CTTSUBITEMS = "seq_CFS_CTTSUBITEMS";
        public const string SEQ_INDERECTCOMP = "seq_CFS_INDERECTCOMP";
        public const string SEQ_LINKTASKINFO = "seq_CFS_LINKTASKINFO";
        public const string SEQ_SEGMENTRPT = "seq_CFS_SEGMENTRPT";
        public const string SEQ_SEGMENTRPTDETAIL = "seq_CFS_SRDETAIL";
        public const string SEQ_SEGMENTRPTQC = "seq_CFS_QUERYCALIBER";
        public const string SEQ_SEGMENTRPTQCITEM = "seq_CFS_QUERYCALIBERITEM";
        public const string SEQ_WORKPAPERTABLE = "seq_CFS_WORKPAPERTABLE";
        public const string SEQ_WPTDETAIL = "seq_CFS_WPTDETAIL";
        /// <summary>
        /// Unlike the sequences above, this name is all lower case, like SegmentRptContentTableName
        /// "cfs_srcontent".
        /// </summary>
        public const string SEQ_CFS_SRCONTENT = "seq_cfs_srcontent";

        /// <summary>
        /// 合并规则表
        /// </summary>
        public const string CT_CFS_T1_CODE = "Cfs_T1_Code";
        /// <summary>
        /// This group lists column strings only, with no table-name constant of its own. Every
        /// Cfs_T1_ value keeps that exact prefix.
        /// </summary>
        public const string CT_CFS_T1_TITLE = "Cfs_T1_Title";
        public const string CT_CFS_T1_LEVEL = "Cfs_T1_Level";
        public const string CT_CFS_T1_METHOD = "Cfs_T1_Method";
        public const string CT_CFS_T1_PARENT = "Cfs_T1_Parent";
        public const string CT_CFS_T1_ENABLED = "Cfs_T1_Enabled";
        public const string CT_CFS_T1_DIRECT = "Cfs_T1_Direct";
        public const string CT_CFS_T1_ENDPRDFIELD = "Cfs_T1_Endprdfield";
        public const string CT_CFS_T1_FROMPRDFIELD = "Cfs_T1_Fromprdfield";
        public const string CT_CFS_T1_SUBTYPE = "Cfs_T1_Subtype";
        public const string CT_CFS_T1_ENUMTYPE = "Cfs_T1_EnumType";
        /// <summary>
        /// These version-range columns are listed with the Cfs_T1_ columns but carry no table
        /// prefix.
        /// </summary>
        public const string SYS_VER_BEGIN = "Sys_Ver_Begin";
        public const string SYS_VER_END = "Sys_Ver_End";

        /// <summary>
        /// 纳入合并范围公司列表
        /// </summary>
        public const string CldCompaniesTableName = "CFS_CldCompanies";
        /// <summary>
        /// Cccs_Id is the same string as CCSN_CCCS_ID and CCS_CCCS_ID, so any of the three
        /// constants produces the same SQL text.
        /// </summary>
        public const string CC_CCCP_ID = "Cccp_Id";
        public const string CC_CCCS_ID = "Cccs_Id";
        /// <summary>
        /// The value uses the Cccm_ prefix, while the rest of this group uses Cccp_ or Cccs_.
        /// </summary>
        public const string CC_CCCM_COMPCODE = "Cccm_Compcode";
        public const string CC_CCCP_PARENTCODE = "Cccp_Parentcode";
        public const string CC_CCCP_SELFCOMP = "Cccp_Selfcomp";
        public const string CC_CCCP_INCODE = "Cccp_Incode";
        public const string CC_CCCP_MARGINCOMP = "Cccp_Margincomp";
        public const string CC_CCCP_ORDER = "Cccp_Order";
        public const string CC_CCCP_AUTOCHILDREN = "Cccp_Autochildren";
        public const string CC_CCCP_INVESTTYPE = "Cccp_Investtype";

        /// <summary>
        /// 合并范围方案表
        /// </summary>
        public const string CldCompSolutionTableName = "CFS_CldCompSolution";
        /// <summary>
        /// 合并范围方案表列
        /// </summary>
        public const string CCSN_CCCS_ID = "Cccs_Id";
        public const string CCSN_CCCS_TITLE = "Cccs_Title";
        public const string CCSN_TSK_ID = "Tsk_Id";
        /// <summary>
        /// The period pair here is Cccs_Fromperiod and Cccs_Toperiod. The system-info group below
        /// writes its pair in upper case as CCSI_FROMPERIOD and CCSI_TOPERIOD.
        /// </summary>
        public const string CCSN_CCCS_FROMPERIOD = "Cccs_Fromperiod";
        public const string CCSN_CCCS_TOPERIOD = "Cccs_Toperiod";

        /// <summary>
        /// 合并规则条件明细表
        /// </summary>
        public const string CldRuleDetailTableName = "CFS_CldRuleDetail";
        /// <summary>
        /// CRD_CCR_ID holds Ccr_Id, the same string as CLDR_CCR_ID in the rules group.
        /// </summary>
        public const string CRD_CCRD_ID = "Ccrd_Id";
        public const string CRD_CCR_ID = "Ccr_Id";
        public const string CRD_CCRD_SUBCODE = "Ccrd_Subcode";
        public const string CRD_CCRD_DIRECT = "Ccrd_Direct";
        public const string CRD_CCRD_FORMULA = "Ccrd_Formula";
        public const string CRD_CCRD_RANGE = "Ccrd_Range";
        /// <summary>
        /// DWZDM carries no table prefix. It recurs with the identical value in the CSD_, CSIM_,
        /// CCS_, IEC_, CCT_ and ICT_ groups.
        /// </summary>
        public const string CRD_DWZDM = "DWZDM";
        public const string CRD_TD_ID = "Td_Id";
        /// <summary>
        /// The constant's name says PRODCTCODE, but the string that reaches SQL is
        /// Ccrd_ProductCode.
        /// </summary>
        public const string CRD_CCRD_PRODCTCODE = "Ccrd_ProductCode";
        public const string CRD_CCRD_ORDER = "Ccrd_Order";

        /// <summary>
        /// 合并规则组表
        /// </summary>
        public const string CldRuleGroupTableName = "CFS_CldRuleGroup";
        /// <summary>
        /// Every rule-group column value is upper case. CCRG_ID differs from CLDR_CCRG_ID's
        /// "Ccrg_Id" only in letter case.
        /// </summary>
        public const string CRG_CCRG_ID = "CCRG_ID";
        public const string CRG_CCSI_ID = "CCSI_ID";
        public const string CRG_CCRG_PARENT = "CCRG_PARENT";
        public const string CRG_CCRG_TITLE = "CCRG_TITLE";
        public const string CRG_CCRG_DESC = "CCRG_DESC";
        public const string CRG_CCRG_ORDER = "CCRG_ORDER";

        /// <summary>
        ///合并规则表
        /// </summary>
        public const string CLDRulesTableName = "CFS_CLDRules";
        /// <summary>
        /// CLDR_CCRG_ID matches the rule-group key letter for letter, apart from case.
        /// </summary>
        public const string CLDR_CCR_ID = "Ccr_Id";
        public const string CLDR_CCRG_ID = "Ccrg_Id";
        public const string CLDR_CCR_TITLE = "Ccr_Title";
        public const string CLDR_CCR_DESC = "Ccr_Desc";
        /// <summary>
        /// The value keeps the spelling Ccr_Methed; SQL receives the string, not the constant's
        /// name.
        /// </summary>
        public const string CLDR_CCR_METHED = "Ccr_Methed";
        public const string CLDR_CCR_MAXCTTMGNTYPE = "Ccr_Maxcttmgntype";

        /// <summary>
        /// CCR_SICTTTYPE is written in upper case, while the surrounding values are mixed case.
        /// </summary>
        public const string CLDR_CCR_SICTTTYPE = "CCR_SICTTTYPE";
        public const string CLDR_CCR_MAXCTTMGN = "Ccr_Maxcttmgn";
        public const string CLDR_CCR_CONDITION = "Ccr_Condition";
        public const string CLDR_CCR_CTTMODE = "Ccr_Cttmode";
        public const string CLDR_CCR_SINGLECTT = "Ccr_Singlectt";
        /// <summary>
        /// Ccr_Doublecct and Ccr_Singlectt must be used exactly as spelled. Build SQL from these
        /// constants rather than retyping the strings.
        /// </summary>
        public const string CLDR_CCR_DOUBLECCT = "Ccr_Doublecct";
        public const string CLDR_CCR_ISENABLE = "Ccr_Isenable";
        public const string CLDR_CCR_ORDER = "Ccr_Order";
        /// <summary>
        /// This constant lacks the CLDR_ prefix that every other constant in this group carries.
        /// </summary>
        public const string CCR_ALLOWSINGLEACCOUNT = "CCR_ALLOWSINGLEACCOUNT";

        /// <summary>
        /// 合并系统信息表
        /// </summary>
        public const string CldSysInfoTableName = "CFS_CldSysInfo";
        /// <summary>
        /// Ccsi_Id recurs as the same string in the CSD_, CSIM_, CSI_, SR_ and WPT_ groups.
        /// CRG_CCSI_ID differs from it only in case, as CCSI_ID.
        /// </summary>
        public const string CSIF_CCSI_ID = "Ccsi_Id";
        public const string CSIF_CCSI_TITLE = "Ccsi_Title";
        public const string CSIF_CCSI_DESC = "Ccsi_Desc";
        public const string CSIF_CCSI_ORDER = "Ccsi_Order";
        public const string CSIF_CCSI_OPTIONS = "Ccsi_Options";
        public const string CSIF_TD_ID = "Td_Id";
        public const string CSIF_TSK_ID = "Tsk_Id";
        /// <summary>
        /// CSIF_CCSI_ENDPERIOD holds CCSI_TOPERIOD, so the column string says TOPERIOD, not
        /// ENDPERIOD.
        /// </summary>
        public const string CSIF_CCSI_FROMPERIOD = "CCSI_FROMPERIOD";
        public const string CSIF_CCSI_ENDPERIOD = "CCSI_TOPERIOD";

        /// <summary>
        /// 执行合并过程时保存可进行合并的表列表
        /// </summary>
        public const string CldTableListTableName = "CFS_CldTableList";
        /// <summary>
        /// Td_Id here is the same string as CRD_TD_ID and CSIF_TD_ID.
        /// </summary>
        public const string CTL_TD_ID = "Td_Id";
        public const string CTL_CCTL_TABLETYPE = "Cctl_Tabletype";
        public const string CTL_FM_ID = "Fm_Id";
        /// <summary>
        /// CTL_DL_ID holds Dr_Id, so SQL built with this constant addresses the Dr_Id column.
        /// </summary>
        public const string CTL_DL_ID = "Dr_Id";

        /// <summary>
        /// 执行抽取时保存公共事项金额
        /// </summary>
        public const string CommonSiDetailTableName = "CFS_CommonSiDetail";
        /// <summary>
        /// The subject-code value is spelled Ccsid_Sujectcode and must be used as written.
        /// Direction, money and description use the same Ccsid_ prefix.
        /// </summary>
        public const string CSD_CCSI_ID = "Ccsi_Id";
        public const string CSD_DWZDM = "DWZDM";
        public const string CSD_CCSID_SUJECTCODE = "Ccsid_Sujectcode";
        public const string CSD_CCSID_DIRECT = "Ccsid_Direct";
        public const string CSD_CCSID_MONEY = "Ccsid_Money";
        public const string CSD_CCSID_DESC = "Ccsid_Desc";

        /// <summary>
        /// 公共事项 项目定义表
        /// </summary>
        public const string CommonSubItemTableName = "CFS_CommonSubItem";
        public const string CSIM_CCSI_ID = "Ccsi_Id";
        public const string CSIM_CCSI_TITLE = "Ccsi_Title";
        public const string CSIM_DWZDM = "DWZDM";
        public const string CSIM_CCSI_ORDER = "Ccsi_Order";
        /// <summary>
        /// SI_ID is upper case and has no Ccsi_ prefix, unlike the other columns in this group.
        /// </summary>
        public const string CSIM_SI_ID = "SI_ID";


        /// <summary>
        /// 合并状态
        /// </summary>
        public const string CompCldStatusTableName = "CFS_CompCldStatus";
        /// <summary>
        /// This status group combines the shared strings Cccs_Id and DWZDM with a current-period
        /// column and three separate status columns: Calcstatus, Cldstatus and Cctstatus.
        /// </summary>
        public const string CCS_CCCS_ID = "Cccs_Id";
        public const string CCS_DWZDM = "DWZDM";
        public const string CCS_CCCT_CURPERIOD = "Ccct_Curperiod";
        public const string CCS_CCCT_CALCSTATUS = "Ccct_Calcstatus";
        public const string CCS_CCCT_CLDSTATUS = "Ccct_Cldstatus";
        public const string CCS_CCCT_CCTSTATUS = "Ccct_Cctstatus";

        /// <summary>
        /// UKEY, Cccs_Time and Cccs_Rules belong to the same status group, yet they use different
        /// prefixes from the Ccct_ columns.
        /// </summary>
        public const string CCS_UKEY = "UKEY";
        public const string CCS_CCCS_TIME = "Cccs_Time";
        public const string CCS_CCCS_RULES = "Cccs_Rules";

        /// <summary>
        /// 保存抵消后余额表
        /// </summary>
        public const string CttSubItemsTableName = "CFS_CttSubItems";
        /// <summary>
        /// Ccss_Id is this group's own id. Ccsi_Id and Ccr_Id are the same strings as the
        /// system-info and rule ids.
        /// </summary>
        public const string CSI_CCSS_ID = "Ccss_Id";
        public const string CSI_CCSI_ID = "Ccsi_Id";
        public const string CSI_CCR_ID = "Ccr_Id";
        public const string CSI_CCSS_MODE = "Ccss_Mode";
        public const string CSI_CCSS_TYPE = "Ccss_Type";
        public const string CSI_CCSS_CLDED = "Ccss_Clded";
        public const string CSI_CCSS_CURPERIOD = "Ccss_Curperiod";
        public const string CSI_CCSS_CTTTIME = "Ccss_Ctttime";
        /// <summary>
        /// CSI_CCSS_CTTMONEY holds Ccsi_Cttmoney, with a Ccsi_ prefix rather than Ccss_. Write SQL
        /// from the constant, not from its name.
        /// </summary>
        public const string CSI_CCSS_CTTMONEY = "Ccsi_Cttmoney";
        /// <summary>
        /// Flag and time columns come in pairs: Ccss_Modified with Ccss_Modifytime, and Ccss_Synced
        /// with Ccss_Synctime.
        /// </summary>
        public const string CSI_CCSS_MODIFIED = "Ccss_Modified";
        public const string CSI_CCSS_MODIFYTIME = "Ccss_Modifytime";
        public const string CSI_CCSS_SYNCED = "Ccss_Synced";
        public const string CSI_CCSS_SYNCTIME = "Ccss_Synctime";
        public const string CSI_CCSS_STATUS = "Ccss_Status";
        public const string CSI_CCSS_ORDER = "Ccss_Order";

        /// <summary>
        /// 投资公司维护表
        /// </summary>
        public const string InderEctCompTableName = "CFS_InderEctComp";
        public const string IEC_CIC_ID = "Cic_Id";
        public const string IEC_CIC_INCODE = "Cic_Incode";
        public const string IEC_DWZDM = "DWZDM";
        public const string IEC_CIC_INVESTSCALE = "Cic_Investscale";
        public const string IEC_CIC_INVESTBALANCE = "Cic_Investbalance";
        /// <summary>
        /// This value uses the Cfs_ prefix, while the rest of this group uses Cic_.
        /// </summary>
        public const string IEC_CFS_INVESTPATH = "Cfs_Investpath";
        public const string IEC_CIC_ORDER = "Cic_Order";

        /// <summary>
        /// 分部报表定义总表
        /// </summary>
        public const string SegmentReportTableName = "CFS_SegmentReport";
        public const string SR_CSR_ID = "Csr_Id";
        public const string SR_CCSI_ID = "Ccsi_Id";
        public const string SR_CSR_TITLE = "Csr_Title";
        public const string SR_CSR_DESC = "Csr_Desc";
        /// <summary>
        /// Fd_Id is the same string in SR_FD_ID, SD_FD_ID and WD_FD_ID. The content group instead
        /// uses the separate column src_fd_id.
        /// </summary>
        public const string SR_FD_ID = "Fd_Id";
        public const string SR_CSR_LINKSEGMENTS = "Csr_Linksegments";
        public const string SR_CSR_SUMCHILDREN = "Csr_Sumchildren";
        public const string SR_CSR_SHOWENDMONEY = "Csr_Showendmoney";
        public const string SR_CSR_SHOWCTTMONEYIN = "Csr_Showcttmoneyin";
        public const string SR_CSR_SHOWCTTMONEYOUT = "Csr_Showcttmoneyout";
        public const string SR_CSR_SHOWCLDMONEY = "Csr_Showcldmoney";
        public const string SR_CSR_ORDER = "Csr_Order";
        /// <summary>
        /// SR_CSR_FM_ID holds FM_ID, which is upper case and unprefixed, unlike the Csr_ columns
        /// around it.
        /// </summary>
        public const string SR_CSR_FM_ID = "FM_ID";

        /// <summary>
        /// 分部财务报表交易事项定义细表
        /// </summary>
        public const string SegmentRptTableName = "CFS_SegmentRpt";
        /// <summary>
        /// Two table names share one summary here. The SD_ constants that follow use a Cstd_
        /// prefix, and SD_CSR_ID is the same string as SR_CSR_ID.
        /// </summary>
        public const string StDetailTableName = "CFS_StDetail";
        public const string SD_CSTD_ID = "Cstd_Id";
        public const string SD_CSR_ID = "Csr_Id";
        public const string SD_CSTD_SUBJECT = "Cstd_Subject";
        public const string SD_CSTD_SEGMENT = "Cstd_Segment";
        public const string SD_CSTD_SHOWTYPE = "Cstd_Showtype";
        public const string SD_FD_ID = "Fd_Id";

        /// <summary>
        /// 分部财务报表抵消事项表
        /// </summary>
        public const string SegmentRptDetailTableName = "CFS_SRDetail";
        /// <summary>
        /// Every column string in this group is upper case. SRD_CSR_ID "CSR_ID" differs from
        /// SR_CSR_ID "Csr_Id" only in case.
        /// </summary>
        public const string SRD_CSRD_ID = "CSRD_ID";
        public const string SRD_CSR_ID = "CSR_ID";
        public const string SRD_CSRD_SUBCODE = "CSRD_SUBCODE";
        public const string SRD_CSRD_TITLE = "CSRD_TITLE";
        public const string SRD_CSRD_SUBTYPE = "CSRD_SUBTYPE";
        public const string SRD_CSRD_FORMULA = "CSRD_FORMULA";
        public const string SRD_CSRD_ORDER = "CSRD_ORDER";
        public const string SRD_CSRD_CELLSTYLE = "CSRD_CELLSTYLE";
        public const string SRD_CSRD_VERGUID = "CSRD_VERGUID";

        /// <summary>
        /// 查询口径明细表
        /// </summary>
        public const string QueryCaliberTableName = "CFS_QUERYCALIBER";
        /// <summary>
        /// 查询口径项目表
        /// </summary>
        public const string QueryCaliberItemTableName = "CFS_QUERYCALIBERITEM";

        /// <summary>
        ///  抵消事项查询口径表
        /// </summary>
        public const string SegmentRptContentTableName = "cfs_srcontent";
        /// <summary>
        /// These column strings are lower case with an src_ prefix. SRC_SRD_ID holds src_id, and a
        /// separate column, src_srdetailid, is named by SRC_SRC_SRDETAILID.
        /// </summary>
        public const string SRC_SRD_ID = "src_id";
        public const string SRC_SRC_SR_ID = "src_sr_id";
        public const string SRC_SRC_QC_ID = "src_qc_id";
        public const string SRC_SRC_QCI_ID = "src_qci_id";
        /// <summary>
        /// src_ShowType and src_ShowPosition break the group's all-lower-case pattern and must be
        /// written with these capitals.
        /// </summary>
        public const string SRC_SRC_SHOWTYPE = "src_ShowType";
        public const string SRC_SRC_SHOWPOSITION = "src_ShowPosition";
        public const string SRC_SRC_SRDETAILID = "src_srdetailid";
        public const string SRC_SRC_FD_ID = "src_fd_id";

        /// <summary>
        /// 工作底稿表
        /// </summary>
        public const string WorkPaperTableTableName = "CFS_WorkPaperTable";
        /// <summary>
        /// Cwpt_Id is the same string as WD_CWPT_ID in the detail group below.
        /// </summary>
        public const string WPT_CWPT_ID = "Cwpt_Id";
        public const string WPT_CCSI_ID = "Ccsi_Id";
        public const string WPT_CWPT_TITLE = "Cwpt_Title";
        public const string WPT_CWPT_DESC = "Cwpt_Desc";
        public const string WPT_CWPT_ORDER = "Cwpt_Order";

        /// <summary>
        /// 底稿表明细表
        /// </summary>
        public const string WptDetailTableName = "CFS_WptDetail";
        /// <summary>
        /// The detail columns use the Cwptd_ prefix. Cwpt_Id and Fd_Id are repeated from other
        /// groups.
        /// </summary>
        public const string WD_CWPTD_ID = "Cwptd_Id";
        public const string WD_CWPT_ID = "Cwpt_Id";
        public const string WD_CWPTD_SUBTYPE = "Cwptd_Subtype";
        public const string WD_CWPTD_SUBCODE = "Cwptd_Subcode";
        public const string WD_CWPTD_SUBTITLE = "Cwptd_Subtitle";
        public const string WD_FD_ID = "Fd_Id";
        public const string WD_CWPTD_FORMULA = "Cwptd_Formula";
        public const string WD_CWPTD_ORDER = "Cwptd_Order";
        #endregion



        /// <summary>
        /// 关联交易事项临时数据视图
        /// </summary>
        public const string CCT_TABLENAME = "TABLENAME";
        /// <summary>
        /// TABLENAME, ROWNUM, DWZDM and SQ carry no CCCT_ prefix, unlike the rest of this group.
        /// ICT_SQ repeats SQ.
        /// </summary>
        public const string CCT_RowNum = "ROWNUM";
        public const string CCT_DWZDM = "DWZDM";
        public const string CCT_SQ = "SQ";

        /// <summary>
        /// CCCT_DSTCOMP and CCCT_SRCCOMP form a pair. The ICT_ group has the matching CICT_DSTCOMP
        /// and CICT_SRCCOMP.
        /// </summary>
        public const string CCT_CCCT_DSTCOMP = "CCCT_DSTCOMP";

        public const string CCT_CCCT_SRCCOMP = "CCCT_SRCCOMP";
        /// <summary>
        /// The column string is CCCT_SUBCODE, even though the constant's name says T1CODE.
        /// </summary>
        public const string CCT_CFS_T1CODE = "CCCT_SUBCODE";
        public const string CCT_CCCT_ID = "CCCT_ID";
        /// <summary>
        /// CCSS_ID and CCR_ID are identical in the CCT_ and ICT_ groups. They differ only in case
        /// from CSI_CCSS_ID and CLDR_CCR_ID.
        /// </summary>
        public const string CCT_CCSS_ID = "CCSS_ID";

        public const string CCT_CCR_ID = "CCR_ID";
        public const string CCT_CCCT_PRODUCTTYPE = "CCCT_PRODUCTTYPE";
        /// <summary>
        /// There are three amount columns: CCCT_MONEY, CCCT_CTTMONEY and CCCT_CTTMARGIN.
        /// </summary>
        public const string CCT_CCCT_MONEY = "CCCT_MONEY";
        public const string CCT_CCCT_CTTMONEY = "CCCT_CTTMONEY";
        public const string CCT_CCCT_CTTMARGIN = "CCCT_CTTMARGIN";
        public const string CCT_CCCT_DESC = "CCCT_DESC";

        public const string CCT_CCCT_DIRECT = "CCCT_DIRECT";
        public const string CCT_CCCT_CTTSTATUS = "CCCT_CTTSTATUS";
        public const string CCT_CCCT_SRCTYPE = "CCCT_SRCTYPE";

        public const string CCT_CCCT_SHOWINSI = "CCCT_SHOWINSI";
        public const string CCT_CCCT_SINGLEACCOUNT = "CCCT_SINGLEACCOUNT";
        /// <summary>
        /// Three time columns track creation, modification and sync. CCCT_MODIFYSOURCE and
        /// CCCT_ISSYNCED sit alongside them.
        /// </summary>
        public const string CCT_CCCT_CREATETIME = "CCCT_CREATETIME";
        public const string CCT_CCCT_MODIFYTIME = "CCCT_MODIFYTIME";
        public const string CCT_CCCT_MODIFYSOURCE = "CCCT_MODIFYSOURCE";
        public const string CCT_CCCT_ISSYNCED = "CCCT_ISSYNCED";

        public const string CCT_CCCT_SYNCTIME = "CCCT_SYNCTIME";
        public const string CCT_CCCT_SRCGUID = "CCCT_SRCGUID";
        public const string CCT_CCCT_ORDER = "CCCT_ORDER";

        /// <summary>
        /// 间接股权关系临时明细表
        /// </summary>
        public const string ICT_DWZDM = "DWZDM";
        /// <summary>
        /// This group repeats much of the CCT_ layout, using CICT_ in place of CCCT_, with DWZDM
        /// and SQ unprefixed as before.
        /// </summary>
        public const string ICT_SQ = "SQ";
        public const string ICT_CICT_DSTCOMP = "CICT_DSTCOMP";
        public const string ICT_CICT_SRCCOMP = "CICT_SRCCOMP";
        public const string ICT_CICT_ID = "CICT_ID";
        public const string ICT_CCSS_ID = "CCSS_ID";

        public const string ICT_CCR_ID = "CCR_ID";
        public const string ICT_CICT_PRODUCTTYPE = "CICT_PRODUCTTYPE";
        public const string ICT_CICT_EQUITYRATIO = "CICT_EQUITYRATIO";
        public const string ICT_CICT_FROMPRDMARGIN = "CICT_FROMPRDMARGIN";
        public const string ICT_CICT_ENDPRDMARGIN = "CICT_ENDPRDMARGIN";
        public const string ICT_CICT_INVESTINCOME = "CICT_INVESTINCOME";
        /// <summary>
        /// Three values here are short forms: CICT_EIM, CICT_MI and CICT_MPL. Use the constants,
        /// because the column strings cannot be rebuilt from the constant names.
        /// </summary>
        public const string ICT_CICT_EQUITYINVESTMARGIN = "CICT_EIM";

        public const string ICT_CICT_MINORITYINTEREST = "CICT_MI";
        public const string ICT_CICT_MINPROFITANDLOSS = "CICT_MPL";
        public const string ICT_CICT_ACCOUNTMETHOD = "CICT_ACCOUNTMETHOD";
        public const string ICT_CICT_DESC = "CICT_DESC";
        public const string ICT_CICT_CREATETIME = "CICT_CREATETIME";

        /// <summary>
        /// Unlike the CCT_ group, this group has no MODIFYSOURCE or ISSYNCED column; its time
        /// columns are create, modify and sync.
        /// </summary>
        public const string ICT_CICT_MODIFYTIME = "CICT_MODIFYTIME";
        public const string ICT_CICT_SYNCTIME = "CICT_SYNCTIME";
        public const string ICT_CICT_SRCGUID = "CICT_SRCGUID";
        public const string ICT_CICT_ORDER = "CICT_ORDER";

        /// <summary>
        /// 下级合并临时计算表
        /// </summary>
        public const string CFS_SRDATA = "seq_cfs_srdata";
    }
}
