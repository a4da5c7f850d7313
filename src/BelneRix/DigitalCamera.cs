/*
 * An in-game camera with a 16-photo roll. In picture mode, A copies the current bloomed screen
 * into a new photo, B hands control back to the game and Y opens a gallery. The gallery is a
 * scrollable strip of framed photos, and X there asks before deleting the one in the middle slot.
 * Update routes controller input by state and Draw routes drawing the same way; both read the
 * shared photos list and currentlySelected. Every Draw also packs all photos as a 4-by-4 sheet
 * into a render target, which SavePhotos writes out and LoadPhotos cuts back into tiles in the
 * same row-major order. Initialize must run before Draw or LoadPhotos, since it sizes the tiles to
 * a quarter of the back buffer and creates the render target and depth buffer.
 */
using System;
using System.Collections;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using BloomPostprocess;

namespace BelneRix
{
    public class DigitalCamera : DrawableGameComponent
    {
        Demo game;
        Texture2D polaroid;
        Texture2D cameraUI;
        Texture2D cameraShotUI;
        ResolveTexture2D resolveTexture;
        
        /// <summary>
        /// A value type held boxed in an ArrayList, so changing a photo means unboxing a copy,
        /// editing it and storing it back, as ReindexPhotos does; currentlySelected is a separate
        /// copy too.
        /// </summary>
        public struct Photo
        {
            public Texture2D image;
            public float rotation;
            public Vector2 position;
            
            public float developTime;
            public int index;
            public string time;
            public string date;
        }
        /// <summary>
        /// Copy of the photo in the gallery's middle slot; its image stays null until a photo is
        /// taken or loaded, and while it is null the gallery draws nothing and X deletes nothing.
        /// </summary>
        Photo currentlySelected;

        public enum State
        {
            TAKINGPHOTO = 0,
            GALLERY,
            VIEWIMAGE,
        }
        /// <summary>
        /// Newest first: TakePhoto inserts at position 0, while LoadPhotos appends in sheet order.
        /// </summary>
        public ArrayList photos = new ArrayList();
        State currentState;

        public LoadSave loadsave;

        /// <summary>
        /// Tile size of the saved photo sheet; Initialize replaces these defaults with a quarter of
        /// the back buffer, e.g. 1280 by 720 gives 320 by 180 tiles, so a 4-by-4 grid fills the
        /// sheet exactly.
        /// </summary>
        private int photoWidth = 512;
        private int photoHeight = 384;

        RenderTarget2D renderTarget1;
        DepthStencilBuffer shadowDepthStencilBuffer;
        DepthStencilBuffer oldBuffer;

        /// <summary>
        /// Size of one gallery card; the strip steps by photoSize.X per photo, and the selection
        /// window is the second card-width, from 440 to 880 pixels.
        /// </summary>
        Vector2 photoSize = new Vector2(440, 380);
        /// <summary>
        /// Horizontal scroll of the gallery strip, clamped in Update to at most 565, its starting
        /// value.
        /// </summary>
        float xPos = 565;
        /// <summary>
        /// Tint reused for each photo and frame in DrawGallery: 1 for the selected one, 0.3 for the
        /// rest.
        /// </summary>
        float color = 0.3f;

        /// <summary>
        /// photoTex is the sheet read by LoadPhotos; PhotoTexture is the sheet rendered by the
        /// latest Draw and is what SavePhotos writes.
        /// </summary>
        Texture2D photoTex;
        Texture2D PhotoTexture;
        float timer = 0;
        System.Random random = new Random();

        MessageBox messageBox;

        bool savingPhotos = false;

        public bool Active = false;

        /// <summary>
        /// Vertical position of the shot overlay, which slides up from 1000 to about 500 in picture
        /// mode.
        /// </summary>
        public float cameraUIMovement = 1000;

        public DigitalCamera(Demo game)
            : base(game)
        {
            this.game = game;
            SetState(State.TAKINGPHOTO);
            this.loadsave = new LoadSave(game);
        }

        /// <summary>
        /// Saves the count and the sheet from the most recent Draw, so a photo taken since the last
        /// drawn frame is not yet in the sheet.
        /// </summary>
        public void SavePhotos(StorageDevice device)
        {
            loadsave.DoSavePhotoCount(game.photoCount);
            loadsave.DoSavePhotos(PhotoTexture);
        }
     


