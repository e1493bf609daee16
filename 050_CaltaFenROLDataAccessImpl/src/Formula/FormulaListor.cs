using System.Collections.Generic;
using com.miletra.expression.nodes;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Formula
{
	/// <summary>
	/// 获取公式公布反馈函数
	/// </summary>
	/// <param name="formula"></param>
	/// <param name="expressions"></param>
	public delegate void FormulaListor(FormulaDefine formula, List<Expression> expressions);
}
