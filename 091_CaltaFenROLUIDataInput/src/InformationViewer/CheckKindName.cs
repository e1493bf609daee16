/*
 * Serializable holder exposing the formula check kind names Error, Warning and Hint as instance
 * fields copied from FormulaCheckKindName.
 */
using System;
using CaltaFen.ROL.StaticNames.FormulaCheck;

namespace CaltaFen.ROL.UI.DataInput.InformationViewer
{
    [Serializable]
    public class CheckKindName
    {
        public readonly string Error = FormulaCheckKindName.Error;
        public readonly string Warning = FormulaCheckKindName.Warning;
        public readonly string Hint = FormulaCheckKindName.Hint;
    }
}
