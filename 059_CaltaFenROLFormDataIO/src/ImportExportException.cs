using System;

namespace CaltaFen.ROL.FormDataIO
{
	/// <summary>
	/// ImportExport异常
	/// </summary>
	public class ImportExportException : System.Exception
	{
		/// <summary>
		/// 构造方法
		/// </summary>
		/// <param name="message">异常信息</param>
		public ImportExportException(string message)
			: base(message)
		{
		}
	}
}
