/*
 * A progress bar that slides up into view when enabled and drops off-screen when disabled, bobbing
 * while drawn. SetEnabled flips the state and plays a whoosh on enable. Update moves the bar up
 * toward Y 550 or down past Y 1000, where it is hidden. Draw adds a sine wobble and renders the
 * background, the foreground cropped to the value fraction, and the centred label. LoadContent
 * must run before Draw, and Static freezes the sliding.
 */
namespace BelneRix
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using System;

    public class ProgressBar
    {
        private SpriteFont Font;
        private Texture2D background;
        private Texture2D foreground;
        private Demo game;
        private String label;
        public bool Static = false;

        /// <summary>
        /// Kept apart from Enabled so the bar keeps drawing while it slides out.
        /// </summary>
        private bool visible;
        private bool Enabled = true;

        /// <summary>
        /// Fraction of the background width that the foreground fills; 1 fills it.
        /// </summary>
        private float value = 1f;
        public float minimum = 0, maximum = 0;
        private float sinTimeX = 0, sinTimeY = 0;

        public void SetValue(float value)
        {
            this.value = value;
        }

        public Vector2 position = new Vector2(512, 550);
        public ProgressBar(Demo game)
        {
            this.game = game;
            // Starts disabled, so the first SetEnabled(true) plays the whoosh.
            Enabled = false;
        }

        public void LoadContent()
        {
            background = game.Content.Load<Texture2D>("UI\\progressBarBG");
            foreground = game.Content.Load<Texture2D>("UI\\progressBarFG");
            Font = game.Content.Load<SpriteFont>("fonts\\DemoFont");
        }

        public void SetText(String text)
        {
            label = text;
        }

        public bool IsEnabled()
        {
            return Enabled;
        }

        public void SetEnabled(bool enable)
        {
            // Returning on no change keeps repeated calls from replaying the whoosh.
            if (enable == Enabled)
                return;

            if (enable)
            {
                game.audioManager.PlayFX("Whoosh_01");
                visible = true;
            }
            this.Enabled = enable;
        }

        public void Update(GameTime gameTime)
        {
            // One tick is 100 ns, so 166,667 ticks gives about 0.0167 s, and the 1500 px/s climb
            // then moves the bar about 25 px.
            float elapsed = (float)gameTime.ElapsedGameTime.Ticks / 10000000f;


            if (Static)
                return;

            if (Enabled)
            {
                // With no clamp, the bar can stop a few pixels above 550; from 560, a 25 px step
                // ends at 535.
                if (position.Y > 550)
                {
                    position.Y -= 1500 * elapsed;
                }
            }
            else
            {
                if (position.Y < 1000)
                {
                    position.Y += 2000 * elapsed;
                }
                else
                {
                    visible = false;
                }
            }
        }

        public void Draw(GameTime gameTime)
        {
            if (visible == false)
                return;

            float elapsed = (float)gameTime.ElapsedGameTime.Ticks / 10000000f;
            sinTimeY += elapsed * 1f;
            sinTimeX += elapsed * 2f;
            // Y's phase advances twice as fast as X's, and the offsets accumulate into position.
            position.X += (float)Math.Sin(sinTimeY) * 10f * elapsed;
            position.Y += (float)Math.Sin(sinTimeX) * 20f * elapsed;

            game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            game.spriteBatch.Draw(background, new Vector2(position.X - background.Width / 2, position.Y), Color.White);
            game.spriteBatch.DrawString(Font, label, new Vector2(position.X - Font.MeasureString(label).X / 2, position.Y + 30), Color.White);
            // Source and destination widths are both background.Width × value, so 0.5 with a 400
            // px background shows the foreground's left 200 px unstretched.
            game.spriteBatch.Draw(foreground, new Rectangle((int)position.X - foreground.Width / 2, (int)position.Y, (int)(background.Width * value), background.Height), new Rectangle(0, 0, (int)(background.Width * value), foreground.Height), Color.White);
            game.spriteBatch.DrawString(Font, label, new Vector2(position.X - Font.MeasureString(label).X / 2, position.Y + 30), Color.White);
            game.spriteBatch.End();
        }
    }
}
