using CaltaFen.Nep.DA;
using CaltaFen.Nep;

namespace CaltaFen.CacheSynchronization.CacheSynLib.Interface
{
    /// <summary>
    /// 系统集合信息接口类(主要获取，更新，插入数据库中的WCF的IP和备机IP)
    /// </summary>
    public interface ISysCollectionInfo
    {
        /// <summary>
        /// 添加WCF服务机器IP地址
        /// </summary>
        /// <param name="strHostIp">IP地址</param>
        /// <param name="strPort">端口</param>
        /// <param name="wsAddress">web service address</param>
        /// <param name="isMain">是否主机</param>
        /// <param name="dao">数据访问对象</param>
        bool InsertSysCollect(string strHostIp, string strPort, string wsAddress,bool isMain,IDao dao);

        /// <summary>
        /// 通过数据库查找WCF主机
        /// </summary>
        string SelectWcfCollect(IDao dao);


        /// <summary>
        /// 通过获取的服务器主机IP，查数据库中SysCollect是否存在
        /// </summary>
        /// <param name="strHostIp">主机Ip</param>
        /// <param name="dao">数据访问对象</param>
        bool SelectSysCollectByIp(string strHostIp, IDao dao);
    }
}
