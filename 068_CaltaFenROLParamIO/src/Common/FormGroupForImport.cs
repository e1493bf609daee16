/*
 * Couples a form group with a ParamKind flag in IsDesParam; [Serializable] lets runtime
 * serializers carry the pair as one object.
 */
using System;
namespace CaltaFen.ROL.ParamIO.Common
{
	[Serializable]
    public class FormGroupForImport
    {

        private CaltaFen.ROL.Definitions.FormGroup _FormGroup;
        public CaltaFen.ROL.Definitions.FormGroup FormGroup
        {
            get { return _FormGroup; }
            set { _FormGroup = value; }
        }

        private ParamKind _IsDesParam;
        public ParamKind IsDesParam
        {
            get { return _IsDesParam; }
            set { _IsDesParam = value; }
        }
    }
}
