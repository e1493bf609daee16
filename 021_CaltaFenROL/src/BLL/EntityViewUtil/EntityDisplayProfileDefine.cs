/*
 * Holds a user's default entity-tree target for one task as either an entity view or an entity
 * group, never both. The two factory methods and CreateInstance all go through a private
 * constructor that enforces this. ToSaveObject and CreateInstance convert to and from the
 * serializable EntityDisplayProfileDefineForSave that EntityDisplayProfileManager stores.
 */
using System;

namespace CaltaFen.ROL.BLL.EntityViewUtil
{
    /// <summary>
    /// 实体显示配置
    /// </summary>
    public class EntityDisplayProfileDefine
    {
        /// <summary>
        /// 实体显示配置用于保存实体视图ID
        /// </summary>
        private readonly int _entityViewID;
        /// <summary>
        /// 实体显示配置用于保存实体分组ID
        /// </summary>
        private readonly int _entityGroupID;
        /// <summary>
        /// 是否属性视图标记
        /// </summary>
        private readonly bool _isForEntityView;

        /// <summary>
        /// 创建一个用于展示视图的实体显示配置对象
        /// </summary>
        /// <param name="entityViewID">实体视图ID</param>
        /// <returns>实体显示配置对象</returns>
        public static EntityDisplayProfileDefine CreateInstanceForEntityView(int entityViewID)
        {
            // Passing 0 here makes both IDs zero, so the constructor throws ArgumentException; any
            // nonzero ID, including a negative one, is accepted.
            return new EntityDisplayProfileDefine(entityViewID, 0);
        }

        /// <summary>
        /// 创建一个用于展示分组的实体显示配置对象
        /// </summary>
        /// <param name="entityGroupID">实体分组ID</param>
        /// <returns>实体显示配置对象</returns>
        public static EntityDisplayProfileDefine CreateInstanceForEntityGroup(int entityGroupID)
        {
            // The view ID is fixed at 0, so _isForEntityView becomes false and
            // DefaultDisplayEntityViewID reads 0 for group profiles.
            return new EntityDisplayProfileDefine(0, entityGroupID);
        }

        /// <summary>
        /// 初始化实体显示配置对象
        /// </summary>
        /// <param name="entityViewID">实体视图ID</param>
        /// <param name="entityGroupID">实体分组ID</param>
        private EntityDisplayProfileDefine(int entityViewID, int entityGroupID)
        {
            // Exactly one of the two IDs must be nonzero: (5, 0) and (0, 7) pass, while (0, 0) and
            // (5, 7) throw.
            if ((entityViewID == 0 && entityGroupID == 0) || (entityViewID != 0 && entityGroupID != 0))
            {
                throw new ArgumentException();
            }
            this._entityGroupID = entityGroupID;
            this._entityViewID = entityViewID;
            // The check above guarantees one ID is zero, so a zero group ID means the view ID is
            // the meaningful one.
            this._isForEntityView = this._entityGroupID == 0;
        }

        /// <summary>
        /// 是否是用于视图模式的
        /// </summary>
        public bool IsForEntityView
        {
            get { return this._isForEntityView; }
        }

        /// <summary>
        /// 默认展示的实体视图ID
        /// </summary>
        public int DefaultDisplayEntityViewID
        {
            get { return this._entityViewID; }
        }

        /// <summary>
        /// 默认展示的实体分组ID
        /// </summary>
        public int DefaultDisplayEntityGroupID
        {
            get { return this._entityGroupID; }
        }

        /// <summary>
        /// 将实体显示配置的数据封装成对象，方便存储传递
        /// </summary>
        /// <returns>用于保存的实体显示配置对象</returns>
        public EntityDisplayProfileDefineForSave ToSaveObject()
        {
            // All three values are copied so that CreateInstance can rebuild an equivalent object
            // from the flag and the matching ID.
            return new EntityDisplayProfileDefineForSave()
            {
                IsForEntityView = this.IsForEntityView,
                DefaultDisplayEntityViewID = this.DefaultDisplayEntityViewID,
                DefaultDisplayEntityGroupID = this.DefaultDisplayEntityGroupID
            };
        }

        /// <summary>
        /// 根据实体显示配置的数据对象构建实体显示配置
        /// </summary>
        /// <param name="saveObject">实体显示配置对象</param>
        /// <returns>实体显示配置</returns>
        public static EntityDisplayProfileDefine CreateInstance(EntityDisplayProfileDefineForSave saveObject)
        {
            if (saveObject == null)
            {
                throw new ArgumentNullException("saveObject");
            }
            // Only the ID matching the flag is used and the other stored ID is ignored; a saved
            // object whose flag points to a zero ID makes the factory throw ArgumentException.
            if (!saveObject.IsForEntityView)
            {
                return CreateInstanceForEntityGroup(saveObject.DefaultDisplayEntityGroupID);
            }
            return CreateInstanceForEntityView(saveObject.DefaultDisplayEntityViewID);
        }
    }
}
