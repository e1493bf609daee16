/*
 * Holds one group marker: the number of entities saved under it and its title.
 */
using System;

namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// 分组标记
    /// </summary>
    [Serializable]
    public class EntityFlag
    {
        public EntityFlag() { }
        /// <summary>
        /// QueryFlagList uses (0, "") for every unused slot.
        /// </summary>
        public EntityFlag(int entityCount, string title)
        {
            this.EntityCount = entityCount;
            this.Title = title;
        }

        /// <summary>
        /// 单位数
        /// </summary>
        public int EntityCount
        {
            get;
            set;
        }

        /// <summary>
        /// 分组标记名称
        /// </summary>
        public string Title
        {
            get;
            set;
        }
    }
}
