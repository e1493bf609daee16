/*
 * Serializable carrier for EntityDisplayProfileDefine's state, filled by ToSaveObject and stored
 * as serialized profile contents; it enforces no rules itself, so the flag and the two IDs are
 * only checked for consistency when CreateInstance rebuilds the profile.
 */
using System;

namespace CaltaFen.ROL.BLL.EntityViewUtil
{
    /// <summary>
    /// 实体显示所用的实体视图ID，仅用于保存
    /// </summary>
    [Serializable]
    public class EntityDisplayProfileDefineForSave
    {
        /// <summary>
        /// 实体视图标记
        /// </summary>
        public bool IsForEntityView
        {
            get;
            set;
        }

        /// <summary>
        /// 默认展示的实体视图ID
        /// </summary>
        public int DefaultDisplayEntityViewID
        {
            get;
            set;
        }

        /// <summary>
        /// 默认展示的实体分组ID
        /// </summary>
        public int DefaultDisplayEntityGroupID
        {
            get;
            set;
        }
    }
}
