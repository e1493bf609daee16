/*
 * Turns every row of a DataReaderProxy into a TaskDefine, using the same 20-column layout that
 * TaskDefine's own conversion reads, and collects them in a list of tasks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.Common;

namespace CaltaFen.ROL.Definitions
{

    /// <summary>
    /// TaskDefine的枚举
    /// </summary>
    public class TaskDefineList : List<TaskDefine>
    {
        public static implicit operator TaskDefineList(DataReaderProxy dr)
        {
            TaskDefineList tasks = new TaskDefineList();
            // Reads until the reader is exhausted, building a fresh task for each row. EntitiesID
            // and TaskSign go through their parsing and upper-casing setters.
            while (dr.Read())
            {
                TaskDefine TaskDefine = new TaskDefine();
                TaskDefine.ID = (Int32)dr.GetDecimal(0);
                TaskDefine.Order = dr.GetString(1);
                TaskDefine.Title = dr.GetString(2);
                TaskDefine.Description = dr.GetString(3);
                TaskDefine.EntitiesID = dr.GetString(4);
                TaskDefine.FromPeriod = dr.GetString(5);
                TaskDefine.ToPeriod = dr.GetString(6);
                // The run options value is narrowed through int and byte before the enum cast,
                // exactly as in the single-task conversion.
                TaskDefine.RunOptions = (TaskRunOptions)(byte)(Int32)dr.GetDecimal(7);
                TaskDefine.WorkingGuide = dr.GetString(8);
                TaskDefine.TaskSign = dr.GetString(9);
                TaskDefine.TaskFileFix = dr.GetString(10);
                TaskDefine.SubmitCheckLevel = (TaskSubmitCheckLevel)(Int32)dr.GetDecimal(11);
                TaskDefine.TaskPeriodOffset = (Int32)dr.GetDecimal(12);
                TaskDefine.ServerCode = dr.GetString(13);
                TaskDefine.UpdateTime = dr.GetDateTime(14);
                TaskDefine.UseAnal = (dr[15] is DBNull) ? false : dr.GetBoolean(15);
                TaskDefine.AnalSoureTaskId = (dr[16] is DBNull) ? 0 : (Int32)dr.GetDecimal(16);
                TaskDefine.GroupName = dr.GetString(17);

                TaskDefine.TaskExtensionProperty = dr.GetString(18);

                TaskDefine.BigDataChanged = dr.GetBoolean(19);

                tasks.Add(TaskDefine);
            }
            // An empty result comes back as null, not as an empty list, so callers must test for
            // null before iterating.
            return tasks.Count == 0 ? null : tasks;
        }
      
    }
}
