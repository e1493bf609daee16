/*
 * Backs a query-template selection panel: each string command passed to Action reads its inputs
 * from the shared Provider state, calls the authorized query cache controller or the entity and
 * block services, and writes results or alert text back into Provider. InitTasks groups all tasks
 * for a picker. Submit turns the selected entities, fields and first selected task into a query
 * block item. MoveUpOrDown swaps a group or template with its neighbour among its siblings. The
 * query solution definition is loaded lazily and kept per instance so it can supply block
 * defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.QueryPanel.Base;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.QueryImpl;
using CaltaFen.Nep;

using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.QueryPanel.Common;
using CaltaFen.ROL.UI.QueryPanel.MSG;
using CaltaFen.ROL.UI2;
using System.Text.RegularExpressions;
using CaltaFen.ROL.Query.DataAccess.Cache;

namespace CaltaFen.ROL.UI.QueryPanel.CS
{
    using Model = CaltaFen.ROL.UI.Core.Model;
    public class SelectModel : Model
    {
        /// <summary>
        /// Backing field for SolutionDefinition; it stays null until the first successful read.
        /// </summary>
        private QuerySolutionDefinition _SolutionDefinition;

        /// <summary>
        /// 处理事件
        /// </summary>
        public override void Action(string name)
        {
            // Names with no matching case do nothing. Each case expects its Provider keys to be
            // set already, because the casts throw on missing or wrongly typed values.
            switch (name)
            {
                //处理TaskSelectCtrl初始化事件
                case "InitTasks":
                    InitTasks();
                    break;
                case "Submit":
                    GenerateQueryBlockItem();
                    break;
                case "MoveUpOrDown":
                    bool isUp = (bool)Provider["MoveUp"];
                    MoveUpOrDown(isUp);
                    break;
            }
        }

        /// <summary>
        /// 上移或下移选中的分组或模板
        /// </summary>
        private void MoveUpOrDown(bool isUp)
        {
            // An id of zero or below means nothing is selected, so the method alerts and stops
            // before touching the controller.
            var itemId = (int)Provider["ItemId"];
            if (itemId <= 0)
            {
                Provider["AlertMessage"] = "没有选中任何节点。";
                return;
            }

            IRunTimeQueryController qc = QueryCacheFactory.GetAuthQueryController(Context);
            // Groups and templates are ordered separately. A group's siblings are the groups under
            // the same parent, and a template's siblings are the templates in its owner group.
            // Either list falls back to the root level when there is no parent, and both are
            // filtered by OpeType.
            if ((bool)Provider["IsGroup"])
            {
                QueryModalGroup parentGroup = GetParentQuerylGroup(itemId);
                List<QueryModalGroup> groups = parentGroup == null
                    ? qc.GetRootQueryModalGroups((int)Provider["OpeType"])
                    : qc.GetChildQueryModalGroups(parentGroup.ID, (int)Provider["OpeType"]);

                // FindIndex returns -1 when the item is not among the fetched siblings, and
                // CanMove rejects that case.
                var groupIndex = groups.FindIndex(g => g.ID == itemId);
                if (!CanMove(groupIndex, groups.Count, isUp))
                {
                    return;
                }
                // Swaps with the immediate neighbour: for siblings [A, B, C] with item B at index
                // 1, moving up exchanges B with A and moving down exchanges B with C.
                qc.ExchangeQueryModalGroup(itemId, groups[isUp ? groupIndex - 1 : groupIndex + 1].ID);
            }
            else
            {
                QueryModalGroup ownerGroup = qc.GetQuerylGroupByModal(itemId);
                List<QueryModalDefine> modals = ownerGroup == null
                    ? qc.GetRootQueryModals((int)Provider["OpeType"])
                    : qc.GetQueryModalByGroupID(ownerGroup.ID, (int)Provider["OpeType"]);

                var modalIndex = modals.FindIndex(m => m.ID == itemId);
                if (!CanMove(modalIndex, modals.Count, isUp))
                {
                    return;
                }
                qc.ExchangeQueryModal(itemId, modals[isUp ? modalIndex - 1 : modalIndex + 1].ID);
            }
            // Reached only after a swap call; every rejected case returns early with CanMove's
            // message instead.
            Provider["AlertMessage"] = "操作成功。";
        }

        /// <summary>
        /// 判断节点能否移动，不能时设置提示信息
        /// </summary>
        private bool CanMove(int index, int count, bool isUp)
        {
            // Checks run in order and the first failure sets the alert, so a missing item (-1)
            // reports an invalid operation in either direction. With 3 siblings, index 0 cannot
            // move up and index 2 cannot move down.
            if (index < 0)
            {
                Provider["AlertMessage"] = "操作不合法。";
                return false;
            }
            if (isUp && index == 0)
            {
                Provider["AlertMessage"] = "节点已经在最前面了。";
                return false;
            }
            if (!isUp && index == count - 1)
            {
                Provider["AlertMessage"] = "节点已经在最后面了。";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns null when the group is unknown, its ParentID is zero or below, or the parent id
        /// is not found. MoveUpOrDown treats null as the root level.
        /// </summary>
        private QueryModalGroup GetParentQuerylGroup(int groupId)
        {

            IRunTimeQueryController qc = QueryCacheFactory.GetAuthQueryController(Context);
            QueryModalGroup group = qc.FindModalGroupById(groupId);

            if (group != null && group.ParentID > 0)
            {
                QueryModalGroup parentQueryModalGroup = qc.FindModalGroupById(group.ParentID);
                if (parentQueryModalGroup != null)
                {
                    return parentQueryModalGroup;
                }
            }
            return null;
        }
       

        /// <summary>
        /// 获取查询模块块对象
        /// </summary>
        private void GenerateQueryBlockItem()
        {
            // The casts require SelectedTasks to be an int[], EntitySelectKeyDatas an
            // MSGSelectEntitys and ModelType a boxed int. The converted block is published under
            // QueryItemBlock.
            var taskIds = Provider["SelectedTasks"];
            var entitySelectKeyData = Provider["EntitySelectKeyDatas"];
            var fieldAccesses = (List<QuerySelectFieldItem>)Provider["FieldAccesses"];

            Provider["QueryItemBlock"] = CreateQueryBlock((MSGSelectEntitys)entitySelectKeyData, fieldAccesses, (int)Provider["ModelType"], (int[])taskIds);
        }

        
        private QueryBlockItem CreateQueryBlock(MSGSelectEntitys SelectEntitys, List<QuerySelectFieldItem> fieldAccesses, int ModalType, int[] TaskIds)
        {
            var block = CreateBlock();
            // The -1 id is assigned before InitDrags because the default drags are built with the
            // block's id.
            block.BlockId = -1;

            // Only the first selected task is used, so TaskIds must hold at least one element.
            InitDrags(block, SelectEntitys, fieldAccesses, ModalType, TaskIds[0]);
            return QueryBlockItemService.BlockToItem(block);
        }

        private void InitDrags(IQueryBlock queryBlock, MSGSelectEntitys selectEntitys, List<QuerySelectFieldItem> fieldAccesses, int modalType, int taskId)
        {

            //数据链是链合并后的数据
            if (modalType == 2)
            {
                // Model type 2 gets an empty drag list. Other types get the default drags, with
                // modalType 0 passed on as the boolean flag.
                queryBlock.QueryDrags = new List<QueryDragDefine>();
                return;
            }
            queryBlock.QueryDrags = QueryBlockItemServiceNew.CreateDefaultDrags(selectEntitys, fieldAccesses, queryBlock.BlockId, modalType == 0, taskId, Context);
        }

        /// <summary>
        /// Defaults for a new grid block: 700 by 500 at position (16, 7), paged at 20 rows. Reading
        /// ShowZero triggers the lazy solution-definition load.
        /// </summary>
        private QueryBlock CreateBlock()
        {
            return new QueryBlock
            {
                BlockTitle = "查询块1",
                ModalId = 0,
                BlockType = "grid",
                PosX = 16,
                PosY = 7,
                Width = 700,
                Height = 500,
                IsShowPage = true,
                AutoRow = false,
                ShowZero = SolutionDefinition.ShowZero,
                ShowSum = false,
                ShowList = true,
                OwnerId = 0,
                BlockCondition = "",
                HorzAlign = QueryHorzAlign.Center,
                ConditionShow = QueryConditionShowType.Default,
                PageRowCount = 20
            };
        }

        public QuerySolutionDefinition SolutionDefinition
        {
            get
            {
                // Loaded on first access. If the service returns null, the lookup is repeated on
                // the next access.
                if (_SolutionDefinition == null)
                {
                    _SolutionDefinition = QuerySolutionService.GetSolutionDefinition("Query");
                }
                return _SolutionDefinition;

            }
        }

        private bool IsNumber(string str)
        {
            return Regex.IsMatch(str, @"^\d*[.]?\d*$");
        }

        private void InitTasks()
        {
            //获取所有任务
            var tasks = EntityUtil.GetAllTasks(Context);

            //将任务分组
            var dictGroup = new Dictionary<string, List<TaskDefine>>();
            // The group key combines the period type of the task's FromPeriod with its master
            // entity count, e.g. "3_2". A task with no FromPeriod uses period type -1.
            foreach (TaskDefine task in tasks)
            {
                //可以根据需求自行设定分组依据
                int periodType = -1;
                if (!string.IsNullOrEmpty(task.FromPeriod))
                {
                    var pw = new com.miletra.period.PeriodWrapper(task.FromPeriod);
                    periodType = pw.Type;
                }
                var groupKey = string.Format("{0}_{1}", periodType, task.MasterEntitiyCount);
                if (dictGroup.ContainsKey(groupKey))
                {
                    dictGroup[groupKey].Add(task);
                }
                else
                {
                    dictGroup.Add(groupKey, new List<TaskDefine> { task });
                }
            }

            // Produces a jagged array with one entry per group key. Each entry holds [id, title]
            // pairs in the order the tasks came from GetAllTasks.
            var tasksArray = new string[dictGroup.Keys.Count][][];
            for (int i = 0; i < dictGroup.Keys.Count; i++)
            {
                var taskList = dictGroup[dictGroup.Keys.ElementAt(i)];
                var taskArray = new string[taskList.Count][];
                for (int j = 0; j < taskList.Count; j++)
                {
                    var task = taskList[j];
                    taskArray[j] = new[] { task.ID.ToString(), task.Title };
                }
                tasksArray[i] = taskArray;
            }

            Provider["TasksArray"] = tasksArray;
        }

        private void OnTaskSelect()
        {
            // Convert.ToInt32 accepts a boxed int or a numeric string here. Only types 0 and 1
            // lead on to unit selection.
            var modelType = Convert.ToInt32(Provider["ModelType"]);
            if (modelType == 0 || modelType == 1)
            {
                OpenSelectUnits();
            }
        }

        private void OpenSelectUnits()
        {
            var taskIds = (int[])Provider["SelectedTasks"];
            // The default entity view comes from the first selected task. The version date is
            // stored via DateTime.ToBinary, so FromBinary can restore it.
            var entityView = EntityUtil.GetDefaultEntityView(Context, taskIds[0]);
            Provider["EntityViewId"] = entityView.ID;
            Provider["QueryVersionDate"] = TableDefine.DateVersionForAll.ToBinary();
        }
    }
}
