/*
 * Checks how the trial ends and what the pause menu offers in it, running scripts into the game
 * and reading the state, the sound, guide and message lines in the output, and the trial flag.
 */
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace BelneRix.Tests
{
    public class TrialTests
    {
        [Fact]
        public void AMinuteOfPaintingIsBustedAndTheDemoRestartsClean()
        {
            // 60 s of full trigger, then 15 s more; B buys nothing for nobody signed in; A opens
            // the box and A held answers it.
            string script = GameRun.ToGame + "3620 LeftTrigger\n950\n2 B\n10\n";
            using (GameRun run = new GameRun(script))
            {
                // The busted sounds play and, with nobody signed in, B opens no marketplace.
                Assert.Equal(Demo.GameState.DEMOOVER, run.Game.currentState);
                Assert.Contains("sound: BustedByPolice", run.Output);
                Assert.Contains("sound: cell_slam", run.Output);
                Assert.DoesNotContain("guide: ShowMarketplace", run.Output);
            }
            using (GameRun run = new GameRun(script + "30 A\n10\n"))
            {
                Assert.Contains("Restart Demo | Want to restart your work will be washed away?", run.Output);
                Assert.Equal(Demo.GameState.INTRO, run.Game.currentState);
                // After the restart both canvases are white again and the trial is still on.
                Assert.True(GameRun.AllWhite(run.Game.paint.GetTexture()));
                Assert.True(GameRun.AllWhite(run.Game.paint2.GetTexture()));
                Assert.True(Guide.IsTrialMode);
            }
        }

        [Fact]
        public void BuyFullGameAsksForSignInAndTheTrialStays()
        {
            // Four downs reach Buy Full Game past the locked items.
            string script = GameRun.ToGame + "2 Start\n30\n" + GameRun.Down(4) + "2 A\n30\n";
            using (GameRun run = new GameRun(script))
            {
                // The sign-in request is searched for only after the pause, and the last screen
                // still lists the camera as locked.
                Assert.Contains("guide: ShowSignIn", run.Output.Substring(run.Output.IndexOf("Setting state to PAUSED")));
                Assert.Equal(Demo.GameState.PAUSED, run.Game.currentState);
                Assert.True(Guide.IsTrialMode);
                Assert.Contains("Camera (DEMO LOCKED)", run.Output.Substring(run.Output.LastIndexOf("screen:")));
            }
        }
    }
}
