using Xunit;
namespace Tests.ShapeDetection
{
    public class SmokeTests
    {
        [Fact]
        public void Runs() => Assert.True(true);
    }
}
