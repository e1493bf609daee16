/*
 * Keeps a field group beside a ParamKind value exposed as IsDesParam; marked [Serializable] so the
 * pair can be copied by runtime serialization.
 */
using System;
namespace CaltaFen.ROL.ParamIO.Common
{
	[Serializable]
    public class FieldGroupForImport
    {

        private CaltaFen.ROL.Definitions.FieldGroup _FieldGroup;
        public CaltaFen.ROL.Definitions.FieldGroup FieldGroup
        {
            get { return _FieldGroup; }
            set { _FieldGroup = value; }
        }
        private ParamKind _IsDesParam;
        public ParamKind IsDesParam
        {
            get { return _IsDesParam; }
            set { _IsDesParam = value; }
        }
    }
}
