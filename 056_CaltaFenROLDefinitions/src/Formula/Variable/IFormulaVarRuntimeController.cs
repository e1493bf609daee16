namespace CaltaFen.ROL.Definitions.Formula.Variable
{
    /// <summary>
    /// 公式变量运行时控制接口
    /// </summary>
    public interface IFormulaVarRuntimeController : IFormulaVarDao
    {
    }
}
