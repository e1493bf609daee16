/*
 * Executes APPENDKEY at run time. When the condition parameter is true, it collects key values for
 * the data field's table and queries that field with them, and if no row comes back it appends one
 * row and commits it. InitNode requires the first parameter to be a single assignable field and
 * keeps its expression text. Only the condition and key parameters are exposed as children, and
 * the field is reported as the written field.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Functions {
    using System.Collections.Generic;
    using com.miletra.expression.common;
    using com.miletra.expression.executors;
    using com.miletra.expression.nodes;
    using com.miletra.expression.parsing;
    using com.miletra.expression.query;
    using com.miletra.expression.token;
    using com.miletra.expression.data;
    using CaltaFen.ROL.DataAccess.Impl.Definitions;
    using CaltaFen.ROL.DataAccess.Impl.Expressions;
    
    
    public class AppendKeyNode : com.miletra.expression.nodes.FunctionNode {
        /// <summary>
        /// Token text of the first parameter, set in InitNode. It is used as the query column and
        /// in error messages.
        /// </summary>
        private string _dataExpression;
        public AppendKeyNode(com.miletra.expression.token.Token token, com.miletra.expression.functions.Function function) : 
                base(token, function) {
        }
        
        public override void InitNode(com.miletra.expression.parsing.GlobalParser globalParser) {
            com.miletra.expression.query.IQueryField queryField = null;
            FieldDataNode fieldDataNode = Parameters[0] as FieldDataNode;
            if (fieldDataNode != null)
                queryField = fieldDataNode.FieldQueryInfo;
            // A null fieldDataNode also leaves queryField null, so the short-circuit keeps
            // assignTest from being called on null.
            if (queryField == null || !fieldDataNode.assignTest())
                throw new ParseException(base.Parameters[0].Token, "AppendKey函数第一个参数必须是单一数据项");
            _dataExpression = base.Parameters[0].Token.data;
        }
        
        /// <summary>
        /// Children skip the data field, so APPENDKEY(F, cond, k1) has two children: cond and k1.
        /// </summary>
        public override int ChildCount {
            get {
                return base.Parameters.Count - 1;
            }
        }
        
        public override com.miletra.expression.nodes.Node GetChild(int index) {
            return base.Parameters[index + 1];
        }
        
        public override void GetWriteFieldUIDs(System.Collections.Generic.HashSet<int> uids) {
            uids.Add(((DynamicDataNode)(base.Parameters[0])).WriteUID);
        }
        
        /// <summary>
        /// Calls on tables with the same open dimensions get the same identifier.
        /// </summary>
        public override string GetExecuteIdentifier() {
            return "AK_" + ((DynamicDataNode)base.Parameters[0]).QueryField.Table.OpenDimensions;
        }
        
        public override int GetResultType() {
            return 0;
        }
        
        public override com.miletra.expression.data.AbstractData GetResult(com.miletra.expression.executors.ExprExecContext expExecContext) {
            // A false condition returns without writing anything.
            if (!base.Parameters[1].GetResult(expExecContext).AsBool)
                return VoidData.VOID;
            ROLExecContext globalContext = (ROLExecContext)(expExecContext.GlobalContext);
            CaltaFen.Nep.IContext context = globalContext.Context;
            DefinitionsCache cache = CaltaFen.ROL.DataAccess.Impl.Functions.Data.ROLDataUtils.GetDefinitionsCache(context);
            var queryfield = ((com.miletra.expression.nodes.DynamicDataNode)(Parameters[0])).QueryField;

            // Keys are gathered in order: the current dimension values first, then the field's
            // dimension restriction.
            var masterKeys = new NameValueSet();
            //引用上级主键
            masterKeys.CopyValues(expExecContext.CurrentDimValues, false, true);
            //当前区域维度约束
            masterKeys.CopyValues(queryfield.DimensionRestriction, false, true);
            //指标的表内维度，如果维度没有找到，则顺延分析后续参数进行赋值，否则报错
            var index = 2;
            DimensionSet dimensions = queryfield.TableDimensions;
            // Each table dimension other than 序号 and those already held by masterKeys takes the
            // next key parameter in turn. With dimensions A, B and C and only A known, B takes
            // parameter 2 and C takes parameter 3. Extra parameters are ignored.
            for (int i = 0, j = dimensions.Count; i < j; i++)
            {
                var dim = dimensions[i];
                if ("序号" == dim || masterKeys.ContainsValue(dim))
                    continue;
                // Running out of parameters, or reaching a void parameter, throws with the
                // expression and the dimension named.
                if (index >= base.Parameters.Count || Parameters[index] is VoidNode)
                    throw new com.miletra.expression.ExpressionException(
                        string.Format("AppendKey({0},...没有提供维度{1}所需键值", _dataExpression, dim));
                else
                {
                    masterKeys[dim] = Parameters[index].GetResult(expExecContext).AsObject;
                    index++;
                }
            }

            // The query reads only the field's expression, limited to the collected keys and to
            // the context's data area, task and design-time mode.
            DataQueryImpl query = new DataQueryImpl(cache);
            query.AddExpressionColumn(_dataExpression);
            query.DataAreaCode = globalContext.DataAreaCode;
            query.DefaultTaskId = globalContext.TaskId;
            query.DesignTimeData = globalContext.DesignTimeData;
            query.MasterKeys=masterKeys;
            using (var dataTable = query.ExecuteQuery(globalContext.Context))
            {
                // Only an empty result appends a row built from the table's row dimensions and
                // commits it. An existing record is left as is, and the using block disposes the
                // table either way.
                if (dataTable.Count == 0)
                {
                    dataTable.AppendRow(new DimValueSet(dataTable.RowDimensions));
                    dataTable.CommitChanges(true);
                }
            }
            return VoidData.VOID;
        }
    }
}
