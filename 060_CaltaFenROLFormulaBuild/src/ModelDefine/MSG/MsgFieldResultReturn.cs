/*
 * Message wrapping a FieldAccessArray result; unlike most messages here, its property has a public
 * setter, so a receiver can replace the result.
 */
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.MSG
{
    public class MsgFieldResultReturn
    {
        public FieldAccessArray result { set; get; }

        public MsgFieldResultReturn(FieldAccessArray fieldAccessArray)
        {
            result = fieldAccessArray;
        }
    }

}
