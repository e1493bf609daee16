using System;
using System.Collections.Generic;
using CaltaFen.ROL.BLL.MultiDimInput;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Common.Wizard.Msg;
using CaltaFen.ROL.UI.Model;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// 089's wizard timer as a wizard page runs it: the wizard starts polling a job, the client
    /// ticks, the wizard is told which job is up; an interval of -1 stops the polling.
    /// </summary>
    public class WizardAndCopyChildDataTests
    {
        [Fact]
        public void WizardTimerPollsTheJobTheWizardStarted()
        {
            var domain = new ModelDomain(WizardTimerModel.DefaultTimerDomainId);
            var timer = (WizardTimerModel)domain.CreateModel(typeof(WizardTimerModel));
            timer.OnLoad(null);
            var ticks = new List<MsgTimerIsUp>();
            domain.Register<MsgTimerIsUp>((sender, msg) => ticks.Add(msg));

            var job = Guid.NewGuid();
            domain.SendMessage(new MsgTimerStartEnd(2000, job));
            var provider = timer.Provider;
            Assert.Equal(2000, provider.Interval);
            Assert.Equal(job.ToString(), provider.Guid);

            // The client keeps the guid and its own interval between ticks and calls Interval.
            provider.TimeInterval = 2000;
            timer.Interval();
            Assert.Single(ticks);
            Assert.Equal(job, ticks[0]._Guid);
            Assert.Equal(2000, ticks[0].TimeInterval);

            domain.SendMessage(new MsgTimerStartEnd(-1));
            Assert.Equal(-1, provider.Interval);
            Assert.Equal(Guid.Empty.ToString(), provider.Guid);
        }

        /// <summary>A wizard whose step results are compared as WizardForm compares them.</summary>
        private class ComparingWizard : WizardForm
        {
            public bool Changed(object oldValue, object newValue)
            {
                TotalStepNum = 1;
                SaveResult(-1, new WizardParam { WizardTitle = "WizardAndCopyChildDataTests" });
                return IsStepResultChange(oldValue, newValue, 0);
            }
        }

        /// <summary>
        /// A wizard with no equality delegate of its own: a step submitted again with the same value
        /// is unchanged, with another value it is changed.
        /// </summary>
        [Fact]
        public void WizardStepResultCountsAsChangedOnlyWhenItDiffers()
        {
            var previous = System.Web.HttpContext.Current;
            try
            {
                var http = new System.Web.HttpContext(new System.Web.HttpRequest("", "http://127.0.0.1/", ""), new System.Web.HttpResponse(new System.IO.StringWriter()));
                System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(http, new System.Web.SessionState.HttpSessionStateContainer("s",
                    new System.Web.SessionState.SessionStateItemCollection(), new System.Web.HttpStaticObjectsCollection(), 20, true,
                    System.Web.HttpCookieMode.UseCookies, System.Web.SessionState.SessionStateMode.InProc, false));
                System.Web.HttpContext.Current = http;
                var wizard = (ComparingWizard)new ModelDomain("WizardAndCopyChildDataTests").CreateModel(typeof(ComparingWizard));

                Assert.False(wizard.Changed("2026", "2026"));
                Assert.True(wizard.Changed("2026", "2027"));
            }
            finally
            {
                System.Web.HttpContext.Current = previous;
                TestConfig.UseClientConfig();
            }
        }

        [Fact]
        public void CopyChildDataIsRefusedOnlyForAFormWithDimensionItems()
        {
            // The form selector holds an empty dimension list for a normal form; the multi-dimension
            // check comes before the others (here the missing context).
            var copy = new CopyChildrendData();
            string reason;
            Assert.False(copy.IsCopyFunctionEnable(null, null, null, 900, "2026Y", "", true, new List<MultiDimItem>(), out reason));
            Assert.Equal("context为空", reason);
            Assert.False(copy.IsCopyFunctionEnable(null, null, null, 900, "2026Y", "", true, new List<MultiDimItem> { new MultiDimItem() }, out reason));
            Assert.Equal("表单为多维度表单", reason);
        }
    }
}
