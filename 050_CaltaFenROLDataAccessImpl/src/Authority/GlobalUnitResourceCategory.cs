/*
 * Sets up the global unit entity as an authority resource category built on
 * StrEntityResourceCategory. The constructor records whether the entity table has HasBblxField on
 * its default view and registers the user-entity link manager for resource changes. In
 * three-manager authority mode it also forces fixed control strings for keys 10, 11 and 12 on the
 * vgd__owner and vgd__children entries. On first use, the control string loader is wrapped in a
 * GlobalUnitControlDataLoader that receives that flag.
 */
using System;
using com.miletra.authority;
using com.miletra.authority.control;
using com.miletra.authority.resources;
using CaltaFen.Framework;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.Authority.AuthorityMode;
using CaltaFen.ROL.DataAccess.Authority;
using static com.miletra.authority.Integration;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Authority
{
    /// <summary>
    /// 全局单位资源类型
    /// </summary>
    public class GlobalUnitResourceCategory : StrEntityResourceCategory
    {
        /// <summary>
        /// 是否有版本类型字段(主版本才有)
        /// </summary>
        private readonly bool _hasBblx;
        private GlobalUnitControlDataLoader _myLoader;


        public GlobalUnitResourceCategory(ROLInstance instance, EntityCache cache, int cacheLevel, int enityViewId)
            : base(instance, cache, cacheLevel, enityViewId)
        {
            _hasBblx = cache.EntityTable.HasBblxField && cache.EntityTable.EntityView.IsDefault;

            addResourceChangeListener(Default.UserEntityLinkManager);

            // 如果是三员模式，需要强制设置超级管理员控制串
            if (AuthorityMode.CurrentMode.Equals(AuthorityMode.ThreeMgerMode))
            {
                // Each control string has one character per operation, so its length follows the
                // size of the operation set.
                Int32 operationLength = this.operationSet.Size;
                Char _forbidAccess = ControlData.ForbidAccess.PackedData;
                Char _actAccess = ControlData.ActAccess.PackedData;

                // 授予权限
                Char[] _chars = new Char[operationLength];
                // Positions 0 and 7 get act access and all others get forbid access. With fewer
                // than eight operations, only position 0 is granted.
                for (int _loop = 0; _loop < operationLength; _loop++)
                {
                    if (_loop == 0 ||
                        _loop == 7)
                    {
                        _chars[_loop] = _actAccess;
                    }
                    else
                    {
                        _chars[_loop] = _forbidAccess;
                    }
                }
                // new String copies the buffer, so refilling _chars below does not change strings
                // that were already forced.
                String _ca = new String(_chars);
                ControlStringManager.forceControlString(10, "vgd__owner", _ca);
                ControlStringManager.forceControlString(12, "vgd__owner", _ca);
                ControlStringManager.forceControlString(12, "vgd__children", _ca);
                for (int _loop = 0; _loop < operationLength; _loop++)
                {
                    // The same buffer is refilled, so the children string for key 10 grants
                    // positions 2 and 3 in addition to the two granted in its owner string.
                    if (_loop == 0
                        || _loop == 7
                        || _loop == 2
                        || _loop == 3)
                    {
                        _chars[_loop] = _actAccess;
                    }
                    else
                    {
                        _chars[_loop] = _forbidAccess;
                    }
                }
                _ca = new String(_chars);
                ControlStringManager.forceControlString(10, "vgd__children", _ca);


                //强制设置超级管理员自身或后代单位的控制串
                Char _adminAccess = ControlData.FullAccess.PackedData;
                Char _adminCAcess = ControlData.AdminAccess.PackedData;

                // 授予权限
                for (int _loop = 0; _loop < operationLength; _loop++)
                {
                    // Positions 0 and 7 get FullAccess and the rest get AdminAccess; the result is
                    // used for both entries of key 11.
                    if (_loop == 0 ||
                        _loop == 7)
                    {
                        _chars[_loop] = _adminAccess;
                    }
                    else
                    {
                        _chars[_loop] = _adminCAcess;
                    }
                }
                _ca = new String(_chars);

                ControlStringManager.forceControlString(11, "vgd__owner", _ca);
                ControlStringManager.forceControlString(11, "vgd__children", _ca);
            }
        }

        public override com.miletra.authority.control.ControlStringLoader ControlStringLoader
        {
            get
            {
                // The loader is created on first access and then reused; it wraps the base loader
                // rather than replacing it.
                if (_myLoader == null)
                {
                    _myLoader = new GlobalUnitControlDataLoader(base.ControlStringLoader, Default.UserLinkCache, Default.UserEntityLinkManager, _hasBblx);
                }
                return _myLoader;
            }
        }
    }


}
