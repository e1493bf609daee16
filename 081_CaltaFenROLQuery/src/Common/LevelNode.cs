/*
 * Represents one node of a header tree: each LevelNode keeps an ordered child list and a name
 * index over it, plus layout and field attributes used when building query output. InsertChild and
 * AddChild place a child, derive its ChildIndex and NodeIndex from its siblings and widen
 * MergWidth up the parent chain, while DeleteChild reverses this and prunes parents left empty.
 * Clone copies attributes and deep-copies the subtree, which DummyLevel uses to stamp one template
 * under many parents. GetRelativeChildIndex counts a node's position at its own depth across an
 * ancestor's subtree.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Query.Common
{
    /// <summary>
    /// 缩略节点对象
    /// </summary>
    public class LevelNode
    {
        /// <summary> 
        /// 子节点集 
        /// </summary> 
        private List<LevelNode> m_Childs = new List<LevelNode>();

        /// <summary>
        /// 子节点查询缓冲
        /// </summary>
        private Dictionary<string, LevelNode> m_FindChilds = new Dictionary<string, LevelNode>();

        /// <summary>
        /// IgnoreDataMember and XmlIgnore keep it out of data-contract and XmlSerializer output;
        /// the same pair marks most properties below.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public string Title { get; set; }

        /// <summary>
        /// Full ';'-separated path when the node sits under a real parent; it is also the key in
        /// the parent's child index, so renaming goes through ReName.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public string Name { get; set; }

        /// <summary>
        /// The node's own name without the path prefix, filled by DummyLevel when nodes are added.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public string SimpleName { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public bool isSamePeriodInc { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public bool isPrevPeriodInc { get; set; }

        /// <summary>
        /// DummyLevel.GetSelects and GetSumNodes key on this, and it defaults to Name when empty on
        /// insertion.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public string FieldName { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public FieldDefine FieldDefine { get; set; }

        /// <summary>
        /// 关联指标计算精度
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public FieldDefine RefField { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public bool isGroup { get; set; }

        /// <summary>
        /// Depth of the owning DummyLevel; GetRelativeChildIndex and DummyLevel.GetNode climb
        /// ParentNode comparing it.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public int Level { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public bool isSum { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public double JECS { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public bool isEntity { get; set; }    //是否是实体字段

        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public int ZBFieldIndex { get; set; }   //实体字段FULL节点指标位置(一般指保存值位置)

        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public FieldGatherType GatherType { get; set; }   //汇总类型

        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public bool isExp { get; set; }    //能否编写公式

        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public bool isSql { get; set; }    //是否sql字段

        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public HashSet<int> globalFieldSet { get; set; }   

        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public int DotNum { get; set; }    //精度

        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public bool CanWrite { get; set; }

        /// <summary>
        /// Set by InsertChild, AddChild and Clone's child copying; null at a tree top, which ends
        /// every upward walk.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public LevelNode ParentNode { get; set; }

        /// <summary>
        /// 横向合并(内部节点)
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public int MergWidth { get; set; }

        /// <summary>
        /// 合并索引
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public int MergIndex { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public FieldType DataType { get; set; }

        /// <summary>
        /// 当前分组中的索引
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public int ChildIndex { get; set; }

        /// <summary>
        /// Decides whether the node may hold more than one child and whether adding children widens
        /// MergWidth.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public NodeType NodeType { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public bool Desc { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public QuerySortNoType series { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public string Dimension { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public string DimensionValue { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public bool isDataLink { get; set; }

        /// <summary>
        /// 预警信息
        /// 格式:数字类型  预警比较类型（大于(>);大于等于(>=);等于(=);小于等于(<=);小于(<)）
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public QueryPreWarn QueryPerWarn { get; set; }

        /// <summary>
        /// 节点关联维度表联动数据(逗号分隔)
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public DummyLevels RelatedLevels { get; set; }

        /// <summary>
        /// 实体字段口径运算指标索引
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public int CaliberZBIndex { get; set; }

        /// <summary>
        /// 实体字段关联指标索引
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public int RefZbIndex { get; set; }

        /// <summary>
        /// 实际字段索引
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public int StaticFieldIndex { get; set; }

        /// <summary>
        /// DummyLevel.InsertSingleNode with parentTitle set does not insert children under a node
        /// with this flag.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public bool Hide { get; set; }

        /// <summary>
        /// 是否是连接
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public bool IsLink { get; set; }

        /// <summary>
        /// 热点钻取：关联底表
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public string HotRelatedBlock { get; set; }

        /// <summary>
        /// 数据连接值类型
        /// </summary>
        private DataLinkEnumStyle _enumStyle;
        /// <summary>
        /// EnumStyle and HasNoDimension carry no ignore attributes, unlike the members around them.
        /// </summary>
        public DataLinkEnumStyle EnumStyle
        {
            get { return _enumStyle; }
            set { _enumStyle = value; }
        }

        /// <summary>
        /// 无将维分组
        /// </summary>
        public bool HasNoDimension { get; set; }

        /// <summary>
        /// 是否是维关键字段
        /// </summary>
        [XmlIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public bool IsKeyField { get; set; }

        /// <summary>
        /// 获取子节点数量 
        /// </summary> 
        public int ChildCount
        {
            get { return m_Childs.Count; }
        }

        /// <summary> 插入子节点 </summary>
        /// <param name="node">被插入的子节点</param>
        /// <param name="index">插入的位置</param>
        public void InsertChild(LevelNode node, int index)
        {
            // Only field and group nodes may hold several children; any other node accepts a child
            // only while it has none, and otherwise the call returns without change.
            if (this.NodeType != NodeType.isField && this.NodeType != NodeType.isGroup &&
                m_Childs.Count != 0)
            {
                //如果节点已经有子节点，并且不是分组情况下不能插入
                return;
            }

            // A node inserted inside the list takes the NodeIndex of the sibling it displaces; one
            // appended after a sibling takes the last sibling's NodeIndex plus one, and a first
            // child keeps the NodeIndex it already had.
            if (index < m_Childs.Count)
            {
                node.NodeIndex = m_Childs[index].NodeIndex;
                m_Childs.Insert(index, node);
            }
            else
            {
                m_Childs.Add(node);

                if (m_Childs.Count >= 2)
                {
                    node.NodeIndex = m_Childs[m_Childs.Count - 2].NodeIndex + 1;
                }
            }

            node.ChildIndex = index; //复合节点类型,子索引从0开始,叶子节点子索引也从0开始

            node.ParentNode = this;

            // Dictionary.Add throws ArgumentException when a child of the same Name exists.
            m_FindChilds.Add(node.Name, node);

            //重置子节点索引（主要用于插入模式）
            for (int i = index + 1; i <= m_Childs.Count - 1; i++)
            {
                // Siblings after the insert point are renumbered and pushed down one, e.g.
                // NodeIndex 5, 6, 7 with an insert at 1 gives 5, 6 (new), 7, 8.
                m_Childs[i].ChildIndex = i;
                m_Childs[i].NodeIndex = m_Childs[i].NodeIndex + 1;
            }

            if (this.NodeType != NodeType.isField && this.NodeType != NodeType.isGroup)
            {
                return;
            }

            // A field or group parent grows by one column, and so does every ancestor up the
            // chain, e.g. inserting under B whose parent is A raises both widths by 1.
            MergWidth += 1;
            for (LevelNode range = ParentNode; range != null; range = range.ParentNode)
            {
                range.MergWidth += 1;
            }
        }

        /// <summary>
        ///  增加子节点
        /// </summary>
        /// <param name="node">增加的子节点</param>
        public void AddChild(LevelNode node)
        {
            // Same capacity rule as InsertChild, except that head nodes may also take several
            // children.
            if (this.NodeType != NodeType.isField && this.NodeType != NodeType.isGroup &&
                this.NodeType != NodeType.isHead && m_Childs.Count != 0)
            {
                //如果节点已经有子节点，并且不是分组情况下不能插入
                return;
            }

            // Under a sort-number parent, or when a head node is added, the incoming node is
            // overwritten with this node's attributes through Clone, which also appends copies of
            // this node's children to it, keeping only its Level, NodeType and Name; a head node's
            // Title is then cleared.
            if (this.NodeType == NodeType.isSortNo || node.NodeType == NodeType.isHead)
            {
                //交换类型(排序字段无子分组)
                NodeType NodeType = node.NodeType;
                int level = node.Level;
                string name = node.Name;
                Clone(node);
                node.Level = level;
                node.NodeType = NodeType;
                node.Name = name;
                if (NodeType == NodeType.isHead)
                {
                    node.Title = "";
                }
            }

            // ChildIndex is the list position; NodeIndex follows the last sibling's plus one, or
            // is 0 for a first child.
            node.ChildIndex = m_Childs.Count;
            if (m_Childs.Count > 0)
            {
                node.NodeIndex = m_Childs[m_Childs.Count - 1].NodeIndex + 1;
            }
            else
            {
                node.NodeIndex = node.ChildIndex;
            }

            node.ParentNode = this;

            m_Childs.Add(node);

            m_FindChilds.Add(node.Name, node);

            // Only field and group parents widen; a head child widens the parent itself but not
            // its ancestors.
            if (this.NodeType != NodeType.isField && this.NodeType != NodeType.isGroup)
            {
                return;
            }

            MergWidth += 1;

            if (node.NodeType == NodeType.isHead)
            {
                return;
            }

            for (LevelNode range = ParentNode; range != null; range = range.ParentNode)
            {
                range.MergWidth += 1;
            }
        }

        /// <summary>
        /// 获取所有子节点
        /// </summary>
        /// <param name="l"></param>
        private void getChildNode(List<LevelNode> l)
        {
            // Depth-first collection of leaves in child order; a node with no children adds
            // itself.
            if (this.m_Childs.Count == 0)
            {
                l.Add(this);
                return;
            }

            foreach (LevelNode node in this.m_Childs)
            {
                node.getChildNode(l);
            }
        }

        public List<LevelNode> getLeafNode()
        {
            // Starts at the children, so a node without children returns an empty list rather than
            // itself.
            List<LevelNode> list = new List<LevelNode>();

            foreach (LevelNode node in this.m_Childs)
            {
                node.getChildNode(list);
            }

            return list;
        }

        /// <summary>
        /// 获取叶子节点数
        /// 增加判别类型取得分组字段
        /// </summary>
        /// <returns></returns>
        public int GetLeafNodeEx()
        {
            // Counts only leaves of field or group type, e.g. leaves field, sum, group give 2.
            int i = 0;
            List<LevelNode> temp = getLeafNode();
            foreach (LevelNode node in temp)
            {
                if (node.NodeType == NodeType.isField || node.NodeType == NodeType.isGroup)
                {
                    i++;
                }
            }

            return i;
        }

        /// <summary>
        /// 纵向序号 
        /// </summary> 
        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public int NodeIndex { get; set; }

        /// <summary>
        /// 首字段序号
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public int NodeNo { get; set; }

        /// <summary>
        /// 末字段序号
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public int NodeNoEx { get; set; }

        /// <summary>
        ///  取得页面关联父节点的相对索引
        /// </summary>
        public int GetRelativeChildIndex(int pLevel)
        {
            // Climbs from this node, itself included, to the nearest ancestor at pLevel; if there
            // is none the result stays 0.
            LevelNode parentNode = this;

            while (parentNode != null && parentNode.Level != pLevel)
            {
                parentNode = parentNode.ParentNode;
            }

            int index = 0;

            // The recursive count yields this node's position among all nodes of its depth under
            // that ancestor; when the node is not found there, the ancestor's MergIndex is used
            // instead.
            if (parentNode != null && !parentNode.getRelativeChildIndex_00(this, ref index))
            {
                index = parentNode.MergIndex;
            }

            return index;
        }

        private bool getRelativeChildIndex_00(LevelNode childNode, ref int index)
        {
            // At the level just above the target, the target's own parent adds its ChildIndex and
            // stops; any other node at that level adds its whole ChildCount, e.g. X1 with 3
            // children then X2 holding the target at ChildIndex 1 give 3 + 1 = 4.
            if (childNode.Level == (Level + 1))
            {
                if (childNode.ParentNode == this)
                {
                    index = index + childNode.ChildIndex;

                    return true;
                }
                else
                {
                    index = index + ChildCount;

                    return false;
                }
            }

            // Higher nodes recurse into children in order, so counts accumulate from left to
            // right.
            for (int i = 0; i < ChildCount; i++)
            {
                LevelNode node = GetChild(i);
                if (node.getRelativeChildIndex_00(childNode, ref index))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 克隆当前节点
        /// </summary>
        /// <returns></returns>
        public LevelNode clone()
        {
            // Filled by Clone, so the copy has no ParentNode and ChildIndex 0 until a parent
            // places it.
            LevelNode node = new LevelNode();
            this.Clone(node);
            return node;
        }

        /// <summary>
        /// 克隆当前节点
        /// </summary>
        /// <returns></returns>
        public void Clone(LevelNode node)
        {
            // Value properties are copied and reference ones such as FieldDefine, QueryPerWarn,
            // globalFieldSet and RelatedLevels are shared; ParentNode and ChildIndex are not set
            // on the target.
            LevelNode currentNode = node;
            currentNode.Title = this.Title;
            currentNode.Name = this.Name;
            currentNode.FieldName = this.FieldName;
            currentNode.FieldDefine = this.FieldDefine;
            currentNode.RefField = this.RefField;
            currentNode.Level = this.Level;
            currentNode.NodeIndex = this.NodeIndex;
            currentNode.isGroup = this.isGroup;
            currentNode.isSum = this.isSum;
            currentNode.isEntity = this.isEntity;
            currentNode.ZBFieldIndex = this.ZBFieldIndex;
            currentNode.GatherType = this.GatherType;
            currentNode.isExp = this.isExp;
            currentNode.JECS = this.JECS;
            currentNode.DataType = this.DataType;
            currentNode.DotNum = this.DotNum;
            currentNode.CanWrite = this.CanWrite;
            currentNode.NodeType = this.NodeType;
            currentNode.NodeNo = this.NodeNo;
            currentNode.NodeNoEx = this.NodeNoEx;
            currentNode.Desc = this.Desc;
            currentNode.series = this.series;
            currentNode.Dimension = this.Dimension;
            currentNode.RefZbIndex = this.RefZbIndex;
            currentNode.StaticFieldIndex = this.StaticFieldIndex;
            currentNode.isDataLink = this.isDataLink;
            currentNode.QueryPerWarn = this.QueryPerWarn;
            currentNode.isSql = this.isSql;
            currentNode.isPrevPeriodInc = this.isPrevPeriodInc;
            currentNode.isSamePeriodInc = this.isSamePeriodInc;
            currentNode.globalFieldSet = this.globalFieldSet;
            currentNode.SimpleName = this.SimpleName;
            currentNode.Hide = this.Hide;
            currentNode.IsLink = this.IsLink;
            currentNode.HotRelatedBlock = HotRelatedBlock;
            currentNode.RelatedLevels = RelatedLevels;
            currentNode.MergWidth = MergWidth;
            currentNode.EnumStyle = EnumStyle;
            currentNode.HasNoDimension = HasNoDimension;
            currentNode.IsKeyField = IsKeyField;
            currentNode.DimensionValue = DimensionValue;
            currentNode.CaliberZBIndex = CaliberZBIndex;
            currentNode.MergIndex = MergIndex;
            // Children are deep-copied recursively and appended after any children the target
            // already has, each keeping its ChildIndex and MergWidth and pointing back to the
            // copy.
            foreach (LevelNode old in m_Childs)
            {
                LevelNode node2 = new LevelNode();
                old.Clone(node2);
                node2.ChildIndex = old.ChildIndex;
                node2.MergWidth = old.MergWidth;
                node2.ParentNode = currentNode;
                currentNode.m_Childs.Add(node2);
                currentNode.m_FindChilds.Add(node2.Name, node2);
            }
        }

        /// <summary>
        /// 排序
        /// </summary>
        /// <param name="Compare"></param>
        public void Sort(IComparer<LevelNode> Compare)
        {
            // A sum node's children are never reordered.
            if (this.NodeType == NodeType.isSum)
            {
                return;
            }
            int index = 0;
            // A leading run of sum and column-number children stays in place and only the rest is
            // sorted; if every child is of those types, nothing is sorted.
            foreach (LevelNode range in m_Childs)
            {
                if (range.NodeType == NodeType.isSum || range.NodeType == NodeType.isColNo)
                {
                    index++;
                }
                else
                {
                    m_Childs.Sort(index, m_Childs.Count - index, Compare);
                    break;
                }
            }

            // ChildIndex is renumbered after sorting, but NodeIndex is left for
            // DummyLevel.GetLevelNodes to rewrite after NodeChanged.
            for (int i = 0; i < m_Childs.Count; i++)
            {
                m_Childs[i].ChildIndex = i;
            }
        }

        /// <summary>
        /// 删除子节点
        /// </summary>
        /// <param name="nodeName"></param>
        public void DeleteChild(string nodeName)
        {
            // Looks the child up by full Name; an unknown name skips the removal but still runs
            // the lone-sum check at the end.
            LevelNode node = FindChild(nodeName);
            if (node != null)
            {
                int nodeChildIndex = node.ChildIndex;
                m_FindChilds.Remove(nodeName);
                m_Childs.RemoveAt(nodeChildIndex);
                for (int ii = nodeChildIndex; ii < m_Childs.Count; ii++)
                {
                    m_Childs[ii].ChildIndex = ii;
                }
                // Own width drops by one; a node left empty that has a parent removes itself from
                // that parent, which repeats these steps upward.
                MergWidth -= 1;
                if (m_Childs.Count == 0 && ParentNode != null)
                {
                    ParentNode.DeleteChild(Name);
                    return;
                }
                // Otherwise every ancestor loses one unit of width, and an ancestor found empty is
                // removed from its own parent.
                for (LevelNode parent = ParentNode; parent != null; parent = parent.ParentNode)
                {
                    parent.MergWidth -= 1;
                    if (parent.ChildCount == 0 && parent.ParentNode != null)
                    {
                        parent.ParentNode.DeleteChild(parent.Name);
                    }
                }
            }
            // A single remaining child that is a sum node is removed as well, so a total is not
            // left without the details it sums.
            if (m_Childs.Count == 1)
            {
                node = m_Childs[0];
                if (node.isSum)
                {
                    this.DeleteChild(node.Name);
                }
            }
        }

        public void Delete()
        {
            // Removes this node through its parent's DeleteChild, with the same width updates and
            // pruning.
            LevelNode parentNode = ParentNode;
            parentNode.DeleteChild(Name);
        }

        /// <summary>
        /// 重命名
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        public void ReName(String oldName,String newName)
        {
            LevelNode node;
            // An unknown oldName changes nothing; otherwise only this index entry and the node's
            // own Name change, and descendants keep names built on the old path.
            this.m_FindChilds.TryGetValue(oldName, out node);

            if (node != null) {
                node.Name = newName;
                this.m_FindChilds.Remove(oldName);
                this.m_FindChilds.Add(newName, node);
            }
        }

        /// <summary>
        /// 获取指定名称的子节点
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public LevelNode FindChild(string name)
        {
            LevelNode node;
            // Returns null when no child has that Name.
            this.m_FindChilds.TryGetValue(name, out node);

            return node;
        }

        /// <summary>
        /// 取得指定序号的子节点
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public LevelNode GetChild(int index)
        {
            // An out-of-range index throws ArgumentOutOfRangeException from the list indexer.
            return this.m_Childs[index];
        }
    }
}
