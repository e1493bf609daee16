namespace CaltaFen.ROL.DataTransfer.AscParam
{
    /// <summary>
    /// 字段节点。
    /// </summary>
    public interface IAsiFieldInfo
    {
        /// <summary>
        /// 编码。
        /// </summary>
        string Code
        {
            // Read-only here; an implementation decides where the value comes from.
            get;
        }
        /// <summary>
        ///引用表编码。
        /// </summary>
        string TableCode
        {
            get;
        }

    }
} 