        /// <summary>
        /// Entering the gallery stores the game camera's position and entering picture mode
        /// restores it, so a gallery visit leaves the view as it was. Each of those states picks
        /// its own bloom preset, and picture mode turns both paint points off until B turns them
        /// back on.
        /// </summary>
        public void SetState(State state)
        {
            currentState = state;
            switch (state)
            {
                case State.VIEWIMAGE:
                    game.bloomComponent.settings = BloomSettings.PresetSettings[8]; 
                    break;
                case State.GALLERY:
                    game.camera.camera.StorePosition();
                    game.bloomComponent.settings = BloomSettings.PresetSettings[3]; 
                    break;
                case State.TAKINGPHOTO:
                    game.camera.camera.RestorePosition();
                    game.paint.SetPointEnabled(false);
                    game.paint2.SetPointEnabled(false);
                    savingPhotos = false;
                    break;
            }
        }

        
        /// <summary>
        /// Snapshots the bloom component's screen by copying its pixels as ints into a new
        /// back-buffer-sized texture. The tilt is a whole number from -400 to 399 divided by 1000,
        /// giving -0.4 to 0.399 radians.
        /// </summary>
        public void TakePhoto()
        {
            game.SetBloomFade(10, 10, 0.4f, 0.5f);
            Photo photo = new Photo();
            Texture2D newPicture = new Texture2D(
                    game.graphics.GraphicsDevice,
                    game.graphics.PreferredBackBufferWidth,
                    game.graphics.PreferredBackBufferHeight);

            Texture2D screen = game.bloomComponent.GetScreen();
            int[] data = new int[screen.Width * screen.Height];
            screen.GetData<int>(data);
            newPicture.SetData<int>(data);

            photo.image = newPicture;
            photo.developTime = 1.0f;
            photo.index = photos.Count;
            photo.time = DateTime.Now.ToLongTimeString();
            photo.date = DateTime.Now.ToLongDateString();
            float randDegree = new Random().Next(-400, 400);
            photo.rotation = randDegree/1000;
            photos.Insert(0, photo);
            ReindexPhotos();

            // The first photo becomes the selection so the gallery has something to draw; later
            // photos leave the selection alone.
            if (photos.Count == 1)
            {
                currentlySelected = (Photo)photos[0];
            }
        }


        /// <summary>
        /// oldBuffer records the device's depth buffer as it is at this moment, and Draw puts it
        /// back after each render-target pass.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            resolveTexture = new ResolveTexture2D(
                    game.graphics.GraphicsDevice,
                    game.graphics.PreferredBackBufferWidth,
                    game.graphics.PreferredBackBufferHeight,
                    1,
                    game.graphics.GraphicsDevice.DisplayMode.Format);

            PresentationParameters pp = game.graphics.GraphicsDevice.PresentationParameters;
            renderTarget1 = new RenderTarget2D(
                    game.graphics.GraphicsDevice,
                    game.graphics.PreferredBackBufferWidth,
                    game.graphics.PreferredBackBufferHeight,
                    1,
                    game.graphics.GraphicsDevice.DisplayMode.Format);

            // Depth buffer matching the render target's size, used only during the off-screen
            // sheet pass.
            shadowDepthStencilBuffer = new DepthStencilBuffer(
                    game.graphics.GraphicsDevice,
                    game.graphics.PreferredBackBufferWidth,
                    game.graphics.PreferredBackBufferHeight,
                       DepthFormat.Depth24Stencil8);

            oldBuffer = game.graphics.GraphicsDevice.DepthStencilBuffer;

