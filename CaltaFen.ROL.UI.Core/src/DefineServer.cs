/*
 * Resolves provider definitions by name and caches each result under that name. A registered
 * definition wins; otherwise the name is resolved to a type and ProviderDefine.FromType builds
 * one.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Core.Defines;

namespace CaltaFen.ROL.UI.Core
{
    /// <summary>
    /// 定义服务：按名称取数据提供器定义。登记过的定义优先；否则按名称找到的类型，
    /// 以其公共属性生成定义。
    /// </summary>
    public class DefineServer : MarshalByRefObject
    {
        private readonly Dictionary<String, Object> _defines = new Dictionary<String, Object>();

        /// <summary>登记一个定义。</summary>
        public void Register(String name, Object define)
        {
            lock (_defines)
            {
                _defines[name] = define;
            }
        }

        /// <summary>按名称取定义，找不到时返回 null。</summary>
        public Object GetDefine(String name)
        {
            if (String.IsNullOrEmpty(name)) return null;
            // The lock covers the lookup, the type search and FromType, so concurrent callers wait
            // while one builds a definition, and each name is built only once.
            lock (_defines)
            {
                Object define;
                if (_defines.TryGetValue(name, out define)) return define;
                var type = FindType(name);
                // A name with no type is not cached, so every such call scans the assemblies
                // again.
                if (type == null) return null;
                define = ProviderDefine.FromType(type);
                _defines[name] = define;
                return define;
            }
        }

        internal static Type FindType(String name)
        {
            var type = Type.GetType(name, false);
            if (type != null) return type;
            // Type.GetType only finds assembly-qualified names or types in the calling assembly or
            // core library. Other loaded assemblies are then tried in the order GetAssemblies
            // returns, and the first match wins; an assembly that throws is skipped.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                try
                {
                    type = assembly.GetType(name, false);
                }
                catch (Exception)
                {
                    type = null;
                }
                if (type != null) return type;
            }
            return null;
        }

        /// <summary>远程对象不过期。</summary>
        public override Object InitializeLifetimeService()
        {
            return null;
        }
    }
}
