/*
 * Two plain carrier types: MsgInitSelectToGrid holds the initial selection array, and ErrorFormula
 * pairs a formula ID with its expression text.
 */
namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model {
    public class MsgInitSelectToGrid {

        public string[] SelectInitInfo;

        public MsgInitSelectToGrid(string[] selectInitInfo) {
            SelectInitInfo = selectInitInfo;
        }

    }

    public class ErrorFormula {
        public int Id;
        public string FormulaExp;

        public ErrorFormula(int id, string formulaExp) {
            Id = id;
            FormulaExp = formulaExp;
        }
    }
}
