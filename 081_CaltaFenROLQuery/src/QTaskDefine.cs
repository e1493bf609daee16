/*
 * Query task definition that owns a root QFormGroup, created in the constructor, under which
 * AnalRange attaches the task's top-level form groups.
 */
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Query
{
    public class QTaskDefine:TaskDefine
    {
        private QFormGroup _formGroup;
        public QTaskDefine()
        {
            _formGroup = new QFormGroup();
        }
        
        public QFormGroup TaskFormGroup
        {
            get { return _formGroup; }
            set { _formGroup = value; }
        }
    }
}
