using System;
using System.IO;
using System.Text;
using BelneRix;
using Microsoft.Xna.Framework.GamerServices;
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

        public GameRun(string script, bool trial = true)
        {
            Guide.SimulateTrialMode = trial;
            TextReader oldIn = Console.In;
            TextWriter oldOut = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetIn(new StringReader(script));
            Console.SetOut(output);
            try
            {
                Game = new Demo();
                Game.Run();
            }
            finally
            {
                Console.SetIn(oldIn);
                Console.SetOut(oldOut);
                Guide.SimulateTrialMode = true;
                Output = output.ToString();
            }
        }

        public void Dispose()
        {
            Game.Dispose();
        }

        /// <summary>
        /// Idle frames until LOGO has faded to INTRO (about 450), then A, the splat transition to
        /// the black book and B into GAME.
        /// </summary>
        public const string ToGame = "460\n2 A\n400\n2 B\n30\n";
    }
}
