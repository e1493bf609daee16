using System;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// Class DuplicateDataDefine 重复数据定义类
    /// </summary>
    [Serializable]
    public class DuplicateDataDefine
    {
        #region "Property"
        /// <summary>
        /// Property  Id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Property  Code
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// The setter is internal, so only this assembly can set the data type. GetFormDefines
        /// derives it from the form type.
        /// </summary>
        private DataObjectType _dataType;

        /// <summary>
        /// Property  DataType
        /// </summary>
        public DataObjectType DataType
        {
            get { return _dataType; }

            internal set { _dataType = value; }
        }
        /// <summary>
        /// Property  Name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Property  OriginalTableName
        /// </summary>
        public string OriginalTableName { get; set; }
        /// <summary>
        /// Property  TargetTableName
        /// </summary>
        public string TargetTableName { get; set; }

        /// <summary>
        /// Property  OperateType
        /// </summary>
        public DataMergeType OperateType { get; set; }
        /// <summary>
        /// Property  TempCode
        /// </summary>
        public string TempCode { get; set; }

        /// <summary>
        /// The setter is internal like DataType; outside callers can only read the duplicate type.
        /// </summary>
        private DuplicateType _duplicateType;

        /// <summary>
        /// Property  DuplicateType
        /// </summary>
        public DuplicateType DuplicateType
        {
            get
            {
                return _duplicateType;
            }
            internal set
            {
                _duplicateType = value;
            }
        }

        #endregion
    }

}
