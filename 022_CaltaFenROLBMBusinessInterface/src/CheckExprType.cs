/*
 * Lists the expression kinds that a syntax check such as SyntaxCheck can be asked to validate,
 * stored as a byte. CONDITION, CET_Verify, CET_Calc and CET_Balance are aliases: they hold the
 * same values (1, 2, 3 and 4) as the et_ members, so a comparison cannot tell an alias from the
 * member it copies.
 */
namespace CaltaFen.ROL.BM.BusinessInterface
{
    /// <summary>
    /// 表达式校验类型
    /// </summary>
    public enum CheckExprType : byte
    {
        /// <summary>
        /// 计算表达式
        /// </summary>
        et_Evaluate = 0,
        /// <summary>
        /// 条件表达式
        /// </summary>
        et_Condition = 1,
        /// <summary>
        /// 复核表达式
        /// </summary>
        et_Check = 2,
        /// <summary>
        /// 计算过滤公式
        /// </summary>
        et_Calculate = 3,
        /// <summary>
        /// 平衡关系式
        /// </summary>
        et_Balance = 4,
        /// <summary>
        /// Ce default: the value SelectModelGuid.GetCreateFormmulaDelegate uses.
        /// </summary>
        CE_DEFAULT = 5,
        /// <summary>
        /// CONDITION equals et_Condition (1). A switch with case labels for both names would fail
        /// to compile because the two cases would be duplicates.
        /// </summary>
        CONDITION = et_Condition,
        /// <summary>
        /// Query: the value EntityGroupFrm.btnFormula_Click uses.
        /// </summary>
        Query = 6,
        /// <summary>
        /// 审核检查（FormulaForm 检查公式的审核用途）
        /// </summary>
        CET_Verify = et_Check,
        /// <summary>
        /// 运算检查
        /// </summary>
        CET_Calc = et_Calculate,
        /// <summary>
        /// 平衡调整检查
        /// </summary>
        CET_Balance = et_Balance,
    }
}
