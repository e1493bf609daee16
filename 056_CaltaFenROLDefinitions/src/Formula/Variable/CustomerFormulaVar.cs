/*
 * A formula variable that also carries a current value as expression data. The value starts as the
 * null value for the variable's type, and each string assigned to it is converted by the base
 * GetAbstractData rules.
 */
namespace CaltaFen.ROL.Definitions.Formula.Variable
{
	/// <summary>
	/// 用户定义的公式。
	/// </summary>
	public class CustomerFormulaVar : FormulaVarDefine
	{

		#region
		private com.miletra.expression.data.AbstractData _abStractData;

		public CustomerFormulaVar () : base ()
		{
			// VarType is still Void here, and Datatypes has no entry for Void, so the null value
			// is requested with code 0 directly.
			_abStractData = com.miletra.expression.data.AbstractData.getNullValue ( 0 );
		}

		public CustomerFormulaVar ( FormulaVarDefine formulaVar ) : base ( formulaVar )
		{
			_abStractData = com.miletra.expression.data.AbstractData.getNullValue ( formulaVar.Datatypes );
		}

		public CustomerFormulaVar ( CustomerFormulaVar formulaVar )
			: base ( formulaVar )
		{
			// The copy shares the same value object as the source.
			_abStractData = formulaVar._abStractData;
		}	

		public string Value
		{
			get { return _abStractData.ToString (); }
			// When InitType is TypeDefault, the assigned string is ignored and the type's NULL
			// value is stored instead.
			set { _abStractData = GetAbstractData ( value ); }
		}

		public com.miletra.expression.data.AbstractData AbstractValue
		{
			get { return _abStractData; }
		}
		#endregion
	}
}
