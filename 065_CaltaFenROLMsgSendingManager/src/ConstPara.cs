namespace CaltaFen.ROL.MsgSendingManager
{
    /// <summary>
    /// Shared names used when reading sender settings from XML.
    /// </summary>
    internal class ConstPara
    {
        /// <summary>
        /// Config节点连缀字符串
        /// </summary>
        internal const string XmlSpliter = "//";

        /// <summary>
        /// 默认配置项
        /// </summary>
        internal const string DefaultConfig = "defaultConfig";
    }
}
