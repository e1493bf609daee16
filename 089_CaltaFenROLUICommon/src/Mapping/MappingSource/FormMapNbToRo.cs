/*
 * Looks up keys in a dictionary supplied by the caller and held by reference, so later changes to
 * that dictionary show up here.
 */
namespace CaltaFen.ROL.UI.Common.Mapping.MappingSource
{
    using System.Collections.Generic;

    /// <summary>
    /// 公式指标名到N表指标的映射，C表映射
    /// </summary>
    public class FormMapNbToRo : INbToRoMapping
    {
        private readonly Dictionary<string, string> _nbToRoDic;

        public FormMapNbToRo(Dictionary<string, string> nbToRoDic)
        {
            _nbToRoDic = nbToRoDic;
        }


        public bool TryGetRoKey(string nbKey, out string roKey)
        {
            // Returns false and a null roKey when the key is missing; a null nbKey makes the
            // dictionary throw ArgumentNullException.
            return _nbToRoDic.TryGetValue(nbKey, out roKey);
        }
    }
}
