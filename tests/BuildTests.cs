using Xunit;

namespace Jalnolin.Tests
{
    public class BuildTests
    {
        [Fact]
        public void HostExits()
        {
            Assert.Equal(0, Jalnolin.Host.Program.Main(new string[0]));
        }
    }
}
