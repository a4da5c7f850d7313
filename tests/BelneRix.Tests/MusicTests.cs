using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DynamicSoundTest;
using Xunit;

namespace BelneRix.Tests
{
    public class MusicTests
    {
        /// <summary>
        /// Runs Game1 on the script and gives the screen lines it printed, and whether input was
        /// left unread.
        /// </summary>
        static string[] Screens(string script, out bool inputLeft)
        {
            TextReader oldIn = Console.In;
            TextWriter oldOut = Console.Out;
            StringReader input = new StringReader(script);
            StringWriter output = new StringWriter();
            Console.SetIn(input);
            Console.SetOut(output);
            try
            {
                using (Game1 game = new Game1())
                {
                    game.Run();
                }
            }
            finally
            {
                Console.SetIn(oldIn);
                Console.SetOut(oldOut);
            }
            inputLeft = input.Peek() != -1;
            return output.ToString().Split('\n').Where(line => line.Contains("| screen:")).ToArray();
        }

        static string[] Playing(string[] screens)
        {
            return screens.Select(s => Regex.Match(s, "Now Playing: ([^|]*) ").Groups[1].Value).Where(v => v != "").Distinct().ToArray();
        }

        [Fact]
        public void BrowsesPlaylistsAndPlaysTheRestOfOneOnceThenBackExits()
        {
            // Up wraps to the second playlist; right and left move between its songs; Enter plays
            // the first and then the second; Back leaves with input to spare.
            bool inputLeft;
            string[] screens = Screens("5\nKeys.Up\n\nKeys.Right\n\nKeys.Left\n\nKeys.Enter\n400\nBack\n\n", out inputLeft);
            Assert.Contains("SOURCE: Music |    # of playlists: 2 |  current playlist: 1 |      PlaylistName: Chill | Songs in Playlist: 2 |    current song #: 1 |         song name: Night Bus", screens[0]);
            Assert.Contains(screens, s => s.Contains("current playlist: 2 |      PlaylistName: Loud") && s.Contains("current song #: 2 |         song name: Sirens"));
            Assert.Equal(new[] { "Can Rattle", "Sirens" }, Playing(screens));
            Assert.Contains(screens, s => s.Contains("Now Playing: Can Rattle |                    (0:02/0:02)"));
            Assert.DoesNotContain("Now Playing", screens.Last());
            Assert.True(inputLeft);

            // Enter again while the run plays starts it over, and the rest of the playlist still
            // follows.
            screens = Screens("5\nKeys.Down\n\nKeys.Enter\n30\nKeys.Enter\n400\n", out inputLeft);
            Assert.Equal(new[] { "Can Rattle", "Sirens" }, Playing(screens));
        }
    }
}
