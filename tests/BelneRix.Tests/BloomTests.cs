/*
 * Checks the bloom post-process through scripted game runs and through one direct call. A photo
 * taken in the unlocked game must match the bloom component's screen pixel for pixel. Each game
 * state must select its own preset. The blur weights computed by ComputeBlur must form a
 * symmetric, falling sequence that adds up to one.
 */
using System.Linq;
using BloomPostprocess;
using Microsoft.Xna.Framework;
using Xunit;

namespace BelneRix.Tests
{
    public class BloomTests
    {
        [Fact]
        public void PhotoHoldsWhatTheScreenShowed()
        {
            // Unlocked: Start, down to Camera, A, then A takes a photo.
            using (GameRun run = new GameRun(GameRun.ToGame + "2 Start\n30\n2 DPadDown\n30\n2 A\n30\n2 A\n10\n", trial: false))
            {
                Assert.Equal(Demo.GameState.CAMERAMODE, run.Game.currentState);
                Assert.Single(run.Game.DigitalCamera.photos);
                Assert.Equal(1, run.Game.photoCount);
                var photo = ((DigitalCamera.Photo)run.Game.DigitalCamera.photos[0]).image;
                var screen = run.Game.bloomComponent.GetScreen();
                Assert.Equal(1024, screen.Width);
                Assert.Equal(768, screen.Height);
                // The photo is compared with the screen as a whole pixel array, not sampled.
                Assert.Equal(GameRun.Pixels(screen), GameRun.Pixels(photo));
                // The centre pixel must be fully opaque, so the photo is not a blank or
                // transparent copy.
                Assert.Equal(255, GameRun.Pixel(photo, 512, 384).A);
                Assert.Same(BloomSettings.PresetSettings[3], run.Game.bloomComponent.settings);
            }
        }

        [Fact]
        public void StatesSelectTheirPresets()
        {
            using (GameRun run = new GameRun(GameRun.ToGame))
            {
                Assert.Same(BloomSettings.PresetSettings[6], run.Game.bloomComponent.settings);
            }
            using (GameRun run = new GameRun(GameRun.ToGame + "2 Start\n10\n"))
            {
                Assert.Equal(Demo.GameState.PAUSED, run.Game.currentState);
                Assert.Same(BloomSettings.PresetSettings[1], run.Game.bloomComponent.settings);
            }
        }

        [Fact]
        public void BlurWeightsAreASymmetricGaussianAddingUpToOne()
        {
            float[] weights;
            Vector2[] offsets;
            // A horizontal step of one texel at width 512, none vertically, and blur amount 4 give
            // 15 taps: the centre plus seven mirrored pairs.
            BloomComponent.ComputeBlur(1 / 512f, 0, 4, out weights, out offsets);
            Assert.Equal(15, weights.Length);
            Assert.Equal(1, weights.Sum(), 4);
            // Odd i and i + 1 form a pair at opposite offsets with equal weight, and each pair
            // weighs less than the one nearer the centre.
            for (int i = 1; i < weights.Length; i += 2)
            {
                Assert.Equal(weights[i], weights[i + 1]);
                Assert.Equal(offsets[i] * -1, offsets[i + 1]);
                Assert.Equal(0, offsets[i].Y);
                Assert.True(weights[i] < (i == 1 ? weights[0] : weights[i - 2]));
            }
            // The first pair sits 1.5 texels out: 1.5 × 1/512.
            Assert.Equal(1.5f / 512, offsets[1].X, 6);

            float[] wider;
            // A vertical pass at height 384 keeps its offsets on Y, and amount 8 lowers the centre
            // weight.
            BloomComponent.ComputeBlur(0, 1 / 384f, 8, out wider, out offsets);
            Assert.True(wider[0] < weights[0], "more blur spreads the weight");
            Assert.Equal(0, offsets[1].X);
        }
    }
}
