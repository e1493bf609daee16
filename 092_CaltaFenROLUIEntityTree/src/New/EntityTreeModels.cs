/*
 * Holds serializable data objects for the entity tree UI. ListItems carries combo-box entries as
 * separate lists with a count, a selected index and a selected value. Nothing here keeps the list
 * lengths equal to Count. EntityData describes one tree entity: its id, selection info, row key,
 * child count, full tree path, position and server. Its constructors fill these in.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Profile;
using CaltaFen.ROL.UI.Core;

namespace CaltaFen.ROL.UI.EntityTree.New
{
    #region ComboBox 数据
    [Serializable]
    public class ListItems
    {
        public int Count { get; set; }
        public List<string> Items { get; set; }
        public List<int> Id { get; set; }
        public List<string> Code { get; set; }
        public List<string> KeyData { get; set; }

        public List<string> EntitySelectInfo { get; set; }
        /// <summary>
        /// 当前选中项
        /// </summary>
        public int SelectedIndex { get; set; }
        /// <summary>
        /// 当前选中值
        /// </summary>
        public string Value { get; set; }
    }
    #endregion

    #region 实体树使用数据对象
    /// <summary>
    /// A tree node's data, marked [Serializable] so instances can be serialized.
    /// </summary>
    [Serializable]
    public class EntityData
    {
        public string EntityId { get; set; }
        public string EntitySelectInfo { get; set; }
        public string RowKeyData { get; set; }
        /// <summary>
        /// No constructor sets Path; it stays null unless assigned directly.
        /// </summary>
        public string Path { get; set; }
        /// <summary>
        /// 子节点数量
        /// </summary>
        public int ChildrenCount { get; set; }
        /// <summary>
        /// 当前实体的完整路径
        /// </summary>
        public string[] TreePath { get; set; }

        public int Count { get; set; }
        public int Index { get; set; }
        public int Server { get; set; }
        public string RootEntity { get; set; }

        /// <summary>
        /// Leaves every property at its default: null strings and arrays, zero numbers.
        /// </summary>
        public EntityData()
        {

        }

        public EntityData(string entityId, string entitySelectInfo, string rowKeyData, int childrenCount, string[] treePath, int count, int index)
        {
            this.EntityId = entityId;
            this.EntitySelectInfo = entitySelectInfo;
            this.RowKeyData = rowKeyData;
            this.ChildrenCount = childrenCount;
            this.TreePath = treePath;
            this.Count = count;
            this.Index = index;
            // This overload fixes Server at 0 and leaves RootEntity null.
            this.Server = 0;
        }

        public EntityData(string entityId, string entitySelectInfo, string rowKeyData, int childrenCount, string[] treePath, int count, int index, int server)
        {
            this.EntityId = entityId;
            this.EntitySelectInfo = entitySelectInfo;
            this.RowKeyData = rowKeyData;
            this.ChildrenCount = childrenCount;
            this.TreePath = treePath;
            this.Count = count;
            this.Index = index;
            this.Server = server;
        }

        /// <summary>
        /// Chains to the eight-argument constructor, then adds the root entity.
        /// </summary>
        public EntityData(string entityId, string entitySelectInfo, string rowKeyData, int childrenCount, string[] treePath, int count, int index, int server, string rootEntity)
            : this(entityId, entitySelectInfo, rowKeyData, childrenCount, treePath, count, index, server)
        {
            this.RootEntity = rootEntity;
        }
    }

    #endregion
}
