/*
 * Holds the key of an applied-state record (a subsystem code, a component kind, a task and a
 * period) together with the record's ID and its applied flag. Callers fill the properties, call
 * Check to reject an incomplete key, and can compare two instances field by field with Equals.
 */
using System;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    /// <summary>
    /// 应用状态业务定义对象（判断模板是否应用）
    /// </summary>
    [Serializable]
    public class ApplyStateDefine
    {
        /// <summary>
        /// Internal table number; it takes part in Equals, so two records with the same key but
        /// different IDs are not equal.
        /// </summary>
        private int _id;
        private string _code;
        private ApplyKind _applyKind;
        private int _taskId;
        private string _period;
        private bool _isApplied;

        /// <summary>
        /// 应用状态表格内部编号
        /// </summary>
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// 要查询的业务组件编码（子系统编码）
        /// </summary>
        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }

        /// <summary>
        /// 构件类型
        /// </summary>
        public ApplyKind ApplyKind
        {
            get { return _applyKind; }
            set { _applyKind = value; }
        }

        /// <summary>
        /// 要查询的任务ID
        /// </summary>
        public int TaskId
        {
            get { return _taskId; }
            set { _taskId = value; }
        }

        /// <summary>
        /// 要查询的时期
        /// </summary>
        public string Period
        {
            get { return _period; }
            set { _period = value; }
        }

        /// <summary>
        /// 是否已应用
        /// </summary>
        public bool IsApplied
        {
            get { return _isApplied; }
            set { _isApplied = value; }
        }

        /// <summary>
        /// 数据格式校验
        /// </summary>
        public void Check()
        {
            // IsNullOrEmpty rejects null and "" but lets a code made only of spaces through.
            if (string.IsNullOrEmpty(this.Code))
            {
                throw new Exception("子系统编码不能为空！");
            }
            // Zero is the int default, so an unset TaskId counts as missing, while negative IDs
            // pass.
            if (this.TaskId == 0)
            {
                throw new Exception("任务ID不能为空！");
            }
            if (string.IsNullOrEmpty(this.Period))
            {
                throw new Exception("时期不能为空！");
            }
        }

        /// <summary>
        /// 重写Equals方法
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public override bool Equals(object item)
        {
            if (item == null)
            {
                return false;
            }

            // The is test is false for null as well, so the earlier null check only returns early;
            // a subclass instance passes and is compared on these six values.
            if (item is ApplyStateDefine)
            {
                ApplyStateDefine applyStateDefine = (ApplyStateDefine)item;
                // Strings are compared by value with ==, case-sensitively, and two null codes or
                // periods count as equal.
                if (this.ID == applyStateDefine.ID
                && this.Code == applyStateDefine.Code
                && this.ApplyKind == applyStateDefine.ApplyKind
                && this.TaskId == applyStateDefine.TaskId
                && this.Period == applyStateDefine.Period
                && this.IsApplied == applyStateDefine.IsApplied)
                {
                    return true;
                }
            }

            return false;
        }
    }

}
