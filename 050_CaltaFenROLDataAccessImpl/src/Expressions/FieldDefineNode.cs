/*
 * Resolves a defined data field into an expression node that can read, write, total or look up its
 * value. The constructor wraps the field definition in a FieldDefineNodeBuilder. AllocQueryFields
 * assigns lookup UIDs to related value nodes, and CollectQueryDetails then registers those UIDs as
 * lookup items, so allocation must run first. GetResult sums period-cumulative fields, reads
 * lookup values by their lookup UID, or falls back to the base read. getRunningAgent swaps the
 * node for a lighter SimpleDataNode or LookupValueNode when no relation, statistic or cumulative
 * handling is needed.
 */
using System;
using System.Collections.Generic;

using com.miletra.expression;
using com.miletra.expression.nodes;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.query;

using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Expressions {
    public class FieldDefineNode : FieldDataNode {
        /// <summary>
        /// Lookup UID given to this node when it is the value side of a relation; it is set by the
        /// key node's AllocQueryFields, and 0 means this node is not a lookup value.
        /// </summary>
        internal int _lookupNodeUID;

        public FieldDefineNode(DefinitionsCache definitionsCache, FieldDefine fieldDefine)
            : base(new FieldDefineNodeBuilder(definitionsCache, fieldDefine)) {
        }
        /// <summary>
        /// Looks the dimension up in the table's dimension data types cached on the builder; a name
        /// the table lacks yields the fixed fallback 127 rather than an error.
        /// </summary>
        public override int getDimensionType(string dimensionName) {
            int dataType;
            Dictionary<string, int> dims = ((FieldDefineNodeBuilder)_queryField).DimensionDataTypes;
            if (!dims.TryGetValue(dimensionName, out dataType)) dataType = 127;
            return dataType;
        }
        /// <summary>
        /// An existing relation handles the lookup itself. Otherwise the field must reference
        /// another field and allow a single value only, and itemName must resolve to a field of the
        /// referenced field's owner table.
        /// </summary>
        public override DynamicDataNode findRelated(string itemName) {
            if (this.RelatedNode != null) return this.RelatedNode.findRelated(itemName);

            DefinitionsCache definitionsCache = ((FieldDefineNodeBuilder)_queryField).DefinitionsCache;

            FieldDefine fd = definitionsCache.DataDefinitions.GetFieldByColumnName(_queryField.TableName, _queryField.FieldName);
            if (fd.ReferField == 0) {
                throw new ExpressionException(this.Token, "没有引用其他指标，不支持关联值查找");
            }
            if (fd.AllowMultSelect) {
                throw new ExpressionException(this.Token, "多值引用引用不支持关联值查找");
            }
            // The target table is the table that owns the referenced field, not this field's own
            // table.
            TableDefine td = definitionsCache.DataDefinitions.GetTable(definitionsCache.DataDefinitions.GetField(fd.ReferField).OwnerTableID);
            FieldDefine refField;
            // The name is first resolved within the referenced table's code; if that fails, it is
            // resolved again with no table, and the ownership check below rejects a match from any
            // other table.
            string errmsg = definitionsCache.DataDefinitions.ParseSearchField(td.Code, itemName, null, out refField);
            if (errmsg != null) {
                errmsg = definitionsCache.DataDefinitions.ParseSearchField(null, itemName, null, out refField);
            }
            if (errmsg != null) {
                throw new ExpressionException(errmsg);
            }
            if (refField.OwnerTableID != td.ID) {
                throw new ExpressionException(string.Format("{0}不在引用表内，不支持关联值查找", refField.ObjCaption));
            }
            // The related node is built through the cache, so it gets its own
            // FieldDefineNodeBuilder.
            return definitionsCache.CreateFieldDefineNode(refField);
        }
        /// <summary>
        /// Builds the caption in full-width brackets, adding the encoded period and dimension
        /// binding after a full-width comma when there is one; a field titled X with no binding
        /// gives 【X】.
        /// </summary>
        public override string GetFieldDesc(object getAider) {
            DefinitionsCache definitionsCache = (DefinitionsCache)getAider;
            FieldDefine fd = definitionsCache.DataDefinitions.GetFieldByColumnName(_queryField.TableName, _queryField.FieldName);

            string res = "【" + fd.Title;

            string bingingExp = BindingExpressionParser.EncodeBindingExpression(_queryField.PeriodModifier, _queryField.DimensionRestriction);
            if (!string.IsNullOrEmpty(bingingExp)) {
                res += '，' + bingingExp;
            }
            res += '】';
            return res;
        }

        private QueryField _queryFieldObj;
        /// <summary>
        /// A query field set through SetQueryField overrides the base one; until then the base
        /// value is used.
        /// </summary>
        protected override QueryField _queryFieldImpl {
            get {
                return _queryFieldObj ?? base._queryFieldImpl;
            }
            set {
                _queryFieldObj = value;
            }
        }

        public override QueryField QueryField {
            get { return this._queryFieldImpl; }
        }

        /// <summary>
        /// Replaces the query field only when the new value is non-null and the current one is
        /// still a QueryFieldBuilder.
        /// </summary>
        internal void SetQueryField(QueryField queryField) {
            if (queryField != null && this._queryField is QueryFieldBuilder) {
                this._queryFieldImpl = queryField;
            }
        }

        /// <summary>
        /// Runs the base allocation first, then reads this node's QueryField.UID to pair it with
        /// each related value node.
        /// </summary>
        protected override void AllocQueryFields(QueryAllocator allocator) {
            base.AllocQueryFields(allocator);

            DynamicDataNode relatedNode = this.RelatedNode;
            if (relatedNode is FieldDefineNode) {
                // Only one level of relation is allowed: a related node that has its own relation
                // is rejected at that node's token.
                if (relatedNode.RelatedNode != null) {
                    throw new ExpressionException(relatedNode.RelatedNode.Token, "不支持多级关联值查找");
                }
                ((FieldDefineNode)relatedNode)._lookupNodeUID = allocator.AllocLookupUID(this.QueryField.UID, relatedNode.QueryField.UID);
            } else if (relatedNode is LookupValueNodeConcat) {
                // Each concatenated value node gets a separate lookup UID, keyed by this node's
                // field and that node's field.
                foreach (LookupValueNode node in ((LookupValueNodeConcat)this.RelatedNode)._concatNodes) {
                    node._lookupNodeUID = allocator.AllocLookupUID(this.QueryField.UID, node.QueryField.UID);
                }
            }
        }

        /// <summary>
        /// Registers one LookupItem per related value field, keyed by this node's field and
        /// carrying the lookup UID from AllocQueryFields.
        /// </summary>
        public override void CollectQueryDetails(QueryAllocator allocator, QueryRegion queryRegion) {
            base.CollectQueryDetails(allocator, queryRegion);

            if (this.RelatedNode is FieldDefineNode) {
                var keyField = this.QueryField;
                var valueNode = ((FieldDefineNode)this.RelatedNode);
                var valueField = valueNode.QueryField;
                // For a single related field, the item is skipped when either side has no query
                // field; the concatenated case does not check this.
                if (keyField != null && valueField != null) {
                    queryRegion.LookupItems.Add(new LookupItem {
                        KeyField = keyField,
                        ValueField = valueField,
                        ValueNodeUID = valueNode._lookupNodeUID
                    });
                }
            } else if (this.RelatedNode is LookupValueNodeConcat) {
                var keyField = this.QueryField;
                foreach (LookupValueNode valueNode in ((LookupValueNodeConcat)this.RelatedNode)._concatNodes) {
                    queryRegion.LookupItems.Add(new LookupItem {
                        KeyField = keyField,
                        ValueField = valueNode.QueryField,
                        ValueNodeUID = valueNode._lookupNodeUID
                    });
                }
            }
        }

        /// <summary>
        /// The cumulative path expands the field into one query field per period up to the current
        /// period and returns a floating-point total.
        /// </summary>
        public override AbstractData GetResult(ExprExecContext context) {
            if (this.QueryField.IsLj) {
                ROLExecContext execContext = (ROLExecContext)context.GlobalContext;

                DefinitionsCache definitionsCache = (DefinitionsCache)Context.GetRolContext(execContext.Context).Instance.CompiledCache;

                QueryAllocator queryAllocator = definitionsCache.QueryAllocator;

                // With no current period value there is nothing to add up, so the null value of
                // the field's data type is returned.
                string period = context.CurrentDimValues["时期"] as string;
                if (period == null) {
                    return AbstractData.getNullValue(this.QueryField.DataType);
                }
                bool isTime = definitionsCache.DataDefinitions.GetFieldByColumnName(this.QueryField.TableName, this.QueryField.FieldName).ValueType == FieldValueType.Time;
                List<QueryField> qfs = queryAllocator.ExpandLjQueryField(this.QueryField, period, isTime);
                double ljResult = 0.0d;
                // A point-in-time field needs at least two expanded fields and returns the first
                // minus the second; for example 100 and 60 give 40.
                if (isTime) {
                    if (qfs.Count < 2) {
                        throw new ExpressionException("时点数累计扩展错误。");
                    }
                    ljResult = ReadData(context, qfs[0]).AsFloat - ReadData(context, qfs[1]).AsFloat;
                } else {
                    // Other fields add up every expanded value; for example values 5, 7 and 8 give
                    // 20.
                    for (int i = 0, j = qfs.Count; i < j; i++) {
                        ljResult += ReadData(context, qfs[i]).AsFloat;
                    }
                }
                return AbstractData.valueOf(ljResult);
            }
            //正常节点计算
            if (_lookupNodeUID > 0) {
                // A node with a lookup UID reads through the region provider under that UID
                // instead of the field's own UID.
                IRegionDataProvider localContext = (IRegionDataProvider)context.LocalContext;
                ROLExecContext execContext = (ROLExecContext)context.GlobalContext;
                return localContext.ReadFieldData(execContext, this.QueryField.DataType, this.QueryField, this._lookupNodeUID);
            } else {
                return base.GetResult(context);
            }
        }

        /// <summary>
        /// A field the definitions mark as not writable can never be an assignment target, whatever
        /// the base check says.
        /// </summary>
        public override bool assignTest() {
            if (!((FieldDefineNodeBuilder)_queryField).IsFieldWritable) {
                return false;
            } else {
                return base.assignTest();
            }
        }

        /// <summary>
        /// Reads and writes go through SimpleDataNode's static helpers, so data handlers,
        /// read/write tracing and decimal truncation apply here too.
        /// </summary>
        protected override AbstractData ReadData(ExprExecContext context, QueryField field) {
            return SimpleDataNode.ReadData(context, field);
        }
        protected override void WriteData(ExprExecContext context, QueryField field, AbstractData data) {
            SimpleDataNode.WriteData(context, field, data);
        }

        /// <summary>
        /// Cumulative fields keep this node, because only its GetResult expands periods.
        /// </summary>
        public override Node getRunningAgent() {
            if (this.QueryField.IsLj) return this;

            // Without a relation or statistic, a plain field becomes a SimpleDataNode and a lookup
            // value becomes a LookupValueNode with its lookup UID; anything else keeps this node.
            if (this.RelatedNode == null && this.StatisticInfo == null) {
                if (_lookupNodeUID == 0) {
                    return new SimpleDataNode(this.QueryField, this.MightBeWrite);
                } else {
                    return new LookupValueNode(this.QueryField, _lookupNodeUID);
                }
            } else {
                return this;
            }
        }
    }
}
