/*
 * Picks the upload flow from the task's run options and registers itself, through the assembly
 * attribute, at the system-parameter priority. A run-option value of 7, 3 or 19 gives by-form
 * upload, and 4, 8 or 20 gives both modes; e.g. 8 is not in the first array but sits at index 1 of
 * the second. Any other value gives whole-entity upload.
 */
using System;

using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.StaticNames;
// registered for the data states' upload-flow judgement (UploadFlowJudgeOptionManager)
[assembly: CaltaFen.ROL.DataState.UploadFlowJudger.UploadFlowJudgeOptionRegistor(CaltaFen.ROL.DataState.UploadFlowJudger.UploadFlowJudgerLevel.SystemParameterLevel, typeof(CaltaFen.ROL.DataState.UploadFlowJudger.SystemParameterJudger))]

namespace CaltaFen.ROL.DataState.UploadFlowJudger
{
    /// <summary>
    /// 从系统参数判断数据上报方式
    /// </summary>
    public class SystemParameterJudger:IUploadFlowJudgeOption
    {
        /// <summary>
        /// 表间上报对应的任务运行选项取值
        /// </summary>
        private static readonly int[] UploadEachFormRunOptions = new int[] { 7, 3, 19 };

        /// <summary>
        /// 整体表间上报均支持对应的任务运行选项取值
        /// </summary>
        private static readonly int[] UploadBothRunOptions = new int[] { 4, 8, 20 };

        #region IUploadFlowJudgeOption 成员

        public UploadFlowType GetUploadFlowType(UploadFlowJudgeParameter parameter)
        {
            try
            {
                IRunTimeViewController rtvc = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                TaskDefine task = rtvc.QueryTaskDefine(parameter.TaskId);
                // A missing task throws here only to land in the catch below, so an unknown task
                // id, like an unconvertible run-option value, yields UploadWholly.
                if (task == null)
                {
                    throw new NullReferenceException("无效的任务代码：" + parameter.TaskId);
                }
                int runOptions = Convert.ToInt32(task.RunOptions);
                if (Array.IndexOf(UploadEachFormRunOptions, runOptions) >= 0)
                {
                    return UploadFlowType.UploadEachForm;
                }
                if (Array.IndexOf(UploadBothRunOptions, runOptions) >= 0)
                {
                    return UploadFlowType.UploadBothByEntityAndForm;
                }
                // No path of this method returns Unknow, so the manager's search stops once it
                // reaches this judger.
                return UploadFlowType.UploadWholly;
            }
            catch (Exception)
            {
                return UploadFlowType.UploadWholly;
            }
        }

        #endregion
    }
}
