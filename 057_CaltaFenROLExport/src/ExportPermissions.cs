/*
 * Decides whether a task may be exported in a given format by checking its sign against
 * comma-separated deny lists from DataOptions. Excel and Excel2003 share ExcelExportRestrict, Pdf
 * uses PdfExportRestrict, and any other type is always allowed.
 */
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Export
{
    /// <summary>
    /// 导出权限接口
    /// </summary>
    public class ExportPermissions
    {
        /// <summary>
        /// 根据类型和任务进行验证
        /// 任务标识和类型写在ini文件中
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="taskId">任务ID</param>
        /// <returns>布尔值</returns>
        public static bool CanExport(string type, int taskId)
        {
            string[] taskSigns = null;
            switch (type)
            {
                case ExportTypes.Excel:
                    if (DataOptions.ExcelExportRestrict != null)
                    {
                        // Splits on both the ASCII comma and the full-width comma and drops empty
                        // entries, so "A,B，,C" yields A, B and C.
                        taskSigns = DataOptions.ExcelExportRestrict.Split(new[] { ',', '，' }, System.StringSplitOptions.RemoveEmptyEntries);
                    }
                    break;
                case ExportTypes.Excel2003:
                    if (DataOptions.ExcelExportRestrict != null)
                    {
                        taskSigns = DataOptions.ExcelExportRestrict.Split(new[] { ',', '，' }, System.StringSplitOptions.RemoveEmptyEntries);
                    }
                    break;
                case ExportTypes.Pdf:
                    if (DataOptions.PdfExportRestrict != null)
                    {
                        taskSigns = DataOptions.PdfExportRestrict.Split(new[] { ',', '，' }, System.StringSplitOptions.RemoveEmptyEntries);
                    }
                    break;
            }
            // No list for this type, or a null option, means no restriction.
            if (taskSigns == null)
            {
                return true;
            }
            var runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            TaskDefine taskDefine = runTimeViewController.QueryTaskDefine(taskId);
            // Once a list exists, an unknown task is refused, even if the list has no entries.
            if (taskDefine == null)
            {
                return false;
            }
            foreach (var taskSign in taskSigns)
            {
                // Ordinal, case-sensitive match, and entries are not trimmed, so " A" does not
                // match "A". Any match denies the export.
                if (taskDefine.TaskSign.Equals(taskSign))
                {
                    return false;
                }
            }
            return true;
        }

    }
}
