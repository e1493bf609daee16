using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;

namespace CaltaFen.ROL.DataTransfer.Interface
{
    using CaltaFen.ROL.DataTransfer.Impl;

    /// <summary>
    /// Contract for reading a service XML that describes tables, fields, entities and constraints.
    /// Implementations are disposable, so callers should dispose them once reading or saving is
    /// finished.
    /// </summary>
    public interface IServerParseXml : IDisposable
    {
        /// <summary>
        /// 获取所载入的xml
        /// </summary>
        string LoadXml { get; }
        /// <summary>
        /// 获取表信息
        /// </summary>
        /// <param name="order">表所在的相对地址序号</param>
        /// <param name="isGetField">是否获取表字段信息</param>
        /// <returns>表信息</returns>
        ServerTableInfo GetTableInfo(Int32 order, Boolean isGetField);
        /// <summary>
        /// 获取表信息
        /// </summary>
        /// <param name="tableCode">表CODE</param>
        /// <param name="isGetField">是否获取表字段信息</param>
        /// <returns>表信息</returns>
        ServerTableInfo GetTableInfo(String tableCode, Boolean isGetField);
        /// <summary>
        /// 获取表的数量
        /// </summary>
        Int32 TableCount { get; }
        /// <summary>
        /// 获取表约束关系
        /// </summary>
        ServerTableConstraintImpl GetTableConstraint();

        /// <summary>
        /// 获取根节点信息
        /// </summary>
        ServerRootInfo GetRootInfo();
        /// <summary>
        /// 获取字段详细信息
        /// </summary>
        /// <param name="order">字段所在的相对地址序号</param>
        /// <param name="tableCode">字段所在表的CODE</param>
        ServerFieldInfo GetFieldInfo(Int32 order, String tableCode);
        /// <summary>
        /// 获得实体描述信息
        /// </summary>
        /// <param name="order">实体描述所在的相对地址序号</param>
        /// <returns>实体描述</returns>
        ServerEntityInfo GetEntityInfo(Int32 order);

        /// <summary>
        /// Returns every entity description in the loaded XML, the list counterpart of
        /// GetEntityInfo by order.
        /// </summary>
        List<ServerEntityInfo> GetAllEntityInfo();

        /// <summary>
        /// 获取所有表的信息
        /// </summary>
        /// <param name="isGetFieldInfo">是否处理表内字段信息</param>
        List<ServerTableInfo> GetAllTableInfo(Boolean isGetFieldInfo);
        /// <summary>
        /// 获取表的所有字段
        /// </summary>
        /// <param name="tableCode">表CODE</param>
        /// <returns>属于该表的所有字段</returns>
        List<ServerFieldInfo> GetAllFieldsInfo(string tableCode);

        /// <summary>
        /// 更改实体信息
        /// </summary>
        void ChangeEntityInfo(Dictionary<string, string> entityKeys);
        /// <summary>
        /// 更改EntityMap
        /// </summary>
        void ChangeEntityInfoByMap(EntityMappingData mapEntity);
        /// <summary>
        /// Overload of the entity map change that takes plain key and value pairs instead of an
        /// EntityMappingData object.
        /// </summary>
        void ChangeEntityInfoByMap(Dictionary<string, string> mapEntity);

        /// <summary>
        /// 保存Xml文件
        /// </summary>
        void SaveXmlIntoFile(String xmlFilePath);

        /// <summary>
        /// 搜索目标字段
        /// </summary>
        List<ServerFieldInfo> GetTheFieldInfo(string searchPattern);
    }
}
