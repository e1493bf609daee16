/*
 * Reads and writes one database field through a query field allocated before execution. While the
 * parse-time info in _queryField is a QueryFieldBuilder, period modifiers, restrictions, dimension
 * translations and merge dimensions can be added to it. AllocQueryFields then stores the allocated
 * QueryField through _queryFieldImpl, after which the builder is frozen. GetResult and assignData
 * hand that field to the subclass's ReadData and WriteData, and they throw if allocation never
 * happened.
 */
using System.Collections.Generic;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.query;

namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 数据库字段的数据节点：解析时给出字段的查询信息（IQueryField，如 QueryFieldBuilder），
    /// 分配查询字段后按分配到的 QueryField 读写；读写方式（ReadData、WriteData）由子类给出。
    /// </summary>
    public abstract class FieldDataNode : DynamicDataNode
    {
        /// <summary>解析时给出的字段查询信息</summary>
        protected IQueryField _queryField;

        private QueryField _allocatedField;

        protected FieldDataNode(IQueryField queryField)
        {
            _queryField = queryField;
            // When the given info is already a QueryField it counts as allocated from the start,
            // so builder changes are refused and AllocQueryFields does not allocate again.
            _allocatedField = queryField as QueryField;
        }

        /// <summary>字段的查询信息（分配前的）</summary>
        public IQueryField FieldQueryInfo
        {
            get { return _queryField; }
        }

        /// <summary>分配到的查询字段，未分配时为 null</summary>
        protected virtual QueryField _queryFieldImpl
        {
            // Subclasses may override this to keep the allocated field elsewhere; QueryField,
            // RequireQueryField and AllocQueryFields all go through it.
            get { return _allocatedField; }
            set { _allocatedField = value; }
        }

        public override QueryField QueryField
        {
            get { return _queryFieldImpl; }
        }

        /// <summary>解析时的查询信息，分配后不能再改</summary>
        private QueryFieldBuilder RequireBuilder()
        {
            QueryFieldBuilder builder = _queryField as QueryFieldBuilder;
            // Throws both when the info is not a builder and once a field is allocated, so
            // restrictions can only be added before allocation.
            if (builder == null || _queryFieldImpl != null)
                throw new ExpressionException(Token, GetDescription(null) + "已分配查询字段，不能再设置限定");
            return builder;
        }

        /// <summary>设置时期修正与维度限定（与已有的合并）</summary>
        public void setNodeSpecification(com.miletra.period.PeriodModifier periodModifier, common.NameValueSet dimensionRestriction)
        {
            // A specification with no period change and no restriction returns before
            // RequireBuilder, so it never throws, even after allocation or without a builder.
            if ((periodModifier == null || periodModifier.IsEmpty) && (dimensionRestriction == null || dimensionRestriction.Count == 0))
                return;
            QueryFieldBuilder builder = RequireBuilder();
            builder.CombinePeriodModifier(periodModifier);
            builder.CombineRestriction(dimensionRestriction);
        }

        /// <summary>有时期修正时设置时期修正与维度限定（如关联任务与本任务时期不同时）</summary>
        public void setNodeSpecificationIfHasPeriod(com.miletra.period.PeriodModifier periodModifier, common.NameValueSet dimensionRestriction)
        {
            // Without a period modifier the dimension restriction is ignored too; it is never
            // applied on its own here.
            if (periodModifier != null && !periodModifier.IsEmpty)
                setNodeSpecification(periodModifier, dimensionRestriction);
        }

        /// <summary>查询时 dimension 维度的值经 field 指标转换（如关联任务的主键对照）</summary>
        public void SetDimensionTranslate(string dimension, string field)
        {
            RequireBuilder().SetDimensionTranslate(dimension, field);
        }

        /// <summary>
        /// 没有条件的统计改为汇总查询：表中主维度以外的维度都限定为汇总，统计限定随之去掉。
        /// 有条件的统计不能改写，保持不变。
        /// </summary>
        public void ModifyStatNodeToSumMerge(common.DimensionSet masterDimensions)
        {
            // A statistic with a condition node is left unchanged, as is a field that is not a
            // builder or is already allocated; these cases return silently instead of throwing.
            if (StatisticInfo == null || StatisticInfo.condNode != null)
                return;
            QueryFieldBuilder builder = _queryField as QueryFieldBuilder;
            if (builder == null || _queryFieldImpl != null)
                return;
            foreach (string dim in builder.TableDimensions)
            {
                // With null masterDimensions every table dimension becomes a merge dimension; with
                // table dimensions A, B and C and masters {A}, only B and C are merged.
                if (masterDimensions == null || !masterDimensions.Contains(dim))
                    builder.SetMergeDimension(dim);
            }
            // The statistic is dropped once the merge dimensions are set, which also lets
            // assignTest succeed when there is no RelatedNode.
            StatisticInfo = null;
        }

        /// <summary>字段的数据类型</summary>
        public int DataType
        {
            get { return _queryField.DataType; }
        }

        public override int GetResultType()
        {
            return _queryField.DataType;
        }

        /// <summary>字段所在表的某个维度的数据类型</summary>
        public abstract int getDimensionType(string dimensionName);

        /// <summary>读取字段的值</summary>
        protected abstract AbstractData ReadData(ExprExecContext context, QueryField field);

        /// <summary>写入字段的值</summary>
        protected abstract void WriteData(ExprExecContext context, QueryField field, AbstractData data);

        /// <summary>字段的文字描述</summary>
        public virtual string GetFieldDesc(object getAider)
        {
            // For table T and field F this gives 【T.F】.
            return "【" + _queryField.TableName + "." + _queryField.FieldName + "】";
        }

        public override string GetDescription(object getAider)
        {
            return GetFieldDesc(getAider);
        }

        public override AbstractData GetResult(ExprExecContext exprExecContext)
        {
            return ReadData(exprExecContext, RequireQueryField());
        }

        public override bool assignTest()
        {
            // Only a plain field can be an assignment target; any statistic or related node makes
            // it read-only.
            return StatisticInfo == null && RelatedNode == null;
        }

        public override void assignData(ExprExecContext context, AbstractData newValue)
        {
            WriteData(context, RequireQueryField(), newValue);
        }

        /// <summary>分配查询字段；作为赋值目标出现过时，写入的字段标识就是查询字段的标识</summary>
        protected override void AllocQueryFields(QueryAllocator allocator)
        {
            // Allocates only once; a field given as a QueryField, or allocated earlier, is kept.
            if (_queryFieldImpl == null)
                _queryFieldImpl = allocator.AllocField(_queryField);
            // For nodes that may be assigned, the write id is the allocated field's UID, so reads
            // and writes of this field share one id.
            if (MightBeWrite && _queryFieldImpl != null)
                WriteUID = _queryFieldImpl.UID;
            if (RelatedNode != null)
                RelatedNode.AllocAllQueryFields(allocator);
            base.AllocQueryFields(allocator);
        }

        /// <summary>读取的字段：分配到的查询字段</summary>
        public override void GetReadFieldUIDs(HashSet<int> uids)
        {
            QueryField field = _queryFieldImpl;
            if (field != null)
                uids.Add(field.UID);
            base.GetReadFieldUIDs(uids);
        }

        private QueryField RequireQueryField()
        {
            QueryField field = _queryFieldImpl;
            if (field == null)
                throw new ExpressionException(Token, GetDescription(null) + "尚未分配查询字段");
            return field;
        }
    }
}
