/*
 * Defines the design-time expression node for a single field definition, plus the query-field
 * builder the node is created from. The builder resolves the field's table, column, expression
 * type and dimensions from a DesignDefinitionsProvider. It also keeps the table's dimension data
 * types, which the node reads to answer dimension-type queries. At evaluation the node never reads
 * or writes through a query field; it takes its value from the current row of a
 * DesignEntityQueryHelper passed as the context's LocalContext. Related-value lookup resolves an
 * item name in the table the field references and returns a new node from the provider.
 */
using CaltaFen.ROL.DataAccess.Definitions;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Definitions.DesignTime.Expressions
{
    using System;
    using System.Collections.Generic;
    using com.miletra.expression;
    using com.miletra.expression.data;
    using com.miletra.expression.common;
    using com.miletra.expression.@var;
    using com.miletra.expression.query;
    using com.miletra.expression.nodes;
    using com.miletra.expression.executors;
    using CaltaFen.ROL.DataAccess.Impl.DesignTime.DataAccess;
    using CaltaFen.ROL.DataAccess.Impl.DesignTime.Cache;

    /// <summary>
    /// 从行值或从满足条件的行的取值的所有区分的结点的基类
    /// </summary>
    internal class DesignFieldDefineNode : FieldDataNode
    {
        /// <summary>
        /// Kept apart from the builder so that GetResult can hand the same FieldDefine to the query
        /// helper.
        /// </summary>
        private readonly FieldDefine _field;
        public DesignFieldDefineNode(DesignDefinitionsProvider definitions, FieldDefine fieldDefine)
            : base(new DesignFieldDefineNodeBuilder(definitions, fieldDefine))
        {
            _field = fieldDefine;
        }

        public override int getDimensionType(string dimensionName)
        {
            // The cast assumes _queryField is still the DesignFieldDefineNodeBuilder passed to the
            // base constructor.
            DesignFieldDefineNodeBuilder queryFieldBuilder = (DesignFieldDefineNodeBuilder)_queryField;
            Dictionary<string, int> dataTypes = queryFieldBuilder.DimensionDataTypes;
            int type;
            if (!dataTypes.TryGetValue(dimensionName, out type))
            {
                // A dimension name missing from the table's map yields 127 instead of an
                // exception.
                type = 127;
            }
            return type;
        }
        public override QueryField QueryField
        {
            get
            {
                return _queryFieldImpl;
            }
        }
        /// <summary>
        /// Written only by SetQueryField; until that call, QueryField returns null.
        /// </summary>
        protected override QueryField _queryFieldImpl { get; set; }
        internal void SetQueryField(QueryField queryField)
        {
            //GlobalParser动态执行，没必要检验QueryField是否为null
            if (queryField != null && _queryField is QueryFieldBuilder)
            {
                _queryFieldImpl = queryField;
            }
        }

        #region 编辑实现(关联值查找,取值,GetResult，修改)
        public override DynamicDataNode findRelated(string itemName)
        {
            DesignDefinitionsProvider definitions = ((DesignFieldDefineNodeBuilder)_queryField).DefinitionsProvider;
            //因为字段设计引用其他字段时，需要复制引用字段数据，引用字段集合循环、引用字段集合为空都不允许保存。
            FieldDefine refFieldDefine = definitions.DataDefinitionProvider.GetFieldByColumnName(_queryField.TableName, _queryField.FieldName);
            // A ReferField of 0 means the field references nothing, so there is no table in which
            // to look up the item.
            if (refFieldDefine.ReferField == 0)
            {
                throw new ExpressionException(Token, "没有引用其他指标，不支持关联值查找");
            }
            if (refFieldDefine.AllowMultSelect)
            {
                throw new ExpressionException(Token, "多值引用引用不支持关联值查找");
            }
            TableDefine refTable = definitions.DataDefinitionProvider.GetTable(definitions.DataDefinitionProvider.GetField(refFieldDefine.ReferField).OwnerTableID);
            //规则判断对设计时数据无意义。
            FieldDefine fieldDefine;
            // First resolves the item as a field of the referenced table by its code. A non-null
            // result is an error message, in which case the name is tried again with no table. The
            // field found either way must still belong to the referenced table, which the check
            // below enforces.
            string result = definitions.DataDefinitionProvider.ParseSearchField(refTable.Code, itemName, null, out fieldDefine);
            if (result != null)
            {
                result = definitions.DataDefinitionProvider.ParseSearchField(null, itemName, null, out fieldDefine);
            }
            if (result != null)
            {
                throw new ExpressionException(result);
            }
            if (fieldDefine.OwnerTableID != refTable.ID)
            {
                throw new ExpressionException(string.Format("{0}不在引用表内，不支持关联值查找", fieldDefine.ObjCaption));
            }
            return definitions.CreateFieldDefineNode(fieldDefine);
        }

        protected override AbstractData ReadData(ExprExecContext context, QueryField field)
        {
            // Design-time nodes do not read or write data through a query field; their values come
            // only from GetResult.
            throw new NotSupportedException();
        }

        protected override void WriteData(ExprExecContext context, QueryField field, AbstractData data)
        {
            throw new NotSupportedException();
        }


        public override AbstractData GetResult(ExprExecContext expExecContext)
        {
            // The caller must put a DesignEntityQueryHelper in LocalContext; any other object, or
            // null, fails here with ArgumentException.
            DesignEntityQueryHelper queryHelper = expExecContext.LocalContext as DesignEntityQueryHelper;
            if (queryHelper == null)
            {
                throw new ArgumentException("无法获取DesignEntityQueryHelper", "expExecContext");
            }
            int columnIndex;
            // Only fields that are columns of the helper's current query can be read. A field from
            // another table has no column and is rejected.
            if (queryHelper.TryGetColumnIndex(_field, out columnIndex))
            {
                return queryHelper._currentCalRow.GetValue(_field);
            }
            else
            {
                throw new NotSupportedException("无法获取DesignFieldDataNode的值！不支持连表查询。");
            }
        }

        #endregion

    }

    /// <summary>
    /// A query-field builder that also keeps the provider and field definition, so the node can
    /// later resolve references and dimension types.
    /// </summary>
    internal class DesignFieldDefineNodeBuilder : QueryFieldBuilder
    {
        public DesignFieldDefineNodeBuilder(DesignDefinitionsProvider definitions, FieldDefine fieldDefine)
            : base(fieldDefine.TableName, fieldDefine.FieldName, ROLConvert.ToExprssionType(fieldDefine.Type), definitions.DataDefinitionProvider.GetFieldDimensions(fieldDefine))
        {
            // Takes the table's dimension data-type map at construction; getDimensionType looks
            // dimension names up in this map.
            TableRunInfo tableInfo = definitions.DataDefinitionProvider.GetTableInfo(fieldDefine.TableName);
            DimensionDataTypes = tableInfo.DimensionDataTypes;

            DefinitionsProvider = definitions;
            Field = fieldDefine;
        }

        public Dictionary<string, int> DimensionDataTypes { get; private set; }
        public DesignDefinitionsProvider DefinitionsProvider { get; private set; }
        internal readonly FieldDefine Field;
    }
}
