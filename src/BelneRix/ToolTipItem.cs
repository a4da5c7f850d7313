using Microsoft.Xna.Framework.Graphics;

namespace BelneRix
{
    /// <summary>
    /// One tooltip picture, loaded from its asset name.
    /// </summary>
    public class ToolTipItem
    {
        public Texture2D texture;

        public ToolTipItem(Demo game, string asset)
        {
            texture = game.Content.Load<Texture2D>(asset);
        }
    }
}
