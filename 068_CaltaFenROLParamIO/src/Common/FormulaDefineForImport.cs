/*
 * Wraps a formula definition with a ParamKind value in IsDesParam; the [Serializable] mark needs
 * both field types to be serializable as well.
 */
using System;
namespace CaltaFen.ROL.ParamIO.Common
{
	[Serializable]
    public class FormulaDefineForImport
    {

        private CaltaFen.ROL.Definitions.FormulaDefine _FormulaDefine;
        public CaltaFen.ROL.Definitions.FormulaDefine FormulaDefine
        {
            get { return _FormulaDefine; }
            set { _FormulaDefine = value; }
        }

        private ParamKind _IsDesParam;
        public ParamKind IsDesParam
        {
            get { return _IsDesParam; }
            set { _IsDesParam = value; }
        }
    }
}
