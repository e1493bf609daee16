/*
 * Checks that a context's ROLContext follows its session. After one shared application start, a
 * single procedure logs in, reads the ROLContext twice, runs an action as another user, then logs
 * off and logs in as a different user. The asserts afterwards compare the objects captured at each
 * step.
 */
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.Nep.Special;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// CaltaFen.Nep.Context (part 017): the ROLContext of the logged-in user, kept while the user
    /// stays, rebuilt when the login changes, and switched for a temporary user.
    /// </summary>
    public class RolContextTests
    {
        /// <summary>
        /// Sets the client config, then tries the start; a second start throws
        /// ObjectAlreadyExistsException, which is swallowed so the already running application is
        /// used.
        /// </summary>
        internal static void EnsureStarted()
        {
            TestConfig.UseClientConfig();
            try
            {
                AppUtils.DoApplicationStart(null, context => { });
            }
            catch (ObjectAlreadyExistsException)
            {
                // another test class started the application first
            }
        }

        [Fact]
        public void GetRolContext_FollowsTheLogin_AndTheTemporaryUser()
        {
            EnsureStarted();
            // The context exists only inside ExecProcedure, so each result is copied out to a
            // local and asserted after the procedure returns.
            ROLContext first = null, again = null, inTemp = null, afterTemp = null, changed = null;
            string tempLogin = null;

            AppUtilx.ExecProcedure(ctx =>
            {
                ctx.Session.Login("alice");
                first = ctx.GetRolContext();
                again = ctx.GetRolContext();
                ctx.UsingAnotherUserDoAction("bob", c =>
                {
                    tempLogin = c.GetLoginName();
                    inTemp = c.GetRolContext();
                });
                afterTemp = ctx.GetRolContext();
                ctx.Session.Logoff();
                ctx.Session.Login("carol");
                changed = ctx.GetRolContext();
            });

            Assert.Equal("alice", first.UserName);
            // Assert.Same, not Equal: a second read for an unchanged login gives back the very
            // same object.
            Assert.Same(first, again);
            Assert.Equal("bob", tempLogin);
            Assert.Equal("bob", inTemp.UserName);
            Assert.True(inTemp.IsTemp);
            // Running as the temporary user did not replace the object held for the original
            // login.
            Assert.Same(first, afterTemp);
            Assert.Equal("carol", changed.UserName);
            // The ROLContext rebuilt after the new login is an ordinary one, not marked temporary.
            Assert.False(changed.IsTemp);
        }
    }
}
