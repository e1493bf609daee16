/*
 * Static entry point that obtains an IDesignTimeCacheFactory implementation once and forwards
 * create and reset calls to it. The Boolean argument picks which of two static slots, design-time
 * or runtime, keeps the returned cache, and the caller gets the same instance back.
 */
using System;
using System.ComponentModel.Design;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.ParamCheck.ParamCheck {
    public interface IDesignTimeCacheFactory {
        IDesignTimeCache CreateDesignTimeCache(Boolean designTimeCaches);
        IDesignTimeCache ResetDesignTimeCache(Boolean designTimeCaches);
    }
    public static class DesignTimeCacheFactory{
        private static IDesignTimeCacheFactory _factory;
        /// <summary>
        /// Runs once before the class is first used; if the binding throws here, the type fails to
        /// initialize and every later call on this class throws as well.
        /// </summary>
        static DesignTimeCacheFactory() {
            _factory = LateBindingManager.NewBindingInstance<IDesignTimeCacheFactory>();
        }
        static IDesignTimeCache _DesignCache;
        static IDesignTimeCache _RuntimeCache;
        /// <summary>
        /// 根据设计时缓存标志初始化DesignTimeCacheFactory
        /// </summary>
        /// <param name="designTimeCaches"></param>
        public static IDesignTimeCache CreateDesignTimeCache(Boolean designTimeCaches) {
            if (designTimeCaches) {
                return _DesignCache = _factory.CreateDesignTimeCache(designTimeCaches);
            } else {
                return _RuntimeCache = _factory.CreateDesignTimeCache(designTimeCaches);
            }
        }

        /// <summary>
        /// Overwrites only the slot chosen by the flag with the result of the factory's reset; the
        /// other slot keeps its cache.
        /// </summary>
        public static IDesignTimeCache ResetDesignTimeCache(Boolean designTimeCaches) {
            if (designTimeCaches) {
                return _DesignCache = _factory.ResetDesignTimeCache(designTimeCaches);
            } else {
                return _RuntimeCache = _factory.ResetDesignTimeCache(designTimeCaches);
            }
        }
    }
}
