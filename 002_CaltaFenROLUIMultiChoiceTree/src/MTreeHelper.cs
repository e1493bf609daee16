/*
 * Static helpers that link a tree data source to the page and to the selection stored in the
 * session. GetPageTree cuts a node list down to one page and appends DataItem.ON_SUCCESS once the
 * end of the data is reached. SetInitNodes and GetNodesByExecCmd save the selected-key set and
 * replay commands on it through MultiTreeNodesManager and the command dispatcher. GetMatchPath
 * walks the tree depth first with a regex and turns the n-th hit into a slash-joined key path by
 * climbing ParentId links.
 */
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.MultiChoiceTree.Operates;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace CaltaFen.ROL.UI.MultiChoiceTree
{
    public static class MTreeHelper
    {
        /// <summary>
        /// 每页显示8条，显示8条为满页，满页可能带有分页项，也可能不带分页项。
        /// </summary>
        public static readonly int ShowPageNum = 8;
        /// <summary>
        /// Sentinel ParentId value: when BaseAnsyTreeDataSet sees it, it returns every node in one
        /// response instead of one page of children.
        /// </summary>
        public const string LoadAll = "sysLoadAll";

        /// <summary>
        /// Limit on each regex match in the search, so a costly pattern ends in a
        /// RegexMatchTimeoutException instead of running on.
        /// </summary>
        private static readonly TimeSpan MatchTimeout = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Event names compared against the provider's Event string; DoWebSearch acts only on
        /// FindNext.
        /// </summary>
        public static class Event
        {
            public const string Insert = "insert";
            public const string Delete = "delete";
            public const string Reload = "reload";
            public const string Moveup = "moveup";
            public const string Movedown = "movedown";
            public const string FindNext = "findNext";
            public const string SubmitCmd = "submitCmd";
            public const string DragNode = "dragNode";
            public const string FormulaSearch = "formulaSearch";
            public const string CountSelected = "countSelected";
        }

        /// <summary>
        /// 根据起始索引，返回固定数量的树型集合（startIndex表示起始位置（从0开始），returnNum表示返回条数（如果等于0，返回所有childs））
        /// </summary>
        /// <param name="treeData">查询值</param>
        /// <param name="startIndex">树形启始索引</param>
        /// <param name="returnNum">返回条数（如果为0返回所有）</param>
        /// <returns></returns>
        public static ICollection<ResultData> GetPageTree(ICollection<MTreeItem> treeData, 
            int startIndex, int returnNum)
        { 
            ICollection<ResultData> pageTreeData = new Collection<ResultData>();
            // A null source gives an empty collection with no ON_SUCCESS marker.
            if (treeData != null)
            {
                // An empty level still returns the end-of-data marker on its own.
                if (treeData.Count == 0)//没有节点返回空
                {
                    pageTreeData.Add(DataItem.ON_SUCCESS);
                    return pageTreeData;
                }
                
                // A returnNum of 0 ignores startIndex and returns every item followed by the
                // marker.
                if (returnNum == 0)//返回0返回所有数据
                {
                    foreach (var m in treeData)
                    {
                        pageTreeData.Add(m);
                    }
                    pageTreeData.Add(DataItem.ON_SUCCESS);
                }
                else //有返回数，返回指定数量的数据
                {
                    // Example with 20 items and a page size of 8: startIndex 8 gives resultnum 16,
                    // so items 8..15 are returned with no marker and more pages follow. startIndex
                    // 16 gives 24, which is clamped to 20, so items 16..19 are returned plus
                    // ON_SUCCESS. A resultnum exactly equal to the count also finishes.
                    int resultnum = startIndex + returnNum; //需要返回的的条数
                    bool isFinish = false; //是否返回完成

                    //返回的条数大于数据总条数
                    if (resultnum >= treeData.Count)
                    {
                        resultnum = treeData.Count; //将返回条数等于数据总数
                        isFinish = true;
                    }

                    //从startIndex开始加载树型
                    for (int j = startIndex; j < resultnum; j++)
                    {
                        // ElementAt indexes directly when the collection is a list, but otherwise
                        // enumerates from the start on every call.
                        pageTreeData.Add(treeData.ElementAt(j));
                    }

                    if (isFinish)
                    {
                        pageTreeData.Add(DataItem.ON_SUCCESS);
                    }
                }
            }

            return pageTreeData;
        }
        
        /// <summary>
        /// 设置默认选中节点
        /// </summary>
        /// <param name="customTreeId">树型自定义Id（唯一）</param>
        /// <param name="selectedNodes">需要初始化的默认节点集合</param>
        public static void SetInitNodes(string customTreeId, HashSet<string> selectedNodes)
        { 
            // The set is stored in the session by reference, so later changes to that same HashSet
            // object are what the next request reads.
            var mgr = new MultiTreeNodesManager();
            mgr.SetEntityTreeNodes(customTreeId, selectedNodes);
        }

        /// <summary>
        /// 执行操作指令
        /// </summary>
        /// <param name="cmds">指令集</param>
        /// <returns>返回操作过后的树型集合</returns>
        public static HashSet<string> GetNodesByExecCmd(OperationCmd[] cmds, ITreeDBQuery treeQuery, string customTreeId)
        {
            if (treeQuery == null)
            {
                throw new ArgumentNullException("treeQuery");
            }

            if (customTreeId == null)
            {
                throw new ArgumentNullException("customTreeId");
            }

            if (cmds == null)
            {
                throw new ArgumentNullException("cmds");
            }

            var mgr = new MultiTreeNodesManager();
            // GetDefaultsNodes returns a copy, so the commands change only this working set;
            // nothing is saved until the caller passes the result to SetInitNodes.
            treeQuery.SelectedNodes = mgr.GetDefaultsNodes(customTreeId);

            // The commands run in array order against the query's SelectedNodes, and that same set
            // object is returned.
            TreeOptsMapper mapper = new DefaultTreeOptsMapper(treeQuery);
            BaseImplsDispatcher opts = new BaseImplsDispatcher(mapper);

            //执行操作指令
            opts.ExecCmd(cmds, treeQuery.SelectedNodes); 
            return treeQuery.SelectedNodes;
        }

        /// <summary>
        /// 查询一个匹配特定条件的节点以及它的家族路径。
        /// 如果没有查询到节点则返回""，如果查询到节点返回家族路径(以"/"分长度）
        /// </summary>
        /// <param name="query">查询器</param>
        /// <param name="matchStr">匹配检索条件，可为正则表达式（
        /// 检索树型字符串匹配，如：基础医疗机构，就取得一个字符串的匹配（"最终节点标题/最终节点标题"）
        /// 都没有匹配返回""，匹配返回"parent/parent/../parent"
        /// </param>
        /// <param name="searchIndex">从第几个查询（-1表示查询完成为空，0表示只能查询到第一个值，1.....） </param>
        /// <returns></returns>
        public static string GetMatchPath(ITreeDBQuery query, string matchStr, int searchIndex)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }
            if (matchStr == null)
            {
                throw new ArgumentNullException("matchStr");
            }

            object locker = new object();
            // oldIndex keeps the requested position, because the recursive search decrements
            // searchIndex.
            int oldIndex = searchIndex;
            MTreeItem matchNode;
            string traceStr;
            Collection<MTreeItem> parents;
            string parentsStr;

            lock (locker)
            {
                matchNode = new MTreeItem();
                // The search starts at the root level by passing a null parent key to
                // GetDirChilds.
                GetMetchNodeByDepth(query, null, matchStr, ref matchNode, ref searchIndex);

                // Both values being zero means the first match was asked for and nothing matched,
                // since a hit would have pushed searchIndex to -1; that case returns the literal
                // string "null". A later position with too few hits falls through to an empty key
                // and returns "".
                if (searchIndex == 0 && oldIndex == 0)
                {
                    return "null";
                }
                traceStr = "";
                if (!string.IsNullOrEmpty(matchNode.Key))
                {
                    parents = new Collection<MTreeItem>();
                    // Parents are collected from the match upward, so the path starts with the
                    // match: a hit C under B under root A yields "C/B/A".
                    GetParents(query, matchNode.Key, parents);

                    traceStr = GetGenealogyStr(parents);
                    parentsStr = traceStr;
                    return parentsStr.TrimEnd('/');
                }
                return "";
            }
        }

        /// <summary>
        /// 获取树型结构的家谱路径
        /// </summary>
        /// <param name="genealogy"></param>
        /// <returns></returns>
        private static string GetGenealogyStr(ICollection<MTreeItem> genealogy)
        {
            StringBuilder builder = new StringBuilder();
            // A null list gives ""; otherwise each key is followed by "/" and the final slash is
            // trimmed.
            if (genealogy == null) return "";
            foreach (var item in genealogy)
            {
                builder.AppendFormat("{0}/", item.Key); 
            }

            return builder.ToString().TrimEnd('/');
        }

        /// <summary>
        /// Preorder depth-first search: each node is tested before its subtree, and siblings are
        /// tested in the order GetDirChilds returns them. index is the number of matches still to
        /// skip; every match decrements it, and the match that takes it below zero becomes
        /// matchNode. Example: index 1 skips the first hit and returns the second. Because index is
        /// passed by ref, the negative value also stops the loop of every caller up the recursion.
        /// </summary>
        private static void GetMetchNodeByDepth(ITreeDBQuery query, string key,
            string metchStr, ref MTreeItem matchNode, ref int index)
        {
            ICollection<MTreeItem> nodes = new Collection<MTreeItem>();
            nodes = query.GetDirChilds(key);

            // An invalid pattern throws ArgumentException from this constructor.
            Regex reg = new Regex(metchStr, RegexOptions.None, MatchTimeout);
            Match m = null;

            if (nodes != null && nodes.Count > 0)
            {
                foreach (var n in nodes)
                {
                    if (index < 0) return;

                    // For a node with a title, the title is tried first and the key only when the
                    // title does not match.
                    if (!string.IsNullOrEmpty(n.Title))
                        m = reg.Match(n.Title);

                    if (m != null && !m.Success)
                    {
                        m = reg.Match(n.Key);
                    }

                    if (m != null && m.Success)
                    {
                        index--;
                        if (index < 0)
                        {
                            matchNode = n;
                            return;
                        }
                    }

                    // The search descends only when the node reports HasChildren, so nothing below
                    // a node whose flag is false is searched.
                    if (n.HasChildren)
                    {
                        GetMetchNodeByDepth(query, n.Key, metchStr, ref matchNode, ref index);
                    }
                }
            } 
        }

        /// <summary>
        /// 从子节点到父节点递归查找树型节点
        /// </summary>
        /// <param name="query"></param>
        /// <param name="key"></param>
        /// <param name="parents"></param>
        private static void GetParents(ITreeDBQuery query, string key, ICollection<MTreeItem> parents)
        {
            // Recursion stops at an unknown key or at a node whose ParentId is null or empty.
            var node = query.GetSingleNode(key);
            if (node != null)
            {
                parents.Add(node);
                if (node.ParentId != null && !string.IsNullOrEmpty(node.ParentId))
                {
                    GetParents(query, node.ParentId, parents);
                }
            }
        }
    }
}
