/*
 * Formats an exception and its InnerException chain as text, in a short form (type and message for
 * each link) or a detailed form that also adds stack traces. The public overloads check their
 * arguments, then delegate to private NoCheck loops that write to either a StringBuilder or a
 * TextWriter. The Print variants write to a given writer or to the console and finish with
 * WriteLine. Links are joined by a newline and "Caused by: ", and in the short form a
 * MultiInnersException link is formatted by its own ToSimple call.
 */
using System;
using System.IO;
using System.Text;

namespace CaltaFen.Nep
{
	public static class ExceptionExtensions
	{
		/// <summary>
		/// Read once and placed between links of the cause chain.
		/// </summary>
		private static readonly string NewLine = Environment.NewLine;

		/// <summary>
		/// 生成异常的简单信息。
		/// 异常的简单信息严格控制在一行。
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="e"/>为空引用。</exception>
		public static string ToSimple(this Exception e)
		{
			if (e == null) throw new ArgumentNullException("e");

			var msg = new StringBuilder();
			ToSimpleNoCheck(e, msg);
			return msg.ToString();
		}

		public static void ToSimple(this Exception e, StringBuilder eSimpleInfoContainer)
		{
			if (e == null) throw new ArgumentNullException("e");
			if (eSimpleInfoContainer == null) throw new ArgumentNullException("eSimpleInfoContainer");

			ToSimpleNoCheck(e, eSimpleInfoContainer);
		}

		public static void ToSimple(this Exception e, TextWriter textWriter)
		{
			if (e == null) throw new ArgumentNullException("e");
			if (textWriter == null) throw new ArgumentNullException("textWriter");

			ToSimpleNoCheck(e, textWriter);
		}

		/// <summary>
		/// 生成异常的详细信息。异常的详细信息可能会有多行。
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="e"/>为空引用。</exception>
		public static string ToDetail(this Exception e)
		{
			if (e == null) throw new ArgumentNullException("e");

			var msg = new StringBuilder();
			ToDetailNoCheck(e, msg);
			return msg.ToString();
		}

		public static void ToDetail(this Exception e, StringBuilder eDetailInfoContainer)
		{
			if (e == null) throw new ArgumentNullException("e");
			if (eDetailInfoContainer == null) throw new ArgumentNullException("eDetailInfoContainer");

			ToDetailNoCheck(e, eDetailInfoContainer);
		}

		public static void ToDetail(this Exception e, TextWriter textWriter)
		{
			if (e == null) throw new ArgumentNullException("e");
			if (textWriter == null) throw new ArgumentNullException("textWriter");

			ToDetailNoCheck(e, textWriter);
		}

		/// <summary>
		/// 打印异常的简单信息。
		/// 异常的简单信息严格控制在一行。 
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="e"/>为空引用。</exception>
		public static void PrintSimple(this Exception e)
		{
			if (e == null) throw new ArgumentNullException("e");

			// The ToSimple/ToDetail overloads add no trailing line break, but the Print overloads
			// end with one.
			ToSimpleNoCheck(e, Console.Out);
			Console.Out.WriteLine();
		}

		/// <summary>
		/// 打印异常的详细信息。异常的详细信息可能会有多行。
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="e"/>为空引用。</exception>
		public static void PrintDetail(this Exception e)
		{
			if (e == null) throw new ArgumentNullException("e");

			ToDetailNoCheck(e, Console.Out);
			Console.Out.WriteLine();
		}

		/// <summary>
		/// 打印异常的简单信息。
		/// 异常的简单信息严格控制在一行。
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="e"/>为空引用。</exception>
		/// <exception cref="ArgumentNullException"><paramref name="textWriter"/>为空引用。</exception>
		public static void PrintSimple(this Exception e, TextWriter textWriter)
		{
			if (e == null) throw new ArgumentNullException("e");
			if (textWriter == null) throw new ArgumentNullException("textWriter");

			ToSimpleNoCheck(e, textWriter);
			textWriter.WriteLine();
		}

