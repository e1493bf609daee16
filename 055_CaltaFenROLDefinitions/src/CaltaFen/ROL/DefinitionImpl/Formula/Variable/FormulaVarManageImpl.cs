/*
 * Lazily builds one design-time and one runtime formula-variable controller and returns the cached
 * instance on later calls. Each Release method only clears its field, so the next matching Get
 * call constructs a new controller.
 */
using CaltaFen.ROL.Definitions.Formula.Variable;

namespace CaltaFen.ROL.DefinitionImpl.Formula.Variable
{
    class FormulaVarManageImpl : IFormulaVarManager
    {
        private IFormulaVarRuntimeController _runtimeController;
        private IFormulaVarDesignController _desController;
        public IFormulaVarDesignController GetDesignController()

        {
            if (_desController==null)
            {
                _desController = new FormulaVarDesignControllerImpl();
            }
            return _desController;
        }

        public IFormulaVarRuntimeController GetRuntimeController()
        {
            if (_runtimeController==null)
            {
                _runtimeController = new FormulaVarRuntimeControllerImpl();
            }
            return _runtimeController;
        }

        /// <summary>
        /// Only the cached reference is dropped here; a caller that still holds the old controller
        /// keeps using that instance, and it is not the one a later GetDesignController call
        /// returns.
        /// </summary>
        public void ReleaseDesignController()
        {
            _desController = null;
        }

        public void ReleaseRunController()
        {
            _runtimeController = null;
        }
    }
}
