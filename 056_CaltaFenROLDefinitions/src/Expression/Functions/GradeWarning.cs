using com.miletra.expression.data;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.token;

namespace CaltaFen.ROL.Definitions.Expression.Functions
{
    /// <summary>
    /// 分级预警审核：GRADEWARNING(值, 基础级别, 警戒值1, 级别1, 警戒值2, 级别2, ...)。
    /// 值不低于某警戒值时取该档级别，低于所有警戒值时取基础级别；级别为0时审核通过。
    /// 计算见 GradeWarningNode。
    /// </summary>
    public class GradeWarning : Function, FunctionNodeCreator
    {
        /// <summary>
        /// Back colour of a cell by its warning level (the index): level 0 passes and has none.
        /// </summary>
        // value chosen here: levels 1-3 take the check colours of CheckSysOption (prompt, warning, error).
        public static readonly string[] WarningLevelColors = { "", "#0000FF", "#FF9900", "#FF0000" };

        public GradeWarning()
            : base("GRADEWARNING", "分级预警", "其它函数")
        {
            Description = "按警戒值分档给出预警级别，级别为0时审核通过";
            appendParameter("Value", "预警值", DataType.FLOAT);
            appendParameter("BaseLevel", "基础级别", DataType.INTEGER);
            appendParameter("Threshold", "警戒值", DataType.FLOAT);
            appendParameter("Level", "级别", DataType.INTEGER, true);
            IsInfiniteParameter = true;
        }

        public FunctionNode createFunctionNode(Token token, Function function, NodeList parameters)
        {
            GradeWarningNode node = new GradeWarningNode(token, function);
            node.Parameters = parameters;
            // 参数都不是动态数据时，建立节点时即排好各档警戒值
            node.ExtractParameters();
            return node;
        }
    }
}
