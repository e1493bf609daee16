using System.Collections.Generic;
using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
using CaltaFen.ROL.DataTransfer.Impl;

namespace CaltaFen.ROL.DataTransfer.Interface
{
    /// <summary>
    /// 解析客户端xml文件的
    /// </summary>
    public interface IClientParseXml
    {
        /// <summary>
        /// 加载客户端XML
        /// </summary>
        string LoadXml { get; }
        /// <summary>
        /// 获取客户端XMLTables节点下的table集合
        /// </summary>
        /// <returns>返回客户端XMLTables节点下的table集合</returns>
        List<ClientFormInfo> GetAllTables();

        /// <summary>
        /// 得到表下的所有字段
        /// </summary>
        /// <param name="formCode">表格代码</param>
        /// <param name="fieldMap">字段映射</param>
        /// <returns></returns>
        List<ClientFieldInfoImpl> GetAllFieldsInTable(string formCode,
                                                      INbToRoFieldMapping fieldMap);

        /// <summary>
        /// 得到表下的所有字段
        /// </summary>
        /// <param name="formCode">表格代码</param>
        /// <param name="isRelation">是否加载父表</param>
        /// <returns></returns>
        List<ClientFieldInfoImpl> GetAllFieldsInTable(string formCode,
                                                      bool isRelation,
                                                      INbToRoFieldMapping fieldMap);

        /// <summary>
        /// 获取指定的table节点信息
        /// </summary>
        /// <param name="order">待获取table节点的索引值</param>
        /// <returns>返回客户端XML指定的tabel节点对象</returns>
        ClientFormInfo GetTableInfo(int order);

        /// <summary>
        /// 获取指定table节点下的field信息
        /// </summary>
        /// <param name="order">指定的table节点下的待获取的field节点的索引值</param>
        /// <param name="tableCode">table_code</param>
        /// <returns>返回客户端xml指定的field节点对象</returns>
        ClientFieldInfoImpl GetFieldInfo(int order, string tableCode);

        /// <summary>
        /// 获取客户端xml中指定behivor节点中的entity信息
        /// </summary>
        /// <param name="order">指定的behitvor节点下待获取的entity节点的索引值</param>
        /// <returns>返回客户端xml中指定背景节点下指定的entity节点的对象</returns>
        ClientEntityInfo GetEntityInfo(int order);

        /// <summary>
        /// 是否存在behavor节点。
        /// </summary>
        /// <returns></returns>
        bool HasEntityInfo();

        /// <summary>
        /// 获取客户端XMLRoot节点下的id，desc，start，counter，misc数据
        /// </summary>
        /// <returns>返回客户端XMLRoot节点下的数据封装对象</returns>
        ClientRootInfo GetLoadRootInfo();

        /// <summary>
        /// 获取实体约束
        /// </summary>
        /// <returns></returns>
        ServerEntityConstraint GetEntityConstraint();

        /// <summary>
        /// 获取表格约束
        /// </summary>
        /// <returns></returns>
        ClientFormConstraintImpl GetTableConstraint();

        /// <summary>
        /// 得到全部实体信息
        /// </summary>
        /// <returns></returns>
        List<ClientEntityInfo> GetAllEntityInfos();
    }
}
