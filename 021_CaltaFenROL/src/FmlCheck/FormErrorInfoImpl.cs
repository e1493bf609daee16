/*
 * Holds the formula errors of one form within an entity, keyed by error id. It is the lowest level
 * of the tree built by EntityErrorManagerImpl.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.FmlCheck
{
    public class FormErrorInfoImpl : IFormErrorInfo
    {
        /// <summary>
        /// Keeps the given dictionary itself, so additions here also appear in the caller's
        /// dictionary.
        /// </summary>
        public FormErrorInfoImpl(int formId, string formTitle, Dictionary<Guid, IFormulaErrorInfo> formulaErrorInfos)
        {
            this.FormId = formId;
            this.FormTitle = formTitle;
            this.FormulaErrorInfo = formulaErrorInfos;
        }

        public FormErrorInfoImpl(int formId, string formTitle)
        {
            this.FormId = formId;
            this.FormTitle = formTitle;
            this.FormulaErrorInfo = new Dictionary<Guid, IFormulaErrorInfo>();
        }

        public int FormId { get; private set; }

        public string FormTitle { get; private set; }

        public Dictionary<Guid, IFormulaErrorInfo> FormulaErrorInfo { get; private set; }

        /// <summary>
        /// A second error with the same ErrorId is ignored and the first one is kept.
        /// EntityErrorManagerImpl checks the id itself beforehand and throws in that case.
        /// </summary>
        public void AddFormulaErrorInfo(IFormulaErrorInfo formulaErrorInfo)
        {
           
            if (!FormulaErrorInfo.ContainsKey(formulaErrorInfo.ErrorId))
            {
                FormulaErrorInfo.Add(formulaErrorInfo.ErrorId, formulaErrorInfo);
            }
                                   
        }
    }
}
