/*
 * Menu entry that is also a game component, carrying either a paint color or a brush texture and
 * raising events for clicks, selection and value changes. Selecting it passes its paint color to
 * the game before raising the selected event. Only clicking checks the lock, and this class has no
 * method that clears it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media; 

namespace BelneRix
{
    public class StarMenuItem : Microsoft.Xna.Framework.DrawableGameComponent
    {

        Demo game;

        public string name;
        public Color paintColor;
        public Texture2D brushTexture;

        public bool Adjustable = false;

        public delegate void onItemClicked(object sender, EventArgs e);
        public delegate void onItemSelected(object sender, EventArgs e);
        public delegate void onValueUp(object sender, EventArgs e);
        public delegate void onValueDown(object sender, EventArgs e);

        public event onItemClicked onClickedEvent;
        public event onItemSelected onSelectedEvent;
        public event onValueUp onValueUpEvent;
        public event onValueDown onValueDownEvent;

        bool locked;

        public void Lock()
        {
            locked = true;
        }

        public bool IsLocked()
        {
            return locked;
        }



        public StarMenuItem(Demo _game, string name, Color paintColor)
            : base(_game)
        {
            this.game = _game;
            this.name = name;
            locked = false;
            this.paintColor = paintColor;
        } 

        /// <summary>
        /// With a brush texture, paintColor stays at its default value, and onSelected still passes
        /// that value to the game.
        /// </summary>
        public StarMenuItem(Demo _game, string name, Texture2D brushTexture)
            : base(_game)
        {
            this.game = _game;
            this.name = name;
            locked = false;
            this.brushTexture = brushTexture;
        } 
     

        /// <summary>
        /// No per-frame work.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            
        }

        public void onClicked()
        {
            if (locked)
                return;


            if (onClickedEvent != null)
                onClickedEvent(this, new EventArgs());
        }

        /// <summary>
        /// Raises the click event with no lock check, unlike onClicked.
        /// </summary>
        void openDoorTimer_onFinishedEvent(object sender, EventArgs e)
        {
            if (onClickedEvent != null)
                onClickedEvent(this, new EventArgs());
        }

        public void onSelected()
        {
            game.SetPaintColor(paintColor);
            if (onSelectedEvent != null)
                onSelectedEvent(this, new EventArgs());
        }

        /// <summary>
        /// Value events fire even when the item is locked.
        /// </summary>
        public void _onValueUp()
        {
            if (onValueUpEvent != null)
                onValueUpEvent(this, new EventArgs());
        }

        public void _onValueDown()
        {
            if (onValueDownEvent != null)
                onValueDownEvent(this, new EventArgs());
        }

    }
}
