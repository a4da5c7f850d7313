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
    }
}
