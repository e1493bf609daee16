/*
 * Builds a static tree from the rows of an entity view whose id arrives in the init parameters.
 * InitParamenter stores the context and reads the "enumViewId" entry. When the entry is present,
 * it calls GetEntityTable, which loads the whole entity table once, without structure and without
 * authority filtering. GetEntityTable also records whether the table supports dated versions and
 * whether the view shows codes. GetRootItems and GetChildrenItems then wrap the cached table's
 * root or child rows as tree items. InitParamenter has to run before those two getters, because
 * until then they return empty lists.
 */
using System;
using System.Collections.Generic;
using System.Web;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.EntityTree.StaticTree;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin.Filter
{
    /// <summary>
    /// 用于提供枚举的静态树
    /// </summary>
    public class FilterEnumTreeDataSource : IStaticTreeDataSource
    {
        /// <summary>
        /// 上下文环境
        /// </summary>
        private IContext _context;

        /// <summary>
        /// 实体视图Id
        /// </summary>
        private int _entityViewId;

        /// <summary>
        /// 实体表
        /// </summary>
        private IEntityTable _entityTable;

        /// <summary>
        /// 显示方式:0 显示标题 1显示代码
        /// </summary>
        private int _ShowType = 1;

        /// <summary>
        /// 实体是否支持多版本。
        /// </summary>
        private bool _IsMultiversion = false;

        /// <summary>
        /// 初始化实体信息
        /// </summary>
        private void GetEntityTable()
        {
            // With a non-positive view id, the table, ShowType and IsMultiversion all keep their
            // current values.
            if (this._entityViewId <= 0)
            {
                return;
            }

            #region 获得实体相关的数据信息

            IEntityViewRuntimeController enumViewController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            EntityViewDefine enumView = enumViewController.QueryEntityView(this._entityViewId);
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(_context);
            query.MasterKeys = new com.miletra.expression.common.NameValueSet();

            // The all-versions marker becomes the query's version date when it parses as a date.
            // Otherwise it is passed as the "时期" master key, so one of the two always carries it
            // into the query.
            string version = TableDefine.DateVersionForAll.ToString();

            DateTime dateTime;

            if (DateTime.TryParse(version, out dateTime))
            {
                query.QueryVersionDate = dateTime;
            }
            else
            {
                query.MasterKeys["时期"] = version;
            }

            query.AuthorityOperations = -1;
            // Authority filtering of rows is switched off, so the tree is not reduced by the
            // current user's rights.
            query.FilterRowByAuthority = false;

            query.LoadMode = EntityLoadMode.NoStructure;
            query.EntityView = enumView;
            IEntityTable enumTable = query.ExecuteReader(_context);
            // A null result leaves IsMultiversion unchanged, but ShowType is still taken from the
            // view and the null table is stored. The item getters then return empty lists.
            if (enumTable != null)
            {
                this._IsMultiversion = enumTable.EntityTableDefine.SupportDatedVersion;
            }
            this._ShowType = enumView.ShowCode ? 1 : 0;
            this._entityTable = enumTable;
            #endregion
        }

        #region Implementation of IStaticTreeDataSource

        /// <summary>
        /// 获得最顶层的项
        /// </summary>
        /// <returns>最顶层的项</returns>
        public List<StaticTreeDataItem> GetRootItems()
        {
            List<StaticTreeDataItem> items = new List<StaticTreeDataItem>();
            if (this._entityTable != null)
            {
                IList<IDataRow> rootRows = this._entityTable.GetRootRows();
                foreach (IDataRow row in rootRows)
                {
                    items.Add(new EntityStaticTreeDataItem(row));
                }
            }

            return items;
        }

        /// <summary>
        /// 获得子项
        /// </summary>
        /// <param name="parentCode">父项Code</param>
        /// <returns>子项</returns>
        public List<StaticTreeDataItem> GetChildrenItems(string parentCode)
        {
            List<StaticTreeDataItem> items = new List<StaticTreeDataItem>();
            if (this._entityTable != null)
            {
                // parentCode is passed unchanged to GetChildRows. The rootRows variable here
                // actually holds the children of that code.
                IList<IDataRow> rootRows = this._entityTable.GetChildRows(parentCode);
                foreach (IDataRow row in rootRows)
                {
                    items.Add(new EntityStaticTreeDataItem(row));
                }
            }
            return items;
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        public string DataType
        {
            get { return "FilterEnumTreeDataSourceKey"; }
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        /// <param name="context">上下文环境</param>
        /// <param name="httpContext">页面上下文</param>
        /// <param name="dicParamenter">需要传递的当前表设置东西</param>
        public void InitParamenter(IContext context, HttpContext httpContext, Dictionary<string, object> dicParamenter)
        {
            _context = context;
            object objEnumViewDefine;
            // With no "enumViewId" entry, the cached table is cleared so both getters return empty
            // lists. The old view id is left as it is.
            if (!dicParamenter.TryGetValue("enumViewId", out objEnumViewDefine))
            {
                this._entityTable = null;
                return;
            }

            // The value goes through ToString before Convert.ToInt32, so a non-numeric string
            // throws FormatException. For example, "15" selects view 15.
            this._entityViewId = Convert.ToInt32(objEnumViewDefine.ToString());

            this.GetEntityTable();
        }

        /// <summary>
        /// 是否对初始化的静态树的结果进行缓存，如果缓存，那么在该窗口的第二次请求时，直接使用服务器端的数据，而不会再次请求服务器
        /// </summary>
        public bool IsCacehData
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 显示方式:0 显示标题 1显示代码
        /// </summary>
        public int ShowType
        {
            get
            {
                return this._ShowType;
            }
            set
            {
                this._ShowType = value;
            }
        }

        /// <summary>
        /// 实体是否支持多版本。
        /// </summary>
        public bool IsMultiversion
        {
            get
            {
                return this._IsMultiversion;
            }
        }
        #endregion
    }
}
