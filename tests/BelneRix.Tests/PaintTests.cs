using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace BelneRix.Tests
{
    public class PaintTests
    {
        [Fact]
        public void SprayingPaintsDabsAndDripsWithSounds()
        {
            // X + left stick left shrinks the brush under the 50 px drip limit and Y + left stick
            // speeds it up, both shown on the progress bar; then the right
            // stick moves the pointer and the left trigger sprays, held still for five seconds. The
            // drips then run down past the dab, a tenth of a pixel a frame.
            using (GameRun run = new GameRun(GameRun.ToGame + "60 X LeftThumbstick=-1,0\n10\n30 Y LeftThumbstick=1,0\n10\n30 RightThumbstick=1,0\n300 LeftTrigger\n600\n"))
            {
                Paint paint = run.Game.paint;
                Vector2 pointer = paint.GetPointerPosition();
                Assert.True(pointer.X > 420, "the right stick moves the pointer");
                Color dab = GameRun.Pixel(paint.GetTexture(), (int)pointer.X, (int)pointer.Y);
                Assert.True(dab.R < 128, "black paint at the pointer: " + dab);
                Assert.Equal(Color.White, GameRun.Pixel(paint.GetTexture(), 900, 700));
                Assert.Contains("sound: Can_Start_Spray", run.Output);
                Assert.Contains("sound: Can_Loop_Spray", run.Output);
                Assert.Contains("sound: Can_End_Spray", run.Output);
                Assert.Contains("Brush Size", run.Output);
                Assert.Contains("Brush Speed", run.Output);
                int dabEnd = (int)pointer.Y + (int)paint.GetScale() + 2;
                Assert.Equal(Color.White, GameRun.Pixel(paint.GetTexture(), (int)pointer.X, dabEnd + 100));
                Assert.True(GameRun.Pixel(paint.GetTexture(), (int)pointer.X + 1, dabEnd + 2).R < 250, "a drip runs below the dab");
            }
        }
    
        static Color Tundra = new Color(216, 235, 242);

        [Fact]
        public void PaintMenuPicksColourGroupAndNozzleForEveryCanvas()
        {
            // Hold RightTrigger: DPad right to the next colour, DPad up to the next group, right
            // stick up for the nozzles and left stick right to the second, then spray with it.
            string script = GameRun.ToGame + "20 RightTrigger\n2 RightTrigger DPadRight\n40 RightTrigger\n2 RightTrigger DPadUp\n20 RightTrigger\n"
                + "12 RightTrigger RightThumbstick=0,1\n5 RightTrigger RightThumbstick=0,1 LeftThumbstick=1,0\n20 RightTrigger\n5\n60 LeftTrigger\n";
            using (GameRun run = new GameRun(script, before: game => GameRun.Fill(game.Content.Load<Texture2D>("brush3"), Color.Red)))
            {
                Assert.Contains("All | Snow White | Spray Paint", run.Output);
                Assert.Contains("Blues | Tundra | Spray Paint", run.Output);
                Assert.Contains("Change Nozzle | NY Fat Cap | Nozzles", run.Output);
                foreach (Paint paint in new[] { run.Game.paint, run.Game.paint2, run.Game.projectorPaint })
                {
                    Assert.Equal(Tundra, paint.GetColour());
                    Assert.Equal(PaintState.SprayPaint, paint.currentPaintState);
                }
                Vector2 pointer = run.Game.paint.GetPointerPosition();
                Color dab = GameRun.Pixel(run.Game.paint.GetTexture(), (int)pointer.X + 1, (int)pointer.Y + 1);
                Assert.True(dab.R > 200 && dab.G < 40 && dab.B < 40, "the red nozzle sprays in Tundra: " + dab);
            }
        }

        [Fact]
        public void MarkersRollerAndStencilsPaintTheirWay()
        {
            // Markers (B in the menu) at the start point, then a stencil (Y) to the right, then
            // the roller (X) driven by the right stick.
            string script = GameRun.ToGame + "20 RightTrigger\n2 RightTrigger B\n20 RightTrigger\n5\n20 LeftTrigger\n"
                + "20 RightThumbstick=1,0\n20 RightTrigger\n2 RightTrigger Y\n20 RightTrigger\n5\n45 LeftTrigger\n"
                + "20 RightTrigger\n2 RightTrigger X\n20 RightTrigger\n5\n40 RightThumbstick=0,-1 LeftTrigger\n";
            using (GameRun run = new GameRun(script))
            {
                Assert.Contains("Marker Pens", run.Output);
                Assert.Contains("Stencils", run.Output);
                foreach (Paint paint in new[] { run.Game.paint, run.Game.paint2, run.Game.projectorPaint })
                {
                    Assert.Equal(PaintState.RollerPaint, paint.currentPaintState);
                }
                // The marker is a 15 px square centred on the start point (400, 300); the stencil
                // (placeholder art, 64 texels) is a 64 px square where the pointer stopped, further right.
                Color[] canvas = GameRun.Pixels(run.Game.paint.GetTexture());
                int[] marker = Enumerable.Range(0, canvas.Length).Where(i => canvas[i] == Color.Black && i % 1024 < 440).ToArray();
                Assert.Equal(15 * 15, marker.Length);
                Assert.Equal(393, marker.Min(i => i % 1024));
                Assert.Equal(293, marker.Min(i => i / 1024));
                int[] stencil = Enumerable.Range(0, canvas.Length).Where(i => canvas[i] == Color.Black && i % 1024 >= 440 && i / 1024 < 340).ToArray();
                Assert.Equal(64 * 64, stencil.Length);
                Assert.Equal(268, stencil.Min(i => i / 1024));
                Assert.InRange(stencil.Min(i => i % 1024), 440, 700);
                // The roller starts at (512, 400) and the right stick rolls it along its angle,
                // leaving a band of paint behind it, as tall as the roller art.
                Vector2 roller = run.Game.paint.GetPointerPosition();
                Assert.True(roller.X > 600, "the roller rolls: " + roller);
                Assert.Equal(400, roller.Y, 1);
                for (int x = 520; x < roller.X; x += 10)
                {
                    Assert.True(canvas[400 * 1024 + x].R < 128, "roller paint at " + x);
                    Assert.True(canvas[370 * 1024 + x].R < 128, "roller paint at " + x);
                    Assert.True(canvas[429 * 1024 + x].R < 128, "roller paint at " + x);
                }
                Assert.Equal(Color.White, canvas[440 * 1024 + 600]);
            }
        }
    
        [Fact]
        public void ShouldersAndTheEdgeSwitchBetweenWallAndTrain()
        {
            using (GameRun run = new GameRun(GameRun.ToGame + "2 LeftShoulder\n10\n"))
            {
                Assert.True(run.Game.paint2.IsActive());
                Assert.False(run.Game.paint.IsActive());
                Assert.Equal(8, run.Game.camera.Position.Z, 0);
            }
            // Back to the wall, then the pointer held against its left edge for a second moves to
            // the train, at the train's right edge.
            using (GameRun run = new GameRun(GameRun.ToGame + "2 LeftShoulder\n10\n2 RightShoulder\n10\n190 RightThumbstick=-1,0\n5\n"))
            {
                Assert.True(run.Game.paint2.IsActive());
                Assert.False(run.Game.paint.IsActive());
                Assert.True(run.Game.paint2.GetPointerPosition().X > 900, "pointer at " + run.Game.paint2.GetPointerPosition());
            }
        }

        [Fact]
        public void CleaningAsksAndClearsWallAndTrain()
        {
            string script = GameRun.ToGame + "30 LeftTrigger\n2 LeftStick\n30\n2 A\n10\n"
                + "2 LeftShoulder\n10\n30 LeftTrigger\n2 LeftStick\n30\n2 A\n10\n";
            using (GameRun run = new GameRun(script))
            {
                Assert.Contains("Clean Wall | Are you sure you want to clean the wall?", run.Output);
                Assert.Contains("Clean Train | Are you sure you want to clean the train?", run.Output);
                Assert.True(GameRun.AllWhite(run.Game.paint.GetTexture()));
                Assert.True(GameRun.AllWhite(run.Game.paint2.GetTexture()));
                Assert.False(run.Game.messageBox.IsActive());
            }
        }

        [Fact]
        public void MessageBoxIgnoresAnswersForItsFirst300Ms()
        {
            using (GameRun run = new GameRun(GameRun.ToGame + "30 LeftTrigger\n2 LeftStick\n3\n2 A\n5\n"))
            {
                Assert.True(run.Game.messageBox.IsActive());
                Assert.False(GameRun.AllWhite(run.Game.paint.GetTexture()));
            }
            using (GameRun run = new GameRun(GameRun.ToGame + "30 LeftTrigger\n2 LeftStick\n30\n2 B\n5\n"))
            {
                Assert.False(run.Game.messageBox.IsActive());
                Assert.False(GameRun.AllWhite(run.Game.paint.GetTexture()));
            }
        }
    }
}
