/*
 * Implements IFormulaDefinitionsController so the type can be used wherever that interface is
 * expected, but every member throws NotSupportedException. None of its methods reads or writes
 * formula schemes, formula definitions or formula scripts. The class holds no state, so instances
 * need no setup and share nothing. A caller that reaches this controller for formula metadata gets
 * the exception at once and has to get such data elsewhere.
 */
using System;
using System.Collections.Generic;

using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Client.Cache.UI.ParaCache
{
    /// <summary>
    /// 表达式元数据运行时控制器
    /// </summary>
    public class RFormulaDefinitionsController : IFormulaDefinitionsController
    {

        #region IFormulaDefinitionsController 成员

        #region 公式方案

        /// <summary>
        /// Scheme and formula queries throw NotSupportedException whatever id, code or task id is
        /// passed, including zero or negative values.
        /// </summary>
        public ICollection<FormulaSchemeDefine> GetAllFormulaScheme()
        {
            throw new NotSupportedException();
        }

        public FormulaSchemeDefine QueryFormulaSchemeDefine(int formulaSchemeID)
        {
            throw new NotSupportedException();
        }

        public ICollection<FormulaSchemeDefine> GetAllFormulaSchemeDefines(int taskID)
        {
            throw new NotSupportedException();
        }

        public FormulaDefine QueryFormulaDefine(int formulaID)
        {
            throw new NotSupportedException();
        }

        public FormulaDefine FindFormulaDefine(string formulaDefineCode, int schemeID)
        {
            throw new NotSupportedException();
        }

        public FormulaDefine FindFormulaByCodeInForm(string formulaCode, int formId)
        {
            throw new NotSupportedException();
        }

        public ICollection<FormulaDefine> FindFormulaDefine(string formulaDefineCode)
        {
            throw new NotSupportedException();
        }

        public ICollection<FormulaDefine> GetAllFormulasInScheme(int formulaSchemeID)
        {
            throw new NotSupportedException();
        }

        public ICollection<FormulaDefine> GetAllFormulasInForm(int formulaSchemeID, int formID)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Create, insert, update, delete and reorder calls throw too, so nothing here changes
        /// scheme data and InsertFormulaSchemeDefine never returns an id.
        /// </summary>
        public FormulaSchemeDefine CreateFormulaSchemeDefine()
        {
            throw new NotSupportedException();
        }

        public int InsertFormulaSchemeDefine(FormulaSchemeDefine formulaSchemeDefine)
        {
            throw new NotSupportedException();
        }

        public void UpdateFormulaSchemeDefine(FormulaSchemeDefine formulaSchemeDefine)
        {
            throw new NotSupportedException();
        }

        public void DeleteFormulaSchemeDefine(int formulaSchemeID)
        {
            throw new NotSupportedException();
        }

        public void ExchangeFormulaSchemeOrder(int orinFormulaSchemeID, int targetFormulaSchemeID)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region 公式定义

        /// <summary>
        /// Formula definition edits and QueryFormulaMaxSequenceValue throw NotSupportedException
        /// without using their arguments, so a null argument gives that exception rather than a
        /// null-reference error.
        /// </summary>
        public FormulaDefine CreateFormulaDefine()
        {
            throw new NotSupportedException();
        }

        public int InsertFormulaDefine(FormulaDefine formulaDefine)
        {
            throw new NotSupportedException();
        }

        public void UpdateFormulaDefine(FormulaDefine formulaDefine)
        {
            throw new NotSupportedException();
        }

        public void DeleteFormulaDefine(int formulaID)
        {
            throw new NotSupportedException();
        }

        public void ExchangeFormulaOrder(int orinFormulaID, int targetFormulaID)
        {
            throw new NotSupportedException();
        }

        public int QueryFormulaMaxSequenceValue()
        {
            throw new NotSupportedException();
        }

        #endregion

        #region 整体公式脚本

        /// <summary>
        /// Script calls throw as well: InsertFormulaScriptDefine and UpdateFormulaScriptDefine
        /// never return false, and SynchronousScript never returns a value.
        /// </summary>
        public List<FormulaScriptDefine> GetAllFormulaScriptDefines()
        {
            throw new NotSupportedException();
        }

        public FormulaScriptDefine GetFormulaScriptDefineByTaskId(int taskId)
        {
            throw new NotSupportedException();
        }

        public bool InsertFormulaScriptDefine(FormulaScriptDefine formulaScriptDefine)
        {
            throw new NotSupportedException();
        }

        public bool UpdateFormulaScriptDefine(FormulaScriptDefine formulaScriptDefine)
        {
            throw new NotSupportedException();
        }

        public int SynchronousScript(FormulaScriptDefine formulaScriptDefine)
        {
            throw new NotSupportedException();
        }

        #endregion

        #endregion
    }
}
