/*
 * Pairs a form definition with a ParamKind value in IsDesParam, and is [Serializable] so runtime
 * serialization can copy both fields.
 */
using System;
namespace CaltaFen.ROL.ParamIO.Common
{
	[Serializable]
    public class FormDefineForImport
    {

        private CaltaFen.ROL.Definitions.FormDefine _FormDefine;
        public CaltaFen.ROL.Definitions.FormDefine FormDefine
        {
            get { return _FormDefine; }
            set { _FormDefine = value; }
        }
        private ParamKind _IsDesParam;
        public ParamKind IsDesParam
        {
            get { return _IsDesParam; }
            set { _IsDesParam = value; }
        }
    }
}
