/*
 * Holds a field definition plus a ParamKind value in IsDesParam; marked [Serializable] so runtime
 * serializers can copy the pair.
 */
using System;

namespace CaltaFen.ROL.ParamIO.Common
{
	[Serializable]
    public class FieldDefineForImport
    {

        private CaltaFen.ROL.Definitions.FieldDefine _FieldDefine;
        public CaltaFen.ROL.Definitions.FieldDefine FieldDefine
        {
            get { return _FieldDefine; }
            set { _FieldDefine = value; }
        }

        private ParamKind _IsDesParam;
        public ParamKind IsDesParam
        {
            get { return _IsDesParam; }
            set { _IsDesParam = value; }
        }
    }
}
