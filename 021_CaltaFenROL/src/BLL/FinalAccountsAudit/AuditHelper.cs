/*
 * Defines serializable carriers for writing audit results back. WriteBackInfo bundles the task,
 * period, data area, audit model and target entity keys, AuditResultInfo holds one entity's
 * result, and WriteBackResultMsg reports success plus attached data. The two WriteBackInfo
 * constructors differ by use: one takes a scheme ID and an error-formula flag for ordinary
 * write-back, and the other takes a query title instead, leaving SchemeId at 0 and
 * HasErrorFormulas false. Neither constructor sets AuditResultInfos, so callers fill it after
 * construction. The parameterless constructors leave every member at its default and skip all
 * validation.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.BLL.FinalAccountsAudit.Interface;
using CaltaFen.ROL.BLL.FinalAccountsAudit.Service;

namespace CaltaFen.ROL.BLL.FinalAccountsAudit
{
    /// <summary>
    /// 审核回写相关数据持久化服务
    /// </summary>
    [Serializable]
    public sealed class WriteBackInfo
    {
        /// <summary>
        /// Parameterless constructor with no checks; every field keeps its default until assigned.
        /// </summary>
        public WriteBackInfo()
        { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="taskId">任务ID。</param>
        /// <param name="period">时期。</param>
        /// <param name="dataArea">维度数据范围。</param>
        /// <param name="schemeId">公式方案ID，仅当审核模块为公式审核模块时有效且必须传入，否则抛出异常。</param>
        /// <param name="auditModel">审核模块。</param>
        /// <param name="hasErrorFormulas">是否存在出错公式。true存在，反之不存在。</param>
        /// <param name="entityKeys">涉及的单位Key。</param>
        public WriteBackInfo( int taskId, string period, string dataArea, int schemeId, AuditModels auditModel, bool hasErrorFormulas, List<string> entityKeys )
        {
            // taskId must be 1 or more and period non-empty; both failures raise
            // ArgumentOutOfRangeException, even when period is null rather than empty.
            if ( taskId < 1 )
                throw new ArgumentOutOfRangeException( "taskId" );
            if ( string.IsNullOrEmpty( period ) )
                throw new ArgumentOutOfRangeException( "period" );
            // entityKeys may be empty but not null; the list is stored by reference, so later
            // changes made by the caller show through this object.
            if ( entityKeys == null )
                throw new ArgumentNullException( "entityKeys" );
            
            // SchemeId is checked only for the FormulaCheck model; for any other model every
            // value, including 0, is accepted.
            if ( auditModel == AuditModels.FormulaCheck && schemeId < 1 )
                throw new ArgumentException("在公式审核模块中回写审核结果时必须传入公式方案！", "schemeId");

            TaskId = taskId;
            Period = period;
            // DataArea is not validated and may be null or empty.
            DataArea = dataArea;
            SchemeId = schemeId;
            AuditModel = auditModel;
            HasErrorFormulas = hasErrorFormulas;
            // AuditResultInfos stays null here and is expected to be filled afterwards.
            EntityKeys = entityKeys;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="taskId">任务ID。</param>
        /// <param name="period">时期。</param>
        /// <param name="dataArea">维度数据范围。</param>
        /// <param name="queryModalTitle">当审核模型为查询审核信息时，queryModalTitle。传入审核人，则表示查询列表中包含传入审核人扎的单位的审核信息。不传入表示包含所有审核人的审核信息。传入其他值抛出异常</param>
        /// <param name="auditModel">审核模型。</param>
        /// <param name="entityKeys">涉及的单位Key。</param>
        public WriteBackInfo( int taskId, string period, string dataArea, string queryModalTitle, AuditModels auditModel, List<string> entityKeys )
        {
            // Same checks as the other constructor but with no scheme check, so SchemeId stays 0
            // and HasErrorFormulas stays false.
            if ( taskId < 1 )
                throw new ArgumentOutOfRangeException( "taskId" );
            if ( string.IsNullOrEmpty( period ) )
                throw new ArgumentOutOfRangeException( "period" );
            if ( entityKeys == null )
                throw new ArgumentNullException( "entityKeys" );

            TaskId = taskId;
            Period = period;
            DataArea = dataArea;
            AuditModel = auditModel;
            EntityKeys = entityKeys;
            // QueryModalTitle is stored as given, with no check in this constructor.
            QueryModalTitle = queryModalTitle;
        }

        #region 公共参数

        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskId;
        /// <summary>
        /// 时期
        /// </summary>
        public string Period;
        /// <summary>
        /// 数据范围
        /// </summary>
        public string DataArea;
        /// <summary>
        /// 公式方案ID，仅当使用公式审核时传入。
        /// </summary>
        public int SchemeId;

        #endregion

        #region 审核参数

        /// <summary>
        /// 审核模型
        /// </summary>
        public AuditModels AuditModel;
        /// <summary>
        /// 存在出错公式
        /// </summary>
        public bool HasErrorFormulas;
        /// <summary>
        /// 回写的单位Key。
        /// </summary>
        public List<string> EntityKeys;
        /// <summary>
        /// 审核信息包。
        /// </summary>
        public List<AuditResultInfo> AuditResultInfos;

        #endregion

        #region 查询审核信息参数

        /// <summary>
        /// 查询审核过程界面标题，当审核模型为查询审核信息时使用。传入审核人，则表示查询列表中包含传入审核人扎的单位的审核信息。
        /// 不传入表示包含所有审核人的审核信息。传入其他值抛出异常
        /// </summary>
        public string QueryModalTitle;

        #endregion
    }

    /// <summary>
    /// 审核信息，相对WriteBackInfo中的AuditResultInfos而言。
    /// </summary>
    [Serializable]
    public sealed class AuditResultInfo
    {
        /// <summary>
        /// Parameterless constructor with no checks; EntityKey stays null and ShowType keeps the
        /// enum default.
        /// </summary>
        public AuditResultInfo() { }

        /// <summary>
        /// 审核结果包构造函数。
        /// </summary>
        /// <param name="entityKey">实体主键。</param>
        /// <param name="auditor">审核人</param>
        /// <param name="auditResult">审核结果</param>
        /// <param name="auditDetail">审核详情</param>
        public AuditResultInfo( string entityKey, string auditor, AuditResult auditResult, string auditDetail )
        {
            // Only the entity key is required; auditor and detail may be null.
            if ( string.IsNullOrEmpty( entityKey ) )
                throw new ArgumentOutOfRangeException( "entityKey" );
            EntityKey = entityKey;
            Auditor = auditor;
            AuditResult = auditResult;
            AuditDetail = auditDetail;
            // This overload fixes ShowType to CurPriority; use the five-argument overload to pass
            // Repeat.
            ShowType = InfoShowType.CurPriority;
        }


        /// <summary>
        /// 审核结果包构造函数。
        /// </summary>
        /// <param name="entityKey">实体主键</param>
        /// <param name="auditor">审核人</param>
        /// <param name="auditResult">审核结果</param>
        /// <param name="auditDetail">审核详情</param>
        /// <param name="showType">是否按优先级显示。</param>
        public AuditResultInfo( string entityKey, string auditor, AuditResult auditResult, string auditDetail, InfoShowType showType )
        {
            // Same rule as the other overload: an empty or null entity key is rejected.
            if ( string.IsNullOrEmpty( entityKey ) )
                throw new ArgumentOutOfRangeException( "entityKey" );
            
            EntityKey = entityKey;
            Auditor = auditor;
            AuditResult = auditResult;
            AuditDetail = auditDetail;
            ShowType = showType;
        }

        /// <summary>
        /// 实体主键。
        /// </summary>
        public string EntityKey { get; set; }

        /// <summary>
        /// 审核人
        /// </summary>
        public string Auditor { get; set; }

        /// <summary>
        /// 审核结果
        /// </summary>
        public AuditResult AuditResult { get; set; }

        /// <summary>
        /// 审核详情
        /// </summary>
        public string AuditDetail { get; set; }

        /// <summary>
        /// <para>显示方式。CurPriority:当前信息按优先级覆盖其他信息。Repeat:当前信息在其他信息之后重复显示。</para>
        /// <para>这样的作用场景比如上报前检查时要单位必须先编报审核才能上报。这种时候就需要增加</para>
        /// <para>Repeat:当前信息在其他信息之后重复显示。</para>
        /// <para>例如:如果之前的单位汇总信息是通过，当前是从其他审核模型中跳转到编报审核的，底层单位未编报，</para>
        /// <para>所以编报审核的结果是未通过。那么信息应当覆盖。这时应当选择 CurPriority</para>
        /// </summary>
        public InfoShowType ShowType { get; set; }
    }

    /// <summary>
    /// 回写结果反馈。
    /// </summary>
    [Serializable]
    public sealed class WriteBackResultMsg
    {
        /// <summary>
        /// 成功与否。
        /// </summary>
        public bool Result;
        /// <summary>
        /// 附加数据。
        /// </summary>
        public object Data;

        public WriteBackResultMsg()
        { }

        /// <summary>
        /// Pairs the success flag with any extra payload the caller wants to return.
        /// </summary>
        public WriteBackResultMsg( bool result, object data )
        {
            Result = result;
            Data = data;
        }
    }
}
