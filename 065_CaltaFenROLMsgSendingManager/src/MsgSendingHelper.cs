/*
 * Shared helpers for the sending pipeline, in three groups. First, log writers that record send or
 * configuration outcomes on the context outside its transaction, marking the context with an
 * exception on every failure path. Second, string builders for per-recipient lines and
 * success/failure summaries. Third, BuildMsgSendingParam, which turns a recipient id and content
 * into a MsgSendingParam. That builder looks up both users and resolves each user's linked units
 * to titles. It queries the task's unit view for the given period, or, when no task and period are
 * set, the default view of the table coded DW.
 */
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Web;

namespace CaltaFen.ROL.MsgSendingManager
{
    public class MsgSendingHelper
    {
        /// <summary>
        /// 把发送成功和失败写日志
        /// </summary>
        /// <param name="success">执行状态</param>
        /// <param name="context">上下文</param>
        /// <param name="msgBaseParam">消息基本参数</param>
        /// <param name="message">异常消息</param>
        /// <param name="actionName">发送类型</param>
        /// <param name="ip">IP地址</param>
        /// <param name="moduleName">模块名称</param>
        internal static void WriteLogForThread(bool success, IContext context, MsgBaseParam msgBaseParam, string message, string actionName, string ip, string moduleName)
        {
            // Success and failure entries differ only in the suffix added to the action name. Only
            // failure marks the context with an exception. The IP address is stored in the entry's
            // ComputerName.
            if (success)
            {
                LogInfo log = NewLogInfo(actionName + "成功", message, msgBaseParam, moduleName);
                log.ComputerName = ip;
                context.LogOutsideTransaction<LogInfo>(log);
            }
            else
            {
                LogInfo log = NewLogInfo(actionName + "失败", message, msgBaseParam, moduleName);
                log.ComputerName = ip;
                context.LogOutsideTransaction<LogInfo>(log);
                context.MarkException(new Exception());
            }
        }

        /// <summary>
        /// 配置异常写日志
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="exMsg">异常消息</param>
        /// <param name="moduleName">模块名称</param>
        internal static void WriteConfigExceptionLog(IContext context, string exMsg, string moduleName)
        {
            // The entry is written before the throw, so the problem is recorded even though the
            // exception then leaves the caller. This method never returns normally.
            LogInfo log = LogUtils.NewLogInfo(LogKind.RunTime, "读取配置文件异常", exMsg, Context.GetRolContext(context).UserID, moduleName);
            context.LogOutsideTransaction<LogInfo>(log);
            context.MarkException(new Exception());
            throw new ConfigurationErrorsException(exMsg);
        }

        /// <summary>
        /// 线程开启异常日志写入
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="msgBaseParam">消息基本参数</param>
        /// <param name="count">总共发送个数</param>
        /// <param name="actionName">操作姓名</param>
        /// <param name="moduleName">模块名称</param>
        internal static void WriteThreadArrorLog(IContext context, MsgBaseParam msgBaseParam, int count, string actionName, string moduleName)
        {
            // The detail records how many messages were waiting to be sent when the asynchronous
            // work could not be started.
            context.LogOutsideTransaction<LogInfo>(NewLogInfo(actionName + "失败", "待发送总数：" + count + "；描述：创建线程失败！", msgBaseParam, moduleName));
            context.MarkException(new Exception());
        }

        //新建日志实体信息
        private static LogInfo NewLogInfo(string message, string detail, MsgBaseParam msgBaseParam, string moduleName)
        {
            // TaskId 0 means no task, so the shorter overload is used and DataArea is omitted. Any
            // other TaskId adds the task id and DataArea to the entry. Peroid plays no part in
            // either case.
            if (msgBaseParam.TaskId == 0)
            {
                return LogUtils.NewLogInfo(LogKind.RunTime, message, detail, msgBaseParam.CurrentUserId, moduleName);
            }
            return LogUtils.NewLogInfo(LogKind.RunTime, message, detail, msgBaseParam.CurrentUserId, moduleName, msgBaseParam.TaskId, msgBaseParam.DataArea);
        }

        /// <summary>
        /// 错误日志写入
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="msgBaseParam">消息发送参数</param>
        /// <param name="message">日志信息</param>
        /// <param name="detail">详情</param>
        /// <param name="moduleName">模块名称</param>
        internal static void WriteErrorLog(IContext context, MsgBaseParam msgBaseParam, string message, string detail, string moduleName)
        {
            // Without base parameters, the user comes from the ROL context and the moduleName
            // argument is used. With base parameters, CurrentUserId and msgBaseParam.ModuleName
            // are used instead, so the moduleName argument has no effect in that branch.
            if (msgBaseParam == null)
            {
                context.LogOutsideTransaction<LogInfo>(LogUtils.NewLogInfo(LogKind.RunTime, message, detail, Context.GetRolContext(context).UserID, moduleName));
                context.MarkException(new Exception());
            }
            else
            {
                context.LogOutsideTransaction<LogInfo>(NewLogInfo(message, detail, msgBaseParam, msgBaseParam.ModuleName));
                context.MarkException(new Exception());
            }
        }

