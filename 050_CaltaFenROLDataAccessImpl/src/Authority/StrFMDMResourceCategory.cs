/*
 * Adds a control-string loader to the string-keyed entity category. On first access it wraps the
 * inherited loader in a GlobalUnitControlDataLoader and caches it for later calls. The wrapper
 * receives the default integration's user link cache and user entity link manager, plus a flag
 * fixed in the constructor.
 */
using CaltaFen.Framework;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Authority;
using CaltaFen.Nep.Components;

// ReSharper disable CheckNamespace
namespace CaltaFen.ROL.DataAccess.Impl.Authority
// ReSharper restore CheckNamespace
{
    internal class StrFMDMResourceCategory : StrEntityResourceCategory
    {
        private readonly bool _hasBblx;

        private GlobalUnitControlDataLoader _myLoader;

        internal StrFMDMResourceCategory(ROLInstance instance, EntityCache cache, int cacheLevel, int entityViewId) :
            base(instance, cache, cacheLevel, entityViewId)
        {
            // The flag is true only when the entity table has the Bblx field and the view is the
            // default one.
            this._hasBblx = cache.EntityTable.HasBblxField && cache.EntityTable.EntityView.IsDefault;
        }

        public override com.miletra.authority.control.ControlStringLoader ControlStringLoader
        {
            get
            {
                // The wrapper is built once, from the base loader as it is on first access, and
                // then reused.
                if (_myLoader == null)
                {
                    _myLoader = new GlobalUnitControlDataLoader(base.ControlStringLoader,
                        com.miletra.authority.Integration.Default.UserLinkCache,
                        com.miletra.authority.Integration.Default.UserEntityLinkManager,
                        this._hasBblx);
                }
                return _myLoader;
            }
        }
    }
}
