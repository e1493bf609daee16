/*
 * Checks two com.miletra pieces: the workflow bridge's timers and the round trip of print
 * settings. CountingAction is the IThreadRunnable the timers call. Its counter is raised with
 * Interlocked and read with Volatile, because the timer runs it on another thread than the test.
 * The timer test polls instead of waiting a fixed time, then cancels and checks that the count
 * stops moving. The print tests encode a PrintLablesData to base64 and decode it back, and give
 * the byte reader bytes without the record flag.
 */
using System.Threading;
using CaltaFen.ROL.Definitions;
using com.miletra.dna.workflow.bridge;
using com.miletra.grid;
using com.miletra.io;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Print settings (part 056) saved to the tagged record stream and read back, through the
    /// Java-order reader/writer, the BIFF records and the label list of com.miletra; the workflow
    /// engine's timers (part 100) run through its default timer runner.
    /// </summary>
    public class MiletraCoreTests
    {
        private sealed class CountingAction : IThreadRunnable
        {
            private int _count;

            public int Count
            {
                get { return Volatile.Read(ref _count); }
            }

            public void Run()
            {
                Interlocked.Increment(ref _count);
            }
        }

        [Fact]
        public void WorkflowTimerRunsOnceAfterItsDelayOrRepeatsUntilCancelled()
        {
            CountingAction once = new CountingAction();
            CountingAction repeated = new CountingAction();

            // The call with one number runs its action once; the one with two numbers keeps
            // running it until cancelTimer.
            BridgeManager.scheduleTimer(once, 20);
            BridgeManager.scheduleTimer(repeated, 10, 20);
            // Polls up to 250 times at 20 ms, about 5 seconds, and stops as soon as the repeating
            // action has run three times.
            for (int i = 0; i < 250 && repeated.Count < 3; i++)
            {
                Thread.Sleep(20);
            }
            Thread.Sleep(100);
            // cancelTimer takes no argument and stops the repeating action. The 60 ms pause lets a
            // run already under way land before the count is sampled, and the 150 ms that follow
            // would show any run that still came.
            BridgeManager.cancelTimer();
            Thread.Sleep(60);
            int afterCancel = repeated.Count;
            Thread.Sleep(150);

            // Exactly 1 shows the one-shot action did not repeat during the whole wait.
            Assert.Equal(1, once.Count);
            Assert.True(afterCancel >= 3);
            Assert.Equal(afterCancel, repeated.Count);
        }

        [Fact]
        public void PrintSettingsComeBackFromTheirBase64Records()
        {
            PrintLablesData data = new PrintLablesData();
            data.PaperSize = "A4横向";
            data.PaperDirection = PaperDirection.pd_Vert;
            data.TEdge = 10;
            data.LEdge = 20;
            data.Redge = 30;
            data.BEdge = 40;
            // The default labels are copied one by one. The asserts below expect five of them: the
            // first at font size 26 and bold, the second at position 3.
            LabelItems defaults = PrintLablesData.CreateDefaultLabelItems();
            for (int i = 0; i < defaults.size(); i++)
            {
                data.Labels.add(defaults.get_Renamed(i));
            }

            // Settings go to base64 text and come back as a new object through base64ToPrintData.
            PrintLablesData back = PrintLablesData.base64ToPrintData(PrintLablesData.PrintDataToBase64(data));

            Assert.Equal("A4横向", back.PaperSize);
            Assert.Equal(PaperDirection.pd_Vert, back.PaperDirection);
            Assert.Equal(new[] { 10, 20, 30, 40 }, new[] { back.TEdge, back.LEdge, back.Redge, back.BEdge });
            Assert.Equal(5, back.Labels.size());
            Assert.Equal("{#RPTMAINTITLE}", back.Labels.get_Renamed(0).Expression);
            Assert.Equal(26, back.Labels.get_Renamed(0).Font.Size);
            Assert.True(back.Labels.get_Renamed(0).Font.Bold);
            Assert.Equal("编制单位：{[sys_unittitle]}", back.Labels.get_Renamed(1).Expression);
            Assert.Equal(3, back.Labels.get_Renamed(1).Position);
        }

        [Fact]
        public void BytesWithoutTheRecordFlagAreRejected()
        {
            // 64 bytes all set to the character x carry no record flag, so the reader must throw
            // StreamException.
            byte[] bytes = new byte[64];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = (byte)'x';
            }

            Assert.Throws<StreamException>(() => PrintLablesData.BytesToPrintLablesData(bytes));
        }
    }
}
