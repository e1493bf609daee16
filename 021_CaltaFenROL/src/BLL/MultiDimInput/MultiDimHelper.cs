/*
 * Builds and maintains the dimension items that let a form's data regions be entered along several
 * dimensions. Each item holds a code, optional default values, a current value and title, a
 * pending value, and a list of choices. GetFormMultiDimSet parses every data link's binding
 * expression into items, ties each item to fields, data links and a single selector view, and
 * applies its first default. InitDimItemOption then fills current values and choices from fixed
 * regions. CacheDimItemOption stores a pending value when a cell is edited, and
 * UpdateDimItemOption writes it into matching floating-region rows before turning it into the
 * current value. UpdateDataQuery, UpdateNameValueSet and GetDataRowKeys turn defaults and current
 * values into master-key filters keyed by upper-cased dimension codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using com.miletra.expression.common;
using com.miletra.expression.executors;

using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BLL.MultiDimInput
{
    /// <summary>
    /// 多维数据录入辅助类
    /// </summary>
    public sealed class MultiDimHelper
    {
        /// <summary>
        /// 过滤掉所有数据的公式
        /// </summary>
        public const string FilterAllDataExp = "1=0";

        /// <summary>
        /// 根据表单，获取维度值集合（注：未初始化待定维度的维度值）
        /// </summary>
        /// <param name="formId">表单ID</param>
        /// <param name="context">当前散列上下文</param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static IList<MultiDimItem> GetFormMultiDimSet(int formId, CaltaFen.Nep.IContext context, int taskId)
        {
            // Arguments are checked before any definition lookup, so a bad form, task or missing
            // context fails fast instead of returning a half-built set.
            if (formId <= 0)
            {
                throw new ArgumentOutOfRangeException("formId");
            }
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (taskId <= 0)
            {
                throw new ArgumentOutOfRangeException("taskId");
            }

            // The result is never null; a form without data regions yields an empty list, and
            // callers such as InitDimItemOption treat that as having nothing to do.
            IList<MultiDimItem> multiDimSet = new List<MultiDimItem>();

            //获取所有数据源
            IRunTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            // Regions of every kind are scanned here, fixed and floating alike, because a
            // dimension may be bound in either.
            IList<DataRegionDefine> dataRegionDefines = viewController.GetAllRegionsInForm(formId);

            if (dataRegionDefines == null || dataRegionDefines.Count == 0)
            {
                return multiDimSet;
            }

            //遍历数据源，获取维度值设置，按维度值累加数据项
            foreach (DataRegionDefine dataRegDefine in dataRegionDefines)
            {
                // Collection, field binding and default application must run in this order.
                // InitMultiDimItem needs every code gathered from all regions first, and
                // InitDimItemDefValue needs the ReferViewId that InitMultiDimItem sets in order to
                // look up titles.
                DealRegMultiDimSet(dataRegDefine.ID, ref multiDimSet);
            }

            //初始化维度项
            InitMultiDimItem(multiDimSet, context, taskId, formId);

            //初始化维度项默认值
            InitDimItemDefValue(multiDimSet, context);

            return multiDimSet;
        }

        /// <summary>
        /// 获取数据区域的多维值维度设置值
        /// </summary>
        /// <param name="dataRegId">数据区域ID</param>
        /// <param name="multiDimSet">维度设置集合</param>
        private static void DealRegMultiDimSet(int dataRegId, ref IList<MultiDimItem> multiDimSet)
        {
            //获取数据源关联项
            IRunTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            // The list is passed by ref but never reassigned; items are added to the caller's list
            // in place, so several regions accumulate into one set.
            IList<DataLinkDefine> dataLinkDefines = viewController.GetAllLinksInRegion(dataRegId);

            //遍历数据关联项，分拆绑定公式：遍历数据项累加维度设置
            if (dataLinkDefines == null || dataLinkDefines.Count == 0)
            {
                // A region with no data links adds nothing, which is also how IsMultiDimRegion
                // reports a plain region.
                return;
            }
            foreach (var link in dataLinkDefines)
            {
                // A binding expression is a comma-separated list of code=value pairs. For example,
                // "A=1,B=#" gives item A with value "1" and item B with a null value, meaning the
                // value is left to be chosen.
                if (!string.IsNullOrEmpty(link.BindingExpression))
                {
                    char[] separatorDivChar = new char[] { ',' };
                    // RemoveEmptyEntries drops stray commas, so "A=1,,B=2" still yields two pairs.
                    var keyValues = link.BindingExpression.Split(separatorDivChar, StringSplitOptions.RemoveEmptyEntries);

                    foreach (var keyval in keyValues)
                    {
                        // Pairs that do not split into exactly two parts are ignored silently,
                        // including "A" and "A=1=2".
                        var dimInfos = (keyval.Split(new char[] { '=' }));
                        if (dimInfos.Length == 2)
                        {
                            var dimCode = dimInfos[0];
                            // "#" marks a pending dimension: its value is null, so the item gets
                            // no default and the user picks one later.
                            var dimVal = dimInfos[1].Equals("#") ? null : dimInfos[1];
                            var item = new MultiDimItem(dimCode, dimVal);
                            // Whether an item counts as already present depends on MultiDimItem's
                            // own equality, which is not defined here.
                            if (multiDimSet.Contains(item))
                            {
                                // The dictionary is rebuilt for each repeated pair and keyed by
                                // DimCode, so two items in the set sharing a code would make
                                // ToDictionary throw.
                                var itemsDict = multiDimSet.ToDictionary(each => each.DimCode);

                                // A code may not be bound as pending in one link while an earlier
                                // binding gave it a default. For example, "A=1" in one link
                                // followed by "A=#" in another throws here.
                                if (dimVal == null && itemsDict[item.DimCode].DefValues.Count > 0)
                                {
                                    throw new ExecuteException(string.Format("维度[{0}]不能同时设置为默认值和待定，请检查参数！", item.DimCode));
                                }

                                item.AddDefValue(dimVal);
                            }
                            else
                            {
                                multiDimSet.Add(item);
                            }
                        }

                    }


                }
            }

        }

        /// <summary>
        /// 初始化维度项（DimCode对应数据项ID、数据区域/关联项ID和指标代码、指标类型、指标引用代码）
        /// </summary>
        /// <param name="multiDimSet">维度项集合</param>
        /// <param name="context">根据上下文</param>
        /// <param name="taskId">任务ID</param>
        private static void InitMultiDimItem(IList<MultiDimItem> multiDimSet, CaltaFen.Nep.IContext context, int taskId, int formId)
        {
            // Nothing is looked up for an empty set; the later field and link queries are only
            // made when there are items to bind.
            if (multiDimSet == null || multiDimSet.Count == 0)
            {
                return;
            }

            //查询表单下所有维度代码映射字段(1-n)；1个维度代码对应多个指标（至少1个）
            IDictionary<string, IList<int>> colDimCodeFields = GetFormDimCodeFields(formId);

            //获取表单下所有指标、视图、指标关联项
            IDataDefinitionsRuntimeController dataRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            // Field definitions and their data links are loaded once for the whole form. Both
            // lookup paths below index into fieldDataLinks by field ID.
            IRunTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            List<FieldDefine> fieldDefines = dataRuntimeController.GetAllFieldsInForm(formId);
            // The Dictionary indexer is used on fieldDataLinks further down, so a field with no
            // entry in this map makes that lookup throw KeyNotFoundException.
            Dictionary<int, List<DataLinkDefine>> fieldDataLinks = viewController.GetDataLinkByField(fieldDefines.ToList(), taskId);

            //获取引用字段代码
            IDataAssist dataAssist = DefaultDataAccessProvider.NewSimpleAccess(context);

            //遍历维度项集合
            foreach (MultiDimItem dimItem in multiDimSet)
            {
                //查询维度项对应的字段集合
                if (colDimCodeFields.ContainsKey(dimItem.DimCode))
                {
                    // First path: the code comes from a table's dimension list and maps to one or
                    // more business-key fields. All of these must agree on field type, referenced
                    // field and selector view, or SetDimItemInfo throws.
                    IList<int> fieldIds = colDimCodeFields[dimItem.DimCode];

                    //查询第一个指标对应的视图（后续指标有2种情况：视图一致或视图不同）
                    SetDimItemInfo(dimItem, fieldIds, fieldDataLinks);

                    //初始化视图内或视图外字段
                    dimItem.InitDataRegToFields(taskId);

                    // Items bound through the table mapping skip the field-code search below, but
                    // still reach the final link and field check.
                    continue;
                }

                //根据维度代码查询指标所属实体，获取实体维度代码
                foreach (FieldDefine fieldDefine in fieldDefines)
                {
                    // Second path: the dimension code is matched against field codes with an
                    // ordinal, case-sensitive comparison. Only the first matching field is used,
                    // because of the break below.
                    if (!fieldDefine.Code.Equals(dimItem.DimCode))
                    {
                        continue;
                    }

                    //指标设置了关联维度字段，将维度代码设置为firstFieldInfo.DimCode，若未设置或查询不到，维度代码为firstFieldInfo.Code
                    string dimCode = dataAssist.GetFieldDimensionName(fieldDefine);
                    // The field's own dimension name replaces the item's code when it is set and
                    // differs. Later filters therefore use that name, upper-cased, instead of the
                    // code written in the binding expression.
                    if (!string.IsNullOrEmpty(dimCode) && !dimCode.Equals(dimItem.DimCode))
                    {
                        dimItem.DimCode = dimCode;
                    }

                    //维度对应的指标与数据链接项之间的映射关系
                    List<DataLinkDefine> dataLinkDefines = fieldDataLinks[fieldDefine.ID];

                    // A single-field list is passed so that FieldIds is set in the same way as in
                    // the multi-field path.
                    SetDimItemInfo(dimItem, dataLinkDefines, new List<int> { fieldDefine.ID }, fieldDefine);

                    //初始化视图内或视图外数据项
                    dimItem.InitDataRegToFields(taskId);

                    break;
                }

                // Every item must end with at least one data link and one field. An item whose
                // code matches neither a table dimension nor a field code fails here, and the
                // message reports the code in upper case.
                if (dimItem.DataLinkIds.Count == 0 || dimItem.FieldIds.Count == 0)
                {
                    throw new ExecuteException(string.Format("维度[{0}]不存在对应的维度设置项或指标，请检查参数！", dimItem.DimCode.ToUpper()));
                }
            }
        }

        /// <summary>
        /// 初始化维度项信息（视图和字段关联项）
        /// </summary>
        /// <param name="dimItem">维度项</param>
        /// <param name="fieldIds">维度对应的字段集合</param>
        /// <param name="fieldDataLinks">字段对应的数据关联项</param>
        private static void SetDimItemInfo(MultiDimItem dimItem, IList<int> fieldIds, IDictionary<int, List<DataLinkDefine>> fieldDataLinks)
        {
            // This overload validates a group of fields mapped to one dimension, then hands the
            // merged data links to the overload that sets the view and name.
            if (dimItem == null)
            {
                return;
            }
            if (fieldIds == null || fieldIds.Count == 0)
            {
                return;
            }

            IDataDefinitionsRuntimeController dataRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            FieldDefine fieldDefine = null;

            List<FieldType> fieldTypes = new List<FieldType>();
            List<int> refFields = new List<int>();
            List<DataLinkDefine> dataLinkDefines = new List<DataLinkDefine>();

            // Links from all fields are merged. Types and referenced fields are collected as
            // distinct values, so consistency can be tested by count.
            foreach (int fieldId in fieldIds)
            {
                //指标设置了关联维度字段，DimCode= 用设置的字段DimCode，如果未设置，DimCode为指标Code
                fieldDefine = dataRuntimeController.QueryFieldDefine(fieldId);
                if (fieldDefine != null)
                {
                    // The Dictionary indexer throws if a mapped business-key field has no entry in
                    // fieldDataLinks.
                    dataLinkDefines.AddRange(fieldDataLinks[fieldId]);

                    if (!fieldTypes.Contains(fieldDefine.Type))
                    {
                        fieldTypes.Add(fieldDefine.Type);
                    }
                    if (!refFields.Contains(fieldDefine.ReferField))
                    {
                        refFields.Add(fieldDefine.ReferField);
                    }
                }
            }

            // fieldDefine holds the result of the last lookup in the loop, so this exit is taken
            // when the final field ID has no definition.
            if (fieldDefine == null)
            {
                return;
            }

            //指标类型和引用指标是否一致
            if (fieldTypes.Count != 1 || refFields.Count != 1)
            {
                throw new ExecuteException(string.Format("维度[{0}]对应的指标其指标类型或引用指标不一致，请检查参数！", dimItem.DimCode.ToUpper()));
            }

            // The last found definition stands for the whole group when the style and display name
            // are set, which holds because all fields share one type and one referenced field.
            SetDimItemInfo(dimItem, dataLinkDefines, fieldIds, fieldDefine);
        }

        /// <summary>
        /// 初始化维度项信息（视图和字段关联项）
        /// </summary>
        /// <param name="dimItem">维度项</param>
        /// <param name="dataLinks">数据项关系映射集</param>
        /// <param name="fieldIds">维度对应的字段集合</param>
        /// <param name="fieldDefine">字段定义</param>
        private static void SetDimItemInfo(MultiDimItem dimItem, IEnumerable<DataLinkDefine> dataLinks, IList<int> fieldIds, FieldDefine fieldDefine)
        {
            // Every link ID is appended to DataLinkIds before the view check, so an item that
            // throws here may already hold part of its links.
            List<int> viewIds = new List<int>();
            foreach (var link in dataLinks)
            {
                if (!viewIds.Contains(link.SelectorViewID))
                {
                    viewIds.Add(link.SelectorViewID);
                }
                dimItem.DataLinkIds.Add(link.ID);
            }

            //是否属于相同视图
            if (viewIds.Count != 1)
            {
                throw new ExecuteException(string.Format("维度[{0}]对应的指标所关联的视图不一致，请检查参数！", dimItem.DimCode.ToUpper()));
            }
            // FieldIds is replaced rather than merged. ReferViewId takes the single view ID, which
            // may be 0 or less; later code treats a value at or below 0 as having no view.
            dimItem.FieldIds = fieldIds;
            dimItem.ReferViewId = viewIds.ElementAt(0);
            dimItem.SetItemStyle(fieldDefine);

            SetDimItemName(dimItem, fieldDefine);
        }

        /// <summary>
        /// 设置维度项显示名称
        /// </summary>
        /// <param name="dimItem">维度项</param>
        /// <param name="fieldDefine">字段定义</param>
        private static void SetDimItemName(MultiDimItem dimItem, FieldDefine fieldDefine)
        {
            // A null item is ignored. With no view definition found and no field given, the
            // existing name is kept.
            if (dimItem == null)
            {
                return;
            }

            IEntityViewRuntimeController viewRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            // The lookup runs even when ReferViewId is 0 or less; a null result then falls back to
            // the field title.
            EntityViewDefine entityViewDefine = viewRuntimeController.QueryEntityView(dimItem.ReferViewId);

            if (entityViewDefine == null && fieldDefine == null)
            {
                return;
            }

            //先按视图标题赋值，如果没有视图则按指标标题赋值
            dimItem.DimName = (entityViewDefine == null) ? fieldDefine.Title : entityViewDefine.Title;
        }


        /// <summary>
        /// 获取表单配置的所有的维度代码系列与字段（1-N）的映射关系，不带区域
        /// </summary>
        /// <param name="formId">表单ID</param>
        /// <returns>维度代码系列与字段关联项的映射关系</returns>
        private static IDictionary<string, IList<int>> GetFormDimCodeFields(int formId)
        {
            // The map goes from dimension code to business-key field IDs across every physical
            // table of the form. The same code in several tables collects all their key fields.
            IDictionary<string, IList<int>> fieldDimCodes = new Dictionary<string, IList<int>>();

            IDataDefinitionsRuntimeController dataRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            ICollection<TableDefine> tableDefines = dataRuntimeController.QueryTableDefineByForm(formId);
            if (tableDefines == null || tableDefines.Count == 0)
            {
                return fieldDimCodes;
            }

            //遍历所有物理表，获取业务主键对应的指标（dimenListValue与bizKeys一一对应）
            foreach (TableDefine td in tableDefines)
            {
                // Split keeps empty slots, so position i in the list lines up with
                // BizKeyFieldsID[i]. A null list becomes empty, which only matches a table with
                // zero business keys.
                string[] dimCodeSlices = td.DimensionList == null ? new string[] { } : td.DimensionList.Split(';');

                //若维度列表长度与业务主键个数不一致，该物理表业务主键维度总有一个无效，则暂时排除
                if (dimCodeSlices.Length != td.BizKeyFieldCount)
                {
                    continue;
                }

                //维度代码列表与指标一一对应
                int i = 0;
                foreach (string dimCode in dimCodeSlices)
                {
                    //未设置维度约束的指标或当前指标不存在
                    if (string.IsNullOrEmpty(dimCode))
                    {
                        // The index still advances for an empty slot, so for "A;;B" code A maps to
                        // key 0 and B maps to key 2.
                        i++;
                        continue;
                    }

                    // Each code maps to the key field at the same position as the code in the
                    // list.
                    int dimKeyId = td.BizKeyFieldsID[i];

                    if (fieldDimCodes.ContainsKey(dimCode))
                    {
                        fieldDimCodes[dimCode].Add(dimKeyId);
                    }
                    else
                    {
                        fieldDimCodes.Add(dimCode, new List<int> { dimKeyId });
                    }

                    i++;
                }

            }

            return fieldDimCodes;
        }

        /// <summary>
        /// 初始化维度项默认值
        /// </summary>
        /// <param name="multiDimSet">维度项集合</param>
        /// <param name="context">根据上下文</param>
        private static void InitDimItemDefValue(IList<MultiDimItem> multiDimSet, CaltaFen.Nep.IContext context)
        {
            // Only items with defaults are changed; pending items keep their DimValue for
            // InitDimItemOption to fill.
            if (multiDimSet == null || !multiDimSet.Any())
            {
                return;
            }

            IEntityViewRuntimeController viewRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();

            foreach (MultiDimItem dimItem in multiDimSet)
            {
                if (dimItem.DefValues.Count == 0)
                {
                    continue;
                }

                // Only the first default is applied. DimTitle starts as the raw value and stays
                // that way for items without a selector view.
                string defVal = dimItem.DefValues.ElementAt(0);
                dimItem.DimValue = defVal;
                dimItem.DimTitle = defVal;

                // For an item with a selector view, the entity table is scanned for the row whose
                // key equals the default, and its caption becomes the title.
                if (dimItem.ReferViewId > 0)
                {
                    //查询维度数据键对应的维度标题
                    string dimTitle = null;
                    EntityViewDefine entityViewDefine = viewRuntimeController.QueryEntityView(dimItem.ReferViewId);

                    // The entity table is disposed after the scan; it is only opened for items
                    // that have a default and a view.
                    using (IEntityTable entityTable = DataInputCommon.GetEntityTable(context, entityViewDefine, true))
                    {
                        IList<IDataRow> dataRows = entityTable.GetAllRows();
                        foreach (IDataRow dataRow in dataRows)
                        {
                            if (dataRow.EntityKeyData.Equals(defVal))
                            {
                                dimTitle = dataRow.RowCaption;
                                break;
                            }
                        }
                    }

                    // If no row key matches the default, the title becomes null, replacing the raw
                    // value set above.
                    dimItem.DimTitle = dimTitle;
                }
            }
        }

        /// <summary>
        /// 初始化维度项选项列表
        /// </summary>
        /// <param name="multiDimSet">维度项集合</param>
        /// <param name="context">根据上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="dataArea">一级机构编码</param>
        /// <param name="entityKey">机构key</param>
        /// <param name="formId">表单ID</param>
        public static void InitDimItemOption(int formId, IList<MultiDimItem> multiDimSet, CaltaFen.Nep.IContext context, int taskId, string period, string dataArea, string entityKey)
        {
            // An empty set returns before the argument checks, so invalid arguments go unreported
            // when there is nothing to initialise. dataArea is the only argument not checked.
            if (multiDimSet == null || multiDimSet.Count == 0)
            {
                return;
            }
            if (formId <= 0)
            {
                throw new ArgumentOutOfRangeException("formId");
            }
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (taskId <= 0)
            {
                throw new ArgumentOutOfRangeException("taskId");
            }
            if (string.IsNullOrEmpty(period))
            {
                throw new ArgumentOutOfRangeException("period");
            }
            if (string.IsNullOrEmpty(entityKey))
            {
                throw new ArgumentOutOfRangeException("entityKey");
            }

            //获取所有数据区域
            IRunTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            IList<DataRegionDefine> dataRegionDefines = viewController.GetAllRegionsInForm(formId);

            if (dataRegionDefines == null || dataRegionDefines.Count == 0)
            {
                return;
            }

            foreach (DataRegionDefine dataRegDefine in dataRegionDefines)
            {
                //只处理固定数据区域
                if (dataRegDefine.RegionKind != DataRegionKind.DATAREGION_NONE)
                {
                    continue;
                }

                //遍历所有多维值项，找到指标关联的视图，构建维度代码&指标关联项, key（维度代码串）, value（指标关联项）
                Dictionary<string, DataLinkDefine> dataLinkKeys = new Dictionary<string, DataLinkDefine>();

                // Links from every pending dimension in the region are queried together.
                // dataLinkKeys keeps one representative link per code for reading values back.
                List<DataLinkDefine> dimDataLinks = new List<DataLinkDefine>();
                foreach (var dimItem in multiDimSet)
                {
                    //默认值维度无需刷新可选值集合
                    if (dimItem.DefValues.Count > 0)
                    {
                        // Items with a default keep the value set by InitDimItemDefValue and never
                        // get choices from data.
                        continue;
                    }

                    // The owner map goes from region ID to a list of IDs, which GetDataLinksByIds
                    // resolves to link definitions for this region.
                    IDictionary<int, IList<int>> ownerRegInfo = dimItem.GetOwnerRegInfo();

                    //维度不属于当前区域
                    if (ownerRegInfo == null || !ownerRegInfo.ContainsKey(dataRegDefine.ID))
                    {
                        continue;
                    }

                    //获取指标对应关联项集合
                    IList<DataLinkDefine> dataLinks = GetDataLinksByIds(ownerRegInfo[dataRegDefine.ID]);

                    if (dataLinks == null || !dataLinks.Any())
                    {
                        continue;
                    }

                    dimDataLinks.AddRange(dataLinks);

                    // Dictionary.Add throws if two items in the set share a DimCode and both
                    // belong to this region.
                    dataLinkKeys.Add(dimItem.DimCode, dataLinks.ElementAt(0));
                }

                // A fixed region with no pending dimensions is not queried.
                if (dimDataLinks.Count == 0)
                {
                    continue;
                }

                Dictionary<int, int> levelColumnIndexs = new Dictionary<int, int>();
                Dictionary<int, int> captionColumnIndexs = new Dictionary<int, int>();
                // GetDataQuery fills captionColumnIndexs with the position of each link's caption
                // column, which the option fill uses for titles. Fresh dictionaries are made for
                // each region.
                IDataQuery dataQuery = DataInputCommon.GetDataQuery(context, taskId, period, dataArea, entityKey, dimDataLinks, ref levelColumnIndexs, ref captionColumnIndexs);

                // The reader is disposed as soon as this region's options have been filled.
                using (IReadonlyTable rTable = dataQuery.ExecuteReader(context))
                {
                    InitDimItemOption(multiDimSet, rTable, captionColumnIndexs, dataLinkKeys);
                }
            }


        }

        /// <summary>
        /// 刷新维度可选值集合
        /// </summary>
        /// <param name="multiDimSet">维度值集合</param>
        /// <param name="rTable">只读表（已填充数据）</param>
        /// <param name="captionColumnIndexs"></param>
        /// <param name="dimDataLinks">维度关联项</param>
        private static void InitDimItemOption(IEnumerable<MultiDimItem> multiDimSet, IReadonlyTable rTable, IDictionary<int, int> captionColumnIndexs, IDictionary<string, DataLinkDefine> dimDataLinks)
        {
            // An empty result leaves every item's options and value as they were, including
            // options filled by an earlier region.
            if (rTable == null || rTable.Count == 0)
            {
                return;
            }

            //每行遍历取非空且唯一的值放入可选集
            foreach (var dimItem in multiDimSet)
            {
                // Only dimensions read in this region are reset, so the same item can be cleared
                // and refilled if a later fixed region also owns it.
                if (!dimDataLinks.ContainsKey(dimItem.DimCode))
                {
                    continue;
                }

                dimItem.DimOptions.Clear();
                // Each item is read through the first link recorded for its code, even when it has
                // several links in the region.
                InitDimItemOption(dimItem, rTable, captionColumnIndexs, dimDataLinks[dimItem.DimCode]);

            }
        }

        /// <summary>
        /// 刷新指定维度项可选值集合
        /// </summary>
        /// <param name="dimItem">维度项</param>
        /// <param name="rTable">只读表</param>
        /// <param name="captionColumnIndexs">显示列字段ID和位置映射集合</param>
        /// <param name="dataLink">关联项</param>
        private static void InitDimItemOption(MultiDimItem dimItem, IReadonlyTable rTable, IDictionary<int, int> captionColumnIndexs, DataLinkDefine dataLink)
        {
            if (dimItem == null)
            {
                return;
            }

            // Rows are read in query order. Values come from the item's link column, and empty
            // values are skipped.
            for (int i = 0, len = rTable.Count; i < len; i++)
            {
                IDataRow dataRow = rTable[i];
                string dimValue = dataRow.GetAsString(dataLink);

                if (string.IsNullOrEmpty(dimValue))
                {
                    continue;
                }

                // Only the very first row can supply a missing current value. If row 0 is empty
                // for this link, no later row fills DimValue.
                if (i.Equals(0) && dimItem.DimValue == null)
                {
                    dimItem.DimValue = dimValue;

                    //取显示值
                    if (dimItem.ReferViewId > 0 && captionColumnIndexs != null)
                    {
                        int captionColumnIndex = 0;
                        // Without a caption column for the link, the rest of this row is skipped,
                        // so its value is not added as a choice; the add below only applies to
                        // items without a view anyway.
                        if (!captionColumnIndexs.TryGetValue(dataLink.ID, out captionColumnIndex))
                        {
                            continue;
                        }

                        // The title is read by column index from the same row as the value, so for
                        // items with a view the value and title come from one record.
                        dimItem.DimTitle = dataRow.GetAsString(captionColumnIndex);
                    }
                }

                //只刷新非枚举主键类型的维度可选值，枚举选项存储共逻辑展示写死
                if (dimItem.ReferViewId <= 0 && !dimItem.DimOptions.Contains(dimValue))
                {
                    dimItem.DimOptions.Add(dimValue);
                }
            }
        }

        /// <summary>
        /// 获取枚举显示标题，存储值|显示名称
        /// </summary>
        /// <param name="dataLink">数据关联项</param>
        /// <param name="value">数据项值</param>
        /// <param name="title">数据项显示值</param>
        /// <returns></returns>
        public static string GetEnumShowTitle(DataLinkDefine dataLink, string value, string title)
        {
            // The title depends on the link's enum style. Value shows the value alone; Value_Title
            // joins value, a space, DataInputCommon.EnumSplit, a space and the title. Any other
            // style returns the title unchanged.
            switch (dataLink.EnumStyle)
            {
                case DataLinkEnumStyle.Value:
                    title = value;
                    break;
                case DataLinkEnumStyle.Value_Title:
                    title = value + " " + DataInputCommon.EnumSplit + " " + title;
                    break;
                default:
                    break;
            }

            return title;
        }

        /// <summary>
        /// 判断是否是多维录入区域
        /// </summary>
        /// <param name="dataRegId">数据区域ID</param>
        public static bool IsMultiDimRegion(int dataRegId)
        {
            // A region counts as multi-dimensional if any of its link binding expressions contains
            // at least one code=value pair. The conflicting-binding exception in
            // DealRegMultiDimSet can also surface from here.
            IList<MultiDimItem> multiDimSet = new List<MultiDimItem>();
            DealRegMultiDimSet(dataRegId, ref multiDimSet);

            return multiDimSet.Count > 0;
        }

        /// <summary>
        /// 更新主键数据
        /// </summary>
        /// <param name="dataQuery">数据查询器</param>
        /// <param name="context">当前散列上下文</param>
        /// <param name="dataRegId">数据区域ID</param>
        /// <param name="multiDimSet">维度项集合</param>
        /// <param name="newDataRecord">是否新增</param>
        public static void UpdateDataQuery(IDataQuery dataQuery, CaltaFen.Nep.IContext context, int dataRegId, IList<MultiDimItem> multiDimSet, bool newDataRecord = false)
        {
            // A null set returns before the query is checked, so a null dataQuery only throws when
            // a set is given.
            if (multiDimSet == null)
            {
                return;
            }
            if (dataQuery == null)
            {
                throw new ArgumentNullException("dataQuery");
            }

            NameValueSet nameValueSet = new NameValueSet();
            if (dataQuery.MasterKeys != null)
            {
                // The existing master keys are copied into a new set through their string form, so
                // the original key object is not edited in place.
                nameValueSet.ParseString(dataQuery.MasterKeys.ToString());
            }

            //根据默认值维度构建过滤主键
            SetMultiDimDefValue(nameValueSet, context, dataRegId, multiDimSet);

            //根据当前值维度构建过滤主键
            foreach (var dimItem in multiDimSet)
            {
                // Only dimensions owned by this region with a non-empty current value add a key.
                // The value is parsed with the type of the item's first field.
                IDictionary<int, IList<int>> ownerRegInfo = dimItem.GetOwnerRegInfo();
                if (ownerRegInfo != null && ownerRegInfo.ContainsKey(dataRegId) && !string.IsNullOrEmpty(dimItem.DimValue))
                {
                    int fieldId = dimItem.FieldIds.ElementAt(0);

                    //判断是否是字符串类型，如果是将其转成单引号
                    nameValueSet[dimItem.DimCode.ToUpper()] = ParseData(fieldId, context, dimItem.DimValue);
                }
            }

            dataQuery.MasterKeys = nameValueSet;
            // For a new record the filter becomes "1=0", which matches no rows, so the query
            // returns no existing data while keeping the dimension keys for the insert.
            dataQuery.RowFilter = newDataRecord ? FilterAllDataExp : dataQuery.RowFilter;
        }

        /// <summary>
        /// 更新NameValueset
        /// </summary>
        /// <param name="nameValueSet">主键过滤集合</param>
        /// <param name="context">当前散列上下文</param>
        /// <param name="multiDimSet">维度项集合</param>
        /// <returns></returns>
        public static NameValueSet UpdateNameValueSet(NameValueSet nameValueSet, CaltaFen.Nep.IContext context, IList<MultiDimItem> multiDimSet)
        {
            // The input set is returned unchanged when there are no items. Otherwise a copy is
            // built, so the caller's set is never changed.
            if (nameValueSet == null)
            {
                throw new ArgumentNullException("nameValueSet");
            }
            if (multiDimSet == null || multiDimSet.Count < 1)
            {
                return nameValueSet;
            }

            NameValueSet newNameValueSet = new NameValueSet();
            newNameValueSet.ParseString(nameValueSet.ToString());

            // Unlike UpdateDataQuery, keys are added for every item whatever region owns it.
            foreach (var dimItem in multiDimSet)
            {
                string dimValue = dimItem.DimValue;
                // The emptiness test below uses the first default when the item has one, so items
                // with a default always pass it.
                if (dimItem.DefValues.Count > 0)
                {
                    dimValue = dimItem.DefValues.ElementAt(0);
                }

                if (!string.IsNullOrEmpty(dimValue))
                {
                    int fieldId = dimItem.FieldIds.ElementAt(0);
                    newNameValueSet[dimItem.DimCode.ToUpper()] = ParseData(fieldId, context, dimItem.DimValue);
                }

            }

            return newNameValueSet;
        }

        /// <summary>
        /// 更新多维值对应的数据行键
        /// </summary>
        /// <param name="context">当前散列上下文</param>
        /// <param name="dimensionSet">维度集</param>
        /// <param name="keyValStr">原有主键字符串</param>
        /// <param name="dataRegId">数据区域ID</param>
        /// <param name="multiDimSet">多维值集合</param>
        public static DimValueSet GetDataRowKeys(CaltaFen.Nep.IContext context, DimensionSet dimensionSet, string keyValStr, int dataRegId, IList<MultiDimItem> multiDimSet)
        {
            //初始化主键过滤条件，新增/浮动查询行主键过滤条件必须取原选中行主键值，待后续流程中再根据多维值集合重新计算
            DimValueSet dimValueSet = new DimValueSet(dimensionSet);

            // The existing row key string is parsed first, so every dimension not handled here
            // keeps its original value.
            if (!string.IsNullOrEmpty(keyValStr))
            {
                dimValueSet.ParseString(keyValStr);
            }

            // With no items, the parsed keys are returned as they are.
            if (multiDimSet == null || multiDimSet.Count == 0)
            {
                return dimValueSet;
            }


            NameValueSet newNameValueSet = new NameValueSet(dimValueSet);
            // Defaults for this region are applied before current values, so a pending or current
            // value replaces a default written for the same code.
            SetMultiDimDefValue(newNameValueSet, context, dataRegId, multiDimSet);

            //根据当前值维度构建过滤主键
            foreach (var dimItem in multiDimSet)
            {
                // Items with an empty current value are skipped even if they hold a pending value.
                if (string.IsNullOrEmpty(dimItem.DimValue))
                {
                    continue;
                }
                IDictionary<int, IList<int>> ownerRegInfo = dimItem.GetOwnerRegInfo();

                if (ownerRegInfo != null && ownerRegInfo.ContainsKey(dataRegId))
                {

                    int fieldId = dimItem.FieldIds.ElementAt(0);
                    // A pending value from CacheDimItemOption takes precedence over the current
                    // value, so rows keyed in the same edit use the value being saved.
                    string val = dimItem.TempKeyValue != null ? dimItem.TempKeyValue.Value.Key : dimItem.DimValue;
                    newNameValueSet[dimItem.DimCode.ToUpper()] = ParseData(fieldId, context, val);
                }
            }

            // The final set is rebuilt against the dimension set from the merged name-value pairs.
            DimValueSet dimValueSet2 = new DimValueSet(dimensionSet, newNameValueSet);
            return dimValueSet2;


        }

        /// <summary>
        /// 根据默认值维度设置主键过滤值
        /// </summary>
        /// <param name="nameValueSet">主键过滤集合</param>
        /// <param name="context">当前散列上下文</param>
        /// <param name="dataRegId">数据区域ID</param>
        /// <param name="multiDimSet">维度项集合</param>
        private static void SetMultiDimDefValue(NameValueSet nameValueSet, CaltaFen.Nep.IContext context, int dataRegId, IEnumerable<MultiDimItem> multiDimSet)
        {
            // A null target throws, but a null item list is allowed and changes nothing.
            if (nameValueSet == null)
            {
                throw new ArgumentNullException("nameValueSet");
            }
            if (multiDimSet == null)
            {
                return;
            }

            foreach (var dimItem in multiDimSet)
            {
                // Only items with a default and owned by the region contribute. The first default
                // is parsed with the type of the item's first field.
                if (dimItem.DefValues.Count == 0)
                {
                    continue;
                }

                IDictionary<int, IList<int>> ownerRegInfo = dimItem.GetOwnerRegInfo();
                if (ownerRegInfo != null && ownerRegInfo.ContainsKey(dataRegId))
                {
                    int fieldId = dimItem.FieldIds.ElementAt(0);
                    string defValue = dimItem.DefValues.ElementAt(0);
                    // Codes are upper-cased here and in every other key writer, so the same
                    // dimension always lands on one key.
                    nameValueSet[dimItem.DimCode.ToUpper()] = ParseData(fieldId, context, defValue);
                }
            }
        }

        /// <summary>
        /// 根据指标类型解析值
        /// </summary>
        /// <param name="fieldId">指标ID</param>
        /// <param name="context">当前散列上下文</param>
        /// <param name="strData">数据项字符串</param>
        /// <returns></returns>
        private static object ParseData(int fieldId, CaltaFen.Nep.IContext context, string strData)
        {
            //主键过滤去掉引号，统一采用单引号
            IDataDefinitionsRuntimeController dataRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            // If the field definition cannot be found, the raw string is returned unparsed.
            FieldDefine fieldDefine = dataRuntimeController.QueryFieldDefine(fieldId);
            if (fieldDefine == null)
            {
                return strData;
            }

            // The value is parsed with a DataFormat built for the current user taken from the
            // context, so the same text can yield a typed key value.
            DataFormat df = new DataFormat(Context.GetRolContext(context).UserID);
            object val = df.ParseData(fieldDefine, strData);

            return val;
        }

        /// <summary>
        /// 尝试根据数据项获取维度代码和维度值，默认值优先于临时值
        /// </summary>
        /// <param name="dataLinkId">数据项ID</param>
        /// <param name="multiDimSet">维度项集合</param>
        /// <param name="cellValue">数据项当前值（待保存值）</param>
        /// <param name="dimValue">维度值</param>
        /// <returns></returns>
        public static bool TryGetDimValueByLink(int dataLinkId, IEnumerable<MultiDimItem> multiDimSet, string cellValue, out string dimValue)
        {
            // The out value is null whenever false is returned.
            dimValue = null;
            if (multiDimSet == null)
            {
                return false;
            }

            // Only the first item holding this link is used, and the method returns right after
            // it.
            foreach (var dimItem in multiDimSet)
            {
                if (dimItem.DataLinkIds.Contains(dataLinkId))
                {
                    // A default value beats a pending value, and a pending value beats the current
                    // value.
                    if (dimItem.DefValues.Count > 0)
                    {
                        dimValue = dimItem.DefValues.ElementAt(0);
                    }
                    else
                    {
                        dimValue = (dimItem.TempKeyValue != null) ? dimItem.TempKeyValue.Value.Key : dimItem.DimValue;
                    }

                    int fieldId = dimItem.FieldIds.ElementAt(0);
                    // Both sides are parsed with the type of the item's first field before their
                    // string forms are compared, so the comparison does not use the raw text. The
                    // application's current context is used here.
                    object objval = ParseData(fieldId, CaltaFen.Nep.AppUtils.CurrentContext, cellValue);
                    object dimObjVal = ParseData(fieldId, CaltaFen.Nep.AppUtils.CurrentContext, dimValue);
                    CheckDimValue(dimItem, objval == null ? null : objval.ToString(), dimObjVal == null ? null : dimObjVal.ToString());

                    // True means the link belongs to a dimension. A mismatch between cell and
                    // dimension values throws from CheckDimValue instead of returning false.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 检查当前维度值和指标值是否一致，默认值和临时值二选一
        /// </summary>
        /// <param name="dimItem">维度项</param>
        /// <param name="cellValue">单元格值</param>
        /// <param name="dimValue">维度值</param>
        private static void CheckDimValue(MultiDimItem dimItem, string cellValue, string dimValue)
        {
            //单元格数据与维度数据必须一致
            if (string.IsNullOrEmpty(cellValue))
            {
                // An empty cell value is never checked against the dimension.
                return;
            }

            //不存在默认值和临时值时不检查
            if (dimItem.DefValues.Count == 0 && !dimItem.TempKeyValue.HasValue)
            {
                return;
            }

            // The comparison is ordinal and case-sensitive. An empty dimension value accepts any
            // cell value.
            if (!string.IsNullOrEmpty(dimValue) && !cellValue.Equals(dimValue))
            {
                throw new ROLDataException(string.Format("同一维度【{0}｜{1}】的值必须一致，请检查！", dimItem.DimCode.ToUpper(), dimItem.DimName));
            }
        }

        /// <summary>
        /// 根据数据项ID获取维度项
        /// </summary>
        /// <param name="dataLinkId">数据项ID</param>
        /// <param name="multiDimSet">维度项集合</param>
        /// <returns></returns>
        public static MultiDimItem GetDimItemByLink(int dataLinkId, IEnumerable<MultiDimItem> multiDimSet)
        {
            if (multiDimSet == null)
            {
                return null;
            }

            // Returns the first item whose links include the ID, or null when none does.
            MultiDimItem dimItem = multiDimSet.FirstOrDefault(dimItem1 => dimItem1.DataLinkIds.Contains(dataLinkId));

            return dimItem;
        }

        /// <summary>
        /// 缓存维度项选项
        /// </summary>
        /// <param name="multiDimSet">维度项</param>
        /// <param name="dataLinkId">数据项ID</param>
        /// <param name="dimValue">维度选项值</param>
        /// <param name="dimTitle">推荐的选项标题</param>
        /// <param name="newDataRecord">是否新增</param>
        public static void CacheDimItemOption(IEnumerable<MultiDimItem> multiDimSet, int dataLinkId, string dimValue, string dimTitle, bool newDataRecord)
        {
            // An empty value caches nothing, so a cleared cell leaves any earlier pending value in
            // place.
            if (multiDimSet == null || string.IsNullOrEmpty(dimValue))
            {
                return;
            }

            foreach (var dimItem in multiDimSet)
            {
                // Every item holding the link is updated, not only the first. The title falls back
                // to the value when no title is given.
                if (dimItem.DataLinkIds.Contains(dataLinkId))
                {
                    // The action type recorded here decides later whether UpdateDimItemOption
                    // appends the value or replaces the old choice, and whether
                    // UpdateFloatRegDimValue rewrites floating rows.
                    dimItem.ActionType = newDataRecord ? ActionType.Insert : ActionType.Modified;
                    dimItem.TempKeyValue = new KeyValuePair<string, string>(dimValue, string.IsNullOrEmpty(dimTitle) ? dimValue : dimTitle);
                }
            }
        }

        /// <summary>
        /// 更新维度项选项列表
        /// 两种情况
        /// 1、浮动区域更改多维指标：刷新当前浮动区域内的维度
        /// 2、保存之前的临时值到可选项中
        /// </summary>
        /// <param name="multiDimSet">维度项集合</param>
        /// <param name="context">根据上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="dataArea">一级机构编码</param>
        /// <param name="entityKey">机构key</param>
        /// <param name="formId">表单ID</param>
        public static void UpdateDimItemOption(IList<MultiDimItem> multiDimSet, CaltaFen.Nep.IContext context, int taskId, string period, string dataArea, string entityKey, int formId)
        {
            if (multiDimSet == null)
            {
                return;
            }
            // Floating rows must be rewritten before the loop below clears TempKeyValue and moves
            // DimValue on, because row matching uses the old DimValue and the pending key.
            UpdateFloatRegDimValue(multiDimSet, context, taskId, period, dataArea, entityKey, formId);

            foreach (var dimItem in multiDimSet)
            {
                // Items with a default never take pending values as their current value.
                if (dimItem.DefValues.Count > 0)
                {
                    continue;
                }

                if (dimItem.TempKeyValue == null)
                {
                    continue;
                }

                //1、存储临时数据，转化为维度值
                string dimCode = dimItem.TempKeyValue.Value.Key;
                // The old value's position is taken before DimValue is overwritten, so a
                // modification can replace that exact choice.
                int modifiedIndex = dimItem.DimOptions.IndexOf(dimItem.DimValue);
                dimItem.DimValue = dimCode;
                dimItem.DimTitle = dimItem.TempKeyValue.Value.Value;
                // Clearing the pending value ends the edit. ActionType is left as it was.
                dimItem.TempKeyValue = null;

                //2、刷新维度到可选列表
                if (dimItem.ReferViewId > 0)
                {
                    continue;
                }

                switch (dimItem.ActionType)
                {
                    // For an insert the new value is appended only if absent. For example, [A, B]
                    // plus C gives [A, B, C].
                    case ActionType.Insert:
                        if (dimItem.DimOptions.Contains(dimCode))
                        {
                            continue;
                        }
                        dimItem.DimOptions.Add(dimCode);
                        break;
                    case ActionType.Modified:
                        // For a modification the old value's slot is overwritten in place. For
                        // example, [A, B, C] with B changed to X gives [A, X, C]; if the old value
                        // was not a choice, the list is unchanged.
                        if (modifiedIndex.Equals(-1))
                        {
                            continue;
                        }
                        dimItem.DimOptions[modifiedIndex] = dimCode;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 更新浮动数据区域中的维度值
        /// </summary>
        /// <param name="multiDimSet">多维值集合</param>
        /// <param name="context">当前散列上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="dataArea">一级单位机构</param>
        /// <param name="entityKey">机构key</param>
        /// <param name="formId">表单Id</param>
        private static void UpdateFloatRegDimValue(IList<MultiDimItem> multiDimSet, CaltaFen.Nep.IContext context, int taskId, string period, string dataArea, string entityKey, int formId)
        {
            //刷新当前浮动区域对应的维度项被修改的指标对应的维度项可选值列表
            //1、通过多维指标获取修改的维度指标修改的维度
            //2、获取维度对应的可选值列表项，初始化查询器
            //3、获取可选值集合，更新到维度项
            IRunTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            // Unlike GetFormMultiDimSet, only a null region list returns early; an empty list
            // simply skips the loop.
            IList<DataRegionDefine> dataRegionDefines = viewController.GetAllRegionsInForm(formId);

            if (dataRegionDefines == null)
            {
                return;
            }

            // The column-index maps are created once and passed by ref to every region's query, so
            // entries can build up across regions.
            Dictionary<int, int> levelColumnIndexs = new Dictionary<int, int>();
            Dictionary<int, int> captionColumnIndexs = new Dictionary<int, int>();
            foreach (var dataRegDefine in dataRegionDefines)
            {
                // Fixed regions are skipped; only floating regions have their rows rewritten.
                if (dataRegDefine.RegionKind == DataRegionKind.DATAREGION_NONE)
                {
                    continue;
                }

                // Only links of items marked Modified in this region are queried and rewritten;
                // inserted values do not touch existing rows.
                IList<DataLinkDefine> dataLinkDefines = GetRegModifiedDimLinks(multiDimSet, dataRegDefine.ID);
                if (dataLinkDefines == null || dataLinkDefines.Count == 0)
                {
                    continue;
                }

                //刷新浮动查询器
                IDataQuery dataQuery = DataInputCommon.GetDataQuery(context, taskId, period, dataArea, entityKey, dataLinkDefines, ref levelColumnIndexs, ref captionColumnIndexs);
                // The query is built from just the changed dimensions' links, so the updater sees
                // only those columns.
                UpdateDimFieldValue(multiDimSet, dataQuery, context, dataLinkDefines);
            }

        }

        /// <summary>
        /// 获取会话中当前浮动区域被修改的维度对应的数据项
        /// </summary>
        /// <param name="multiDimSet">维度值集合</param>
        /// <param name="dataRegId">数据区域ID</param>
        /// <returns></returns>
        private static IList<DataLinkDefine> GetRegModifiedDimLinks(IList<MultiDimItem> multiDimSet, int dataRegId)
        {
            // Links from several modified items in one region are concatenated without removing
            // duplicates across items.
            List<DataLinkDefine> dataLinks = new List<DataLinkDefine>();
            if (multiDimSet == null || multiDimSet.Count == 0)
            {
                return dataLinks;
            }

            //修改维度对应的指标对应的数据项
            foreach (var dimItem in multiDimSet)
            {
                // Only Modified items are taken, which CacheDimItemOption sets when newDataRecord
                // is false.
                if (dimItem.ActionType != ActionType.Modified)
                {
                    continue;
                }

                IDictionary<int, IList<int>> ownerRegInfo = dimItem.GetOwnerRegInfo();
                if (ownerRegInfo != null && ownerRegInfo.ContainsKey(dataRegId))
                {
                    //获取指标对应关联项集合
                    IList<DataLinkDefine> currDataLinks = GetDataLinksByIds(ownerRegInfo[dataRegId]);

                    if (currDataLinks != null && currDataLinks.Any())
                    {
                        dataLinks.AddRange(currDataLinks);
                    }
                }
            }

            return dataLinks;
        }

        /// <summary>
        /// 根据一组关联项查询对应的数据关联项集合
        /// </summary>
        /// <param name="dataLinkIds">数据项集合</param>
        /// <returns></returns>
        private static IList<DataLinkDefine> GetDataLinksByIds(IList<int> dataLinkIds)
        {
            // The result is never null; an empty or null ID list gives an empty list.
            IList<DataLinkDefine> dataLinks = new List<DataLinkDefine>();
            if (dataLinkIds == null || dataLinkIds.Count == 0)
            {
                return dataLinks;
            }

            IRunTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            foreach (var dataLinkId in dataLinkIds)
            {
                // IDs with no definition are skipped, and repeated definitions are dropped using
                // List.Contains.
                DataLinkDefine dataLinkDefine = viewController.QueryDataLinkDefine(dataLinkId);

                if (dataLinkDefine != null && !dataLinks.Contains(dataLinkDefine))
                {
                    dataLinks.Add(dataLinkDefine);
                }
            }

            return dataLinks;
        }

        /// <summary>
        /// 刷新浮动区域中被修改维度对应的数据项
        /// </summary>
        /// <param name="multiDimSet">维度值集合</param>
        /// <param name="dataQuery">数据查询器</param>
        /// <param name="context">当前散列上下文</param>
        /// <param name="dataLinkDefines">同一区域内被修改维度对应的数据项集合</param>
        private static void UpdateDimFieldValue(IList<MultiDimItem> multiDimSet, IDataQuery dataQuery, CaltaFen.Nep.IContext context, IList<DataLinkDefine> dataLinkDefines)
        {
            // The updater is opened before the reader runs. If either is null, nothing is written
            // and the using block disposes the updater.
            using (IDataUpdator dataUpdator = dataQuery.OpenForUpdate(context))
            {
                IReadonlyTable rTable = dataQuery.ExecuteReader(context);

                if (dataUpdator == null || rTable == null)
                {
                    return;
                }

                // Each link ID maps to the first item that holds it. Links without an item are
                // left out and are never compared or written.
                Dictionary<int, MultiDimItem> dimItemKeys = new Dictionary<int, MultiDimItem>();
                foreach (DataLinkDefine dataLink in dataLinkDefines)
                {
                    MultiDimItem dimItem = GetDimItemByLink(dataLink.ID, multiDimSet);
                    if (dimItem == null || dimItemKeys.ContainsKey(dataLink.ID))
                    {
                        continue;
                    }
                    dimItemKeys.Add(dataLink.ID, dimItem);
                }

                DataInputCommon DataInput = new DataInputCommon();

                //如果主键列对应的维度值匹配，则将当前行的范围勾选维度均写为当前值
                for (int i = 0; i < rTable.Count; i++)
                {
                    // A row matches only if, for every mapped link, its stored value equals the
                    // item's old current value. For example, an item changing from "A" to "B"
                    // matches rows whose column holds "A".
                    bool dimEquals = true;

                    //对比维度对应数据项记录的维度值，如果一致，将记录行中的其它范围维度写为当前值
                    foreach (var dataLink in dataLinkDefines)
                    {
                        string dimValue = rTable[i].GetAsString(dataLink);

                        MultiDimItem dimItem = GetDimItemByLink(dataLink.ID, multiDimSet);
                        // string.Equals treats null and empty as different, so an item with a null
                        // DimValue matches no row whose cell is empty.
                        if (dimItem != null && dimItemKeys.ContainsKey(dataLink.ID) && !string.Equals(dimItemKeys[dataLink.ID].DimValue, dimValue))
                        {
                            dimEquals = false;
                            break;
                        }
                    }

                    //设置浮动区域内非主维度与维度代码中主维度值全等的记录单元格数据为主维度当前值
                    if (dimEquals)
                    {
                        // A modified row is opened by the matched row's keys, and authority checks
                        // are lifted so the dimension columns can be written.
                        IDataRow dataRow = dataUpdator.AddModifiedRow(rTable[i].RowKeys);
                        dataRow.ModifyAuthority(true, true);

                        foreach (var dataLink in dataLinkDefines)
                        {
                            // Links whose item has no pending value are left untouched on the
                            // matched row.
                            if (!dimItemKeys.ContainsKey(dataLink.ID) || dimItemKeys[dataLink.ID].TempKeyValue == null)
                            {
                                continue;
                            }

                            int fieldIndex = dataUpdator.FieldsInfo.IndexOf(dataLink);
                            // Columns the updater reports as not writable are skipped, so a
                            // matched row may be only partly rewritten.
                            bool canWrite = dataUpdator.FieldsInfo.GetCanWrite(fieldIndex, false);
                            if (!canWrite)
                            {
                                continue;
                            }

                            string newValue = dimItemKeys[dataLink.ID].TempKeyValue.Value.Key;
                            string dimValue = string.IsNullOrEmpty(newValue) ? string.Empty : newValue;


                            // For links with a selector view, the pending key is converted through
                            // GetEnumValue before it is stored.
                            if (dataLink.SelectorViewID > 0)
                            {
                                dimValue = DataInput.GetEnumValue(context, dataLink, newValue);
                            }

                            dataRow.SetAsString(dataLink, dimValue);

                        }

                        // Each rewritten row is validated before the next row is processed.
                        dataRow.ValidateAll();
                    }

                }

                // All rows are committed together once the scan ends, and then the reader is
                // disposed.
                dataUpdator.CommitChanges();
                rTable.Dispose();
            }
        }

        /// <summary>
        /// 删除维度项值
        /// </summary>
        /// <param name="multiDimSet">维度项集合</param>
        /// <param name="actionType">删除方式</param>
        public static void DeleteDimItemOption(IEnumerable<MultiDimItem> multiDimSet, ActionType actionType)
        {
            if (multiDimSet == null)
            {
                return;
            }

            // DeleteOption drops the current value from the choices; DeleteAll clears values and
            // choices. Any other action does nothing.
            switch (actionType)
            {
                case ActionType.DeleteOption:
                    RemoveDimItemOption(multiDimSet);
                    break;
                case ActionType.DeleteAll:
                    ClearDimItemOptions(multiDimSet);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 删除当前维度项
        /// </summary>
        /// <param name="multiDimSet">维度项</param>
        private static void RemoveDimItemOption(IEnumerable<MultiDimItem> multiDimSet)
        {
            if (multiDimSet == null)
            {
                return;
            }

            foreach (var dimItem in multiDimSet)
            {
                // Items with a default are never cleared.
                if (dimItem.DefValues.Count > 0)
                {
                    continue;
                }

                // Items with a selector view only lose their value and title, since their choices
                // are not managed here.
                if (dimItem.ReferViewId > 0)
                {
                    dimItem.DimValue = null;
                    dimItem.DimTitle = null;
                    continue;
                }
                // The current value is looked up in the choices; if it is absent, only the value
                // and title are cleared.
                int index = dimItem.DimOptions.IndexOf(dimItem.DimValue);
                if (index.Equals(-1))
                {
                    dimItem.DimValue = null;
                    dimItem.DimTitle = null;
                }
                else if (index.Equals(0))
                {
                    // Removing the first choice moves the selection to the next one. For example,
                    // [A, B, C] with A selected gives [B, C] with B selected; a single choice
                    // empties the list.
                    if (dimItem.DimOptions.Count == 1)
                    {
                        dimItem.DimOptions.Clear();
                        dimItem.DimValue = null;
                        dimItem.DimTitle = null;
                    }
                    else
                    {
                        string nextDimValue = dimItem.DimOptions.ElementAt(index + 1);
                        dimItem.DimValue = nextDimValue;
                        dimItem.DimTitle = nextDimValue;
                        dimItem.DimOptions.RemoveAt(index);
                    }

                }
                else
                {
                    // Removing any later choice moves the selection to the previous one. For
                    // example, [A, B, C] with C selected gives [A, B] with B selected; the title
                    // is set to the raw value.
                    string nextDimValue = dimItem.DimOptions.ElementAt(index - 1);
                    dimItem.DimValue = nextDimValue;
                    dimItem.DimTitle = nextDimValue;
                    dimItem.DimOptions.RemoveAt(index);
                }

            }
        }

        /// <summary>
        /// 清空维度项值集合
        /// </summary>
        /// <param name="multiDimSet">维度项集合</param>
        private static void ClearDimItemOptions(IEnumerable<MultiDimItem> multiDimSet)
        {
            if (multiDimSet == null)
            {
                return;
            }

            foreach (var dimItem in multiDimSet)
            {
                // Items with a default keep their value and choices.
                if (dimItem.DefValues.Count > 0)
                {
                    continue;
                }

                dimItem.DimValue = null;
                dimItem.DimTitle = null;
                // Every non-default item loses its value and title, but only items without a
                // selector view lose their choices.
                if (dimItem.ReferViewId <= 0)
                {
                    dimItem.DimOptions.Clear();
                }
            }
        }

    }
}
