/*
 * Specializes the integer entity category for tables that may have a supplementary organisation
 * field. It replaces the control string loader with one that also draws on the user link cache and
 * the user-entity link manager.
 */
using com.miletra.authority;
using com.miletra.authority.control;
using com.miletra.lists;

namespace CaltaFen.ROL.DataAccess.Impl.Authority
{
    class IntFMDMResourceCategory : IntEntityResourceCategory
    {
        /// <summary>当前实体表是否有补充机构字段</summary>
        private readonly bool _hasBblx;
        private GlobalUnitControlDataLoader _myLoader;

        /// <summary>机构资产可控可管理资源类别的构造函数</summary>
        /// <param name="instance">ROL Instance</param>
        /// <param name="cache">实体数据缓存</param>
        /// <param name="cacheLevel">可控字符串缓存选项</param>
        /// <param name="entityViewId">实体视图ID</param>
        internal IntFMDMResourceCategory(Framework.ROLInstance instance, EntityCache cache, int cacheLevel, int entityViewId)
            : base(instance, cache, cacheLevel, entityViewId)
        {
            // Set only when the table has that field and the view is the default view.
            _hasBblx = cache.EntityTable.HasBblxField && cache.EntityTable.EntityView.IsDefault;
        }

        public override ControlStringLoader ControlStringLoader
        {
            get
            {
                // Created lazily on first access. It wraps the base loader and is then reused for
                // every later call.
                if (_myLoader == null)
                {
                    _myLoader = new GlobalUnitControlDataLoader(
                        base.ControlStringLoader
                        , Integration.Default.UserLinkCache
                        , Integration.Default.UserEntityLinkManager
                        , _hasBblx);
                }
                return _myLoader;
            }
        }
    }
}
