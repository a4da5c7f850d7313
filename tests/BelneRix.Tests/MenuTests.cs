/*
 * Drives the pause and options menus through scripted runs in trial mode. It checks the menu text
 * printed to the console, the order of "Setting state to" lines, the option flags and button
 * mapping, wall cleaning, and the exit confirmation. In trial mode, Camera, Storage and Projector
 * Mode show as locked, and the cursor skips over them.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BelneRix.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Gives each state name in the order it was set, taken from the console output.
        /// </summary>
        static string[] States(string output)
        {
            return Regex.Matches(output, "Setting state to (\\w+)").Select(m => m.Groups[1].Value).ToArray();
        }

        [Fact]
        public void PauseMenuShowsItsItemsAndBStartAndAPickLeaveIt()
        {
            // B and Start go back to GAME; two downs skip the locked Camera and Storage to reach
            // Black Book.
            string script = GameRun.ToGame + "2 Start\n30\n2 B\n30\n2 Start\n30\n2 Start\n30\n2 Start\n30\n" + GameRun.Down(2) + "2 A\n10\n";
            // The script opens the pause menu four times: B closes the first, Start closes the
            // second and third, and the fourth picks Black Book.
            using (GameRun run = new GameRun(script))
            {
                // Each item is printed twice in the menu line, so the expected text lists every
                // item in pairs.
                Assert.Contains("Resume | Resume | Camera (DEMO LOCKED) | Camera (DEMO LOCKED) | Ghetto Blaster | Ghetto Blaster | Storage (DEMO LOCKED) | Storage (DEMO LOCKED) | Black Book | Black Book | Options | Options | Buy Full Game | Buy Full Game | Return To Game Library | Return To Game Library", run.Output);
                // Picking Black Book from the pause menu ends in TUTORIAL, not GAME.
                Assert.Equal(new[] { "LOGO", "INTRO", "TUTORIAL", "GAME", "PAUSED", "GAME", "PAUSED", "GAME", "PAUSED", "TUTORIAL" }, States(run.Output));
            }
        }

        [Fact]
        public void OptionsToggleAndSwapControlsAndCleanTheWall()
        {
            // Options is three downs away; each click sends the cursor back to Drips. Projector
            // Mode is locked, so three downs from Drips reach Clean Wall.
            string script = GameRun.ToGame + "30 LeftTrigger\n2 Start\n30\n" + GameRun.Down(3) + "2 A\n30\n"
                + "2 A\n30\n" + GameRun.Down(1) + "2 A\n30\n" + GameRun.Down(2) + "2 A\n30\n" + GameRun.Down(3) + "2 A\n30\n2 A\n30\n";
            using (GameRun run = new GameRun(script))
            {
                Assert.Contains("Drips | Drips | OFF", run.Output);
                Assert.Contains("Projector Mode (DEMO LOCKED)", run.Output);
                Assert.False(run.Game.gameOptions.bDripsEnabled);
                Assert.False(run.Game.gameOptions.bVibrationEnabled);
                // The swapped controls move spray to the right trigger, the paint menu to the left
                // trigger, and brush movement to the left stick.
                Assert.True(run.Game.gameOptions.bWhackControls);
                Assert.Equal(Buttons.RightTrigger, run.Game.ButtonSpray);
                Assert.Equal(Buttons.LeftTrigger, run.Game.ButtonPaintMenu);
                Assert.Equal(Buttons.LeftStick, run.Game.ButtonBrushMovementStick);
                Assert.Contains("Clean Wall | Are you sure you want to clean the wall?", run.Output);
                Assert.Equal(Demo.GameState.GAME, run.Game.currentState);
                Assert.True(GameRun.AllWhite(run.Game.paint.GetTexture()));
            }
        }

        [Fact]
        public void ReturnToGameLibraryAsksThenSplatsAndExits()
        {
            // Five downs skip the locked Camera and Storage to reach Return To Game Library. A
            // asks, A confirms, and 500 frames cover the splat. The last empty line is left unread
            // if the game exits.
            using (GameRun run = new GameRun(GameRun.ToGame + "2 Start\n30\n" + GameRun.Down(5) + "2 A\n30\n2 A\n500\n\n"))
            {
                Assert.Contains("Exit Game | Are you sure you want to exit?", run.Output);
                Assert.True(run.ExitedEarly);
            }
            // B declines the question, so the whole script is read and the game is back in PAUSED.
            using (GameRun run = new GameRun(GameRun.ToGame + "2 Start\n30\n" + GameRun.Down(5) + "2 A\n30\n2 B\n500\n\n"))
            {
                Assert.False(run.ExitedEarly);
                Assert.Equal(Demo.GameState.PAUSED, run.Game.currentState);
            }
        }
    }
}
