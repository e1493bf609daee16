/*
 * Bundles an entity-view definition with a ParamKind marker in IsDesParam; [Serializable] allows
 * runtime serialization as long as both held types allow it too.
 */
using System;
namespace CaltaFen.ROL.ParamIO.Common
{
	[Serializable]
    public class EntityViewDefineForImport
    {

        private CaltaFen.ROL.Definitions.EntityViewDefine _EntityViewDefine;
        public CaltaFen.ROL.Definitions.EntityViewDefine EntityViewDefine
        {
            get { return _EntityViewDefine; }
            set { _EntityViewDefine = value; }
        }

        private ParamKind _IsDesParam;
        public ParamKind IsDesParam
        {
            get { return _IsDesParam; }
            set { _IsDesParam = value; }
        }
    }
}
