using System;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Common.DownLoad;
using CaltaFen.ROL.UI.Common.Log;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// 089 LogWindowInfoService, the log windows' extension point: a LogWindowExtension registered
    /// under a flag is found by that flag (a new ILogWindowInfo each time) until it is unregistered;
    /// a later extension with the same flag does not replace the first.
    /// </summary>
    public class LogWindowRegistrationTests
    {
        public class FirstLog : ILogWindowInfo
        {
            public string GetUserName(IContext context, WindowUrlParams urlParams) { return "first"; }
            public DateTime OperStartTime(IContext context, WindowUrlParams urlParams) { return DateTime.MinValue; }
            public bool IsOperFinished(IContext context, WindowUrlParams urlParams) { return true; }
            public string OperFinishMsg(IContext context, WindowUrlParams urlParams) { return null; }
            public LogWindowDefine LogWindowDef { get { return null; } }
            public string GetOperLogInfos(IContext context, WindowUrlParams urlParams) { return null; }
            public DownloadUrlInfo LogDownLoadInfo(IContext context, WindowUrlParams urlParams) { return null; }
            public DownloadUrlInfo OtherFileDownLoadInfo(IContext context, WindowUrlParams urlParams) { return null; }
        }

        public class SecondLog : FirstLog { }

        [Fact]
        public void RegisteredLogWindowIsFoundByItsFlagUntilUnregistered()
        {
            var service = new LogWindowInfoService();
            var first = new LogWindowExtension("TestLogFlag", typeof(FirstLog));
            service.Register(typeof(LogWindowRegistrationTests).Assembly, first);
            // a later extension with the same flag does not replace the first
            service.Register(typeof(LogWindowRegistrationTests).Assembly, new LogWindowExtension("TestLogFlag", typeof(SecondLog)));

            ILogWindowInfo info = LogWindowInfoService.GetWindowLogInfo("TestLogFlag");
            Assert.IsType<FirstLog>(info);
            Assert.NotSame(info, LogWindowInfoService.GetWindowLogInfo("TestLogFlag"));
            Assert.Null(LogWindowInfoService.GetWindowLogInfo("OtherLogFlag"));

            service.UnRegister(typeof(LogWindowRegistrationTests).Assembly, first);
            Assert.Null(LogWindowInfoService.GetWindowLogInfo("TestLogFlag"));
        }
    }
}
