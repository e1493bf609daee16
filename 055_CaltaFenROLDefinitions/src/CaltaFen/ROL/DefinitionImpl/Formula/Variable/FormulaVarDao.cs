/*
 * Gives callers a checked front end for formula variable definitions. Each public method rejects a
 * null or empty key or item with ArgumentNullException, then hands the work to one VarDbHelper.
 * That helper is built in the constructor for a context and for a ParamType that picks which table
 * set is read and written. SaveFormulaVar combines GetVar, InsertFormulaVar and UpdateFormulaVar,
 * and CreateFormulaVarDefine builds a new unsaved item with defaults. All methods are virtual, so
 * a subclass can change single steps.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions.Formula.Variable;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;

namespace CaltaFen.ROL.DefinitionImpl.Formula.Variable {
    public class FormulaVarDao : IFormulaVarDao {
        private IContext Context { get; set; }

        private VarDbHelper VarDbHelper { get; set; }

		private ParamType TblType { get; set; }

		/// <summary>
		/// The context is read from AppUtils.CurrentContext once, here, and kept for the object's
		/// life; without an argument the RunTime tables are used.
		/// </summary>
		public FormulaVarDao(ParamType tblType = ParamType.RunTime) {
			Context = AppUtils.CurrentContext;
			TblType = tblType;
			VarDbHelper = new VarDbHelper(Context, tblType);
        }

		public FormulaVarDao(IContext context,ParamType tblType) {
			Context = context;
            VarDbHelper = new VarDbHelper(Context, tblType);
        }

		public virtual int DeleteFormulaVar(string varcode, int taskid) {
			if (string.IsNullOrEmpty(varcode)) {
				throw new ArgumentNullException("varcode");
			}
			return VarDbHelper.Delete(varcode, taskid);
		}

		public virtual int DeleteFormulaVar(FormulaVarDefine formulaVar) {
			if (formulaVar == null) {
				throw new ArgumentNullException("formulaVar");
			}
			return VarDbHelper.Delete(formulaVar);
		}

		public virtual int DeleteByTask(int taskid) {
			return VarDbHelper.DeleteByTask(taskid);
		}

		public virtual int DeleteByVarId(int varid) {
			return VarDbHelper.DeleteVarById(varid);
		}

		public virtual ICollection<FormulaVarDefine> GetAllVars() {
			return VarDbHelper.GetAllVars();
		}

		public virtual FormulaVarDefine GetVar(string varCode, int taskid) {
			if (string.IsNullOrEmpty(varCode)) {
				throw new ArgumentNullException("varCode");
			}
			return VarDbHelper.GetVar(varCode, taskid);
		}

		/// <summary>
		/// Only builds the object in memory; nothing is stored until Insert or Save is called. The
		/// ID comes from the FORMULA_VAR sequence, and the item starts as type 常量 with initial
		/// value "0" and a fresh order string.
		/// </summary>
		public virtual FormulaVarDefine CreateFormulaVarDefine() {
			FormulaVarDefine fv = new FormulaVarDefine();
			fv.ID = CaltaFen.ROL.Definitions.ParamTableProvider.GetSeqValueForNext(ParamTableType.FORMULA_VAR);
            fv.VarType = VariableType.常量;
            fv.InitVal = "0";
            fv.Order = com.miletra.util.OrderGenerator.NewStringOrder();
			return fv;
		}

		public virtual ICollection<FormulaVarDefine> GetVarByCode(string varCode) {
			if (string.IsNullOrEmpty(varCode)) {
				throw new ArgumentNullException("varCode");
			}
			return VarDbHelper.GetVarByCode(varCode);
		}

		public virtual ICollection<FormulaVarDefine> GetVarByTask(int taskid) {
			return VarDbHelper.GetVarsByTask(taskid);
		}

		public virtual bool InsertFormulaVar(FormulaVarDefine varitem) {
			if (varitem == null) {
				throw new ArgumentNullException("varitem");
			}
			return VarDbHelper.Insert(varitem);
		}

		/// <summary>
		/// Insert-or-update keyed on VarCode and TaskId: an existing row for that pair leads to
		/// UpdateFormulaVar, and no row leads to InsertFormulaVar. An empty VarCode fails inside
		/// GetVar with an ArgumentNullException naming varCode.
		/// </summary>
		public virtual bool SaveFormulaVar(FormulaVarDefine varitem) {
			if (varitem == null) {
				throw new ArgumentNullException("varitem");
			}
			var item = GetVar(varitem.VarCode, varitem.TaskId);
			if (item == null) {
				return InsertFormulaVar(varitem);
			} else {
				return UpdateFormulaVar(varitem);
			}
		}

		public virtual bool UpdateFormulaVar(FormulaVarDefine varitem) {
			if (varitem == null) {
				throw new ArgumentNullException("varitem");
			}
			return VarDbHelper.Update(varitem);
		}

		public virtual int DeleteFormulaVars(ICollection<FormulaVarDefine> vars) {
			if (vars == null) {
				throw new ArgumentNullException("vars");
			}
			return VarDbHelper.Deletes(vars);
		}

		public virtual int InsertFormulaVars(ICollection<FormulaVarDefine> vars) {
			if (vars == null) {
				throw new ArgumentNullException("vars");
			}
			return VarDbHelper.Inserts(vars);
		}

		public virtual int SaveFormulaVars(ICollection<FormulaVarDefine> vars) {
			if (vars == null) {
				throw new ArgumentNullException("vars");
			}
			return VarDbHelper.Saves(vars);
		}

		public virtual int UpdateFormulaVars(ICollection<FormulaVarDefine> vars) {
			if (vars == null) {
				throw new ArgumentNullException("vars");
			}
			return VarDbHelper.Updates(vars);
		}

        public virtual FormulaVarDefine GetVarById(int varid) {
			return VarDbHelper.GetVarById(varid);
        }
    }
}
