/*
 * Holds a flattened entity tree as parallel lists: index i across IdValues, TitleValues,
 * PIdValues, LevelValues, IsMinus and MIdValues describes one entity. Count reads only IdValues,
 * so every list must be appended in step. The generator fills it row by row before bulk inserting,
 * and IsMinus holds 1 or -1 there.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Gather
{
    [Serializable]
    public class EntityValue
    {
        /// <summary>
        /// 最大层级
        /// </summary>
        public int MaxLevel { get; set; }

        /// <summary>
        /// 实体PK存储
        /// </summary>
        public readonly List<string> IdValues = new List<string>();

        /// <summary>
        /// 实体名称存储
        /// </summary>
        public readonly List<string> TitleValues = new List<string>();

        /// <summary>
        /// 实体父ID存储
        /// </summary>
        public readonly List<string> PIdValues = new List<string>();

        public int Count
        {
            get { return IdValues.Count; }
        }

        /// <summary>
        /// 级次（在第几级）
        /// </summary>
        public readonly List<int> LevelValues = new List<int>();

        //是否为负的单位
        public readonly List<int> IsMinus = new List<int>();

        public readonly List<string> MIdValues = new List<string>();
    }
}
