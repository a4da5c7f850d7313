/*
 * Plays the game from launch through scripts of frame counts and held buttons, then checks the
 * state reached and the sound and guide lines written to the output: the logo fading into the
 * intro, A splatting into the black book, trigger page turns, B into the game, and the timed
 * ambience.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace BelneRix.Tests
{
    public class StartTests
    {
        [Fact]
        public void LogoFadesToIntroWithItsSoundsAndFlyBy()
        {
            // 300 frames is still the logo; 500 has reached the intro.
            using (GameRun run = new GameRun("300\n"))
            {
                Assert.Equal(Demo.GameState.LOGO, run.Game.currentState);
            }
            using (GameRun run = new GameRun("500\n"))
            {
                Assert.Equal(Demo.GameState.INTRO, run.Game.currentState);
                // Output lines carry the frame number, so the logo sound must play on the first
                // frame.
                Assert.Contains("frame 0 | sound: Logo", run.Output);
                Assert.Contains("sound: crickets", run.Output);
                Assert.Contains("sound: loop02", run.Output);
                // The intro's fly-by plays the car pass twice.
                Assert.Equal(2, GameRun.Count(run.Output, "sound: Car_Pass"));
            }
        }

        [Fact]
        public void AAtTheIntroSplatsIntoTheBlackBook()
        {
            // A is held for two frames after frame 460, and 100 more frames leave the game in the
            // intro.
            using (GameRun run = new GameRun("460\n2 A\n100\n"))
            {
                Assert.Equal(Demo.GameState.INTRO, run.Game.currentState);
                Assert.Contains("sound: Scratch", run.Output);
                Assert.Contains("guide: ShowSignIn", run.Output);
            }
            // In the black book the splats fade one at a time: some are left a second or so in,
            // and none five seconds later.
            using (GameRun run = new GameRun("460\n2 A\n420\n"))
            {
                Assert.Equal(Demo.GameState.TUTORIAL, run.Game.currentState);
                Assert.True(SplatPixels(run) > 0);
            }
            using (GameRun run = new GameRun("460\n2 A\n720\n"))
            {
                Assert.Equal(0, SplatPixels(run));
            }
        }

        /// <summary>
        /// The splats as they stand, drawn black over a white screen.
        /// </summary>
        static int SplatPixels(GameRun run)
        {
            // White under the splats makes every black pixel on the screen a splat pixel.
            run.Game.GraphicsDevice.Clear(Color.White);
            run.Game.splatFX.Draw(new GameTime(TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero));
            return run.Screen().Count(c => c == Color.Black);
        }

        [Fact]
        public void TriggersTurnTheBlackBookBetweenItsEndsAndBLeaves()
        {
            using (GameRun run = new GameRun("460\n2 A\n420\n200 RightTrigger\n"))
            {
                // Two hundred frames of right trigger turn six pages and then stop at the last.
                Assert.Equal(6, GameRun.Count(run.Output, "sound: Page_Turn"));
            }
            using (GameRun run = new GameRun("460\n2 A\n420\n200 RightTrigger\n200 LeftTrigger\n100 LeftTrigger\n2 B\n5\n"))
            {
                // Three hundred frames of left trigger turn six back, twelve in all, and B then
                // leaves for the game.
                Assert.Equal(12, GameRun.Count(run.Output, "sound: Page_Turn"));
                Assert.Equal(Demo.GameState.GAME, run.Game.currentState);
            }
        }

        [Fact]
        public void AmbienceReplaysOnATimer()
        {
            // Each sound waits 100 to 220 seconds of game time, so two take at most 440 s.
            using (GameRun run = new GameRun("26500\n"))
            {
                // 26500 frames at sixty a second are about 441.7 s, just over the 440 s bound.
                Assert.True(GameRun.Count(run.Output, "sound: TimerBased") >= 2);
            }
        }
    }
}
