/*
 * A registry of plugin defines, keyed by the exact studio type, that also builds fresh plugin
 * instances for a studio. Each studio's list is kept in LoadOrder as defines arrive, so GetPlugins
 * returns plugins in that order. The dictionary is static, so every PluginService instance shares
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CaltaFen.Framework.Asm;
using CaltaFen.Framework.Utility;

namespace CaltaFen.ROL.UI.Plugin
{
    public class PluginService : ExtensionPoint
    {
        /// <summary>
        /// 已注册的Plugin
        /// </summary>
        private static readonly Dictionary<Type, List<PluginDefine>>
            Plugins = new Dictionary<Type, List<PluginDefine>>();

        /// <summary>
        /// Inserts the define before the first entry whose LoadOrder is greater, so equal orders
        /// keep their registration order. For example, adding "B" to ["A","C"] goes to index 1. The
        /// comparison is on strings, so "10" sorts before "9".
        /// </summary>
        private static void Register(PluginDefine define)
        {
            var studioType = define.StudioType;
            List<PluginDefine> ls;
            if (!Plugins.TryGetValue(studioType, out ls))
            {
                Plugins[define.StudioType] = ls = new List<PluginDefine>();
            }
            for (int i = 0, iCount = ls.Count; i < iCount; i++)
            {
                if (string.Compare(ls[i].LoadOrder, define.LoadOrder) > 0)
                {
                    ls.Insert(i, define);
                    return;
                }
            }
            ls.Add(define);
        }

        private static void UnRegister(PluginDefine define)
        {
            List<PluginDefine> ls;
            if (Plugins.TryGetValue(define.StudioType, out ls))
            {
                ls.Remove(define);
            }
        }

        /// <summary>
        /// Each call builds new instances. A studio type with no registrations gets an empty list,
        /// not null.
        /// </summary>
        public static List<IPlugin> GetPlugins(Type studioType)
        {
            List<IPlugin> plugins;
            List<PluginDefine> defines;
            if (Plugins.TryGetValue(studioType, out defines))
            {
                plugins = new List<IPlugin>(defines.Count);
                foreach (PluginDefine define in defines)
                {
                    plugins.Add(define.NewPlugin());
                }
            }
            else plugins = new List<IPlugin>(0);
            return plugins;
        }

        /// <summary>
        /// Attributes other than PluginDefine are ignored.
        /// </summary>
        public override void Register(Assembly assembly, ExtensionAttribute attribute)
        {
            var define = attribute as PluginDefine;
            if (define != null) Register(define);
        }

        public override void UnRegister(Assembly assembly, ExtensionAttribute attribute)
        {
            var define = attribute as PluginDefine;
            if (define != null) UnRegister(define);
        }
    }
}
