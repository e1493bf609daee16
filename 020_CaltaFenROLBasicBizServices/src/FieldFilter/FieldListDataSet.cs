/*
 * Model data set that builds rows for a web table from the FieldListParams on its provider's Tag.
 * The requested filter codes are resolved to field definitions, grouped by form for the task,
 * narrowed to the selected forms, and then emitted with a 1-based order number. Without those
 * parameters it yields an empty page count instead, and both paths end with the success marker.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System.Collections.Generic;
using System.Globalization;

namespace CaltaFen.ROL.BasicBizServices.FieldFilter
{
    [Model]
    public class FieldListDataSet : WebPageDataSet, IResultScriptModel
    {
        public FieldListDataSet(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        /// <summary>
        /// Loads nothing here; rows are built lazily when GetScriptObjects is enumerated.
        /// </summary>
        public override void OnLoad(System.Web.HttpContext context)
        {
        }

        public override IEnumerable<ResultData> GetScriptObjects()
        {
            // A null Tag, or a Tag of any other type, takes the else branch.
            if (Provider.Tag is FieldListParams)
            {
                FieldListParams dataParams = Provider.Tag as FieldListParams;

                IList<FieldDefine> filterFields = FieldFilterHelper.GetFilterFields(dataParams.FilterFileds);
                IDictionary<int, IList<FieldDefine>> formFilterFields = FieldFilterHelper.ClassifyFields(filterFields, dataParams.TaskId);
                IList<FieldDefine> fieldDefines = FieldFilterHelper.GetFormFilterFields(formFilterFields, dataParams.FormIds);

                // A null or empty result emits no rows and, unlike a missing Tag, no PageCount
                // either.
                if (fieldDefines != null && fieldDefines.Count > 0)
                {
                    // Counts only emitted rows, so three fields get ItemOrder "1", "2" and "3".
                    int index = 1;
                    foreach (FieldDefine fieldDefine in fieldDefines)
                    {
                        yield return new FieldListItem()
                        {
                            Gid = fieldDefine.ID.ToString(CultureInfo.InvariantCulture),
                            ItemOrder = (index++).ToString(CultureInfo.InvariantCulture),
                            FieldCode = fieldDefine.Code,
                            FieldTitle = fieldDefine.Title
                        };
                    }
                }
            }
            else
            {
                yield return new PageCount(0);                
            }

            // Reached on both branches after any rows, so the success item always comes last.
            yield return DataItem.ON_SUCCESS;
        }
    }
}
