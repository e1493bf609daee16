/*
 * Keeps the survey's topics in display order and gives every non-label topic a hierarchical number
 * such as "2" or "2.1.3". A dictionary by Id and an ordered list hold the same topics and are
 * updated together. Appending or inserting assigns a provisional number. Reordering, level
 * changes, deletions and mid-list copies hand the list to a fresh TopicTree, which rebuilds a tree
 * from the numbers, edits it, and rewrites the list order and every number from it, putting labels
 * back at their old list indexes. TopicNoWrapper does the string arithmetic on the dot-separated
 * numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Survey.Common;

namespace CaltaFen.ROL.Survey.Definition
{
    public class TopicCollection : ITopicEditCtrl,ITopicReadonlyCtrl, ITopicCollection
    {
        /// <summary>
        /// 按照Id索引试题，所有试题都包含在这个集合中
        /// </summary>
        private Dictionary<int, ITopicBase> _topicFinder = new Dictionary<int, ITopicBase>();

        /// <summary>
        /// 有序的维护试题集合
        /// </summary>
        private List<ITopicBase> _topicList = new List<ITopicBase>();
        #region ITopicCtrl 成员

        public int Count
        {
            get 
            {
                return this._topicList.Count;
            }
        }

        public List<ITopicBase> QueryAllTopic()
        {
            // Returns the internal list itself; adding or removing through it skips the Id
            // dictionary and numbering.
            return this._topicList;
        }

        public ITopicBase QueryTopicById(int id)
        {
            ITopicBase topic;
            // TryGetValue leaves topic null for an unknown Id, so null is returned.
            this._topicFinder.TryGetValue(id, out topic);
            return topic;
        }

        public List<ITopicBase> QueryTopicByTitle(string title)
        {
            List<ITopicBase> retVal = new List<ITopicBase>();
            foreach (ITopicBase item in this._topicList)
            {
                // Substring match with the ordinal, case-sensitive comparison of string.Contains;
                // an empty search string matches every topic.
                if (item.Title.Contains(title))
                {
                    retVal.Add(item);
                }
            }
            return retVal;
        }

        public ITopicBase QueryTopicByTopicNO(string topicNO)
        {
            foreach (ITopicBase item in this._topicList)
            {
                // Labels are skipped because AppendTopic and InsertTopic never give them a number;
                // the match is exact, so "2.1" does not match "2.10", and the first match in list
                // order wins.
                if (item.TopicType != TopicType.Label)
                {
                    if (item.TopicNO.Equals(topicNO))
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 获取当前元素的下一个元素
        /// </summary>
        /// <param name="topicId"></param>
        /// <returns></returns>
        public ITopicBase QueryNextTopic(int topicId)
        {
            // Stops one short of the end so i + 1 stays in range; the last topic or an unknown Id
            // gives null, and labels count as neighbours.
            for (int i = 0; i < this._topicList.Count - 1; i++)
            {
                if (this._topicList[i].Id == topicId)
                {
                    return this._topicList[i + 1];
                }
            }
            return null;
        }

        /// <summary>
        /// 获取当前元素的上一个元素
        /// </summary>
        /// <param name="topicId"></param>
        /// <returns></returns>
        public ITopicBase QueryPreTopic(int topicId)
        {
            // Starts at 1 so i - 1 stays in range; the first topic or an unknown Id gives null.
            for (int i = 1; i < this._topicList.Count; i++)
            {
                if (this._topicList[i].Id == topicId)
                {
                    return this._topicList[i - 1];
                }
            }
            return null;
        }

        public ITopicBase CreateTopic(TopicType topicType)
        {
            // The topic is only created here, not added; pass it to AppendTopic or InsertTopic.
            ITopicBase topic = Topic.TopicFactory.CreateToipic(topicType);
            topic.TopicType = topicType;
            return topic;
        }

        public ITopicBase CreateTopicWithoutId(TopicType topicType)
        {
            // Same as CreateTopic except that false is passed as the factory's second argument.
            ITopicBase topic = Topic.TopicFactory.CreateToipic(topicType,false);
            topic.TopicType = topicType;
            return topic;
        }

        /// <summary>
        /// 内部加入新试题，仅仅通过本类解析试题数据时有效
        /// </summary>
        /// <param name="topic"></param>
        /// <returns></returns>
        internal ITopicBase InternalAppendTopic(ITopicBase topic)
        {
            // No number is assigned, so a topic read from stored data keeps the TopicNO it already
            // carries.
            this._topicFinder.Add(topic.Id, topic);
            this._topicList.Add(topic);
            return topic;
        }

        /// <summary>
        /// 加入新试题，加入时自动设置topicNO的值，其它如标题、问题类型，计费类型，以及题型设定的属性，请自行加入
        /// </summary>
        /// <param name="topic">试题对象，可通过CreateTopic进行创建</param>
        /// <returns></returns>
        public ITopicBase AppendTopic(ITopicBase topic)
        {
            ITopicBase t = null;
            if (topic.TopicType != TopicType.Label)
            {
                // t ends as the last numbered topic, skipping trailing labels. Example: if that is
                // 3.2, GetNOByLevel(1, "3.2") gives "3" and the new topic becomes "4"; with no
                // numbered topic it becomes "1". Labels get no number.
                for (int i = this._topicList.Count - 1; i >= 0; i--)
                {
                    if (this._topicList[i].TopicType != TopicType.Label)
                    {
                        t = this._topicList[i];
                        break;
                    }
                }
                ((TopicBase)topic).TopicNO = t == null ? TopicNoWrapper.GetNextNO(null) : TopicNoWrapper.GetNextNO(TopicNoWrapper.GetNOByLevel(1, t.TopicNO));
            }
            this._topicList.Add(topic);
            // Ids must be unique, because Dictionary.Add throws on a duplicate.
            this._topicFinder.Add(topic.Id, topic);
            return topic;
        }

        /// <summary>
        /// 在指定题目的后面插入新题
        /// </summary>
        /// <param name="topicId"></param>
        /// <param name="topic"></param>
        /// <returns></returns>
        public ITopicBase InsertTopicAfterTopic(int topicId, ITopicBase InsertedTopic)
        {
            // The indexer throws KeyNotFoundException for an unknown topicId.
            var pTopic = this._topicFinder[topicId];
            int insertIdx = this._topicList.IndexOf(pTopic);
            if (insertIdx >= 0)
            {
                // insertIdx + 1 places the new topic directly behind the found one before
                // renumbering.
                this.InsertTopic(insertIdx + 1, InsertedTopic);
            }
            else
            {
                this.AppendTopic(InsertedTopic);
            }
            return InsertedTopic;
        }

        /// <summary>
        /// 在指定的位置后面插入新的试题，位置从0开始
        /// </summary>
        /// <param name="insertIdx"></param>
        /// <param name="topic"></param>
        /// <returns></returns>
        public ITopicBase InsertTopic(int insertIdx, ITopicBase topic)
        {
            // An index at or past the end falls back to AppendTopic, which numbers the topic from
            // the last numbered one.
            if (insertIdx >= this._topicList.Count)
            {
                this.AppendTopic(topic);
                return topic;
            }
            else
            {
                this._topicList.Insert(insertIdx, topic);
                this._topicFinder.Add(topic.Id, topic);
                if (topic.TopicType != TopicType.Label)
                {
                    ITopicBase parent = null;
                    // The loop runs to the end of the list, so parent ends as the last numbered
                    // topic after the insertion point.
                    for (int i = insertIdx + 1; i < this._topicList.Count; i++)
                    {
                        if (this._topicList[i].TopicType != TopicType.Label)
                        {
                            parent = this._topicList[i];
                        }
                    }
                    ((TopicBase)topic).TopicNO = parent == null ? TopicNoWrapper.GetNextNO(null) : TopicNoWrapper.GetNextNO(TopicNoWrapper.GetNOByLevel(1, parent.TopicNO));
                    // The provisional number has a single segment, so the tree built here treats
                    // the new topic as top level and orders it among the other top-level topics by
                    // list position; FixTopicNO then renumbers every topic.
                    this.FixTopicNO();
                }

            }
            return topic;
        }

        /// <summary>
        /// 用同一Id的新试题替换原试题，保留原来的位置与题号；没有该Id的试题时返回null
        /// </summary>
        public ITopicBase UpdateTopic(ITopicBase topic)
        {
            ITopicBase old;
            if (!this._topicFinder.TryGetValue(topic.Id, out old))
            {
                return null;
            }
            ((TopicBase)topic).TopicNO = old.TopicNO;
            // The old topic is located by reference so the new one takes exactly its slot; the
            // dictionary indexer overwrites the entry instead of adding one, so no duplicate-key
            // error occurs.
            this._topicList[this._topicList.IndexOf(old)] = topic;
            this._topicFinder[topic.Id] = topic;
            return topic;
        }

        /// <summary>
        /// 删除指定试题
        /// </summary>
        /// <param name="id"></param>
        public void DelTopic(int id)
        {
            ITopicBase topic;
            if (this._topicFinder.TryGetValue(id, out topic))
            {
                int delIdx = this._topicList.IndexOf(topic);
                this._topicList.RemoveAt(delIdx);
                if (topic.TopicType != TopicType.Label)
                {
                    // The deleted topic's descendants follow it at a deeper level; each is raised
                    // one level until a numbered topic at the same or a higher level ends the
                    // scan. Example: deleting 2 turns 2.1 and 2.2 into "2" and "2" and stops at 3;
                    // FixTopicNO then numbers them 2 and 3, and the old 3 becomes 4.
                    int level = TopicNoWrapper.GetTopicLevel(topic.TopicNO);
                    for (int i = delIdx; i < this._topicList.Count; i++)
                    {
                        ITopicBase temp = this._topicList[i];
                        if (temp.TopicType != TopicType.Label)
                        {
                            if (TopicNoWrapper.GetTopicLevel(temp.TopicNO) <= level)
                            {
                                break;
                            }
                            ((TopicBase)temp).TopicNO = TopicNoWrapper.GetParentNO(temp.TopicNO);
                        }
                    }
                    this.FixTopicNO();
                }
                this._topicFinder.Remove(id);
            }
        }

        /// <summary>
        /// 修正题目编号
        /// </summary>
        private void FixTopicNO()
        {
            // A new tree is made on each call because BuildTree fills FinderById and the label map
            // with Add, so a reused tree would throw on Ids it already holds.
            TopicTree tTree = new TopicTree();
            // The same list object is cleared and refilled, so callers holding a reference to it
            // see the new order.
            tTree.FixNo(ref this._topicList);
        }

        public void ClearAllTopic()
        {
            this._topicFinder.Clear();
            this._topicList.Clear();
        }
        #endregion

        #region ITopicOpDefine 成员
        /// <summary>
        /// 试题的克隆方法，克隆的试题unid和title不变，topicNo=原题+".1"
        /// </summary>
        /// <param name="srcTopicId"></param>
        /// <returns></returns>
        public ITopicBase CopyTopic(int srcTopicId)
        {
            ITopicBase srcTopic;
            if (this._topicFinder.TryGetValue(srcTopicId, out srcTopic))
            {
                TopicBase dupTopic = (TopicBase)srcTopic;
                TopicBase newTopic = dupTopic.CopyTopic();
                // The length check runs before anything is inserted, so a copy with a too-long
                // title leaves the collection unchanged.
                if (newTopic.Title.Length > 125) throw new Exception("标题长度超过最大值");
                int insertPos = this._topicList.IndexOf(srcTopic);
                // A copied label needs no number, so it goes straight behind its source without
                // renumbering.
                if (newTopic.TopicType == TopicType.Label)
                {
                    if (insertPos == this._topicList.Count - 1)
                    {
                        this._topicList.Add(newTopic);
                    }
                    else
                    {
                        this._topicList.Insert(insertPos + 1, newTopic);
                    }
                    this._topicFinder.Add(newTopic.Id, newTopic);
                    return newTopic;
                }
                else
                {
                    if (insertPos == this._topicList.Count - 1)
                    {
                        // A copy of the last topic takes the next top-level number from
                        // AppendTopic: copying 2.1 at the end of the list gives 3.
                        this.AppendTopic(newTopic);
                        return newTopic;
                    }
                    // A copy in the middle provisionally shares the source's number and is placed
                    // right after it. Example: copying 2.1 gives 2.2, and FixTopicNO then
                    // shifts the rest.
                    newTopic.TopicNO = srcTopic.TopicNO;
                    this._topicList.Insert(insertPos + 1, newTopic);
                    this._topicFinder.Add(newTopic.Id, newTopic);
                    this.FixTopicNO();
                    return newTopic;
                }
            }
            throw new Exception("目标题目不存在");
        }

        /// <summary>
        /// 将指定的题目上移一位，如果指定题目为第1个，则不操作
        /// 如果指定题目的上个同级题目有子题目（试题编号为上下级的），则移动多条
        /// </summary>
        /// <param name="topicId">指定的题目</param>
        public void MoveUpTopic(int topicId)
        {
            this.MoveTopicByStep(topicId, -1);
        }

        /// <summary>
        /// 将指定的题目下移一位，如果指定题目为最后一个，则不操作
        /// 移动题目时会自动替换topicNo
        /// 如果指定题目的下个同级题目有子题目（试题编号为上下级的），则移动多条
        /// </summary>
        /// <param name="topicId">指定的题目</param>
        public void MoveDownTopic(int topicId)
        {
            this.MoveTopicByStep(topicId, 1);
        }

        public void Move2Top(int topicId)
        {
            ITopicBase topic;
            if (this._topicFinder.TryGetValue(topicId, out topic))
            {
                int delIdx = this._topicList.IndexOf(topic);
                // A topic that is already first needs no move.
                if (delIdx == 0)
                {
                    return;
                }
                // Labels move only in the flat list; numbered topics move within their parent's
                // children and take their subtopics with them.
                if (topic.TopicType == TopicType.Label)
                {
                    this._topicList.RemoveAt(delIdx);
                    this._topicList.Insert(0, topic);
                    return;
                }
                else
                {
                    TopicTree sTree = new TopicTree();
                    sTree.Move2Top(delIdx, this._topicList);
                    return;
                }
            }
            // An unknown Id throws here, while LevelUp and LevelDown ignore it.
            throw new Exception("目标题目不存在");
        }

        public void Move2End(int topicId)
        {
            ITopicBase topic;
            if (this._topicFinder.TryGetValue(topicId, out topic))
            {
                int delIdx = this._topicList.IndexOf(topic);
                // A topic that is already last needs no move.
                if (delIdx == this._topicList.Count - 1)
                {
                    return;
                }
                if (topic.TopicType == TopicType.Label)
                {
                    this._topicList.RemoveAt(delIdx);
                    this._topicList.Add(topic);
                    return;
                }
                else
                {
                    TopicTree sTree = new TopicTree();
                    sTree.Move2End(delIdx, this._topicList);
                    return;
                }
            }
            throw new Exception("目标题目不存在");
        }
        #region 
        private void MoveTopicByStep(int topicId, int step)
        {
            ITopicBase topic;
            if (this._topicFinder.TryGetValue(topicId, out topic))
            {
                int itemIdx = this._topicList.IndexOf(topic);
                TopicTree sTree = new TopicTree();
                // Example: with siblings 1, 2 and 3, a step of -1 on 3 puts it ahead of 2; after
                // renumbering the old 3 is 2 and the old 2 is 3, and their subtopics follow. A
                // step past either end is clamped, so the first or last sibling stays where it is.
                sTree.MoveByStep(itemIdx, step, this._topicList);
            }
            else
            {
                throw new Exception("目标题目不存在");
            }
        }
        #endregion

        #region 将指定题目升一级
        /// <summary>
        /// 将指定题目升一级
        /// </summary>
        /// <param name="topicId"></param>
        public void LevelUp(int topicId)
        {
            ITopicBase topic;
            if (this._topicFinder.TryGetValue(topicId, out topic))
            {
                if (topic.TopicType==TopicType.Label)
                {
                    return;
                }
                TopicTree sTree = new TopicTree();
                int itemIdx = this._topicList.IndexOf(topic);
                // Example: 2.3 leaves topic 2 and becomes a top-level sibling right after it, that
                // is 3, and the old 3 becomes 4; a top-level topic is left as it is.
                sTree.LevelUp(itemIdx, ref this._topicList);
            }
        }
        #endregion

        #region 将指定题目降一级
        /// <summary>
        /// 将指定题目降一级
        /// </summary>
        /// <param name="topicId"></param>
        public void LevelDown(int topicId)
        {
            ITopicBase topic;
            if (this._topicFinder.TryGetValue(topicId, out topic))
            {
                if (topic.TopicType == TopicType.Label)
                {
                    return;
                }
                TopicTree sTree = new TopicTree();
                int itemIdx = this._topicList.IndexOf(topic);
                // The topic becomes the last child of its previous sibling: 3, following 2 with
                // children 2.1 and 2.2, becomes 2.3. A topic that is the first child of its parent
                // is not moved.
                sTree.LevelDown(itemIdx, ref this._topicList);
            }
        }
        #endregion

        /// <summary>
        /// 修复所有受影响的规则
        /// </summary>
        /// <param name="oldIdx"></param>
        /// <param name="newIdx"></param>
        private void FixRelation(int oldIdx, int newIdx)
        {
            int startidx = oldIdx > newIdx ? newIdx : oldIdx;
            int endidx = oldIdx > newIdx ? oldIdx : newIdx;
            for (int i = startidx + 1; i <= endidx; i++)
            {
            }
        }
        #endregion

        /// <summary>
        /// 内联类，用于生成题目编号
        /// 需要关注生成后的编号是否相等
        /// </summary>
        private class Node
        {
            /// <summary>
            /// Number of the parent topic, or null for a top-level topic.
            /// </summary>
            public string ParentKey;
            /// <summary>
            /// Parent node; for top-level topics this is the TopicTree root.
            /// </summary>
            public Node PNode;
            public ITopicBase Topic;
            public List<Node> Children=new List<Node>();
        }

        /// <summary>
        /// Serves as the root node itself: its Children are the top-level topics, and PNode == this
        /// marks a node as top level.
        /// </summary>
        private class TopicTree : Node
        {
            /// <summary>
            /// Tree node for each numbered topic by Id, filled by BuildTree.
            /// </summary>
            internal Dictionary<int, Node> FinderById = new Dictionary<int, Node>();
            /// <summary>
            /// Labels keyed by their index in the list being rebuilt, so ReSortList can put each
            /// one back at the same index.
            /// </summary>
            private Dictionary<int, ITopicBase> _labelTopic = new Dictionary<int, ITopicBase>();
            private void BuildTree(List<ITopicBase> topicList)
            {
                Dictionary<string, Node> tFinderByNo = new Dictionary<string, Node>();
                List<Node> tAll = new List<Node>();
                //构建用于生成tree的topic集合
                for (int i = 0; i < topicList.Count; i++)
                {
                    ITopicBase topic = topicList[i];
                    if (topic.TopicType == TopicType.Label)
                    {
                        _labelTopic.Add(i, topic);
                        continue;
                    }
                    Node oNode = new Node();
                    oNode.Topic = topic;
                    // ParentKey drops the last segment: "2.1.3" gives "2.1", and "2" gives null.
                    oNode.ParentKey = TopicNoWrapper.GetParentNO(topic.TopicNO);
                    tAll.Add(oNode);
                    oNode.PNode = this;
                    this.FinderById.Add(topic.Id,oNode);
                    // Only the first topic with a given number is registered, so children of a
                    // duplicated number attach to that first topic.
                    if (!tFinderByNo.ContainsKey(topic.TopicNO))
                    {
                        tFinderByNo.Add(topic.TopicNO, oNode);
                    }
                }

                // Nodes are attached in list order, so sibling order in the tree matches the
                // current display order.
                foreach (Node node in tAll)
                {
                    if (string.IsNullOrEmpty(node.ParentKey))
                    {
                        this.Children.Add(node);
                    }
                    else
                    {
                        Node parentNode;
                        if (tFinderByNo.TryGetValue(node.ParentKey, out parentNode))
                        {
                            parentNode.Children.Add(node);
                            node.PNode = parentNode;
                        }
                    }
                }
            }

            internal void MoveByStep(int idx,int step,List<ITopicBase> topicList)
            {
                ITopicBase oTopic = topicList[idx];
                if (oTopic.TopicType==TopicType.Label)
                {
                    topicList.RemoveAt(idx);
                    // A label moves by step in the flat list, clamped to the list bounds.
                    int labelIdx = idx + step;
                    if (labelIdx > topicList.Count)
                    {
                        labelIdx = topicList.Count;
                    }
                    else if (labelIdx < 0)
                    {
                        labelIdx = 0;
                    }
                    topicList.Insert(labelIdx, oTopic);
                    return ;
                }
                this.BuildTree(topicList);

                Node oNode = this.FinderById[oTopic.Id];
                Node pNode = oNode.PNode;
                int curIdx = 0;
                // curIdx is the topic's position among its siblings, not its index in the flat
                // list.
                for (int i = 0; i < pNode.Children.Count; i++)
                {
                    if (pNode.Children[i].Topic.Id==oTopic.Id)
                    {
                        curIdx = i;
                    }
                }
                int turgetIdx = curIdx + step;
                if (turgetIdx > pNode.Children.Count - 1)
                {
                    turgetIdx = pNode.Children.Count - 1;
                }
                else if (turgetIdx < 0)
                {
                    turgetIdx = 0;
                }
                if (turgetIdx!=curIdx)
                {
                    pNode.Children.RemoveAt(curIdx);
                    pNode.Children.Insert(turgetIdx, oNode);
                }
                // ReSortList rewrites both order and numbers from the tree, and the moved node
                // carries its subtree.
                this.ReSortList(ref topicList);
            }

            internal void Move2End(int idx, List<ITopicBase> topicList)
            {
                ITopicBase oTopic = topicList[idx];
                if (oTopic.TopicType == TopicType.Label)
                {
                    topicList.RemoveAt(idx);
                    topicList.Add(oTopic);
                    return;
                }
                this.BuildTree(topicList);

                Node oNode = this.FinderById[oTopic.Id];
                Node pNode = oNode.PNode;
                int curIdx = 0;
                for (int i = 0; i < pNode.Children.Count; i++)
                {
                    if (pNode.Children[i].Topic.Id == oTopic.Id)
                    {
                        curIdx = i;
                    }
                }

                // The topic becomes the last sibling: 2.1 under a parent with three children
                // becomes 2.3.
                pNode.Children.RemoveAt(curIdx);
                pNode.Children.Add(oNode);
                this.ReSortList(ref topicList);
            }

            internal void Move2Top(int idx, List<ITopicBase> topicList)
            {
                ITopicBase oTopic = topicList[idx];
                if (oTopic.TopicType == TopicType.Label)
                {
                    topicList.RemoveAt(idx);
                    topicList.Insert(0,oTopic);
                    return;
                }
                this.BuildTree(topicList);

                Node oNode = this.FinderById[oTopic.Id];
                Node pNode = oNode.PNode;
                int curIdx = 0;
                for (int i = 0; i < pNode.Children.Count; i++)
                {
                    if (pNode.Children[i].Topic.Id == oTopic.Id)
                    {
                        curIdx = i;
                    }
                }

                // The topic becomes the first sibling: 2.3 becomes 2.1, and the old 2.1 and 2.2
                // become 2.2 and 2.3.
                pNode.Children.RemoveAt(curIdx);
                pNode.Children.Insert(0,oNode);
                this.ReSortList(ref topicList);
            }

            internal void FixNo(ref List<ITopicBase> topicList)
            {
                this.BuildTree(topicList);
                // Rebuilding and writing straight back gives every numbered topic consecutive
                // numbers without changing its place in the tree.
                this.ReSortList(ref topicList);
            }

            /// <summary>
            /// 重排topicList列表
            /// </summary>
            /// <param name="topicList"></param>
            private void ReSortList(ref List<ITopicBase> topicList)
            {
                // The list is emptied and refilled depth-first from the tree, and then the labels
                // are put back.
                topicList.Clear();
                this.ReSortListSub(null, this, ref topicList);
                foreach (KeyValuePair<int, ITopicBase> item in this._labelTopic)
                {
                    // Each label is inserted at the index it had in the input list, so labels keep
                    // their absolute positions while the numbered topics around them are
                    // reordered.
                    topicList.Insert(item.Key, item.Value);
                }

            }

            private void ReSortListSub(string pNo, Node node, ref List<ITopicBase> topicList)
            {
                // Children are numbered from the parent number: under "2" they get "2.1", "2.2"
                // and so on, and at the root (pNo null) they get "1", "2" and so on. Each child is
                // written before its own subtree, which gives depth-first order.
                string curTitleNO = TopicNoWrapper.GetChildNO(pNo);
                foreach (Node item in node.Children)
                {
                    ((TopicBase)item.Topic).TopicNO = curTitleNO;
                    topicList.Add(item.Topic);
                    this.ReSortListSub(curTitleNO, item, ref topicList);
                    curTitleNO = TopicNoWrapper.GetNextNO(curTitleNO);
                }
            }

            internal void LevelUp(int idx, ref List<ITopicBase> topicList)
            {
                ITopicBase oTopic = topicList[idx];
                if (oTopic.TopicType == TopicType.Label)
                {
                    return;
                }
                this.BuildTree(topicList);

                Node oNode = this.FinderById[oTopic.Id];
                Node pNode = oNode.PNode;
                // A top-level topic has no higher level to move to.
                if (pNode == this)
                {
                    return;
                }

                int delIdx = 0;
                for (int i = 0; i < pNode.Children.Count; i++)
                {
                    if (pNode.Children[i].Topic.Id == oTopic.Id)
                    {
                        delIdx = i;
                        break;
                    }
                }
                pNode.Children.RemoveAt(delIdx);
                // The topic goes into the grandparent's children right after its old parent.
                for (int i = 0; i < pNode.PNode.Children.Count; i++)
                {
                    if (pNode.PNode.Children[i] == pNode)
                    {
                        pNode.PNode.Children.Insert(i + 1, oNode);
                        break;
                    }
                }
                this.ReSortList(ref topicList);
            }

            internal void LevelDown(int idx, ref List<ITopicBase> topicList)
            {
                ITopicBase oTopic = topicList[idx];
                if (oTopic.TopicType == TopicType.Label)
                {
                    return;
                }
                this.BuildTree(topicList);

                Node oNode = this.FinderById[oTopic.Id];
                Node pNode = oNode.PNode;
                int delIdx = 0;
                for (int i = 0; i < pNode.Children.Count; i++)
                {
                    if (pNode.Children[i].Topic.Id == oTopic.Id)
                    {
                        delIdx = i;
                        break;
                    }
                }
                // The first child has no previous sibling that could become its parent.
                if (delIdx == 0)
                {
                    return;
                }
                pNode.Children.RemoveAt(delIdx);
                // The moved topic comes after the previous sibling's existing children, which keep
                // their order.
                pNode.Children[delIdx - 1].Children.Add(oNode);
                this.ReSortList(ref topicList);
            }
        }
    }

    /// <summary>
    /// 试题编号处理类
    /// </summary>
    public class TopicNoWrapper
    {
        /// <summary>
        /// Keeps the first level segments: GetNOByLevel(1, "3.2.1") is "3", and level 2 gives
        /// "3.2".
        /// </summary>
        public static string GetNOByLevel(int level,string topicNO)
        {
            string[] nos = topicNO.Split(new char[] { '.' });
            return string.Join(".", nos, 0, level);
        }
        /// <summary>
        /// Raises the last segment by one: "2.3" gives "2.4"; null or empty gives "1".
        /// </summary>
        public static string GetNextNO(string topicNO)
        {
            if (string.IsNullOrEmpty(topicNO))
            {
                return "1";
            }
            string[] nos = topicNO.Split(new char[] { '.' });
            nos[nos.Length - 1] = (int.Parse(nos[nos.Length - 1]) + 1).ToString();
            return string.Join(".", nos);
        }

        /// <summary>
        /// Lowers the last segment by one: "2.3" gives "2.2"; a last segment of 1, as in "2.1",
        /// gives null.
        /// </summary>
        public static string GetPreNO(string topicNO)
        {
            string[] nos = topicNO.Split(new char[] { '.' });
            if (int.Parse(nos[nos.Length - 1]) == 1)
            {
                return null;
            }
            nos[nos.Length - 1] = (int.Parse(nos[nos.Length - 1]) - 1).ToString();
            return string.Join(".", nos);
        }

        /// <summary>
        /// Adds a first child segment: "2" gives "2.1"; null or empty gives "1".
        /// </summary>
        public static string GetChildNO(string topicNO)
        {
            if (string.IsNullOrEmpty(topicNO))
            {
                return "1";
            }
            return topicNO + ".1";
        }

        /// <summary>
        /// Compares segment by segment as integers, so "2.10" sorts after "2.9"; the first
        /// differing segment decides, and equal numbers of the same length give 0.
        /// </summary>
        public static int Comparison(string topicNO1, string topicNO2)
        {
            string[] nos1 = topicNO1.Split(new char[] { '.' });
            string[] nos2 = topicNO2.Split(new char[] { '.' });
            for (int i = 0; i < nos1.Length && i < nos2.Length; i++)
			{
                int n1 = int.Parse(nos1[i]);
                int n2 = int.Parse(nos2[i]);
                if (n1 == n2)
                {
                    if (i == nos1.Length - 1 && i == nos2.Length - 1)
                    {
                        return 0;
                    }
                    else
                    {
                        continue;
                    }
                }
                else if (n1 < n2)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
			}
            return 1;
        }

        /// <summary>
        /// Counts the segments: "2.1.3" is level 3.
        /// </summary>
        public static int GetTopicLevel(string topicNO)
        {
            string[] nos = topicNO.Split(new char[] { '.' });
            return nos.Length;
        }

        /// <summary>
        /// Drops the last segment: "2.1.3" gives "2.1"; a single-segment number gives null, which
        /// BuildTree treats as top level.
        /// </summary>
        public static string GetParentNO(string topicNO)
        {
            string[] nos = topicNO.Split(new char[] { '.' });
            if (nos.Length == 1)
            {
                return null;
            }
            return string.Join(".",nos,0,GetTopicLevel(topicNO) - 1);
        }
    }
}
