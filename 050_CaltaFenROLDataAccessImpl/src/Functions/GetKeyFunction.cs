/*
 * Defines GETKEY, which gives a dimension (key) value of the current row. At parse time, GetKey
 * resolves its argument to a dimension name, either from a constant string or from the field the
 * argument refers to. It checks that the dimension has a field definition and creates a GetKeyNode
 * typed from that field. When evaluated, the node reads the named value from the current dimension
 * values. When written as SQL, it emits a ##name## marker in place of a value.
 */
using System;
using System.Text;
using com.miletra.expression;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.token;
using com.miletra.expression.parsing;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.Nep.DA;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Authority;

namespace CaltaFen.ROL.DataAccess.Impl.Functions
{
    /// <summary>
    /// 获取主键值
    /// <para>语法：Getkey([指标])</para>
    /// </summary>
    public class GetKey : Function, FunctionNodeCreator
    {
        /// <summary>
        /// 数据定义缓存
        /// </summary>
        private readonly DefinitionsCache _definitionsCache;

        /// <summary>
        /// 获取主键值
        /// </summary>
        /// <param name="definitionsCache"></param>
        public GetKey(DefinitionsCache definitionsCache)
            : base("GETKEY", "获取键值", "其它函数")
        {
            _definitionsCache = definitionsCache;
            Description = "获取指定指标/维度名的键值";
            // The single argument can be a constant dimension name or a key field.
            appendParameter("KeyName", "主键指标/维度名", DataType.UNKNOWN);
        }

        /// <summary>
        /// 判断函数结果类型
        /// <para>Getkey没有实现，因为只支持SQL语句替换的方式执行</para>
        /// </summary>
        /// <exception cref="InvalidOperationException">函数不被支持，或者使用方式不正确</exception>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public override int judgeResultType(NodeList parameters)
        {
            // This and callFunction both throw, so only the node created by createFunctionNode
            // does any work.
            throw new InvalidOperationException("函数不被支持，或者使用方式不正确");
        }

        /// <summary>
        /// 判断函数结果类型
        /// <para>Getkey没有实现，因为只支持SQL语句替换的方式执行</para>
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
            // Returning true allows GETKEY expressions to be converted to SQL, where the node
            // writes its marker.
            return true;
        }

        /// <summary>
        /// 获取主键值函数工厂方法
        /// </summary>
        /// <param name="token"></param>
        /// <param name="function"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public FunctionNode createFunctionNode(Token token, Function function, NodeList parameters)
        {
            Node parameterNode = parameters[0];

            string dimensionName = null;
            // A constant argument is evaluated once with a null context, so GetKey("单位") resolves
            // to the dimension name 单位.
            if (!parameterNode.ContainsDynamicData)
            {
                dimensionName = parameterNode.GetResult(null).AsString;
            }
            else
            {
                //让公式管理器分配不重复的IQueryField对象
                parameterNode.AllocAllQueryFields(_definitionsCache.QueryAllocator);

                // A field argument is mapped to its FieldDefine and then to that field's dimension
                // name. If no FieldDefine is found, the name stays null and the ParseException
                // below is thrown.
                FieldDefine fieldDefine = _definitionsCache.ExtractFieldDefine(parameterNode);
                if (fieldDefine != null)
                {
                    dimensionName = _definitionsCache.DataDefinitions.GetDimensionName(fieldDefine);
                }
            }

            if (dimensionName == null)
            {
                throw new ParseException(parameters[0].Token, "GetKey函数第一个参数错误，应该为某个主键指标或者维度名常量");
            }

            // The name must also resolve to a dimension field, from which the result type is
            // taken.
            FieldDefine fieldDefine_dimension = _definitionsCache.DataDefinitions.GetDimensionField(dimensionName);

            if (fieldDefine_dimension == null)
            {
                throw new ParseException(parameters[0].Token, "GetKey函数第一个参数错误，维度名" + dimensionName + "无效");
            }

            // The node's result type is the expression type that ROLConvert maps from the
            // dimension field's type.
            return new GetKeyNode(token, function, dimensionName, ROLConvert.ToExprssionType(fieldDefine_dimension.Type))
            {
                Parameters = parameters
            };
        }
    }

    /// <summary>
    /// 获取主键值函数的Node类
    /// </summary>
    public class GetKeyNode : FunctionNode
    {
        /// <summary>
        /// 维度名称
        /// </summary>
        private string _dimensionName;

        /// <summary>
        /// 维度数据类型
        /// </summary>
        private int _dimensionType;

        /// <summary>
        /// GetKeyNode 函数节点
        /// </summary>
        /// <param name="token">Token</param>
        /// <param name="function">函数</param>
        /// <param name="dimensionName">维度名称</param>
        /// <param name="dimensionType">维度类型</param>
        /// <returns></returns>
        public GetKeyNode(Token token, Function function, string dimensionName, int dimensionType) : 
            base(token, function)
        {
            _dimensionName = dimensionName;
            _dimensionType = dimensionType;
        }

        /// <summary>
        /// 获取结果类型
        /// </summary>
        /// <returns>维度类型</returns>
        public override int GetResultType()
        {
            return _dimensionType;
        }

        public override AbstractData GetResult(ExprExecContext expExecContext)
        {
            // The value is read from the current row by dimension name. If its data type differs
            // from the declared type, for example a number where a string is declared, it is
            // converted with convertTo.
            AbstractData abstractData = AbstractData.valueOf(expExecContext.CurrentDimValues[_dimensionName]);
            if (abstractData.dataType != _dimensionType)
            {
                abstractData = abstractData.convertTo(_dimensionType);
            }
            return abstractData;
        }

        /// <summary>
        /// The node has no field parameter, but its value changes from row to row, so it reports
        /// dynamic data.
        /// </summary>
        public override bool ContainsDynamicData
        {
            get
            {
                return true;
            }
        }

        public override bool canConvertToSQL(int databaseType)
        {
            return true;
        }
        public override void generateSQLExpression(int databaseType, StringBuilder sqlBuffer, bool useNvlCalc, bool isAssign)
        {
            // This writes a marker instead of a value. For 单位, the SQL text gets ##单位##.
            sqlBuffer.Append("##");
            sqlBuffer.Append(_dimensionName);
            sqlBuffer.Append("##");
        }

        public override void generateSQLIsNull(int databaseType, StringBuilder sqlBuffer, bool fixNvlCalcNull)
        {
            // An IsNull test on GETKEY in SQL is written as the constant FALSE.
            StaticDataNode.WriteSQLConstValue(databaseType, sqlBuffer, BoolData.FALSE);
        }
    }
}
