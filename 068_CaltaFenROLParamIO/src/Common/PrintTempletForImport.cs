/*
 * Couples a print template with a ParamKind flag in IsDesParam, marked [Serializable] so runtime
 * serializers can copy the pair.
 */
using System;
namespace CaltaFen.ROL.ParamIO.Common
{
	[Serializable]
    public class PrintTempletForImport
    {

        private CaltaFen.ROL.Definitions.PrintTemplet _PrintTemplet;
        public CaltaFen.ROL.Definitions.PrintTemplet PrintTemplet
        {
            get { return _PrintTemplet; }
            set { _PrintTemplet = value; }
        }

        private ParamKind _IsDesParam;
        public ParamKind IsDesParam
        {
            get { return _IsDesParam; }
            set { _IsDesParam = value; }
        }
    }
}
