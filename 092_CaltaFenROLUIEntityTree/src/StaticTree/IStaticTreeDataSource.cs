using System.Collections.Generic;
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.EntityTree.StaticTree
{
    /// <summary>
    /// 静态树 数据源提供接口
    /// </summary>
    public interface IStaticTreeDataSource
    {
        /// <summary>
        /// 数据结构类型  1、枚举 2、代码表  3、系统枚举 (外部适用的是1)
        /// </summary>
        int ShowType { get; set; }
        /// <summary>
        /// 数据类型，apis未定义
        /// </summary>
        string DataType { get; }
        /// <summary>
        /// 交互方式。
        /// </summary>
        bool IsCacehData { get; }
        /// <summary>
        /// 获取树的根节点集合
        /// </summary>
        /// <returns></returns>
        List<StaticTreeDataItem> GetRootItems();
        /// <summary>
        /// 获取指定节点的子节点集合
        /// </summary>
        /// <param name="parentCode">父节点Code</param>
        /// <returns></returns>
        List<StaticTreeDataItem> GetChildrenItems(string parentCode);
        /// <summary>
        /// 初始化数据源参数
        /// </summary>
        /// <param name="context">上下文参数，请不要修改此对象中的数据，影响全局对象</param>
        /// <param name="httpContext">Http上下文</param>
        /// <param name="dicParamenter">绑定控件的参数字典数据，组件属性编辑器中DicParam节点的数据，请不要修改此对象中的数据，会导致缓存控制失效</param>
        void InitParamenter(IContext context, System.Web.HttpContext httpContext, Dictionary<string, object> dicParamenter);
        /// <summary>
        /// 版本化标志
        /// </summary>
        bool IsMultiversion
        {
            // Only a getter is declared, so callers cannot switch versioning on a source; the
            // implementation alone decides it.
            get;
        }
    }
}
