/*
 * Static helpers append error text to UTF-8 log files under the application base directory.
 * WriteLog appends to a single err.log under a timestamp separator line. SaveErrLog writes into a
 * monthly folder (yyyyMM) and a daily file (yyyyMMdd), creating both when missing. Write errors
 * inside the try are swallowed, but each stream is opened before its try, so a failure to open the
 * file reaches the caller.
 */
using System;
using System.IO;

using System.Text;
namespace CaltaFen.ROL.Client.WinMain
{
	public class ErrorLog
	{
		/// <summary>
		/// 写入错误文件
		/// </summary>
		/// <param name="msg"></param>
		public static void WriteLog(string msg)
		{
			StreamWriter sw=new StreamWriter(AppDomain.CurrentDomain.BaseDirectory+"err.log",true,Encoding.UTF8);
			try
			{				
				sw.WriteLine("==============================="+DateTime.Now.ToString("M/d/yyyy hh:mm:ss tt")+"================================================");
				sw.WriteLine(msg);
			}
			catch
			{
				//  Catch any exception and do nothing
			}
			finally
			{
				sw.Close();
			}
		}
		/// <summary>
		/// 写入错误文件
		/// </summary>
		/// <param name="msgs"></param>
		public static void WriteLog(string[] msgs)
		{
			StreamWriter sw=new StreamWriter(AppDomain.CurrentDomain.BaseDirectory+"err.log",true,Encoding.UTF8);
			try
			{
				// This overload heads the block with the long date only, without a time of day.
				sw.WriteLine("==============================="+DateTime.Now.ToLongDateString()+"================================================");				
				foreach(string msg in msgs)sw.WriteLine(msg);
			}
			catch
			{
				//  Catch any exception and do nothing
			}
			finally
			{
				sw.Close();
			}
		}
		/// <summary>
		/// 保存错误日志
		/// </summary>
		/// <param name="errMsg"></param>
		public static void SaveErrLog(string errMsg)
		{
			string errdir=AppDomain.CurrentDomain.BaseDirectory +DateTime.Today.ToString("yyyyMM");
			if(!Directory.Exists(errdir))Directory.CreateDirectory(errdir);
			string errfile=errdir+@"\"+DateTime.Today.ToString("yyyyMMdd");
			if(!File.Exists(errfile))
			{
				// The empty file is created and closed first; the StreamWriter then appends to it.
				FileStream fs=File.Create(errfile);
				fs.Close();
			}
			StreamWriter sw=new StreamWriter(errfile,true,Encoding.UTF8);
			try
			{
				sw.WriteLine("=========="+DateTime.Now.ToLongDateString()+DateTime.Now.ToLongTimeString()+"==========");				
				sw.WriteLine(errMsg);
			}
			catch
			{
				//  Catch any exception and do nothing
			}
			finally
			{
				sw.Close();
			}
		}
	}
}
