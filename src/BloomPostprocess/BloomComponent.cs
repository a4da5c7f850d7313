using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BloomPostprocess
{
    /// <summary>
    /// Post-process drawn after the scene: the bright parts of the frame are extracted, blurred and
    /// laid back over it.
    /// </summary>
    public class BloomComponent : DrawableGameComponent
    {
        /// <summary>
        /// Taps on each side of the centre texel in one blur pass.
        /// </summary>
        const int SampleSide = 7;

        public BloomSettings settings = BloomSettings.PresetSettings[0];

        SpriteBatch spriteBatch;
        Effect bloomExtractEffect;
        Effect gaussianBlurEffect;
        Effect bloomCombineEffect;

        ResolveTexture2D resolveTarget;
        RenderTarget2D renderTarget1;
        RenderTarget2D renderTarget2;

        public BloomComponent(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// The resolve texture matches the back buffer; the two bloom targets are half its size.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            bloomExtractEffect = Game.Content.Load<Effect>(@"Effects\BloomExtract");
            gaussianBlurEffect = Game.Content.Load<Effect>(@"Effects\GaussianBlur");
            bloomCombineEffect = Game.Content.Load<Effect>(@"Effects\BloomCombine");

            PresentationParameters pp = GraphicsDevice.PresentationParameters;
            int width = pp.BackBufferWidth;
            int height = pp.BackBufferHeight;
            resolveTarget = new ResolveTexture2D(GraphicsDevice, width, height, 1, pp.BackBufferFormat);
            renderTarget1 = new RenderTarget2D(GraphicsDevice, width / 2, height / 2, 1, pp.BackBufferFormat);
            renderTarget2 = new RenderTarget2D(GraphicsDevice, width / 2, height / 2, 1, pp.BackBufferFormat);
        }

        /// <summary>
        /// The scene as it was before the bloom was laid over it, back-buffer sized.
        /// </summary>
        public Texture2D GetScreen()
        {
            return resolveTarget;
        }

        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice.ResolveBackBuffer(resolveTarget);

            bloomExtractEffect.Parameters["BloomThreshold"].SetValue(settings.BloomThreshold);
            DrawQuad(resolveTarget, renderTarget1, bloomExtractEffect);

            SetBlurParameters(1.0f / renderTarget1.Width, 0);
            DrawQuad(renderTarget1.GetTexture(), renderTarget2, gaussianBlurEffect);

            SetBlurParameters(0, 1.0f / renderTarget1.Height);
            DrawQuad(renderTarget2.GetTexture(), renderTarget1, gaussianBlurEffect);

            // The scene is the sprite and the bloom a second texture, so the combine pass writes
            // both onto the back buffer.
            EffectParameterCollection parameters = bloomCombineEffect.Parameters;
            parameters["BloomIntensity"].SetValue(settings.BloomIntensity);
            parameters["BaseIntensity"].SetValue(settings.BaseIntensity);
            parameters["BloomSaturation"].SetValue(settings.BloomSaturation);
            parameters["BaseSaturation"].SetValue(settings.BaseSaturation);
            parameters["BloomTexture"].SetValue(renderTarget1.GetTexture());
            DrawQuad(resolveTarget, null, bloomCombineEffect);
        }

        /// <summary>
        /// Draws texture over the whole of renderTarget (the back buffer when null) through effect.
        /// </summary>
        void DrawQuad(Texture2D texture, RenderTarget2D renderTarget, Effect effect)
        {
            GraphicsDevice.SetRenderTarget(0, renderTarget);
            int width = renderTarget != null ? renderTarget.Width : resolveTarget.Width;
            int height = renderTarget != null ? renderTarget.Height : resolveTarget.Height;

            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            effect.Begin();
            effect.CurrentTechnique.Passes[0].Begin();
            spriteBatch.Draw(texture, new Rectangle(0, 0, width, height), Color.White);
            spriteBatch.End();
            effect.CurrentTechnique.Passes[0].End();
            effect.End();

            GraphicsDevice.SetRenderTarget(0, null);
        }

        /// <summary>
        /// One blur pass along (dx, dy), in texture coordinates per texel: the centre tap and
        /// SampleSide pairs of taps either side, weighted by a Gaussian of BlurAmount and scaled to
        /// add up to one. Each pair sits between two texels so one bilinear read covers both.
        /// </summary>
        void SetBlurParameters(float dx, float dy)
        {
            float[] weights;
            Vector2[] offsets;
            ComputeBlur(dx, dy, settings.BlurAmount, out weights, out offsets);
            gaussianBlurEffect.Parameters["SampleWeights"].SetValue(weights);
            gaussianBlurEffect.Parameters["SampleOffsets"].SetValue(offsets);
        }

        internal static void ComputeBlur(float dx, float dy, float blurAmount, out float[] weights, out Vector2[] offsets)
        {
            int count = SampleSide * 2 + 1;
            weights = new float[count];
            offsets = new Vector2[count];

            weights[0] = Gaussian(0, blurAmount);
            float total = weights[0];
            for (int i = 0; i < SampleSide; i++)
            {
                float weight = Gaussian(i + 1, blurAmount);
                weights[i * 2 + 1] = weight;
                weights[i * 2 + 2] = weight;
                total += weight * 2;

                float offset = i * 2 + 1.5f;
                offsets[i * 2 + 1] = new Vector2(dx, dy) * offset;
                offsets[i * 2 + 2] = new Vector2(dx, dy) * -offset;
            }
            for (int i = 0; i < count; i++)
            {
                weights[i] /= total;
            }
        }

        static float Gaussian(float n, float theta)
        {
            return (float)(Math.Exp(-(n * n) / (2 * theta * theta)) / Math.Sqrt(2 * Math.PI * theta));
        }
    }
}
