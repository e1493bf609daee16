/*
 * Converts task link definitions between the local and service forms by assigning each of the
 * thirteen members by hand instead of through reflection, with array versions that apply the
 * single-item methods element by element. The two single-item methods list the same members in the
 * same order; a member added to both types but to only one method is carried in one direction and
 * left at its default in the other.
 */
using CaltaFen.ROL.Definitions;
using WsTaskLinkDefine = CaltaFen.ROL.Client.Webservice.TaskLinkService.TaskLinkDefine;

namespace CaltaFen.ROL.Client.Webservice.Convent
{
    /// <summary>
    /// 任务关联定义在本地定义类型（CaltaFen.ROL.Definitions）与服务传输类型之间的转换。
    /// null 转换为 null。
    /// </summary>
    public static class TaskLinkConvert
    {
        /// <summary>
        /// 本地任务关联定义转为服务传输形式
        /// </summary>
        public static WsTaskLinkDefine ToWSTaskLinkDefine(TaskLinkDefine define)
        {
            if (define == null)
            {
                return null;
            }
            // Assignments are direct, so the compiler checks each member pair's type, unlike the
            // reflection copy in TransferCopy, which silently skips mismatches.
            WsTaskLinkDefine wsDefine = new WsTaskLinkDefine();
            wsDefine.Id = define.Id;
            wsDefine.Code = define.Code;
            wsDefine.TaskId = define.TaskId;
            wsDefine.LinkTaskId = define.LinkTaskId;
            wsDefine.DataArea = define.DataArea;
            wsDefine.LinkDataArea = define.LinkDataArea;
            wsDefine.PeriodOffiset = define.PeriodOffiset;
            wsDefine.CurrentFormula = define.CurrentFormula;
            wsDefine.LinkFormula = define.LinkFormula;
            wsDefine.ServerCode = define.ServerCode;
            wsDefine.IsLinkPeriod = define.IsLinkPeriod;
            wsDefine.Description = define.Description;
            wsDefine.UpdateTime = define.UpdateTime;
            return wsDefine;
        }

        /// <summary>
        /// 服务的任务关联定义转为本地定义
        /// </summary>
        public static TaskLinkDefine ToDBTaskLinkDefine(WsTaskLinkDefine wsDefine)
        {
            if (wsDefine == null)
            {
                return null;
            }
            // Mirror of ToWSTaskLinkDefine; members not listed here keep the values
            // TaskLinkDefine's constructor gives.
            TaskLinkDefine define = new TaskLinkDefine();
            define.Id = wsDefine.Id;
            define.Code = wsDefine.Code;
            define.TaskId = wsDefine.TaskId;
            define.LinkTaskId = wsDefine.LinkTaskId;
            define.DataArea = wsDefine.DataArea;
            define.LinkDataArea = wsDefine.LinkDataArea;
            define.PeriodOffiset = wsDefine.PeriodOffiset;
            define.CurrentFormula = wsDefine.CurrentFormula;
            define.LinkFormula = wsDefine.LinkFormula;
            define.ServerCode = wsDefine.ServerCode;
            define.IsLinkPeriod = wsDefine.IsLinkPeriod;
            define.Description = wsDefine.Description;
            define.UpdateTime = wsDefine.UpdateTime;
            return define;
        }

        public static WsTaskLinkDefine[] ToWSTaskLinkDefines(TaskLinkDefine[] defines)
        {
            if (defines == null)
            {
                return null;
            }
            // The result has the input's length and order; a null element maps to a null entry
            // because ToWSTaskLinkDefine returns null for it.
            WsTaskLinkDefine[] wsDefines = new WsTaskLinkDefine[defines.Length];
            for (int i = 0; i < defines.Length; i++)
            {
                wsDefines[i] = ToWSTaskLinkDefine(defines[i]);
            }
            return wsDefines;
        }

        public static TaskLinkDefine[] ToDBTaskLinkDefines(WsTaskLinkDefine[] wsDefines)
        {
            if (wsDefines == null)
            {
                return null;
            }
            // Same rule as ToWSTaskLinkDefines: equal length and order, null entries preserved.
            TaskLinkDefine[] defines = new TaskLinkDefine[wsDefines.Length];
            for (int i = 0; i < wsDefines.Length; i++)
            {
                defines[i] = ToDBTaskLinkDefine(wsDefines[i]);
            }
            return defines;
        }
    }
}
