/*
 * Keeps a process-wide registry of block types: the extension-point Register and UnRegister
 * overrides add and remove HomeBlockTypeDefine attributes in one static list, which callers read
 * whole or search by name. Because the list is static, every instance and caller shares it.
 */
using System.Collections.Generic;
using System.Reflection;

using CaltaFen.Framework.Asm;

namespace CaltaFen.Portal.Home.HomeBlockType
{
    public class HomeBlockTypeManager : ExtensionPoint
    {
        private static List<HomeBlockTypeDefine> _AllBlockTypes = new List<HomeBlockTypeDefine>();

        public static List<HomeBlockTypeDefine> QueryAllBlockTypes()
        {
            return _AllBlockTypes;
        }
        /// <summary>
        /// Linear scan that returns the first type whose Name equals name exactly, case-sensitive,
        /// or null when none does.
        /// </summary>
        public static HomeBlockTypeDefine QueryByName(string name)
        {
            foreach (var item in _AllBlockTypes)
            {
                if (item.Name == name) return item;
            }
            return null;
        }
        private static void Register(HomeBlockTypeDefine attribute)
        {
            _AllBlockTypes.Add(attribute);
        }
        private static void UnRegister(HomeBlockTypeDefine attribute)
        {
            _AllBlockTypes.Remove(attribute);
        }

        public override void Register(Assembly assembly, ExtensionAttribute attribute)
        {
            // An attribute of any other type fails the cast with InvalidCastException.
            Register((HomeBlockTypeDefine)attribute);
        }

        public override void UnRegister(Assembly assembly, ExtensionAttribute attribute)
        {
            UnRegister((HomeBlockTypeDefine)attribute);
        }

    }
}
