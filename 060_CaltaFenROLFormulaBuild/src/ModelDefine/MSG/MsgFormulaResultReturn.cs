/*
 * Message returning a FormulaAccessList; the constructor stores the reference as given, and the
 * read-only property hands back that same reference.
 */
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.MSG
{
    public class MsgFormulaResultReturn
    {
        private FormulaAccessList _FormulaAccessList;
        public FormulaAccessList FormulaAccessList
        {
            get { return _FormulaAccessList; }
        }

        public MsgFormulaResultReturn(FormulaAccessList formulaAccessList)
        {
            _FormulaAccessList = formulaAccessList;
        }

    }

}
