/*
 * Describes a task type: its code, its title from the base class, a description, the id of its
 * parameter-setting page and the id of its implementing DLL, plus the base id. CheckAndComplete
 * rejects a missing code or title. CopyFrom overwrites all six values. The implicit conversion
 * maps one reader row to an instance, or to null when no row is left.
 */
using System;
using System.Text;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.TaskSetting
{

    public class TaskTypeDefine : CaltaFen.ROL.Definitions.BaseDefine
    {
        private string _typeCode;
        private string _taskTypeDescription;
        private string _paramSettingPageId;
        private string _taskTypeDllId;
        
        public string TypeCode
        {
            get { return _typeCode; }
            set
            {
                _typeCode = value;
            }
        }

        public string TaskTypeDescription
        {
            get { return _taskTypeDescription; }
            set
            {
                _taskTypeDescription = value;
            }
        }

        public string ParamSettingPageId
        {
            get { return _paramSettingPageId; }
            set
            {
                _paramSettingPageId = value;
            }
        }

        public string TaskTypeDllId
        {
            get { return _taskTypeDllId; }
            set
            {
                _taskTypeDllId = value;
            }
        }

        #region SQL Handle

        /// <summary>
        /// Throws a plain Exception when TypeCode or Title is null or empty, checking the code
        /// first; for example TypeCode "" with an empty Title fails with the code message. The base
        /// class check is not called here.
        /// </summary>
        public override void CheckAndComplete()
        {
            //检查字段编码是否为空
            if (string.IsNullOrEmpty(TypeCode))
            {
                throw new Exception("任务类型代码不能为空！");
            }

            //检查字段标题是否为空
            if (string.IsNullOrEmpty(Title))
            {
                throw new Exception("任务类型名称不能为空！");
            }
        }

        /// <summary>
        /// Copies ID, Title and the four type fields from targetObj; a null targetObj throws
        /// NullReferenceException.
        /// </summary>
        public void CopyFrom(TaskTypeDefine targetObj)
        {
			this.ID = targetObj.ID;
            TypeCode = targetObj.TypeCode;
            Title = targetObj.Title;
            TaskTypeDescription = targetObj.TaskTypeDescription;
            ParamSettingPageId = targetObj.ParamSettingPageId;
            TaskTypeDllId = targetObj.TaskTypeDllId;
        }

        #endregion

        #region 类型转换相关的方法

        /// <summary>
        /// 重载了类型转换操作符，使当前定义对象可以从数据读取代理的当前记录转换得到
        /// </summary>
        /// <param name="dr">数据读取代理</param>
        /// <returns>当前定义对象实例，无记录时为null</returns>
        public static implicit operator TaskTypeDefine(DataReaderProxy dr)
        {
            TaskTypeDefine result = null;
            // Reads one row; no row gives null.
            if (dr.Read())
            {
                result = new TaskTypeDefine();
                // Column 0 is the numeric id converted to int; columns 1 to 5 are code, title,
                // description, page id and DLL id in that order.
                result.ID = Convert.ToInt32(dr.GetDecimal(0));
            result.TypeCode = dr.GetString(1);
            result.Title = dr.GetString(2);
            result.TaskTypeDescription = dr.GetString(3);
            result.ParamSettingPageId = dr.GetString(4);
            result.TaskTypeDllId = dr.GetString(5);
            } return result;
        }

        #endregion
    }
}
