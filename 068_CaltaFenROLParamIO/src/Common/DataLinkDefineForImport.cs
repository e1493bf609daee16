/*
 * Couples a data-link definition with a ParamKind flag in IsDesParam; the [Serializable] mark lets
 * both travel together through runtime serialization.
 */
using System;
namespace CaltaFen.ROL.ParamIO.Common
{  
	[Serializable]
    public class DataLinkDefineForImport
    {

        private CaltaFen.ROL.Definitions.DataLinkDefine _DataLinkDefine;
        public CaltaFen.ROL.Definitions.DataLinkDefine DataLinkDefine
        {
            get { return _DataLinkDefine; }
            set { _DataLinkDefine = value; }
        }

        private ParamKind _IsDesParam;
        public ParamKind IsDesParam
        {
            get { return _IsDesParam; }
            set { _IsDesParam = value; }
        }
    }
}
