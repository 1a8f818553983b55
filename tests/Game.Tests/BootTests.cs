using Xunit;
using static Game.Tests.Fixture;

namespace Game.Tests
{
    public class BootTests
    {
        // J127: the game boots into the start screen and wires it.
        [Fact]
        public void J127_BootShowsStartScreen()
        {
            GC gc = Boot();
            Assert.Equal("StartScreen", SceneName);
            Assert.NotNull(gc.cvsmgrStartScreen);
            Assert.False(gc.blockUI);
            NoErrors();
        }
    }
}