        /// <summary>
        /// 组合发送正在的字符串
        /// </summary>
        /// <param name="userName">被发送人</param>
        /// <param name="exception">异常消息</param>
        /// <returns>完整发送字符串</returns>
        public static StringBuilder BuildSendingMsg(string userName, string exception)
        {
            // Example: "userA" with exception "timeout" gives "【userA：timeout】" plus a line break.
            // A null or empty exception gives "【userA】" plus a line break. Appending several
            // results yields one bracketed line per recipient.
            StringBuilder resultMsg = new StringBuilder();
            resultMsg.Append("【");
            resultMsg.Append(userName);
            if (!string.IsNullOrEmpty(exception))
            {
                resultMsg.Append("：");
                resultMsg.Append(exception);
            }
            resultMsg.Append("】");
            resultMsg.AppendLine();
            return resultMsg;
        }

        /// <summary>
        /// 组合成功和失败的字符串
        /// </summary>
        /// <param name="successMsg">发送成功的字符串</param>
        /// <param name="failureMsg">发送失败的字符串</param>
        /// <returns>完整的发送消息</returns>
        public static StringBuilder BuildLogMsg(string successMsg, string failureMsg)
        {
            // Each section is written only when its text is non-empty, so two empty inputs give an
            // empty builder. With only failure text, the output holds just the failure header and
            // that text, each on its own line.
            StringBuilder resultMsg = new StringBuilder();
            if (!string.IsNullOrEmpty(successMsg))
            {
                resultMsg.AppendLine("成功：");
                resultMsg.AppendLine(successMsg);
            }
            if (!string.IsNullOrEmpty(failureMsg))
            {
                resultMsg.AppendLine("失败：");
                resultMsg.AppendLine(failureMsg);
            }
            return resultMsg;
        }

        /// <summary>
        /// 获取消息发送的参数信息
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="msgBaseParam">消息发送基础参数</param>
        /// <param name="userId">用户ID</param>
        /// <param name="content">发送内容</param>
        /// <returns>消息发送参数</returns>
        public static MsgSendingParam BuildMsgSendingParam(IContext context, MsgBaseParam msgBaseParam, int userId, string content)
        {
            //被发送单位
            ROLUserInfo userInfo = ROLUserInfo.QueryUserInfo(userId);
            //发送单位
            ROLUserInfo currentUserInfo = ROLUserInfo.QueryUserInfo(msgBaseParam.CurrentUserId);
            // Both users are looked up before the object is filled. The recipient supplies Title,
            // mobile number and e-mail; the sender's Title fills both CurrentUserName and
            // CurrentUserTitle.
            MsgSendingParam msgSendingParam = new MsgSendingParam();
            msgSendingParam.UserId = userId;
            msgSendingParam.UserName = userInfo.Title;
            // Unit names are resolved separately for the recipient and the sender, each within the
            // task scope of msgBaseParam. One call therefore runs one unit query per linked unit
            // of each user.
            msgSendingParam.EntityName = GetEntityNamesByUserId(userId, msgBaseParam, context);//被发送人单位
            msgSendingParam.CurrentUserName = currentUserInfo.Title;
            msgSendingParam.CurrentUserTitle = currentUserInfo.Title;
            msgSendingParam.CurrentEntityName = GetEntityNamesByUserId(msgBaseParam.CurrentUserId, msgBaseParam, context);//发送人单位    
            msgSendingParam.Content = content;
            msgSendingParam.PhoneNumber = userInfo.MobliePhone;
            msgSendingParam.Email = userInfo.Email;
            msgSendingParam.MsgTitle = msgBaseParam.MsgTitle;
            return msgSendingParam;
        }

        /// <summary>
        /// 根据用户ID获取关联单位
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="msgBaseParam">参数</param>
        /// <param name="context">上下文</param>
        /// <returns>单位名称</returns>
        private static string GetEntityNamesByUserId(int userId, MsgBaseParam msgBaseParam, IContext context)
        {
            List<string> entityKeys = new List<string>();
            string entityNames = "";
            //仅查询用户和单位的关联数据
            com.miletra.authority.Integration.Default.UserEntityLinkManager.getUserLinkedEntitysKey(userId, entityKeys);
            // Titles are joined with ";", and a unit with an empty title is skipped. A separator
            // follows a title only when its key is not the last one. For example, keys k1, k2, k3
            // with titles A, empty, C give "A;C".
            for (int i = 0, count = entityKeys.Count; i < count; i++)
            {
                string entityKey = entityKeys[i];
                string eName = GetEntityNameByKey(entityKey, msgBaseParam, context);
                if (!string.IsNullOrEmpty(eName))
                {
                    entityNames += eName;
                    if (i < count - 1)
                    {
                        entityNames += ";";
                    }
                }
            }
            return entityNames;
        }

