using CaltaFen.ROL.UI.EntityTree.New;

namespace CaltaFen.ROL.CS.Cache.EntityCache
{
    /// <summary>
    /// 实体缓存的更新接口
    /// </summary>
    public interface IEntityCacheUpdate:IEntityCache
    {
        /// <summary>
        /// 插入子实体
        /// </summary>
        /// <param name="parentEntityKey"></param>
        /// <param name="caption"></param>
        /// <param name="entityKey"></param>
        /// <param name="bblx"></param>
        /// <returns></returns>
        TreeNodeDataItem InserChildItem(string parentEntityKey, string caption, string entityKey, string bblx);
        /// <summary>
        /// 更新子实体
        /// </summary>
        /// <param name="oldEntityKey"></param>
        /// <param name="newParentEntityKey"></param>
        /// <param name="newCaption"></param>
        /// <param name="newEntityKey"></param>
        /// <param name="newBblx"></param>
        /// <returns></returns>
        TreeNodeDataItem UpdateChildItem(string oldEntityKey, string newParentEntityKey, string newCaption, string newEntityKey, string newBblx);
        /// <summary>
        /// 删除子实体
        /// </summary>
        /// <param name="entityKey"></param>
        /// <param name="delType"></param>
        void DeleteChildItem(string entityKey, EntityDeleteType delType);
        /// <summary>
        /// 检查新的父实体的正确性，返回是否合法
        /// </summary>
        /// <param name="entityKey"></param>
        /// <param name="newParentKey"></param>
        /// <returns></returns>
        string CheckNewParentValid(string entityKey, string newParentKey);
    }
}
