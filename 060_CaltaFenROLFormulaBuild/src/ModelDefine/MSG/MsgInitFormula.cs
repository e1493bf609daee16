/*
 * Message handing a FormulaAccessList to receivers for initialisation; the constructor stores the
 * reference, and the getter returns it, so receivers work on the sender's own list object.
 */
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.MSG
{
    public class MsgInitFormula
    {
        private FormulaAccessList _FormulaAccesses;
        public FormulaAccessList FormulaAccesses
        {
            get { return _FormulaAccesses; }
        }

        public MsgInitFormula(FormulaAccessList formulaAccess)
        {
            _FormulaAccesses = formulaAccess;
        }
    }



}
