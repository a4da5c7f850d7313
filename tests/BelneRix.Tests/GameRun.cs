using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;
using BelneRix;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelneRix.Tests
{
    /// <summary>
    /// Starts Demo as its Main does, with an input script on standard input, and keeps what it
    /// printed.
    /// </summary>
    sealed class GameRun : IDisposable
    {
        public Demo Game;
        public string Output;

        /// <summary>
        /// Whether the game stopped with lines of its input still unread.
        /// </summary>
        public bool ExitedEarly;

        public GameRun(string script, bool trial = true, Action<Demo> before = null)
        {
            Guide.SimulateTrialMode = trial;
            TextReader oldIn = Console.In;
            TextWriter oldOut = Console.Out;
            StringWriter output = new StringWriter();
            StringReader input = new StringReader(script);
            Console.SetIn(input);
            Console.SetOut(output);
            try
            {
                Game = new Demo();
                if (before != null)
                {
                    before(Game);
                }
                Game.Run();
                ExitedEarly = input.Peek() != -1;
            }
            finally
            {
                Console.SetIn(oldIn);
                Console.SetOut(oldOut);
                Guide.SimulateTrialMode = true;
                Output = output.ToString();
            }
        }

        public static Color[] Pixels(Texture2D texture)
        {
            Color[] pixels = new Color[texture.Width * texture.Height];
            texture.GetData(pixels);
            return pixels;
        }

        public static Color Pixel(Texture2D texture, int x, int y)
        {
            return Pixels(texture)[y * texture.Width + x];
        }

        public static bool AllWhite(Texture2D texture)
        {
            return Pixels(texture).All(c => c == Color.White);
        }

        /// <summary>
        /// Colours the whole of a placeholder texture.
        /// </summary>
        public static void Fill(Texture2D texture, Color colour)
        {
            Color[] pixels = new Color[texture.Width * texture.Height];
            Array.Fill(pixels, colour);
            texture.SetData(pixels);
        }

        /// <summary>
        /// DPad down on a menu, times over, half a second apart.
        /// </summary>
        public static string Down(int times)
        {
            return string.Concat(Enumerable.Repeat("2 DPadDown\n30\n", times));
        }

        public static int Count(string output, string text)
        {
            return Regex.Matches(output, Regex.Escape(text)).Count;
        }

        /// <summary>
        /// The back buffer as the last frame left it.
        /// </summary>
        public Color[] Screen()
        {
            ResolveTexture2D screen = new ResolveTexture2D(Game.GraphicsDevice, 1024, 768, 1, SurfaceFormat.Color);
            Game.GraphicsDevice.ResolveBackBuffer(screen);
            return Pixels(screen);
        }

        public void Dispose()
        {
            Game.Dispose();
        }

        /// <summary>
        /// Idle frames until LOGO has faded to INTRO (about 450), then A, the splat transition to
        /// the black book (at most 390 frames) and B into GAME.
        /// </summary>
        public const string ToGame = "460\n2 A\n420\n2 B\n30\n";
    }
}
