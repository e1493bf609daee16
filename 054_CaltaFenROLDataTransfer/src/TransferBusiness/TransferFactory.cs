/*
 * Static factory that returns the concrete implementations behind the transfer interfaces, along
 * with the shared CheckProcessManager. Except for the manager, every call builds a new object, so
 * callers never share parser, writer or attachment instances.
 */
using CaltaFen.ROL.DataTransfer.Impl;
using CaltaFen.ROL.DataTransfer.Interface;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.Nep;

namespace CaltaFen.ROL.DataTransfer.TransferBusiness
{
    /// <summary>
    /// 创建相应的对象，其中包括 IClientParseXml, ICreateServerXml, IServerParseXml。
    /// </summary>
    public class TransferFactory
    {
        /// <summary>
        /// 获取检查和运算管理器。
        /// </summary>
        /// <returns></returns>
        public static CheckProcessManager GetCheckProcessManagerInstance()
        {
            // The same instance on every call, so states registered by one caller are visible to
            // all callers in the process.
            return CheckProcessManager.Instance;
        }

        /// <summary>
        /// 创建客户端解析xml对象
        /// </summary>
        /// <param name="path">xml文件所在目录的路径</param>
        /// <returns>返回一个创建好的对象</returns>
        public static IClientParseXml CreateClientParseXmlObj(string path)
        {
            // Each call returns a fresh parser bound to the given path.
            return new ClientParseLoadXml(path, true);
        }




        /// <summary>
        ///得到附件下载对象
        /// </summary>
        /// <returns>返回一个创建好的对象</returns>
        public static IAttachDown GetAttachOperObj()
        {
            return new AttachDown();
        }

        /// <summary>
        /// 根据加载XML文件标识为不同的服务器生成不同的XML
        /// </summary>
        /// <returns>返回一个创建好的对象</returns>
        public static ICreateServerXml GetCreateLoadXmlObject()
        {
            // A new writer per call, so each holds its own TaskId, FmdmCode and XML under
            // construction.
            return new CreateServerXml();
        }

        /// <summary>
        /// 服务器解析
        /// </summary>
        /// <param name="xmlPath">xml文件所在目录的路径</param>
        /// <returns>返回一个创建好的对象</returns>
        public static IServerParseXml GetServerParseXmlObject(string xmlPath)
        {
            // Each call returns a fresh server-side parser bound to the given path.
            return new ServerParseXmlImpl(xmlPath, true);
        }
    }
}
