/*
 * Holds the data behind one entity-tree node (its key, ancestor key path, caption, child count,
 * level and state), with an optional tag whose row key is copied in when the tag is an EntityData.
 */
using System;

namespace CaltaFen.ROL.UI.EntityTree.New
{
    [Serializable]
    public class TreeNodeDataItem
    {
        public string EntityCss { get; set; }

        public string EntityKeyData { get; set; }

        public string RowKeyData { get; set; }

        /// <summary>
        /// The five-argument constructor derives Level as this array's length plus one, so a path
        /// of two keys gives level 3; there the array must not be null.
        /// </summary>
        public string[] ParentsEntityKeyDataPath { get; set; }

        public string RowCaption { get; set; }

        public int NodesCount { get; set; }

        public int Level { get; set; }

        public int State { get; set; }

        public bool IsMsdSever { get; set; }

        public string LastMsdTime { get; set; }

        public object Tag { get; set; }

        public object ParentKey { get; set; }

        public DateTime VersionBeginDate { get; set; }

        public DateTime VersionEndDate { get; set; }

        /// <summary>
        /// IsMsdSever is fixed to false and LastMsdTime to an empty string here; the ten-argument
        /// constructor takes both from the caller instead.
        /// </summary>
        public TreeNodeDataItem(string entityCss, string entityKeyData, string[] parentsEntityKeyDataPath, string rowCaption, int nodesCount, int level, int state, object tag)
        {
            this.EntityCss = entityCss;
            this.EntityKeyData = entityKeyData;
            this.ParentsEntityKeyDataPath = parentsEntityKeyDataPath;
            this.RowCaption = rowCaption;
            this.NodesCount = nodesCount;
            this.Level = level;
            this.State = state;
            this.IsMsdSever = false;
            this.LastMsdTime = string.Empty;
            this.Tag = tag;
            // RowKeyData is filled only for an EntityData tag; a null or other tag leaves it null.
            if (tag is EntityData)
            {
                this.RowKeyData = (tag as EntityData).RowKeyData;
            }
        }

        /// <summary>
        /// A node one level below the last key of its path, in state 0 and with no tag.
        /// </summary>
        public TreeNodeDataItem(string entityCss, string entityKeyData, string[] parentsEntityKeyDataPath, string rowCaption, int nodesCount)
            : this(entityCss, entityKeyData, parentsEntityKeyDataPath, rowCaption, nodesCount, parentsEntityKeyDataPath.Length + 1, 0, null)
        {
        }

        public TreeNodeDataItem(string entityCss, string entityKeyData, string[] parentsEntityKeyDataPath, string rowCaption, int nodesCount, int level, int state, bool isMsdServer, string lastMsdTime, object tag)
        {
            this.EntityCss = entityCss;
            this.EntityKeyData = entityKeyData;
            this.ParentsEntityKeyDataPath = parentsEntityKeyDataPath;
            this.RowCaption = rowCaption;
            this.NodesCount = nodesCount;
            this.Level = level;
            this.State = state;
            this.IsMsdSever = isMsdServer;
            this.LastMsdTime = lastMsdTime;
            this.Tag = tag;
            if (tag is EntityData)
            {
                this.RowKeyData = (tag as EntityData).RowKeyData;
            }
        }

        /// <summary>
        /// Leaves every property at its default: strings and arrays null, numbers zero, dates
        /// DateTime.MinValue.
        /// </summary>
        public TreeNodeDataItem(){}

        public override string ToString()
        {
            // A node with no caption set yields null here.
            return this.RowCaption;
        }
    }
}
