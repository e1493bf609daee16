/*
 * Collects all remaining reader rows into TaskTypeDefine items, reading columns in the same order
 * as TaskTypeDefine's single-row conversion.
 */
using System;
using System.Text;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep.Extensions;

namespace CaltaFen.ROL.TaskSetting
{

    /// <summary>
    /// 任务类型定义列表
    /// </summary>
    public class TaskTypeDefineList : List<TaskTypeDefine>
    {
        public static implicit operator TaskTypeDefineList(DataReaderProxy dr)
        {
			TaskTypeDefineList result = new TaskTypeDefineList();
			// An empty reader yields an empty list rather than null, unlike the single-object
			// conversion.
			while (dr.Read())
			{
				TaskTypeDefine item = new TaskTypeDefine();
		item.ID = Convert.ToInt32(dr.GetDecimal(0));
		item.TypeCode = dr.GetString(1);
		item.Title = dr.GetString(2);
		item.TaskTypeDescription = dr.GetString(3);
		item.ParamSettingPageId = dr.GetString(4);
		item.TaskTypeDllId = dr.GetString(5);
				result.Add(item);
			}
            return result;
        }
    }
}
