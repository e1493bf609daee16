/*
 * Message handing a FieldAccessArray to receivers for initialisation; the array reference is
 * stored as given and exposed through a getter only.
 */
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.MSG
{
    public class MsgInitField
    {
        private FieldAccessArray _FieldAccesses;
        public FieldAccessArray FieldAccesses
        {
            get { return _FieldAccesses; }
        }

        public MsgInitField(FieldAccessArray fieldAccessArray)
        {
            _FieldAccesses = fieldAccessArray;
        }

    }
}
