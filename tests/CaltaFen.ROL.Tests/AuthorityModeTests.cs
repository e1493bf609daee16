using CaltaFen.ROL.Authority.AuthorityMode;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Authority mode (019): the mode the data access start (InitDataAccessProvider) applies.
    /// </summary>
    public class AuthorityModeTests
    {
        [Fact]
        public void WithoutAuthorityConfigTheSingleAdministratorModeApplies()
        {
            // no hosted web root, so no WebConfig\Authority.config: the one-administrator mode
            Assert.Same(AuthorityMode.OneMgerMode, AuthorityMode.CurrentMode);
            Assert.NotSame(AuthorityMode.ThreeMgerMode, AuthorityMode.CurrentMode);
        }
    }
}
