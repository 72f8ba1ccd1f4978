using Torrozo.Core.Util;
using Xunit;

namespace Torrozo.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void RisingEdge()
        {
            var t = new R_TRIG();
            t.CLK = true;
            Assert.True(t.Q);
        }
    }
}
