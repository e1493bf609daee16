/*
 * Keeps an ordered chain of DummyLevel objects linked through Parent and Child, with one Root and
 * one LeafLevel that the levels also point to. Levels are built one at a time by AddLevels or
 * InsertLevel, taken from another collection by AppendLevels, or deep-copied by Clone, and
 * NodeChanaged then asks every level to recompute its node state. Leaf lookups by index or by name
 * go through LeafLevel. The query helpers scan the levels top-down to collect field, expression
 * and static names, or to find the first field-type level.
 */
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CaltaFen.ROL.Query.Common
{
    /// <summary>
    /// 维度层级集合
    /// </summary>
    public class DummyLevels
    {
        /// <summary>
        /// 维度层级集合构造函数
        /// </summary>
        public DummyLevels ()
        {

        }

        /// <summary>
        /// 目关联关系
        /// </summary>
        public Object RelatedInfo { get; set; }

        /// <summary>
        /// Levels in top-to-bottom order; after AddLevels or InsertLevel each level's Level equals
        /// its list position, and GetLevel indexes this list directly, so an out-of-range index
        /// throws.
        /// </summary>
        private List<DummyLevel> m_Levels = new List<DummyLevel>();

        /// <summary>
        /// 叶子层级
        /// </summary>
        private DummyLevel LeafLevel = null;

        /// <summary>
        /// 添加层级集合
        /// </summary>
        /// <param name="levels"></param>
        /// <param name="relatedLeves"></param>
        public void AppendLevels(DummyLevels levels, DummyLevels relatedLeves, Object relatedinfo)
        {
            // RelatedInfo is set on relatedLeves before the empty check, so the related collection
            // gets it even when nothing is appended; relatedLeves must not be null.
            relatedLeves.RelatedInfo = relatedinfo;
            // A source without Root has no levels to take, so this collection is left unchanged
            // and NodeChanaged is not called.
            if (levels.Root == null)
            {
                return;
            }
            if (Root == null)
            {
                // The first append copies the list but shares the DummyLevel objects with the
                // source, so later changes to those levels show in both collections. Root and the
                // leaf level are taken from the source, so a second call grafts nodes under Root.
                m_Levels = new List<DummyLevel>(levels.m_Levels.ToArray());
                Root = levels.Root;
                LeafLevel = levels.LeafLevel;
            }
            else
            {
                // On later appends only the nodes of the source's root level are moved: each is
                // tagged with relatedLeves and attached under this Root, and the source's deeper
                // levels are not added to m_Levels.
                foreach (LevelNode node in levels.Root.GetLevelNodes())
                {
                    node.RelatedLevels = relatedLeves;
                    Root.AddNode(node);
                }
            }
            // Recomputes every level after either branch so node state reflects what was added.
            NodeChanaged();
        }

        /// <summary>
        /// 深度复制
        /// </summary>
        /// <returns>维度层级集合</returns>
        public DummyLevels Clone()
        {
            // Copies levels in list order and rebuilds the links by position, so copy i always has
            // copy i-1 as Parent and is its Child.
            DummyLevels newLevels = new DummyLevels();
            DummyLevel rootlevel = null;
            DummyLevel leaflevel = null;
            for (int i = 0; i < m_Levels.Count; i++)
            {
                DummyLevel newlevel = new DummyLevel();
                // The old level fills the new one; what gets copied is decided inside
                // DummyLevel.Clone.
                m_Levels[i].Clone(newlevel);
                if (i > 0)
                {
                    newlevel.Parent = newLevels.m_Levels[i - 1];
                    newlevel.Parent.Child = newlevel;
                }
                // Root and LeafLevel are matched by reference, so the copy's root and leaf are the
                // copies at the same positions; if no list entry matches, the copy's value stays
                // null.
                if (Root == m_Levels[i])
                {
                    rootlevel = newlevel;
                }
                if (LeafLevel == m_Levels[i])
                {
                    leaflevel = newlevel;
                }
                newLevels.m_Levels.Add(newlevel);
            }

            newLevels.Root = rootlevel;
            newLevels.LeafLevel = leaflevel;
            // Root and LeafLevel are set on each copy only after the loop, because the leaf copy
            // can come later in the list than levels that need it.
            foreach (DummyLevel level in newLevels.m_Levels)
            {
                level.Root = rootlevel;
                level.LeafLevel = leaflevel;
            }

            return newLevels;
        }

        /// <summary>
        /// 根节点
        /// </summary>
        public DummyLevel Root { get; private set; }

        /// <summary>
        /// 是否有时间维度
        /// </summary>
        public bool HasPeriodLevel { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        /// <param name="level"></param>
        /// <param name="recursion"></param>
        /// <param name="compare"></param>
        public void Sort(int level, bool recursion, IComparer<LevelNode> compare)
        {
            // With recursion every level from level to the last is sorted first and refreshed only
            // in a second pass. For example, level 1 with three levels sorts levels 1 and 2, then
            // calls NodeChanged on 1 and 2, so no level recomputes before the ones below it are
            // sorted.
            if (recursion)
            {
                for (int i = level; i < LevelCount; i++)
                {
                    GetLevel(i).Sort(compare, false);
                }

                for (int i = level; i < LevelCount; i++)
                {
                    GetLevel(i).NodeChanged();
                }
            }
            else
            {
                // Without recursion only the given level is sorted, passing true as the second
                // argument where the recursive pass passes false.
                GetLevel(level).Sort(compare, true);
            }
        }

        /// <summary>
        /// 根据条件增加维度层级
        /// </summary>
        /// <param name="head"></param>
        /// <returns></returns>
        public DummyLevel AddLevels(bool head)
        {
            // Appends a level at the bottom; the first level ever added also becomes Root.
            DummyLevel level = new DummyLevel();
            level.IsHead = head;

            if (Root == null)
            {
                Root = level;
            }
            level.Root = Root;
            // A non-head level becomes the leaf of every existing level; adding a head level
            // leaves their LeafLevel as it was.
            if (m_Levels.Count > 0)
            {
                level.Parent = m_Levels[m_Levels.Count - 1];
                level.Parent.Child = level;
                if (!head)
                {
                    for (int i = 0; i < m_Levels.Count; i++)
                    {
                        m_Levels[i].LeafLevel = level;
                    }
                }
            }
            // Level is the position at the time of adding; InsertLevel renumbers the levels
            // after it.
            level.Level = m_Levels.Count;

            // For a head level the collection's leaf is the nearest non-head level above it.
            // Adding H0 (head), D1, then H2 (head) walks back from D1, which is not a head, so
            // LeafLevel stays D1.
            if (head)
            {
                LeafLevel = level.Parent;
                while (LeafLevel != null && LeafLevel.IsHead)
                {
                    LeafLevel = LeafLevel.Parent;
                }
            }
            else
            {
                LeafLevel = level;
            }
            // Reached when every level above is a head, or when this is the first level, so the
            // new level serves as its own leaf.
            if (LeafLevel == null)
            {
                LeafLevel = level;
            }
            // The new level takes the collection's current leaf, which can differ from what older
            // levels hold after a head level was added.
            level.LeafLevel = LeafLevel;

            m_Levels.Add(level);

            return level;
        }


        /// <summary>
        /// Splices a new level in at index between its left and right neighbours; index equal to
        /// LevelCount appends with no right neighbour, and an index beyond that or below zero
        /// throws at m_Levels.Insert.
        /// </summary>
        public DummyLevel InsertLevel(bool head, int index)
        {
            DummyLevel newLevel = new DummyLevel();

            DummyLevel leftlevel = null;
            DummyLevel rightlevel = null;
            // With three levels and index 3, leftlevel is level 2 and rightlevel stays null; with
            // index 0 only rightlevel is set.
            if (index != 0 && index - 1 < LevelCount)
            {
                leftlevel = GetLevel(index - 1);
            }
            if (index >= 0 && index < LevelCount)
            {
                rightlevel = GetLevel(index);
            }
            newLevel.IsHead = head;

            if (index == 0)
            {
                Root = newLevel;
            }
            newLevel.Root = Root;
            newLevel.Parent = leftlevel;
            if (leftlevel != null)
            {
                leftlevel.Child = newLevel;
                newLevel.LeafLevel = leftlevel.LeafLevel;
            }
            // When both neighbours exist, the right neighbour's LeafLevel replaces the left one's;
            // head does not affect the leaf here.
            if (rightlevel != null)
            {
                rightlevel.Parent = newLevel;
                newLevel.LeafLevel = rightlevel.LeafLevel;
            }
            newLevel.Child = rightlevel;
            m_Levels.Insert(index, newLevel);
            // Renumbers from index onward: inserting at 1 into A, B, C gives A=0, new=1, B=2, C=3.
            for (int i = index; i < m_Levels.Count; i++)
            {
                m_Levels[i].Level = i;
            }
            NodeChanaged();

            return newLevel;
        }

        /// <summary>
        /// 隐藏层级
        /// </summary>
        /// <param name="levelindex"></param>
        /// <param name="hideindex"></param>
        public void HideLevel(int levelindex, int hideindex)
        {
            // Marks the level hidden, shrinks ancestor merge widths and indents the titles of the
            // level's child nodes.
            DummyLevel level = m_Levels[levelindex];
            level.Hide = true;
            List<LevelNode> nodeList = new List<LevelNode>();
            // Every node of the parent level takes 1 off MergWidth on each of its ancestors, so an
            // ancestor above three such nodes drops by 3; a top level with no parent skips this.
            if (level.Parent != null)
            {
                nodeList = level.Parent.GetLevelNodes();
                foreach (LevelNode node in nodeList)
                {
                    for (LevelNode tempn = node.ParentNode; tempn != null; tempn = tempn.ParentNode)
                    {
                        tempn.MergWidth -= 1;
                    }
                }
            }
            List<LevelNode> childNodes = level.GetLevelNodes();
            // Four spaces per step from 0 to hideindex: hideindex 0 gives four spaces, 1 gives
            // eight.
            String em = "";
            for (int i = 0; i <= hideindex; i++)
            {
                em += "    ";
            }
            LevelNode tempNode;
            foreach (LevelNode node in childNodes)
            {
                tempNode = node;
                // Children of each node in the hidden level get the prefix unless isSum is set; a
                // second call prefixes them again.
                for (int i = 0; i < node.ChildCount; i++)
                {
                    tempNode = node.GetChild(i);
                    if (!tempNode.isSum)
                    {
                        tempNode.Title = em + tempNode.Title;
                    }
                }
            }
        }

        /// <summary>
        /// 通过索引获得叶子节点
        /// </summary>
        /// <param name="index">索引</param>
        /// <returns>叶子节点</returns>
        public LevelNode GetLeafNode(int index)
        {
            // A negative index returns null without touching the leaf level; other out-of-range
            // handling is left to GetNode.
            if (index < 0)
            {
                return null;
            }
            LevelNode node = null;
            if (LeafLevel != null)
            {
                node = LeafLevel.GetNode(index);
            }

            return node;
        }

        /// <summary>
        /// 字段集合
        /// </summary>
        /// <returns>字段集合</returns>
        public DummyLevel GetFieldsLevel()
        {
            // Scans top-down and returns the first level flagged IsFieldGroup, or null when none
            // is.
            for (int i = 0; i < LevelCount; i++)
            {
                if (GetLevel(i).IsFieldGroup)
                {
                    return GetLevel(i);
                }
            }
            return null;
        }

        /// <summary>
        /// 层级数量
        /// </summary>
        public int LevelCount
        {
            get
            {
                return m_Levels.Count;
            }
        }

        /// <summary>
        /// 通过索引获得维度层级
        /// </summary>
        /// <param name="index">索引</param>
        /// <returns>维度层级</returns>
        public DummyLevel GetLevel(int index)
        {
            return m_Levels[index];
        }

        /// <summary>
        /// 获得叶子节点集合
        /// </summary>
        /// <returns>叶子节点集合</returns>
        public List<LevelNode> GetLeafLevelNodes()
        {
            if (LeafLevel == null)
            {
                return null;
            }
            return LeafLevel.GetLevelNodes();
        }

        /// <summary>
        /// 叶子节点数量
        /// </summary>
        public int LeafCount
        {
            get
            {
                if (LeafLevel == null)
                {
                    return 0;
                }
                // Builds the leaf level's node list on every read just to count it.
                return LeafLevel.GetLevelNodes().Count;
            }
        }

        /// <summary>
        /// 转化为节点索引
        /// </summary>
        /// <param name="levelindex">层级索引</param>
        /// <param name="index">索引</param>
        /// <returns>节点索引</returns>
        public int ToNodeIndex(int levelindex, int index)
        {
            // levelindex is not used; the index comes back unchanged.
            return index;
        }

        /// <summary>
        /// 小类比归集
        /// </summary>
        /// <returns>小类比归集集合</returns>
        public List<String> GetZBS()
        {
            // Collects distinct names from IsField levels, in order of first appearance, using a
            // linear Contains check to drop duplicates.
            List<String> zbs = new List<String>();
            for (int i = 0; i < LevelCount; i++)
            {
                DummyLevel level = GetLevel(i);
                if (level.IsField)
                {
                    foreach (LevelNode node in level.GetLevelNodes())
                    {
                        // Expression and SQL nodes contribute their Name, or a part of it when
                        // Name contains ';'.
                        if(node.isExp||node.isSql ){
                            if (node.Name.IndexOf(";") >= 0)
                            {
                                string[] nodes = node.Name.Split(';');
                                if (!zbs.Contains(nodes[i]))
                                {
                                    zbs.Add(nodes[i]);
                                }
                            }
                            else
                                if (!zbs.Contains(node.Name))
                                {
                                    zbs.Add(node.Name);
                                }
                        } else if (node.NodeType == NodeType.isField)
                        {
                            // Field nodes contribute table, field and code, e.g. table T, field F,
                            // code C gives "T_F＜C＞" with full-width angle brackets.
                            String name = node.FieldDefine.TableName + "_" + node.FieldDefine.FieldName + "＜" + node.FieldDefine.Code + "＞";
                            if (!zbs.Contains(name))
                            {
                                zbs.Add(name);
                            }
                        }
                    }

                }
            }


            return zbs;
        }
        public List<String> GetFields()
        {
            List<String> zbs = new List<String>();
            // flags only records FieldName values already seen, so each name appears once in zbs
            // in first-seen order; a null FieldName throws in ContainsKey.
            Dictionary<String, String> flags = new Dictionary<string, string>();
            for (int i = 0; i < LevelCount; i++)
            {
                DummyLevel level = GetLevel(i);
                if (level.IsFieldGroup)
                {
                    foreach (LevelNode node in level.GetLevelNodes())
                    {
                        if (flags.ContainsKey(node.FieldName))
                        {
                            continue;
                        }
                        flags.Add(node.FieldName, node.FieldName);
                        zbs.Add(node.FieldName);
                    }

                }
            }


            return zbs;
        }

        public List<String> GetStatics()
        {
            // Names from every isStatic level, duplicates kept.
            List<String> zbs = new List<String>();
            for (int i = 0; i < LevelCount; i++)
            {
                DummyLevel level = GetLevel(i);
                if (level.isStatic)
                {
                    foreach (LevelNode node in level.GetLevelNodes())
                    {
                        zbs.Add(node.Name);
                    }

                }
            }
            return zbs;
        }
        /// <summary>
        /// 指标
        /// </summary>
        /// <returns></returns>
        public List<LevelNode> GetZBList()
        {
            List<LevelNode> zbs = new List<LevelNode>();
            // Nodes of the first IsField or IsFieldGroup level, or an empty list when there is
            // none.
            DummyLevel level = GetZBLevel();
            if (level != null)
            {
                foreach (LevelNode node in level.GetLevelNodes())
                {
                    zbs.Add(node);
                }
            }

            return zbs;
        }

        public Dictionary<FieldDefine, LevelNode> GetLeafZBList()
        {
            Dictionary<FieldDefine, LevelNode> zbs = new Dictionary<FieldDefine, LevelNode>();
            DummyLevel level = GetZBLevel();
            // Only the first field-type level is checked, so if it is an IsFieldGroup level the
            // result is empty even when a later level is IsField.
            if (level != null && level.IsField)
            {
                foreach (LevelNode node in level.GetLevelNodes())
                {
                    // Nodes without FieldDefine are skipped, and the first node for each
                    // FieldDefine wins.
                    if (node.FieldDefine != null && !zbs.ContainsKey(node.FieldDefine))
                    {
                        zbs.Add(node.FieldDefine, node);
                    }

                }
            }

            return zbs;
        }

        /// <summary>
        /// 指标的层级
        /// </summary>
        /// <returns></returns>
        public DummyLevel GetZBLevel()
        {
            // Top-down, so the first IsField or IsFieldGroup level decides GetZBList and
            // GetLeafZBList.
            for (int i = 0; i < LevelCount; i++)
            {
                DummyLevel level = GetLevel(i);
                if (level.IsField || level.IsFieldGroup)
                {
                    return level;
                }
            }
            return null;
        }

        /// <summary>
        /// 根据指定的唯一名称获得节点索引
        /// </summary>
        /// <param name="leafName">节点唯一名称</param>
        /// <returns>节点索引</returns>
        public int GetLeafIndex(String leafName)
        {
            // -1 means there is no leaf level or no leaf node with that name; otherwise the node's
            // NodeIndex is returned.
            int index = -1;
            if (LeafLevel == null)
            {
                return index;
            }
            LevelNode node = LeafLevel.FindNode(leafName);
            if (node != null)
            {
                index = node.NodeIndex;
            }
            return index;
        }

        /// <summary>
        /// 通过唯一标识获取叶子节点对象
        /// </summary>
        /// <param name="leafName">节点唯一名称</param>
        /// <returns>叶子节点</returns>
        public LevelNode GetLeafNode(String leafName)
        {
            if (LeafLevel == null)
            {
                return null;
            }
            LevelNode node = LeafLevel.FindNode(leafName);
            return node;
        }

        /// <summary>
        /// 获得表样叶子节点
        /// </summary>
        /// <param name="leafName">唯一标识</param>
        /// <returns>表样叶子节点</returns>
        public LevelNode GetLeafNoNode(String leafName)
        {
            if (LeafLevel == null)
            {
                return null;
            }
            // Searches for the name with "*" appended, so "A" looks up "A*".
            LevelNode node = LeafLevel.FindNode(leafName + "*");
            return node;
        }

        /// <summary>
        /// 获得合并宽度
        /// </summary>
        /// <param name="levelindex">层级索引</param>
        /// <param name="nodeIndex">节点索引</param>
        /// <returns>合并宽度</returns>
        public int GetMergWidth(int levelindex, int nodeIndex)
        {
            // Delegates to the level; an out-of-range levelindex throws from the list.
            DummyLevel level = GetLevel(levelindex);
            return level.GetMergWidth(nodeIndex);
        }

        /// <summary>
        /// 节点改变
        /// </summary>
        public void NodeChanaged()
        {
            // Refreshes each level in top-down order, after appends, inserts and recursive sorts.
            for (int i = 0; i < LevelCount; i++)
            {
                DummyLevel level = GetLevel(i);
                level.NodeChanged();
                List<LevelNode> level_nodes = level.GetLevelNodes();
            }
        }
    }
}
