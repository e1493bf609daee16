/*
 * Declares the persistence contract for HistoryDWMappingDefine records, with the same members as
 * IHistoryDWMappingController. Every write has a single form and an IList batch form. Deletion has
 * two batch overloads, one taking integer IDs and one taking whole definitions, so a caller
 * holding either kind of value can remove mappings.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions.HistoryFieldLink
{
    /// <summary>
    /// Only signatures are fixed here. Whether a batch call runs as one unit, and what happens with
    /// an empty or null list, is left to each implementation.
    /// </summary>
    public interface IHistoryDWMappingDAO
    {
        /// <summary>
        /// 保存一个新的字段映射到数据库
        /// </summary>
        void InsertDWMapping(HistoryDWMappingDefine dwMapping);
        /// <summary>
        /// 批量保存新的字段映射到数据库
        /// </summary>
        void InsertDWMappings(System.Collections.Generic.IList<HistoryDWMappingDefine> dwMappings);

        /// <summary>
        /// 更新数据库中指定的字段映射
        /// </summary>
        void UpdateDWMapping(HistoryDWMappingDefine dwMapping);
        /// <summary>
        /// 批量更新数据库中指定的字段映射
        /// </summary>
        void UpdateDWMappings(System.Collections.Generic.IList<HistoryDWMappingDefine> dwMappings);

        /// <summary>
        /// 删除指定的字段映射
        /// </summary>
        void DeleteDWMapping(int dwMappingID);
        /// <summary>
        /// 批量删除指定的字段映射
        /// </summary>
        void DeleteDWMappings(System.Collections.Generic.IList<int> dwMappingIDs);
        /// <summary>
        /// 批量删除指定的字段映射
        /// </summary>
        void DeleteDWMappings(System.Collections.Generic.IList<HistoryDWMappingDefine> dwMappings);

        /// <summary>
        /// 根据数据流转类型，查找出关联的字段映射
        /// </summary>
        System.Collections.Generic.IList<HistoryDWMappingDefine> GetDWMappingsByTask(string curTskCode, string tarTskCode);
    }
}
