/*
 * Holds a table definition and a ParamKind value in IsDesParam; [Serializable] lets runtime
 * serialization copy the pair.
 */
using System;
namespace CaltaFen.ROL.ParamIO.Common
{
	[Serializable]
    public class TableDefineForImport
    {
        private CaltaFen.ROL.Definitions.TableDefine _TableDefine;
        public CaltaFen.ROL.Definitions.TableDefine TableDefine
        {
            get { return _TableDefine; }
            set { _TableDefine = value; }
        }

        private ParamKind _IsDesParam;
        public ParamKind IsDesParam
        {
            get { return _IsDesParam; }
            set { _IsDesParam = value; }
        }
    }
}
