/*
 * Declares the multi-stage deployment facade together with three smaller contracts. The facade
 * carries an IContext, exposes the local Server and deployment flags, and hands out sub-managers
 * for schemes, groups, links, history, logs, mutexes, publishing, uploads, enum history and
 * deletion logs. The smaller contracts cover upload entity checks and batch upload-and-sync,
 * parameter-delete history, and publish history. Context is the only facade property with a
 * setter; all others are read-only. LocalServer and AllServerEntityKeys each have a separate reset
 * method beside them.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using CaltaFen.Nep;
using CaltaFen.Nep.Data;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.MultiStageDeploy.SynExtensions;
using CaltaFen.ROL.Definitions;


namespace CaltaFen.ROL.MultiStageDeploy.DataManage
{
    public interface IMSDDataManager
    {
        IContext Context { get; set; }

        /// <summary>
        /// 服务器信息管理
        /// </summary>
        IServerManager ServerManager { get; }

        /// <summary>
        /// 当前服务器信息
        /// </summary>
        Server LocalServer { get; }

        void ResetLocalServer();

        /// <summary>
        /// 是否是集团总部服务器
        /// </summary>
        bool IsRootServer { get; }

        /// <summary>
        /// 多级部署服务器个数
        /// </summary>
        int MultiStageCount { get; }

        /// <summary>
        /// 本地多级部署IP
        /// </summary>
        string MultiLocalIP { get; }

        /// <summary>
        /// 本地多级部署网址
        /// </summary>
        string MultiLocalUrl { get; }

        /// <summary>
        /// 服务器是否启用多级部署
        /// </summary>
        bool AllowMultiStageDeploy { get; }

        /// <summary>
        /// 集团总部是否启用集团数据监控
        /// </summary>
        bool AllowCFS { get; }
        /// <summary>
        /// 是否所辖维度下有维度实体编码控制表
        /// </summary>
        bool ServerTableInited { get; }

        void ClearLocalServer();
        
        /// <summary>
        /// 同步任务服务
        /// </summary>
        ISynchSchemeManager SchemeManager { get; }

        /// <summary>
        /// 同步任务服务
        /// </summary>
        ISynchSchemeGroupManager GroupManager { get; }

        /// <summary>
        /// 调度任务及成职关系管理
        /// </summary>
        ISynchSchemeLinkManager LinkManager { get; }

        /// <summary>
        /// 同步历史服务
        /// </summary>
        ISynchHistoryManager HistoryManager { get; }

        IMSDParaDelHistoryManager MsdParaDelHistoryManager { get; }
        /// <summary>
        /// 同步日志服务
        /// </summary>
        ISynchLogManager LogManager { get; }

        IServerMutexManager ServerMutexManager { get; }

        IPublishHistoryManager PublishHistoryManager { get; }

        IServerTaskConfigManager ServerTaskConfigManager { get; }

        ISynIncRecordManager SynIncRecordManager { get; }

        /// <summary>
        /// Takes task sequences and entity ids as single strings; the overload below takes a
        /// numeric task id with arrays of form ids, periods and entity ids. Both return one string
        /// and take a flag for filtering data uploads.
        /// </summary>
        string GetAllCanSynInTask(string tasksqs, string entityids, string areacode,bool filterDataUpload);

        string GetAllCanSynInTask(int taskid, int[] formids, string[] periods, string[] entityids, string areacode, bool filterDataUpload);

        List<string> GetAllSqsInTask(int taskid);

        /// <summary>
        /// 取得当前数据库时间
        /// </summary>
        /// <returns></returns>
        DateTime GetSysDateTime();

        IAuthorityDelHistory AuthorityDelHistory { get; }

        ISynchServiceManager SynchServiceManager { get; }


        ISynchServiceResponse SynchServiceResponse { get; }

        /// <summary>
        /// Keyed by int, each entry a list of string entity keys; ResetAllServerEntitys is the only
        /// member declared to reset it.
        /// </summary>
        Dictionary<int, List<string>> AllServerEntityKeys { get; }

        void ResetAllServerEntitys();

        IMSDDataUploadManager MSDDataUploadManager { get; }

        IEnumOperationHistoryManager EnumOperationHistoryManager { get; }

        ICFSDelLogManager CFSDelLogManager { get; }

        ISynExtensionsManager SynExtensionsManager { get; }

    }

    public interface IMSDDataUploadManager
    {
        /// <summary>
        /// Both overloads answer the same yes/no question for an entity key against path entities.
        /// This one also returns belongServer and rootEntity through out parameters.
        /// </summary>
        bool IsMsdEntity(string[] pathEntitys, string entityKey, out int belongServer, out string rootEntity);
        bool IsMsdEntity(string[] pathEntitys, string entityKey);

        /// <summary>
        /// The batch form returns a map keyed by bool, each value a string-to-int map, scoped by
        /// task id, period and data area.
        /// </summary>
        Dictionary<bool, Dictionary<string, int>> IsMsdEntity(string fieldValue, string fieldName, int taskid, string period, string dataArea);

        bool IsChildServer(int serverID);

        /// <summary>
        /// Request and Receive share the same parameters, an IContext and a SynchManualPara, and
        /// neither returns a value.
        /// </summary>
        void RequestBatchUploadAndSyn(IContext context, SynchManualPara manualPara);
        void ReceiveBatchUploadAndSyn(IContext context, SynchManualPara manualPara);
    }


    /// <summary>
    /// 参数订阅服务器与对应参数删除历史记录表的接口
    /// </summary>
    public interface IMSDParaDelHistoryManager
    {
        /// <summary>
        /// 插入参数删除历史记录
        /// </summary>
        /// <param name="record">参数删除历史数据</param>
        /// <returns></returns>
        bool InsertHistory(ParamDelHistory record);

        /// <summary>
        /// The batch overload returns an int where the single-record overload returns a bool.
        /// </summary>
        int InsertHistory(List<ParamDelHistory> records);

        bool ClearAllHistory();
    }

    public interface IPublishHistoryManager
    {
        bool InsertPublishHistory(PublishHistory record);

        bool UpdatePublishHistory(PublishHistory record);

        PublishHistory GetPublishHistory(int histroyid);

        /// <summary>
        /// Returns nothing and works on the PublishHistory passed in.
        /// </summary>
        void GetJioinfo(PublishHistory p_history);

        /// <summary>
        /// The caller supplies the list that receives the records; nothing is returned.
        /// </summary>
        void GetRecordsByTime(DateTime beginTime, IList<PublishHistory> histrorys);
        int GetNextId();

        DateTime GetLastPublishTime();
    }
}
