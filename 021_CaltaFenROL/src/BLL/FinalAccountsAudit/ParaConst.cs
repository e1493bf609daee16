/*
 * Central string and integer constants for the final-accounts audit. They cover module names
 * compared against audit item configuration, keys looked up in configuration sections, workflow
 * step names and IDs, and the path of the configuration XML loaded by FinalAccountsParasHelper.
 */
namespace CaltaFen.ROL.BLL.FinalAccountsAudit
{
    public class ParaConst
    {
        //模型相关
        public const string Model_WholeTablesCheck = "IntegrityCheck";
        /// <summary>
        /// Together with Model_WholeTablesCheck above, these are the module attribute values
        /// FinalAccountsParasHelper treats as write-back modules: BatchCheck items resolve to a
        /// formula scheme sign, query items to a scheme name, and the other two store the module
        /// name.
        /// </summary>
        public const string Model_OrganizationCheck = "EntityCheckUp";
        public const string Model_FormulaCheck = "BatchCheck";
        public const string Model_Query = "query";

        //数据库字段、表相关
        public const string Field_AuditResult = "AuditResult";
        public const string Field_AuditInfo = "AuditInfo";
        public const string Field_AuditPerson = "AuditPerson";
        public const string AuditForms = "AuditForms";
        public const string HideForms = "HideForms";
        public const string CommonHideForms = "CommonHideForms";
        public const string JCDW = "JCDW";
        public const string YJYSDW = "YJYSDW";
        public const string ZGYWC = "ZGYWC";
        /// <summary>
        /// ZGY holds the same text as ZGYWC, so any dictionary lookup through either reaches the
        /// same entry.
        /// </summary>
        public const string ZGY = "ZGYWC";
        public const string GKC = "GKC";
        public const string TPC = "TPC";
        public const string QTYWC = "QTYWC";
        public const string XZZFC = "XZZFC";
        public const string JKWC = "JKWC";
        public const string NYC = "NYC";
        public const string SBC = "SBC";
        public const string QYC = "QYC";
        public const string ZHC = "ZHC";
        public const string YSC = "YSC";
        public const string WJC = "WJC";
        public const string JJC = "JJC";
        public const string SZC = "SZC";
        /// <summary>
        /// Also the same text as ZGYWC and ZGY.
        /// </summary>
        public const string YWC = "ZGYWC";
        public const string CZBK = "CZBK";
        public const string YSDM = "YSDM";

        //专用
        public const string SHJLB = "SHJLB";
        /// <summary>
        /// SHJLB is the key in the tables section and SHJLZB the key in the Forms section that
        /// FinalAccountsParasHelper uses to locate the audit record form.
        /// </summary>
        public const string SHJLZB = "SHJLZB";

        public const string UploadStatics = "UploadStatics";
        public const string IsFirstUpload = "IsFirstUpload";

        public const string FinacePost = "FinacePost";
        public const string DWYSJC = "DWYSJC";
        /// <summary>
        /// App-relative path; the helper resolves it with MapPath during a web request, otherwise
        /// strips ~/ and prefixes the application base directory.
        /// </summary>
        public const string FilePath = "~/WebConfig/FinalAccountsAudit.xml";


        //流程相关
        public const string Upload_Name = "Upload";
        public const string Reject_Name = "Reject";
        public const string Audit_Name = "Audit";
        public const string Confirm_Name = " Confirm";
        public const string RescriptumFinish_Name = "RescriptumFinish";
        public const string RescriptumRevoke_Name = "RescriptumRevoke";
        public const string RescriptumConfirm_Name = "RescriptumConfirm";


        //滚动结果
        //进度的组合格式为： 填报进度：{{TotalUploaded}}/{{TotalEntityCount}}\n\r审核进度：{{TotalAudited}}/{{TotalEntityCount}}
        public const string Field_TotalEntity = "Field_TotalEntity";
        public const string Field_TotalUploaded = "Field_TotalUploaded";
        public const string Field_TotalAudited = "Field_TotalAudited";
        public const string Field_AuditProgress = "Field_AuditProgress";

        public const string Field_TotalConfirmed = "Field_TotalConfirmed";
        public const string Field_TotalApproval = "Field_TotalApproval";
        public const string Field_ApprovalProgress = "Field_ApprovalProgress";
        //流程中需要选中的节点
        public const int Upload_ID = 101;
        public const int Reject_ID = 102;
        public const int Audit_ID = 103;
        public const int Confirm_ID = 104;
        public const int RescriptumFinish_ID = 105;
        public const int RescriptumRevoke_ID = 106;
        public const int RescriptumConfirm_ID = 107;

        //一次提交的单位个数
        public const int PageCount = 12;
        /// <summary>
        /// 上传前执行校验的上传控件
        /// </summary>
        public const string UploadCtrlWithErrorCheckExplain = "UploadCtrlWithErrorCheckExplain";
        public const string NonDefaultFormulas = "NonDefaultFormulas";
        public const string IngoreBBLX = "IngoreBBLX";
        public const string TemplateTitleForWord = "TemplateTitleForWord";
        public const string FormCodesForWord = "FormCodesForWord";

        //生成word文件相关配置
        public const string WordExport = "WordExport";
        /// <summary>
        /// WordExport above equals the name of the element the helper reads into
        /// ParamForWordExport.
        /// </summary>
        public const string PFHTableCode = "PFHTableCode";
        public const string PFHFieldCode = "PFHFieldCode";
        public const string PFExportWordAndExcel = "PFExportWordAndExcel";
        /// <summary>
        /// 审核项可跳转到的查询窗口集合
        /// </summary>
        public const string QueryModalGroup = "QueryModalGroup";
        /// <summary>
        /// QueryModalGroup and this TaskSign key are attribute names looked up in the AuditGlobal
        /// section; the helper returns null for either when it is absent.
        /// </summary>
        public const string AuditTaskSign = "TaskSign";
    }
}