		/// <summary>
		/// 打印异常的详细信息。异常的详细信息可能会有多行。
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="e"/>为空引用。</exception>
		/// <exception cref="ArgumentNullException"><paramref name="textWriter"/>为空引用。</exception>
		public static void PrintDetail(this Exception e, TextWriter textWriter)
		{
			if (e == null) throw new ArgumentNullException("e");
			if (textWriter == null) throw new ArgumentNullException("textWriter");

			ToDetailNoCheck(e, textWriter);
			textWriter.WriteLine();
		}

		/// <summary>
		/// Walks from e through each InnerException until one is null, writing the separator only
		/// between links, so the output never ends with a newline. For example, an IOException with
		/// message "a" wrapping a FormatException with message "b" gives "System.IO.IOException:
		/// a", a newline, then "Caused by: System.FormatException: b".
		/// </summary>
		private static void ToSimpleNoCheck(Exception e, TextWriter textWriter)
		{
			while (true)
			{
				var multiInners = e as MultiInnersException;
				if (multiInners != null)
				{
					// For a MultiInnersException, multiInners.ToSimple writes that link in place
					// of its type and message, and the loop still follows its InnerException
					// afterward.
					multiInners.ToSimple(textWriter);
				}
				else
				{
					textWriter.Write(e.GetType());
					textWriter.Write(": ");
					textWriter.Write(e.Message);
				}
				var innerException = e.InnerException;
				if (innerException == null) break;
				textWriter.Write(NewLine);
				textWriter.Write(@"Caused by: ");
				e = innerException;
			}
		}

		/// <summary>
		/// StringBuilder twin of the TextWriter loop above; the two must stay in step so the string
		/// and writer outputs match.
		/// </summary>
		private static void ToSimpleNoCheck(Exception e, StringBuilder stringBuilder)
		{
			while (true)
			{
				var multiInners = e as MultiInnersException;
				if (multiInners != null)
				{
					multiInners.ToSimple(stringBuilder);
				}
				else
				{
					stringBuilder.Append(e.GetType());
					stringBuilder.Append(": ");
					stringBuilder.Append(e.Message);
				}
				var innerException = e.InnerException;
				if (innerException == null) break;
				stringBuilder.Append(NewLine);
				stringBuilder.Append(@"Caused by: ");
				e = innerException;
			}
		}

		/// <summary>
		/// Unlike the short form, MultiInnersException gets no special case here. Each link's
		/// StackTrace goes on its own line after the message, and an exception that was never
		/// thrown has a null StackTrace, so it yields only its type and message.
		/// </summary>
		private static void ToDetailNoCheck(Exception e, TextWriter textWriter)
		{
			while (true)
			{
				textWriter.Write(e.GetType());
				textWriter.Write(": ");
				textWriter.Write(e.Message);
				var stackTrace = e.StackTrace;
				if (!string.IsNullOrEmpty(stackTrace))
				{
					textWriter.Write(NewLine);
					textWriter.Write(e.StackTrace);
				}
				var innerException = e.InnerException;
				if (innerException == null) break;
				textWriter.Write(NewLine);
				textWriter.Write(@"Caused by: ");
				e = innerException;
			}
		}

		/// <summary>
		/// StringBuilder twin of the detailed TextWriter loop.
		/// </summary>
		private static void ToDetailNoCheck(Exception e, StringBuilder stringBuilder)
		{
			while (true)
			{
				stringBuilder.Append(e.GetType());
				stringBuilder.Append(": ");
				stringBuilder.Append(e.Message);
				var stackTrace = e.StackTrace;
				if (!string.IsNullOrEmpty(stackTrace))
				{
					stringBuilder.Append(NewLine);
					stringBuilder.Append(e.StackTrace);
				}
				var innerException = e.InnerException;
				if (innerException == null) break;
				stringBuilder.Append(NewLine);
				stringBuilder.Append(@"Caused by: ");
				e = innerException;
			}
		}
	}
}
