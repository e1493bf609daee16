/*
 * Bundles a formula-scheme definition with a ParamKind marker exposed as IsDesParam;
 * [Serializable] allows runtime serialization provided both contained types support it.
 */
using System;
namespace CaltaFen.ROL.ParamIO.Common
{
	[Serializable]
    public class FormulaSchemeDefineForImport
    {

        private CaltaFen.ROL.Definitions.FormulaSchemeDefine _FormulaSchemeDefine;
        public CaltaFen.ROL.Definitions.FormulaSchemeDefine FormulaSchemeDefine
        {
            get { return _FormulaSchemeDefine; }
            set { _FormulaSchemeDefine = value; }
        }

        private ParamKind _IsDesParam;
        public ParamKind IsDesParam
        {
            get { return _IsDesParam; }
            set { _IsDesParam = value; }
        }
    }
}
