/*
 * Turns every remaining row of a DataReaderProxy into TaskStateDefine items, using the same column
 * order as TaskStateDefine's single-row conversion.
 */
using System;
using System.Text;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep.Extensions;

namespace CaltaFen.ROL.TaskSetting 
{

    public class TaskStateDefineList : List<TaskStateDefine>
    {
        public static implicit operator TaskStateDefineList(DataReaderProxy dr)
        {
			TaskStateDefineList result = new TaskStateDefineList();
			// Loops until Read returns false; with no rows the result is an empty list, not null.
			while (dr.Read())
			{
				TaskStateDefine item = new TaskStateDefine();
		item.ID = Convert.ToInt32(dr.GetDecimal(0));
		item.PlanTaskID = Convert.ToInt32(dr.GetDecimal(1));
		item.TaskState = Convert.ToInt32(dr.GetDecimal(2));
		item.TaskBeginTime = dr.GetDateTime(3);
		item.TaskEndTime = dr.GetDateTime(4);
		item.TaskDetail = dr.GetString(5);
				result.Add(item);
			}
            return result;
        }
    }
}
