/*
 * Appends trace text to one log file per day under Modules/DataInput/DataInput/ProcessTracerLog.
 * The base folder is the request's physical application path when a request exists, else the app
 * domain's base directory.
 */
using System;
using System.IO;
using System.Text;
using System.Web;

namespace CaltaFen.ROL.UI.DataInput {
    public class ProcessTracer
    {
        private static readonly object LockFlag = new object();

        public void WriteLogToFile(string logInfo)
        {
            string filepath = string.Empty;
            if (HttpContext.Current != null && HttpContext.Current.Request != null)
            {
                filepath = HttpContext.Current.Request.PhysicalApplicationPath;
            }
            else if (AppDomain.CurrentDomain.BaseDirectory != null)
            {
                filepath = AppDomain.CurrentDomain.BaseDirectory;
            }
            //全路径
            filepath = filepath + "/Modules/DataInput/DataInput/" + "ProcessTracerLog/";
            // CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(filepath))
            {
                Directory.CreateDirectory(filepath);
            }

            var subpath = filepath;
            // The name is the local date as yyyy-MM-dd followed by " ProcessInfo.txt", so a new
            // file starts after local midnight.
            var curpath = subpath + DateTime.Now.Date.ToString("yyyy-MM-dd") + " ProcessInfo.txt";
            //记录日志文件
            if (!File.Exists(curpath))
            {
                var fs = File.Create(curpath);
                fs.Close();
            }
                
            // The static lock serialises appends from all instances in this process; each entry is
            // written between two empty lines in the system default encoding.
            lock (LockFlag)
            {
                using (var fs = new FileStream(curpath, FileMode.Append))
                {
                    using (var sw = new StreamWriter(fs, Encoding.Default))
                    {
                        sw.WriteLine("");
                        sw.WriteLine(logInfo);
                        sw.WriteLine("");
                    }
                }
            }
        }
    }
}
