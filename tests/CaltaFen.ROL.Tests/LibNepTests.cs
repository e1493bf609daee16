/*
 * Runs the Nep platform through AppUtilx.ExecProcedure. Each test first calls EnsureStarted, so
 * the application is started at most once per process. Work then runs inside procedure callbacks
 * that copy values out to locals, and those are asserted only after the call returns. The session
 * tests show that each call gets its own session, and a login made in one does not reach the next.
 * The async test runs two work items on the context and joins them. The tree test builds on a pool
 * thread under a time limit, so a hang fails the test instead of blocking the run.
 */
using System;
using System.Threading.Tasks;
using CaltaFen.Nep;
using CaltaFen.Nep.Async;
using CaltaFen.Nep.Special;
using CaltaFen.Nep.Util;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The Nep platform (parts 015 and 017): the application started once, work run in a throwaway
    /// session (AppUtilx), the login kept on the session, and async work run on the work manager.
    /// </summary>
    public class LibNepTests
    {
        /// <summary>
        /// Gate and _started are static, so every instance xUnit creates for this class shares one
        /// start-up. The lock keeps two tests running in parallel from both calling
        /// DoApplicationStart.
        /// </summary>
        private static readonly object Gate = new object();
        private static bool _started;

        private static void EnsureStarted()
        {
            // Called on every entry, before the lock and the start check, so the client
            // configuration is chosen even when the application was already started.
            TestConfig.UseClientConfig();
            lock (Gate)
            {
                if (!_started)
                {
                    try
                    {
                        // A second start in the same process throws ObjectAlreadyExistsException.
                        // The catch swallows it, and the application that is already running is
                        // used.
                        AppUtils.DoApplicationStart(null, context => { });
                    }
                    catch (ObjectAlreadyExistsException)
                    {
                        // another test class started the application first
                    }
                    // Set on both the started and the already-started path, so no later test tries
                    // the start again.
                    _started = true;
                }
            }
        }

        [Fact]
        public void ExecProcedure_RunsEachCallInItsOwnSession_WithItsOwnLogin()
        {
            EnsureStarted();
            // Values are copied out of the callbacks and checked only after each procedure has
            // returned.
            string firstId = null, firstName = null, secondId = null, secondName = null;

            AppUtilx.ExecProcedure(ctx =>
            {
                firstId = ctx.Session.SessionId;
                ctx.Session.Login("alice");
                firstName = ctx.Session.GetLoginName();
            });
            AppUtilx.ExecProcedure(ctx =>
            {
                secondId = ctx.Session.SessionId;
                secondName = ctx.Session.GetLoginName();
            });

            // The second call's different id and empty login name show that the first login stayed
            // with the first session.
            Assert.StartsWith("APPUTILX_", firstId);
            Assert.Equal("alice", firstName);
            Assert.NotEqual(firstId, secondId);
            // A session with nobody logged in reports an empty string, not null.
            Assert.Equal(string.Empty, secondName);
        }

        [Fact]
        public void Session_LogoffReturnsTheName_AndEmptyLoginIsRefused()
        {
            EnsureStarted();
            string removed = null, after = null, again = null;
            Exception refused = null;

            AppUtilx.ExecProcedure(ctx =>
            {
                ctx.Session.Login("bob");
                removed = ctx.Session.Logoff();
                after = ctx.Session.GetLoginName();
                // A second Logoff with nobody logged in returns an empty string. Record.Exception
                // keeps the refusal of an empty name so it can be checked outside the session.
                again = ctx.Session.Logoff();
                refused = Record.Exception(() => ctx.Session.Login(""));
            });

            Assert.Equal("bob", removed);
            Assert.Equal(string.Empty, after);
            Assert.Equal(string.Empty, again);
            Assert.IsType<ArgumentException>(refused);
        }

        [Fact]
        public void AsyncDo_RunsTheWorkAndGivesItsResult_OrItsError()
        {
            EnsureStarted();
            int result = 0;
            AsyncState okState = null, failedState = null;
            Exception failure = null;

            AppUtilx.ExecProcedure(ctx =>
            {
                // The overload with an argument passes 21 as a and gives a typed handle, so Result
                // is 21 * 2 = 42. The overload without one gives an untyped handle that exposes
                // only State and Exception.
                IAsyncHandle<int> ok = ctx.AsyncDo((c, a) => a * 2, 21);
                IAsyncHandle failed = ctx.AsyncDo(c => { throw new InvalidOperationException("boom"); });
                // Waits on both handles, with a limit of 10000, before their State, Result and
                // Exception are read.
                ctx.Join(10000, ok, failed);
                result = ok.Result;
                okState = ok.State;
                failedState = failed.State;
                failure = failed.Exception;
            });

            Assert.Equal(42, result);
            Assert.Equal(AsyncState.Completed, okState);
            Assert.Equal(AsyncState.Error, failedState);
            Assert.NotNull(failure);
            // ToString is searched rather than Message, so the check holds whether the thrown
            // exception comes back as it is or wrapped.
            Assert.Contains("boom", failure.ToString());
        }

        [Fact]
        public void BuildLinkedTree_MovesALastRootRecordUnderItsLaterParent()
        {
            // key|parent key: C comes before its parent P, and is the last record left at the root
            string[] records = { "R|", "C|P", "P|R" };
            // The key is the text before the bar and the parent key the text after it, so R's
            // empty parent key leaves it at the root. Building runs on a pool thread so the Wait
            // below can fail the test after 10 seconds.
            Task<LinkedTreeNode<string>> build = Task.Run(() => TreeHelper.BuildLinkedTree<string, string>(records,
                r => r.Split('|')[0], r => r.Split('|')[1]));

            Assert.True(build.Wait(TimeSpan.FromSeconds(10)), "the tree was not built");
            LinkedTreeNode<string> root = build.Result;
            // Expected shape: the root holds R, R holds P, and P holds C, a single chain, although
            // C was read before P.
            Assert.Equal(1, root.ChildCount);
            LinkedTreeNode<string> r1 = root.TheFirstChild;
            Assert.Equal("R|", r1.Data);
            Assert.Equal(1, r1.ChildCount);
            Assert.Equal("P|R", r1.TheFirstChild.Data);
            Assert.Equal("C|P", r1.TheFirstChild.TheFirstChild.Data);
        }
    }
}
