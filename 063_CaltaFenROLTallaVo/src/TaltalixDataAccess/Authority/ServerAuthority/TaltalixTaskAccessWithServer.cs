/*
 * Guards reads and writes of task rows and keeps each task's default-scheme link consistent, using
 * the local server's code to decide which rows may be changed. Query methods pass straight through
 * to TaltalixTaskTableHelper. Each write method (update, add, delete) first calls its matching
 * Can* check and throws ArgumentException carrying that check's message when it fails, so callers
 * can also call a Can* method alone to test without writing. The bind and unbind methods look up
 * the scheme and its task, return early when nothing would change, require CanUpdateTaskInfo to
 * pass, and then rewrite the task's DefaultScheme field.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixScheme;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixTask;
using CaltaFen.ROL.MultiStageDeploy;

namespace CaltaFen.ROL.TallaVo.TaltalixDataAccess.Authority.ServerAuthority
{
    /// <summary>
    /// 包含服务器权限的JioTaskAccess实现
    /// </summary>
    public class TaltalixTaskAccessWithServer
    {
        /// <summary>
        /// Reads run without any server or permission check.
        /// </summary>
        public TaltalixTaskBaseInfo QueryTaskBaseInfo(IContext context, Guid taskGuid)
        {
            return TaltalixTaskTableHelper.TaltalixTaskTableHelperInstance().QueryTaskInfoByGuid(context.Dao, taskGuid);
        }

        public IList<TaltalixTaskBaseInfo> QueryTaskBaseInfo(IContext context)
        {
            return TaltalixTaskTableHelper.TaltalixTaskTableHelperInstance().QueryTaskBaseInfos(context.Dao);
        }

        /// <summary>
        /// 获取平台任务对应的本级服务器的唯一方案；如果方案不存在，那么抛出异常。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="nbTaskFlag"></param>
        /// <param name="allTaskBaseInfo"></param>
        /// <returns></returns>
        public TaltalixTaskBaseInfo QueryTaskBaseInfoByTaskFlagInTopServer(IContext context, string nbTaskFlag, IList<TaltalixTaskBaseInfo> allTaskBaseInfo)
        {
            // Linear search that returns the first task whose TaskFlag equals nbTaskFlag by
            // ordinal comparison, so list order decides between duplicates; when none matches it
            // throws instead of returning null.
            foreach (var taskBaseInfo in allTaskBaseInfo)
            {
                if (nbTaskFlag == taskBaseInfo.TaskFlag)
                {
                    return taskBaseInfo;
                }
            }
            throw new ArgumentException(string.Format("平台任务【{0}】没有对应任何默认方案。", nbTaskFlag));
        }

        public bool CanUpdateTaskInfo(IContext context, TaltalixTaskBaseInfo taskBaseInfo, out string msg)
        {
            // The local-server test comes first, so a remote task is rejected before the clash
            // lookup reads the task table.
            bool isLocalServer = IsLocalServer(taskBaseInfo.ServerCode);
            if (isLocalServer == false)
            {
                msg = "不能对非本级任务进行修改。";
                return false;
            }
            // The clash check excludes the task's own row by Guid string, so saving a task under
            // its current title passes.
            bool isTitleExist = IsTaskFlagExistInLocalServer(context, taskBaseInfo);
            if (isTitleExist)
            {
                msg = string.Format("本级已存在标识为【{0}】的任务，不允许更新，请更改任务标识。", taskBaseInfo.TaskFlag);
                return false;
            }
            msg = String.Empty;
            return true;
        }
        public bool CanInsertTaskInfo(IContext context, TaltalixTaskBaseInfo taskBaseInfo, out string msg)
        {
            // Inserting skips the local-server test and only rejects a clash with a local task of
            // the same display title.
            bool isTitleExist = IsTaskFlagExistInLocalServer(context, taskBaseInfo);
            if (isTitleExist)
            {
                msg = string.Format("本级已存在标识为【{0}】的任务，不允许插入，请更改任务标识。", taskBaseInfo.TaskFlag);
                return false;
            }
            msg = String.Empty;
            return true;
        }
        public bool CanDeleteTaskInfo(IContext context, TaltalixTaskBaseInfo taskBaseInfo, out string msg)
        {
            bool isLocalServer = IsLocalServer(taskBaseInfo.ServerCode);
            if (isLocalServer == false)
            {
                msg = "不能对非本级任务进行删除。";
                return false;
            }
            // Any scheme still referencing the task blocks deletion; the message names only the
            // first one returned, e.g. two referencing schemes S1 and S2 produce a message about
            // S1 alone.
            var referenceSchemes = TaltalixSchemeTableHelper.TaltalixSchemeTableHelperInstance().QueryAllSchemeInfoRefTask(context.Dao, taskBaseInfo.TaskGuid);
            if (referenceSchemes.Count != 0)
            {
                msg = string.Format("由于任务【{0}】引用了方案【{1}】，请先删除Jio方案【{1}】。", taskBaseInfo.GetDisplayTitle(), referenceSchemes[0].GetDisplayTitle());
                return false;
            }
            msg = String.Empty;
            return true;
        }
        public int UpdateTaskInfo(IContext context, TaltalixTaskBaseInfo updateTaskInfo, byte[] taskZipFile)
        {
            string msg;
            if (CanUpdateTaskInfo(context, updateTaskInfo, out msg) == false)
            {
                throw new ArgumentException(msg);
            }
            return TaltalixTaskTableHelper.TaltalixTaskTableHelperInstance().UpdateTaskByGuid(context.Dao, updateTaskInfo, taskZipFile);
        }

        public TaltalixSchemeBaseInfo GetDefaultSchemeByTaskFlag(IContext context, string taskFlag)
        {
            // Resolves taskFlag to a task through the factory's task access, then loads that
            // task's default scheme. Each missing link (no matching task, no default set, default
            // row gone) ends in ArgumentException, so a returned value is never null.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (string.IsNullOrEmpty(taskFlag))
            {
                throw new ArgumentNullException("taskFlag");
            }
            var taskAccess = TaltalixAccessFactory.GetTaltalixTaskAccess();
            // All tasks are loaded once and passed to the flag lookup.
            var allTaskBaseInfo = taskAccess.QueryTaskBaseInfo(context);

            var taltalixBindTask = taskAccess.QueryTaskBaseInfoByTaskFlagInTopServer(context, taskFlag, allTaskBaseInfo);
            if (taltalixBindTask == null)
            {
                throw new ArgumentException(string.Format("任务【{0}】没有进行部署。", taskFlag));
            }
            if (taltalixBindTask.HasDefaultScheme() == false)
            {
                throw new ArgumentException(string.Format("任务【{0}】没有对应默认方案。", taskFlag));
            }

            var schemeAccess = TaltalixAccessFactory.GetTaltalixSchemeAccess(true);
            TaltalixSchemeBaseInfo defaultBaseInfo = schemeAccess.QuerySchemeBaseInfo(context, taltalixBindTask.DefaultScheme);
            if (defaultBaseInfo == null)
            {
                throw new ArgumentException(string.Format("任务【{0}】对应的默认方案不存在。", taskFlag));
            }

            return defaultBaseInfo;
        }
        public void UnbindTaskDefaultSchemeWhenDelete(IContext context, Guid schemeGuid)
        {
            // 设置默认方案，更新数据库的字段，供后续查找任务对应的默认方案
            UnblindTaskDefaultScheme(context, schemeGuid, true);
        }
        /// <summary>
        /// Shared by both unbind entry points. It throws if the scheme or its task is missing and
        /// does nothing if the scheme is not the task's current default. Otherwise it requires
        /// CanUpdateTaskInfo to pass before replacing the default.
        /// </summary>
        private void UnblindTaskDefaultScheme(IContext context, Guid schemeGuid, bool isDelete)
        {
            // 数据一致性检查
            var taltalixSchemeAccess = TaltalixAccessFactory.GetTaltalixSchemeAccess(true);
            var taltalixScheme = taltalixSchemeAccess.QuerySchemeBaseInfo(context, schemeGuid);
            if (taltalixScheme == null)
            {
                throw new ArgumentException(string.Format("Jio方案【{0}】不存在。", schemeGuid));
            }
            var taltalixTask = QueryTaskBaseInfo(context, taltalixScheme.NbTaskGuid);
            if (taltalixTask == null)
            {
                throw new ArgumentException(string.Format("Jio方案【{0}】对应的平台任务不存在。", taltalixScheme.GetDisplayTitle()));
            }
            if (taltalixTask.DefaultScheme != schemeGuid)
            {
                return; // 当前 Scheme非默认方案，直接返回
            }
            string msg;
            if (this.CanUpdateTaskInfo(context, taltalixTask, out msg) == false)
            {
                throw new ArgumentException(msg);
            }

            Guid anothorGuid = Guid.Empty;
            // On delete, another scheme of the same task takes over as default; when several
            // qualify, the last one in the returned list wins. For example, with S1 (default,
            // being deleted), S2 and S3 listed in that order, the default becomes S3. With no
            // other scheme it stays Guid.Empty.
            if (isDelete == true)
            {
                var allSchemes = taltalixSchemeAccess.QueryAllSchemeBaseInfo(context);
                foreach (var scheme in allSchemes)
                {
                    if (scheme.NbTaskGuid == taltalixTask.TaskGuid
                        && scheme.SchemeGuid != schemeGuid)
                    {
                        anothorGuid = scheme.SchemeGuid;
                    }
                }
            }
            else
            {
                // create do nothing
                anothorGuid = Guid.Empty;
            }
            // Guid.Empty is written when no replacement was found or when unbinding without
            // delete, leaving the task with no default; BindTaskDefaultSchemeWhenNewScheme treats
            // Guid.Empty as no default and fills it.
            TaltalixTaskTableHelper.TaltalixTaskTableHelperInstance().UpdateDefaultScheme(context.Dao, taltalixTask.TaskGuid, anothorGuid);
        }

        public void UnbindTaskDefaultScheme(IContext context, Guid schemeGuid)
        {
            // 设置默认方案，更新数据库的字段，供后续查找任务对应的默认方案
            UnblindTaskDefaultScheme(context, schemeGuid, false);
        }
        /// <summary>
        /// Makes a newly created scheme its task's default only when the task has none yet
        /// (DefaultScheme is Guid.Empty), so the first scheme of a task becomes its default and
        /// later ones leave it unchanged.
        /// </summary>
        public void BindTaskDefaultSchemeWhenNewScheme(IContext context, TaltalixSchemeBaseInfo taltalixScheme)
        {
            if (taltalixScheme == null)
            {
                throw new ArgumentNullException("taltalixScheme");
            }
            // 数据一致性检查
            var taltalixTask = QueryTaskBaseInfo(context, taltalixScheme.NbTaskGuid);
            if (taltalixTask == null)
            {
                throw new ArgumentException(string.Format("Jio方案【{0}】对应的平台任务不存在。", taltalixScheme.GetDisplayTitle()));
            }
            if (taltalixTask.DefaultScheme != Guid.Empty)
            {
                return; // 当前 Task 已经存在默认方案，直接返回
            }

            string msg;
            if (CanUpdateTaskInfo(context, taltalixTask, out msg) == false)
            {
                throw new ArgumentException(msg);
            }

            // 设置默认方案
            TaltalixTaskTableHelper.TaltalixTaskTableHelperInstance().UpdateDefaultScheme(context.Dao, taltalixTask.TaskGuid, taltalixScheme.SchemeGuid);
        }
        /// <summary>
        /// Unlike the new-scheme variant this replaces any existing default; it returns early when
        /// the scheme already is the default, so no permission check or write happens in that case.
        /// </summary>
        public void BindTaskDefaultScheme(IContext context, Guid schemeGuid)
        {
            // 数据一致性检查
            var taltalixSchemeAccess = TaltalixAccessFactory.GetTaltalixSchemeAccess(true);
            var taltalixScheme = taltalixSchemeAccess.QuerySchemeBaseInfo(context, schemeGuid);
            if (taltalixScheme == null)
            {
                throw new ArgumentException(string.Format("Jio方案【{0}】不存在。", schemeGuid));
            }
            var taltalixTask = QueryTaskBaseInfo(context, taltalixScheme.NbTaskGuid);
            if (taltalixTask == null)
            {
                throw new ArgumentException(string.Format("Jio方案【{0}】对应的平台任务不存在。", taltalixScheme.GetDisplayTitle()));
            }
            if (taltalixTask.DefaultScheme == schemeGuid)
            {
                return; // 相同则直接返回
            }

            string msg;
            if (CanUpdateTaskInfo(context, taltalixTask, out msg) == false)
            {
                throw new ArgumentException(msg);
            }

            // 设置默认方案
            TaltalixTaskTableHelper.TaltalixTaskTableHelperInstance().UpdateDefaultScheme(context.Dao, taltalixTask.TaskGuid, schemeGuid);
        }

        /// <summary>
        /// Scans every task row and reports a clash when another task (different Guid string) on
        /// the local server has the same display title as taskBaseInfo.
        /// </summary>
        private bool IsTaskFlagExistInLocalServer(IContext context, TaltalixTaskBaseInfo taskBaseInfo)
        {
            var all = TaltalixTaskTableHelper.TaltalixTaskTableHelperInstance().QueryTaskBaseInfos(context.Dao);
            foreach (var task in all)
            {
                if (task.GetDisplayTitle() == taskBaseInfo.GetDisplayTitle()
                    && task.GetGuidStr() != taskBaseInfo.GetGuidStr()
                    && IsLocalServer(task.ServerCode))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same comparison as in the scheme access: the local server code's string form must equal
        /// serverCode exactly, so null or a differently cased code counts as remote.
        /// </summary>
        private bool IsLocalServer(string serverCode)
        {
            bool isLocalServer = MSDManagerFactory.GetDataManageInstance().LocalServer.Code.ToString() == serverCode;
            return isLocalServer;
        }

        /// <summary>
        /// The delete runs only after CanDeleteTaskInfo passes, so remote tasks and tasks still
        /// referenced by schemes are refused with an ArgumentException.
        /// </summary>
        public int DeleteTaskInfo(IContext context, TaltalixTaskBaseInfo deleteTaskInfo)
        {
            string msg;
            if (CanDeleteTaskInfo(context, deleteTaskInfo, out msg) == false)
            {
                throw new ArgumentException(msg);
            }
            return TaltalixTaskTableHelper.TaltalixTaskTableHelperInstance().DeleteTaskByGuid(context.Dao, deleteTaskInfo.TaskGuid);
        }

        /// <summary>
        /// Only the display-title clash check guards the insert; the task zip bytes are handed to
        /// the helper together with the row.
        /// </summary>
        public int AddTaskInfo(IContext context, TaltalixTaskBaseInfo insertBaseInfo, byte[] taskZip)
        {
            string msg;
            if (CanInsertTaskInfo(context, insertBaseInfo, out msg) == false)
            {
                throw new ArgumentException(msg);
            }
            return TaltalixTaskTableHelper.TaltalixTaskTableHelperInstance().InsertTask(context.Dao, insertBaseInfo, taskZip);
        }

        /// <summary>
        /// Returns the stored task zip for the Guid as the helper gives it, with no permission
        /// check.
        /// </summary>
        public byte[] QueryTaskZip(IContext context, Guid taskGuid)
        {
            return TaltalixTaskTableHelper.TaltalixTaskTableHelperInstance().QueryTaskZipByGuid(context.Dao, taskGuid);
        }
    }
}
