/*
 * Wraps one loaded decal texture as a menu entry: DecalMenu calls onSelected when the entry
 * becomes current and calls Update while it stays current.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace BelneRix
{
    public class DecalMenuItem
    {

        private Demo game;
        private TimerManager timerManager;
        public Texture2D Decal;

        /// <summary>
        /// Fires when the Item is selected.
        /// </summary>
        public event onItemSelected onSelectedEvent;
        public delegate void onItemSelected(object sender, EventArgs e);

        public DecalMenuItem(Demo _game, Texture2D decalTexture)
        {
            game = _game;
            Decal = decalTexture;
            // Each item owns a separate TimerManager, which advances only through this item's
            // Update.
            timerManager = new TimerManager(_game);
        }


        public void Update(GameTime gameTime)
        {
            timerManager.Update(gameTime);
        }

        public void onSelected()
        {
            // The null check lets selection proceed when nothing has subscribed.
            if (onSelectedEvent != null)
            {
                onSelectedEvent(this, new EventArgs());
            }
        }
    }
}
