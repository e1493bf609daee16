namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 增量记录的操作类型
    /// </summary>
    public enum OperateType : byte
    {
        /// <summary>
        /// Byte-backed and stored with the increment records; changing a number would misread
        /// records already saved.
        /// </summary>
        Null = 0,
        Insert = 1,
        Modify = 2,
        Delete = 3,
        /// <summary>
        /// Unknown: the value DataMultiVerServices.InsertFloatTableIncrmtDefine uses.
        /// </summary>
        Unknown = 4,
    }
}
