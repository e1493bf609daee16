/*
 * Marks a type as a client-cache data provider, which ClientCacheDataProviderManager builds
 * through its parameterless constructor.
 */
using System;
using CaltaFen.Framework.Asm;
using System.Diagnostics.CodeAnalysis;

namespace CaltaFen.ROL.BLL.ClientCache
{
    [SuppressMessage("Microsoft.Performance", "CA1813:AvoidUnsealedAttributes", Justification = "很多具体的属性类型继承自扩展属性类。")]
    public class ClientCacheDataProviderAttribute : ExtensionAttribute
    {

        public Type ResIntegrateRegType { get; set; }
        public ClientCacheDataProviderAttribute(Type type)
        {
            ResIntegrateRegType = type;
        }
    }
}
