using System;

namespace CaltaFen.Web.Json.Impl.Util
{
    /// <summary>Makes the objects that reading fills, through their parameterless constructors.</summary>
    internal static class InstanceCreator
    {
        /// <summary>A new object of the type; its constructor may be non-public.</summary>
        internal static object NewInstance(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                throw new JsonException(string.Format(Consts.NotSupportedType, type.FullName));
            }
        }
    }
}
