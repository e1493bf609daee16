/*
 * Creates LoadLayoutScheme objects. NewRunTimeInstance returns a new instance on every call, built
 * through the parameterless constructor, so authority filtering is off and the first scheme loads
 * at once. InitInstance sets the static _defaultInstance back to null.
 */
using System.Web;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.Portal.Home.Block;
using CaltaFen.Portal.Home;
using CaltaFen.Portal;
using CaltaFen.Nep;
using CaltaFen.ROL.Authority;

namespace CaltaFen.ROL.UI.PortalIndexModules.Common
{
    /// <summary>
    /// 读取场景信息工厂类
    /// </summary>
    public class LayoutSchemeFactory
    {

        private static readonly object InitLock = new object();

        private static LoadLayoutScheme _defaultInstance = null;

        /// <summary>
        /// 获取指向的实体
        /// </summary>
        /// <returns></returns>
        public static LoadLayoutScheme NewRunTimeInstance()
        {
            // Nothing is cached here, so each call repeats the database and config-file lookups.
            return new LoadLayoutScheme();
        }
        public static void InitInstance()
        {
            _defaultInstance = null;
        }
    }
}
