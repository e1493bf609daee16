/*
 * Serializable data holder that pairs a field ID with the semicolon-separated list of linked field
 * IDs that GetLinkFieldsInForm builds for that field.
 */
namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    using System;

    /// <summary>
    /// 关联字段实体类
    /// </summary>
    [Serializable]
    public class LinkFieldsDefine
    {
        private int _fieldId;
        /// <summary>
        /// Holds field IDs joined by ';' with no trailing separator, for example "12;15".
        /// </summary>
        private string _linkFields;

        /// <summary>
        /// 字段ID
        /// </summary>
        public int FieldId
        {
            get { return _fieldId; }
            set { _fieldId = value; }
        }

        /// <summary>
        /// 关联字段
        /// </summary>
        public string LinkFields
        {
            get { return _linkFields; }
            set { _linkFields = value; }
        }
    }
}
