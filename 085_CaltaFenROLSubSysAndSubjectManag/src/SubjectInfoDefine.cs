/*
 * Serializable entity for one SYS_SUBJECTINFO row, mapping a data link ID to a string of linked
 * data link IDs. Check enforces the one rule the data access layer needs before entity-based
 * writes: the ID must not be zero.
 */
namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    using System;

    /// <summary>
    /// 主题独立信息实体类
    /// </summary>
    [Serializable]
    public class SubjectInfoDefine
    {
        private int _dataLinkId;
        private string _linkFields;

        /// <summary>
        /// 数据连接
        /// </summary>
        public int DataLinkId
        {
            get { return _dataLinkId; }
            set { _dataLinkId = value; }
        }

        /// <summary>
        /// 关联字段
        /// </summary>
        public string LinkFields
        {
            get { return _linkFields; }
            set { _linkFields = value; }
        }

        /// <summary>
        /// 数据检查
        /// </summary>
        public void Check()
        {
            // A zero ID is treated as unset; the entity-based insert, update and delete all call
            // this outside their error handling, so the exception reaches their callers.
            if (DataLinkId == 0)
            {
                throw new Exception("数据链接不能为0！");
            }
        }
    }
}
