/*
 * Wraps a data-region definition together with a ParamKind value exposed as IsDesParam; it is
 * [Serializable], so both fields must be serializable for a copy to succeed.
 */
using System;
namespace CaltaFen.ROL.ParamIO.Common
{
	[Serializable]
    public class DataRegionDefineForImport
    {

        private CaltaFen.ROL.Definitions.DataRegionDefine _DataRegionDefine;
        public CaltaFen.ROL.Definitions.DataRegionDefine DataRegionDefine
        {
            get { return _DataRegionDefine; }
            set { _DataRegionDefine = value; }
        }

        private ParamKind _IsDesParam;
        public ParamKind IsDesParam
        {
            get { return _IsDesParam; }
            set { _IsDesParam = value; }
        }
    }
}
