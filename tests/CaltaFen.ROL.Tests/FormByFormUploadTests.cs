/*
 * Checks two behaviours of the data-entry upload plug-in. The first test puts a Views proxy,
 * holding one task per run option, in place of the view-definitions factory's default instance. It
 * then requires UploadPlugin.CheckTaskUploadType and SystemParameterJudger to agree, task by task.
 * The second test switches HttpContext.Current between two fresh sessions and checks that what
 * ParamCacheManager's cache controller stored under the first session cannot be seen from the
 * second. Both tests restore the shared static they replaced in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Web;
using System.Web.SessionState;
using CaltaFen.ROL.DataState.UploadFlowJudger;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The upload plug-in of data entry (part 072, UploadPlugin): whether a task is submitted form
    /// by form is read from the task's run option, and must agree with the upload flow that the
    /// data state's SystemParameterJudger (part 053) gives for the same task; the tasks chosen in
    /// its reject dialog are kept for each user's session.
    /// </summary>
    public class FormByFormUploadTests
    {
        /// <summary>Answers the view definitions reads with tasks by id (any other call: null).</summary>
        private class Views : RealProxy
        {
            /// <summary>
            /// Tasks is keyed by task id. QueryTaskDefine looks tasks up here.
            /// </summary>
            public readonly Dictionary<int, TaskDefine> Tasks = new Dictionary<int, TaskDefine>();

            public Views(Type type) : base(type) { }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object result = null;
                if (call.MethodName == "GetRuntimeViewController")
                {
                    // GetRuntimeViewController answers with a new Views proxy for
                    // IRunTimeViewController that holds a copy of the tasks, so QueryTaskDefine
                    // works through either interface. Tasks added after this call are not in the
                    // copy.
                    var controller = new Views(typeof(IRunTimeViewController));
                    foreach (var t in Tasks) controller.Tasks.Add(t.Key, t.Value);
                    result = controller.GetTransparentProxy();
                }
                else if (call.MethodName == "QueryTaskDefine")
                {
                    TaskDefine task;
                    // An unknown id leaves task null, so the caller gets null rather than an
                    // exception.
                    Tasks.TryGetValue((int)call.Args[0], out task);
                    result = task;
                }
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void FormByFormUploadFollowsTheTaskRunOptionAsTheJudgerDoes()
        {
            // The run options TaskRunOptions names (整体/分表 填报, 上报, 追踪) and one it does not.
            int[] options = { 0, 1, 3, 4, 5, 7, 8, 13, 19, 20, 30 };
            var views = new Views(typeof(IViewDefinitionsManager));
            foreach (int option in options)
            {
                var task = new TaskDefine();
                // Each task's id is its option plus one, so id 1 carries option 0 and id 31
                // carries option 30. The loop below uses the same mapping.
                task.ID = option + 1;
                task.RunOptions = (TaskRunOptions)option;
                views.Tasks.Add(task.ID, task);
            }
            // DefaultInstance is private and static, so it is swapped through reflection. Code
            // that asks the factory for view definitions then reads these tasks. The finally block
            // puts the earlier value back so later tests see it again.
            FieldInfo field = typeof(ViewDefinitionsManagerFactory).GetField("DefaultInstance", BindingFlags.Static | BindingFlags.NonPublic);
            object before = field.GetValue(null);
            field.SetValue(null, views.GetTransparentProxy());
            try
            {
                var plugin = new UploadPlugin(null);
                var judger = new SystemParameterJudger();
                var byForm = new List<int>();
                foreach (int option in options)
                {
                    bool formByForm = plugin.CheckTaskUploadType(option + 1);
                    UploadFlowType flow = judger.GetUploadFlowType(new UploadFlowJudgeParameter(option + 1, "2026", "1001"));
                    // A task must count as form by form exactly when the judger gives any flow
                    // other than UploadWholly.
                    Assert.Equal(flow != UploadFlowType.UploadWholly, formByForm);
                    if (formByForm) byForm.Add(option);
                }
                // 分表填报(和上报), 追踪功能下分表填报和上报, each also with 单位和表之间不能看.
                Assert.Equal(new[] { 3, 4, 7, 8, 19, 20 }, byForm.ToArray());
            }
            finally
            {
                field.SetValue(null, before);
            }
        }

        /// <summary>
        /// Builds an HttpContext for a loopback request with a new in-process session under the
        /// given id and a 20-minute timeout, so each id acts as a separate signed-in user.
        /// </summary>
        private static HttpContext SignedInSession(string id)
        {
            var http = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(http, new HttpSessionStateContainer(id, new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            return http;
        }

        [Fact]
        public void TheTasksChosenInTheRejectDialogStayWithTheUserWhoChoseThem()
        {
            // HttpContext.Current is ambient state, so it is saved here and restored in finally.
            var previous = HttpContext.Current;
            try
            {
                HttpContext.Current = SignedInSession("first");
                var chosen = new List<CommonWebTableItem> { new CommonWebTableItem { Code = "900", Title = "task 900" } };
                ParamCacheManager.GetCacheController().SetSelectedParentTask(chosen);
                ParamCacheManager.GetCacheController().IsParent = true;

                // In a second session none of the first session's choices may show: ParentTasks
                // must read null and IsParent false.
                HttpContext.Current = SignedInSession("second");
                Assert.Null(ParamCacheManager.GetCacheController().ParentTasks);
                Assert.False(ParamCacheManager.GetCacheController().IsParent);
            }
            finally
            {
                HttpContext.Current = previous;
            }
        }
    }
}
