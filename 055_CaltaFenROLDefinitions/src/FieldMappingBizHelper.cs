/*
 * Merges field links into the per-task dictionary that fieldLinksByTask holds for one target task,
 * creating it if absent. Each link's key is its current field's ID text, or its current code when
 * there is no field object; the value is the target field object, else the target code, and a link
 * with neither is skipped.
 */
using System.Collections.Generic;
using CaltaFen.NEP.Common.Resource;
using System.Data.Common;
using System.Security.Cryptography;
using CaltaFen.NEP.Common;
using CaltaFen.Framework;
using CaltaFen.ROL.Authority;

namespace CaltaFen.ROL.Definitions
{
    class FieldMappingBizHelper
    {
        public static void ConvertFieldLinkToQueryStruct(List<FieldLinkDefine> result, string TargetTaskCode, 
            Dictionary<string, Dictionary<string,object>> fieldLinksByTask)
        {
            Dictionary<string,object> dcLinkField = null;
            if (!fieldLinksByTask.TryGetValue(TargetTaskCode, out dcLinkField))
            {
                dcLinkField = new Dictionary<string,object>();
            }
            // Stores a newly created dictionary; for an existing one this is a no-op, so earlier
            // links are kept and extended.
            fieldLinksByTask[TargetTaskCode] = dcLinkField;
            foreach (var fld in result)
            {
                if (fld.CurrentField != null)
                {
                    if (fld.TargetField != null)
                    {
                        // Add throws if this ID is already mapped, even from an earlier call.
                        dcLinkField.Add(fld.CurrentField.ID.ToString(), fld.TargetField);
                    }
                    else if (!string.IsNullOrEmpty(fld.TarFieldCode))
                    {
                        dcLinkField.Add(fld.CurrentField.ID.ToString(), fld.TarFieldCode);
                    }
                }
                else
                {
                    if (fld.TargetField != null)
                    {
                        // The indexer lets a repeated code be overwritten by the last link.
                        dcLinkField[fld.CurFieldCode] = fld.TargetField;
                    }
                    else if (!string.IsNullOrEmpty(fld.TarFieldCode))
                    {
                        dcLinkField[fld.CurFieldCode] = fld.TarFieldCode;
                    }
                }
            }
        }
        
    }
}
