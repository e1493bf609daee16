/*
 * Defines DELETEIF, which deletes the current record of a table when a condition is true. The
 * function object refuses direct evaluation and SQL conversion, and it only creates DeleteIfNode
 * instances. Before creating one, it checks that on a table with a 序号 dimension the first argument
 * is that sequence field. DeleteIfNode checks in InitNode that the first argument is an assignable
 * single field. At run time, it builds the record's dimension key from the current row and the
 * field's own restrictions, and passes that key to TableChangesCommitter.DeleteRow.
 */
using System;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.DataAccess.Impl.Functions.Data;
using com.miletra.expression;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.query;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions
{
    /// <summary>
    /// 当前记录满足条件（某指标全为空，如序号），删除本记录
    /// <para>语法：Deleteif([指标],[条件],[是否删除多条(可选参数不填为否)])</para>
    /// </summary>
    public class DeleteIf : Function, FunctionNodeCreator
    {
        /// <summary>
        /// 数据定义缓存
        /// </summary>
        private readonly DefinitionsCache _definitionsCache;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="definitionsCache">数据定义缓存</param>
        internal DeleteIf(DefinitionsCache definitionsCache) : base("DELETEIF", "条件成立时删除当前记录", "其它函数")
        {
            _definitionsCache = definitionsCache;
            Description = "当前记录某关键指标值为空，或者关联表主键为空，删除当前记录";
            appendParameter("DataField", "指标或报表单元", DataType.UNKNOWN, false, false, null);
            appendParameter("Condition", "条件", DataType.BOOL, false, false, null);
            // MultiDelete is optional. When it is omitted, the node receives a VoidNode and
            // multiDelete stays false.
            appendParameter("MultiDelete", "是否删除多条", DataType.BOOL, true, false, "False");
        }

        /// <summary>
        /// 判断函数结果类型
        /// <para>Deleteif没有实现，因为只支持SQL语句替换的方式执行</para>
        /// </summary>
        /// <exception cref="InvalidOperationException">函数不被支持，或者使用方式不正确</exception>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public override int judgeResultType(NodeList parameters)
        {
            // This and callFunction both throw, so the function works only through the node that
            // createFunctionNode returns.
            throw new InvalidOperationException("函数不被支持，或者使用方式不正确");
        }

        /// <summary>
        /// 判断函数结果类型
        /// <para>Deleteif没有实现，因为只支持SQL语句替换的方式执行</para>
        /// </summary>
        /// <param name="context"></param>
        /// <param name="parameters"></param>
        /// <exception cref="InvalidOperationException">函数不被支持，或者使用方式不正确</exception>
        /// <returns></returns>
        public override AbstractData callFunction(ExprExecContext context, NodeList parameters)
        {
            throw new InvalidOperationException("函数不被支持，或者使用方式不正确");
        }

        public override bool canConvertToSQL(int databaseType, NodeList parameters)
        {
            // Returning false keeps the deletion from being converted to SQL.
            return false;
        }
        /// <summary>
        /// 是否可以赋值
        /// </summary>
        /// <returns></returns>
        public override bool IsAssign()
        {
            return true;
        }

        /// <summary>
        /// 创建DeleteIf函数节点
        /// </summary>
        /// <param name="token"></param>
        /// <param name="function"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public FunctionNode createFunctionNode(Token token, Function function, NodeList parameters)
        {
            IQueryField queryField = null;
            FieldDataNode fieldDataNode = parameters[0] as FieldDataNode;
            if (fieldDataNode != null)
            {
                queryField = fieldDataNode.FieldQueryInfo;
            }
            // When the field's table has a 序号 dimension, the first argument must be that
            // dimension's own field, because GetResult reads the record's 序号 from it. Any other
            // field fails parsing.
            if (queryField != null && queryField.TableDimensions.Contains("序号"))
            {
                TableRunInfo tableInfo = _definitionsCache.DataDefinitions.GetTableInfo(queryField.TableName);
                if (queryField.FieldName != tableInfo.GetDimensionField("序号").FieldName)
                {
                    throw new ParseException(parameters[0].Token, "删除可重码表记录，DeleteIf函数第一个参数必须顺序号指标");
                }
            }

            return new DeleteIfNode(token, function)
            {
                Parameters = parameters
            };
        }
    }


    /// <summary>
    /// 删除当前记录操作
    /// <para>语法: DeleteIf([指标],[条件],[是否删除多条(可选参数不填为否)])</para>
    /// </summary>
    public class DeleteIfNode : FunctionNode
    {
        /// <summary>
        /// Holds the source text of the first argument, which is used only in the missing-key error
        /// message.
        /// </summary>
        private string _dataExpression;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="token">Token</param>
        /// <param name="function">函数</param>
        public DeleteIfNode(Token token, Function function)
            : base(token, function) { }

        /// <summary>
        /// 初始化函数节点
        /// </summary>
        /// <param name="globalParser">全局分析器</param>
        public override void InitNode(GlobalParser globalParser)
        {
            //参数检查
            IQueryField queryField = null;
            FieldDataNode fieldDataNode = Parameters[0] as FieldDataNode;
            if (fieldDataNode != null)
            {
                queryField = fieldDataNode.FieldQueryInfo;
            }
            // A first argument that is not a field, or that fails assignTest, is rejected at parse
            // time.
            if (queryField == null || !fieldDataNode.assignTest())
            {
                throw new ParseException(Parameters[0].Token, "DeleteIf函数第一个参数必须是单一数据项");
            }

            //保存当前表达式的字符串表示
            _dataExpression = Parameters[0].Token.data;
        }

        /// <summary>
        /// 获取执行时副作用标识
        /// </summary>
        /// <returns>副作用标识</returns>
        public override string GetExecuteIdentifier()
        {
            // The side-effect identifier depends only on the table. For table T1 it is "DEL_T1",
            // so every DeleteIf on the same table shares it.
            return "DEL_" + ((DynamicDataNode)Parameters[0]).QueryField.Table.TableName;
        }

        /// <summary>
        /// 获取结果类型
        /// </summary>
        /// <returns>结果类型</returns>
        public override int GetResultType()
        {
            return DataType.UNKNOWN;
        }

        public override AbstractData GetResult(ExprExecContext expExecContext)
        {
            // A false condition deletes nothing and returns VOID.
            if (!Parameters[1].GetResult(expExecContext).AsBool)
            {
                return VoidData.VOID;
            }
            bool multiDelete = false;
            if (!(Parameters[2] is VoidNode))
            {
                multiDelete = Parameters[2].GetResult(expExecContext).AsBool;
            }

            QueryField queryField = ((DynamicDataNode)Parameters[0]).QueryField;

            ROLExecContext rolExecContext = (ROLExecContext)expExecContext.GlobalContext;

            IContext ctx = rolExecContext.Context;
            DefinitionsCache cache = ROLDataUtils.GetDefinitionsCache(ctx);

            TableRunInfo table = cache.DataDefinitions.GetTableInfo(queryField.TableName);
            // The key starts with every dimension of the table. It is filled first from the
            // current row's values and then from the field's own dimension restriction.
            DimValueSet dimensionValues = new DimValueSet(table.Dimensions);
            dimensionValues.CopyValues(expExecContext.CurrentDimValues, false, true);
            dimensionValues.CopyValues(queryField.DimensionRestriction, false, true);

            if (table.Dimensions.Contains("序号"))
            {
                // On a 序号 table, the first argument's value becomes the sequence key. If the field
                // evaluates to 3, only 序号=3 is targeted.
                dimensionValues["序号"] = Parameters[0].GetResult(expExecContext).AsInt;
            }

            // Without multiDelete, every dimension needs a value so that one record is addressed.
            // A missing value throws ExpressionException quoting the argument text. With
            // multiDelete, null values are passed on to DeleteRow.
            if (!multiDelete && dimensionValues.HasAnyNull())
            {
                throw new ExpressionException(string.Format("DeleteIf({0},...缺少键值，不能删除多条记录", _dataExpression));
            }

            TableChangesCommitter.DeleteRow(rolExecContext.Context.Dao, table, queryField.Table, dimensionValues,
            rolExecContext.DataAreaCode, rolExecContext.DesignTimeData);

            return VoidData.VOID;
        }

    }
}
