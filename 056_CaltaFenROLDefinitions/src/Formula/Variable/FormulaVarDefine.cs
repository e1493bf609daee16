/*
 * Describes a formula variable: its upper-cased code, type, length, initialisation mode and
 * initial value text. It also turns a string into the expression library's typed data. A static
 * table maps each VariableType to a numeric data type code, which Datatypes exposes.
 * GetAbstractData is shared by InitAbstractVal and by subclasses such as CustomerFormulaVar, so
 * the same type and init-mode rules govern both the initial value and any later value.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;


namespace CaltaFen.ROL.Definitions.Formula.Variable
{
	/// <summary>
	/// 公式变量定义。
	/// </summary>
	public class FormulaVarDefine : BaseDefine
	{		
		#region
		/// <summary>
		/// Void has no entry in this table, so reading Datatypes for a Void variable throws
		/// KeyNotFoundException.
		/// </summary>
		private static readonly Dictionary<VariableType, int> _varToDataTypes = null;

		static FormulaVarDefine ()
		{
			_varToDataTypes = new Dictionary<VariableType, int> ( 4 );
			_varToDataTypes.Add ( VariableType.Currency, 6 );
			_varToDataTypes.Add ( VariableType.Int, 2 );
			_varToDataTypes.Add ( VariableType.DateTime, 14 );
			_varToDataTypes.Add ( VariableType.Bool, 4 );
			_varToDataTypes.Add ( VariableType.String, 3 );
		}
		#endregion

		#region
		private string _varCode;

		/// <summary>
		/// A new definition starts as Void, so Datatypes and GetAbstractData throw until VarType is
		/// set; InitVal stays null.
		/// </summary>
		public FormulaVarDefine ()
		{
			_varCode = string.Empty;
			VarType = VariableType.Void;
			FractionDigits = 0;
			VarLen = 0;
			InitType = VarInitType.Const;
			EnumIdNumber = 0;
			TaskId = 0;
		}

		public FormulaVarDefine ( FormulaVarDefine formulaVar )
		{
			// Upper-cases the code, matching the VarCode setter; a source whose code is null
			// throws NullReferenceException here.
			_varCode = formulaVar._varCode.ToUpper ();
			_ID = formulaVar._ID;
			Title = formulaVar.Title;
			VarType = formulaVar.VarType;
			FractionDigits = formulaVar.FractionDigits;
			VarLen = formulaVar.VarLen;
			InitType = formulaVar.InitType;
			EnumIdNumber = formulaVar.EnumIdNumber;
			TaskId = formulaVar.TaskId;
			InitVal = formulaVar.InitVal;
			UpdateTime = formulaVar.UpdateTime;
			ServerCode = formulaVar.ServerCode;
		}

		public string VarCode
		{
			get { return _varCode; }
			// Stores the code upper-cased, so "abc" becomes "ABC"; assigning null throws
			// NullReferenceException.
			set { _varCode = value.ToUpper (); }
		}

		public VariableType VarType { get; set; }

		public int FractionDigits { get; set; }

		/// <summary>
		/// 有关数据类型
		/// </summary>
		public int Datatypes
		{
			get { return _varToDataTypes[ VarType ]; }
		}

		/// <summary>
		/// 变量长度
		/// </summary>
		public int VarLen { get; set; }

		/// <summary>
		/// 变量初始化类型
		/// </summary>
		public VarInitType InitType { get; set; }
		
		public string InitVal { get; set; }

		/// <summary>
		/// 抽象数据对象。（定义者的初始数据）
		/// </summary>
		public com.miletra.expression.data.AbstractData InitAbstractVal
		{
			// Recomputed on every read from the current InitVal, InitType and VarType.
			get { return this.GetAbstractData ( InitVal ); }
		}

		/// <summary>
		/// 静态枚举的ID编号
		/// </summary>
		public int EnumIdNumber { get; set; }

		/// <summary>
		/// 公式变量对应的Task对象。如果是静态枚举或是帮助类的Task。
		/// </summary>
		public int TaskId { get; set; }

		protected com.miletra.expression.data.AbstractData GetAbstractData ( string value )
		{
			com.miletra.expression.data.AbstractData rtnValue = null;
			// TypeDefault ignores the given value and yields the NULL constant of the variable's
			// type.
			if ( InitType == VarInitType.TypeDefault )
			{
				switch ( VarType )
				{
					case VariableType.Int: rtnValue = new com.miletra.expression.data.IntData ( com.miletra.expression.data.IntData.NULL.AsInt ); break;
					case VariableType.Bool: rtnValue = com.miletra.expression.data.BoolData.valueOf ( com.miletra.expression.data.BoolData.NULL.AsBool ); break;
					case VariableType.String: rtnValue = new com.miletra.expression.data.StringData ( com.miletra.expression.data.StringData.NULL.AsString ); break;
					case VariableType.DateTime: rtnValue = new com.miletra.expression.data.DateTimeData ( com.miletra.expression.data.DateTimeData.NULL.AsDateTime ); break;
					case VariableType.Currency: rtnValue = new com.miletra.expression.data.CurrencyData ( com.miletra.expression.data.CurrencyData.NULL.AsCurrency ); break;
					default: throw new NotSupportedException ();
				}
				return rtnValue;
			}
			else
			{
				// Otherwise the text is parsed with Convert; for example, Int with "42" gives
				// IntData(42). Text that does not parse throws FormatException, and any type
				// without a case here, such as Void, throws NotSupportedException.
				switch ( VarType )
				{
					case VariableType.Int: rtnValue = new com.miletra.expression.data.IntData ( Convert.ToInt32 ( value ) ); break;
					case VariableType.Bool: rtnValue = com.miletra.expression.data.BoolData.valueOf ( Convert.ToBoolean ( value ) ); break;
					case VariableType.String: rtnValue = new com.miletra.expression.data.StringData ( value ); break;
					case VariableType.DateTime: rtnValue = new com.miletra.expression.data.DateTimeData ( Convert.ToDateTime ( value ) ); break;
					case VariableType.Currency: rtnValue = new com.miletra.expression.data.CurrencyData ( Convert.ToDecimal ( value ) ); break;
					default: throw new NotSupportedException ();
				}
				return rtnValue;
			}
		}

		public DateTime UpdateTime
		{
			get;
			set;
		}

		public string ServerCode
		{
			get;
			set;
		}
		#endregion
	}
}
