/*
 * Copies rows from a source form region into a destination form region, or only clears the
 * destination when no source is defined. DoFloatCopy resolves the definition and builds paired
 * source and destination queries whose columns line up through FieldMapItem indexes. It optionally
 * clears the destination, then hands the open source reader and the loaded destination table to
 * one of three writers. DoAppend adds every source row as a new row, while DoReplace and DoPlus
 * match rows on key fields through the Keys class, and TryPlus does the numeric addition. Each
 * writer commits the destination table once at the end and returns that commit's result.
 */
using System;
using System.Collections.Generic;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.period;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy.Enums;
using CaltaFen.ROL.Definitions;
namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy.Impl
{
    static class FloatCopyImpl
    {
        /// <summary>
        /// Rewrites one master-key entry in place. Every non-empty part is parsed into a single
        /// PeriodModifier, and the combined modifier is applied to the current value, or to a fixed
        /// default when the entry is null. A null or empty part list leaves the keys unchanged. The
        /// caller passes a copy, so its own master keys keep their value.
        /// </summary>
        static void SetSrcPeriod(NameValueSet masterKeys, string[] periodPart)
        {
            if (periodPart != null && periodPart.Length > 0)
            {
                string value = (string)masterKeys["时期"];               
                PeriodModifier modifier = new PeriodModifier();
                foreach (string item in periodPart)
                {
                    if (string.IsNullOrEmpty(item)) continue;
                    modifier.parsePeriodModifier(item);
                }
                masterKeys["时期"] = modifier.modify(value ?? "1900N0001");
            }
        }

        /// <summary>
        /// Deletes every destination row that matches ClearCondition under the given master keys,
        /// using the mapped destination fields as columns. It commits at once and returns the
        /// commit result.
        /// </summary>
        static bool DoDestClear(IContext context, FloatCopyInfo floatCopyInfo, int taskId, INameValueProvider masterKeys)
        {
            IDataQuery destDataRetriever = DefaultDataAccessProvider.NewDataQuery(context);
            destDataRetriever.DefaultTaskId = floatCopyInfo.DestTaskId;
            destDataRetriever.DefaultGroupName = floatCopyInfo.DestFormCode;
            destDataRetriever.MasterKeys = new NameValueSet(masterKeys);
            destDataRetriever.RowFilter = floatCopyInfo.ClearCondition;
            IList<IFieldMap> fieldsMap = floatCopyInfo.FieldMaps;
            foreach (IFieldMap fieldMap in fieldsMap)
            {
                destDataRetriever.AddExpressionColumn(fieldMap.DestFieldName);
            }

            using (DataTableImpl destData = (DataTableImpl)destDataRetriever.ExecuteQuery(context))
            {
                // Set before the table is changed, as every writing path in this class does.
                destData.TableWrapper._keepTableAsQueryResult = false;
                destData.DeleteAll();
                return destData.CommitChanges(true);
            }
        }

        internal static bool DoFloatCopy(IContext context, FloatCopyInfo floatCopyInfo, int taskId, INameValueProvider masterKeys)
        {
            // The task and form getters read below throw until parsing has run, so this must come
            // first; taskId is the base task for resolving both region identifiers.
            floatCopyInfo.EnsureParsed(taskId);
            IList<IFieldMap> fieldsMap = floatCopyInfo.FieldMaps;
            // An empty mapping is rejected before any query is built, because every later step
            // pairs source and destination columns through these maps.
            if (fieldsMap == null || fieldsMap.Count == 0)
            {
                throw new Exception(string.Format("标识为（{0}）的浮动行拷贝的定义中没有指定任何指标", floatCopyInfo.FCID));
            }

            int? srcTaskId = floatCopyInfo.SrcTaskId;
            // With no source region the call reduces to an optional clear. The result is false
            // when IsClearFirstly is off, and otherwise the clear's commit result.
            if (!srcTaskId.HasValue)
            {
                return floatCopyInfo.IsClearFirstly && DoDestClear(context, floatCopyInfo, taskId, masterKeys);
            }

            // Each map becomes one FieldMapItem, kept in order for copying and by destination name
            // for resolving key fields. A destination field named twice makes Dictionary.Add
            // throw.
            List<FieldMapItem> fieldMapIList = new List<FieldMapItem>(fieldsMap.Count);
            Dictionary<string, FieldMapItem> destFieldName2Map = new Dictionary<string, FieldMapItem>(fieldsMap.Count);
            foreach (var fieldMap in fieldsMap)
            {
                FieldMapItem item = new FieldMapItem(fieldMap.SrcFieldName, fieldMap.DestFieldName);
                fieldMapIList.Add(item);
                destFieldName2Map.Add(fieldMap.DestFieldName, item);
            }

            IDataQuery srcDataRetriever = DefaultDataAccessProvider.NewDataQuery(context);

            srcDataRetriever.DefaultTaskId = srcTaskId.Value;
            srcDataRetriever.DefaultGroupName = floatCopyInfo.SrcFormCode;
            srcDataRetriever.RowFilter = floatCopyInfo.Condition;

            {
                // The source query gets its own copy of the master keys, so shifting the period
                // for the source leaves the destination query, built from the original keys, at
                // the caller's values.
                NameValueSet masterKeys2 = new NameValueSet(masterKeys);
                SetSrcPeriod(masterKeys2, floatCopyInfo.SrcPeriodParts);
                srcDataRetriever.MasterKeys = masterKeys2;
            }
            {
                IList<IOrderBy> orderBys = floatCopyInfo.SrcOrderBys;
                if (orderBys != null && orderBys.Count > 0)
                {
                    foreach (IOrderBy orderBy in orderBys)
                    {
                        srcDataRetriever.AddOrderByItem(orderBy.FieldName, orderBy.IsDescending);
                    }
                }
            }

            IDataQuery destDataRetriever = DefaultDataAccessProvider.NewDataQuery(context);
            destDataRetriever.DefaultTaskId = floatCopyInfo.DestTaskId;
            destDataRetriever.DefaultGroupName = floatCopyInfo.DestFormCode;
            destDataRetriever.MasterKeys = new NameValueSet(masterKeys);

            // Indexes are recorded as each column is added, so SrcIndex and DestIndex of one item
            // address the same mapped field in the two result tables.
            foreach (var fieldMap in fieldMapIList)
            {
                fieldMap.SrcIndex = srcDataRetriever.AddExpressionColumn(fieldMap.SrcField);
                fieldMap.DestIndex = destDataRetriever.AddExpressionColumn(fieldMap.DestField);
            }

            bool result = false;

            // The destination table is queried only after the clear has committed, so Replace and
            // Plus match against the rows the clear left behind.
            using (IReadonlyTable srcData = srcDataRetriever.ExecuteReader(context))
            {
                if (floatCopyInfo.IsClearFirstly)
                {
                    result = DoDestClear(context, floatCopyInfo, taskId, masterKeys);
                }

                // With an empty source nothing is written and the clear's result (or false) is
                // returned. Otherwise each case returns the writer's commit result in place of the
                // clear's.
                if (srcData.Count > 0)
                {
                    using (DataTableImpl destData = (DataTableImpl)destDataRetriever.ExecuteQuery(context))
                    {
                        switch (floatCopyInfo.Method.Value)
                        {
                            case EMethod.Append:
                                return DoAppend(srcData, destData, fieldMapIList);

                            case EMethod.Replace:
                                {
                                    List<FieldMapItem> keyFieldsMap = MapKeyFields(floatCopyInfo, destFieldName2Map);
                                    return DoReplace(srcData, destData, fieldMapIList, keyFieldsMap);
                                }
                            case EMethod.Plus:
                                {
                                    List<FieldMapItem> keyFieldsMap = MapKeyFields(floatCopyInfo, destFieldName2Map);
                                    return DoPlus(srcData, destData, fieldMapIList, keyFieldsMap);
                                }
                            default:
                                throw new Exception("程序实现错误");
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Pairs one source field with one destination field. The indexes are the column positions
        /// returned by the two queries in DoFloatCopy. The flags are filled by each writer from the
        /// destination's write permissions before any row is touched.
        /// </summary>
        class FieldMapItem
        {
            readonly internal string SrcField;
            readonly internal string DestField;

            internal bool DestCanInsert;
            internal bool DestCanUpdate;

            internal int SrcIndex;
            internal int DestIndex;

            internal FieldMapItem(string srcField, string destField)
            {
                this.SrcField = srcField;
                this.DestField = destField;
            }
        }

        /// <summary>
        /// Resolves KeyFields, which are destination field names, to their mapping items in the
        /// order given. It throws when no key fields are defined or when a key names an unmapped
        /// destination field. The order matters because key tuples are compared position by
        /// position.
        /// </summary>
        static List<FieldMapItem> MapKeyFields(FloatCopyInfo floatCopyInfo, Dictionary<string, FieldMapItem> fieldName2Map)
        {
            string[] keyFieldsNames = floatCopyInfo.KeyFields;
            if (keyFieldsNames == null || keyFieldsNames.Length == 0)
            {
                throw new Exception(string.Format("标识为（{0}）的浮动行拷贝的定义中没有指明行覆盖依据（KeyFields）", floatCopyInfo.FCID));
            }

            List<FieldMapItem> result = new List<FieldMapItem>(keyFieldsNames.Length);
            foreach (var keyFieldName in keyFieldsNames)
            {
                FieldMapItem item;
                if (!fieldName2Map.TryGetValue(keyFieldName, out item))
                {
                    throw new Exception(string.Format("浮动行拷贝定义（{0}）中，作为键的指标名称（{1}）未在映射中指定", floatCopyInfo.FCID, keyFieldName));
                }
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Adds one new destination row per source row, in source order, writing only fields the
        /// destination accepts on insert. Each row is validated as it is filled, and all rows go
        /// out in one commit.
        /// </summary>
        static bool DoAppend(IReadonlyTable srcData, DataTableImpl destData, List<FieldMapItem> fieldsMap)
        {
            IFieldsInfo destFieldsInfo = destData.FieldsInfo;
            foreach (var fieldMap in fieldsMap)
            {
                // The true argument is the check used for new rows; DoReplace and DoPlus also ask
                // with false for existing rows.
                fieldMap.DestCanInsert = destFieldsInfo.GetCanWrite(fieldMap.DestIndex, true);
            }
            destData.TableWrapper._keepTableAsQueryResult = false;

            int num = 0;
            int count = srcData.Count;
            while (num < count)
            {
                IDataRow srcRow = srcData[num];
                IDataRow destRow = destData.NewEmptyRow(true);
                foreach (var fieldMap in fieldsMap)
                {
                    if (!fieldMap.DestCanInsert) continue;
                    destRow.SetValue(fieldMap.DestIndex, srcRow.GetValue(fieldMap.SrcIndex));
                }
                destRow.ValidateAll();

                ++num;
            }

            return destData.CommitChanges(true);
        }

        /// <summary>
        /// Overwrites matched destination rows and inserts unmatched ones, but sums source rows
        /// that share a key within one run. The first source row for a key replaces the updatable
        /// fields of the existing row, or creates a row holding the insertable fields. Later source
        /// rows with that key add through TryPlus. Example: destination key A holds 5 and the
        /// source has A=2 then A=3; the first write gives 2, the second gives 5.
        /// </summary>
        static bool DoReplace(IReadonlyTable srcData, DataTableImpl destData, List<FieldMapItem> fieldsMap, List<FieldMapItem> keyFieldsMap)
        {
            IFieldsInfo destFieldsInfo = destData.FieldsInfo;
            foreach (var fieldMap in fieldsMap)
            {
                fieldMap.DestCanInsert = destFieldsInfo.GetCanWrite(fieldMap.DestIndex, true);
                fieldMap.DestCanUpdate = destFieldsInfo.GetCanWrite(fieldMap.DestIndex, false);
            }
            destData.TableWrapper._keepTableAsQueryResult = false;

            Dictionary<Keys, IDataRow> keysValuesToDestRow = new Dictionary<Keys, IDataRow>();

            {
                // Indexes existing destination rows by key. When several rows share a key only the
                // first is matched, and the others are left as they are.
                int num = 0;
                int count = destData.Count;
                while (num < count)
                {
                    IDataRow destRow = destData[num];
                    Keys destKey = ExtractDestKeys(destRow, keyFieldsMap);
                    if (!keysValuesToDestRow.ContainsKey(destKey))
                    {
                        keysValuesToDestRow.Add(destKey, destRow);
                    }
                    ++num;
                }
            }

            // Records every row written by this run, so a repeated source key can be told apart
            // from a first hit on a pre-existing row.
            Dictionary<Keys, IDataRow> newDestRows = new Dictionary<Keys, IDataRow>();

            {
                int num = 0;
                int count = srcData.Count;
                while (num < count)
                {
                    bool old = true;
                    IDataRow srcRow = srcData[num];
                    Keys srcKey = ExtractSrcKeys(srcRow, keyFieldsMap);
                    IDataRow destRow;
                    bool found = keysValuesToDestRow.TryGetValue(srcKey, out destRow);
                    IDataRow dr;
                    // Both dictionaries are filled together below, so a key found in both must map
                    // to the same row; the reference check guards that.
                    if (found && newDestRows.TryGetValue(srcKey, out dr))
                    {
                        if ((object)destRow != (object)dr)
                        {
                            throw new Exception("implementation error.");
                        }

                        // For a repeated key only DestCanUpdate is consulted, even for a row
                        // inserted earlier in this run. Values TryPlus cannot add are overwritten
                        // with the newer source value.
                        foreach (var fieldMap in fieldsMap)
                        {
                            if (!fieldMap.DestCanUpdate) continue;
                            AbstractData newData = srcRow.GetValue(fieldMap.SrcIndex);
                            AbstractData oldData = destRow.GetValue(fieldMap.DestIndex);
                            AbstractData temp;
                            if (TryPlus(oldData, newData, out temp))
                            {
                                destRow.SetValue(fieldMap.DestIndex, temp);
                            }
                            else
                            {
                                destRow.SetValue(fieldMap.DestIndex, newData);
                            }
                        }
                        destRow.ValidateAll();
                    }
                    else
                    {
                        if (!found) // add new destrow
                        {
                            // Registered at once, so a later source row with the same key finds
                            // this row and is summed into it.
                            destRow = destData.NewEmptyRow(true);
                            keysValuesToDestRow.Add(srcKey, destRow);
                            old = false;
                        }

                        foreach (var fieldMap in fieldsMap)
                        {
                            // Existing rows take only updatable fields; new rows take only
                            // insertable ones.
                            if (!(old ? fieldMap.DestCanUpdate : fieldMap.DestCanInsert)) continue;
                            destRow.SetValue(fieldMap.DestIndex, srcRow.GetValue(fieldMap.SrcIndex));
                        }
                        newDestRows.Add(srcKey, destRow);
                        destRow.ValidateAll();
                    }

                    ++num;
                }
            }

            return destData.CommitChanges(true);
        }

        /// <summary>
        /// Adds source values into destination rows with the same key and inserts a row for each
        /// key not yet present. Example: destination A holds 5 and the source has A=2 and A=3,
        /// giving 10. A source with B=4 and B=1 and no B in the destination gives a new row holding
        /// 5.
        /// </summary>
        static bool DoPlus(IReadonlyTable srcData, DataTableImpl destData, List<FieldMapItem> fieldsMap, List<FieldMapItem> keyFieldsMap)
        {
            IFieldsInfo destFieldsInfo = destData.FieldsInfo;
            foreach (var fieldMap in fieldsMap)
            {
                fieldMap.DestCanInsert = destFieldsInfo.GetCanWrite(fieldMap.DestIndex, true);
                fieldMap.DestCanUpdate = destFieldsInfo.GetCanWrite(fieldMap.DestIndex, false);
            }
            destData.TableWrapper._keepTableAsQueryResult = false;

            Dictionary<Keys, IDataRow> keysValuesToDestRow = new Dictionary<Keys, IDataRow>();

            {
                int num = 0;
                int count = destData.Count;
                while (num < count)
                {
                    IDataRow destRow = destData[num];
                    Keys destKey = ExtractDestKeys(destRow, keyFieldsMap);
                    if (!keysValuesToDestRow.ContainsKey(destKey))
                    {
                        keysValuesToDestRow.Add(destKey, destRow);
                    }
                    ++num;
                }
            }

            {
                int num = 0;
                int count = srcData.Count;
                while (num < count)
                {
                    IDataRow srcRow = srcData[num];
                    Keys srcKey = ExtractSrcKeys(srcRow, keyFieldsMap);
                    IDataRow destRow;
                    if (keysValuesToDestRow.TryGetValue(srcKey, out destRow))
                    {
                        foreach (var fieldMap in fieldsMap)
                        {
                            // Matched rows change only in updatable fields. Where TryPlus cannot
                            // add, the source value replaces the old one.
                            if (!fieldMap.DestCanUpdate) continue;
                            AbstractData newData = srcRow.GetValue(fieldMap.SrcIndex);
                            AbstractData oldData = destRow.GetValue(fieldMap.DestIndex);
                            AbstractData temp;
                            if (TryPlus(oldData, newData, out temp))
                            {
                                destRow.SetValue(fieldMap.DestIndex, temp);
                            }
                            else
                            {
                                destRow.SetValue(fieldMap.DestIndex, newData);
                            }
                        }
                    }
                    else // add new destrow
                    {
                        destRow = destData.NewEmptyRow(true);
                        // Registered so that later source rows with this key add into the new row.
                        keysValuesToDestRow.Add(srcKey, destRow);
                        foreach (var fieldMap in fieldsMap)
                        {
                            if (!fieldMap.DestCanInsert) continue;
                            destRow.SetValue(fieldMap.DestIndex, srcRow.GetValue(fieldMap.SrcIndex));
                        }
                    }
                    destRow.ValidateAll();
                    ++num;
                }
            }

            return destData.CommitChanges(true);
        }

        /// <summary>
        /// A null or null-valued side yields the other value unchanged. Otherwise an IntData target
        /// gives an IntData sum of both AsInt values, and a FloatData target gives a FloatData sum
        /// of both AsFloat values, so the result type follows the target. Any other target returns
        /// false with a null result. Example: IntData 5 plus 2 gives IntData 7.
        /// </summary>
        internal static bool TryPlus(AbstractData target, AbstractData newValue, out AbstractData result)
        {
            if (target == null || target.isNull)
            {
                result = newValue;
                return true;
            }
            if (newValue == null || newValue.isNull)
            {
                result = target;
                return true;
            }

            if (target is IntData)
            {
                result = new IntData(target.AsInt + newValue.AsInt);
                return true;
            }
            if (target is FloatData)
            {
                result = new FloatData(target.AsFloat + newValue.AsFloat);
                return true;
            }

            result = null;
            return false;
        }

        /// <summary>
        /// Tuple of key values used as a dictionary key. Two instances are equal when they have the
        /// same length and each position is equal by object.Equals, so matching relies on the
        /// stored values' own Equals and GetHashCode. A null array is stored as an empty one.
        /// </summary>
        class Keys
        {
            internal Keys(object[] keys)
            {
                _keys = keys ?? Empty;
            }

            readonly object[] _keys;
            static readonly object[] Empty = new object[0];

            public override bool Equals(object obj)
            {
                Keys other = obj as Keys;
                if (other == null) return false;
                if (object.ReferenceEquals(this, other)) return true;

                object[] otherKeys = other._keys;
                object[] keys = this._keys;
                int num = keys.Length;
                int otherNum = otherKeys.Length;
                if (num != otherNum) return false;
                for (int k = 0; k < num; k++)
                {
                    if (!object.Equals(keys[k], otherKeys[k])) return false;
                }
                return true;
            }

            int _hash;
            bool _hashed;

            /// <summary>
            /// Computed once and cached; the shown callers build a fresh array for each Keys and
            /// never change it. Example: keys (x, null) hash to 31 * (31 + x.GetHashCode()) + 0.
            /// </summary>
            public override int GetHashCode()
            {
                if (_hashed) return _hash;
                int hash = 1;
                foreach (var key in _keys)
                {
                    hash = 31 * hash + (key == null ? 0 : key.GetHashCode());
                }
                _hash = hash;
                _hashed = true;
                return hash;
            }
        }

        /// <summary>
        /// Reads the values at each key item's SrcIndex. ExtractDestKeys reads the same items at
        /// DestIndex, so keys from the two sides line up position by position.
        /// </summary>
        static Keys ExtractSrcKeys(IDataRow dataRow, List<FieldMapItem> keyFieldsMap)
        {
            int num = keyFieldsMap.Count;
            object[] keys = new object[num];
            FieldMapItem item;
            for (int i = 0; i < num; i++)
            {
                item = keyFieldsMap[i];
                keys[i] = dataRow.GetValue(item.SrcIndex);
            }
            return new Keys(keys);
        }

        /// <summary>
        /// Same key order as ExtractSrcKeys, read from destination columns.
        /// </summary>
        static Keys ExtractDestKeys(IDataRow dataRow, List<FieldMapItem> keyFieldsMap)
        {
            int num = keyFieldsMap.Count;
            object[] keys = new object[num];
            FieldMapItem item;
            for (int i = 0; i < num; i++)
            {
                item = keyFieldsMap[i];
                keys[i] = dataRow.GetValue(item.DestIndex);
            }
            return new Keys(keys);
        }
    }
}
