using System;
using System.IO;
using System.Text;
using System.Threading;
using CaltaFen.ROL.DataTransfer.ErrorExplain;
using CaltaFen.ROL.TallaVo.Common;
using CaltaFen.ROL.TallaVo.Queue;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// JIO transfer (part 063): polling the NB converter for a task's status.
    /// </summary>
    public class TallaVoTests
    {
        [Fact]
        public void PollingWithoutNbProgramEndsAsNoResponseWithTheLoggedError()
        {
            // Poll interval 0 s, so the loop sends its first query at once.
            string tmpDir = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data"), "TmpFile");
            Directory.CreateDirectory(tmpDir);
            File.WriteAllText(Path.Combine(tmpDir, "UpLoadConfig.ini"), "[TaltalixConfig]\r\nSendQueryMsgTimeSpan=0\r\n", Encoding.Default);

            string order = "t5-" + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(TaltalixDownConst.TaltalixNbExeLogFolder);
            string log = Path.Combine(TaltalixDownConst.TaltalixNbExeLogFolder, order);
            File.WriteAllText(log, "ERR=表单T01不存在\r\nERR=单位1001无数据\r\n\r\nERR=ignored\r\n", Encoding.Default);
            try
            {
                var state = new TaltalixTaskJobState(DateTime.Now);
                var manager = new TaltalixTaskManager();

                // No NB window exists on this machine, so the first status query finds no process.
                manager.LoopQueryStatus(new TaskJobState(order, state), 60000);

                Assert.False(manager.IsOutTime);
                Assert.Equal((int)TaltalixTaskManager.TaltalixDeployStatus.NoResponse, state.ResultCode);
                Assert.StartsWith("由于后台程序无响应，导致失败，请重试，其任务号为：" + order + "！", state.CurrentMessage);
                Assert.Contains("表单T01不存在  单位1001无数据", state.CurrentMessage);
                Assert.DoesNotContain("ignored", state.CurrentMessage);
            }
            finally
            {
                File.Delete(log);
            }
        }

        /// <summary>
        /// The download's expression map (054 FmlMapByExcelCache) read from a spreadsheet that cannot
        /// be read: each lookup fails with the reading error, a later one from another thread too.
        /// </summary>
        [Fact]
        public void AnUnreadableExpressionMapFailsEachLookupWithoutLockingOutTheNext()
        {
            string folder = Path.Combine(Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data"), "TmpFile"), "TaltalixDownLoad");
            Directory.CreateDirectory(folder);
            string map = Path.Combine(folder, "FmlMap.xls");
            File.WriteAllText(map, "not a spreadsheet");
            try
            {
                string nbExpr;
                Exception first = Record.Exception(() => FmlMapByExcelCache.GetNbExprByRoExpr("[A1]", out nbExpr));
                Exception next = null;
                var other = new Thread(() => next = Record.Exception(() => FmlMapByExcelCache.GetNbExprByRoExpr("[A1]", out nbExpr))) { IsBackground = true };
                other.Start();

                Assert.True(other.Join(10000));
                Assert.NotNull(first);
                Assert.Equal(first.GetType(), next?.GetType());
            }
            finally
            {
                File.Delete(map);
            }
        }
    }
}
