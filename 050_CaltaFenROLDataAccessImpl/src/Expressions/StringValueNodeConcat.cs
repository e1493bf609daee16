/*
 * Expression node that joins the string results of its child nodes with one space between each,
 * both when evaluated in memory and when written as SQL. In SQL, children whose result type is not
 * 2 are wrapped through Str's string conversion, and the separator depends on the database type.
 * Database type 4 wraps everything in a CONCAT call.
 */
using System;
using System.Text;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions.str;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;

namespace CaltaFen.ROL.DataAccess.Impl.Expressions
{
	public class StringValueNodeConcat: DynamicDataNode
	{
		private readonly Node[] _concatNodes;

		public StringValueNodeConcat( Node[] concatNodes )
		{
			_concatNodes = concatNodes;
		}


		public override int ChildCount
		{
			get
			{
				return _concatNodes.Length;
			}
		}

		public override Node GetChild( int index )
		{
			return _concatNodes[index];
		}

		public override int GetResultType()
		{
			return 2;
		}

		/// <summary>
		/// Children yielding "A", "B" and "C" give "A B C". An empty child array gives an empty
		/// string.
		/// </summary>
		public override AbstractData GetResult( ExprExecContext context )
		{
			string result="";
			for( int i = 0,count=_concatNodes.Length; i < count; i++ )
			{
				Node node = _concatNodes[i];
				result += node.GetResult(context).AsString;
				if (i < count - 1)
				{
					result += ' ';
				}
				
			}
			return new StringData(result);

		}

		/// <summary>
		/// Conversion is possible only when every child can be converted, and an empty array
		/// returns true.
		/// </summary>
		public override bool canConvertToSQL( int databaseType )
		{
			foreach (var variable in _concatNodes)
			{
				if (!variable.canConvertToSQL(databaseType))
				{
					return false;
				}
			}

			return true;
		}


		public override void generateSQLExpression(int databaseType, StringBuilder sqlBuffer, bool useNvlCalc, bool isAssign)
		{
			if (databaseType == 4)
			{
				sqlBuffer.Append(" CONCAT(");
			}
			for (int i = 0, count = _concatNodes.Length; i < count; i++)
			{
				Node node = _concatNodes[i];
				if (node.GetResultType() != 2)
				{
					Str.generateSTRExpression(databaseType, sqlBuffer, useNvlCalc, isAssign, node);
				}
				else
				{
					node.generateSQLExpression(databaseType, sqlBuffer, useNvlCalc, isAssign);
				}

				if (i < count - 1)
				{
					// Types 1 and 3 use ||, type 2 uses +, and type 4 separates CONCAT arguments.
					// Any other type throws, but only once there is a second child.
					switch (databaseType)
					{
						case 3:
							sqlBuffer.Append(" || ' ' || ");
							break;
						case 1:
							sqlBuffer.Append(" || ' ' || ");
							break;
						case 2:
							sqlBuffer.Append(" + ' ' + ");
							break;
						case 4:
							sqlBuffer.Append(", ' ', ");
							break;
						default:
							throw new InvalidOperationException("数据库类型不支持换成SQL");
					}
				}
			}
			if (databaseType == 4)
			{
				sqlBuffer.Append(") ");
			}
		}

		/// <summary>
		/// Joins the children's null tests with AND inside parentheses, so two children give (x AND
		/// y), and the whole concatenation tests as null only when every child does.
		/// </summary>
		public override void generateSQLIsNull( int databaseType, StringBuilder sqlBuffer, bool fixNvlCalcNull )
		{
			sqlBuffer.Append("(");
			for (int i = 0, count = _concatNodes.Length; i < count; i++)
			{
				if( i > 0 )
				{
					sqlBuffer.Append(" AND ");
				}
				Node node = _concatNodes[i];
				node.generateSQLIsNull(databaseType, sqlBuffer, fixNvlCalcNull);
			}
			sqlBuffer.Append(")");
		}
	}

}
