using System;

namespace CaltaFen.Web.Json
{
    /// <summary>
    /// Gives a type the id that the JSON text carries in "__type", and the type back from the id.
    /// </summary>
    public interface ITypeResolver
    {
        Type ResolveType(string id);

        string ResolveTypeId(Type type);
    }
}
