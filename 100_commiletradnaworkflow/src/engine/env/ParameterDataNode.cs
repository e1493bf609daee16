/*
 * Exposes a named workflow parameter to the expression engine as a data node that can be read and
 * assigned. Each read looks the name up both in the workflow definition and in the current
 * instance, so a value stored only on the instance is still accepted without a definition. When a
 * definition exists, its type decides the result type and the conversion. Writes go straight to
 * the instance and fail when there is none.
 */
using com.miletra.dna.workflow.define;
using com.miletra.expression;
using com.miletra.expression.nodes;
using com.miletra.expression.data;
using com.miletra.expression.executors;

namespace com.miletra.dna.workflow.engine.env
{
    /// <summary>
    /// 参数变量的数据节点
    /// 这个变量的格式： ［参数名］
    /// </summary>
    public class ParameterDataNode : DynamicDataNode
    {
        public ParameterDataNode(WorkflowExprEnv owner, string paramName)
        {
            Owner = owner;
            ParamName = paramName;
        }

        public WorkflowExprEnv Owner { get; private set; }

        public string ParamName { get; private set; }

        /// <summary>
        /// 根据流程变量类型转换为可以转换 
        /// </summary>
        public static int ParameterTypeToDataType(ParameterType pt)
        {
            // Maps the parameter type code onto the expression data type code: 3 becomes 2, 1
            // becomes 3 and 2 becomes 1, while 4 and 5 keep their value; any other code raises
            // DataTypeError.
            switch (pt.Value)
            {
                case 3:
                    return 2;
                case 1:
                    return 3;
                case 2:
                    return 1;
                case 4:
                    return 4;
                case 5:
                    return 5;
                default:
                    throw new DataTypeError(string.Format("不支持的流程变量类型({0})", pt.Value));
            }
        }

        #region DataNode 成员

        public override int GetResultType()
        {
            Parameter p = Owner.Workflow.Parameters.find(ParamName);
            // The second argument tells the instance whether the parameter lacks a definition;
            // with no instance, the value is treated as null.
            object value = Owner.Instance != null ? Owner.Instance.getParam(ParamName, p == null) : null;
            if (p == null && value == null)
                throw new ExpressionException("流程参数<" + ParamName + ">不存在，无法获取参数值！");
            if (p != null)
                return ParameterTypeToDataType(p.DataType);
            else
                return 2;
        }

        public override AbstractData GetResult(ExprExecContext expExecContext)
        {
            Parameter p = Owner.Workflow.Parameters.find(ParamName);
            object value = Owner.Instance != null ? Owner.Instance.getParam(ParamName, p == null) : null;
            if (p == null && value == null)
                throw new ExpressionException("流程参数<" + ParamName + ">不存在，无法获取参数值！");
            AbstractData result;
            // p cannot be null here, because the check above already threw when both the
            // definition and the value were missing.
            if (value == null)
                result = AbstractData.getNullValue(ParameterTypeToDataType(p.DataType));
            else
            {
                // Conversion follows the same rule as GetResultType, so a declared type code of 1
                // converts the value to data type 3, and an undeclared parameter converts to 2.
                result = AbstractData.valueOf(value);
                if (p != null)
                    result = result.convertTo(ParameterTypeToDataType(p.DataType));
                else
                    result = result.convertTo(2);
            }
            return result;
        }

        /// <summary>
        /// 允许赋值
        /// </summary>
        public override bool assignTest()
        {
            return true;
        }

        #endregion

        #region DynamicDataNode 成员

        /// <summary>
        /// 固定包含动态数据
        /// </summary>
        public override bool ContainsDynamicData
        {
            get { return true; }
        }
        /// <summary>
        /// 赋值给流程参数
        /// </summary>
        public override void assignData(ExprExecContext context, AbstractData newValue)
        {
            if (Owner.Instance == null)
                throw new ExpressionException("没有流程实例时，不允许修改流程变量的值");
            Owner.Instance.setParam(ParamName, newValue.AsObject);
        }

        public override string GetDescription(object getAider)
        {
            return '［' + ParamName + '］';
        }

        #endregion
    }
}
