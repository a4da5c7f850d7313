/*
 * Runs a vertical, gamepad-driven menu of SimpleMenuItem entries. Update reads the controller to
 * move the highlight, click the highlighted entry, change its value or raise the back event. Draw
 * lays the entries out in a column with drop shadows, a swaying offset and a pulsing highlight.
 * Items are added with AddMenuItem and then Initialize selects the first one; LoadContent must run
 * before Draw, and Update expects a selected item to exist. The selection is held twice, as
 * currentIndex and currentlySelected, and the navigation methods set both together. Setting Active
 * to false stops both input and drawing.
 */
using System;
using System.Collections.Generic;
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
    public class SimpleMenu
    {

        Demo game;
        Texture2D crown;
        SimpleMenuItem currentlySelected;
        /// <summary>
        /// Index into menuItems of the highlighted entry; MoveUp and MoveDown step from it, so it
        /// must match currentlySelected.
        /// </summary>
        int currentIndex = 0;
        public bool Active = true;
        /// <summary>
        /// Untyped list; every entry is cast to SimpleMenuItem when read, so only that type may be
        /// added.
        /// </summary>
        System.Collections.ArrayList menuItems = new System.Collections.ArrayList();

        SpriteFont menuFont;
        SpriteFont menuSelectedFont;
        SpriteFont LockedMenuFont;
        /// <summary>
        /// Milliseconds since the last highlight move; Update ignores up and down input until it
        /// reaches 200, so a held direction moves about five times a second.
        /// </summary>
        float timer;
        public Vector2 Position;
        Texture2D menuBack;
        Texture2D flickerTex;
        float sinTimeY;
        float sinTimeX;

        /// <summary>
        /// Pulse phase between about 0 and 1; ping tells whether it is rising or falling.
        /// </summary>
        float colorSwitch;
        bool ping;
        /// <summary>
        /// Milliseconds since the last A or B press; A is ignored until this passes 300.
        /// </summary>
        float pressTimer;

        public float VerticalSpacing = 60;

        /// <summary>
        /// The position is the origin that every entry's offset is added to when drawing.
        /// </summary>
        public SimpleMenu(Demo game, Vector2 position)
        {
            this.game = game;
            this.Position = position;
        }

        public void LoadContent()
        {
            menuFont = game.Content.Load<SpriteFont>("Fonts\\SimpleMenu");
            menuSelectedFont = game.Content.Load<SpriteFont>("Fonts\\SimpleMenuSelected");
            LockedMenuFont = game.Content.Load<SpriteFont>("Fonts\\LockedMenu");
            menuBack = game.Content.Load<Texture2D>("UI\\MenuBack");
            flickerTex = game.Content.Load<Texture2D>("UI\\simpleMenu");

            crown = game.Content.Load<Texture2D>("UI\\crown");
                
        }

        /// <summary>
        /// Points the selection at the first entry without raising its selected event; the
        /// ArrayList indexer throws if the list is empty.
        /// </summary>
        public void SetCurrentlySelected()
        {
            currentlySelected = (SimpleMenuItem)menuItems[0];
        }

        public SimpleMenuItem GetCurrentlySelected()
        {
            return currentlySelected;
        }

        public void RemoveMenuItem(SimpleMenuItem item)
        {
            menuItems.Remove(item);
        }

        public void AddMenuItem(SimpleMenuItem item)
        {

            menuItems.Add(item);
          


        }

        /// <summary>
        /// Call after the items are added; with no items the selection stays null.
        /// </summary>
        public void Initialize()
        {
            if (this.menuItems.Count > 0)
            {
                currentlySelected = (SimpleMenuItem)menuItems[0];
                currentlySelected.OnSelected();
            }
        }


        /// <summary>
        /// Steps the highlight up one entry, wrapping from the first entry to the last, and skips
        /// locked entries by calling itself again. For example, with items 0 to 3, item 3 locked
        /// and item 0 selected, the index wraps to 3, finds it locked and moves on to 2. Resetting
        /// colorSwitch restarts the pulse at gold, and resetting timer starts the 200 ms repeat
        /// delay.
        /// </summary>
        private void MoveUp()
        {
            game.audioManager.PlayFX("StarMenuNav");

            colorSwitch = 0;
            if (currentIndex > 0)
            {
                this.currentIndex--;
            }
            else
            {
                this.currentIndex = this.menuItems.Count - 1;
            }

            this.currentlySelected.onDeselected();
            this.currentlySelected = (SimpleMenuItem)this.menuItems[currentIndex];

            if (this.currentlySelected.isLocked)
            {
                MoveUp();
            }

            this.currentlySelected.OnSelected();
            timer = 0;
        }

        /// <summary>
        /// Mirror of MoveUp: steps down, wraps from the last entry to the first, and skips locked
        /// entries the same way.
        /// </summary>
        private void MoveDown()
        {
            colorSwitch = 0;
            game.audioManager.PlayFX("StarMenuNav");
            if (currentIndex < this.menuItems.Count - 1)
            {
                this.currentIndex++;
            }
            else
            {
                this.currentIndex =  0;
            }

            this.currentlySelected.onDeselected();
            this.currentlySelected = (SimpleMenuItem)this.menuItems[currentIndex];

            if (this.currentlySelected.isLocked)
            {
                MoveDown();
            }

            this.currentlySelected.OnSelected();

            timer = 0;
        }




        /// <summary>
        /// Raised when B is pressed; with no handler attached, B does nothing.
        /// </summary>
        public delegate void onBackPressed(object sender, EventArgs e);
        public event onBackPressed onBackpressed;

        public void Update(GameTime gameTime)
        {
            if (Active == false)
                return;

            // Elapsed seconds, since a tick is 100 nanoseconds; this drives the pulse rate.
            float dt = (float)(gameTime.ElapsedGameTime.Ticks / 10000000.0);

            timer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            pressTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;


            // The selection jumps back to the first entry without deselect or select events, and
            // pressTimer is reset, so A is blocked for 300 ms afterwards.
            if (game.controller.IsAnyButtonPressed(Buttons.B) && onBackpressed != null)
            {
                onBackpressed(this,new EventArgs());
                pressTimer = 0;
                currentlySelected = (SimpleMenuItem)menuItems[0];
                currentIndex = 0;
            }

            // A clicks the highlighted entry and then returns the selection to the first entry;
            // the 300 ms gate keeps one press from clicking twice.
            if (game.controller.IsAnyButtonPressed(Buttons.A) && pressTimer > 300)
            {
                currentlySelected.onClicked();
                currentlySelected = (SimpleMenuItem)menuItems[0];
                currentIndex = 0;
                pressTimer = 0;
            }


            // Left and right are read every frame while held, so value handlers fire once per
            // update with no repeat delay.
            if (game.controller.IsGamePadButtonDown(0, Buttons.DPadLeft))
            {
                currentlySelected.onValueDownPressed();
            }

            if (game.controller.IsGamePadButtonDown(0, Buttons.DPadRight))
            {
                currentlySelected.onValueUpPressed();
            }

            // Moves colorSwitch by one unit per second and flips direction at 0 and 1, so the
            // highlight fades from gold to orange and back over about two seconds.
            if (ping)
                colorSwitch += 1.0f * dt;
            else
                colorSwitch -= 1.0f * dt;

            if (colorSwitch < 0)
                ping = true;
            if (colorSwitch >= 1)
                ping = false;



            if(currentlySelected != null)
            currentlySelected.Color = Color.Lerp(Color.Gold, Color.Orange, colorSwitch);

            if (timer < 200)
                return;

            if (Active == false)
                return;

            if (game.controller.IsGamePadButtonDown(0, Buttons.DPadUp))
                MoveUp();

            if (game.controller.IsGamePadButtonDown(0, Buttons.DPadDown))
                MoveDown();

            // The left stick counts as up or down past half deflection, on top of the D-pad.
            if (game.controller.GetGamePadLeftThumbStick(0).Y > 0.5)
            {
                MoveUp();
            }
            if (game.controller.GetGamePadLeftThumbStick(0).Y < -0.5)
            {
                MoveDown();
            }
        }


        /// <summary>
        /// Draws nothing while inactive; it also moves Position, so reading Position gives the
        /// drifted value.
        /// </summary>
        public void Draw(GameTime gameTime)
        {

            if (Active == false)
                return;

            int yOffset = 0;
            float dt = (float)(gameTime.ElapsedGameTime.Ticks / 10000000.0);

            // Position is nudged by sine terms scaled by dt, which sum to a bounded sway. X
            // follows roughly -10cos(t), so it stays within a 20 px band over about 6.3 s; Y
            // follows -10cos(2t), the same band at twice the speed.
            sinTimeY += dt * 1;
            sinTimeX += dt * 2;
            Position.X += (float)Math.Sin(sinTimeY) * 10 * dt;
            Position.Y += (float)Math.Sin(sinTimeX) * 20 * dt;

            // Immediate sort mode draws in call order, so each shadow lands under its text.
            game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend,SpriteSortMode.Immediate, SaveStateMode.SaveState);


            // The overlay flickers because it is drawn every frame with a random alpha below 0.5.
            game.spriteBatch.Draw(flickerTex, new Vector2(20, 0), new Color(1, 1, 1, (float)new Random().NextDouble() / 2));

            foreach (SimpleMenuItem item in menuItems)
            {
                // Rows are stacked in list order: with the default spacing of 60, the third entry
                // sits at Y 120.
                item.position.Y = this.VerticalSpacing * yOffset;

                // Locked entries get a fixed reddish label and suffix, with no highlight or slide.
                if (item.isLocked)
                {
                    game.spriteBatch.Draw(menuBack, item.position + Position + new Vector2(10, 0), Color.White);
                    game.spriteBatch.DrawString(this.LockedMenuFont, item.Name + " (DEMO LOCKED)", item.position + Position + new Vector2(0, 7), Color.Black);
                    game.spriteBatch.DrawString(this.LockedMenuFont, item.Name + " (DEMO LOCKED)", item.position + Position + new Vector2(1, 8), new Color(0.8f, 0.3f, 0.3f));
                    
                }
                else
                {
                    if (item != currentlySelected)
                    {
                        // OnSelected puts an entry at X 20; once it loses the highlight it slides
                        // back one pixel per frame and reaches 0 after 20 frames.
                        if (item.position.X > 0)
                        {
                            item.position.X -= 1;
                            item.position.X = MathHelper.Clamp(item.position.X, 0, 20);
                        }


                        game.spriteBatch.Draw(menuBack, item.position + Position + new Vector2(-20, 0), Color.White);
                        // Each label is drawn first in black and then one pixel over in the
                        // entry's color, which gives a drop shadow.
                        game.spriteBatch.DrawString(this.menuFont, item.Name, item.position + Position + new Vector2(0, 1), Color.Black);
                        game.spriteBatch.DrawString(this.menuFont, item.Name, item.position + Position + new Vector2(1, 0), item.Color);
                    }
                    else
                    {
                        game.spriteBatch.Draw(menuBack, item.position + Position + new Vector2(-20, 0), Color.White);
                        // The selected entry uses its own font and is lifted 10 pixels. The crown
                        // is drawn 50 pixels to its left with a random alpha each frame.
                        game.spriteBatch.DrawString(this.menuSelectedFont, item.Name, item.position + Position + new Vector2(0, -11), Color.Black);
                        game.spriteBatch.DrawString(this.menuSelectedFont, item.Name, item.position + Position + new Vector2(1, -10), item.Color);
                        game.spriteBatch.Draw(crown, Position +  currentlySelected.position + new Vector2(-50, -6), new Color(1,1,1,(float)new Random().NextDouble()));
                    }


                    // Toggle entries show ON or OFF, and any entry with a Value shows that text,
                    // both 300 pixels right of the label.
                    if (item.GetMenuType() == BelneRix.SimpleMenuItem.MenuType.BOOL)
                    {

                        string bol = "";
                        if (item.on)
                        {
                            bol = "ON";
                        }
                        else
                        {
                            bol = "OFF";
                        }
                        game.spriteBatch.DrawString(menuFont, "" + bol, item.position + Position + new Vector2(300, 0), item.Color);
                    }

                    if (item.Value != null)
                    {
                        game.spriteBatch.DrawString(this.menuFont, "" + item.Value, item.position + Position + new Vector2(300, 0), item.Color);
                    }
                }



                yOffset++;
            }
            game.spriteBatch.End();
        }
    }
}
