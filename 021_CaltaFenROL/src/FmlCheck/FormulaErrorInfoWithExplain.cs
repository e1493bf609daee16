/*
 * Extends a formula error with the explanations users attached to it, held as
 * CheckErrorExplainInfo records under string keys. All other values come from
 * FormulaErrorInfoImpl.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.FmlCheck
{
    [Serializable]
    public class FormulaErrorInfoWithExplain : FormulaErrorInfoImpl
    {
        Dictionary<string, CheckErrorExplainInfo> _errorExlain;
        /// <summary>
        /// 审核错误解释
        /// </summary>
        /// <param name="errorId"></param>
        /// <param name="fmlId"></param>
        /// <param name="fmlType"></param>
        /// <param name="errorData"></param>
        /// <param name="fmlExpr"></param>
        /// <param name="fmlExplain"></param>
        public FormulaErrorInfoWithExplain(Guid errorId, int fmlId, Definitions.FormulaCheckKind fmlType, string errorData, string fmlExpr, string fmlExplain, string dataKeyInfo,Dictionary<string, CheckErrorExplainInfo> errorExlain, string wildcardNumInfo,string formulaCode)
            : base(errorId, fmlId, fmlType, errorData, fmlExpr, fmlExplain,dataKeyInfo,wildcardNumInfo,formulaCode)
        {
            // Keeps the given dictionary itself, or null, and ErrorExplain returns that same
            // object.
            this._errorExlain = errorExlain;
        }

        public Dictionary<string, CheckErrorExplainInfo> ErrorExplain
        {
            get
            {
                return this._errorExlain;
            }
        }
    }
}
