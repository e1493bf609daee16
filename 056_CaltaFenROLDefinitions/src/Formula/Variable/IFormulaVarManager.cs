/*
 * Hands out design-time and runtime formula variable controllers, with a separate release method
 * for each kind.
 */
namespace CaltaFen.ROL.Definitions.Formula.Variable
{
    public interface IFormulaVarManager
    {
        IFormulaVarDesignController GetDesignController();
        IFormulaVarRuntimeController GetRuntimeController();
        void ReleaseDesignController();
        void ReleaseRunController();
    }
}
