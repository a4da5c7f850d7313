using Xunit;

namespace BelneRix.Tests
{
    public class StartTests
    {
        [Fact]
        public void LogoFadesToIntroWithItsSoundsAndFlyBy()
        {
            using (GameRun run = new GameRun("300\n"))
            {
                Assert.Equal(Demo.GameState.LOGO, run.Game.currentState);
            }
            using (GameRun run = new GameRun("500\n"))
            {
                Assert.Equal(Demo.GameState.INTRO, run.Game.currentState);
                Assert.Contains("frame 0 | sound: Logo", run.Output);
                Assert.Contains("sound: crickets", run.Output);
                Assert.Contains("sound: loop02", run.Output);
                Assert.Contains("sound: Car_Pass", run.Output);
                Assert.NotEqual(new Microsoft.Xna.Framework.Vector3(3, -2, 6), run.Game.camera.Position);
            }
        }
    }
}
