/*
 * Counts check errors for three severity levels, keeping for each level the total error count and
 * the number of errors that came with an error explanation. A static map turns fc_Serious,
 * fc_General and fc_Prompt into indexes 0 to 2 of two parallel arrays. AddErrorCount increments
 * the arrays and the query methods read them. Every public method rejects fc_None with
 * ArgumentException; any other kind missing from the map makes the dictionary lookup throw
 * KeyNotFoundException.
 */
using System;
using System.Collections.Generic;

using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.FmlCheck.CheckBusiness
{
    /// <summary>
    /// 作为纯静态类使用
    /// </summary>
    public class CheckResultForStatic
    {
        /// <summary>
        /// 从0到2依次为严重错误、一般错误、提示，0为保存的个数，1为保存有错及的个数
        /// </summary>
        private readonly int[] ErrorsCount;
        /// <summary>
        /// Uses the same indexes as ErrorsCount but counts only errors with an explanation.
        /// AddErrorCount is the only writer and increments both arrays together, so this value
        /// never exceeds the matching ErrorsCount entry.
        /// </summary>
        private readonly int[] ErrorsCountWithErrorExplain;
        private static readonly Dictionary<FormulaCheckKind, int> _indexDic;

        /// <summary>
        /// The level-to-index map is built once and shared by all instances.
        /// </summary>
        static CheckResultForStatic()
        {
            _indexDic = new Dictionary<FormulaCheckKind, int>(3);
            _indexDic.Add(FormulaCheckKind.fc_Serious, 0);
            _indexDic.Add(FormulaCheckKind.fc_General, 1);
            _indexDic.Add(FormulaCheckKind.fc_Prompt, 2);
        }
        private int GetIndex(FormulaCheckKind formulaCheckKind)
        {
            return _indexDic[formulaCheckKind];
        }
        public void AddErrorCount(FormulaCheckKind formulaCheckKind, bool hasErrorExplain)
        {
            if (formulaCheckKind == FormulaCheckKind.fc_None)
            {
                throw new ArgumentException("不支持公式类型为FormulaCheckKind.fc_None的公式。");
            }

            var index = GetIndex(formulaCheckKind); 
            // For example, two fc_General calls, one with an explanation, leave ErrorsCount[1] at
            // 2 and ErrorsCountWithErrorExplain[1] at 1.
            this.ErrorsCount[index]++;
            if (hasErrorExplain)
            {
                this.ErrorsCountWithErrorExplain[index]++;
            }
        }

        public CheckResultForStatic()
        {
            // Both arrays start with three zeroed slots, one per level.
            var countInitializer = new int[3];
            this.ErrorsCount = countInitializer;

            var withExplainErrorCountInitializer = new int[3];
            this.ErrorsCountWithErrorExplain = withExplainErrorCountInitializer;
        }

        /// <summary>
        /// 当前等级下的所有错误是否都附带有错误解释
        /// 如果没有错及，也返回true
        /// </summary>
        /// <param name="formulaCheckKind"></param>
        /// <returns></returns>
        public bool IsAllErrorHasExplain(FormulaCheckKind formulaCheckKind)
        {
            if (formulaCheckKind == FormulaCheckKind.fc_None)
            {
                throw new ArgumentException("不支持公式类型为FormulaCheckKind.fc_None的公式。");
            }

            // With counts 2 and 1, the result is false. With 0 and 0 (no errors), it is true.
            var index = GetIndex(formulaCheckKind);
            //以及错及数量与带错误解释的错及数量相等
            return (this.ErrorsCount[index] == this.ErrorsCountWithErrorExplain[index]);
        }

        public bool HasError(FormulaCheckKind formulaCheckKind)
        {
            if (formulaCheckKind == FormulaCheckKind.fc_None)
            {
                throw new ArgumentException("不支持公式类型为FormulaCheckKind.fc_None的公式。");
            }

            var index = GetIndex(formulaCheckKind); 
            // True once AddErrorCount has been called at least once for this level.
            return (this.ErrorsCount[index] != 0);
        }

        /// <summary>
        /// 获取某个错误级别下的错及数量
        /// </summary>
        /// <param name="formulaCheckKind"></param>
        /// <returns></returns>
        public int GetErrorCount(FormulaCheckKind formulaCheckKind)
        {
            if (formulaCheckKind == FormulaCheckKind.fc_None)
            {
                throw new ArgumentException("不支持公式类型为FormulaCheckKind.fc_None的公式。");
            }
            var index = GetIndex(formulaCheckKind);
            return (this.ErrorsCount[index]);
        }
    }
}
