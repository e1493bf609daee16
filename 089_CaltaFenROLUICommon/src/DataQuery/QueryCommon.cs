/*
 * Looks up tasks, active data areas and the entity views of a task through runtime controllers
 * that apply the caller's authority. Every lookup throws when nothing is found, so callers never
 * get a null or empty result back. The task lookups by code or by id resolve a TaskDefine and then
 * pass it to the TaskDefine overload. That overload scans the task's master entities, picking the
 * first non-period view for GetEntityViewDefine or the first period view for GetPeriodViewDefine.
 * The dimension lookups and IsPeriodView build on the same period test from ISimpleAccess.
 */
using System;
using System.Collections.Generic;

using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.UI.Common.DataQuery
{
    /// <summary>
    /// 数据查询管理类
    /// </summary>
    public class QueryCommon
    {
        /// <summary>
        /// 通过任务标识获取任务定义
        /// </summary>
        /// <param name="context">操作上下文 </param>
        /// <param name="taskId">任务标识 </param>
        /// <returns>任务定义 </returns>
        public static TaskDefine GetTaskDefine(IContext context, int taskId)
        {
            // The controller filters by authority, so a null result means either the task does not
            // exist or the user may not see it; the message names both.
            IRunTimeViewCtlWithAuthority viewCtrl = CaltaFen.ROL.DataAccess.DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            TaskDefine taskDefine = viewCtrl.QueryTaskDefine(taskId);
            if (taskDefine == null)
            {
                throw new NullReferenceException(string.Format("无法查询到ID为{0}的任务，请检查权限或者参数", taskId));
            }
            return taskDefine;
        }

        /// <summary>
        /// 获取所有活动的分区
        /// </summary>
        /// <param name="context">操作上下文 </param>
        /// <returns>分区定义列表 </returns>
        public static IList<DataAreaDefine> GetAllActiveDataAreas(IContext context)
        {
            IRunTimDataAreaCtrlWithAuth viewCtrl = DefaultDataAccessProvider.NewRunTimeDataAreaCtlWithAuth(context);
            // The controller is cast to IDataAreaRuntimeManager; an object that does not implement
            // it fails here with an InvalidCastException.
            List<DataAreaDefine> dataAreaDefines = ((IDataAreaRuntimeManager)viewCtrl).GetAllActiveDataAreas();
            // Null and an empty list are treated alike, so a returned list always holds at least
            // one area.
            if (dataAreaDefines == null || dataAreaDefines.Count == 0)
            {
                throw new NullReferenceException("没有查询到任何活动的分区");
            }
            return dataAreaDefines;
        }

        /// <summary>
        /// 获取所有任务
        /// </summary>
        /// <param name="context">操作上下文 </param>
        /// <returns>任务定义列表 </returns>
        public static IList<TaskDefine> GetAllTasks(IContext context)
        {
            IRunTimeViewCtlWithAuthority viewCtrl = CaltaFen.ROL.DataAccess.DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            IList<TaskDefine> taskDefines = viewCtrl.GetAllTaskDefines();
            // As with data areas, no tasks at all is an error, not an empty result.
            if (taskDefines == null || taskDefines.Count == 0)
            {
                throw new NullReferenceException("没有查询到任何任务");
            }
            return taskDefines;
        }
        #region 获取任务相关实体
        /// <summary>
        /// 通过任务标识获取该任务的数据对象
        /// </summary>
        /// <param name="taskSign">操作任务的标识</param>
        /// <returns>实体视图定义</returns>
        public static EntityViewDefine GetEntityViewDefine(string taskSign, IContext iContext)
        {
            IRunTimeViewCtlWithAuthority viewCtrl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(iContext);
            TaskDefine task = viewCtrl.QueryTaskDefineByCode(taskSign);
            // The context is read only to put the user id into the error message.
            ROLContext rolContext = Context.GetRolContext(iContext);
            if (task == null)
            {
                throw new NullReferenceException(string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在", rolContext.UserID, taskSign));
            }
            // Shares the view selection with the id overload.
            return GetEntityViewDefine(task, iContext);
        }
        /// <summary>
        /// 通过任务标识获取该任务的数据对象
        /// </summary>
        /// <param name="taskId">操作任务的标识</param>
        /// <param name="iContext">操作上下文</param>
        /// <returns>实体视图定义</returns>
        public static EntityViewDefine GetEntityViewDefine(int taskId, IContext iContext)
        {
            IRunTimeViewCtlWithAuthority viewCtrl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(iContext);
            TaskDefine task = viewCtrl.QueryTaskDefine(taskId);
            ROLContext rolContext = Context.GetRolContext(iContext);
            if (task == null)
            {
                throw new NullReferenceException(string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在", rolContext.UserID, taskId));
            }
            // The code and id overloads differ only in how the TaskDefine is found.
            return GetEntityViewDefine(task, iContext);
        }

        /// <summary>
        /// 通过任务标识获取该任务的数据对象
        /// </summary>
        /// <param name="taskDefine">操作任务的定义 </param>
        /// <param name="iContext">操作上下文</param>
        /// <returns>实体视图定义</returns>
        public static EntityViewDefine GetEntityViewDefine(TaskDefine taskDefine, IContext iContext)
        {
            ISimpleAccess access = DefaultDataAccessProvider.NewSimpleAccess(iContext);
            // Candidate entity view ids, scanned in their stored order.
            int[] entities = taskDefine.MasterEntitiesID;
            int entityView = 0;
            IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController entityViewCtrl = manager.GetEntityViewRuntimeController();
            //查询出任务对应的实体ID
            EntityViewDefine evdefine = null;
            // Stops at the first view whose table is not a period table. For MasterEntitiesID {5,
            // 8}, where 5 is a period view and 8 is not, the loop returns view 8.
            for (int i = 0; i < entities.Length; i++)
            {
                evdefine = entityViewCtrl.QueryEntityView(entities[i]);
                bool isPeriod = access.IsPeriodEntity(evdefine.TableID);

                if (!isPeriod)
                {
                    entityView = entities[i];
                    break;
                }
            }
            // Zero means no non-period view was found, including when the task has no master
            // entities. The private exception type can be caught outside only as
            // ApplicationException.
            if (entityView == 0)
            {
                throw new QueryCommonException("没有查找到EntityViewId");
            }
            // Holds the matching view, because the loop breaks right after assigning it.
            return evdefine;
        }

        #region 维度及任期视图
        #region 获取纬度方法
        /// <summary>
        /// 通过任务标识获取实体的对应维度
        /// </summary>
        /// <param name="taskSign">操作任务的标识</param>
        /// <returns>维度名称</returns>
        public static string GetEntityDimension(string taskSign, IContext iContext)
        {
            ISimpleAccess access = DefaultDataAccessProvider.NewSimpleAccess(iContext);
            // Throws itself on a missing task or view, before the null check below.
            EntityViewDefine view = GetEntityViewDefine(taskSign, iContext);
            if (view == null)
            {
                throw new QueryCommonException("没有查找到" + taskSign + "对应的实体视图");
            }
            // The dimension is resolved from the chosen view's id.
            return access.GetMasterDimensionName(view.ID);
        }
        /// <summary>
        /// 通过任务标识获取实体的对应维度
        /// </summary>
        /// <param name="taskId">操作任务的标识</param>
        /// <param name="iContext">操作上下文</param>
        /// <returns>维度名称</returns>
        public static string GetEntityDimension(int taskId, IContext iContext)
        {
            ISimpleAccess access = DefaultDataAccessProvider.NewSimpleAccess(iContext);
            EntityViewDefine view = GetEntityViewDefine(taskId, iContext);
            if (view == null)
            {
                throw new QueryCommonException("没有查找到" + taskId + "对应的实体视图");
            }
            // Same lookup as the code overload, keyed by task id.
            return access.GetMasterDimensionName(view.ID);
        }
        #endregion

        #region 获取任期视图
        /// <summary>
        /// 通过任务标识获取该任务的任期视图
        /// </summary>
        /// <param name="taskSign">操作任务的标识</param>
        /// <returns>任期视图定义</returns>
        public static EntityViewDefine GetPeriodViewDefine(string taskSign, IContext iContext)
        {
            IRunTimeViewCtlWithAuthority viewCtrl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(iContext);
            TaskDefine task = viewCtrl.QueryTaskDefineByCode(taskSign);
            ROLContext rolContext = Context.GetRolContext(iContext);
            if (task == null)
            {
                throw new NullReferenceException(string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在", rolContext.UserID, taskSign));
            }
            // Delegates to the TaskDefine overload, like the code overload of GetEntityViewDefine.
            return GetPeriodViewDefine(task, iContext);
        }

        /// <summary>
        /// 通过任务标识获取该任务的任期视图
        /// </summary>
        /// <param name="taskId">操作任务的标识</param>
        /// <param name="iContext">操作上下文</param>
        /// <returns>任期视图定义</returns>
        public static EntityViewDefine GetPeriodViewDefine(int taskId, IContext iContext)
        {
            IRunTimeViewCtlWithAuthority viewCtrl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(iContext);
            TaskDefine task = viewCtrl.QueryTaskDefine(taskId);
            ROLContext rolContext = Context.GetRolContext(iContext);
            if (task == null)
            {
                throw new NullReferenceException(string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在", rolContext.UserID, taskId));
            }
            return GetPeriodViewDefine(task, iContext);
        }

        /// <summary>
        /// 通过任务定义获取该任务的任期视图
        /// </summary>
        /// <param name="taskDefine">操作任务的定义 </param>
        /// <param name="iContext">操作上下文</param>
        /// <returns>任期视图定义</returns>
        public static EntityViewDefine GetPeriodViewDefine(TaskDefine taskDefine, IContext iContext)
        {
            ISimpleAccess access = DefaultDataAccessProvider.NewSimpleAccess(iContext);
            int[] entities = taskDefine.MasterEntitiesID;
            int entityView = 0;
            IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController entityViewCtrl = manager.GetEntityViewRuntimeController();
            //查询出任务对应的实体ID
            EntityViewDefine evdefine = null;
            for (int i = 0; i < entities.Length; i++)
            {
                evdefine = entityViewCtrl.QueryEntityView(entities[i]);
                bool isPeriod = access.IsPeriodEntity(evdefine.TableID);

                // The only difference from GetEntityViewDefine: here the first period view is
                // chosen. With {5, 8} as above, view 5 is returned.
                if (isPeriod)
                {
                    entityView = entities[i];
                    break;
                }
            }
            // A task with no period view among its master entities throws here.
            if (entityView == 0)
            {
                throw new QueryCommonException("没有查找到EntityViewId");
            }
            return evdefine;
        }

        /// <summary>
        /// 判断是否为任期视图
        /// </summary>
        /// <param name="context">操作上下文 </param>
        /// <param name="viewId">标识 </param>
        /// <returns>是否为任期视图 </returns>
        public static bool IsPeriodView(IContext context, int viewId)
        {
            ISimpleAccess access = DefaultDataAccessProvider.NewSimpleAccess(context);
            IEntityViewRuntimeController entityViewCtrl = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            // The view is looked up by id and used at once; its table decides the result.
            return access.IsPeriodEntity(entityViewCtrl.QueryEntityView(viewId).TableID);
        }
        #endregion
        #endregion


        #endregion

        /// <summary>
        /// 描述：自定义异常类
        /// </summary>
        private class QueryCommonException : System.ApplicationException
        {
            /// <summary>
            /// Added to every message of this exception to point at the task or call parameters.
            /// </summary>
            private const string PossibleMsg = " 原因可能为：任务参数有误，或者传入的参数有误 ";

            public QueryCommonException(string msg)
                : base(msg + PossibleMsg)
            {
            }

            /// <summary>
            /// Keeps the underlying exception as the inner exception.
            /// </summary>
            public QueryCommonException(string msg, Exception baseException)
                : base(msg + PossibleMsg, baseException)
            {
            }
        }
    }
}
