/*
 * Unary expression node. It supports NOT, which returns a boolean, plus unary minus and plus.
 * Negation keeps the operand's numeric kind where it can. The SQL form wraps the operator and
 * operand in parentheses.
 */
using System;
using System.Text;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.token;

namespace com.miletra.expression.operators
{
    /// <summary>
    /// 一元运算：负号（-）、正号（+）与逻辑非（NOT，! 记为 NOT）。
    /// </summary>
    public class UnaryOperatorNode : Node
    {
        public UnaryOperatorNode(Token token, Node operand)
            : base(token)
        {
            Operand = operand;
        }

        [JsConstruct(0)]
        public string Operator
        {
            get { return Token.data; }
        }

        [JsConstruct(1)]
        public Node Operand { get; private set; }

        public override string JsType
        {
            get { return "UnaryOperatorNode"; }
        }

        public override int ChildCount
        {
            get { return 1; }
        }

        public override Node GetChild(int index)
        {
            if (index != 0)
                throw new ArgumentOutOfRangeException("index");
            return Operand;
        }

        public override int GetResultType()
        {
            // A sign keeps the operand's type. NOT is always BOOLEAN.
            return Operator == "NOT" ? DataType.BOOLEAN : Operand.GetResultType();
        }

        public override AbstractData GetResult(ExprExecContext exprExecContext)
        {
            AbstractData v = Operand.GetResult(exprExecContext);
            // Any operator other than NOT or + is treated as negation.
            if (Operator == "NOT")
                return BoolData.valueOf(!v.AsBool);
            // Unary plus returns the operand's value as is. A null is also returned unchanged
            // instead of being negated.
            if (Operator == "+" || v.isNull)
                return v;
            switch (v.dataType)
            {
                // INTEGER and CURRENCY stay in their own types. Every other type, including a date
                // or numeric string, is negated as double, so -"2" gives -2.0 when AsFloat parses
                // it.
                case DataType.INTEGER: return new IntData(-v.AsInt);
                case DataType.CURRENCY: return new CurrencyData(-v.AsCurrency);
                default: return new FloatData(-v.AsFloat);
            }
        }

        public override bool canConvertToSQL(int databaseType)
        {
            return Operand.canConvertToSQL(databaseType);
        }

        public override void generateSQLExpression(int databaseType, StringBuilder sqlBuffer, bool useNvlCalc, bool isAssign)
        {
            // NOT gets a trailing space, and a sign is written right before the operand, so -x
            // becomes (-x) and NOT x becomes (NOT x).
            sqlBuffer.Append('(').Append(Operator == "NOT" ? "NOT " : Operator);
            Operand.generateSQLExpression(databaseType, sqlBuffer, useNvlCalc, false);
            sqlBuffer.Append(')');
        }
    }
}
