using System;

namespace CaltaFen.ROL.UI.Common.FormSelect.FormSearchForm
{
    /// <summary>
    /// Finds the tree query type that a form search tree names; null when no loaded assembly
    /// holds a type of that name.
    /// </summary>
    public static class FormSelectTypeManager
    {
        public static Type GetTypeValue(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            Type type = Type.GetType(name, false);
            if (type != null)
            {
                return type;
            }
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(name, false);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }
    }
}
