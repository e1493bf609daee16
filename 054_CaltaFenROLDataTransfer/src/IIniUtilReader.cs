/*
 * Declares read access to an INI-style source organised into sections and named idents, where the
 * Try variants return a bool alongside an out value.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// 定义惺续器接口。
    /// </summary>
    public interface IIniUtilReader
    {
        /// <summary>
        /// 读字所有Sections。
        /// </summary>
        /// <returns></returns>
        IList<string> GetAllSections();
        IList<string> GetAllIdentNamesBySection(string section);
        bool TryGetAllIdentNameBySection(string section, out IList<string> identNames);
        bool TryGetIdentStrValue(string section, string identName, out string identValue);
        bool TryGetIdentIntValue(string section, string identName, out int identValue);
        /// <summary>
        /// Int and string getters come in plain and Try forms; how the plain forms treat a missing
        /// ident depends on the implementation.
        /// </summary>
        int GetIdentIntValue(string section, string identName);
        string GetIdentStrValue(string section, string identName);
    }
}
