/*
 * Builds export grids for ordinary forms, as opposed to analysis forms. QueryCommonFormGrids
 * resolves the entity/period master key once and, outside print mode, picks a formula scheme whose
 * auto-calculated data links get coloured. Then, for each requested form, it fetches an optional
 * print template and one or more GridData objects. A form with multi-dimension input yields one
 * grid per combination of dimension values. Depending on ExportEmptyDimForm, these are either
 * every combination of the configured options or only the distinct combinations found in stored
 * rows. Each grid is keyed by its joined dimension values, and errors while building a grid are
 * appended to the shared message instead of being thrown. The caller's ExportCondition is
 * modified: print mode switches off its print-label flag, and colour entries pile up in its
 * DataLinkColor map across forms.
 */
using System.Collections.Generic;
using System.Linq;
using com.miletra.expression.common;
using com.miletra.grid;
using CaltaFen.Framework.LocalMessage;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL.ExportManager.DataType;
using CaltaFen.ROL.BLL.MultiDimInput;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.DefinitionImpl;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BLL.ExportManager
{
    /// <summary>
    /// 常规报表数据构建
    /// </summary>
    internal class CommonFormDataBuilder : ExportDataBuilder
    {

        /// <summary>
        /// The common builder handles no analysis forms, so it always returns an empty dictionary.
        /// </summary>
        public override Dictionary<int, ExportData> QueryAnalysisFormGrids(ModalParameter dataParameter, ref string message)
        {
            return new Dictionary<int, ExportData>();
        }

        /// <summary>
        /// 查询导出的表数据集合
        /// </summary>
        /// <param name="dataParameter"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public override Dictionary<int, ExportData> QueryCommonFormGrids(ExportParameter dataParameter, ref string message)
        {
            // Results are keyed by form id; Dictionary.Add throws if the same form id appears
            // twice in FormIds.
            var exportDatas = new Dictionary<int, ExportData>();
            //验证参数
            if (dataParameter == null || dataParameter.FormIds == null || dataParameter.FormIds.Count == 0)
            {
                // Null parameters or an empty form list give an empty result rather than an error.
                return exportDatas;
            }
            // 获取实体键值
            var entityKey = BuildNameValueSetEntity(dataParameter.Context, dataParameter.TaskId, dataParameter.EntityKey, dataParameter.Period);
            // Stays null in print mode, which is harmless because setBackColor then stays false
            // and SetBackColorForGrid never calls into it.
            ISimpleAccess dataAssist = null;
            var fmlId = 0;
            bool setBackColor = false;
            // Only non-print exports look up a formula scheme and a data access object for
            // colouring auto-calculated cells.
            if (!dataParameter.IsForPrint)
            {
                // 找到自动计算公式
                setBackColor = GetFmlId(dataParameter, out fmlId);
                dataAssist = DefaultDataAccessProvider.NewSimpleAccess(dataParameter.Context);
            }
            else
            {
                // The flag is cleared on the shared condition object, so any later check of
                // IsExportPrintLabel on the same ExportCondition sees it off.
                dataParameter.ExportCondition.IsExportPrintLabel = false;
            }
            foreach (var formId in dataParameter.FormIds)
            {
                // Null unless printing; in print mode the template is looked up by template group
                // and form.
                var printTemplet = GetPrintTemplet(dataParameter.IsForPrint, dataParameter.PrintTempletGroupId, formId);
                // 有数据连接的单元格统一设置颜色
                SetBackColorForGrid(dataParameter.TaskId, formId, dataAssist, fmlId, setBackColor, dataParameter.ExportCondition);
                //获取表数据
                var gridDatas = GetGridDatas(dataParameter, formId, entityKey, ref message);
                // A form still gets an entry even when every one of its grids failed and gridDatas
                // is empty.
                exportDatas.Add(formId, new ExportData(printTemplet, gridDatas));
            }
            return exportDatas;
        }
        /// <summary>
        /// 获取grid数据
        /// </summary>
        /// <param name="dataParameter"></param>
        /// <param name="formId"></param>
        /// <param name="entityKey"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private static IList<KeyValuePair<string, GridData>> GetGridDatas(ExportParameter dataParameter, int formId, NameValueSet entityKey, ref string message)
        {
            // Explicit MultiDimItems from the caller produce exactly one grid; otherwise the
            // form's own multi-dimension setup decides between one plain grid and one grid per
            // dimension combination.
            IList<KeyValuePair<string, GridData>> gridDatas = new List<KeyValuePair<string, GridData>>();
            // 多维录入维度值的所有组合
            if (dataParameter.MultiDimItems.Count == 0)
            {
                // 表多维录入设置信息
                var formDimSets = MultiDimHelper.GetFormMultiDimSet(formId, dataParameter.Context, dataParameter.TaskId);
                // A form without multi-dimension settings gets one grid built with null
                // dimensions, keyed by an empty string.
                if (formDimSets.Count == 0)
                {
                    AddGridData(gridDatas, formId, entityKey, dataParameter, null, ref message);
                    return gridDatas;
                }
                // Called before the combinations are built, because the all-combinations path
                // reads each set's DimOptions.
                MultiDimHelper.InitDimItemOption(formId, formDimSets, dataParameter.Context, dataParameter.TaskId, dataParameter.Period, dataParameter.DataArea, dataParameter.EntityKey);
                //多维录入表，存在导出空表
                var resultDims = GetAllMultiDim(dataParameter, entityKey, formDimSets);
                foreach (var multiDims in resultDims)
                {
                    AddGridData(gridDatas, formId, entityKey, dataParameter, multiDims, ref message);
                }
            }
            else
            {
                AddGridData(gridDatas, formId, entityKey, dataParameter, dataParameter.MultiDimItems, ref message);
            }
            return gridDatas;
        }

        /// <summary>
        /// 获取多维录入表的维度的所有取值情况
        /// </summary>
        /// <param name="dataParameter"></param>
        /// <param name="entityKey"></param>
        /// <param name="formDimSets"></param>
        /// <returns></returns>
        private static IList<IList<MultiDimItem>> GetAllMultiDim(ExportParameter dataParameter, NameValueSet entityKey, IList<MultiDimItem> formDimSets)
        {
            // True asks for every possible option combination, even ones with no stored data;
            // false keeps only combinations present in the data.
            if (!dataParameter.ExportEmptyDimForm)
            {
                return GetWidthoutEmptyDimForm(dataParameter, entityKey, formDimSets);
            }
            return GetAllWidthEmptyDimForm(formDimSets);
        }

        /// <summary>
        /// 处理寄存器多维录入维度界面
        /// 维度A：A1,A2,A3
        /// 维度B：B1,B2,B3
        /// 维度C：C1,C2,C3
        /// 返回A1B1C1,A1B1C2,A1B1C3,A1B2C1,A1B2C2,A1B2C3,A1B3C1,A1B3C2,A1B3C3,A2B1C1,A2B1C2,A2B1C3,.....等等
        /// </summary>       
        /// <returns></returns>
        private static IList<IList<MultiDimItem>> GetAllWidthEmptyDimForm(IList<MultiDimItem> formDimSets)
        {
            // Recursion cursor holding the dimension position being filled; it is shared by ref
            // through every level of BuildMultiDimList.
            var index = 0;
            //<功能号,枚举值列表>，当我们现在改维度的某个维度输入值的时候要知道其他维度列表的长度
            var dimItemOptionList = new Dictionary<int, IList<MultiDimItem>>();
            //存储维度值
            IList<IList<MultiDimItem>> multiDimList = new List<IList<MultiDimItem>>();
            // 当前已经录入的待存储在数据li(当前表得维度的多维库表中的一行)
            var curMultiDimItem = new Dictionary<int, MultiDimItem>();
            // Dimension position i maps to one MultiDimItem per option, each a copy of set i with
            // DimValue set to that option.
            for (int i = 0; i < formDimSets.Count; i++)
            {
                IList<MultiDimItem> dimItems = new List<MultiDimItem>();
                foreach (var dimValue in formDimSets[i].DimOptions)
                {
                    dimItems.Add(NewDim(dimValue, formDimSets[i]));
                }
                dimItemOptionList.Add(i, dimItems);
            }

            //递归处理维度
            BuildMultiDimList(dimItemOptionList, ref index, curMultiDimItem, multiDimList);
            return multiDimList;
        }

        /// <summary>
        /// 生成MultiDimItem列表
        /// </summary>
        /// <param name="dimItemOptionList"></param>
        /// <param name="index"></param>
        /// <param name="curMultiDimItem"></param>
        /// <param name="multiDimList"></param>
        private static void BuildMultiDimList(Dictionary<int, IList<MultiDimItem>> dimItemOptionList, ref int index, Dictionary<int, MultiDimItem> curMultiDimItem, IList<IList<MultiDimItem>> multiDimList)
        {
            // Depth-first product: at position index each option is placed in curMultiDimItem and
            // the next position is filled; past the last position the current values are copied
            // out. For A(A1,A2) and B(B1,B2) this yields A1B1, A1B2, A2B1, A2B2.
            IList<MultiDimItem> dimItems;
            if (dimItemOptionList.TryGetValue(index, out dimItems))
            {
                // A position with no options adds nothing, so any dimension with an empty option
                // list leaves the result empty.
                foreach (var dimItem in dimItems)
                {
                    // Post-increment stores the item at the current position and advances the
                    // cursor before recursing.
                    curMultiDimItem.Add(index++, dimItem);
                    BuildMultiDimList(dimItemOptionList, ref index, curMultiDimItem, multiDimList);
                }
                // After the last option the cursor steps back and removes the parent position's
                // entry so the caller can place its next option; at the top level the key is -1
                // and nothing is removed.
                curMultiDimItem.Remove(--index);
            }
            else
            {
                // ToList copies the values, so later Add/Remove calls on curMultiDimItem leave the
                // stored combination unchanged.
                var multiDimItems = curMultiDimItem.Values.ToList();
                multiDimList.Add(multiDimItems);
                // A finished combination steps the cursor back and drops the last dimension's
                // item.
                curMultiDimItem.Remove(--index);
            }
        }

        /// <summary>
        /// 处理寄存器多维录入维度界面
        /// 返回维度值不为空界面(实际业务不存在，A1B1C1)
        /// </summary>      
        /// <returns></returns>
        private static IList<IList<MultiDimItem>> GetWidthoutEmptyDimForm(ExportParameter dataParameter, NameValueSet entityKey, IList<MultiDimItem> formDimSets)
        {
            IList<IList<MultiDimItem>> multiDimList = new List<IList<MultiDimItem>>();
            var runtimeControl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            var fieldDic = new Dictionary<string, FieldDefine>();
            // 多维值字段
            IDataQuery dataQuery = DefaultDataAccessProvider.NewDataQuery(dataParameter.Context);
            dataQuery.DefaultTaskId = dataParameter.TaskId;
            dataQuery.DataAreaCode = dataParameter.DataArea;
            // Rows are restricted to the same entity and period key that the grids use.
            dataQuery.MasterKeys = entityKey;
            foreach (var multiDimItem in formDimSets)
            {
                if (multiDimItem.FieldIds.Count == 0) continue;
                // Each dimension contributes the first of its FieldIds as a query column, found
                // again through fieldDic by DimCode.
                var fieldDefine = runtimeControl.QueryFieldDefine(multiDimItem.FieldIds[0]);
                dataQuery.AddColumn(fieldDefine);
                fieldDic.Add(multiDimItem.DimCode, fieldDefine);
            }
            using (var tableData = dataQuery.ExecuteQuery(dataParameter.Context))
            {
                IList<string> allMulitDimValue = new List<string>();//所有维度的值，处理重复问题
                // Each stored row becomes one candidate combination of its dimension values, in
                // formDimSets order.
                for (int row = 0; row < tableData.Count; row++)
                {
                    var multiDimKeyValue = "";
                    //同一行的维度组合
                    var multiDimItemList = new List<MultiDimItem>();
                    for (int i = 0; i < formDimSets.Count; i++)
                    {
                        var dimCode = formDimSets[i].DimCode;
                        var dimValue = tableData[row].GetValue(fieldDic[dimCode]).AsString;
                        // An empty value ends the row's combination, keeping only the dimensions
                        // before it: values A1, empty, C1 give just A1.
                        if (string.IsNullOrEmpty(dimValue)) break;
                        multiDimItemList.Add(NewDim(dimValue, formDimSets[i]));
                        multiDimKeyValue += dimValue + ";";
                    }
                    // The key joins values with semicolons, e.g. "A1;B2;", so a row repeating a
                    // combination already seen is skipped.
                    if (!allMulitDimValue.Contains(multiDimKeyValue))
                    {
                        multiDimList.Add(multiDimItemList);
                        allMulitDimValue.Add(multiDimKeyValue);
                    }                        
                }
                return multiDimList;
            }
        }

        private static MultiDimItem NewDim(string dimValue, MultiDimItem multiDimItem)
        {
            // Copies the listed properties of the dimension set and replaces only DimValue with
            // the given option.
            return new MultiDimItem
            {
                DataLinkIds = multiDimItem.DataLinkIds,
                DefValues = multiDimItem.DefValues,
                DimCode = multiDimItem.DimCode,
                DimName = multiDimItem.DimName,
                DimTitle = multiDimItem.DimTitle,
                DimValue = dimValue,
                FieldIds = multiDimItem.FieldIds,
                ActionType = multiDimItem.ActionType,
                DimOptions = multiDimItem.DimOptions,
                ItemStyle = multiDimItem.ItemStyle,
                ReferViewId = multiDimItem.ReferViewId,
                TempKeyValue = multiDimItem.TempKeyValue
            };
        }

        private static void AddGridData(IList<KeyValuePair<string, GridData>> gridDatas, int formId, NameValueSet entityKey, ExportParameter dataParameter, IList<MultiDimItem> multiDimItems, ref string message)
        {
            // Grid key: each dimension value prefixed by an underscore, e.g. A1 and B2 give
            // "_A1_B2"; with null dimensions it stays empty.
            var dimValueString = "";
            if (multiDimItems != null)
            {
                for (int i = 0; i < multiDimItems.Count; i++)
                {
                    var multiDimItem = multiDimItems[i];
                    dimValueString = dimValueString + "_" + multiDimItem.DimValue;
                }

            }
            var gridData = GetGridData(formId, entityKey, dataParameter, multiDimItems, ref message);
            // A null grid means GetGridData failed and has already recorded the error, so nothing
            // is added.
            if (gridData != null)
            {
                gridDatas.Add(new KeyValuePair<string, GridData>(dimValueString, gridData));
            }
        }
        /// <summary>
        /// 获取打印模板
        /// </summary>
        /// <param name="isForPrint"></param>
        /// <param name="groupId"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        private static PrintTemplet GetPrintTemplet(bool isForPrint, int groupId, int formId)
        {
            if (isForPrint)
            {
                IPrintTempletRunTimeController controller = PrintTempletManagerFactory.NewInstance().GetRuntimeController();
                return controller.QueryPrintTempletByFormId(groupId, formId);
            }
            return null;
        }
        /// <summary>
        /// 获取表数据
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="entityKey"></param>
        /// <param name="dataParameter"></param>
        /// <param name="multiDimItems"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private static GridData GetGridData(int formId, NameValueSet entityKey, ExportParameter dataParameter, IList<MultiDimItem> multiDimItems, ref string message)
        {
            GridData gridData = null;
            try
            {
                var exportCondition = dataParameter.ExportCondition;
                //生成设计态报表数据对象
                var fromDataToDesignerGridData = new FromDataToGridData(
                    formId,
                    dataParameter.Context,
                    entityKey,
                    exportCondition.IsExportBackGround,
                    false,
                    dataParameter.DataArea,
                    dataParameter.TaskId,
                    multiDimItems)
                {
                    IsExportEnumTitle = exportCondition.IsExportEnumTitle
                };
                var currPageTotalList = new Dictionary<int, string>();
                DataInputCommon.PrepareTotalInfo(exportCondition, dataParameter.Context, formId, ref currPageTotalList);
                // The full condition is attached after construction; the constructor and
                // initializer pass only the background and enum-title flags.
                fromDataToDesignerGridData.ExpCondition = exportCondition;
                gridData = fromDataToDesignerGridData.GetGridData(dataParameter.RemoveHiddenCell);
            }
            catch (System.Exception exception)
            {
                // The error text is appended and null is returned, so one failing grid does not
                // stop the other grids or forms.
                message = message + exception.Message;
            }
            return gridData;
        }
        /// <summary>
        /// 自动计算的数据连接单元格统一设置为绿色
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="formId"></param>
        /// <param name="dataAssist"></param>
        /// <param name="fmlId"></param>
        /// <param name="setBackColor"></param>
        /// <param name="exportCondition"></param>
        private static void SetBackColorForGrid(int taskId, int formId
            , ISimpleAccess dataAssist, int fmlId, bool setBackColor, ExportCondition exportCondition)
        {
            // Colouring needs both exported backgrounds and a found formula scheme; it maps each
            // auto-calculated data link of this form to green in the shared DataLinkColor, which
            // still holds entries from earlier forms.
            if (exportCondition.IsExportBackGround)
            {
                if (setBackColor)
                {
                    var taskAutoCalcDl = dataAssist.GetAutoCalcDataLinks(taskId, fmlId, formId);
                    foreach (var dataLink in taskAutoCalcDl)
                    {
                        // The link is stored under its string form, and an existing entry is
                        // overwritten.
                        exportCondition.DataLinkColor[System.Convert.ToString(dataLink)] = "#00FF00";
                    }
                }
            }
        }

        private static bool GetFmlId(ExportParameter dataParameter, out int fmlId)
        {
            // The method returns false, with fmlId 0, when the task has no formula schemes.
            fmlId = 0;
            var fmls = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(dataParameter.Context).
                GetAllFormulaSchemeDefines(dataParameter.TaskId);
            if (fmls == null || fmls.Count == 0)
            {
                return false;
            }
            // The first auto-executing scheme wins; without one the first scheme is used, so the
            // method returns true whenever any scheme exists.
            foreach (var formulaSchemeDefine in fmls)
            {
                if (formulaSchemeDefine.AutoExecute)
                {
                    fmlId = formulaSchemeDefine.ID;
                    break;
                }
            }
            if (fmlId == 0)
            {
                fmlId = fmls.ElementAt(0).ID;
            }
            return true;
        }

        private static NameValueSet BuildNameValueSetEntity(IContext context, int taskId, string entityKeyData,string period)
        {
            // The key text looks like a:"E01",p:"P1" (master field, entity, period field, period),
            // and ParseString turns it into the filter used by every grid and query.
            var keyValue = new NameValueSet();
            var masterFieldKey = DataInputCommon.GetEntityFieldKey(context, taskId, false);
            var periodFieldKey = DataInputCommon.GetEntityFieldKey(context, taskId, true);
            //处理查询的键值，masterFieldKey(a)，entityKeyData ,periodFieldKey(p),period
            keyValue.ParseString(string.Format("{0}:\"{1}\",{2}:\"{3}\"", masterFieldKey, entityKeyData, periodFieldKey, period));
            return keyValue;
        }        
    }
}
