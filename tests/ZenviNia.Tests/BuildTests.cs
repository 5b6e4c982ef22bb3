using Xunit;

namespace ZenviNia.Tests
{
    public class BuildTests
    {
        [Fact]
        public void StandInsLoad()
        {
            Assert.Equal("RhinoCommon", typeof(Rhino.RhinoApp).Assembly.GetName().Name);
        }
    }
}
