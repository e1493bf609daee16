/*
 * Builds the data for a synchronization history page: a tree of servers and one page of history
 * rows. Action dispatches on the SynchHistoryConst names. The init action fills the tree and then
 * the rows, while the data action refreshes only the rows and leaves the earlier tree in the
 * Provider. Rows come from the history manager, filtered by the SearchCondition dictionary when
 * one is present, and are cut into pages of twenty by SetPageSelectInfo and the loop in
 * InitServerData. Every input and output passes through the shared Provider under the key names in
 * SynchHistoryConst.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.Portal.Modules.MultiStageDeploy;

namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy.CS
{
    /// <summary>
    /// Provider keys and action names shared with the page. Each string must match the one the page
    /// uses, or the value is never seen.
    /// </summary>
    public class SynchHistoryConst
    {
        public const string ModelName = "ModelNSynchHistory";
        public const string ModelType = "ModelTSynchHistory";

        /// <summary>
        /// 同步历史记录集合
        /// </summary>
        public const string SynchRecordItems = "SynchRecordItems";
        /// <summary>
        /// 页数
        /// </summary>
        public const string PageCount = "PageCount";
        /// <summary>
        /// 索引
        /// </summary>
        public const string PageIndex = "PageIndex";
        /// <summary>
        /// 总数
        /// </summary>
        public const string TotalCount = "TotalCount";
        /// <summary>
        /// 搜索条件
        /// </summary>
        public const string SearchCondition = "SearchCondition";
        /// <summary>
        /// 服务器树列表
        /// </summary>
        public const string SynchServerNodes = "SynchServerNodes";
        /// <summary>
        /// 执行创建服务器树及内容区方法
        /// </summary>
        public const string ActionInitServerTreeAndData = "InitServerTreeAndData";
        /// <summary>
        /// 执行获取服务器列表方法
        /// </summary>
        public const string ActionGetServerData = "GetServerData";
    }

    /// <summary>
    /// Reads history and server data from the MultiStageDeploy data manager and writes page-ready
    /// strings and lists to the Provider.
    /// </summary>
    public class SynchronizationHistoryModel : Model
    {
        /// <summary>
        /// 每页显示条数
        /// </summary>
        private const int PageSize = 20;
        /// <summary>
        /// 根节点Key值
        /// </summary>
        private const string RootKey = "AllServers";
        /// <summary>
        /// 根节点标题值
        /// </summary>
        private const string RootTitle = "全部服务器";

        public override void Action(string name)
        {
            // Names other than the two actions are ignored.
            switch (name)
            {
                case SynchHistoryConst.ActionInitServerTreeAndData:
                    InitServerTreeAndData();
                    break;
                case SynchHistoryConst.ActionGetServerData:
                    InitServerData();
                    break;
                default:
                    break;
            }
        }

        private void InitServerTreeAndData()
        {
            // The two steps share no data; this action simply refreshes both Provider outputs in
            // one call.
            InitServerTree();
            InitServerData();
        }

        private void InitServerData()
        {
            List<CaltaFen.ROL.MultiStageDeploy.DataDefine.SynchRecord> synchRecords = new List<CaltaFen.ROL.MultiStageDeploy.DataDefine.SynchRecord>();
            List<SynchronizationHistory.SynchRecordItem> synchRecordList = new List<SynchronizationHistory.SynchRecordItem>();

            Dictionary<string, object> historySearchCondition = new Dictionary<string, object>();
            // Only a Dictionary<string, object> counts as a search condition. Any other value, or
            // none, leaves the empty dictionary, and an empty dictionary selects the unfiltered
            // GetAllRecord branch.
            if (this.Provider[SynchHistoryConst.SearchCondition] != null && this.Provider[SynchHistoryConst.SearchCondition] is Dictionary<string, object>)
            {
                historySearchCondition = ((Dictionary<string, object>)this.Provider[SynchHistoryConst.SearchCondition]);
            }
            if (historySearchCondition.Count > 0)
            {
                CaltaFen.ROL.MultiStageDeploy.MSDManagerFactory.GetDataManageInstance().HistoryManager.GetRecords(historySearchCondition, synchRecords);
            }
            else
            {
                CaltaFen.ROL.MultiStageDeploy.MSDManagerFactory.GetDataManageInstance().HistoryManager.GetAllRecord(synchRecords);
            }

            // SetPageSelectInfo also publishes TotalCount, PageCount and the corrected PageIndex.
            // It must run before the rows are cut, because the cut uses the index it returns.
            int pageIndex = SetPageSelectInfo(synchRecords);

            // Index of the first row on the chosen page; for example, page 2 at twenty rows per
            // page starts at row 40.
            int prePageCount = CaltaFen.ROL.Portal.Modules.MultiStageDeploy.CS.SynchronizationHistoryModel.PageSize * pageIndex;

            // The upper bound is the record count when less than a full page remains, otherwise
            // one page past the start. With 45 records, page 2 gives 20 > 5, so rows 40 to 44;
            // page 0 gives 20 > 45 false, so rows 0 to 19. With no records the bound is 0 and no
            // rows are built.
            for (int i = prePageCount; i < (CaltaFen.ROL.Portal.Modules.MultiStageDeploy.CS.SynchronizationHistoryModel.PageSize > synchRecords.Count - prePageCount ? synchRecords.Count : prePageCount + CaltaFen.ROL.Portal.Modules.MultiStageDeploy.CS.SynchronizationHistoryModel.PageSize); i++)
            {
                SynchronizationHistory.SynchRecordItem item = new SynchronizationHistory.SynchRecordItem();

                item.Gid = synchRecords[i].Id;
                item.Title = synchRecords[i].Title;

                // Modes, types and states not listed in these switches leave the matching item
                // text at its initial value.
                switch (synchRecords[i].SynchMode)
                {
                    case CaltaFen.ROL.MultiStageDeploy.DataDefine.SynchMode.SynchOfServerToLocal:
                        item.SynchMode = "目标—>本地";
                        break;
                    case CaltaFen.ROL.MultiStageDeploy.DataDefine.SynchMode.SynchOfLocalToServer:
                        item.SynchMode = "本地—>目标";
                        break;
                }

                switch (synchRecords[i].SynchType)
                {
                    case CaltaFen.ROL.MultiStageDeploy.DataDefine.SynchType.SynchOfServerInfo:
                        item.SynchronizeType = "服务器信息同步";
                        break;
                    case CaltaFen.ROL.MultiStageDeploy.DataDefine.SynchType.SynchOfInfoParameter:
                        item.SynchronizeType = "参数同步";
                        break;
                    case CaltaFen.ROL.MultiStageDeploy.DataDefine.SynchType.SynchOfProduct:
                        item.SynchronizeType = "单位同步";
                        break;
                    case CaltaFen.ROL.MultiStageDeploy.DataDefine.SynchType.SynchOfData:
                        item.SynchronizeType = "数据同步";
                        break;
                    case CaltaFen.ROL.MultiStageDeploy.DataDefine.SynchType.SynchOfDuty:
                        item.SynchronizeType = "职责同步";
                        break;
                    case CaltaFen.ROL.MultiStageDeploy.DataDefine.SynchType.SynchOfEnumData:
                        item.SynchronizeType = "枚举数据同步";
                        break;
                    case CaltaFen.ROL.MultiStageDeploy.DataDefine.SynchType.SynchOfFormula:
                        item.SynchronizeType = "公式同步";
                        break;
                    case CaltaFen.ROL.MultiStageDeploy.DataDefine.SynchType.SynchOfPrint:
                        item.SynchronizeType = "打印同步";
                        break;
                }

                item.IsIncrement = (synchRecords[i].IsIncrement == true) ? "是" : "否";
                item.TargetServer = synchRecords[i].TargetServer.ToString();
                // A start time equal to DateTime.MinValue counts as not started and is shown
                // empty. Times here are shown to the minute, without seconds.
                item.StartTime = synchRecords[i].StartTime == DateTime.MinValue ? string.Empty : synchRecords[i].StartTime.ToString("yyyy-MM-dd HH:mm");
                // A record still in the Processing state shows an empty stop time. Every other
                // state shows EndTime, whatever its value.
                item.StopTime = synchRecords[i].State == SynchState.Processing ? string.Empty : synchRecords[i].EndTime.ToString("yyyy-MM-dd HH:mm");

                switch (synchRecords[i].State)
                {
                    case CaltaFen.ROL.MultiStageDeploy.DataDefine.SynchState.Processing:
                        item.State = "执行中";
                        break;
                    case CaltaFen.ROL.MultiStageDeploy.DataDefine.SynchState.Success:
                        item.State = "成功";
                        break;
                    case CaltaFen.ROL.MultiStageDeploy.DataDefine.SynchState.Fail:
                        item.State = "失败";
                        break;
                    case CaltaFen.ROL.MultiStageDeploy.DataDefine.SynchState.Unknow:
                        item.State = "未知状态";
                        break;
                    case CaltaFen.ROL.MultiStageDeploy.DataDefine.SynchState.ErrorSuccess:
                        item.State = "完成但有异常";
                        break;
                }

                synchRecordList.Add(item);
            }

            // The list replaces the previous page in the Provider even when it is empty.
            this.Provider[SynchHistoryConst.SynchRecordItems] = synchRecordList;
        }

        /// <summary>
        /// 设置页数信息
        /// </summary>
        /// <param name="synchRecords">同步历史记录集合</param>
        /// <returns>页码</returns>
        private int SetPageSelectInfo(List<CaltaFen.ROL.MultiStageDeploy.DataDefine.SynchRecord> synchRecords)
        {
            // TotalCount is the full number of matched records, not the number on the current
            // page.
            int totalCount = synchRecords.Count;
            this.Provider[SynchHistoryConst.TotalCount] = totalCount;

            // The page count is total divided by PageSize, rounded up. For example, 45 records
            // give 2 with remainder 5, so 3 pages; 40 give exactly 2; 0 give 0.
            int pageCount = totalCount / CaltaFen.ROL.Portal.Modules.MultiStageDeploy.CS.SynchronizationHistoryModel.PageSize;
            if (totalCount % CaltaFen.ROL.Portal.Modules.MultiStageDeploy.CS.SynchronizationHistoryModel.PageSize != 0)
            {
                pageCount++;
            }

            this.Provider[SynchHistoryConst.PageCount] = pageCount;

            int pageIndex;
            // A missing or non-integer PageIndex is reset to 0 and written back, so the page sees
            // the index actually used.
            if (this.Provider[SynchHistoryConst.PageIndex] == null || !int.TryParse(this.Provider[SynchHistoryConst.PageIndex].ToString(), out pageIndex))
            {
                this.Provider[SynchHistoryConst.PageIndex] = pageIndex = 0;
            }

            // An index past the last page falls back to page 0, not to the last page. With zero
            // records pageCount is 0, so the index is always 0.
            if (pageIndex >= pageCount)
            {
                this.Provider[SynchHistoryConst.PageIndex] = pageIndex = 0;
            }

            return pageIndex;
        }

        /// <summary>
        /// 初始化服务器树
        /// </summary>
        private void InitServerTree()
        {
            // The Provider gets a one-element list whose single synthetic root holds every root
            // server; each server's children are attached depth first.
            List<SynchServerTreeNodeItem> rootNode = new List<SynchServerTreeNodeItem>();

            // The root uses RootKey for both Name and Code and has no siblings, so its PrevName
            // and NextName are empty.
            SynchServerTreeNodeItem allServersNode = new SynchServerTreeNodeItem()
            {
                Name = RootKey,
                Code = RootKey,
                Title = RootTitle,
                ImgClassName = "ServerTree_RootNodeCss",
                PrevName = string.Empty,
                NextName = string.Empty,
                ChildNodes = new List<SynchServerTreeNodeItem>()
            };

            // The user id is passed only to the child lookup; GetRootServers receives no user.
            int userKey = CaltaFen.Nep.Context.GetRolContext(this.Context).UserID;
            List<CaltaFen.ROL.Definitions.Server> bindServers = new List<Server>();
            CaltaFen.ROL.MultiStageDeploy.MSDManagerFactory.GetDataManageInstance().ServerManager.GetRootServers(bindServers);
            for (int i = 0; i < bindServers.Count; i++)
            {
                CaltaFen.ROL.Definitions.Server serverItem = bindServers[i];

                // PrevName and NextName hold the IDs of the neighbouring servers, in the order the
                // manager returned them. The first server gets an empty PrevName and the last an
                // empty NextName.
                CaltaFen.ROL.Definitions.Server preServer = (i == 0) ? null : bindServers[i - 1];
                CaltaFen.ROL.Definitions.Server nextServer = (i == bindServers.Count - 1) ? null : bindServers[i + 1];

                SynchServerTreeNodeItem tn = new SynchServerTreeNodeItem()
                {
                    Name = serverItem.ID.ToString(),
                    Title = serverItem.Title,
                    Code = serverItem.Code.ToString(),
                    ImgClassName = "ServerTree_NormalNodeCss",
                    PrevName = preServer == null ? string.Empty : preServer.ID.ToString(),
                    NextName = nextServer == null ? string.Empty : nextServer.ID.ToString(),
                    ChildNodes = new List<SynchServerTreeNodeItem>()
                };

                // Fills tn.ChildNodes before tn is added, so each subtree is complete when it is
                // attached.
                GetChildNodes(serverItem.ID, userKey, ref tn);

                allServersNode.ChildNodes.Add(tn);
            }
            rootNode.Add(allServersNode);
            this.Provider[SynchHistoryConst.SynchServerNodes] = rootNode;
        }

        /// <summary>
        /// 获取子节点信息
        /// </summary>
        /// <param name="parentId">父节点Id</param>
        /// <param name="userKey">用户Key值</param>
        /// <param name="parentNode">父节点</param>
        private void GetChildNodes(int parentId, int userKey, ref SynchServerTreeNodeItem parentNode)
        {

            // Recursion stops at servers for which GetChildrenServer returns nothing. Each call
            // handles one parent and descends fully into each child before moving on to that
            // child's next sibling.
            List<CaltaFen.ROL.Definitions.Server> childrenServers = new List<Server>();
            CaltaFen.ROL.MultiStageDeploy.MSDManagerFactory.GetDataManageInstance().ServerManager.GetChildrenServer(parentId, userKey, childrenServers);
            for (int i = 0; i < childrenServers.Count; i++)
            {
                CaltaFen.ROL.Definitions.Server serverItem = childrenServers[i];

                CaltaFen.ROL.Definitions.Server preServer = (i == 0) ? null : childrenServers[i - 1];
                // Siblings are linked only within this parent's child list, so the first and last
                // child of every parent get empty neighbour names.
                CaltaFen.ROL.Definitions.Server nextServer = (i == childrenServers.Count - 1) ? null : childrenServers[i + 1];

                SynchServerTreeNodeItem tn = new SynchServerTreeNodeItem()
                {
                    Name = serverItem.ID.ToString(),
                    Title = serverItem.Title,
                    Code = serverItem.Code.ToString(),
                    ImgClassName = "ServerTree_NormalNodeCss",
                    PrevName = preServer == null ? string.Empty : preServer.ID.ToString(),
                    NextName = nextServer == null ? string.Empty : nextServer.ID.ToString(),
                    ChildNodes = new List<SynchServerTreeNodeItem>()
                };

                GetChildNodes(serverItem.ID, userKey, ref tn);

                parentNode.ChildNodes.Add(tn);
            }
        }
    }

    /// <summary>
    /// One node of the server tree. Name is the server ID, or RootKey for the root, and PrevName
    /// and NextName are the Names of its neighbouring siblings. ChildNodes is a public field rather
    /// than a property, and every builder in SynchronizationHistoryModel sets it to a new list.
    /// </summary>
    [Serializable]
    public class SynchServerTreeNodeItem
    {
        /// <summary>
        /// 节点Key值
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 节点标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 节点编号
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 子节点集合
        /// </summary>
        public List<SynchServerTreeNodeItem> ChildNodes;

        /// <summary>
        /// 节点图片样式名
        /// </summary>
        public string ImgClassName { set; get; }

        /// <summary>
        /// 相同级别的上一节点Key值
        /// </summary>
        public string PrevName { get; set; }

        /// <summary>
        /// 相同级别的下一节点Key值
        /// </summary>
        public string NextName { get; set; }

    }
}
