/*
 * Manages print templates and print template groups. Queries go to the DAOs built from the type
 * passed to the constructor. When that type is run time, the controller also holds design-time
 * DAOs. Each write then goes first to the primary store inside a step of the current context's
 * step-by-step worker, and is repeated on the design store, where failures are marked on the
 * context rather than rethrown. Visibility filtering uses a group's active condition and owning
 * task to decide which groups a task may see. The Synchonous methods copy groups and templets from
 * the design store into the run-time store and, for most form types, carry the design grid's
 * labels into the run-time form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.miletra.grid;
using CaltaFen.Nep;
using CaltaFen.Nep.Special;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Every DAO field named Runtime is built from the constructor's type. When constructed with a
    /// non-run-time type, those fields point at that store and the design fields stay null.
    /// _runtime is what gates the mirrored writes in the Insert, Update and Del methods.
    /// </summary>
    public class PrintTempletRuntimeController : IPrintTempletRunTimeController
    {
        /// <summary>
        ///  运行时打印模板DAO
        /// </summary>
        private IPrintTempletDAO m_RuntimePrintTempletDao;
        /// <summary>
        /// 设计时打印模板DAO
        /// </summary>
        private IPrintTempletDAO m_DesignPrintTempletDao;
        /// <summary>
        ///  运行时打印模板组DAO
        /// </summary>
        private IPrintTempletGroupDAO m_RuntimePrintTempletGroupDao;
        /// <summary>
        /// 设计时打印模板组DAO
        /// </summary>
        private IPrintTempletGroupDAO m_DesignPrintTempletGroupDao;
        /// <summary>
        ///  运行时报表DAO
        /// </summary>
        private IFormDAO m_RuntimeFormDao;
        /// <summary>
        /// 设计时报表DAO
        /// </summary>
        private IFormDAO m_DesignFormDao;
        /// <summary>
        /// 是否运行环境
        /// </summary>
        private bool _runtime;

        /// <summary>
        /// Resolved on each access rather than stored, so every call picks up whatever
        /// AppUtils.CurrentContext holds at that moment. Both the step workers and MarkException
        /// come from it.
        /// </summary>
        private IContext Context
        {
            get
            {
                return AppUtils.CurrentContext;
            }
        }

        //key：任务ID，value：任务下的公共报表列表
        private readonly Dictionary<int, List<FormDefine>> _shareFormDefine = new Dictionary<int, List<FormDefine>>();

        /// <summary>
        /// With ParamType.RUN_TIME, this creates the second set of design-time DAOs and fills
        /// _shareFormDefine once. With any other type, only the primary DAOs exist and the
        /// shared-form cache stays empty.
        /// </summary>
        public PrintTempletRuntimeController(ParamType type)
        {
            _runtime = (type == ParamType.RUN_TIME);
            m_RuntimePrintTempletDao = new PrintTempletLocalDAO(type);
            m_RuntimePrintTempletGroupDao = new PrintTempletGroupLocalDAO(type);
            m_RuntimeFormDao = new FormDAO(type);
            if (type == ParamType.RUN_TIME)
            {
                m_DesignPrintTempletDao = new PrintTempletLocalDAO(ParamType.DESIGN_TIME);
                m_DesignPrintTempletGroupDao = new PrintTempletGroupLocalDAO(ParamType.DESIGN_TIME);
                m_DesignFormDao = new FormDAO(ParamType.DESIGN_TIME);
                // The cache is built here and never refreshed, so DelAllPrintTempletByTaskId sees
                // shared forms as they stood when this controller was created.
                GetShareFormDefine();
            }
        }

        /// <summary>
        /// 获得所有的公共报表
        /// </summary>
        private void GetShareFormDefine()
        {
            // Always reads run-time tables, whatever the constructor's type. For each task it
            // walks the form groups whose TaskId matches, lists the forms linked to each, and
            // keeps those whose own TaskId is 0. Example: task 7 owns groups 11 and 12; group 11
            // links forms A (TaskId 0) and B (TaskId 7), and group 12 links C (TaskId 0), so key 7
            // maps to [A, C].
            IFormGroupLinkDAO formGroupLinkDao = new FormGroupLinkDAO(ParamType.RUN_TIME);
            IFormGroupDAO formGroupDao = new FormGroupDAO(ParamType.RUN_TIME);
            ITaskDAO taskDao = new TaskDAO(ParamType.RUN_TIME);
            List<TaskDefine> tasks = taskDao.GetAllTasks();
            List<FormGroup> formGroups = formGroupDao.GetAllFormGroups();
            // With no tasks nothing is cached.
            if (tasks != null)
            {
                foreach (TaskDefine task in tasks)
                {
                    List<FormDefine> formList = new List<FormDefine>();
                    foreach (FormGroup formGroup in formGroups)
                    {
                        if (formGroup.TaskId == task.ID)
                        {
                            List<FormDefine> formDefines = formGroupLinkDao.GetFormsInGroup(formGroup.ID, false);
                            foreach (FormDefine f in formDefines)
                            {
                                //taskID为0的为共享报表
                                if (f.TaskId == 0)
                                {
                                    // A shared form linked from two groups of the same task is
                                    // added once per link, so a task's list can hold the same form
                                    // twice.
                                    formList.Add(f);
                                }
                            }
                        }
                    }
                    // Tasks whose groups yield no shared forms get no entry at all, so later
                    // lookups for them miss instead of finding an empty list.
                    if (formList.Count != 0)
                    {
                        _shareFormDefine.Add(task.ID, formList);
                    }
                }
            }
        }

        /// <summary>
        /// 创建一个新的打印模板
        /// </summary>
        /// <returns></returns>
        public PrintTemplet CreatePrintTemplet()
        {
            PrintTemplet templet = new PrintTemplet();
            // The ID is drawn from the print templet sequence when the object is created, not when
            // it is inserted, so a created templet that is never inserted still uses up a sequence
            // value.
            templet.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.PARAM_PRINT_TEMPLET);
            // Order gets a newly generated string order value; callers that want a particular
            // position must overwrite it.
            templet.Order = com.miletra.util.OrderGenerator.NewStringOrder();
            return templet;
        }

        /// <summary>
        /// 添加打印模板定义
        /// </summary>
        /// <param name="printTemplet">打印模板</param>
        /// <returns>新插入的Id</returns>
        public int InsertPrintTemplet(PrintTemplet printTemplet)
        {
            int newId = 0;
            try
            {
                // Unlike the other write methods, both the primary and the design-time insert run
                // inside the same step, and one try covers them both.
                IStepByStepWorker container = Context.ForStepByStep();
                container.DoStep(delegate
                {
                    // newId is taken from the primary insert only; the design insert's return
                    // value is discarded.
                    newId = m_RuntimePrintTempletDao.InsertPrintTemplet(printTemplet);
                    if (_runtime)
                        m_DesignPrintTempletDao.InsertPrintTemplet(printTemplet);
                });
            }
            catch (Exception e)
            {
                // A failure from either store is recorded on the context, and the method returns
                // whatever newId held, which is 0 if the primary insert did not complete.
                Context.MarkException(e);
            }
            return newId;
        }

        /// <summary>
        /// 更新打印模板定义
        /// </summary>
        /// <param name="printTemplet">打印模板</param>
        public void UpdatePrintTemplet(PrintTemplet printTemplet)
        {
            // The primary update is not wrapped in a try here, so an exception escaping DoStep
            // ends the method before the design-time update.
            IStepByStepWorker container = Context.ForStepByStep();
            container.DoStep(delegate
            {
                m_RuntimePrintTempletDao.UpdatePrintTemplet(printTemplet);
            });
            if (_runtime)
            {
                // The design-time mirror runs outside the step, and its exceptions are marked on
                // the context rather than rethrown.
                try
                {
                    m_DesignPrintTempletDao.UpdatePrintTemplet(printTemplet);
                }
                catch (Exception e)
                {
                    Context.MarkException(e);
                }
            }
        }

        /// <summary>
        /// 删除打印模板定义
        /// </summary>
        /// <param name="printTempletId">打印模板</param>
        public void DelPrintTempletById(int printTempletId)
        {
            // Same pattern as UpdatePrintTemplet: a primary delete inside a step, then, when
            // _runtime is set, a design-time delete guarded by its own try.
            IStepByStepWorker container = Context.ForStepByStep();
            container.DoStep(delegate
            {
                m_RuntimePrintTempletDao.DeletePrintTempletById(printTempletId);
            });
            if (_runtime)
            {
                try
                {
                    m_DesignPrintTempletDao.DeletePrintTempletById(printTempletId);
                }
                catch (Exception e)
                {
                    Context.MarkException(e);
                }
            }
        }

        /// <summary>
        /// 删除打印模板分组下指定报表的打印模板定义
        /// </summary>
        /// <param name="groupId">打印模板分组Id</param>
        /// <param name="formId">报表Id</param>
        public void DelPrintTempletByFormId(int groupId, int formId)
        {
            // Removes the templet for one form within one group. The same (groupId, formId) pair
            // is what QueryPrintTempletByFormId looks up.
            IStepByStepWorker container = Context.ForStepByStep();
            container.DoStep(delegate
            {
                m_RuntimePrintTempletDao.DeletePrintTempletByFormId(groupId, formId);
            });
            if (_runtime)
            {
                try
                {
                    m_DesignPrintTempletDao.DeletePrintTempletByFormId(groupId, formId);
                }
                catch (Exception e)
                {
                    Context.MarkException(e);
                }
            }
        }

        /// <summary>
        /// 删除打印模板分组下的所有打印模板
        /// </summary>
        /// <param name="groupId">打印模板分类Id</param>
        public void DelPrintTempletByTempletGroup(int groupId)
        {
            // Removes every templet in the group but leaves the group record itself;
            // DelPrintTempletGroup removes both. DelPrintTempletByGroupId makes the same calls.
            IStepByStepWorker container = Context.ForStepByStep();
            container.DoStep(delegate
            {
                m_RuntimePrintTempletDao.DeletePrintTempletByGroup(groupId);
            });
            if (_runtime)
            {
                try
                {
                    m_DesignPrintTempletDao.DeletePrintTempletByGroup(groupId);
                }
                catch (Exception e)
                {
                    Context.MarkException(e);
                }
            }
        }

        /// <summary>
        /// 删除所有打印模板
        /// </summary>
        public void DelAllPrintTemplet()
        {
            // Clears every templet in the primary store and, when _runtime is set, in the design
            // store. Groups are left in place, unlike in DelAllPrintTempletGroup.
            IStepByStepWorker container = Context.ForStepByStep();
            container.DoStep(delegate
            {
                m_RuntimePrintTempletDao.DeleteAllPrintTemplet();
            });
            if (_runtime)
            {
                try
                {
                    m_DesignPrintTempletDao.DeleteAllPrintTemplet();
                }
                catch (Exception e)
                {
                    Context.MarkException(e);
                }
            }
        }

        /// <summary>
        /// 判断打印模板是否已定义
        /// </summary>
        /// <param name="printTempletId">打印模板Id</param>
        /// <returns>CaltaFen.ROL.Definitions.PrintTemplet</returns>
        public PrintTemplet QueryPrintTempletById(int printTempletId)
        {
            // Reads only the primary store; no query method consults the design store.
            return m_RuntimePrintTempletDao.QueryPrintTempletById(printTempletId);
        }

        /// <summary>
        /// 判断打印模板是否已定义
        /// </summary>
        /// <param name="groupId">打印模板分组Id</param>
        /// <param name="formId">报表Id</param>
        /// <returns>已定义:PrintTemplet,尚未定义:null</returns>
        public PrintTemplet QueryPrintTempletByFormId(int groupId, int formId)
        {
            // GetPrintTempletInGroupByFormId calls this once per form and puts the result into its
            // list as is, null included.
            return m_RuntimePrintTempletDao.QueryPrintTempletByFromId(groupId, formId);
        }

        /// <summary>
        /// 根据打印模板分组Id，查询该分组下的所有模板
        /// </summary>
        /// <param name="printTempletGroupId">打印模板分组Id</param>
        /// <returns>打印模板定义列表</returns>
        public List<PrintTemplet> GetPrintTempletByGroup(int printTempletGroupId)
        {
            // Loads full templets, design data included; GetPrintTempletByGroupWithoutPrintData is
            // the lighter query for the same group.
            return m_RuntimePrintTempletDao.GetPrintTempletByGroup(printTempletGroupId);
        }

        /// <summary>
        /// 根据打印模板分组Id，查询该分组下的所有模板,不包含打印模板的设计数据
        /// </summary>
        /// <param name="printTempletGroupId"></param>
        /// <returns></returns>
        public List<PrintTemplet> GetPrintTempletByGroupWithoutPrintData(int printTempletGroupId)
        {
            return m_RuntimePrintTempletDao.GetPrintTempletByGroupWithoutPrintData(printTempletGroupId);
        }

        /// <summary>
        /// 批量添加打印模板定义
        /// </summary>
        /// <param name="printTemplets">打印模板</param>
        public List<int> InsertPrintTemplets(PrintTemplet[] printTemplets)
        {
            // Inserts one templet at a time through InsertPrintTemplet, so each element gets its
            // own step and its own catch. A failing element contributes its newId (0 if the
            // primary insert failed) and the loop goes on. The result list follows the input
            // order.
            List<int> result = new List<int>();
            for (int i = 0; i < printTemplets.Length; i++)
            {
                result.Add(InsertPrintTemplet(printTemplets[i]));
            }
            return result;
        }

        /// <summary>
        /// 批量更新打印模板定义
        /// </summary>
        /// <param name="printTemplets">打印模板</param>
        public void UpdatePrintTemplets(PrintTemplet[] printTemplets)
        {
            // Each element goes through UpdatePrintTemplet. An exception escaping a primary step
            // stops the loop and leaves later elements unchanged.
            for (int i = 0; i < printTemplets.Length; i++)
            {
                UpdatePrintTemplet(printTemplets[i]);
            }
        }

        /// <summary>
        /// 批量删除打印模板定义
        /// </summary>
        /// <param name="printTempletIds">打印模板</param>
        public void DeletePrintTemplets(int[] printTempletIds)
        {
            // Calls DelPrintTempletById once per id, so a duplicate id just repeats the delete.
            for (int i = 0; i < printTempletIds.Length; i++)
            {
                DelPrintTempletById(printTempletIds[i]);
            }
        }

        /// <summary>
        /// 批量创建一个新的打印模板
        /// </summary>
        /// <returns></returns>
        public List<PrintTemplet> CreatePrintTemplets(int count)
        {
            // Each templet takes a fresh sequence ID. A count of 0 or less yields an empty list.
            List<PrintTemplet> templets = new List<PrintTemplet>();
            for (int i = 0; i < count; i++)
            {
                templets.Add(CreatePrintTemplet());
            }
            return templets;
        }

        /// <summary>
        /// 创建一个新的打印模板分组
        /// </summary>
        /// <returns></returns>
        public PrintTempletGroup CreatePrintTempletGroup()
        {
            PrintTempletGroup templetGroup = new PrintTempletGroup();
            // Like CreatePrintTemplet, but it draws from the group sequence; the ID is taken at
            // creation time.
            templetGroup.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.PARAM_PRINT_TEMPLET_GROUP);
            templetGroup.Order = com.miletra.util.OrderGenerator.NewStringOrder();
            return templetGroup;
        }

        /// <summary>
        /// 添加打印模板分组定义
        /// </summary>
        /// <param name="printTempletGroup">打印模板分组定义</param>
        /// <returns>新插入数据的Id</returns>
        public int InsertPrintTempletGroup(PrintTempletGroup printTempletGroup)
        {
            IStepByStepWorker container = Context.ForStepByStep();
            // The delegate passed to DoStep here returns a value, and that value becomes the
            // returned group ID. The design-time insert's return is ignored.
            int tmpletGroupId = container.DoStep(delegate
            {
                return m_RuntimePrintTempletGroupDao.InsertPrtTmpGroup(printTempletGroup);

            });
            if (_runtime)
            {
                try
                {
                    m_DesignPrintTempletGroupDao.InsertPrtTmpGroup(printTempletGroup);
                }
                catch (Exception e)
                {
                    Context.MarkException(e);
                }
            }
            return tmpletGroupId;
        }

        /// <summary>
        /// 更新打印模板分组定义
        /// </summary>
        /// <param name="printTempletGroup">打印模板分组定义</param>
        public void UpdatePrintTempletGroup(PrintTempletGroup printTempletGroup)
        {
            IStepByStepWorker container = Context.ForStepByStep();
            container.DoStep(delegate
            {
                m_RuntimePrintTempletGroupDao.UpdatePrtTmpGroup(printTempletGroup);
            });
            if (_runtime)
            {
                try
                {
                    m_DesignPrintTempletGroupDao.UpdatePrtTmpGroup(printTempletGroup);
                }
                catch (Exception e)
                {
                    Context.MarkException(e);
                }
            }
        }

        /// <summary>
        /// 根据打印模板分组Id删除打印模板分组定义
        /// </summary>
        /// <param name="printTempletGroupId">打印模板分组Id</param>
        public void DelPrintTempletGroup(int printTempletGroupId)
        {
            // Deletes the group and then every templet in it, within the same step, so in each
            // store a group and its templets go together.
            IStepByStepWorker container = Context.ForStepByStep();
            container.DoStep(delegate
            {
                m_RuntimePrintTempletGroupDao.DeletePrtTmpGroupById(printTempletGroupId);
                m_RuntimePrintTempletDao.DeletePrintTempletByGroup(printTempletGroupId);
            });
            if (_runtime)
            {
                try
                {
                    m_DesignPrintTempletGroupDao.DeletePrtTmpGroupById(printTempletGroupId);
                    m_DesignPrintTempletDao.DeletePrintTempletByGroup(printTempletGroupId);
                }
                catch (Exception e)
                {
                    Context.MarkException(e);
                }
            }
        }

        /// <summary>
        /// 根据父打印模板分组Id删除打印模板子分组定义
        /// </summary>
        /// <param name="parentTempletGroupId">父打印模板分组Id</param>
        public void DelChildPrintTempletGroup(int parentTempletGroupId)
        {
            // Only groups whose ParentID equals the argument are removed. Their own children are
            // not visited, so deeper descendants remain. Each match gets its own
            // DelPrintTempletGroup call.
            List<PrintTempletGroup> allTempletGroup = GetAllPrintTempletGroup();
            foreach (PrintTempletGroup templetGroup in allTempletGroup)
            {
                if (templetGroup.ParentID == parentTempletGroupId)
                {
                    DelPrintTempletGroup(templetGroup.ID);
                }
            }
        }

        /// <summary>
        /// 删除所有打印模板分组
        /// </summary>
        public void DelAllPrintTempletGroup()
        {
            // Empties both the group and templet tables of the primary store in one step, then
            // does the same on the design store when _runtime is set.
            IStepByStepWorker container = Context.ForStepByStep();
            container.DoStep(delegate
            {
                m_RuntimePrintTempletGroupDao.DleteAllTempletGroup();
                m_RuntimePrintTempletDao.DeleteAllPrintTemplet();
            });
            if (_runtime)
            {
                try
                {
                    m_DesignPrintTempletGroupDao.DleteAllTempletGroup();
                    m_DesignPrintTempletDao.DeleteAllPrintTemplet();
                }
                catch (Exception e)
                {
                    Context.MarkException(e);
                }
            }
        }

        /// <summary>
        /// 根据打印分组Id，查询打印模板分组
        /// </summary>
        /// <param name="printTempletGroupId">打印模板分组Id</param>
        /// <returns>CaltaFen.ROL.Definitions.PrintTempletGroup</returns>
        public PrintTempletGroup QueryPrintTempletGroupById(int printTempletGroupId)
        {
            // Returns the group whatever its task; the WithTask variants add visibility filtering
            // on top of this.
            return m_RuntimePrintTempletGroupDao.QueryPrtTmpGroupById(printTempletGroupId);
        }

        /// <summary>
        /// 查询所有打印模板分组
        /// </summary>
        /// <returns>全部的打印模板分组定义列表</returns>
        public List<PrintTempletGroup> GetAllPrintTempletGroup()
        {
            return m_RuntimePrintTempletGroupDao.GetAllPrtTmpGroup();
        }

        /// <summary>
        /// 根据标题查询组下的打印模板分组
        /// </summary>
        /// <param name="groupId">组的ID</param>
        /// <param name="title">打印模板分组标题</param>
        /// <returns>CaltaFen.ROL.Definitions.PrintTempletGroup</returns>
        public PrintTempletGroup QueryPrintTempletGroupByTitleInGroup(int groupId, string title)
        {
            // Unfiltered lookup by title under a parent group;
            // QueryPrintTempletGroupByTitleInGroupWithTask filters its result.
            return m_RuntimePrintTempletGroupDao.QueryPrtTmpGroupByTitleInGroup(groupId, title);
        }

        /// <summary>
        /// 根据标题查询未分组的打印模板分组
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        public PrintTempletGroup QueryPrintTempletGroupByTitleInRoot(string title)
        {
            // Unfiltered lookup by title among top-level groups.
            return m_RuntimePrintTempletGroupDao.QueryPrtTmpGroupByTitleInRoot(title);
        }

        /// <summary>
        /// 查询未分组的打印模板分组
        /// </summary>
        /// <returns>CaltaFen.ROL.Definitions.PrintTempletGroup</returns>
        public List<PrintTempletGroup> GetRootPrintTempletGroup()
        {
            // Unfiltered; GetRootPrintTempletGroupWithTask passes this list through GetGroupList.
            return m_RuntimePrintTempletGroupDao.GetRootPrintTempletGroup();
        }

        /// <summary>
        /// 查询组下所有的打印模板分组
        /// </summary>
        /// <param name="groupId">组的ID</param>
        /// <returns>CaltaFen.ROL.Definitions.PrintTempletGroup</returns>
        public List<PrintTempletGroup> GetPrintTempletGroupInGroup(int groupId)
        {
            // Unfiltered; GetPrintTempletGroupInGroupWithTask passes this list through
            // GetGroupList.
            return m_RuntimePrintTempletGroupDao.GetPrintTempletGroupInGroup(groupId);
        }

        /// <summary>
        /// 根据ID，查询任务下可见的打印模板分组
        /// </summary>
        /// <param name="printTempletGroupId">打印模板分组Id</param>
        /// <param name="taskId">任务id</param>
        /// <returns>
        /// 组下所有可见的打印模板分组列表,没有活动条件的对所有任务可见
        /// </returns>
        public PrintTempletGroup QueryPrintTempletGroupByIdWithTask(int printTempletGroupId, int taskId)
        {
            // Returns null both when the group does not exist and when CanVisibleInTask rejects it
            // for taskId, so callers cannot tell the two cases apart.
            PrintTempletGroup templetGroup = QueryPrintTempletGroupById(printTempletGroupId);
            if (templetGroup == null)
            {
                return null;
            }
            if (CanVisibleInTask(templetGroup, taskId))
            {
                return templetGroup;
            }
            return null;
        }

        /// <summary>
        /// 打印模板分组是否可见
        /// </summary>
        /// <param name="templetGroup">模板分组对象</param>
        /// <param name="taskId">子任务Id</param>
        /// <returns>是否可见</returns>
        private bool CanVisibleInTask(PrintTempletGroup templetGroup, int taskId)
        {
            // Two rules, chosen by whether ActiveCondition is set. Without it, the group's owning
            // TaskId decides: 0 means every task sees the group, and any other value means only
            // that task does. With it, the condition is read as ';'-separated task IDs: the group
            // is hidden from any task listed there and shown to all others.
            string activeCondition = templetGroup.ActiveCondition;//打印模板分组的活动条件（任务Id）
            int templetTaskId = templetGroup.TaskId;//打印模板分组属于哪个任务
            //打印模板分组没有设置活动条件（任务Id）
            if (string.IsNullOrEmpty(activeCondition))
            {
                // Example: with TaskId 0 the group shows to task 8; with TaskId 7 it shows to task
                // 7 but not to task 8.
                if (templetTaskId == 0 || templetTaskId == taskId)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            // Example: the condition "3;5" hides the group from task 5 and shows it to task 4. The
            // owning TaskId is not checked on this path.
            string[] activeStrs = activeCondition.Split(';');
            foreach (string str in activeStrs)
            {
                try
                {
                    // Pieces that are not integers, such as the empty piece after a trailing ';',
                    // throw here and are skipped by the empty catch.
                    int task = Convert.ToInt32(str);
                    if (task == taskId)
                    {
                        return false;
                    }
                }
                catch (Exception)
                {
                }
            }
            // Reached when no listed ID matches taskId, including when every piece failed to
            // parse.
            return true;
        }

        /// <summary>
        /// 查询任务下所有可见的打印模板分组
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <returns>任务下所有可见的打印模板分组列表</returns>
        public List<PrintTempletGroup> GetAllPrintTempletGroupWithTask(int taskId)
        {
            //获取所有的打印模板分组
            List<PrintTempletGroup> allTempletGroup = GetAllPrintTempletGroup();
            // GetGroupList filters the list obtained here in place and returns it, or returns null
            // when nothing is visible.
            return GetGroupList(allTempletGroup, taskId);
        }

        /// <summary>
        /// 获得具有可见性的打印模板分组集合
        /// </summary>
        /// <param name="groups">打印模板分组集合</param>
        /// <param name="taskId">任务Id</param>
        /// <returns>具有可见性的打印模板分组集合</returns>
        private List<PrintTempletGroup> GetGroupList(List<PrintTempletGroup> groups, int taskId)
        {
            // Returns null rather than an empty list, both for null or empty input and when every
            // group is filtered out, so callers must check for null.
            if (groups == null || groups.Count == 0)
            {
                return null;
            }
            //删除不可见的打印模板分组
            for (int i = groups.Count - 1; i >= 0; i--)
            {
                // Walking from the end keeps RemoveAt from shifting indices still to be visited.
                // With 3 groups, for example, removing index 2 leaves indices 0 and 1 where they
                // were.
                if (!CanVisibleInTask(groups[i], taskId))
                {
                    // Removes from the list it was handed, so the caller's list object changes
                    // too.
                    groups.RemoveAt(i);
                }
            }
            //返回可见的打印模板分组
            if (groups.Count > 0)
            {
                return groups;
            }
            return null;
        }

        /// <summary>
        /// 根据标题查询任务下组中的打印模板分组
        /// </summary>
        /// <param name="groupId">组的ID</param>
        /// <param name="title">打印模板分组标题</param>
        /// <param name="taskId">任务id</param>
        /// <returns>模板分组对象</returns>
        public PrintTempletGroup QueryPrintTempletGroupByTitleInGroupWithTask(int groupId, string title, int taskId)
        {
            // Null when no group with that title exists under groupId, or when the one found is
            // not visible to taskId.
            PrintTempletGroup templetGroup = QueryPrintTempletGroupByTitleInGroup(groupId, title);
            if (templetGroup == null)
            {
                return null;
            }
            if (CanVisibleInTask(templetGroup, taskId))
            {
                return templetGroup;
            }
            return null;
        }

        /// <summary>
        /// 根据标题查询任务下未分组的打印模板分组
        /// </summary>
        /// <param name="title">打印模板分组标题</param>
        /// <param name="taskId">任务id</param>
        /// <returns>模板分组对象</returns>
        public PrintTempletGroup QueryPrintTempletGroupByTitleInRootWithTask(string title, int taskId)
        {
            // Same two-step lookup as above, restricted to top-level groups.
            PrintTempletGroup templetGroup = QueryPrintTempletGroupByTitleInRoot(title);
            if (templetGroup == null)
            {
                return null;
            }
            if (CanVisibleInTask(templetGroup, taskId))
            {
                return templetGroup;
            }
            return null;
        }

        /// <summary>
        /// 查询任务下未分组的模板定义组
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <returns>任务下未分组的打印模板分组列表</returns>
        public List<PrintTempletGroup> GetRootPrintTempletGroupWithTask(int taskId)
        {
            // Null when there are no top-level groups or none is visible to taskId.
            List<PrintTempletGroup> rootTempletGroup = GetRootPrintTempletGroup();
            return GetGroupList(rootTempletGroup, taskId);
        }

        /// <summary>
        /// 查询任务下组下可见的打印模板分组
        /// </summary>
        /// <param name="groupId">组id</param>
        /// <param name="taskId">任务id</param>
        /// <returns>模板定义组数组</returns>
        public List<PrintTempletGroup> GetPrintTempletGroupInGroupWithTask(int groupId, int taskId)
        {
            // Null when the parent has no child groups or none is visible to taskId.
            List<PrintTempletGroup> allGroup = GetPrintTempletGroupInGroup(groupId);
            return GetGroupList(allGroup, taskId);
        }

        /// <summary>
        /// 根据formId删除打印模板定义
        /// </summary>
        /// <param name="formId">报表Id</param>
        public void DelAllPrintTempletByFormId(int formId)
        {
            // Removes the form's templets in every group, unlike DelPrintTempletByFormId, which is
            // limited to one group.
            IStepByStepWorker container = Context.ForStepByStep();
            container.DoStep(delegate
            {
                m_RuntimePrintTempletDao.DelAllPrintTempletByFormId(formId);
            });
            if (_runtime)
            {
                try
                {
                    m_DesignPrintTempletDao.DelAllPrintTempletByFormId(formId);
                }
                catch (Exception e)
                {
                    Context.MarkException(e);
                }
            }
        }

        /// <summary>
        /// 根据分组Id删除打印模板定义
        /// </summary>
        /// <param name="groupId">组的ID</param>
        public void DelPrintTempletByGroupId(int groupId)
        {
            // Makes the same calls as DelPrintTempletByTempletGroup.
            IStepByStepWorker container = Context.ForStepByStep();
            container.DoStep(delegate
            {
                m_RuntimePrintTempletDao.DeletePrintTempletByGroup(groupId);
            });
            if (_runtime)
            {
                try
                {
                    m_DesignPrintTempletDao.DeletePrintTempletByGroup(groupId);
                }
                catch (Exception e)
                {
                    Context.MarkException(e);
                }
            }
        }

        /// <summary>
        /// 根据taskId删除打印模板定义
        /// </summary>
        /// <param name="taskId">任务Id</param>
        public void DelAllPrintTempletByTaskId(int taskId)
        {
            // First clears templets of the forms that belong to the task, then those of the shared
            // forms cached for it in the constructor. On a non-run-time controller the cache is
            // empty, so only the first part does anything.
            List<FormDefine> allForm = m_RuntimeFormDao.GetAllFormDefineInTask(taskId);
            foreach (FormDefine form in allForm)
            {
                DelAllPrintTempletByFormId(form.ID);
            }
            List<FormDefine> formDefines;
            // Tasks without shared forms have no dictionary entry, so TryGetValue simply returns
            // false for them.
            if (_shareFormDefine.TryGetValue(taskId, out formDefines))
            {
                foreach (FormDefine form in formDefines)
                {
                    DelAllPrintTempletByFormId(form.ID);
                }
            }
        }

        /// <summary>
        /// 批量删除打印模板定义
        /// </summary>
        /// <param name="formIds">报表Id数组</param>
        public void DelAllPrintTempletByFormIds(int[] formIds)
        {
            // Each form goes through DelAllPrintTempletByFormId, with its own step and its own
            // design-side catch.
            foreach (int formId in formIds)
            {
                DelAllPrintTempletByFormId(formId);
            }
        }

        /// <summary>
        /// Builds a list parallel to formIds: element i is the templet for formIds[i] in the group,
        /// or null if there is none. With hasData false, PrintData and PrintLabels are cleared on
        /// the returned objects before they are added.
        /// </summary>
        public List<PrintTemplet> GetPrintTempletInGroupByFormId(int printTempletGroupId, int[] formIds, bool hasData)
        {
            List<PrintTemplet> printTemplet = new List<PrintTemplet>();
            for (int i = 0; i < formIds.Length; i++)
            {
                PrintTemplet templet = QueryPrintTempletByFormId(printTempletGroupId, formIds[i]);
                if (templet != null && !hasData)
                {
                    // Only the loaded objects are changed; nothing is written back, so the stored
                    // templet keeps its data.
                    templet.PrintData = null;
                    templet.PrintLabels = null;
                }
                printTemplet.Add(templet);
            }
            return printTemplet;
        }

        /// <summary>
        /// 同步报表方案中的单个打印模板
        /// </summary>
        /// <param name="printTemplet">打印模板定义</param>
        /// <returns>同步失败的原因：1，打印模板中的报表已不存在，2，打印模板所属的组已不存在，0，同步成功</returns>
        public int SynchonousPrintTemplet(PrintTemplet printTemplet)
        {
            // Return codes: 1 when the templet's form is missing from the run-time forms, 2 when
            // its group is missing from the run-time groups, 0 otherwise. Both checks run before
            // any write. Exceptions raised after the checks are marked on the context, and the
            // method still returns 0.
            try
            {
                FormDefine runTimeForm = m_RuntimeFormDao.QueryFormById(printTemplet.FormId);
                if (runTimeForm == null)
                {
                    return 1;
                }
                PrintTempletGroup runTimeTempletGroup = m_RuntimePrintTempletGroupDao.QueryPrtTmpGroupById(printTemplet.TempletGroupId);
                if (runTimeTempletGroup == null)
                {
                    return 2;
                }
                IStepByStepWorker container = this.Context.ForStepByStep();
                container.DoStep(delegate
                {
                    // Replaces the run-time templet by deleting the one for the same group and
                    // form and inserting the given object, then writes the same object back to the
                    // design store, all within one step.
                    m_RuntimePrintTempletDao.DeletePrintTempletByFormId(printTemplet.TempletGroupId, printTemplet.FormId);
                    // BigDataChanged is cleared on the object before both writes, so the insert
                    // and the design update see the same flag value.
                    printTemplet.BigDataChanged = false;
                    m_RuntimePrintTempletDao.InsertPrintTemplet(printTemplet);
                    m_DesignPrintTempletDao.UpdatePrintTemplet(printTemplet);
                    //电子表汇总报表的打印模板为专有格式，需要特殊处理
                    if (runTimeForm.FormType != FormType.FORM_TYPE_ELEDGERSUM &&
                        runTimeForm.FormType != FormType.FORM_TYPE_FILL)
                    {
                        // For forms of other types, the design form is reloaded and saved back
                        // through UpdateFormDefine before its time is compared.
                        FormDefine designTimeForm = m_DesignFormDao.QueryFormById(printTemplet.FormId);
                        m_DesignFormDao.UpdateFormDefine(designTimeForm);
                        // Labels are copied only when the design form's UpdateTime is earlier than
                        // or equal to the run-time form's; a design form with a later time leaves
                        // the run-time grid untouched.
                        if (designTimeForm.UpdateTime.CompareTo(runTimeForm.UpdateTime) <= 0)
                        {
                            // Both forms' binary data are turned into Base64 and parsed into
                            // GridData. Only Labels move from design to run time; every other part
                            // of the run-time grid stays as it was.
                            string designStr = Convert.ToBase64String(designTimeForm.BinaryData);
                            string runStr = Convert.ToBase64String(runTimeForm.BinaryData);
                            GridData designGrid = com.miletra.grid.GridData.base64ToGrid(designStr);
                            GridData runGrid = com.miletra.grid.GridData.base64ToGrid(runStr);
                            //覆盖样式，会导致单格式正常模式下下载模板，打印单元格不是公式模式
                            runGrid.Labels = designGrid.Labels;
                            // The rebuilt bytes replace the run-time form's data and
                            // BigDataChanged is set. SyncFormStyle on a freshly obtained run-time
                            // view controller then receives the form.
                            byte[] temData = com.miletra.grid.GridData.gridToBytes(runGrid);
                            runTimeForm.BinaryData = temData;
                            runTimeForm.BigDataChanged = true;
                            ViewDefinitionsManagerFactory.NewInstance()
                                    .GetRuntimeViewController().SyncFormStyle(runTimeForm);
                        }
                    }
                });
            }
            catch (Exception e)
            {
                Context.MarkException(e);
            }
            return 0;
        }

        /// <summary>
        /// 同步报表方案中的全部打印模板
        /// </summary>
        /// <param name="printTempletGroupId">打印模板组Id</param>
        /// <param name="nullForms">删除的报表的Id总数</param>
        /// <param name="printTemplets">打印模板定义</param>
        /// <returns>同步失败的原因：1，打印模板中的报表已不存在，0，同步成功</returns>
        public int SynchonousPrintTemplets(int printTempletGroupId, int[] nullForms, PrintTemplet[] printTemplets)
        {
            // The group and all templets are handled in one step. The return value counts templets
            // whose form is missing from the run-time forms; those are skipped and the rest are
            // still copied. Example: 5 templets with 2 missing forms return 2.
            int result = 0;
            try
            {
                IStepByStepWorker container = this.Context.ForStepByStep();
                container.DoStep(delegate
                {
                    PrintTempletGroup designTempletGroup = m_DesignPrintTempletGroupDao.QueryPrtTmpGroupById(printTempletGroupId);
                    // When the design group is flagged current, the first other run-time group
                    // also flagged current is cleared and the search stops, so at most one other
                    // group is changed.
                    if (designTempletGroup.CurGroup == true)
                    {
                        List<PrintTempletGroup> allGroup = m_RuntimePrintTempletGroupDao.GetAllPrtTmpGroup();
                        foreach (PrintTempletGroup pg in allGroup)
                        {
                            if (pg.CurGroup == true && pg.ID != designTempletGroup.ID)
                            {
                                pg.CurGroup = false;
                                m_RuntimePrintTempletGroupDao.UpdatePrtTmpGroup(pg);
                                break;
                            }
                        }
                    }
                    {
                        // Copies the design group into run time, inserting it when it is absent
                        // and updating it otherwise, then writes it back to the design store.
                        PrintTempletGroup runTempletGroup = m_RuntimePrintTempletGroupDao.QueryPrtTmpGroupById(printTempletGroupId);
                        designTempletGroup.BigDataChanged = false;
                        //...打印模板分组改变
                        if (runTempletGroup == null)
                        {
                            m_RuntimePrintTempletGroupDao.InsertPrtTmpGroup(designTempletGroup);
                        }
                        else
                        {
                            m_RuntimePrintTempletGroupDao.UpdatePrtTmpGroup(designTempletGroup);
                        }
                        m_DesignPrintTempletGroupDao.UpdatePrtTmpGroup(designTempletGroup);

                        //删除报表方案中不存在的打印模板
                        foreach (int id in nullForms)
                        {
                            // Each id in nullForms removes that form's templet from this group in
                            // the run-time store only; the design store keeps it.
                            m_RuntimePrintTempletDao.DeletePrintTempletByFormId(printTempletGroupId, id);
                        }

                        //...打印模板定义改变
                        foreach (PrintTemplet printTemplet in printTemplets)
                        {
                            // Checked per templet: a missing form raises result and moves on to
                            // the next templet.
                            FormDefine runTimeForm = m_RuntimeFormDao.QueryFormById(printTemplet.FormId);
                            if (runTimeForm == null)
                            {
                                result++;
                                continue;
                            }
                            // The delete uses the templet's own TempletGroupId, not
                            // printTempletGroupId, so each templet replaces the one in the group
                            // it carries.
                            m_RuntimePrintTempletDao.DeletePrintTempletByFormId(printTemplet.TempletGroupId, printTemplet.FormId);
                            printTemplet.BigDataChanged = false;
                            m_RuntimePrintTempletDao.InsertPrintTemplet(printTemplet);
                            m_DesignPrintTempletDao.UpdatePrintTemplet(printTemplet);
                            //电子表汇总报表的打印模板为专有格式，需要特殊处理
                            if (runTimeForm.FormType != FormType.FORM_TYPE_ELEDGERSUM &&
                                runTimeForm.FormType != FormType.FORM_TYPE_FILL)
                            {
                                // Same label copy as in SynchonousPrintTemplet, under the same
                                // form-type and UpdateTime conditions.
                                FormDefine designTimeForm = m_DesignFormDao.QueryFormById(printTemplet.FormId);
                                m_DesignFormDao.UpdateFormDefine(designTimeForm);
                                if (designTimeForm.UpdateTime.CompareTo(runTimeForm.UpdateTime) <= 0)
                                {
                                    string designStr = Convert.ToBase64String(designTimeForm.BinaryData);
                                    string runStr = Convert.ToBase64String(runTimeForm.BinaryData);
                                    GridData designGrid = com.miletra.grid.GridData.base64ToGrid(designStr);
                                    GridData runGrid = com.miletra.grid.GridData.base64ToGrid(runStr);
                                    //覆盖样式，会导致单格式正常模式下下载模板，打印单元格不是公式模式
                                    runGrid.Labels = designGrid.Labels;
                                    byte[] temData = com.miletra.grid.GridData.gridToBytes(runGrid);
                                    runTimeForm.BinaryData = temData;
                                    runTimeForm.BigDataChanged = true;
                                    ViewDefinitionsManagerFactory.NewInstance()
                                        .GetRuntimeViewController().SyncFormStyle(runTimeForm);
                                }
                            }
                        }
                    }
                });
            }
            catch (Exception e)
            {
                Context.MarkException(e);
            }
            return result;
        }

        /// <summary>
        /// 同步报表方案中的全部打印模板组以及打印模板
        /// </summary>
        /// <param name="printTempletGroup">打印模板组</param>
        /// <returns>同步失败的原因：1，打印模板中的报表已不存在，2，打印模板所属的组已不存在，0，同步成功</returns>
        public int SynchonousPrintTempletGroup(PrintTempletGroup printTempletGroup)
        {
            // Unlike SynchonousPrintTemplets, the templets come from the design store for this
            // group rather than from the caller, and templets whose form is missing at run time
            // are skipped without being counted. The result is 0, or 9999 when another run-time
            // group's current flag was cleared. After a marked exception, the method returns
            // whatever result held.
            int result = 0;
            try
            {
                IStepByStepWorker container = this.Context.ForStepByStep();
                container.DoStep(delegate
                {
                    if (printTempletGroup.CurGroup == true)
                    {
                        List<PrintTempletGroup> allGroup = m_RuntimePrintTempletGroupDao.GetAllPrtTmpGroup();
                        foreach (PrintTempletGroup pg in allGroup)
                        {
                            if (pg.CurGroup == true && pg.ID != printTempletGroup.ID)
                            {
                                pg.CurGroup = false;
                                m_RuntimePrintTempletGroupDao.UpdatePrtTmpGroup(pg);
                                // Only this sync method reports that the flag was cleared;
                                // SynchonousPrintTemplets clears it without changing its count.
                                result = 9999;
                                break;
                            }
                        }
                    }

                    // Same insert-or-update of the group as in SynchonousPrintTemplets, here using
                    // the caller's object.
                    PrintTempletGroup runTempletGroup = m_RuntimePrintTempletGroupDao.QueryPrtTmpGroupById(printTempletGroup.ID);
                    printTempletGroup.BigDataChanged = false;
                    if (runTempletGroup == null)
                    {
                        m_RuntimePrintTempletGroupDao.InsertPrtTmpGroup(printTempletGroup);
                    }
                    else
                    {
                        m_RuntimePrintTempletGroupDao.UpdatePrtTmpGroup(printTempletGroup);
                    }
                    m_DesignPrintTempletGroupDao.UpdatePrtTmpGroup(printTempletGroup);

                    // Loaded after the group is written. Each templet whose form exists at run
                    // time is copied by delete-then-insert and written back to the design store.
                    List<PrintTemplet> allDesignTemplet = m_DesignPrintTempletDao.GetPrintTempletByGroup(printTempletGroup.ID);
                    foreach (PrintTemplet printTemplet in allDesignTemplet)
                    {
                        FormDefine runTimeForm = m_RuntimeFormDao.QueryFormById(printTemplet.FormId);
                        if (runTimeForm != null)
                        {
                            m_RuntimePrintTempletDao.DeletePrintTempletByFormId(printTemplet.TempletGroupId, printTemplet.FormId);
                            printTemplet.BigDataChanged = false;
                            m_RuntimePrintTempletDao.InsertPrintTemplet(printTemplet);
                            m_DesignPrintTempletDao.UpdatePrintTemplet(printTemplet);
                            //电子表汇总报表的打印模板为专有格式，需要特殊处理
                            if (runTimeForm.FormType != FormType.FORM_TYPE_ELEDGERSUM &&
                                runTimeForm.FormType != FormType.FORM_TYPE_FILL)
                            {
                                FormDefine designTimeForm = m_DesignFormDao.QueryFormById(printTemplet.FormId);
                                m_DesignFormDao.UpdateFormDefine(designTimeForm);
                                if (designTimeForm.UpdateTime.CompareTo(runTimeForm.UpdateTime) <= 0)
                                {
                                    string designStr = Convert.ToBase64String(designTimeForm.BinaryData);
                                    string runStr = Convert.ToBase64String(runTimeForm.BinaryData);
                                    GridData designGrid = com.miletra.grid.GridData.base64ToGrid(designStr);
                                    GridData runGrid = com.miletra.grid.GridData.base64ToGrid(runStr);
                                    //覆盖样式，会导致单格式正常模式下下载模板，打印单元格不是公式模式
                                    runGrid.Labels = designGrid.Labels;
                                    byte[] temData = com.miletra.grid.GridData.gridToBytes(runGrid);
                                    runTimeForm.BinaryData = temData;
                                    runTimeForm.BigDataChanged = true;
                                    ViewDefinitionsManagerFactory.NewInstance()
                                        .GetRuntimeViewController().SyncFormStyle(runTimeForm);
                                }
                            }
                        }
                    }
                });
            }
            catch (Exception e)
            {
                Context.MarkException(e);
            }
            return result;
        }

        /// <summary>
        /// 删除所有废弃的打印模板方案
        /// </summary>
        /// <returns>同步失败的原因</returns>
        public int SynchonousAllSchemes()
        {
            // Returns 0 in every case, including after a marked exception. In one step it copies
            // every design group and its templets into run time, as SynchonousPrintTempletGroup
            // does for one group but without touching CurGroup flags. It then deletes the run-time
            // groups, with their templets, whose ID no design group has.
            const int result = 0;
            try
            {
                IStepByStepWorker container = this.Context.ForStepByStep();
                container.DoStep(delegate
                {
                    List<PrintTempletGroup> allDesignGroup = m_DesignPrintTempletGroupDao.GetAllPrtTmpGroup();
                    // Collects design group IDs as they are processed; the cleanup pass below
                    // treats any run-time group not in this list as obsolete. Example: with design
                    // groups {1,2} and run-time groups {1,2,3}, group 3 and its templets are
                    // removed.
                    List<int> existIds = new List<int>(allDesignGroup.Count);
                    foreach (PrintTempletGroup printTempletGroup in allDesignGroup)
                    {
                        existIds.Add(printTempletGroup.ID);
                        // Insert when absent at run time, update otherwise, then write back to the
                        // design store.
                        PrintTempletGroup runTempletGroup = m_RuntimePrintTempletGroupDao.QueryPrtTmpGroupById(printTempletGroup.ID);
                        printTempletGroup.BigDataChanged = false;
                        if (runTempletGroup == null)
                        {
                            m_RuntimePrintTempletGroupDao.InsertPrtTmpGroup(printTempletGroup);
                        }
                        else
                        {
                            m_RuntimePrintTempletGroupDao.UpdatePrtTmpGroup(printTempletGroup);
                        }
                        m_DesignPrintTempletGroupDao.UpdatePrtTmpGroup(printTempletGroup);

                        List<PrintTemplet> allDesignTemplet = m_DesignPrintTempletDao.GetPrintTempletByGroup(printTempletGroup.ID);
                        foreach (PrintTemplet printTemplet in allDesignTemplet)
                        {
                            // Templets whose form is missing at run time are skipped without any
                            // count or error.
                            FormDefine runTimeForm = m_RuntimeFormDao.QueryFormById(printTemplet.FormId);
                            if (runTimeForm != null)
                            {
                                m_RuntimePrintTempletDao.DeletePrintTempletByFormId(printTemplet.TempletGroupId, printTemplet.FormId);
                                printTemplet.BigDataChanged = false;
                                m_RuntimePrintTempletDao.InsertPrintTemplet(printTemplet);
                                m_DesignPrintTempletDao.UpdatePrintTemplet(printTemplet);
                                //电子表汇总报表的打印模板为专有格式，需要特殊处理
                                if (runTimeForm.FormType != FormType.FORM_TYPE_ELEDGERSUM &&
                                    runTimeForm.FormType != FormType.FORM_TYPE_FILL)
                                {
                                    FormDefine designTimeForm = m_DesignFormDao.QueryFormById(printTemplet.FormId);
                                    m_DesignFormDao.UpdateFormDefine(designTimeForm);
                                    if (designTimeForm.UpdateTime.CompareTo(runTimeForm.UpdateTime) <= 0)
                                    {
                                        string designStr = Convert.ToBase64String(designTimeForm.BinaryData);
                                        string runStr = Convert.ToBase64String(runTimeForm.BinaryData);
                                        GridData designGrid = com.miletra.grid.GridData.base64ToGrid(designStr);
                                        GridData runGrid = com.miletra.grid.GridData.base64ToGrid(runStr);
                                        //覆盖样式，会导致单格式正常模式下下载模板，打印单元格不是公式模式
                                        runGrid.Labels = designGrid.Labels;
                                        byte[] temData = com.miletra.grid.GridData.gridToBytes(runGrid);
                                        runTimeForm.BinaryData = temData;
                                        runTimeForm.BigDataChanged = true;
                                        ViewDefinitionsManagerFactory.NewInstance()
                                            .GetRuntimeViewController().SyncFormStyle(runTimeForm);
                                    }
                                }
                            }
                        }
                    }
                    // Read after the copies, so groups just inserted are present, but they are all
                    // in existIds and survive.
                    List<PrintTempletGroup> allRunGroup = m_RuntimePrintTempletGroupDao.GetAllPrtTmpGroup();
                    foreach (PrintTempletGroup printTempletGroup in allRunGroup)
                    {
                        if (!existIds.Contains(printTempletGroup.ID))
                        {
                            // A removed group's templets are deleted before the group record
                            // itself.
                            m_RuntimePrintTempletDao.DeletePrintTempletByGroup(printTempletGroup.ID);
                            m_RuntimePrintTempletGroupDao.DeletePrtTmpGroupById(printTempletGroup.ID);
                        }
                    }
                });
            }
            catch (Exception e)
            {
                Context.MarkException(e);
            }
            return result;
        }
    }
}
