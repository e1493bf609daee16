/*
 * Answers reverse field lookups from a dictionary built once at construction from a
 * FieldMappingData and a task id.
 */
namespace CaltaFen.ROL.UI.Common.Mapping.MappingSource
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ReverseFieldMappingData : INbToRoFieldMapping
    {
        private Dictionary<string, string> _reverse;
        public ReverseFieldMappingData(FieldMappingData fieldMappingData, int taskId)
        {
            _reverse = FieldMappingData.Reverse(fieldMappingData, taskId);
        }

        public string GetRoFieldByNbField(string nbField,string nbForm)
        {
            string fieldFullname;
            if (!TryGetRoKey(nbField, nbForm, out fieldFullname))
                return string.Empty;
            return fieldFullname;
        }

        public bool TryGetRoKey(string nbKey, string nbFormCode, out string roFullName)
        {
            // The lookup key joins the form code and the field through GetFieldWithFormCode, so
            // the same field name under different forms can map to different results.
            string nbKeyFullName = FieldMappingData.GetFieldWithFormCode(nbFormCode, nbKey);
            return _reverse.TryGetValue(nbKeyFullName, out roFullName);
        }
    }
}
