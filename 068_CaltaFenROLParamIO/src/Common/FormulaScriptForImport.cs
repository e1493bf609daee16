/*
 * Holds a formula-script definition in Script and a ParamKind value in IsDesParam, marked
 * [Serializable] for runtime serialization.
 */
using System;

namespace CaltaFen.ROL.ParamIO.Common
{
    [Serializable]
    public class FormulaScriptForImport
    {
        private CaltaFen.ROL.Definitions.FormulaScriptDefine _script;
        public CaltaFen.ROL.Definitions.FormulaScriptDefine Script
        {
            get { return _script; }
            set { _script = value; }
        }
        private ParamKind _isDesParam;
        public ParamKind IsDesParam
        {
            get { return _isDesParam; }
            set { _isDesParam = value; }
        }
    }
}
