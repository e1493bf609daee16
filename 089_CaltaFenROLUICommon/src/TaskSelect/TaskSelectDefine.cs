/*
 * Defines the module-type keys for task selection and answers two questions about them from static
 * tables that are built when first needed. The first question is whether a module type needs the
 * writable-period check. The second is which warning text to show when that check fails. Both
 * tables start empty and are filled on first use, under a lock, with the three module types.
 * JudgeWrite and WarningStr fill their own tables independently, so they can be called in either
 * order.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.Common.TaskSelect
{
    /// <summary>
    /// 扩展功能 时期选择器 常量定义
    /// </summary>
    public class TaskSelectExDefine
    {
        /// <summary>
        /// These values are the keys of both static tables below; TaskSelectForWizard also matches
        /// Analysis as a literal string, so the two must stay equal.
        /// </summary>
        public const string AnalysisTask = "Analysis";
        public const string BatchDelAttachTask = "AttachDelete";
        public const string XbrlUpTask = "XbrlUp";
        public const string UrlKeyStrTaskSelectType = "taskSelectType"; 
    }

    /// <summary>
    /// 用于设置是否 任务选择器是否可写 
    /// 默认值为不可写 Key不存在的 都为不可写
    /// </summary>
    public class TaskSelectCanWrite
    {
        private static Dictionary<string, bool> _taskSelectCanWrite = new Dictionary<string, bool>();
        private static Dictionary<string, string> _taskSelectWarningStr = new Dictionary<string, string>(); 

        /// <summary>
        /// Returns true only when moduleType is a key whose value is true. All three registered
        /// keys map to true, so Analysis gives true and any other string gives false. A null
        /// moduleType makes ContainsKey throw.
        /// </summary>
        public static bool JudgeWrite(string moduleType)
        {
            if (_taskSelectCanWrite == null || _taskSelectCanWrite.Count == 0)
            {
                CreateTaskSelectCanWriteDic();
            }
            if (_taskSelectCanWrite.ContainsKey(moduleType) && _taskSelectCanWrite[moduleType])
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static string WarningStr(string moduleType)
        {
            if (_taskSelectWarningStr == null || _taskSelectWarningStr.Count == 0)
            {
                CreateTaskSelectWarningStr();
            }
            if (_taskSelectWarningStr.ContainsKey(moduleType))
            {
                return _taskSelectWarningStr[moduleType];
            }
            else
            {
                // Fallback message for any module type that has no entry of its own.
                return "当前任务在此时期下填报功能关闭，不能进行操作";
            }
        }

        private static void CreateTaskSelectWarningStr()
        {
            lock (_taskSelectWarningStr)
            {
                // Re-checked inside the lock so that a caller that waited here does not Add the
                // same keys again, which would throw on a duplicate key.
                if (_taskSelectWarningStr.Count > 0)
                {
                    return;
                }
                _taskSelectWarningStr.Add(TaskSelectExDefine.AnalysisTask, "当前任务在此时期下填报功能关闭，不能进行分析");
                _taskSelectWarningStr.Add(TaskSelectExDefine.BatchDelAttachTask, "当前任务在此时期下填报功能关闭，不能进行批量删除附件");
                _taskSelectWarningStr.Add(TaskSelectExDefine.XbrlUpTask, "当前任务在此时期下填报功能关闭，不能进行Xbrl文档上传");
            }
        }

        private static void CreateTaskSelectCanWriteDic()
        {
            lock (_taskSelectCanWrite)
            {
                if (_taskSelectCanWrite.Count > 0)
                {
                    return;
                }
                _taskSelectCanWrite.Add(TaskSelectExDefine.AnalysisTask, true);
                _taskSelectCanWrite.Add(TaskSelectExDefine.BatchDelAttachTask, true);
                _taskSelectCanWrite.Add(TaskSelectExDefine.XbrlUpTask, true);
            }
        }

    }
}
