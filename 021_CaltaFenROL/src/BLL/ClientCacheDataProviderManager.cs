/*
 * Keeps a static registry of client-cache data providers, keyed by the key each provider reports.
 * Register creates a throwaway instance only to read its DataProviderKey and then stores the
 * attribute; UnRegister does the same to remove the entry. Lookup creates a new provider instance
 * on every call. A type with no parameterless constructor is skipped without an error, so it can
 * never be found.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Framework.Asm;
using System.Reflection;
using CaltaFen.ROL.BLL.ClientCache;

namespace CaltaFen.ROL.BLL
{
    public class ClientCacheDataProviderManager : ExtensionPoint
    {
        /// <summary>
        /// Static, so it is shared across manager instances. Dictionary.Add in Register throws
        /// ArgumentException when two providers report the same key.
        /// </summary>
        private static Dictionary<string, ClientCacheDataProviderAttribute> _AllClientCacheDataProvider = new Dictionary<string, ClientCacheDataProviderAttribute>();

        /// <summary>
        /// Scans every entry with an ordinal string comparison and returns null when no key matches
        /// or the type has no parameterless constructor.
        /// </summary>
        public static IClientCacheDataProvider GetIClientCacheDataProviderByKey(string providerKey)
        {
            IClientCacheDataProvider provider = null;
            foreach (KeyValuePair<string, ClientCacheDataProviderAttribute> item in _AllClientCacheDataProvider)
            {
                if (item.Key == providerKey)
                {
                    ClientCacheDataProviderAttribute value = item.Value;
                    ConstructorInfo constructorInfo = value.ResIntegrateRegType.GetConstructor(new Type[] { });
                    if (constructorInfo != null)
                    {
                        provider = (IClientCacheDataProvider)constructorInfo.Invoke(new object[] { });
                    }
                }
            }
            return provider;
        }

        public override void Register(System.Reflection.Assembly assembly, ExtensionAttribute attribute)
        {
            ClientCacheDataProviderAttribute attr = (ClientCacheDataProviderAttribute)attribute;
            ConstructorInfo constructorInfo = attr.ResIntegrateRegType.GetConstructor(new Type[] { });
            if (constructorInfo != null)
            {
                IClientCacheDataProvider provider = (IClientCacheDataProvider)constructorInfo.Invoke(new object[] { });
                _AllClientCacheDataProvider.Add(provider.DataProviderKey, attr);
            }
        }

        /// <summary>
        /// Remove returns false without throwing when the key is not registered.
        /// </summary>
        public override void UnRegister(System.Reflection.Assembly assembly, ExtensionAttribute attribute)
        {
            ClientCacheDataProviderAttribute attr = (ClientCacheDataProviderAttribute)attribute;
            ConstructorInfo constructorInfo = attr.ResIntegrateRegType.GetConstructor(new Type[] { });
            if (constructorInfo != null)
            {
                IClientCacheDataProvider provider = (IClientCacheDataProvider)constructorInfo.Invoke(new object[] { });
                _AllClientCacheDataProvider.Remove(provider.DataProviderKey);
            }
        }

    }
}
