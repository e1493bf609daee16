using System;

using com.miletra.expression;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.token;
using com.miletra.text;

namespace CaltaFen.ROL.DataAccess.Impl.Functions
{
	/// <summary>
	/// Row-number function GetRowNum(start, increment, format); the result is always a string.
	/// </summary>
	public class GetRowNumNode : FunctionNode
	{
		private int _current;
		private int _increment;
		private string _format;
		private bool _isShared;

		public GetRowNumNode(Token token, Function function)
			: base(token, function)
		{
		}

		/// <summary>
		/// 取参数
		/// </summary>
		/// <param name="queryRowStart">查询行序号起始值</param>
		public void ExtractParameters(int queryRowStart)
		{
			Node paraCurrent = parameters[0];
			Node paraIncrement = parameters[1];
			Node paraFormat = parameters[2];
			if (paraCurrent.ContainsDynamicData
				|| paraIncrement.ContainsDynamicData
				|| paraFormat.ContainsDynamicData)
			{
				// All three arguments must be constants, because they are evaluated once here with
				// a null context.
				throw new ExpressionException(Token, "函数GetRowNum的不支持变量参数");
			}

			_current = (ReferenceEquals(paraCurrent, VoidNode.Omitted) ? 1 : paraCurrent.GetResult(null).AsInt);
			_increment = (ReferenceEquals(paraIncrement, VoidNode.Omitted) ? 1 : paraIncrement.GetResult(null).AsInt);
			if (_increment == 0)
			{
				// An increment of 0 would repeat the same number, so it is forced to 1.
				_increment = 1;
			}
			_format = (ReferenceEquals(paraFormat, VoidNode.Omitted) ? null : paraFormat.GetResult(null).AsString);
			if (String.IsNullOrEmpty(_format))
			{
				_format = null;
			}
			else if ("0".Equals(_format))
			{
				_format = null; // 与默认结果一样，就不浪费时间去转换啦。
			}
			else if (!("A".Equals(_format) || "一".Equals(_format)))
			{
				// 格式 "大写"：A 显示（类似Excel中的列头名称），"小写"：一 显式（汉字数字）
				try
				{
					// Formatting 0 is a probe that rejects an invalid .NET numeric format string
					// at parse time instead of on each row.
					0.ToString(_format);
				}
				catch (Exception)
				{
					throw new ExpressionException(paraFormat.Token, "函数GetRowNum的的参数行号格式无效");
				}
			}

			// A negative queryRowStart means the numbering is shared and comes from an
			// IRowGenerator in the context.
			this._isShared = (queryRowStart < 0);
			if (!this._isShared)
			{
				// queryRowStart的使用者不会多线程并行计算。
				// 对普通简单报表，queryRowStart为1，num从1开始，
				// 对有展开区域的报表，展开时会生成多个查询，queryRowStart从上一个查询的最大序号基础上开始，
				// 对分类报表(可能有展开区域)，queryRowStart(0)=1, queryRowStart(1)=展开区域的总行数...
				// 对一个背靠背分类报表，第一个Executor的Ctx为简单ExprExecContext，其queryRowStart(1)另外设置
				_current = queryRowStart + _current - _increment;
			}
		}

        /// <summary>Determines the type of the expression result value of the node</summary>
        /// <returns>Type type of the result value, one of the constant values of DataType ClassUtil</returns>
        /// <seealso cref="ExprExecContext"/>
		public override int GetResultType()
		{
			return DataType.STRING;
		}

        /// <summary>Use calcContext using the nodes (abstract) expression execution result</summary>
        /// <param name="context">Computation-context instance, data provider</param>
        /// <returns>AbstractData/// expression execution of the implementation value</returns>
        /// <exception cref="ExpressionException">Cut for performance considerations, can be used to mark the calculation error RuntimeException instead</exception>
		public override AbstractData GetResult(ExprExecContext context)
		{
			int id;
			if (!_isShared)
			{
				// This path mutates node state, so it relies on evaluation being single-threaded,
				// as the comment above states.
				_current += _increment;
				id = _current;
			}
			else if (context is IRowGenerator)
			{
				id = ((IRowGenerator)context).GenerateRowNum(_current, _increment);
			} 
			else if (context.GlobalContext is IRowGenerator)
			{
				id = ((IRowGenerator)context.GlobalContext).GenerateRowNum(_current, _increment);
			}
			else
			{
				// With no generator available, every row gets 1.
				id = 1;
			}
			if (_format == null)
			{
				return new StringData(id.ToString());
			} 
			else if ("A".Equals(_format))
			{
				// 直接返回excel中的列头样式，比如输入26则输出字母Z，27则输出AA
				return new StringData(IntToAlphabetStr(id));
			} 
			else if ("一".Equals(_format))
			{
				// 直接返回汉字数字样式
				return new StringData(IntToChineseStr(id));
			} 
			else
			{
				return new StringData(id.ToString(_format));
			}
		}

        /// <summary>Used by the optimizer nodes, enabling the node to test the method under the current context cannot calculate a value</summary>
        /// <returns>Boolean If true, the node contains dynamic data, calculation context may only change the value of evaluation results. For example, a query node dynamic data, must return true</returns>
		public override bool ContainsDynamicData
		{
			get { return true; }
		}

        /// <summary>
        /// 返回一个int值对应的字母串（类似Excel中的列头名称），int值从1开始对应于大写字母A，
        /// 非正数则返回原int的字符.
        /// </summary>
        /// <param name="iv">int 字母对应的int</param>
        /// <returns>字母串</returns>
		public static string IntToAlphabetStr(int iv)
		{
			if (iv <= 0)
			{
				return iv.ToString();
			}

			// Excel支持的最大行数 1048576(2^20) 列数16384(2^14)
			// 按字母计算10位字母能表示的行数：26+26*26+...+26*26*26*26*26*26*26*26*26*26
			//                         = 26*(1+26+...+26*26*26*26*26*26*26*26*26)
			//                         = 26*(1+26)/(26-1)*(26^10-1)
			//                         >> 2^20*2^14
			// 24位字母大于2^64，可见10位字母可以表示超大量的行数了
			char[] cs = new char[10];
			// The characters are filled from the end, and hit ends up at the first used slot.
			int hit = cs.Length; // hint随着字符的确定不断减小，最后剩下的就是正确的结果数组范围
			while (iv > 0)
			{
				// Bijective base 26, which has no zero digit; subtracting 1 before the modulo and
				// the division makes 26 give Z and 27 give AA.
				char c = (char)(((iv - 1) % 26) + (int)'A');
				iv = (iv - 1) / 26;
				cs[--hit] = c;
			}
			return new String(cs, hit, cs.Length - hit);
		}

		/// <summary>
		/// 返回一个数值对应的汉字数字
		/// </summary>
		/// <param name="iv">数值</param>
		/// <returns>汉字数字</returns>
		public static string IntToChineseStr(long iv)
		{
			ChineseNumberFormat cna = new ChineseNumberFormat(false, 0);
			return cna.FormatLong(iv);
		}
	}
}
