namespace CaltaFen.ROL.DataTransfer.Interface
{
    /// <summary>
    /// 获取轻量级的Xml内容
    /// </summary>
    public interface ITransportServerXml
    {
        /// <summary>
        /// 根据所选择的表生成轻量级的XML数据文件
        /// </summary>
        /// <param name="serverXmlPath">业务服务XML路径</param>
        /// <returns>轻量级的XML数据文件</returns>
        string GetSimpleServerXml(string serverXmlPath);
        /// <summary>
        /// 根据所选择的表生成轻量级的XML数据文件
        /// </summary>
        /// <param name="serverXmlPath">业务服务XML路径</param>
        /// <param name="savePath">轻量级的XML数据文件保存路径</param>
        /// <returns>轻量级的XML数据文件路径</returns>
        string GetSimpleServerXml(string serverXmlPath, string savePath);
    }
}
