/*
 * Pairs a task definition with a ParamKind flag exposed as IsDesParam, marked [Serializable] so
 * both fields serialize together.
 */
using System;

namespace CaltaFen.ROL.ParamIO.Common
{
    [Serializable]
    public class TaskDefineForImport
    {

        private CaltaFen.ROL.Definitions.TaskDefine _TaskDefine;
        public CaltaFen.ROL.Definitions.TaskDefine TaskDefine
        {
            get { return _TaskDefine; }
            set { _TaskDefine = value; }
        }

        private ParamKind _IsDesParam;
        public ParamKind IsDesParam
        {
            get { return _IsDesParam; }
            set { _IsDesParam = value; }
        }
    }
}
