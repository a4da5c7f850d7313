/*
 * Holds one menu entry's label, optional value text, toggle flag, on-screen offset, color and lock
 * state, and turns menu input into events for subscribers. SimpleMenu calls OnSelected,
 * onDeselected, onClicked and the value methods, then draws the entry from position and Color.
 * Locked entries ignore selection, clicks and value presses, but deselection still runs.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using BelneRix;

namespace BelneRix
{
    public class SimpleMenuItem
    {
        public string Name;
        public string Value;

        /// <summary>
        /// Toggle state, flipped by onClicked only for BOOL entries and shown as ON or OFF.
        /// </summary>
        public bool on = true;

        /// <summary>
        /// Offset within the menu; SimpleMenu overwrites Y each frame and uses X for the slide.
        /// </summary>
        public Vector2 position;
        public bool isLocked;

        public enum MenuType
        {
            FLOAT,
            BOOL,
            BUTTON
        }

        MenuType menuType;
        public MenuType GetMenuType()
        {
            return menuType;
        }

        public void SetMenuType(MenuType type)
        {
            menuType = type;
        }

        /// <summary>
        /// Darkens the default color; SimpleMenu skips locked entries while navigating and draws
        /// them in a fixed color.
        /// </summary>
        public void Lock()
        {
            isLocked = true; 
            Color = new Color(0.3f,0.3f,0.3f,1);
        }

        public void UnLock()
        {

            isLocked = false;
            Color = new Color(0.7f, 0.7f, 0.7f, 1);
        }

        /// <summary>
        /// Default grey; deselection and clicks reset to it, and SimpleMenu replaces it with a
        /// gold-orange pulse while the entry is selected.
        /// </summary>
        public Color Color = new Color(0.7f,0.7f,0.7f,1);


        public delegate void onValueUp(object sender, EventArgs e);
        public delegate void onValueDown(object sender, EventArgs e);

        public delegate void onItemClicked(object sender, EventArgs e);
        public delegate void onItemSelected(object sender, EventArgs e);
        public delegate void onItemDeselected(object sender, EventArgs e);
        

        public event onValueUp onValueUpEvent;
        public event onValueDown onValueDownEvent;
        public event onItemClicked onClickedEvent;
        public event onItemSelected onSelectedEvent;
        public event onItemDeselected onDeselectedEvent;

        /// <summary>
        /// New entries are unlocked buttons.
        /// </summary>
        public SimpleMenuItem(string name)
        {
            this.Name = name;
            menuType = MenuType.BUTTON;
        }


        public void OnSelected()
        {

            if (isLocked)
                return;

            // This 20-pixel offset is what SimpleMenu slides back to 0 after the entry loses the
            // highlight.
            this.position.X = 20;
            this.Color = Color.White;

            if (onSelectedEvent != null)
                onSelectedEvent(this, new EventArgs());
        }

        public void onDeselected()
        {
            this.Color = new Color(0.7f,0.7f,0.7f,1);
            if (onDeselectedEvent != null)
                onDeselectedEvent(this, new EventArgs());
        }

        /// <summary>
        /// Flips the toggle for BOOL entries before raising the event, so handlers see the new
        /// state; color and offset return to their unselected values.
        /// </summary>
        public void onClicked()
        {
            if (isLocked)
                return;

            if (menuType == MenuType.BOOL)
                on = !on;

            this.Color = new Color(0.7f, 0.7f, 0.7f, 1);
            position.X = 0;

            if (onClickedEvent != null)
                onClickedEvent(this, new EventArgs());
        }

        public void onValueUpPressed()
        {

            if (isLocked)
                return;

            if (onValueUpEvent != null)
                onValueUpEvent(this, new EventArgs());
        }

        public void onValueDownPressed()
        {

            if (isLocked)
                return;

            if (onValueDownEvent != null)
                onValueDownEvent(this, new EventArgs());
        }
    }
}
