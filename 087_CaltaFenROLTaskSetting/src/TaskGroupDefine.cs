/*
 * Holds a task group definition and maps it from query rows. TaskGroupDefine adds a code,
 * description, parent group ID and run order to BaseDefine's ID, Title and Order; CheckAndComplete
 * requires the code and title, and CopyFrom overwrites all of the fields. Implicit conversions
 * from DataReaderProxy read columns 0 to 6 by ordinal: one row for the entity and all rows for
 * TaskGroupDefineList.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.Library.DAO;
using CaltaFen.Nep.DA;
namespace CaltaFen.ROL.TaskSetting
{
    public class TaskGroupDefine : BaseDefine
    {
        private string _groupCode;
        public string GroupCode
        {
            get { return _groupCode; }
            set { _groupCode = value; }
        }

          private string _groupDescription;
        public string GroupDescription
        {
            get { return _groupDescription; }
            set { _groupDescription = value; }
        }

          private int _groupParentId;
        public int GroupParentID
        {
            get { return _groupParentId; }
            set { _groupParentId = value; }
        }

          private int _groupRunOrder;
        public int GroupRunOrder
        {
            get { return _groupRunOrder; }
            set { _groupRunOrder = value; }
        }

        /// <summary>
        /// Throws a plain Exception with a Chinese message when GroupCode or Title is null or
        /// empty.
        /// </summary>
        public override void CheckAndComplete()
        {
            if (string.IsNullOrEmpty(this.GroupCode))
                throw new Exception("任务分组代码不能为空！");
            if (string.IsNullOrEmpty(this.Title))
                throw new Exception("任务分组名称不能为空！");
        }

        public void CopyFrom(TaskGroupDefine targetObj)
        {
            this.ID = targetObj.ID;
            this.GroupCode = targetObj.GroupCode;
            this.Title = targetObj.Title;
            this.GroupDescription = targetObj.GroupDescription;
            this.GroupParentID = targetObj.GroupParentID;
            this.GroupRunOrder = targetObj.GroupRunOrder;
            this.Order = targetObj.Order;
        }

        /// <summary>
        /// Reads one row and returns null when the reader has none. ID, parent ID and run order
        /// come from decimal columns, so NULL becomes 0 and Convert.ToInt32 rounds halves to even.
        /// </summary>
        public static implicit operator TaskGroupDefine(DataReaderProxy dr)
        {
            TaskGroupDefine role = null;

            if (dr.Read())
            {
                role = new TaskGroupDefine();
                role.ID = Convert.ToInt32(dr.GetDecimal(0));
                role.GroupCode = dr.GetString(1);
                role.Title = dr.GetString(2);
                role.GroupDescription = dr.GetString(3);
                // A NULL parent reads as 0, which cannot be told apart from a stored 0.
                role.GroupParentID = Convert.ToInt32(dr.GetDecimal(4));
                role.GroupRunOrder = Convert.ToInt32(dr.GetDecimal(5));
                role.Order = dr.GetString(6);
            }

            return role;
        }

    }

    public class TaskGroupDefineList : List<TaskGroupDefine>
    {
        /// <summary>
        /// Drains the reader with the same seven-column mapping; no rows yields an empty list.
        /// </summary>
        public static implicit operator TaskGroupDefineList(DataReaderProxy dr)
        {
             TaskGroupDefineList TaskDList = new TaskGroupDefineList() ;
            while (dr.Read())
            {
                TaskGroupDefine role = new TaskGroupDefine();
                role.ID = Convert.ToInt32(dr.GetDecimal(0));
                role.GroupCode = dr.GetString(1);
                role.Title = dr.GetString(2);
                role.GroupDescription = dr.GetString(3);
                role.GroupParentID = Convert.ToInt32(dr.GetDecimal(4));
                role.GroupRunOrder = Convert.ToInt32(dr.GetDecimal(5));
                role.Order = dr.GetString(6);
                TaskDList.Add(role);
            }
            return TaskDList;
        }
        
    }
}
