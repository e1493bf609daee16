/*
 * Provides static tree items for a chosen list of entity keys, arranged by their ancestry in a
 * full entity tree. The constructor loads the whole entity view as a full tree once. Each request
 * for children then scans the key list, finds each key's row, and keeps the rows whose ancestor
 * path contains the parent. A row counts as a direct child when no other listed key sits between
 * it and that parent. Unlisted intermediate levels are therefore skipped, and a listed entity
 * hangs under its nearest listed ancestor. Dispose releases the loaded table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataState;
using System.Web;
using com.miletra.expression.common;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.UI.EntityTree.StaticTree
{
    /// <summary>
    /// 只有指定的实体数据的静态树数据源
    /// </summary>
    public class EntityKeysListStaticTreeDataSource : IStaticTreeDataSource, IDisposable
    {
        protected List<string> _entityKeys = null; //实体数据行的code的集合
      
        IEntityTable _table = null;
        bool _IsMultiversion = false;
       
        int _ShowType = 1;
        public EntityKeysListStaticTreeDataSource(List<string> entityKeys, IContext context, EntityViewDefine entityViewDefine, DateTime versionDate, bool filterRowsByAuthority, int operation)
        {
            this._entityKeys = entityKeys;

            // The whole view is read in FullTree mode with empty master keys, and then
            // BuildFullTree is run. The lookups below read ParentsEntityKeyDataPath from this
            // table.
            _table = GetEntityTable(context, entityViewDefine, versionDate, filterRowsByAuthority, operation);

            if (_table != null && _table.EntityTableDefine.SupportDatedVersion)
            {
                _IsMultiversion = true;
            }
            // ShowType is 1 when the view shows codes and 0 otherwise; the setter can change it
            // later.
            _ShowType = entityViewDefine.ShowCode ? 1 : 0;
        }
        static IEntityTable GetEntityTable(IContext context, EntityViewDefine entityViewDefine, DateTime aVersionTime, bool filterRowByAuthority, int operation)
        {
         
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);
            query.FilterRowByAuthority = filterRowByAuthority;
            query.QueryVersionDate = aVersionTime;
            query.AuthorityOperations = operation;
            query.MasterKeys = new NameValueSet();
            query.LoadMode = EntityLoadMode.FullTree;
            query.EntityView = entityViewDefine;
            IEntityTable table = query.ExecuteReader(context);
            table.BuildFullTree();
            return table;
        }


        #region IStaticTreeDataSource 成员

        public List<StaticTreeDataItem> GetRootItems()
        {
            
            // A null parent makes GetAllChildren accept every listed key, so the roots are the
            // listed rows with no listed ancestor.
            return GetChildrenItems(null);
        }

        public List<StaticTreeDataItem> GetChildrenItems(string parentCode)
        {
           
            List<IDataRow> directChildrenRows = GetDirectChildren(parentCode);
            List<StaticTreeDataItem> directChildren = new List<StaticTreeDataItem>();
            foreach (IDataRow r in directChildrenRows)
            {
            
                directChildren.Add(new EntityStaticTreeDataItem(r));
            }
            return directChildren;
        }

        /// <summary>
        /// 获取树结点中直接子结点的列表
        /// </summary>
       
        /// <returns>直接子结点的列表</returns>
        private List<IDataRow> GetDirectChildren(string pEntityKeyData)
        {
            List<IDataRow> ret = new List<IDataRow>();
            List<IDataRow> allChildren = GetAllChildren(pEntityKeyData); //取得所有的子结点
            foreach (IDataRow child in allChildren)
            {
                if (!HasSubLevelChild(child, pEntityKeyData))
                {
                    ret.Add(child); //如果child没有有效的子结点存在, 则child是直接子结点
                }
            }
            return ret;
        }

        /// <summary>
        /// 获取指定结点的所有子结点
        /// </summary>
        /// <param name="pEntityKeyData">指定结点</param>
        /// <returns>指定结点员的所有子结点</returns>
        private List<IDataRow> GetAllChildren(string pEntityKeyData)
        {
            List<IDataRow> ret = new List<IDataRow>();
            for (int i = 0; i < _entityKeys.Count; i++)
            {
                // Keys that have no row in the loaded table are silently skipped.
                IDataRow row = _table.FindByEntityKey(_entityKeys[i]);
                if (row != null)
                {
                    string[] parents = row.ParentsEntityKeyDataPath;
                    if (string.IsNullOrEmpty(pEntityKeyData) || parents.Contains(pEntityKeyData)) //如果parents路径中包含pEntityKeyData，表示是pEntityKeyData节点的子节点
                    {
                        ret.Add(row);
                    }
                }
                
            }
            return ret;
        }

        /// <summary>
        /// 检查指定结点是否存在某一层级的子结点
        /// </summary>
        /// <param name="selectDataRow"></param>
        /// <param name="curParentEntityKeyData"></param>
        /// <returns></returns>
        private bool HasSubLevelChild(IDataRow selectDataRow, string curParentEntityKeyData)
        {
            List<string> parents = selectDataRow.ParentsEntityKeyDataPath.ToList();
            // IndexOf returns -1 when the parent is null or absent from the path, so idx becomes 0
            // and the whole path is scanned; otherwise only entries after the parent are checked.
            // Example: with keys A and C and C's path [A, B], C is not a direct root child because
            // A is listed. Under A, only B is checked; it is unlisted, so C is a direct child of
            // A.
            int idx = parents.IndexOf(curParentEntityKeyData) + 1; 
            for (int i = idx; i < parents.Count; i++)
            {//这里是递归多级子节点，不是显示多少层级，显示多少级按树状结构显示
                for (int j = 0; j < _entityKeys.Count; j++)
                {
                    if (_entityKeys[j] == parents[i])
                        return true;
                }
          
             
            }

            return false;
        }

   
      
        #region IDisposable 成员

        public void Dispose()
        {
            _table.Dispose();
        }

        #endregion

        #region IStaticTreeDataSource 成员


        public string DataType
        {
            // DataType is always an empty string and IsCacehData is always true for this source.
            get { return ""; }
        }

       
        public bool IsCacehData
        {
            get { return true; }
        }

        /// <summary>
        /// Parameters are ignored; all setup happens in the constructor.
        /// </summary>
        public void InitParamenter(IContext context, HttpContext httpContext, Dictionary<string, object> dicParamenter)
        {
            
        }

        public int ShowType
        {
            get
            {
                return _ShowType;
            }
            set
            {
                _ShowType = value;
            }
        }

       
        #endregion



        public bool IsMultiversion
        {
            get { return _IsMultiversion; }
        }
        #endregion
    }
}
