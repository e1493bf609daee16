/*
 * Builds and answers a lookup from a field ID to the IDs of the forms whose data links are bound
 * to that field. BuildCache walks all form caches once and records a link only when the owning
 * table is in the Self, ParentResponse or FieldAuth table authorization mode. GetFieldInForms then
 * reads the map and returns null for fields that were never recorded.
 */
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Authority
{
    /// <summary>
    /// 字段关联窗体缓存(窗体数据权限控制需要使用该缓存)
    /// </summary>
    class FormFieldLinkCache
    {
        /// <summary>
        /// Values are boxed form IDs, one per recorded link, so a form that links a field twice
        /// appears twice.
        /// </summary>
        private Dictionary<int, List<object>> _fieldInForms = new Dictionary<int, List<object>>();

        /// <summary>
        /// 构造视图字段关联表视图的缓存
        /// </summary>
        /// <param name="cache"></param>
        /// <returns></returns>
        public bool BuildCache(DefinitionsCache cache)
        {
            bool needBuild = false;

            DataDefinitionsCache pDataDef = cache.DataDefinitions;

            // Starting at -1 forces the first field-bound link to load its table. Later links from
            // the same table as the previous link reuse tableDefine and isParentTable.
            int lastTableId = -1;
            TableDefine tableDefine = null;
            bool isParentTable = false; // 是否父表
            foreach (FormCache form in cache.ViewDefinitions.FormCaches)
            {
                foreach (DataLinkDefine linkDefine in form.DataLinks)
                {
                    DataLinkRunInfo linkDeifine = cache.GetDataLinkRunInfo(linkDefine);
                    if (linkDeifine.FieldDefine != null)
                    {//关联字段
                        if (lastTableId != linkDeifine.FieldDefine.OwnerTableID)
                        {
                            lastTableId = linkDeifine.FieldDefine.OwnerTableID;
                            tableDefine = pDataDef.GetTable(lastTableId);
                            TableRunInfo tableInfo = cache.DataDefinitions.GetTableInfo(tableDefine);
                            // A table counts as a parent table when it has a single key field that
                            // refers to no other field, that is, a ReferField of 0 or less.
                            isParentTable = tableInfo.SingleKeyField != null && tableInfo.SingleKeyField.ReferField <= 0;//没有关联父表的主键
                        }

                        TableAuthMode tableAuthMode = DataAuthority.GetTableAuthMode(tableDefine, isParentTable);
                        switch (tableAuthMode)
                        {
                            case TableAuthMode.Self:
                            case TableAuthMode.ParentResponse:
                            case TableAuthMode.FieldAuth:
                                break;
                            default:
                                // This continue applies to the inner foreach, so links whose table
                                // is in any other mode are skipped.
                                continue;
                        }

                        AddFormFieldLink(form.FormDefine.ID, linkDeifine.FieldDefine);
                        needBuild = true;
                    }
                }
            }

            // Returns true once at least one link was recorded. The map is not cleared first, so
            // calling this again adds the same form IDs once more.
            return needBuild;
        }

        private void AddFormFieldLink(int formId, FieldDefine fieldDefine)
        {
            List<object> forms;
            if (!_fieldInForms.TryGetValue(fieldDefine.ID, out forms))
            {
                forms = new List<object>(1);
                _fieldInForms.Add(fieldDefine.ID, forms);
            }
            forms.Add(formId);
        }

        public ICollection<object> GetFieldInForms(int fieldId)
        {
            List<object> forms;
            _fieldInForms.TryGetValue(fieldId, out forms);

            return forms;
        }
    }
}
