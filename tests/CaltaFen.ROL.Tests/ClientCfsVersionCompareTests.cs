using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using System.Windows.Forms;
using AxJQGridViewControl;
using CaltaFen.ROL.CFS.Service.Interfaces;
using CaltaFen.ROL.Client.CFS;
using CaltaFen.ROL.Client.CFS.Task.Task;
using CaltaFen.ROL.Client.CFS.View.CldCalc;
using com.miletra.grid;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// 029's segment report control (SegmentReportUserControl): its version compare takes the
    /// history and current versions from the segment report service and grays the cells that differ.
    /// </summary>
    public class ClientCfsVersionCompareTests
    {
        // The segment report service: answers the history and the current version of the report.
        private class SegmentService : RealProxy
        {
            public readonly List<string> Calls = new List<string>();
            public string History, Current;

            public SegmentService() : base(typeof(ISegmentReportHandler)) { }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                Calls.Add(call.MethodName);
                object result = call.MethodName == "GetHistorySegmentReport" ? new[] { History, "v1" }
                    : call.MethodName == "GetCurrentSegmentReport" ? new[] { Current, "v1" } : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        private static GridData Report(string lastCell)
        {
            GridData grid = new GridData(4, 7);
            grid.setCellData(2, 5, "10");
            grid.setCellData(3, 5, "20");
            grid.setCellData(2, 6, "30");
            grid.setCellData(3, 6, lastCell);
            return grid;
        }

        // Ticking "version compare": the history and current versions come from the service and the
        // cells where the shown report differs from them turn gray. (The control's designer needs
        // its .resx, which did not come with the part, so its fields are filled here by hand.)
        [Fact]
        public void VersionCompareGraysTheCellsThatDifferFromTheStoredVersions()
        {
            FieldInfo providerField = typeof(SegmentReportHandler).GetField("provider", BindingFlags.NonPublic | BindingFlags.Static);
            SegmentService service = new SegmentService { History = GridData.gridToBase64(Report("41")), Current = GridData.gridToBase64(Report("41")) };
            providerField.SetValue(null, service.GetTransparentProxy());
            try
            {
                AxJQGridView ax = new AxJQGridView();
                ax.CreateControl();
                ax.SetWebGrid(GridData.gridToBase64(Report("40")));

                SegmentReportUserControl control = (SegmentReportUserControl)FormatterServices.GetUninitializedObject(typeof(SegmentReportUserControl));
                GC.SuppressFinalize(control);
                Set(control, "jqgvSegmentReport", ax);
                Set(control, "chkVersionComopare", new CheckBox { Checked = true });
                Set(control, "_historyCompareCells", new Dictionary<Point, string[]>());
                typeof(SegmentReportUserControl).GetMethod("chkVersionComopare_CheckedChanged", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(control, new object[] { null, EventArgs.Empty });

                Assert.Equal(new[] { "GetHistorySegmentReport", "GetCurrentSegmentReport" }, service.Calls.ToArray());
                uint gray = GridViewHelper.ColorToUint(Color.Gray);
                Assert.Equal(gray, ax.GridData.GetCell(3, 6).BackColor);
                Assert.NotEqual(gray, ax.GridData.GetCell(2, 6).BackColor);
                Assert.NotEqual(gray, ax.GridData.GetCell(3, 5).BackColor);
            }
            finally
            {
                providerField.SetValue(null, null);
            }
        }

        private static void Set(object target, string field, object value)
        {
            typeof(SegmentReportUserControl).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }
    }
}
