using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;

namespace CaltaFen.ROL.MultiStageDeploy.SynExtensions
{
    /// <summary>
    /// 同步插件接口
    /// </summary>
    public interface ISynExtensionsManager
    {
        /// <summary>
        /// 获取DWML 和 JIO带上级编码的 数据同步过滤表和 上级丹位选择开关语句
        /// </summary>
        Dictionary<string, string> GetErrorCheckTablesSubWhere(SynchManualPara manualPara, ServerCode highServer, string dwSubWhere);


        /// <summary>
        /// 获取带全部上级服务器编码的创建指定语句  不带where
        /// </summary>
        Dictionary<string, string> GetTaltalixTablesSubWhere(List<Server> servers);
    }
}
