/*
 * Holds the split, enclose and date-format strings that describe how a data file is delimited.
 * They are set once in the constructor and exposed through read-only properties.
 */
using CaltaFen.ROL.DataTransfer.Interface; 
using CaltaFen.ROL.DataTransfer.PublicClass; 
using CaltaFen.ROL.Definitions; 

namespace CaltaFen.ROL.DataTransfer.Impl 
{
    /// <summary> 
    /// 数据文件格式控制转义符信息元数据类 
    /// </summary> 
    public class SqlLoadFormatImpl : ISqlLoadFormat 
    { 
        #region 字段 
        /// <summary> 
        /// 分割符 
        /// </summary> 
        private string _Split; 
        public string Split 
        { 
            get { return this._Split; } 
        } 
        /// <summary> 
        /// 范围符 
        /// </summary> 
        private string _Enclose; 
        public string Enclose 
        { 
            get { return this._Enclose; } 
        } 
        /// <summary> 
        /// 时间格式 
        /// </summary> 
        private string _DataFormat; 
        /// <summary>
        /// This property is backed by the _DataFormat field, which is filled from the constructor's
        /// dataFormat argument.
        /// </summary>
        public string DateFormat 
        { 
            get { return this._DataFormat; } 
        } 
        #endregion 
        /// <summary> 
        /// 构造函数 
        /// </summary> 
        /// <param name="split">分割符</param> 
        /// <param name="enclose">范围符</param> 
        /// <param name="dataFormat">时间格式</param> 
        public SqlLoadFormatImpl(string split, string enclose, string dataFormat) 
        { 
         // Values are stored exactly as given, with no null or empty check, and nothing can change
         // them afterwards.
         this._Split = split; 
         this._Enclose = enclose; 
         this._DataFormat = dataFormat; 
        } 
    } 
}
