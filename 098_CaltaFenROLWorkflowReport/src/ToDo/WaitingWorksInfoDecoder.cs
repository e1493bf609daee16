/*
 * Parses the ';'-separated works string of a waiting work item into typed properties. The
 * constructor splits the string once and reads fixed positions through Part and ToInt, skipping
 * positions 5 and 6. GetWorksData fetches the raw string from the current request.
 */
using System;
using System.Web;

namespace CaltaFen.ROL.Workflow.Report.ToDo
{
    /// <summary>
    /// 读回一项待办工作的 works 参数串（任务;时期;数据区;单位;表单;流程;版本;节点;视图，
    /// 见 WaitingWorksInfoEncoder）。缺少的或不是数字的项取默认值。
    /// </summary>
    public class WaitingWorksInfoDecoder
    {
        /// <summary>
        /// 页面地址中带待办工作的参数名
        /// </summary>
        public const string WorksParamName = "works";

        public int TaskId { get; private set; }

        public string Period { get; private set; }

        public string DataAreaCode { get; private set; }

        public string Unit { get; private set; }

        public int FormId { get; private set; }

        public string NodeName { get; private set; }

        public int ViewId { get; private set; }

        public WaitingWorksInfoDecoder(string works)
        {
            // A null or empty string gives no parts, so every property takes its default: null
            // strings and zero numbers. For "12;P;D;U;7;;;;3", TaskId is 12, FormId 7 and ViewId
            // 3, and NodeName is the empty eighth part.
            string[] parts = string.IsNullOrEmpty(works) ? new string[0] : works.Split(';');
            this.TaskId = ToInt(Part(parts, 0));
            this.Period = Part(parts, 1);
            this.DataAreaCode = Part(parts, 2);
            this.Unit = Part(parts, 3);
            this.FormId = ToInt(Part(parts, 4));
            this.NodeName = Part(parts, 7);
            this.ViewId = ToInt(Part(parts, 8));
        }

        /// <summary>
        /// 当前请求所带的待办工作串，没有时为 null
        /// </summary>
        public static string GetWorksData(HttpContext context)
        {
            if (context == null)
            {
                return null;
            }
            return context.Request[WorksParamName];
        }

        private static string Part(string[] parts, int index)
        {
            return index < parts.Length ? parts[index] : null;
        }

        private static int ToInt(string value)
        {
            int result;
            // Text that is missing or is not an int, such as "x", gives 0.
            return int.TryParse(value, out result) ? result : 0;
        }
    }
}
