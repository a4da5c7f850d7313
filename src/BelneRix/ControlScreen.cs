using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BelneRix
{
    public class ControlScreen : Microsoft.Xna.Framework.DrawableGameComponent
    {
        private Texture2D tex;
        private Demo game;
        public ControlScreen(Demo game) : base(game)
        {
            this.game = game;
        }

        protected override void LoadContent()
        {
            // The asset name must match the content item. Because the ContentManager caches by
            // name, loading it again gives back the same texture.
            tex = Game.Content.Load<Texture2D>("controlScreen");
            base.LoadContent();
        }

        public override void Draw(GameTime gameTime)
        {
            // Nothing is drawn until LoadContent has stored the texture.
            if (tex == null) { return; }
            game.spriteBatch.Begin();
            // The picture is drawn at the top-left corner at its own size, and White leaves its
            // colours untinted.
            game.spriteBatch.Draw(tex, new Vector2(), Color.White);
            game.spriteBatch.End();
            base.Draw(gameTime);
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }
    }

    /// <summary>
        /// StorageDevice event arguments used when a device is selected or a default device is specified.
        /// </summary>
        public class StorageDeviceEventArgs : EventArgs
        {
            /// <summary>
            /// Response from the user from a selection prompt
            /// </summary>
            public StorageDeviceSelectorEventResponse EventResponse { get; set; }
        }

        /// <summary>
        /// StorageDevice event argument used when user is prompted to select a device
        /// </summary>
        public class StorageDevicePromptEventArgs : EventArgs
        {
            /// <summary>
            /// Prompt the user for a device?
            /// </summary>
            public bool PromptForDevice { get; set; }
        }
}