            photoWidth = game.graphics.PreferredBackBufferWidth / 4;
            photoHeight = game.graphics.PreferredBackBufferHeight / 4;
        }

        

        protected override void LoadContent()
        {
            polaroid = game.Content.Load<Texture2D>("polaroid");
            messageBox = new MessageBox(game);
            messageBox.onOk += new MessageBox.onOkEvent(messageBox_onOk);
            cameraUI = game.Content.Load<Texture2D>("UI\\camera_ui");
            cameraShotUI = game.Content.Load<Texture2D>("UI\\camerashot_ui");
            messageBox.LoadContent();
            base.LoadContent();
        }

        /// <summary>
        /// Lays photos out row-major, four per row, at tile size: photo 5 lands at column 1, row 1,
        /// i.e. at (320, 180) with 320-by-180 tiles. LoadPhotos reads tiles back in the same order,
        /// so the two must agree.
        /// </summary>
        private void DrawPhotos()
        {
            game.graphics.GraphicsDevice.Clear(Color.Black);
            game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            int x = 0;
            int y = 0;
            for (int i = 0; i < photos.Count; i++)
            {
                Photo photo = (Photo)photos[i];
                game.spriteBatch.Draw(
                    photo.image,
                    new Rectangle(
                        x * photoWidth,
                        y * photoHeight,
                        photoWidth,
                        photoHeight),
                    Color.White);
                x++;
                if (x == 4)
                {
                    y++;
                    x = 0;
                }
            }
            game.spriteBatch.End();
        }


        /// <summary>
        /// Reads the count before the sheet; a missing sheet resets the count to 0 and leaves the
        /// list untouched.
        /// </summary>
        public void LoadPhotos(StorageDevice device)
        {
            game.photoCount = loadsave.DoLoadPhotoCount();
            photoTex = loadsave.DoLoadPhotos();
            if (photoTex == null)
            {
                game.photoCount = 0;
                return;
            }
            try
            {
                // Rows outer, columns inner, matching DrawPhotos; tiles stop once the whole list,
                // including photos already in it, holds photoCount photos.
                for (int y = 0; y < 4; y++)
                {
                    for (int x = 0; x < 4; x++)
                    {
                        if (photos.Count < game.photoCount)
                        {
                            Texture2D newPhotoTex = new Texture2D(game.graphics.GraphicsDevice, photoWidth, photoHeight);
                            int[] data = new int[photoWidth * photoHeight];
                            photoTex.GetData<int>(0, new Rectangle(x * photoWidth, y * photoHeight, photoWidth, photoHeight), data, 0, (photoWidth * photoHeight));
                            newPhotoTex.SetData<int>(data);
                            Photo photo = new Photo();
                            photo.image = newPhotoTex;
                            // Loaded photos get a fresh tilt from -0.5 to 0.499 radians and
                            // placeholder date and time, as the sheet stores only pixels.
                            float randDegree = random.Next(-500, 500);
                            photo.rotation = randDegree/1000;
                            photo.index = photos.Count;
                            photo.date = "No date";
                            photo.time = "No Time";
                            photos.Add(photo);
                        }
                    }
                }
            }
            catch
            {
                // A sheet that no longer fits the tiles keeps the photos read so far, and the
                // count says so.
                game.photoCount = photos.Count;
            }
            if (photos.Count != 0)
            {
                currentlySelected = (Photo)photos[0];
            }
        }

        /// <summary>
        /// Selection comes from layout: a card is selected when its left edge, xPos plus its slot
        /// times 440 plus 5, lies strictly between 440 and 880. At the start xPos is 565, so card 0
        /// sits at 570 and is selected, while card 1 at 1010 is not. Scrolling a different card
        /// into the window plays the slide sound once.
        /// </summary>
        public void DrawGallery(GameTime gameTime)
        {
            float time = gameTime.ElapsedGameTime.Ticks / 10000000f;
            if (currentlySelected.image != null)
            {
                int x = 0;
                game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                color = 1;
                for (int i = 0; i < photos.Count; i++)
                {
                    
                    Photo newphoto = (Photo)photos[i];
                    float nn = (int)xPos + (x * (int)photoSize.X) + 5;
                    if (nn > photoSize.X && nn < photoSize.X * 2)
                    {
                        if (newphoto.index != currentlySelected.index)
                        {
                            game.audioManager.PlayFX("Photo_Slide");
                        }
                        
                        color = 1;
                        currentlySelected = newphoto;
                    }
                    else
                    {
                        color = 0.3f;
                    }
                    // The origin is the image centre, so the rectangle's corner marks where the
                    // centre lands and the tilt turns the photo about it; the frame below uses the
                    // same tilt, with its origin raised 20 source pixels.
                    game.spriteBatch.Draw(
                        newphoto.image,
                        new Rectangle((int)xPos + x * (int)photoSize.X + 5,
                            300,
                            (int)photoSize.X,
                            (int)photoSize.Y
                            ),

                        new Rectangle(0, 0, newphoto.image.Width, newphoto.image.Height),
                        new Color(color, color, color, 1),
                        newphoto.rotation,
                        new Vector2(newphoto.image.Width / 2, newphoto.image.Height / 2),
                        SpriteEffects.None,
                        0
                    );

                    // Drawn after the photo in Deferred mode, so the frame sits on top of it; it
                    // is 30 pixels wider and 110 taller than the card.
                    game.spriteBatch.Draw(
                        polaroid,
                        new Rectangle((int)xPos + x * (int)photoSize.X + 10,
                            290,
                            (int)photoSize.X + 30,
                            (int)photoSize.Y + 110
                            ),

                        new Rectangle(0, 0, polaroid.Width, polaroid.Height),
                        new Color(color, color, color, 1),
                        newphoto.rotation,
                        new Vector2(polaroid.Width / 2, polaroid.Height / 2-20),
                        SpriteEffects.None,
                        0
                    );
                    x++;
                    photos[i] = newphoto;
                }
                // Full-screen overlay drawn over the whole strip.
                game.spriteBatch.Draw(
                        game.blackOverlay,  
                        new Rectangle(0, 0, 
                            game.graphics.PreferredBackBufferWidth,
                            game.graphics.PreferredBackBufferHeight),
                        Color.White);

                // Shows position as index+1 out of the count, e.g. 3 / 7, which relies on each
                // index matching its list position.
                game.spriteBatch.DrawString(game.spriteFont, (currentlySelected.index+1).ToString() + " / " + photos.Count, new Vector2(500, 660), Color.White);

                if (photos.Count == 0)
                {
                    game.spriteBatch.DrawString(game.spriteFont, "No photos in the gallery", new Vector2(350, 300), Color.White);
                }

                game.spriteBatch.End();
            }
            game.controller.IsAnyButtonPressed(Buttons.LeftStick);
        }

        /// <summary>
        /// The right stick pans the camera target at 25 units per second at full deflection, and
        /// the shot overlay slides up 300 pixels per second until it is at or just below 500.
        /// </summary>
        public void DrawTakingPhoto(GameTime gameTime)
        {
            float time = gameTime.ElapsedGameTime.Ticks / 10000000f;
            game.cameraTargetOffset.X += game.controller.GetGamePadRightThumbStick(0).X * 25 * time;
            game.cameraTargetOffset.Y += game.controller.GetGamePadRightThumbStick(0).Y * 25 * time;
            
            if (cameraUIMovement > 500)
            {
                cameraUIMovement -= (time * 300);
            }
            game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            game.spriteBatch.DrawString(game.spriteFont, game.photoCount.ToString() + " \\ " + 16 + " ", new Vector2(500, 640), Color.White);
            game.spriteBatch.Draw(cameraShotUI, new Vector2(0, cameraUIMovement), Color.White);
            game.spriteBatch.End();
        }


        /// <summary>
        /// Captures the back buffer first so the scene drawn so far can be put back after the
        /// device switches to the render target. After the sheet pass it restores the depth buffer,
        /// redraws the captured scene and adds the current state's overlay; the sheet is rebuilt on
        /// every visible frame, whatever the state.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (!Visible)
                return;

            game.graphics.GraphicsDevice.ResolveBackBuffer(resolveTexture);
            game.graphics.GraphicsDevice.DepthStencilBuffer = shadowDepthStencilBuffer;
            game.graphics.GraphicsDevice.SetRenderTarget(0, renderTarget1);
            
            game.graphics.GraphicsDevice.Clear(Color.Black);
            DrawPhotos();

            game.graphics.GraphicsDevice.SetRenderTarget(0, null);
            PhotoTexture = (Texture2D)renderTarget1.GetTexture();

            game.graphics.GraphicsDevice.DepthStencilBuffer = oldBuffer;

            game.spriteBatch.Begin();
            game.spriteBatch.Draw(resolveTexture, new Vector2(0,0), Color.White);
            game.spriteBatch.End();

            switch (currentState)
            {
                case State.TAKINGPHOTO:
                    DrawTakingPhoto(gameTime);
                    break;
                case State.GALLERY:
                    DrawGallery(gameTime);
                    game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    game.spriteBatch.Draw(cameraUI, new Vector2(0, 550), Color.White);
                    game.spriteBatch.End();
                    break;
            }
            messageBox.Draw(gameTime);
            base.Draw(gameTime);
        }

        /// <summary>
        /// Renumbers every photo to its list position after an insert or removal, writing each
        /// boxed copy back.
        /// </summary>
        private void ReindexPhotos()
        {
            for (int i = 0; i < photos.Count; i++)
            {
                Photo photo = (Photo)photos[i];
                photo.index = i;
                photos[i] = photo;
            }
        }

        /// <summary>
        /// A full roll returns before B and Y are checked, so nothing else acts that frame. B plays
        /// the power-off sound, turns the paint points back on and returns the game to its GAME
        /// state; Y opens the gallery only when there are photos.
        /// </summary>
        private void UpdateTakingPhoto(GameTime gameTime)
        {
            float time = gameTime.ElapsedGameTime.Ticks / 10000000f;
            game.UpdateGameCamera(time);
            if (game.controller.IsAnyButtonPressed(Buttons.A))
            {
                // The full sound plays only at the sixteen-photo limit; under it the shutter
                // sound plays.
                if (game.photoCount >= 16)
                {
                    game.audioManager.PlayFX("Camera_Full");
                    return;
                }
                game.audioManager.PlayFX("Camera_TakePhoto");
                TakePhoto();
                game.photoCount++;
            }

            if (game.controller.IsAnyButtonPressed(Buttons.B))
            {
                game.audioManager.PlayFX("Camera_PowerOff");
                savingPhotos = true;
                game.paint.SetPointEnabled(true);
                game.paint2.SetPointEnabled(true);
                game.SetState(Demo.GameState.GAME);
            }

            if (game.controller.IsAnyButtonPressed(Buttons.Y))
            {
                if (photos.Count > 0)
                {
                    SetState(State.GALLERY);
                }
            }

        }

        /// <summary>
        /// Buttons are checked in the order A, B, X, and A and B return, so only one of them acts
        /// per frame; X only opens the confirmation box, and deletion happens in messageBox_onOk
        /// once the player confirms.
        /// </summary>
        private void UpdateGallery(GameTime gameTime)
        {
            
            game.camerashotManager.Update(gameTime);
            if (game.controller.IsAnyButtonPressed(Buttons.A) && photos.Count > 0)
            {
                timer = 0;
                return;
            }

            if (game.controller.IsAnyButtonPressed(Buttons.B))
            {
                SetState(State.TAKINGPHOTO);
                timer = 0;
                return;
            }

            if (game.controller.IsAnyButtonPressed(Buttons.X))
            {
                if (currentlySelected.image != null)
                {
                    if (photos.Count > 0)
                    {
                        messageBox.Show("Delete Photo", "Are you sure you want to delete?");
                    }
                }
                timer = 0;
            }



        }

        /// <summary>
        /// Declared without override, so it hides the base Update and runs only when called through
        /// this type. While no message box is open, each stick scrolls the strip at 800 pixels per
        /// second in any state, and pushing right moves it left. The clamp keeps the last card
        /// reachable: with 5 photos, xPos stays between -1320 and 565. The message box updates even
        /// while open, so it can be answered.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            float time = gameTime.ElapsedGameTime.Ticks / 10000000f;
            if (!messageBox.IsActive())
            {
                xPos -= game.controller.GetGamePadRightThumbStick(0).X * time * 800;
                xPos -= game.controller.GetGamePadLeftThumbStick(0).X * time * 800;
            
                xPos = MathHelper.Clamp(xPos, -(photos.Count*photoSize.X) +  (photoSize.X * 2), 565);

                // The timer counts milliseconds only while Active, and the gallery's A, B and X
                // presses reset it.
                if (Active)
                {
                    timer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    switch (currentState)
                    {
                        case State.GALLERY:
                            UpdateGallery(gameTime);
                            break;
                        case State.TAKINGPHOTO:
                            UpdateTakingPhoto(gameTime);
                            break;
                    }
                }
            }
            base.Update(gameTime);
            messageBox.Update(gameTime);
        }

        void loadsave_onPhotosFinishedSavingEvent(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Removes by the selection's index, which ReindexPhotos keeps matching list positions;
        /// currentlySelected still holds the removed photo, its texture disposed, until the gallery
        /// reselects.
        /// </summary>
        void messageBox_onOk(object sender, EventArgs e)
        {
            currentlySelected.image.Dispose();
            photos.RemoveAt(currentlySelected.index);
            game.photoCount--;
            ReindexPhotos();
            
        }


    }
}
