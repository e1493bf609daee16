using System;
using System.Linq;
using System.Text;

using com.miletra.expression.nodes;
using com.miletra.expression.executors;
using com.miletra.expression.data;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using com.miletra.expression.query;
using com.miletra.expression.functions.str;
using com.miletra.expression.tosql;

namespace CaltaFen.ROL.DataAccess.Impl.Expressions {
	/// <summary>
	/// Concatenates the string values of several lookup value nodes, separated by single spaces,
	/// either while evaluating or as SQL.
	/// </summary>
	public class LookupValueNodeConcat : DynamicDataNode {
		internal readonly LookupValueNode[] _concatNodes;
		public LookupValueNodeConcat(LookupValueNode[] concatNodes) {
			_concatNodes = concatNodes;
		}
		public override int ChildCount {
			get {
				return _concatNodes.Length;
			}
		}
		public override Node GetChild(int index) {
			return _concatNodes[index];
		}

		public override int GetResultType() {
			return ExprDataType.STRING;
		}
		/// <summary>
		/// Values A, B and C give "A B C"; an empty node array gives an empty string.
		/// </summary>
		public override AbstractData GetResult(ExprExecContext context) {
			string str = "";
			for (int i = 0, j = _concatNodes.Length; i < j; i++) {
				LookupValueNode node = _concatNodes[i];
				str += node.GetResult(context).AsString;
				if (i < j - 1) {
					str += ' ';
				}
			}
			return new StringData(str);
		}

        /// <summary>
        /// The concatenation is only convertible to SQL when every part is convertible.
        /// </summary>
        public override bool canConvertToSQL(int databaseType) {
			foreach(var node in this._concatNodes) {
				if (!node.canConvertToSQL(databaseType)) {
					return false;
				}
			}
			return true;
        }

        /// <summary>
        /// MySQL wraps the parts in CONCAT with comma-separated space literals; Oracle and type 3
        /// join them with ||, and SqlServer with +.
        /// </summary>
        public override void generateSQLExpression(int databaseType, StringBuilder sqlBuffer, bool useNvlCalc, bool isAssign) {
            if (databaseType == DatabaseType.MY_SQL) {
                sqlBuffer.Append(" CONCAT(");
            }
            for (int i = 0, j = _concatNodes.Length; i < j; i++) {
                LookupValueNode node = _concatNodes[i];
                // Parts that are not strings are wrapped in a string conversion, so SqlServer's +
                // concatenates instead of adding.
                if (node.GetResultType() != ExprDataType.STRING) {
                    Str.generateSTRExpression(databaseType, sqlBuffer, useNvlCalc, isAssign, node);
                } else {
                    node.generateSQLExpression(databaseType, sqlBuffer, useNvlCalc, isAssign);
                }
                if (i < j - 1) {
                    // An unsupported database type throws only when a separator is needed, so a
                    // single part never reaches this switch.
                    switch (databaseType) {
                        case DatabaseType.Oracle:
                            sqlBuffer.Append(" || ' ' || ");
                            break;
                        case DatabaseType.SqlServer:
                            sqlBuffer.Append(" + ' ' + ");
                            break;
                        case 3:
                            sqlBuffer.Append(" || ' ' || ");
                            break;
                        case DatabaseType.MY_SQL:
                            sqlBuffer.Append(", ' ', ");
                            break;
                        default:
                            throw new InvalidOperationException("数据库类型不支持换成SQL");
                    }
                }
            }
            if (databaseType == DatabaseType.MY_SQL) {
                sqlBuffer.Append(") ");
            }
        }

        /// <summary>
        /// The parts' null tests are joined with AND, so the whole value counts as null only when
        /// every part is null.
        /// </summary>
        public override void generateSQLIsNull(int databaseType, StringBuilder sqlBuffer, bool fixNvlCalcNull) {
            sqlBuffer.Append("(");
            for (int i = 0, j = _concatNodes.Length; i < j; i++) {
                if (i > 0) {
                    sqlBuffer.Append(" AND ");
                }
                LookupValueNode node = _concatNodes[i];
                node.generateSQLIsNull(databaseType, sqlBuffer, fixNvlCalcNull);
            }
            sqlBuffer.Append(")");
        }
	}
}
