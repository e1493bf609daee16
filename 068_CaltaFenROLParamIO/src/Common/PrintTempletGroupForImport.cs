/*
 * Wraps a print-template group with a ParamKind value exposed as IsDesParam; [Serializable]
 * requires both contained types to be serializable for a copy to work.
 */
using System;
namespace CaltaFen.ROL.ParamIO.Common
{
    [Serializable]
    public class PrintTempletGroupForImport
    {
        private CaltaFen.ROL.Definitions.PrintTempletGroup _PrintTempletGroup;
        public CaltaFen.ROL.Definitions.PrintTempletGroup PrintTempletGroup
        {
            get { return _PrintTempletGroup; }
            set { _PrintTempletGroup = value; }
        }

        private ParamKind _IsDesParam;
        public ParamKind IsDesParam
        {
            get { return _IsDesParam; }
            set { _IsDesParam = value; }
        }
    }
}
