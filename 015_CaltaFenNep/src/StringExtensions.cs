using System.Globalization;

namespace CaltaFen.Nep
{
	/// <summary>
	/// Formatting helpers on strings.
	/// </summary>
	public static class StringExtensions
	{
		/// <summary>
		/// string.Format with this string as the format: "{0}：{1}".FormatWith(a, b).
		/// </summary>
		public static string FormatWith(this string format, params object[] args)
		{
			return string.Format(CultureInfo.CurrentCulture, format, args);
		}
	}
}
