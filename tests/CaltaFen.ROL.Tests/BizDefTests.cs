using CaltaFen.ROL.Definitions;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Definitions (part 056): a server of a multi-stage deployment finds its parent's code by the
    /// segment length of the server code rule (2 when the configuration names none).
    /// </summary>
    public class BizDefTests
    {
        [Fact]
        public void ServerCodeDropsOneSegmentToNameTheParentAndTheTopLevelHangsOnTheRoot()
        {
            Assert.Equal(2, ServerCodeRules.CurrentRule.CodeLength);

            Server server = new Server(7, "010203");
            Assert.Equal(new ServerCode("0102"), server.ParentServerCode);

            server.Code = new ServerCode("01");
            Assert.Equal(new ServerCode(""), server.ParentServerCode);

            server.Code = new ServerCode("");
            Assert.Null(server.ParentServerCode);
        }
    }
}