        /// <summary>
        /// 根据用户关联的单位主键，获取单位标题
        /// </summary>
        /// <param name="entityKeyData">单位主键</param>
        /// <param name="msgBaseParam">参数</param>
        /// <param name="context">上下文</param>
        /// <returns>单位名称</returns>
        private static string GetEntityNameByKey(string entityKeyData, MsgBaseParam msgBaseParam, IContext context)
        {
            int taskId = msgBaseParam.TaskId;
            string period = msgBaseParam.Peroid;
            // The task-scoped lookup is chosen only when TaskId is non-zero and Peroid is
            // non-empty. For example, TaskId 5 with an empty Peroid falls back to the lookup
            // without a task.
            if (taskId != 0 && !string.IsNullOrEmpty(period))
            {
                return GetEntityName(entityKeyData, context, taskId, period);
            }
            else
            {
                return GetEntityName(entityKeyData, context);
            }
        }

        /// <summary>
        /// 根据用户关联的单位主键，获取单位标题
        /// </summary>
        /// <param name="entityKeyData">单位主键</param>
        /// <param name="context">上下文</param>
        /// <returns>单位名称</returns>
        private static string GetEntityName(string entityKeyData, IContext context)
        {
            // Loads every row of the default entity view of the table coded DW, with authority
            // filtering off, an empty data area and all date versions. It then picks the row by
            // key, and an unknown key yields an empty string. The whole table is read again for
            // each key looked up.
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);
            query.MasterKeys = new com.miletra.expression.common.NameValueSet();
            query.LoadMode = EntityLoadMode.SelectAllForInsert;
            query.FilterRowByAuthority = false;
            IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
            TableDefine tableDefine = manager.GetRuntimeController().QueryTableDefineByCode("DW");
            EntityViewDefine entityView = manager.GetEntityViewRuntimeController().GetDefaultEntityViewByTable(tableDefine.ID);
            query.EntityView = entityView;
            query.DataAreaCode = string.Empty;
            query.QueryVersionDate = TableDefine.DateVersionForAll;
            using (IEntityTable queryResult = query.ExecuteReader(context))
            {
                IDataRow entityRow = queryResult.FindByEntityKey(entityKeyData);
                if (entityRow != null)
                {
                    return entityRow.Title;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 根据用户关联的单位主键，获取单位标题
        /// </summary>
        /// <param name="entityKeyData">单位主键</param>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">时期</param>
        /// <returns>单位名称</returns>
        private static string GetEntityName(string entityKeyData, IContext context, int taskId, string period)
        {
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);
            query.MasterKeys = new com.miletra.expression.common.NameValueSet();
            query.LoadMode = EntityLoadMode.SelectAllForInsert;
            query.FilterRowByAuthority = false;
            // The view comes from the task's master entities rather than from the DW table. The 时期
            // master key limits rows to the given period.
            query.EntityView = GetDefaultEntityViewDefine(taskId, context);
            query.DataAreaCode = string.Empty;
            query.DefaultTaskId = taskId;
            query.MasterKeys["时期"] = period;
            using (IEntityTable queryResult = query.ExecuteReader(context))
            {
                IDataRow entityRow = queryResult.FindByEntityKey(entityKeyData);
                if (entityRow != null)
                {
                    return entityRow.Title;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 根据任务ID，获得对应的EntityViewDefine
        /// </summary>
        private static EntityViewDefine GetDefaultEntityViewDefine(int taskId, IContext context)
        {
            // Returns the first master entity view of the task whose table is not a period entity,
            // or null when every one is. Any exception raised while querying, including for an
            // unknown task, is replaced by an ArgumentException naming taskId.
            try
            {
                TaskDefine task = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context).QueryTaskDefine(taskId);
                IEntityViewRuntimeController ctrl = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
                ISimpleAccess access = DefaultDataAccessProvider.NewSimpleAccess(context);
                for (int i = 0; i < task.MasterEntitiyCount; i++)
                {
                    EntityViewDefine ret = ctrl.QueryEntityView(task.MasterEntitiesID[i]);
                    if (!access.IsPeriodEntity(ret.TableID))
                    {
                        return ret;
                    }
                }
            }
            catch (Exception)
            {
                throw new ArgumentException(string.Format("指定的任务ID:{0}不存在。", taskId), "taskId");
            }
            return null;
        }
    }
}
