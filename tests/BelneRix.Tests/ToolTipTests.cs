using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace BelneRix.Tests
{
    public class ToolTipTests
    {
        static readonly string[] Assets = { "UI/tool_mainmenu", "UI/tool_movebrush", "UI/tool_spray" };

        /// <summary>
        /// Gives the first tooltips' placeholder pictures colours of their own. The intro's splats
        /// fade one at a time into the first seconds of GAME and are drawn over the tooltips, so
        /// their art is made clear.
        /// </summary>
        static void Colour(Demo game)
        {
            for (int i = 0; i < Assets.Length; i++)
            {
                GameRun.Fill(game.Content.Load<Texture2D>(Assets[i]), Colours(i));
            }
            GameRun.Fill(game.Content.Load<Texture2D>("Decals/splat_06"), new Color(0, 0, 0, 0));
        }

        static Color Colours(int i)
        {
            return new Color((byte)(10 + i), 20, 30);
        }

        static int Shown(GameRun run)
        {
            Color[] screen = run.Screen();
            int[] shown = Enumerable.Range(0, Assets.Length).Where(i => screen.Contains(Colours(i))).ToArray();
            Assert.True(shown.Length <= 1);
            return shown.Length == 0 ? -1 : shown[0];
        }

        [Fact]
        public void GameShowsTooltipsInTurnAndBTogglesThem()
        {
            using (GameRun run = new GameRun(GameRun.ToGame, before: Colour))
            {
                Assert.Equal(0, Shown(run));
            }
            using (GameRun run = new GameRun(GameRun.ToGame + "300\n", before: Colour))
            {
                Assert.Equal(1, Shown(run));
            }
            using (GameRun run = new GameRun(GameRun.ToGame + "300\n2 B\n10\n", before: Colour))
            {
                Assert.Equal(-1, Shown(run));
            }
            // B again shows them from the first.
            using (GameRun run = new GameRun(GameRun.ToGame + "300\n2 B\n10\n2 B\n10\n", before: Colour))
            {
                Assert.Equal(0, Shown(run));
            }
        }
    }
}
