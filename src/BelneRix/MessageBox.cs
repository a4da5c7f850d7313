/*
 * Shows a modal two-button dialog. Show sets the title and text, activates the dialog and restarts
 * its input timer. While it is active, Draw renders a centered box with both lines of text
 * centered horizontally. Update ignores input for the first 300 ms, then a gamepad A fires the ok
 * handlers and B fires the cancel handlers, and either one hides the box. Subscribers stay
 * attached across Show calls until Reset.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BelneRix
{
    public class MessageBox
    {
        Demo game;
        Texture2D messageBox;

        SpriteFont messageFont;
        SpriteFont titleFont;

        /// <summary>
        /// Top-left corner of the box, computed once in LoadContent to center the texture; a
        /// 1280x720 viewport and a 400x200 texture give (440,260).
        /// </summary>
        Vector2 position = new Vector2();

        bool active = false;

        string Title = "Quit Game";
        string Message = "Are you sure you want to quit?";

        public bool IsActive() { return active; }

        /* Events */
        private event onOkEvent okHandler;
        private event onCancelEvent cancelHandler;

        /// <summary>
        /// The public events wrap private ones, so outside code can only add or remove handlers,
        /// while Reset can wipe them all.
        /// </summary>
        public event onOkEvent onOk
        {
            add { okHandler += value; }
            remove { okHandler -= value; }
        }

        public event onCancelEvent onCancel
        {
            add { cancelHandler += value; }
            remove { cancelHandler -= value; }
        }
        public MessageBox(Demo game)
        {
            this.game = game;
        }
        /// <summary>
        /// Drops every ok and cancel subscriber; Show does not do this itself.
        /// </summary>
        public void Reset()
        {
            okHandler = null;
            cancelHandler = null;
        }
        /// <summary>
        /// Zeroing the timer makes the 300 ms input guard apply again to the new dialog.
        /// </summary>
        public void Show(string Title, string Message)
        {
            timer = 0;
            this.Title = Title;
            this.Message = Message;
            active = true;
        }
        public void Hide()
        {
            active = false;
        }
        public void LoadContent()
        {
            messageBox = game.Content.Load<Texture2D>("UI\\MessageBox");
            // Integer division: for odd sizes the half-pixel is lost before the value is stored as
            // a float.
            position.X = (game.graphics.GraphicsDevice.Viewport.Width / 2) - (messageBox.Width / 2);
            position.Y = (game.graphics.GraphicsDevice.Viewport.Height / 2) - (messageBox.Height / 2);

            titleFont = game.Content.Load<SpriteFont>("Fonts\\Due32");
            messageFont = game.Content.Load<SpriteFont>("Fonts\\Due22");
        }
        public void Draw(GameTime gameTime)
        {
            if (!active) return;

            // The truncated width centers the title: x is half the box width minus half the text
            // width, and y sits 20 px below the box top (70 px for the message).
            Vector2 size = titleFont.MeasureString(Title);
            int width = (int)size.X;

            // SaveState makes End restore the device state, so later 3D drawing is not left with
            // sprite settings.
            game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            game.spriteBatch.Draw(messageBox, position, new Color(1.0f, 1.0f, 1.0f, 1.0f));
            game.spriteBatch.DrawString(titleFont, Title, position + new Vector2((messageBox.Width / 2) - (width / 2), 20), Color.Gold);

            size = messageFont.MeasureString(Message);
            width = (int)size.X;

            game.spriteBatch.DrawString(messageFont, Message, position + new Vector2((messageBox.Width / 2) - (width / 2), 70), Color.White);
            game.spriteBatch.End();
        }


        /// <summary>
        /// Milliseconds accumulated since the last Show or button response.
        /// </summary>
        float timer = 0;
        public void Update(GameTime gameTime)
        {
            if (!active) return;
            timer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (timer < 300) return;

            // A is checked first, so if A and B are both down, only ok fires. The box is marked
            // inactive before the handler runs, so a handler may call Show to reopen it.
            if (game.controller.IsGamePadButtonDown((int)PlayerIndex.One, Buttons.A))
            {
                active = false;
                if (okHandler != null)
                    okHandler(this, new EventArgs());
                timer = 0;
                return;
            }
            if (game.controller.IsGamePadButtonDown((int)PlayerIndex.One, Buttons.B))
            {
                active = false;
                if (cancelHandler != null)
                    cancelHandler(this, new EventArgs());
                timer = 0;
            }
        }

        #region Events

        /* delgates*/
        public delegate void onOkEvent(object sender, EventArgs e);
        public delegate void onCancelEvent(object sender, EventArgs e);
        #endregion Events
    }
}
