/*
 * Provides two helpers: one that ensures a path ends with a directory separator, and one that runs
 * an external program hidden, with redirected streams. Execute waits for the program to exit. In
 * its direct mode it returns the program's standard output. In its threaded mode it runs a fixed
 * command through cmd.exe on a separate STA thread, blocks until that thread ends and returns an
 * empty string.
 */
using System;
using System.Linq;
using System.Threading;

namespace CaltaFen.ROL.ImportAndExport.Common
{
    using System;
    using System.Diagnostics;
    using System.Threading;

    public class Win32Utils
    {
        /// <summary>
        /// The separator is appended only when missing; for example, C:\data becomes C:\data\ on
        /// Windows, while C:\data\ is returned unchanged. A null path throws.
        /// </summary>
        public static string IncludePathSeprator(string path)
        {
            if (!path.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                path = path + System.IO.Path.DirectorySeparatorChar.ToString();
            }
            return path;
        }
        public static String Execute(string exeName, string arguments, bool inThread)
        {
            Process proc = new Process();
            string retStr = "";
            if (inThread)
            {

                // The arguments parameter is ignored in this branch: cmd.exe runs a fixed command
                // line, and exeName serves only to supply the working directory.
                Thread thread = new System.Threading.Thread(delegate()
                {
                    proc.StartInfo.FileName = "cmd.exe";
                    proc.StartInfo.WorkingDirectory =System.IO.Path.GetDirectoryName(exeName);//导入任务在和控制文件一个目录
                    proc.StartInfo.Arguments = " /c sqlldr userid=USER/PASSWORD@dbhost_127.0.0.1 control=TEMP_SYS_TASK.ctl log=TEMP_SYS_TASK.log bad=TEMP_SYS_TASK.bad";
                    proc.StartInfo.UseShellExecute = false;
                    proc.StartInfo.RedirectStandardInput = true;
                    proc.StartInfo.RedirectStandardOutput = true;
                    proc.StartInfo.RedirectStandardError = true;

                    proc.StartInfo.CreateNoWindow = true;
                    proc.Start();
                    // Asynchronous reads drain both pipes so the child cannot block on a full
                    // buffer; nothing keeps what they read.
                    proc.BeginOutputReadLine();
                    proc.BeginErrorReadLine();
                    proc.WaitForExit();
                    proc.Close();

                });

                thread.IsBackground = true;
                // The apartment state must be set before Start; Join then makes the whole call
                // block until the child has exited.
                thread.SetApartmentState(System.Threading.ApartmentState.STA);
                thread.Start();
                thread.Join();

            }
            else
            {
                proc.StartInfo.FileName = exeName;
                proc.StartInfo.WorkingDirectory = System.IO.Path.GetDirectoryName(exeName);
                proc.StartInfo.Arguments = arguments;
                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.RedirectStandardInput = true;
                proc.StartInfo.RedirectStandardOutput = true;
                proc.StartInfo.RedirectStandardError = true;

                proc.StartInfo.CreateNoWindow = true;
                proc.Start();
                // Output is read fully before WaitForExit, so a full pipe cannot stall the child.
                // Standard error is drained asynchronously.
                proc.BeginErrorReadLine();
                retStr = proc.StandardOutput.ReadToEnd();
                proc.WaitForExit();
                proc.Close();
            }
            // This is always empty when inThread is true.
            return retStr;
        }
    }
}
