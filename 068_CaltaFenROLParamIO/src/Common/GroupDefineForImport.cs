/*
 * Pairs a GroupDefine with a ParamKind value held in IsDesParam; [Serializable] lets the pair be
 * copied when both contained types are serializable.
 */
using System;
using CaltaFen.ROL.Definitions;
namespace CaltaFen.ROL.ParamIO.Common
{
	[Serializable]
    public class GroupDefineForImport
    {

        private CaltaFen.ROL.Definitions.GroupDefine _GroupDefine;
        public CaltaFen.ROL.Definitions.GroupDefine GroupDefine
        {
            get { return _GroupDefine; }
            set { _GroupDefine = value; }
        }

        private ParamKind _IsDesParam;
        public ParamKind IsDesParam
        {
            get { return _IsDesParam; }
            set { _IsDesParam = value; }
        }
    }
}
