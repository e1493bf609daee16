using System;
using CaltaFen.ROL.Definitions;
using System.Runtime.Serialization.Formatters.Binary;

namespace CaltaFen.ROL.BM.BusinessInterface
{
    /// <summary>
    /// 获取定义类型
    /// </summary>
    /// <remarks>
    /// 对所有定义的存储类型进行统一，防止使用同步数据断开的情况发生
    /// </remarks>
    [Serializable]
    public enum DefinitionOpratorType
    {
        /// <summary>
        /// 查询
        /// </summary>
        OptQuery = 0,
        /// <summary>
        /// 查询结果集
        /// </summary>
        OptResult = 1,
        /// <summary>
        /// 插入
        /// </summary>
        OptInsert = 2,
        /// <summary>
        /// 更新
        /// </summary>
        OptUpdate = 3,
        /// <summary>
        /// 删除
        /// </summary>
        OptDelete = 4
    }
}
