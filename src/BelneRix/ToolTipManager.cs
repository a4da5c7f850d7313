using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BelneRix
{
    /// <summary>
    /// While active, shows one tooltip at a time near the bottom of the screen, in the order they
    /// were added, each for a few seconds, starting again at the first after the last.
    /// </summary>
    public class ToolTipManager : DrawableGameComponent
    {
        /// <summary>
        /// Milliseconds each tooltip stays on screen.
        /// </summary>
        const float ShowTime = 4000f;

        Demo game;
        List<ToolTipItem> toolTips = new List<ToolTipItem>();
        bool active;
        int current;
        float timer;

        public ToolTipManager(Demo game)
            : base(game)
        {
            this.game = game;
        }

        public void AddToolTip(ToolTipItem item)
        {
            toolTips.Add(item);
        }

        /// <summary>
        /// Starts again at the first tooltip.
        /// </summary>
        public void ActivateToolTips()
        {
            active = true;
            current = 0;
            timer = 0;
        }

        public void DeactiveToolTip()
        {
            active = false;
        }

        public bool IsActive()
        {
            return active;
        }

        public override void Update(GameTime gameTime)
        {
            if (!active || toolTips.Count == 0)
            {
                return;
            }
            timer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            if (timer >= ShowTime)
            {
                timer = 0;
                current = (current + 1) % toolTips.Count;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (!active || toolTips.Count == 0)
            {
                return;
            }
            Texture2D texture = toolTips[current].texture;
            Vector2 position = new Vector2((game.Resolution.X - texture.Width) / 2, game.Resolution.Y - texture.Height - 60);
            game.spriteBatch.Begin();
            game.spriteBatch.Draw(texture, position, Color.White);
            game.spriteBatch.End();
        }
    }
}
