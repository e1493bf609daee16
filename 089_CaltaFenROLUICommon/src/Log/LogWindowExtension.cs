using System;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.UI.Common.Log
{
    /// <summary>
    /// Declared on an assembly to add a kind of log window: the flag the window's url names
    /// (LogWindowInfoFlag) and the ILogWindowInfo type that reads the log of that kind.
    /// LogWindowInfoService registers it when the assembly is loaded.
    /// </summary>
    public class LogWindowExtension : ExtensionAttribute
    {
        public LogWindowExtension(string logWindowInfoFlag, Type logWindowInfoType)
        {
            LogWindowInfoFlag = logWindowInfoFlag;
            LogWindowInfoType = logWindowInfoType;
        }

        public string LogWindowInfoFlag { get; private set; }

        public Type LogWindowInfoType { get; private set; }

        /// <summary>
        /// A new reader of the log for the flag; null when the flag is not this extension's.
        /// </summary>
        public ILogWindowInfo NewLogWindowInfo(string logWindowInfoFlag)
        {
            if (logWindowInfoFlag != LogWindowInfoFlag)
            {
                return null;
            }
            return (ILogWindowInfo)Activator.CreateInstance(LogWindowInfoType);
        }
    }
}
