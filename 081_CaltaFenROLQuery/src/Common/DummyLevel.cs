/*
 * Builds and maintains a chain of header levels, where each DummyLevel links to its Parent and
 * Child levels and the nodes of one level are the children of the LevelNode objects held by the
 * level above. The top level, having no Parent, owns a single placeholder node named "Root" that
 * its first nodes hang under. GetLevelNodes flattens a level's nodes into a cached list and name
 * dictionary and numbers them, and most lookups read that cache. The add, insert, delete and sort
 * methods change the node trees and then call NodeChanged so the next read rebuilds the cache,
 * while the NoChange variants splice a node into the loaded cache instead.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.common;
namespace CaltaFen.ROL.Query.Common
{
    /// <summary>
    /// 展开节点对象 
    /// </summary>
    public class DummyLevel
    {
        /// <summary>
        /// 当前维度所有节点,包括子节点
        /// </summary>
        private List<LevelNode> m_RootNodes = new List<LevelNode>();

        /// <summary>
        /// 表内所有叶子节点缓冲，便于查找
        /// </summary>
        private List<LevelNode> m_levelBuffer = new List<LevelNode>();

        /// <summary>
        /// 表内所有叶子节点加域名称类型缓冲
        /// </summary>
        private Dictionary<string, LevelNode> m_findbuffuer = new Dictionary<string, LevelNode>();

        /// <summary>
        /// 表内所有合计节点
        /// </summary>
        private Dictionary<string, LevelNode> m_SumLevelNode = new Dictionary<string, LevelNode>();

        /// <summary>
        /// 是否已经加载条件
        /// </summary>
        private bool m_loaded = false;

        /// <summary>
        /// Cache flag for m_levelParentBuffer; NodeChanged clears it together with the other two
        /// flags.
        /// </summary>
        private bool m_parentloaded = false;

        /// <summary>
        /// Holds a reference to the parent level's own node list, or to m_RootNodes on the top
        /// level, not a copy, so later refills of that list show through here.
        /// </summary>
        private List<LevelNode> m_levelParentBuffer;

        /// <summary>
        /// Marks m_SumLevelNode as built; GetSumNodes rebuilds the dictionary whenever this is
        /// false.
        /// </summary>
        private bool m_sumNodeLoad = false;

        /// <summary>
        /// Depth of this level; new nodes are stamped with it, and GetNode, FindNodeEX and
        /// setFullNodeQueryIndex compare against it or index path segments by it.
        /// </summary>
        public int Level { get; set; }

        public bool IsLeaf { get; set; }

        public bool IsEntity { get; set; }

        public string EnityName { get; set; }

        public int FieldIndex { get; set; }

        public bool IsSum { get; set; }

        public string Caption { get; set; }

        /// <summary>
        /// Clone compares this with the instance itself to tell whether it is working on the top
        /// level.
        /// </summary>
        public DummyLevel Root { get; set; }

        /// <summary>
        /// 最下级级次--当然包含本级次
        /// </summary>
        public DummyLevel LeafLevel { get; set; }

        /// <summary>
        /// When set, GetNode indexes this level's own nodes instead of the leaf level's and returns
        /// the entry without climbing.
        /// </summary>
        public bool IsHead { get; set; }

        /// <summary>
        /// 实体字段参照的指标(对应QueryField的RefField)
        /// </summary>
        public FieldDefine RefFieldDefine { get; set; }

        /// <summary>
        /// When present, sum nodes added through AddSingleNode or InsertSingleNode are named from
        /// its TableName and FieldName instead of their own Name.
        /// </summary>
        public FieldDefine FieldDefine { get; set; }

        public bool Hide { get; set; }

        /// <summary>
        /// 是否口径
        /// </summary>
        public bool isCaliber { get; set; }

        /// <summary>
        /// 是否是浮动明细
        /// </summary>
        public bool isFloatdetail { get; set; }

        public DimensionSet FloatDimensionSet { get; set; }

        public int FloatShowDetailId { get; set; }     

        public int FloatDimensionId { get; set; }

        /// <summary>
        /// 是否静态
        /// </summary>
        public bool isStatic { get; set; }

        public bool isDigLevel { get; set; }

        /// <summary>
        /// 是否拆分实体字段key
        /// </summary>
        public bool isSplit { get;set;}
        public  string TableName { get; set; }

        /// <summary>
        /// 拆分实体字段：推送单位代码
        /// </summary>
        public string SplitCode { get; set; }

        public bool ShowSum { get; set; }   //每个分组单独显示汇总

        public bool ForwardSum { get; set; }  //拆分实体字段，前汇总标志

        public int Dragid { get; set; }

        public FieldDefine SplitSourceFieldDefine { get; set; }   //拆分实体字段的原始字段定义

        public bool isCustom { get; set; }    //自定义维度

        public bool isPeriod { get; set; }    //是否年月日维度

        public int ViewId { get; set; }//视图ID

        /// <summary>
        /// 是否同比
        /// </summary>
        public bool isSamePeriodInc { get; set; }  

        /// <summary>
        /// 是否环比
        /// </summary>
        public bool isPrevPeriodInc { get; set; }  

        public bool EliminationDimension { get; set; }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <param name="l"></param>
        public  void Clone(DummyLevel l)
        {
            // Copies only these descriptive properties; Parent, Child, Root, LeafLevel and the
            // split, float and period settings are not carried over, so the caller has to link the
            // copy into a chain itself.
            l.Level = this.Level;
            l.IsLeaf = this.IsLeaf;
            l.IsEntity = this.IsEntity;
            l.EnityName = this.EnityName;
            l.FieldIndex = this.FieldIndex;
            l.IsSum = this.IsSum;
            l.Caption = this.Caption;
            l.IsHead = this.IsHead;
            l.RefFieldDefine = this.RefFieldDefine;
            l.FieldDefine = this.FieldDefine;

            // Only the top level owns node trees, so only it copies its first root node, together
            // with that node's whole subtree, into the target's m_RootNodes.
            if (this.Root == this)
            {
                LevelNode n1 = new LevelNode();
                LevelNode n2 = m_RootNodes[0];
                n2.Clone(n1);
                l.m_RootNodes.Add(n1);
            }
        }

        /// <summary>
        /// 清理上级次横向整并数
        /// </summary>
        public void ClearParentMergWidth()
        {
            // Walks every ancestor level and zeroes the merge width of each of its nodes;
            // GetMergWidth then reports 1 for them until the widths are raised again.
            DummyLevel l = this.Parent;
            
            while (l != null)
            {
                List<LevelNode> list = l.GetLevelNodes();
                foreach (LevelNode node in list)
                {
                    node.MergWidth = 0;
                }

                l = l.Parent;
            }
        }

        /// <summary>
        /// 取分组数量
        /// 
        /// 维度表中，因为取了维度表中全部列作为分组，里面包含一些编码等冗余字段，
        /// 所以维度表中用为时不做sum关联，所以就需要统计维度表实体编码类型的分组数量，便于澄清出一个正确的sql.
        /// </summary>
        /// <returns></returns>
        public int GetGroupCount()
        {
            // Counts only nodes of type isGroup in the flattened list; field, sum and numbering
            // nodes do not add to it.
            int count = 0;
            List<LevelNode> list = GetLevelNodes();
            foreach (LevelNode node in list)
            {
                if (node.NodeType == NodeType.isGroup)
                {
                    count++;
                }
            }

            return count;
        }

        public Dictionary<string, LevelNode> GetLevelFind()
        {
            // Called for its side effect: loading the level fills m_findbuffuer before it is
            // returned.
            this.GetLevelNodes();

            return this.m_findbuffuer;
        }

        public List<LevelNode> GetLevelNodes()
        {
            // Served from cache until NodeChanged clears m_loaded; the NoChange methods edit this
            // cached list directly.
            if (m_loaded)
            {
                return m_levelBuffer;
            }

            // The same list object is refilled rather than replaced, so references held by child
            // levels through GetParentLevelNodes keep pointing at current data.
            List<LevelNode> buffer = this.m_levelBuffer;
            buffer.Clear();
            m_findbuffuer.Clear();

            // This level's nodes are the children of every parent-level node, taken parent by
            // parent, so the result is the parent order expanded one layer down.
            List<LevelNode> list = GetParentLevelNodes();
            int start = 0;
            int groupno = -1;
            int fieldno = -1;
            foreach (LevelNode node in list)
            {
                for (int i = 0; i < node.ChildCount; i++)
                {
                    buffer.Add(node.GetChild(i));
                    // Names are full ';'-joined paths; Dictionary.Add throws ArgumentException if
                    // two nodes in the level share one.
                    m_findbuffuer.Add(node.GetChild(i).Name, node.GetChild(i));

                    // NodeIndex becomes the running position across the whole level and ChildIndex
                    // the position under its own parent, overwriting the sibling-based values set
                    // by AddChild and InsertChild.
                    node.GetChild(i).NodeIndex = start;
                    node.GetChild(i).ChildIndex = i;
                    if (node.GetChild(i).NodeType == NodeType.isField ||
                        node.GetChild(i).NodeType == NodeType.isGroup)
                    {
                        // NodeNo numbers field and group nodes from 1 across the level, e.g. types
                        // group, sum, field give 1, -1, 2; the -1 start only marks that no number
                        // has been handed out yet.
                        if (groupno == -1)
                        {
                            groupno = 0;
                        }
                        groupno++;

                        node.GetChild(i).NodeNo = groupno;
                    }
                    else
                    {
                        node.GetChild(i).NodeNo = -1;
                    }

                    // NodeNoEx uses a second counter from 1 that skips row, column and sort
                    // numbering nodes and every child of a head node; skipped nodes get -1.
                    if (node.GetChild(i).NodeType != NodeType.isRowNo &&
                        node.GetChild(i).NodeType != NodeType.isColNo &&
                        node.GetChild(i).NodeType != NodeType.isSortNo &&
                        node.NodeType != NodeType.isHead)
                    {
                        if (fieldno == -1)
                        {
                            fieldno = 0;
                        }
                        fieldno++;
                        node.GetChild(i).NodeNoEx = fieldno;
                    }
                    else
                    {
                        node.GetChild(i).NodeNoEx = -1;
                    }

                    start++;
                }
            }

            m_loaded = true;
            m_levelBuffer = buffer;

            return m_levelBuffer;
        }

        public List<LevelNode> GetParentLevelNodes()
        {
            if (m_parentloaded)
            {
                return m_levelParentBuffer;
            }

            List<LevelNode> list;
            if (this.Parent != null)
            {
                // A child level reads its parent's flattened list, which loads that level first
                // and so on recursively up to the top.
                list = this.Parent.GetLevelNodes();
            }
            else
            {
                list = m_RootNodes;
                // The top level creates its placeholder "Root" node on first use; the add and
                // insert methods test for that name so it is never used as a path or dimension
                // prefix.
                if (m_RootNodes.Count == 0)
                {
                    LevelNode node = new LevelNode();
                    node.Name = "Root";
                    m_RootNodes.Add(node);
                }
            }

            m_parentloaded = true;
            m_levelParentBuffer = list;

            return list;
        }

        public Dictionary<string, LevelNode> GetSumNodes()
        {
            if (!m_sumNodeLoad)
            {
                m_SumLevelNode.Clear();
                List<LevelNode> list = GetLevelNodes();
                foreach (LevelNode sum in list)
                {
                    if (sum.NodeType == NodeType.isGroup)
                    {
                        // Keyed by FieldName; when several group nodes share one FieldName, the
                        // first in level order is kept.
                        if (!m_SumLevelNode.ContainsKey(sum.FieldName))
                            m_SumLevelNode.Add(sum.FieldName, sum);
                    }
                }
                // Setting the flag last means a failure during the loop leaves the cache marked as
                // unloaded. The dictionary is cleared before each rebuild, so after NodeChanged it
                // holds only the current group nodes.
                m_sumNodeLoad = true; //放在后面可能影响并发，但是考虑到m_sumNodes的前后一致性，务必使其放在后面
            }

            return m_SumLevelNode;
        }

        public void NodeChanged()
        {
            // Clears only this level's three cache flags; other levels keep their caches unless
            // invalidated separately, as InsertSingleNode does for the parent.
            m_parentloaded = false;
            m_loaded = false;
            m_sumNodeLoad = false;
        }

        public void AddNode(LevelNode node)
        {
            // One clone of the template goes under every node of the parent level, so a level
            // under N parent nodes gains N nodes.
            List<LevelNode> prevNodes = GetParentLevelNodes();

            foreach (LevelNode prev in prevNodes)
            {
                LevelNode newnode = node.clone();
                newnode.SimpleName = node.Name;
                // Under a real parent the clone's Name becomes parentName;nodeName, e.g. "A" under
                // "X" becomes "X;A", and Dimension becomes a comma list when both sides have one;
                // under Root the template's Name stays as it is.
                if (prev.Name != "Root")
                {
                    newnode.Name = prev.Name + ";" + node.Name;
                    if (!string.IsNullOrEmpty(prev.Dimension) && !string.IsNullOrEmpty(node.Dimension))
                    {
                        newnode.Dimension = prev.Dimension + "," + node.Dimension;
                    }
                }
                newnode.Level = this.Level;
                // AddChild may refuse the node or overwrite its attributes depending on the
                // parent's NodeType.
                prev.AddChild(newnode);
            }

            NodeChanged();
        }

        public void AddFirstNode(LevelNode node)
        {
            List<LevelNode> prevNodes = GetParentLevelNodes();

            foreach (LevelNode prev in prevNodes)
            {
                LevelNode newnode = node.clone();
                // Unlike AddNode, FieldName is reset to the template's Name and each clone goes to
                // position 0 of its parent.
                newnode.FieldName = node.Name;
                newnode.SimpleName = node.Name;
                if (prev.Name != "Root")
                {
                    newnode.Name = prev.Name + ";" + node.Name;
                    if (!string.IsNullOrEmpty(prev.Dimension))
                    {
                        newnode.Dimension = prev.Dimension + "," + node.Dimension;
                    }
                }
                newnode.Level = this.Level;
                prev.InsertChild(newnode, 0);
            }

            NodeChanged();
        }

        public void AddChildNode(LevelNode node)
        {
            DummyLevel p = this;

            List<LevelNode> prevNodes = GetParentLevelNodes();

            foreach (LevelNode prev in prevNodes)
            {
                LevelNode parentNode = prev;
                p = this;
                // For each parent-level node, walks this level and every level below it through
                // Child, adding one clone per level under the clone made one level up, so each
                // parent gains a chain reaching the bottom level.
                while (p != null)
                {
                    LevelNode newnode = node.clone();
                    // AddSingleNode builds the full name from parentNode, so each clone's path
                    // extends the previous clone's path.
                    p.AddSingleNode(parentNode, newnode);
                    parentNode = newnode;

                    p = p.Child;
                }
            }

            NodeChanged();
        }

        /// <summary>
        /// 插入前面的站位字段（一个或者多个节点）
        /// 因为原有字段无汇总节点以及内层有合计节点（主要指原来是纯合计字段）,
        /// 所以该函数必须考虑index是Root合计或者非Root合计的情况
        /// </summary>
        /// <param name="node"></param>
        /// <param name="index">完全无前节点标识-1，为0的时候表示Root合计</param>
        public void InsetFirstChildNode(LevelNode node, int index)
        {
            // index is a leaf position resolved by GetNode; -1 or an out-of-range value ends the
            // call without change.
            LevelNode n = this.GetNode(index);
            
            if (n==null)
                {
                    return;
                }
            LevelNode newnode = node.clone();
            List<LevelNode> prevNodes = GetParentLevelNodes();
            // Only the first parent-level node receives the new node, inserted at the sibling
            // position the found node holds; each level below gets its clone at position 0 under
            // the clone above.
            LevelNode parentNode = prevNodes[0];
            InsertSingleNode(parentNode, newnode, n.ChildIndex,false);
            parentNode = newnode; 
            DummyLevel p = this.Child;
            while (p != null)
            {
                newnode = node.clone();
                p.InsertSingleNode(parentNode, newnode, 0, false); //newnode的位置在0插入
                parentNode = newnode;
                p = p.Child;
            }

            NodeChanged();
        }

        public void AddFirstChildNode(LevelNode node)
        {
            DummyLevel p = this;

            List<LevelNode> prevNodes = GetParentLevelNodes();

            foreach (LevelNode prev in prevNodes)
            {
                LevelNode parentNode = prev;
                p = this;
                while (p != null)
                {
                    LevelNode newnode = node.clone();
                    p.InsertSingleNode(parentNode, newnode, 0, false); //newnode的位置在0插入
                    parentNode = newnode;

                    p = p.Child;
                }
            }

            NodeChanged();
        }

        public void AddFirstChildNode(LevelNode node, bool parentTitle)
        {
            DummyLevel p = this;

            List<LevelNode> prevNodes = GetParentLevelNodes();

            foreach (LevelNode prev in prevNodes)
            {
                LevelNode parentNode = prev;
                p = this;
                while (p != null)
                {
                    LevelNode newnode = node.clone();
                    // With parentTitle set, each clone copies its parent's Title and is not
                    // inserted under a parent marked Hide; it is still passed on as the parent for
                    // the next level.
                    p.InsertSingleNode(parentNode, newnode, 0, parentTitle); //newnode的位置在0插入
                    parentNode = newnode;

                    p = p.Child;
                }
            }

            NodeChanged();
        }

        public void AddSingleNode(LevelNode parentNode, LevelNode node)
        {
            // Empty FieldName and SimpleName default to the node's Name as it is before the path
            // prefix is added.
            node.ParentNode = parentNode;
            node.Level = this.Level;
            if (string.IsNullOrEmpty(node.FieldName))
            {
                node.FieldName = node.Name;
            }
            if (string.IsNullOrEmpty(node.SimpleName))
            {
                node.SimpleName = node.Name;
            }
            if (parentNode.Name != "Root")
            {
                // A sum node under a real parent is named from this level's FieldDefine, e.g.
                // parent "X" with table T and field F gives "X;T_F＜_＞".
                if (node.isSum && this.FieldDefine != null)
                {
                    node.Name = parentNode.Name + ";" + this.FieldDefine.TableName + "_" + this.FieldDefine.FieldName + "＜_＞";
                }
                else
                {
                    node.Name = parentNode.Name + ";" + node.Name;
                }
                if (!string.IsNullOrEmpty(parentNode.Dimension))
                {
                    node.Dimension = parentNode.Dimension + "," + node.Dimension;
                }
            }

            // Renaming comes first because the parent's child dictionary is keyed by the name the
            // node has when it is added.
            parentNode.AddChild(node);

            NodeChanged();
        }

        /// <summary>
        /// 无节点位置变化（与AddSingleNode相同,但是层次做了调整）
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="node"></param>
        public void AddSingleNodeNoChange(LevelNode parentNode, LevelNode node)
        {
            // Updates the cached list and dictionary in place instead of calling NodeChanged, so
            // it relies on the cache being loaded and on AddChild having set node.NodeIndex to the
            // node's place in the level.
            parentNode.AddChild(node);
            // On the leaf level, entries from the new node's index onward are shifted by one
            // before the node is inserted, so the new node itself keeps its index.
            if (this == this.LeafLevel)
            {
                List<LevelNode> list = this.m_levelBuffer;
                for (int i = node.NodeIndex; i < list.Count; i++)
                {
                    list[i].NodeIndex += 1;
                }
            }
            //同时将数据插入数据缓冲
            if (node.NodeIndex >= this.m_levelBuffer.Count)
            {
                this.m_levelBuffer.Add(node);
            }
            else
            {
                this.m_levelBuffer.Insert(node.NodeIndex, node);
            }

            // Throws ArgumentException if the level already holds a node of this name.
            this.m_findbuffuer.Add(node.Name, node);
        }

        public void InsertSingleNodeNoChange(LevelNode parentNode, LevelNode node, int index)
        {
            // InsertChild gives the node the NodeIndex of the sibling it displaces, which then
            // serves as its position in the cached list.
            parentNode.InsertChild(node, index);
            //同时将数据插入数据缓冲
            if (node.NodeIndex > this.m_levelBuffer.Count)
            {
                this.m_levelBuffer.Add(node);
            }
            else
            {
                this.m_levelBuffer.Insert(node.NodeIndex, node);
            }

            this.m_findbuffuer.Add(node.Name, node);

            // The shift starts after the parent's later children, whose NodeIndex InsertChild
            // already raised, e.g. NodeIndex 4, ChildIndex 1 in a parent now holding 3 children
            // starts at 6.
            if (this == this.LeafLevel)
            {
                for (int i = node.NodeIndex + parentNode.ChildCount - node.ChildIndex; i < this.m_levelBuffer.Count; i++)
                {
                    this.m_levelBuffer[i].NodeIndex = this.m_levelBuffer[i].NodeIndex + 1;
                }
            }
        }

        public void InsertSingleNode(LevelNode parentNode, LevelNode node, int index, bool parentTitle)
        {
            node.ParentNode = parentNode;
            node.Level = this.Level;
            if (string.IsNullOrEmpty(node.FieldName))
            {
                node.FieldName = node.Name;
            }

            if (string.IsNullOrEmpty(node.SimpleName))
            {
                node.SimpleName = node.Name;
            }

            // Naming follows AddSingleNode, except that row, column and sort numbering nodes keep
            // their own name even when flagged as sum.
            if (parentNode.Name != "Root")
            {
                if (node.isSum && this.FieldDefine != null && node.NodeType != NodeType.isColNo
                    && node.NodeType != NodeType.isRowNo && node.NodeType != NodeType.isSortNo)
                {
                    node.Name = parentNode.Name + ";" + this.FieldDefine.TableName + "_" + this.FieldDefine.FieldName + "＜_＞";
                }
                else
                {
                    node.Name = parentNode.Name + ";" + node.Name;
                }

                if (!string.IsNullOrEmpty(parentNode.Dimension))
                {
                    node.Dimension = parentNode.Dimension + "," + node.Dimension;
                }
            }
            else
            {
                // Under Root a sum node gets the bare table_field name with no path prefix.
                if (node.isSum && this.FieldDefine != null && node.NodeType != NodeType.isColNo
                    && node.NodeType != NodeType.isRowNo && node.NodeType != NodeType.isSortNo)
                {
                    node.Name = this.FieldDefine.TableName + "_" + this.FieldDefine.FieldName + "＜_＞";
                }
                else
                {
                    node.Name = node.Name;
                }
            }

            if (parentTitle)
            {
                node.Title = parentNode.Title;

                if (!parentNode.Hide)
                {
                    parentNode.InsertChild(node, index);
                }
            }
            else
            {
                parentNode.InsertChild(node, index);
            }

            // Both this level and its parent are marked for reload, unlike AddSingleNode, which
            // invalidates only this level.
            this.NodeChanged();

            if (this.Parent != null)
            {
                this.Parent.NodeChanged();
            }
        }

        public void DeleteNode(int index, string nodeName)
        {
            // index is a leaf position resolved to this level's node by GetNode, and nodeName must
            // be the child's full path name, since children are indexed by Name.
            LevelNode n = GetNode(index);
            n.DeleteChild(nodeName);
            NodeChanged();
        }

        /// <summary>
        /// 查找Dimensional上指定的节点(末叶子节点缓冲树查询)
        /// </summary>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public LevelNode FindNode(string nodeName)
        {
            // Exact lookup by full path name in this level's dictionary; returns null when absent.
            Dictionary<string, LevelNode> list = GetLevelFind();

            if (list.ContainsKey(nodeName))
            {
                return list[nodeName];
            }

            return null;
        }

        /// <summary>
        /// 查找Dimensional上指定的节点(限定级次的子节点查询，明细维度搜索)
        /// </summary>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public List<LevelNode> FindNodeEX(string nodeName)
        {
            List<LevelNode> rnode = new List<LevelNode>();
            List<LevelNode> list = GetLevelNodes();

            string[] fstr;
            foreach (LevelNode node in list)
            {
                // Matches the path segment at position Level, e.g. at Level 1 the name "X;A;B"
                // yields "A"; a name with fewer segments throws IndexOutOfRangeException.
                fstr = node.Name.Split(';');
                if (fstr[Level] == nodeName)
                {
                    rnode.Add(node);
                }
            }

            return rnode;
        }

        public LevelNode FindNodeByLevel(string levelName)
        {
            return null;
        }

        /// <summary>
        /// Null only on the top level, which then uses m_RootNodes as its parent nodes.
        /// </summary>
        public DummyLevel Parent { get; set; }

        /// <summary>
        /// Followed by AddChildNode and the insert methods to reach lower levels; null ends the
        /// chain.
        /// </summary>
        public DummyLevel Child { get; set; }

        public bool IsField { get; set; }

        public bool IsFieldGroup { get; set; }

        public void Sort(IComparer<LevelNode> Compare, bool changed)
        {
            // Sorts each parent node's children separately, so nodes never move between parents;
            // NodeIndex only follows the new order after NodeChanged, which changed controls.
            List<LevelNode> list = GetParentLevelNodes();
            foreach (LevelNode node in list)
            {
                node.Sort(Compare);
            }

            if (changed)
            {
                NodeChanged();
            }
        }

        /// <summary>
        /// 取得每列的具体的基本定位叶子节点(只叶子节点才是具体定位位置)
        /// </summary>
        /// <param name="Leafindex"></param>
        /// <returns></returns>
        public LevelNode GetNode(int Leafindex)
        {
            //-1 无行列节点
            if (Leafindex < 0)
            {
                return null;
            }


            List<LevelNode> list;
            if (this.IsHead)
            {
                // A head level is indexed by its own nodes and the entry is returned as is.
                list = GetLevelNodes();
            }
            else
            {
                // Other levels index into the leaf level's list, whose positions are the final
                // rows or columns, and then climb to the ancestor at this level.
                list = this.LeafLevel.GetLevelNodes();
            }

            if (list.Count == 0)
            {
                return null;
            }

            if (list.Count <= Leafindex)
            {
                return null;//处理一个级次循环交叉报错 例如：按岗位简介（事后），查询数据
            }

            LevelNode node = list[Leafindex];

            if (this.IsHead)
            {
                return node;
            }

            if (node.Level == this.Level)
                { 
                    return node; 
                }

            // Climbs ParentNode until Level matches, e.g. leaf "X;A;B" asked from Level 1 returns
            // the node "X;A"; null when no ancestor has this Level.
            while (node.ParentNode != null)
            {
                if (node.Level == this.Level)
                {
                    return node;
                }

                node = node.ParentNode;
            }

            return null;
        }

        /// <summary>
        /// 注意：因为取回的节点比较特别存在“汇总”节点类型（在原指标外层可能还有汇总），所以取回节点不完整
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public LevelNode GetNode(LevelNode node)
        {
            // Climbs from a deeper node to its ancestor at this Level; a node shallower than this
            // level gives null.
            if (node.Level == Level) { return node; }

            if (node.Level > Level)
            {
                for (LevelNode p = node; p.ParentNode != null; p = p.ParentNode)
                {
                    if (p.Level == Level)
                    {
                        return p;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 取得字段索引
        /// </summary>
        /// <returns></returns>
        public List<string> GetSelects()
        {
            // Collects the FieldName of every non-sum node in this level once, in first-seen
            // order, e.g. fields A, B, A under two parents give A, B.
            List<string> s = new List<string>();
            HashSet<string> f = new HashSet<string>();
            List<LevelNode> list = GetParentLevelNodes();
            foreach (LevelNode parent in list)
            {
                for (int j = 0; j < parent.ChildCount; j++)
                {
                    LevelNode child = parent.GetChild(j);
                    if (!child.isSum && !f.Contains(child.FieldName))
                    {
                        s.Add(child.FieldName);
                        f.Add(child.FieldName);
                    }
                }
            }

            return s;
        }

        /// <summary>
        /// 根据节点名称，将FullNode和当前的Dimension节点关联起来--
        /// 目的是为了在取得指标信息拼装SQL时确保完整的指标位置索引
        /// 
        /// 因为实体字段存在“指标名_SUM”的情况--这类字段将不能被FullNode关联到。
        /// </summary>
        /// <param name="node"></param>
        public void setFullNodeQueryIndex(LevelNode node)
        {
            // For each leaf, rebuilds its first Level+1 path segments, e.g. "X;A;B" at Level 1
            // gives "X;A"; leaves whose prefix equals node.Name take its index, precision, type
            // and gather settings.
            List<LevelNode> list = this.LeafLevel.GetLevelNodes();
            string[] nameArray;
            string name;
            foreach (LevelNode n in list)
            {
                nameArray = n.Name.Split(';');
                name = "";
                for (int j = 0; j <= Level; j++)
                {
                    name += nameArray[j];
                    if (j < this.Level)
                    {
                        name += ";";
                    }
                }
                if ((name == node.Name))
                {
                    n.ZBFieldIndex = node.ZBFieldIndex;
                    n.JECS = node.JECS;
                    n.DotNum = node.DotNum;
                    n.FieldDefine = node.FieldDefine;
                    n.DataType = node.DataType;
                    n.GatherType = node.GatherType;
                    n.RefZbIndex = node.RefZbIndex;
                    n.isExp = node.isExp;
                }
            }
        }

        /// <summary>
        /// 取得n节点下的所有叶子节点最终指标的数量
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public int GetAllChildCount(LevelNode n)
        {
            // Counts the nodes in n's subtree, n included, whose Level equals the leaf level's,
            // e.g. n with two children each holding three leaf-level nodes gives 6.
            int all;
            if (n.Level != this.LeafLevel.Level)
            {
                all = 0;
            }
            else
            {
                all = 1;
            }

            for (int i = 0; i < n.ChildCount; i++)
            {
                LevelNode n1 = n.GetChild(i);
                all += GetAllChildCount(n1);
            }

            return all;
        }

        /// <summary>
        /// 取得某个节点的实际合并宽度
        /// </summary>
        /// <param name="nodeIndex"></param>
        /// <returns></returns>
        public int GetMergWidth(int nodeIndex)
        {
            // A width of 0, as left by ClearParentMergWidth or on a node that never gained
            // children, is reported as 1 so a cell always spans at least one position.
            LevelNode node = this.GetNode(nodeIndex);
            if (node.MergWidth == 0)
            {
                return 1;
            }
            else
            {
                return node.MergWidth;
            }
        }
    }
}
