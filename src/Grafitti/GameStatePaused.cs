/*
 * Runs the pause screen: three menus (main, options and storage), of which menuState picks the one
 * that updates and draws, over a slideshow of the camera's photos dropping down the screen. The
 * constructor creates the menus, LoadContent loads their assets, and Init fills them with items
 * and wires each click to a handler. EnterState resets the slideshow, hides the camera and star
 * menu, stops painting and saves the camera pose that Update restores on Start. Confirmations use
 * the game's shared message box, and no menu updates while it is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using BelneRix;


namespace Grafitti
{
    class GameStatePaused : GameState
    {
        /// <summary>
        /// Selects which of the three menus is shown; back actions and the Back items return to
        /// MAINMENU.
        /// </summary>
        private enum MenuState
        {
            MAINMENU,OPTIONS,STORAGE            
        }

        private SimpleMenu simpleMenu,optionsMenu,storageMenu;
        private Demo game; 
        
        SimpleMenuItem saveGame,takePhotos,loadGame,boomboxMenu,WhackControls,SelectDevice, storage;
        public SimpleMenuItem unlock, projectionMode;
        Texture2D paintSplat;
        MenuState menuState;

        Texture2D polaroid;

        private Random rnd = new Random();
        
        /// <summary>
        /// Camera pose saved in EnterState and put back when Start leaves the pause screen.
        /// </summary>
        Vector3 camPosition;
        Vector3 camTarget;

        /// <summary>
        /// Photos currently falling on screen; EnterState and the exit confirmation empty the list.
        /// </summary>
        ArrayList photos = new ArrayList();
        /// <summary>
        /// Index of the next camera photo to drop; it wraps to 0 after the last one.
        /// </summary>
        int photoindex=0;
        int maxPhotos = 0;

        /// <summary>
        /// Milliseconds since the last drop, compared with dropTimer, which starts at 3000 and is
        /// re-rolled to 3000-6999 after each drop.
        /// </summary>
        float timer = 0f;
        int dropTimer = 3000;
        
        public GameStatePaused(Demo game)
            : base()
        {
            this.game = game;
            // All three menus share one screen position, since only one of them is drawn at a
            // time.
            simpleMenu = new SimpleMenu(game, new Vector2(200, 200));
            simpleMenu.VerticalSpacing = 36;
            optionsMenu = new SimpleMenu(game, new Vector2(200, 200));
            optionsMenu.VerticalSpacing = 36;
            storageMenu = new SimpleMenu(game, new Vector2(200, 200));
            storageMenu.VerticalSpacing = 36;
            menuState = MenuState.MAINMENU;

        }

        public override void LoadContent()
        {
            simpleMenu.LoadContent();
            optionsMenu.LoadContent();
            storageMenu.LoadContent();
            polaroid = game.Content.Load<Texture2D>("polaroid");
            paintSplat = game.Content.Load<Texture2D>("UI\\paintsplat");
            
            base.LoadContent();
        }

        public override void Init()
        {                      

            SimpleMenuItem resumeGame = new SimpleMenuItem("Resume");
            // Resume plays a sound and returns to the game without restoring the saved camera
            // pose, unlike Start in Update.
            resumeGame.onClickedEvent += new SimpleMenuItem.onItemClicked(startSpraying_onClickedEvent);
            
            simpleMenu.AddMenuItem(resumeGame);
            // Back on the main menu resumes the game; on the options and storage menus it returns
            // to the main menu.
            simpleMenu.onBackpressed += new SimpleMenu.onBackPressed(simpleMenu_onBackpressed);

            takePhotos = new SimpleMenuItem("Camera");
            takePhotos.onClickedEvent += new SimpleMenuItem.onItemClicked(takePhotos_onClickedEvent);
            simpleMenu.AddMenuItem(takePhotos);

            boomboxMenu = new SimpleMenuItem("Ghetto Blaster");            
            boomboxMenu.onClickedEvent += new SimpleMenuItem.onItemClicked(boomboxMenu_onClickedEvent);            
            simpleMenu.AddMenuItem(boomboxMenu);
            storage = new SimpleMenuItem("Storage");
            storage.onClickedEvent += new SimpleMenuItem.onItemClicked(storage_onClickedEvent);                       
            simpleMenu.AddMenuItem(storage);

            SimpleMenuItem menu_TUTORIAL = new SimpleMenuItem("Black Book");
            menu_TUTORIAL.onClickedEvent += new SimpleMenuItem.onItemClicked(tutorial_onClickedEvent);
            simpleMenu.AddMenuItem(menu_TUTORIAL);

            SimpleMenuItem optionsMenuItem = new SimpleMenuItem("Options");
            optionsMenuItem.onClickedEvent += new SimpleMenuItem.onItemClicked(options_onClickedEvent);
            simpleMenu.AddMenuItem(optionsMenuItem);

            unlock = new SimpleMenuItem("Buy Full Game");
            unlock.onClickedEvent += new SimpleMenuItem.onItemClicked(unlock_onClickedEvent);
            simpleMenu.AddMenuItem(unlock);

            SimpleMenuItem exitOption = new SimpleMenuItem("Return To Game Library");
            exitOption.onClickedEvent += new SimpleMenuItem.onItemClicked(exitGame_onClickedEvent);
            simpleMenu.AddMenuItem(exitOption);

            simpleMenu.SetCurrentlySelected();

            /*OPTIONS MENU*/
            SimpleMenuItem optionsDrips = new SimpleMenuItem("Drips");
            optionsDrips.onClickedEvent += new SimpleMenuItem.onItemClicked(dripsEnabled_onClickedEvent);
            // Each toggle starts from the current option value. Its handler copies the item's new
            // on state back into gameOptions.
            optionsDrips.on = game.gameOptions.bDripsEnabled;
            optionsDrips.SetMenuType(SimpleMenuItem.MenuType.BOOL);
            optionsMenu.AddMenuItem(optionsDrips);

            SimpleMenuItem optionsVibrate = new SimpleMenuItem("Vibration");
            optionsVibrate.onClickedEvent += new SimpleMenuItem.onItemClicked(vibrationEnabled_onClickedEvent);
            optionsVibrate.on = game.gameOptions.bVibrationEnabled;
            optionsVibrate.SetMenuType(SimpleMenuItem.MenuType.BOOL);
            optionsMenu.AddMenuItem(optionsVibrate);

            WhackControls = new SimpleMenuItem("Left Handed");
            WhackControls.onClickedEvent += new SimpleMenuItem.onItemClicked(WhackControls_onClickedEvent);
            WhackControls.on = game.gameOptions.WhackedOutControls;
            WhackControls.SetMenuType(SimpleMenuItem.MenuType.BOOL);
            optionsMenu.AddMenuItem(WhackControls);

            projectionMode = new SimpleMenuItem("Projector Mode");
            projectionMode.onClickedEvent += new SimpleMenuItem.onItemClicked(projectionMode_onClickedEvent);
            projectionMode.on = game.gameOptions.bProjectorMode;
            projectionMode.SetMenuType(SimpleMenuItem.MenuType.BOOL);
            optionsMenu.AddMenuItem(projectionMode);

            SimpleMenuItem optionslockCamera = new SimpleMenuItem("Lock Camera");
            optionslockCamera.onClickedEvent += new SimpleMenuItem.onItemClicked(lockCamera_onClickedEvent);
            optionslockCamera.on = game.gameOptions.lockCameraToPointer;
            optionslockCamera.SetMenuType(SimpleMenuItem.MenuType.BOOL);
            optionsMenu.onBackpressed+=new SimpleMenu.onBackPressed(optionsMenu_onBackpressed);

            SimpleMenuItem optionsResetCanvas = new SimpleMenuItem("Clean Wall");
            optionsResetCanvas.onClickedEvent += new SimpleMenuItem.onItemClicked(resetCanvas_onClickedEvent);
            optionsMenu.AddMenuItem(optionsResetCanvas);

            SimpleMenuItem optionsCleanTrain = new SimpleMenuItem("Clean Train");
            optionsCleanTrain.onClickedEvent += new SimpleMenuItem.onItemClicked(cleanTrain_onClickedEvent);
            optionsMenu.AddMenuItem(optionsCleanTrain);

            SimpleMenuItem optionsBack = new SimpleMenuItem("Back");
            optionsBack.onClickedEvent += new SimpleMenuItem.onItemClicked(backtoMainMenu_onClickedEvent);
            optionsMenu.AddMenuItem(optionsBack);

            optionsMenu.SetCurrentlySelected();

            /*STORAGE MENU*/
            loadGame = new SimpleMenuItem("Load Game");
            loadGame.onClickedEvent += new SimpleMenuItem.onItemClicked(loadGame_onClickedEvent);
            storageMenu.AddMenuItem(loadGame);
            
            saveGame = new SimpleMenuItem("Save Game");
            saveGame.onClickedEvent += new SimpleMenuItem.onItemClicked(saveGame_onClickedEvent);
            storageMenu.AddMenuItem(saveGame);

            SimpleMenuItem storageBack = new SimpleMenuItem("Back");
            storageBack.onClickedEvent += new SimpleMenuItem.onItemClicked(backtoMainMenu_onClickedEvent);
            storageMenu.AddMenuItem(storageBack);

            storageMenu.onBackpressed+=new SimpleMenu.onBackPressed(storageMenu_onBackpressed);

            storageMenu.SetCurrentlySelected();

            base.Init();
        }

        void WhackControls_onClickedEvent(object sender, EventArgs e)
        {
            // The sender is the toggled item, so its on field holds the new choice, and the
            // control layout changes at once rather than on resume.
            SimpleMenuItem on=(SimpleMenuItem)sender;
            
            game.gameOptions.bWhackControls=on.on;
            if(game.gameOptions.bWhackControls==true)
                game.SetControlsWhack();
            else
                game.SetControls();
        }

        /// <summary>
        /// Stores the choice, then either turns the blaster on or only clears bBoomBoxMode. In both
        /// cases it leaves the pause screen for the game.
        /// </summary>
        void boomboxMenu_onClickedEvent(object sender, EventArgs e)
        {
            SimpleMenuItem onItem = (SimpleMenuItem)sender;
            game.gameOptions.bBoomBoxShiz = onItem.on;
            if (onItem.on)
            {
                game.TurnBlasterOn();
            }
            else
                game.bBoomBoxMode = false;
                
            game.SetState(Demo.GameState.GAME);
        }

        /// <summary>
        /// Turning the option on goes straight to the PROJECTOR state; turning it off resumes the
        /// game.
        /// </summary>
        void projectionMode_onClickedEvent(object sender, EventArgs e)
        {
            SimpleMenuItem on = (SimpleMenuItem)sender;
            game.gameOptions.bProjectorMode = on.on;
            if (on.on)
            {    
                game.SetState(Demo.GameState.PROJECTOR);
            }
            else
                game.SetState(Demo.GameState.GAME);
        }

        void vibrationEnabled_onClickedEvent(object sender, EventArgs e)
        {
            SimpleMenuItem on = (SimpleMenuItem)sender;
            game.gameOptions.bVibrationEnabled = on.on;
        }

        void storageMenu_onBackpressed(object sender, EventArgs e)
        {
            menuState = MenuState.MAINMENU;
        }

        void optionsMenu_onBackpressed(object sender, EventArgs e)
        {
            menuState = MenuState.MAINMENU;
        }

        void simpleMenu_onBackpressed(object sender, EventArgs e)
        {
            game.SetState(Demo.GameState.GAME);
        }

        void storage_onClickedEvent(object sender, EventArgs e)
        {
            // Only switches menuState; Update and Draw then route to the storage menu.
            menuState = MenuState.STORAGE;                       
        }

        void SelectDevice_onClickedEvent(object sender, EventArgs e)
        {
            game.myGameState.Device = null;
            game.storageCompleteState = Demo.StorageCompleteState.NONE;
            game.CheckValidDevice();
            game.SetState(Demo.GameState.GAME);
        }

        void templateTest_onClickedEvent(object sender, EventArgs e)
        {
        }
        private void lockCamera_onClickedEvent(object sender,EventArgs e)
        {
            SimpleMenuItem onItem = (SimpleMenuItem)sender;
            game.gameOptions.lockCameraToPointer = onItem.on;            
        }
        private void dripsEnabled_onClickedEvent(object sender, EventArgs e)
        {
            SimpleMenuItem onItem = (SimpleMenuItem)sender;
            game.gameOptions.bDripsEnabled = onItem.on;
        }
        private void backtoMainMenu_onClickedEvent(object sender, EventArgs e)
        {
            menuState = MenuState.MAINMENU;
        }

        void options_onClickedEvent(object sender, EventArgs e)
        {
            menuState = MenuState.OPTIONS;
        }

        void tutorial_onClickedEvent(object sender, EventArgs e)
        {            
            game.SetState(Demo.GameState.TUTORIAL);
        }        
       
        void unlock_onClickedEvent(object sender, EventArgs e)
        {
            game.ShowMarketPlace();            
        }

        /// <summary>
        /// Must run after Init, which creates these items; before that the fields are null.
        /// </summary>
        public void LockMenuItems()
        {
            saveGame.Lock();
            takePhotos.Lock();
            loadGame.Lock();
            storage.Lock();
            projectionMode.Lock();
            
        }

        /// <summary>
        /// Besides unlocking the items, removes the Buy Full Game entry from the main menu.
        /// </summary>
        public void UnlockMenuItems()
        {
            saveGame.UnLock();
            takePhotos.UnLock();
            loadGame.UnLock();            
            simpleMenu.RemoveMenuItem(unlock);
            storage.UnLock();
            projectionMode.UnLock();
        }

        /// <summary>
        /// Disables the main menu while the confirmation is open. Cancel reuses the wall's cancel
        /// handler, which only re-enables the menu.
        /// </summary>
        void cleanTrain_onClickedEvent(object sender, EventArgs e)
        {
            simpleMenu.Active = false;
            game.messageBox.Reset();
            game.messageBox.Show("Clean Train", "Are you sure you want to clean the train?");
            
            game.messageBox.onOk+=new MessageBox.onOkEvent(cleanTrainOK);
            game.messageBox.onCancel+=new MessageBox.onCancelEvent(resetCanvasCANCEL);
        }

        void takePhotos_onClickedEvent(object sender, EventArgs e)
        {            
            game.SetState(Demo.GameState.CAMERAMODE);
        }

        void loadGame_onClickedEvent(object sender, EventArgs e)
        {

            game.myGameState.Device = null;
            game.LoadGame(true);
        }

        void resetCanvas_onClickedEvent(object sender, EventArgs e)
        {
            simpleMenu.Active = false;
            game.messageBox.Reset();
            game.messageBox.Show("Clean Wall", "Are you sure you want to clean the wall?");
            game.messageBox.onOk += new MessageBox.onOkEvent(resetCanvasOK);
            game.messageBox.onCancel += new MessageBox.onCancelEvent(resetCanvasCANCEL);
        }

        void saveGame_onClickedEvent(object sender, EventArgs e)
        {

            game.myGameState.Device = null;
            game.SaveGame();
        }

        void startSpraying_onClickedEvent(object sender, EventArgs e)
        {
            game.audioManager.PlayFX("Scratch");
            game.SetState(Demo.GameState.GAME);
        }   

        void exitGame_onClickedEvent(object sender, EventArgs e)
        {
            simpleMenu.Active = false;
            game.messageBox.Reset();
            game.messageBox.Show("Exit Game", "Are you sure you want to exit?");

            game.messageBox.onOk += new MessageBox.onOkEvent(messageBox_onOk);
            game.messageBox.onCancel += new MessageBox.onCancelEvent(messageBox_onCancel);
        }

        /// <summary>
        /// OK on Clean Train clears paint2's canvas, while Clean Wall clears paint's. Both close
        /// the box, re-enable the menu and resume the game.
        /// </summary>
        void cleanTrainOK(object sender, EventArgs e)
        {
            game.paint2.ClearCanvas();
            game.messageBox.Hide();
            simpleMenu.Active = true;
            game.SetState(Demo.GameState.GAME);
        }

        void resetCanvasOK(object sender, EventArgs e)
        {
            game.paint.ClearCanvas();
            game.messageBox.Hide();
            simpleMenu.Active = true;
            game.SetState(Demo.GameState.GAME);
        }

        void resetCanvasCANCEL(object sender, EventArgs e)
        {
            simpleMenu.Active = true;                        
        }

        void messageBox_onCancel(object sender, EventArgs e)
        {
            simpleMenu.Active = true;          
        }

        /// <summary>
        /// Exit is deferred: the falling photos are cleared and the splat transition starts, and
        /// the game exits only when its finish event fires.
        /// </summary>
        void messageBox_onOk(object sender, EventArgs e)
        {
            photos.Clear();
            game.splatFX.StartSplat();
            game.splatFX.onTransitionFinished += new SplatFX.onTranisitionComplete(splatFX_onTransitionFinished);

        }

        void splatFX_onTransitionFinished(object sender, EventArgs e)
        {
            game.Exit();
        }

        public override void EnterState()
        {
            // Resets the slideshow so it starts again from the first camera photo each time the
            // game pauses.
            photoindex = 0;
            maxPhotos = 0;

            photos.Clear();
            game.bloomComponent.settings = BloomPostprocess.BloomSettings.PresetSettings[1];
            // The camera component may be absent, so it is only hidden when present; the star menu
            // is hidden without a check.
            if (game.DigitalCamera != null)
            {
                game.DigitalCamera.Visible = false;
                game.DigitalCamera.Enabled = false;
            }
            game.starMenu.Visible = false;
            game.starMenu.Enabled = false;

            game.paint.SetPointEnabled(false);
            game.paint2.SetPointEnabled(false);

            game.paint.SetActive(false,new Vector2(0,0));
            game.paint2.SetActive(false,new Vector2(0,0));

            // The snapshot taken here is what Update restores on Start. The camera can still move
            // while paused through UpdateCameraShake.
            camPosition = game.camera.Position;
            camTarget = game.camera.camera.target;
            base.EnterState();
        }

        public override void Draw(GameTime gameTime)
        {

            float elapsedTime =(float) gameTime.ElapsedGameTime.Ticks / TimeSpan.TicksPerSecond;

            // Immediate sorting draws in call order: black overlay, splat, then for each photo the
            // image, a fading white cover and the polaroid frame on top. SaveState restores the
            // saved device state when End is called.
            game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            game.spriteBatch.Draw(game.blackOverlay, new Rectangle(0, 0, (int)game.Resolution.X, (int)game.Resolution.Y), Color.White);

            game.spriteBatch.Draw(paintSplat, 
                new Rectangle(
                    0, 
                    0, 
                    (int)game.Resolution.X, 
                    (int)game.Resolution.Y),
                    Color.White);
            
           
            // Each frame a photo falls 0.5 pixels and its white cover loses 0.005 alpha, so the
            // picture develops over 200 frames, about 3.3 seconds at 60 frames per second. The
            // rate follows the draw rate, since no elapsed time is used.
            for (int i=0;i<photos.Count;i++)
            {
                DigitalCamera.Photo p;
                p = (DigitalCamera.Photo)photos[i];
                p.position.Y+=0.5f;
                p.developTime -= 0.005f;
                // The source rectangle is a square one quarter of the screen width, scaled 0.8 by
                // 0.7 and rotated about its top-left corner.
                game.spriteBatch.Draw(
                    p.image, 
                    p.position, 
                    new Rectangle(0, 0, (int)game.Resolution.X / 4,(int) game.Resolution.X / 4), 
                    Color.White, 
                    p.rotation, 
                    Vector2.Zero, 
                    new Vector2(0.8f, 0.7f),                            
                    SpriteEffects.None, 1);

                // The blank texture, tinted white with alpha developTime, covers the photo and
                // fades out as developTime falls from 1 toward 0.
                game.spriteBatch.Draw(
                    game.blankTex,
                    p.position,
                    new Rectangle(0,0,polaroid.Width, polaroid.Height),
                    new Color(1,1,1,p.developTime),
                    p.rotation,
                    Vector2.Zero,
                    new Vector2(1, 1.5f),
                    SpriteEffects.None,
                    1);

                // The frame is shifted 5 pixels left and stretched 1.1 by 1.6 so that it surrounds
                // the photo.
                game.spriteBatch.Draw(polaroid, p.position+new Vector2(-5,0), new Rectangle(0, 0, polaroid.Width, polaroid.Height), Color.White, p.rotation, Vector2.Zero, new Vector2(1.1f, 1.6f), SpriteEffects.None, 1);

                
                // Writes the updated photo back into the list so the next frame sees the new
                // position and developTime.
                photos[i] = p;
                // It is removed at Y > 1300, below the screen; stepping back lets the next photo,
                // now at i, move and draw this frame too.
                if (p.position.Y > 1300)
                {                    
                    photos.Remove(p);                    
                    i--;
                }
            }
            
            game.spriteBatch.End();


            // Menus are drawn after End, so they sit above the slideshow.
            if (menuState == MenuState.MAINMENU)
                simpleMenu.Draw(gameTime);

            if(menuState==MenuState.OPTIONS)
                optionsMenu.Draw(gameTime);

            if (menuState == MenuState.STORAGE)
                storageMenu.Draw(gameTime);

            // The drop timer advances in Draw, so photos drop only while this state is being
            // drawn.
            timer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
           
            if (game.DigitalCamera != null&&game.DigitalCamera.photos.Count>0)
            {
                if (timer > dropTimer)
                {
                    int randomphoto = rnd.Next(0, game.DigitalCamera.photos.Count);

                    DigitalCamera.Photo p;
                    // Photos are taken in order by photoindex. A new drop starts at X 500-699 and
                    // Y 50-99, fully covered by white.
                    p = (DigitalCamera.Photo)game.DigitalCamera.photos[photoindex];
                    p.position = new Vector2(rnd.Next(500, 700), rnd.Next(50, 100));
                    p.developTime = 1.0f;
                    
                    Random randomRot = new Random();
                    float randRot = 0;
                    // A value in -700..699 divided by 1000 gives a tilt between -0.7 and 0.699
                    // radians; for example, 350 gives 0.35.
                    randRot = randomRot.Next(-700, 700);

                    p.rotation = randRot / 1000;
                    photos.Add(p);
                    timer = 0;
                    maxPhotos += 1;
                    photoindex++;
                    // Wraps so the slideshow loops: with 3 camera photos the indices go 0, 1, 2,
                    // 0.
                    if (photoindex == game.DigitalCamera.photos.Count)
                        photoindex = 0;

                    dropTimer = rnd.Next(3000, 7000);
                }
            }

            base.Draw(gameTime);
            
        }

        public override void Update(GameTime gameTime)
        {

            float elapsedTime = (float)gameTime.ElapsedGameTime.Ticks / TimeSpan.TicksPerSecond;

            // Start is handled even while a message box is open, and it is the only path here that
            // restores the saved camera pose.
            if (game.controller.IsGamePadButtonPressed(0, Buttons.Start))
            {
                game.camera.Position = camPosition;
                game.camera.camera.target = camTarget;
                game.SetState(Demo.GameState.GAME);
            }

            // While a confirmation box is active none of the menus update, so they ignore input
            // under it.
            if (!game.messageBox.IsActive())
            {
                if (menuState == MenuState.MAINMENU)
                    simpleMenu.Update(gameTime);

                if (menuState == MenuState.OPTIONS)
                    optionsMenu.Update(gameTime);

                if(menuState == MenuState.STORAGE )
                    storageMenu.Update(gameTime);
            }

            // Camera shake keeps running while paused, driven by elapsed seconds.
            game.UpdateCameraShake(elapsedTime);
            base.Update(gameTime);
        
        }
    }
}
