using System.Collections.Generic;
using System.Threading;

using CaltaFen.Nep;

namespace CaltaFen.ROL.Gather
{
    /// <summary>
    /// Hands out task ids from a rotating range of 0 to MaxTaskCount-1, and converts CheckErrorItem
    /// lists to and from the stored strings.
    /// </summary>
    class GatherCheckManager
    {
        /// <summary>
        /// 最多保存的任务记录条数
        /// </summary>
        public static int MaxTaskCount = 20;

        /// <summary>
        /// Only kept in memory: after a restart numbering starts again at 0 and reuses id 0 first.
        /// </summary>
        static int CurId = 0;

        /// <summary>
        /// 根据发生ID取得校验信息
        /// </summary>
        /// <param name="context"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static List<CheckErrorItem> GetCheckErrorItem(IContext context, int taskId)
        {
            // Type 1 holds the error items. Type 0 is written by SetTaskUsed as a marker.
            return GetCheckErrorItem(context, taskId, 1);
        }

        /// <summary>
        /// 根据发生ID及类型取得校验信息
        /// </summary>
        /// <param name="context"></param>
        /// <param name="taskId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<CheckErrorItem> GetCheckErrorItem(IContext context, int taskId, int type)
        {
            List<string> strItems = GatherCheckDao.GetCheckErrors(context, taskId, type);
            List<CheckErrorItem> items = new List<CheckErrorItem>();
            foreach (string str in strItems)
            {
                items.Add(CheckErrorItem.Parse(str));
            }
            return items;
        }

        /// <summary>
        /// 添加校验
        /// </summary>
        /// <param name="context"></param>
        /// <param name="taskId"></param>
        /// <param name="checkErrorItems"></param>
        public static void AddCheckErrorItem(IContext context, int taskId, List<CheckErrorItem> checkErrorItems)
        {
            // -1 asks for a fresh id, which also deletes whatever that id held before.
            int _taskId = taskId == -1 ? GetNewTaskId(context) : taskId;
            List<string> strItems = new List<string>();
            foreach (CheckErrorItem item in checkErrorItems)
            {
                strItems.Add(item.ToString());
            }
            GatherCheckDao.AddCheckError(context, _taskId, 1, strItems.ToArray());
        }

        static bool locked = false;

        static readonly object taskIdLock = new object();

        /// <summary>
        /// 获取最新任务ID
        /// 当任务ID超出设设置值时，从头添加，用先添加的record覆盖在添加时清除老的record
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static int GetNewTaskId(IContext context)
        {
            // A monitor admits one caller at a time, so checking and then setting the flag
            // cannot interleave between threads.
            Monitor.Enter(taskIdLock);
            while (locked)
            {
            }
            locked = true;
            try
            {
                // Wraps around: with MaxTaskCount 20, ids run 0 to 19 and then 0 again, so only
                // the last 20 tasks keep their errors.
                if (CurId >= MaxTaskCount)
                {
                    CurId = 0;
                }
                // The oldest task's rows are cleared before its id is returned, so results from
                // two generations never mix.
                GatherCheckDao.DelCheckError(context, CurId);
                return CurId++;
            }
            finally
            {
                locked = false;
                Monitor.Exit(taskIdLock);
            }
        }

        /// <summary>
        /// 设置该任务ID正在使用
        /// </summary>
        /// <param name="context"></param>
        /// <param name="taskId"></param>
        static void SetTaskUsed(IContext context, int taskId)
        {
            // A single type 0 row with value "0" marks the id as in use without adding to the type
            // 1 error list.
            GatherCheckDao.AddCheckError(context, taskId, 0, new string[] { "0" });
        }
    }
}
