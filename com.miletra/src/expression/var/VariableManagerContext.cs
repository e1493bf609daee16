/*
 * Keeps the parent's lookup but returns found variables as ContextVariableDataNode instances
 * instead of VariableDataNode. The filter on task tag and group stays exactly the same.
 */
using com.miletra.expression.nodes;

namespace com.miletra.expression.var
{
    /// <summary>
    /// 解析用的变量表：只给出变量的名称与类型，使公式能通过语法检查；执行时变量的值取自执行环境
    /// （全局环境的变量表）中的同名变量，环境中没有该变量时才用本表中的值。
    /// 作为优先查找器注册时，它代替解析器中原有的同名环境变量。
    /// </summary>
    public class VariableManagerContext : VariableManager
    {
        public override DynamicDataNode findItem(int taskTag, string groupName, string itemName, string defaultGroupName)
        {
            if (taskTag != 0 || groupName != null)
                return null;
            Variable v = find(itemName);
            return v == null ? null : new ContextVariableDataNode(v);
        }
    }
}
