/*
 * Provides tree items for a condition picker in pages of 200, depending on what was dragged in.
 * The request JSON arrives as a string in Provider.Tag, and its DragType selects the source. Value
 * ranges use caliber items, a custom field uses values computed from its formula, and any other
 * type uses the select items of a workspace block and drag. Provider.Index is the first item of
 * the page, and DataItem.ON_SUCCESS follows a page only when that page reaches the end of the
 * source. A null Tag yields nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.QueryPanel.Common;
using CaltaFen.ROL.UI.QueryPanel.Workspace;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.Definitions;
namespace CaltaFen.ROL.UI.QueryPanel.Condition
{
    [Model]
    public class ConditionTreeDS : TreeDataSet
    {
        /// <summary>
        /// This is the page size. Example: for 450 items, indexes 0, 200 and 400 give pages of 200,
        /// 200 and 50, and only the last page ends with ON_SUCCESS.
        /// </summary>
        const int ItemCountPerPage = 200;

        public override IEnumerable<ResultData> GetScriptObjects()
        {
            if (Provider.Tag != null)
            {
                var jsonObject = (JsonObject)(string)Provider.Tag;
                // DragType is stored as a JSON number. It is unboxed as int and narrowed to byte
                // before being cast to the enum.
                var dragType = (QueryDragType)(byte)(int)jsonObject["DragType"];
                //如果拖拽过来的是值区间
                if (dragType == QueryDragType.ValueRanges)
                {
                    if (jsonObject.ContainsKey("CaliberId"))
                    {
                        var caliberId = (int)jsonObject["CaliberId"];
                        var control = QueryDefinitionsManagerFactory.NewInstance().GetRuntimeQueryController();
                        var items = control.QueryAllCaliberItemsByCaliberId(caliberId);

                        var index = Provider.Index;
                        // Math.Min keeps the last page in range. An Index at or past the end makes
                        // end equal the count, so only ON_SUCCESS is returned.
                        var end = Math.Min(index + ItemCountPerPage, items.Count);

                        for (int i = index; i < end; i++)
                        {
                            var item = items[i];
                            yield return new TreeItem(item.ID.ToString(), item.Title, false);
                        }

                        if (end == items.Count)
                        {
                            yield return DataItem.ON_SUCCESS;
                        }
                    }
                    else
                    {
                        yield return DataItem.ON_SUCCESS;
                    }
                }
                else if (dragType == QueryDragType.CustomField)
                {
                    // Without a Formula key the request completes at once with no items.
                    if (!jsonObject.ContainsKey("Formula"))
                    {
                        yield return DataItem.ON_SUCCESS;
                        yield break;
                    }

                    var formula = (string)jsonObject["Formula"];
                    var taitleFormula = (string)jsonObject["TitleFormula"];
                    int tempTaskId = 0;
                    // TaskId is optional; when it is absent, 0 is passed on.
                    if (jsonObject["TaskId"] != null)
                        tempTaskId = Convert.ToInt32(jsonObject["TaskId"]);
                    if (string.IsNullOrEmpty(formula))
                    {
                        yield return DataItem.ON_SUCCESS;
                    }

                    var items = QueryUtil.QueryCustomFieldData(formula, taitleFormula, Context, tempTaskId);

                    // The whole dictionary is rebuilt on every request, so its keys are sorted to
                    // give each index the same item on every page request.
                    var list = items.Keys.ToList();
                    list.Sort();

                    var index = Provider.Index;
                    var end = Math.Min(index + ItemCountPerPage, list.Count);

                    for (int i = index; i < end; i++)
                    {
                        // An empty key is sent as the id _kongzhi so the tree item still has an
                        // id. The title is looked up with the original key.
                        yield return new TreeItem(string.IsNullOrEmpty(list[i]) ? "_kongzhi" : list[i] , items[list[i]], false);
                    }

                    if (end == list.Count)
                    {
                        yield return DataItem.ON_SUCCESS;
                    }
                }
                else
                {
                    // Without BlockId no items are produced.
                    if (!jsonObject.ContainsKey("BlockId"))
                    {
                        yield return DataItem.ON_SUCCESS;
                        yield break;
                    }

                    var blockId = (int)jsonObject["BlockId"];
                    var dragId = (int)jsonObject["DragId"];
                    // These items use Code as the tree id, while caliber items use their numeric
                    // ID.
                    var items = QueryWorkspace.QuerySelectItems(blockId, dragId);

                    var index = Provider.Index;
                    var end = Math.Min(index + ItemCountPerPage, items.Length);

                    for (int i = index; i < end; i++)
                    {
                        var item = items[i];
                        yield return new TreeItem(item.Code, item.Title, false);
                    }

                    if (end == items.Length)
                    {
                        yield return DataItem.ON_SUCCESS;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Declares a tree model with no members of its own; all of its behaviour comes from TreeModel.
    /// </summary>
    [Model]
    public class ConditionTree : TreeModel
    {
    }
}
