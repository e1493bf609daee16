/*
 * Base data sets that feed tree nodes to the page. Each call to GetScriptObjects first asks the
 * subclass for a fresh query through InitDsQuery, stores it in TreeDBQuery, and then hands a node
 * list to MTreeHelper.GetPageTree. The async variant pages one level of children per request, or
 * returns the whole tree for the LoadAll sentinel. The static variant always returns the whole
 * tree at once.
 */
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ScopeCode = CaltaFen.ROL.UI.Model.Model.ScopeCode;

namespace CaltaFen.ROL.UI.MultiChoiceTree.Model
{
    public abstract class BaseMTreeDataSet<TQuery> : WebTreeDataSet
    {
        /// <summary>
        /// Passed to GetPageTree as the page size; the default of 0 returns every child of a level
        /// in one response.
        /// </summary>
        public int LayerNumber = 0;
        public TQuery TreeDBQuery { get; protected set; }

        protected BaseMTreeDataSet(string name, ScopeCode scope) 
            : base(name, scope)
        { }

        /// <summary>
        /// When true, the async set returns null and never calls InitDsQuery.
        /// </summary>
        public bool DontRender { get; set; }

        public abstract TQuery InitDsQuery();
    }

    public abstract class BaseAnsyTreeDataSet<TQuery> : BaseMTreeDataSet<TQuery> where TQuery : ITreeDBQuery
    {
        protected BaseAnsyTreeDataSet(string name, ScopeCode scope)
            : base(name, scope)
        { }

        /// <summary>
        /// 异步加载树型时会被调用
        /// </summary>
        public sealed override IEnumerable<ResultData> GetScriptObjects()
        {
            if (DontRender) return null;
            ICollection<ResultData> nodesTree = new Collection<ResultData>();

            TQuery query = InitDsQuery();
            if (query == null) throw new NotImplementedException("没有实现SetTreeDBQuery设置ITreeDBQuery属性");
            TreeDBQuery = query;
        
            // Root requests and ordinary requests both read the children of ParentId and page from
            // Provider.Index; only the LoadAll sentinel switches to the full node list without
            // paging.
            if (string.IsNullOrEmpty(ParentId))
            {
                var allChilds = TreeDBQuery.GetDirChilds(ParentId);
                nodesTree = MTreeHelper.GetPageTree(allChilds, Provider.Index, LayerNumber);
            }
            else if (ParentId == MTreeHelper.LoadAll)
            {
                var allNodes = TreeDBQuery.GetAllNodes();
                nodesTree = MTreeHelper.GetPageTree(allNodes, 0, 0);
            }
            else
            {
                var allChilds = TreeDBQuery.GetDirChilds(ParentId);
                nodesTree = MTreeHelper.GetPageTree(allChilds, Provider.Index, LayerNumber);
            }

            return nodesTree;
        }
    }

    public abstract class BaseStaticTreeDataSet<TQuery> : BaseMTreeDataSet<TQuery> where TQuery : ITreeDBQuery
    {
        protected BaseStaticTreeDataSet(string name, ScopeCode scope)
            : base(name, scope)
        { }

        /// <summary>
        /// 静态渲染树型时会被调用
        /// </summary>
        public sealed override IEnumerable<ResultData> GetScriptObjects()
        {
            TQuery query = InitDsQuery();
            if (query == null) throw new NotImplementedException("没有实现SetTreeDBQuery设置ITreeDBQuery属性"); 
            TreeDBQuery = query;

            ICollection<ResultData> nodesTree;
            ICollection<MTreeItem> allNodes = TreeDBQuery.GetAllNodes();
            nodesTree = MTreeHelper.GetPageTree(allNodes, 0, 0);
            return nodesTree;
        }
    }
}
