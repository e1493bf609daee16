/*
 * Design-time FormulaVarDao on the Local tables; its SaveFormulaVar replaces a task's variables by
 * deleting all of them, inserting the given ones and returning true.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions.Formula.Variable;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;


namespace CaltaFen.ROL.DefinitionImpl.Formula.Variable {
	internal class FormulaVarDesignControllerImpl
		: FormulaVarDao, IFormulaVarDesignController {

		public FormulaVarDesignControllerImpl()
			: base(ParamType.Local) {
		}

		public bool SaveFormulaVar(int taskId, ICollection<FormulaVarDefine> vars) {
			//先删除
			DeleteByTask(taskId);
			//然后再插入
			this.InsertFormulaVars(vars);
			return true;
		}
	}
}
