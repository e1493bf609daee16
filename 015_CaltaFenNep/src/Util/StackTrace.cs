using System;
using System.Diagnostics;
using System.IO;

namespace CaltaFen.Nep.Util
{
	/// <summary>
	/// 提供栈踪迹的操作的类型。
	/// </summary>
	public static class StackTrace
	{
		/// <summary>
		/// Length of the separator trimmed from the end of trace strings, for example 2 for "\r\n".
		/// </summary>
		private static readonly int NewLineLength = Environment.NewLine.Length;

		private static void InternalPrint(TextWriter textWriter, bool needFileInfo)
		{
			// Skips 2 frames, InternalPrint and the public Print overload, so the trace starts at
			// Print's caller.
			textWriter.Write(new System.Diagnostics.StackTrace(2, needFileInfo));
		}

		/// <summary>
		/// 将当前的栈踪迹打印到标准输出缓冲流中。
		/// </summary>
		/// <remarks>
		/// <para>该方法的行为等同于调用方法<see cref="Print(System.IO.TextWriter, bool)"/>，
		/// 参数值为：
		/// </para>
		/// <para>
		/// <c>textWriter</c> == <c><see cref="Console.Out"/></c> ，<br/>
		/// <c>needFileInfo</c> == <c>true</c>。
		/// </para>
		/// </remarks>
		public static void Print()
		{
			InternalPrint(Console.Out, true);
		}

		/// <summary>
		/// 将当前的栈踪迹打印到标准输出缓冲流中。
		/// </summary>
		/// <param name="needFileInfo">该参数的值等同于调用此对象的所有包含该参数的方法的参数。</param>
		/// <seealso cref="Print()"/>
		/// <seealso cref="Print(System.IO.TextWriter, bool)"/>
		/// <seealso cref="Print(System.IO.TextWriter)"/>
		public static void Print(bool needFileInfo)
		{
			InternalPrint(Console.Out, needFileInfo);
		}

		/// <summary>
		/// 将当前的栈踪迹打印到指定的输出对象中。
		/// </summary>
		/// <param name="textWriter">该参数的值等同于调用此对象的所有包含该参数的方法的参数。</param>
		/// <seealso cref="Print()"/>
		/// <seealso cref="Print(System.IO.TextWriter, bool)"/>
		/// <seealso cref="Print(bool)"/>
		public static void Print(TextWriter textWriter)
		{
			if (textWriter == null)
			{
				throw new ArgumentNullException("textWriter");
			}

			InternalPrint(textWriter, true);
		}

		/// <summary>
		/// 将当前的栈踪迹打印到指定的输出对象中。
		/// </summary>
		/// <param name="textWriter">期望打印的目标对象，该对象的值不能为空引用。</param>
		/// <param name="needFileInfo">指示是否需要输出源码信息的标志。</param>
		/// <exception cref="ArgumentNullException">当期望打印的目标对象为空引用时会引发该异常。</exception>
		/// <remarks>
		/// 支持类型<see cref="TextWriter"/>的不同类型的实例，如<see cref="Console.Out"/>。或使用
		/// <see cref="StreamWriter"/>对象时，可根据需要自行决定关闭和释放掉内部包装的资源，并不支持流式调用。
		/// </remarks>
		public static void Print(TextWriter textWriter, bool needFileInfo)
		{
			if (textWriter == null)
			{
				throw new ArgumentNullException("textWriter");
			}

			InternalPrint(textWriter, needFileInfo);
		}

		/// <summary>
		/// 将栈踪迹转换成字符串并输出栈踪迹。
		/// </summary>
		/// <param name="needFileInfo">该参数的值等同于调用此对象的所有包含该参数的方法的参数。</param>
		/// <returns>过程执行后返回栈踪迹信息已转换为字符串的新字符串对象。</returns>
		/// <seealso cref="ToString(bool, int)"/>
		public static string ToString(bool needFileInfo)
		{
			// Skips 1 frame, this method, so the trace starts at the caller. The trailing newline
			// that StackTrace.ToString appends is dropped.
			var trimString = new System.Diagnostics.StackTrace(1, needFileInfo).ToString();
			if (trimString.EndsWith(Environment.NewLine))
			{
				trimString = trimString.Remove(trimString.Length - NewLineLength, NewLineLength);
			}

			return trimString;
		}

		/// <summary>
		/// 将栈踪迹转换成字符串并输出栈踪迹。
		/// </summary>
		/// <param name="needFileInfo">该参数的值等同于调用此对象的所有包含该参数的方法的参数。</param>
		/// <param name="skipFrames">要跳过的栈帧数，该值不能为负数。</param>
		/// <returns>过程执行后返回栈踪迹信息已转换为字符串的新字符串对象。</returns>
		/// <exception cref="ArgumentOutOfRangeException">当指定的栈踪迹跳过的栈帧数为负数时引发。</exception>
		/// <seealso cref="ToString(bool)"/>
		public static string ToString(bool needFileInfo, int skipFrames)
		{
			if (skipFrames < 0)
			{
				throw new ArgumentOutOfRangeException("skipFrames", skipFrames, "指定的参数值为负数了。");
			}

			// skipFrames is added to the 1 frame for this method. Zero therefore behaves like
			// ToString(bool).
			var trimString = new System.Diagnostics.StackTrace(1 + skipFrames, needFileInfo).ToString();
			if (trimString.EndsWith(Environment.NewLine))
			{
				trimString = trimString.Remove(trimString.Length - NewLineLength, NewLineLength);
			}

			return trimString;
		}

		/// <summary>
		/// 获取栈踪迹对象。
		/// </summary>
		/// <param name="needFileInfo">该参数的值等同于调用此对象的所有包含该参数的方法的参数。</param>
		/// <returns>过程执行后返回一个栈踪迹对象。</returns>
		public static System.Diagnostics.StackTrace Get(bool needFileInfo)
		{
			// Skips this method so the first frame is the caller.
			return new System.Diagnostics.StackTrace(1, needFileInfo);
		}
	}
}
