using System.Linq;
using Grafitti;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace BelneRix.Tests
{
    public class BlasterTests
    {
        /// <summary>
        /// The pointer to the lower left of the wall, within reach of the boombox, then A.
        /// </summary>
        const string ToBlaster = GameRun.ToGame + "100 RightThumbstick=-1,-0.565\n10\n2 A\n30\n";

        [Fact]
        public void ANearTheBoomboxPlaysTheLibraryWithItsControls()
        {
            // Down to the second playlist, A plays its first song, X pauses.
            using (GameRun run = new GameRun(ToBlaster + "2 DPadDown\n10\n2 A\n30\n2 X\n10\n"))
            {
                Assert.True(run.Game.bBoomBoxMode);
                Assert.Contains("NOW PLAYING  | Night Bus |      PlaylistName: Chill [1 / 2]", run.Output);
                Assert.Contains("PlaylistName: Loud [2 / 2] |         song name: Can Rattle", run.Output);
                Assert.Contains("NOW PLAYING  | Can Rattle", run.Output);
                Assert.Equal(MediaState.Paused, MediaPlayer.State);
                Assert.True(MediaPlayer.Volume > 0.5f);
                // Half a second into a two-second song, the tape has wound on.
                GhettoBlaster blaster = run.Game.Components.OfType<GhettoBlaster>().Single();
                Assert.InRange(blaster.GetTrackPosition(), 0.1f, 0.5f);
            }
            // X again resumes; right picks the next song, Y the next EQ colour, the left stick
            // turns the volume down, and B leaves with the music playing.
            using (GameRun run = new GameRun(ToBlaster + "2 X\n10\n2 X\n10\n2 DPadRight\n10\n2 Y\n10\n30 LeftThumbstick=-1,0\n10\n2 B\n10\n"))
            {
                Assert.False(run.Game.bBoomBoxMode);
                Assert.Contains("song name: Rooftops", run.Output);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.True(MediaPlayer.Volume < 0.45f);
                GhettoBlaster blaster = run.Game.Components.OfType<GhettoBlaster>().Single();
                Color volumeBar = GameRun.Pixel(blaster.GetTexture(), 401, 51);
                Assert.True(volumeBar.R > volumeBar.G, "the red EQ colour: " + volumeBar);
            }
        }

        [Fact]
        public void PauseMenuTurnsTheBlasterOn()
        {
            using (GameRun run = new GameRun(GameRun.ToGame + "2 Start\n30\n2 DPadDown\n30\n2 A\n10\n"))
            {
                Assert.Equal(Demo.GameState.GAME, run.Game.currentState);
                Assert.True(run.Game.bBoomBoxMode);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
            }
        }
    }
}
