/*
 * Runs a spray-painting game built on XNA. Demo creates its subsystems in the constructor,
 * configures them in Initialize and LoadContent, and then each frame Update and Draw switch on
 * currentState, which only SetState changes after running the matching Enter method. Two Paint
 * canvases, paint on the wall model and paint2 on the train model, are swapped with the shoulder
 * buttons or by holding the pointer at a canvas edge; a third canvas serves projector mode. Saving
 * and loading run on their own threads and take stateLock, the lock Update and Draw hold, around
 * every change to the state and the canvases. Storage device choice goes through the Guide's
 * asynchronous selector, whose callback restarts whichever operation storageCompleteState names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Security.Cryptography;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
using Grafitti;

namespace BelneRix
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Demo : Game
    {
        /// <summary>
        /// Field of view and near and far clip distances handed to camera.Perspective in
        /// InitCamera. The far plane is 500000 times the near plane, a wide range for the depth
        /// buffer.
        /// </summary>
        const float CAMERA_FOV = 70.0f;
        const float CAMERA_ZNEAR = 0.01f;
        const float CAMERA_ZFAR = 5000.0f;
        const float CAMERA_OFFSET = 0.5f;

        /// <summary>
        /// Box that PerformCameraCollisionDetection clamps the camera to after every camera update.
        /// The Y pair is applied only in CAMERAMODE; in GAME the height is held by the
        /// pointer-following code in UpdateGameCamera instead.
        /// </summary>
        const float CAMERA_BOUNDS_MIN_X = -26.0f;
        const float CAMERA_BOUNDS_MAX_X = 8.0f;
        const float CAMERA_BOUNDS_MIN_Y = -2.9f;
        const float CAMERA_BOUNDS_MAX_Y = 4.59f;
        const float CAMERA_BOUNDS_MIN_Z = 1.0f;
        const float CAMERA_BOUNDS_MAX_Z = 16.0f;

        /// <summary>
        /// Tutorial and pause screens live in their own objects, and SetState calls their
        /// EnterState and ExitState when currentState moves into or out of TUTORIAL or PAUSED.
        /// </summary>
        GameStateInstructions gameStateTutorial;
        GameStatePaused gameStatePaused;
        /// <summary>
        /// Gamepad bindings for pad 0, read by UpdateGameCamera, UpdateGame and
        /// UpdateProjectorMode. SetControls and SetControlsWhack write all four fields, so one of
        /// them runs before these are read.
        /// </summary>
        public Buttons ButtonSpray;
        public Buttons ButtonPaintMenu;
        public Buttons ButtonBrushMovementStick;
        public Buttons ButtonCameraMovementStick;

        /// <summary>
        /// Default layout, applied by the constructor: left trigger sprays, right trigger held
        /// opens the paint menu, the left stick moves the camera and the right stick the brush.
        /// </summary>
        public void SetControls()
        {
            ButtonSpray = Buttons.LeftTrigger;
            ButtonPaintMenu = Buttons.RightTrigger;
            ButtonBrushMovementStick = Buttons.RightStick;
            ButtonCameraMovementStick = Buttons.LeftStick;
        }

        /// <summary>
        /// Mirror image of SetControls: each of the four bindings moves to the control on the
        /// opposite side of the pad.
        /// </summary>
        public void SetControlsWhack()
        {
            ButtonSpray = Buttons.RightTrigger;
            ButtonPaintMenu = Buttons.LeftTrigger;
            ButtonBrushMovementStick = Buttons.LeftStick;
            ButtonCameraMovementStick = Buttons.RightStick;
        }

        /// <summary>
        /// GameOptions is a struct, so this field holds the values directly; code that copies it
        /// into a local and changes the copy leaves this field as it was.
        /// </summary>
        public GameOptions gameOptions = new GameOptions();
        /// <summary>
        /// paint is drawn onto the wall model and paint2 onto the train model in DrawScene, and
        /// only the one named by painting is normally active; projectorPaint is used only in
        /// PROJECTOR state.
        /// </summary>
        public Paint paint;
        public Paint paint2;
        public Paint projectorPaint;
        public bool whackHanded = false;
        /// <summary>
        /// Back buffer size applied in Initialize. DrawIntro and DrawSaving stretch their
        /// full-screen quads to it, while DrawSaving's spinner and text positions use 1024 by 768
        /// figures written into the code.
        /// </summary>
        public Vector2 Resolution = new Vector2(1024, 768);
        public SplatFX splatFX;

        /// <summary>
        /// Container name opened by StorageCompletedCallback on the chosen storage device.
        /// </summary>
        public String saveName = "BELNERIX";

        /// <summary>
        /// Holds the chosen storage device. The same object is passed to the selector as its async
        /// state, so the callback can write the device straight into it.
        /// </summary>
        public MyGameState myGameState = new MyGameState();


        /// <summary>
        /// Screen Y of the blaster panel in DrawGame. It starts at 1000, below a 768-pixel screen,
        /// slides up to 570 while boom box mode lasts, and is set back to 1000 when B leaves that
        /// mode.
        /// </summary>
        public float blasterUIMovement = 1000;

        private DebugMenu debugMenu;

        public CameraShotManager camerashotManager;

        public DigitalCamera DigitalCamera;

        public QuizMe.Controller controller;

        public StarMenu starMenu;

        public DecalMenu decalMenu;

        public Skybox skybox;

        public MessageBox messageBox;

        public ProgressBar progressBar;

        private MessageBox exitProjectorModeMessageBox;

        /// <summary>
        /// Entry point. The using block disposes the game once Run returns after Exit.
        /// </summary>
        static void Main()
        {
            using (Demo game = new Demo())
            {
                game.Run();
            }
        }

        /// <summary>
        /// Creates the subsystems and sets the default options. Work that needs the graphics device
        /// waits for Initialize and LoadContent, since the device does not exist yet while the
        /// constructor runs.
        /// </summary>
        public Demo()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            audioManager = new Audio();
            progressBar = new ProgressBar(this);
            // Guide and Gamer calls, such as the storage selector, sign-in, trial checks and the
            // marketplace, need this component to be registered.
            Components.Add(new GamerServicesComponent(this));
            gameStateTutorial = new GameStateInstructions(this);
            gameStatePaused = new GameStatePaused(this);
            debugMenu = new DebugMenu(this);
            camera = new Velbevia.CameraComponent(this);
            // Same start position that splatFX_onTransitionFinished puts the camera back to when
            // the intro hands over to the tutorial.
            camera.Position = new Vector3(3, -2, 6);
            Components.Add(camera);
            splatFX = new SplatFX(this);
            camerashotManager = new CameraShotManager(this);
            SetControls();
            gameOptions.bDripsEnabled = true;
            gameOptions.bVibrationEnabled = true;
            gameOptions.lockCameraToPointer = true;
            gameOptions.bProjectorMode = false;
            gameOptions.bBoomBoxShiz = false;
            gameOptions.bWhackControls = false;
            carManager = new CarManager(this);
            // With a variable time step, every Update gets the real elapsed time, so the camera,
            // fades and timers below scale their steps by it rather than assuming a fixed frame
            // length.
            IsFixedTimeStep = false;
            IsMouseVisible = false;
            timerManager = new TimerManager(this);
            paint = new Paint(this, "BelneRix01.sav");
            paint2 = new Paint(this, "BelneRix02.sav");
            projectorPaint = new Paint(this, "");
            painting = Painting.PAINTING1;
            // First ambient-sound timer. Random.Next gives 100000 to 219999, since its upper bound
            // is exclusive, and timer_onFinishedEvent arms the next timer each time one finishes.
            Timer timer = new Timer(this, new Random().Next(100000, 220000), timerManager);
            timer.onFinishedEvent += new Timer.onFinished(timer_onFinishedEvent);
            messageBox = new MessageBox(this);
            exitProjectorModeMessageBox = new MessageBox(this);
            starMenu = new StarMenu(this);
            starMenu.Position = new Vector2(0, 5);
            starMenu.PrimaryItemScale = 0.45f;
            starMenu.SecondaryItemScale = 0.3f;
            starMenu.LeftOffset = new Vector2(100, -30);
            starMenu.RightOffset = new Vector2(-200, -30);
            // A very high update and draw order makes the star menu run after every component with
            // a lower order, so it updates and draws last among them.
            starMenu.UpdateOrder = 100000;
            starMenu.DrawOrder = 100000;
            Components.Add(starMenu);
            // The menu stays hidden until UpdateGame or UpdateProjectorMode sees the paint-menu
            // button held.
            starMenu.SetMenuEnabled(false);
            decalMenu = new DecalMenu(this);
        }

        public GraphicsDeviceManager graphics;

        Texture2D ProjectorScreen;

        public SpriteBatch spriteBatch;
        /// <summary>
        /// Second sprite batch used only by DrawSaving, so the saving overlay keeps its own batch
        /// apart from the one the other draw methods share.
        /// </summary>
        public SpriteBatch waitingBatch;

        public SpriteFont spriteFont;
        public SpriteFont spriteFontSmall;


        public Texture2D photoTex;

        Texture2D spectexture;
        Texture2D envTexture;
        Texture2D normalTexture;
        Texture2D trainLightmap;
        Texture2D buyFullgame;
        Texture2D restartDemo;
        Texture2D projectorTex;
        Texture2D PressAToStart;
        Texture2D blasterUI;
        /// <summary>
        /// 1x1 texture loaded from content and stretched by the draw methods into bars and
        /// full-screen quads, for example the logo drips and the intro fade.
        /// </summary>
        public Texture2D blankTex;
        Texture2D savingTex;

        Texture2D UIArrow;
        public Texture2D blackOverlay;
        Texture2D nullTexture;

        Texture2D trainNormal;
        Texture2D trainSpec;
        Texture2D demoOverUI;
        Texture2D Interact;

        Model model;

        CarManager carManager;

        static Model background;
        static Model foreground;
        static Model cell;
        static Model train;
        static Model trainArrow;
        static Model wallArrow;
        static Model skyboxModel;
        static Model ground;
        static Model Sky;
        static Model BoomBox;
        static Model ExtraDetail;

        Effect ShaderFX;
        Effect LightmapFX;

        Model projectorModel;

        Texture2D wallLightmap;

        Quaternion modelOrientation;
        Vector3 modelPosition;

        Quaternion backgroundOrientation;
        Vector3 backgroundPosition;

        Matrix[] backgroundTransforms;

        int windowWidth;
        int windowHeight;

        /// <summary>
        /// frames counts drawn frames inside the current second of real time; framesPerSecond keeps
        /// the last full count, set by UpdateFrameRate.
        /// </summary>
        int frames;
        int framesPerSecond;
        /// <summary>
        /// Real seconds gathered since the last frame-rate sample; it goes back to 0 once it passes
        /// 1.0.
        /// </summary>
        double accumElapsedTimeSec;

        public Velbevia.CameraComponent camera;
        Texture2D garvevik;

        TimerManager timerManager;

        /// <summary>
        /// Running total of game-time milliseconds, added in Update only while the window is
        /// active.
        /// </summary>
        public float currentGameTime = 0;

        public BloomPostprocess.BloomComponent bloomComponent;

        /// <summary>
        /// Set by PerformCameraCollisionDetection from the camera's Z and clamped to 0.1 through
        /// 0.9, or fixed at 0.2 by EnterProjectorMode.
        /// </summary>
        public float DistanceFromSprayableObject = 0;

        public Audio audioManager;

        GhettoBlaster gehettoBlaster;

        /// <summary>
        /// States that Update and DrawScene switch on. Each one that has setup work gets it from
        /// SetState's enter switch, for example LOGO runs EnterLogo and GAME runs EnterGame.
        /// </summary>
        public enum GameState
        {
            TUTORIAL,
            DEMOOVER,
            LOGO,
            INTRO,
            GAME,
            CAMERAMODE,
            PAUSED,
            SAVING,
            DEBUG,
            PROJECTOR,
        }

        public enum Painting
        {
            PAINTING1,
            PAINTING2,
        }

        /// <summary>
        /// One drip of the logo animation. DrawLogo draws it as a 6-pixel-wide bar at position and
        /// adds speed to currentheight on each draw until the height reaches distance.
        /// </summary>
        private struct LogoDrip
        {
            public Vector2 position;
            public float speed;
            public float distance;
            public float currentheight;
        }

        /// <summary>
        /// Written only by SetState. Update and Draw read it under stateLock, and the storage
        /// threads change it only through SetState inside that lock.
        /// </summary>
        public GameState currentState;

        private ToolTipManager toolTip;
        bool drawUI;
        /// <summary>
        /// extraThread holds the running save thread and loadThread the running load thread. Update
        /// calls Exit only after extraThread has gone back to null.
        /// </summary>
        System.Threading.Thread extraThread = null;
        System.Threading.Thread loadThread = null;
        /// <summary>
        /// Held by Update and Draw, and by the save and load threads while they change the state
        /// and the canvases, so those changes never land in the middle of a frame.
        /// </summary>
        readonly object stateLock = new object();
        /// <summary>
        /// True from SaveThread's first locked block until its storage work and state restore are
        /// done.
        /// </summary>
        public bool isSaving = false;
        /// <summary>
        /// Tells StorageCompletedCallback which operation to restart once a device has been picked.
        /// SILENTLOAD loads without the SAVING screen, and LOAD shows it.
        /// </summary>
        public enum StorageCompleteState
        {
            LOAD,
            SILENTLOAD,
            SAVE,
            NONE
        }

        public StorageCompleteState storageCompleteState;

        /// <summary>
        /// Pad chosen in UpdateIntro as the lowest-numbered pad holding A. It keeps its old value,
        /// PlayerIndex.One by default, when no pad reads as pressed.
        /// </summary>
        public PlayerIndex controllingPlayer;
        SignedInGamer gamer;
        public int photoCount;

        /// <summary>
        /// In trial mode nothing is saved. Otherwise the save runs on a new thread and extraThread
        /// points at it, so Update holds back a pending quit until SaveThread clears the field.
        /// </summary>
        public void SaveGame()
        {
            if (IsTrialMode())
            {
                return;
            }
            extraThread = new System.Threading.Thread(new System.Threading.ThreadStart(SaveThread));
            extraThread.Start();
        }

        /// <summary>
        /// drawUI is stored in a field that LoadThread reads, so it is set before the thread
        /// starts. It decides whether the SAVING screen shows while loading.
        /// </summary>
        public void LoadGame(bool drawUI)
        {
            this.drawUI = drawUI;
            loadThread = new System.Threading.Thread(new System.Threading.ThreadStart(LoadThread));
            loadThread.Start();
        }

        public Microsoft.Xna.Framework.Storage.StorageContainer container = null;
        bool storagePending;

        /// <summary>
        /// Loads in three steps. Under the lock it marks a LOAD, checks the device and deactivates
        /// both canvases. Outside the lock it reads the photos and both canvas textures, so frames
        /// keep drawing meanwhile. Under the lock again it reactivates only the canvas that
        /// painting names.
        /// </summary>
        void LoadThread()
        {
            lock (stateLock)
            {
                storageCompleteState = StorageCompleteState.LOAD;
                // If no device is connected, this only opens the selector and returns at once.
                // Device is then still null below, so nothing is read on this pass, and the
                // selector's callback later starts the operation that storageCompleteState names.
                CheckValidDevice();
                paint.SetActive(false);
                paint2.SetActive(false);

                if (drawUI)
                {
                    SetState(GameState.SAVING);
                }
            }

            int ThreadID = System.Threading.Thread.CurrentThread.ManagedThreadId;

            // On the Xbox 360 a thread picks its hardware thread with SetProcessorAffinity; this
            // pins the storage work to hardware thread 3.
            System.Threading.Thread.CurrentThread.SetProcessorAffinity(new int[] { 3 });


            int ProcessorID = System.Threading.Thread.CurrentThread.ManagedThreadId;

            // Reads happen outside stateLock so Update and Draw keep running during slow storage
            // access. The canvases were already deactivated, so they are not in use while their
            // textures load.
            if (myGameState.Device != null)
            {
                DigitalCamera.LoadPhotos(myGameState.Device);
                paint.LoadTexture(myGameState.Device);
                paint2.LoadTexture(myGameState.Device);


            }
            lock (stateLock)
            {
                if (drawUI)
                {
                    // The SAVING screen is left for GAME only when this load turned it on; a
                    // silent load leaves whatever state is current.
                    SetState(GameState.GAME);
                }
                switch (painting)
                {
                    case Painting.PAINTING1:
                        paint.SetActive(true);
                        break;
                    case Painting.PAINTING2:
                        paint2.SetActive(true);
                        break;
                }
            }

            // Clears the reference so later code sees that no load is in progress, then waits for
            // a save that is still writing, so its files are left whole.
            loadThread = null;
            if (extraThread != null)
            {
                extraThread.Join();
                extraThread = null;
            }
        }

        /// <summary>
        /// Opens the storage device selector when no connected device is held. It returns at once
        /// without waiting, and a chosen device arrives later in StorageCompletedCallback. With a
        /// connected device it does nothing.
        /// </summary>
        public void CheckValidDevice()
        {
            if (myGameState.Device == null || !myGameState.Device.IsConnected)
            {
                // The flag stays set until StorageCompletedCallback answers, so a second selector
                // does not open while one is showing.
                if (!Guide.IsVisible && !storagePending)
                {
                    if (myGameState.Device == null || !myGameState.Device.IsConnected)
                    {
                        try
                        {
                            storagePending = true;
                            Guide.BeginShowStorageDeviceSelector(StorageCompletedCallback, myGameState);
                        }
                        catch
                        {
                            // If opening the selector throws, the pending flag and the device are
                            // cleared so a later call can try again.
                            storagePending = false;
                            myGameState.Device = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves in the same three steps as LoadThread, but always shows the SAVING screen, sets
        /// isSaving, and writes the photos and both canvases instead of reading them.
        /// </summary>
        void SaveThread()
        {
            lock (stateLock)
            {
                storageCompleteState = StorageCompleteState.SAVE;
                CheckValidDevice();
                paint.SetActive(false);
                paint2.SetActive(false);
                // In SAVING, Update runs UpdateSaving and DrawScene draws the DrawSaving overlay
                // over the scene until the second locked block below.
                SetState(GameState.SAVING);
                isSaving = true;
            }

            int ThreadID = System.Threading.Thread.CurrentThread.ManagedThreadId;

            System.Threading.Thread.CurrentThread.SetProcessorAffinity(new int[] { 3 });

            int ProcessorID = System.Threading.Thread.CurrentThread.ManagedThreadId;

            // If the selector had to be opened, Device is still null and nothing is written on
            // this pass; the callback sees SAVE and calls SaveGame again once a device is chosen.
            if (myGameState.Device != null)
            {
                DigitalCamera.SavePhotos(myGameState.Device);
                paint.SaveTexture(myGameState.Device);
                paint2.SaveTexture(myGameState.Device);
            }
            lock (stateLock)
            {
                // The game always goes back to GAME afterwards, whatever state was current before
                // the save began.
                SetState(GameState.GAME);
                switch (painting)
                {
                    case Painting.PAINTING1:
                        paint.SetActive(true);
                        break;
                    case Painting.PAINTING2:
                        paint2.SetActive(true);
                        break;
                }
            }
            // Update only calls Exit when isQuiting is set and extraThread is null, so clearing it
            // here lets a pending quit go ahead once the save has finished. A save started since
            // then is waited for, not cut short.
            extraThread = null;
            isSaving = false;
            if (extraThread != null)
            {
                extraThread.Join();
                extraThread = null;
            }
        }

        /// <summary>
        /// Switches the camera behavior and returns early when it is already current. Entering
        /// Orbit first places the model just above the camera's height with the opposite
        /// orientation, then applies Rotate(0, -30, 0) after the switch, so the rotation happens
        /// under the orbit behavior.
        /// </summary>
        void ChangeCameraBehavior(Velbevia.Camera.Behavior behavior)
        {
            if (camera.CurrentBehavior == behavior)
                return;

            if (behavior == Velbevia.Camera.Behavior.Orbit)
            {
                modelPosition.Y = camera.Position.Y + 0.1f;
                modelOrientation = Quaternion.Inverse(camera.Orientation);
            }

            camera.CurrentBehavior = behavior;

            if (behavior == Velbevia.Camera.Behavior.Orbit)
                camera.Rotate(0, -30.0f, 0);
        }

        /// <summary>
        /// Which canvas is current: PAINTING1 is the wall (paint) and PAINTING2 the train (paint2).
        /// UpdateGame changes it, and the save and load threads read it to reactivate the right
        /// canvas.
        /// </summary>
        Painting painting = Painting.PAINTING1;

        /// <summary>
        /// The order matters. Components and canvases that LoadContent uses are created and set up
        /// before base.Initialize, because base.Initialize initializes the registered components
        /// and then calls LoadContent. Everything after it can rely on content being loaded.
        /// </summary>
        protected override void Initialize()
        {
            debugMenu.Initialize();
            gameStatePaused.Init();
            // Half the display size, used only for the aspect ratio in InitCamera, where the
            // halving cancels out: 1280 by 720 gives 640/360, about 1.78.
            windowWidth = GraphicsDevice.DisplayMode.Width / 2;
            windowHeight = GraphicsDevice.DisplayMode.Height / 2;

            graphics.SynchronizeWithVerticalRetrace = true;
            graphics.GraphicsDevice.PresentationParameters.EnableAutoDepthStencil = false;
            graphics.GraphicsDevice.PresentationParameters.MultiSampleQuality = 1;
            graphics.PreferMultiSampling = true;

            // Back buffer taken from Resolution, full screen. ApplyChanges resets the device with
            // these settings before any content is created on it.
            graphics.PreferredBackBufferWidth = (int)Resolution.X;
            graphics.PreferredBackBufferHeight = (int)Resolution.Y;
            graphics.IsFullScreen = true;

            graphics.ApplyChanges();

            // Nine tool tips keyed by UI texture path. DrawOrder 19001 draws them after bloom
            // (1000) and DigitalCamera (10000) but before starMenu (100000), because components
            // draw in rising DrawOrder.
            toolTip = new ToolTipManager(this);
            Components.Add(toolTip);
            ToolTipItem tooltip1 = new ToolTipItem(this, "UI/tool_mainmenu");
            toolTip.AddToolTip(tooltip1);
            ToolTipItem tooltip2 = new ToolTipItem(this, "UI/tool_movebrush");
            toolTip.AddToolTip(tooltip2);
            ToolTipItem tooltip3 = new ToolTipItem(this, "UI/tool_spray");
            toolTip.AddToolTip(tooltip3);
            ToolTipItem tooltip4 = new ToolTipItem(this, "UI/tool_paintmenu");
            toolTip.AddToolTip(tooltip4);
            ToolTipItem tooltip5 = new ToolTipItem(this, "UI/tool_scalebrush");
            toolTip.AddToolTip(tooltip5);
            ToolTipItem tooltip6 = new ToolTipItem(this, "UI/tool_brushspeed");
            toolTip.AddToolTip(tooltip6);
            ToolTipItem tooltip7 = new ToolTipItem(this, "UI/tool_canvas");
            toolTip.AddToolTip(tooltip7);
            ToolTipItem tooltip8 = new ToolTipItem(this, "UI/tool_moveinout");
            toolTip.AddToolTip(tooltip8);
            ToolTipItem tooltip9 = new ToolTipItem(this, "UI/tool_disable");
            toolTip.AddToolTip(tooltip9);
            toolTip.DrawOrder = 19001;

            // Bloom is a component, so base.Draw at the end of DrawScene runs it after the scene,
            // along with the other components in DrawOrder.
            bloomComponent = new BloomPostprocess.BloomComponent(this);
            bloomComponent.DrawOrder = 1000;
            Components.Add(bloomComponent);
            gehettoBlaster = new GhettoBlaster(this);
            Components.Add(gehettoBlaster);
            paint.Init();
            // The wall canvas starts active to match painting = PAINTING1; paint2 is only
            // initialized and stays inactive until the player switches canvas.
            paint.SetActive(true, new Vector2(400, 300));
            paint2.Init();

            // Calls LoadContent, so the models, textures and effects exist from here on.
            base.Initialize();

            // projectorPaint is initialized after LoadContent, in which its content load and
            // SetRenderTexture(ProjectorScreen) have already run.
            projectorPaint.Init();
            DigitalCamera = new DigitalCamera(this);
            DigitalCamera.DrawOrder = 10000;
            DigitalCamera.Active = false;
            DigitalCamera.Visible = false;
            DigitalCamera.Initialize();
            Components.Add(DigitalCamera);
            // The tutorial's Init runs after DigitalCamera exists and after content has loaded.
            gameStateTutorial.Init();
            
            InitCamera();
            controller = new QuizMe.Controller(this);
            // Circular dead zone on the QuizMe.Controller that every stick read in this class goes
            // through.
            controller.ThumbStickDeadZone = GamePadDeadZone.Circular;
            audioManager.PlayAmbient("crickets");

            // Paint menu initialization:

            StarMenuItem blackItem = new StarMenuItem(this, "Black", new Color(0, 0, 0));
            // Colours are added group by group (white and black, reds, purples and pinks, blues,
            // greens, yellows, oranges and browns), each with an RGB value from 0 to 255 per
            // channel.
            starMenu.AddMenuItem(blackItem, StarMenu.Group.WHITEBLACK);

            StarMenuItem snowItem = new StarMenuItem(this, "Snow White", new Color(255, 255, 255));
            starMenu.AddMenuItem(snowItem, StarMenu.Group.WHITEBLACK);

            StarMenuItem warmGrayItem = new StarMenuItem(this, "Warm Gray", new Color(216, 220, 221));
            starMenu.AddMenuItem(warmGrayItem, StarMenu.Group.WHITEBLACK);

            StarMenuItem lightGrayItem = new StarMenuItem(this, "Light Gray", new Color(176, 177, 181));
            starMenu.AddMenuItem(lightGrayItem, StarMenu.Group.WHITEBLACK);

            StarMenuItem pearlItem = new StarMenuItem(this, "Mother of Pearl", new Color(152, 151, 156));
            starMenu.AddMenuItem(pearlItem, StarMenu.Group.WHITEBLACK);

            StarMenuItem dullGreyItem = new StarMenuItem(this, "Dull Grey", new Color(139, 134, 130));
            starMenu.AddMenuItem(dullGreyItem, StarMenu.Group.WHITEBLACK);

            StarMenuItem cloudItem = new StarMenuItem(this, "Rain Cloud", new Color(77, 80, 87));
            starMenu.AddMenuItem(cloudItem, StarMenu.Group.WHITEBLACK);

            StarMenuItem gunItem = new StarMenuItem(this, "Gun Metal", new Color(74, 83, 90));
            starMenu.AddMenuItem(gunItem, StarMenu.Group.WHITEBLACK);

            StarMenuItem redItem = new StarMenuItem(this, "Red Planet", new Color(222, 0, 8));
            starMenu.AddMenuItem(redItem, StarMenu.Group.REDS);

            StarMenuItem gemItem = new StarMenuItem(this, "Gem Red", new Color(173, 0, 8));
            starMenu.AddMenuItem(gemItem, StarMenu.Group.REDS);

            StarMenuItem stopItem = new StarMenuItem(this, "Stop Red", new Color(206, 1, 8));
            starMenu.AddMenuItem(stopItem, StarMenu.Group.REDS);

            StarMenuItem lightredItem = new StarMenuItem(this, "Light Red", new Color(230, 49, 66));
            starMenu.AddMenuItem(lightredItem, StarMenu.Group.REDS);

            StarMenuItem bloodItem = new StarMenuItem(this, "Blood Red", new Color(206, 0, 58));
            starMenu.AddMenuItem(bloodItem, StarMenu.Group.REDS);

            StarMenuItem angryItem = new StarMenuItem(this, "Angry Red", new Color(115, 0, 0));
            starMenu.AddMenuItem(angryItem, StarMenu.Group.REDS);

            StarMenuItem crimsonItem = new StarMenuItem(this, "Crimson", new Color(41, 0, 0));
            starMenu.AddMenuItem(crimsonItem, StarMenu.Group.REDS);

            StarMenuItem purpleItem = new StarMenuItem(this, "Purple", new Color(58, 9, 74));
            starMenu.AddMenuItem(purpleItem, StarMenu.Group.PURPLEPINK);

            StarMenuItem realVioItem = new StarMenuItem(this, "Real Violet", new Color(64, 19, 74));
            starMenu.AddMenuItem(realVioItem, StarMenu.Group.PURPLEPINK);

            StarMenuItem ultraVioItem = new StarMenuItem(this, "Ultra Violence", new Color(148, 90, 166));
            starMenu.AddMenuItem(ultraVioItem, StarMenu.Group.PURPLEPINK);

            StarMenuItem rosePetalItem = new StarMenuItem(this, "Rose Petal", new Color(129, 82, 134));
            starMenu.AddMenuItem(rosePetalItem, StarMenu.Group.PURPLEPINK);

            StarMenuItem raisenItem = new StarMenuItem(this, "Raisen", new Color(121, 35, 98));
            starMenu.AddMenuItem(raisenItem, StarMenu.Group.PURPLEPINK);

            StarMenuItem lightPurItem = new StarMenuItem(this, "Light Purple", new Color(189, 0, 132));
            starMenu.AddMenuItem(lightPurItem, StarMenu.Group.PURPLEPINK);

            StarMenuItem mardiItem = new StarMenuItem(this, "Mardi Gras", new Color(230, 0, 132));
            starMenu.AddMenuItem(mardiItem, StarMenu.Group.PURPLEPINK);

            StarMenuItem orchidItem = new StarMenuItem(this, "Orchid", new Color(189, 73, 148));
            starMenu.AddMenuItem(orchidItem, StarMenu.Group.PURPLEPINK);

            StarMenuItem parItem = new StarMenuItem(this, "Parma Violet", new Color(182, 124, 164));
            starMenu.AddMenuItem(parItem, StarMenu.Group.PURPLEPINK);

            StarMenuItem sushiItem = new StarMenuItem(this, "Sushi", new Color(189, 106, 134));
            starMenu.AddMenuItem(sushiItem, StarMenu.Group.PURPLEPINK);

            StarMenuItem blushItem = new StarMenuItem(this, "Blush", new Color(190, 151, 169));
            starMenu.AddMenuItem(blushItem, StarMenu.Group.PURPLEPINK);

            StarMenuItem xratedItem = new StarMenuItem(this, "X Rated Pink", new Color(230, 16, 88));
            starMenu.AddMenuItem(xratedItem, StarMenu.Group.PURPLEPINK);

            StarMenuItem littlePigItem = new StarMenuItem(this, "Little Piggy", new Color(239, 166, 173));
            starMenu.AddMenuItem(littlePigItem, StarMenu.Group.PURPLEPINK);

            StarMenuItem troutItem = new StarMenuItem(this, "Trout Pink", new Color(215, 188, 181));
            starMenu.AddMenuItem(troutItem, StarMenu.Group.PURPLEPINK);

            StarMenuItem lipstickItem = new StarMenuItem(this, "Lip Stick", new Color(231, 41, 89));
            starMenu.AddMenuItem(lipstickItem, StarMenu.Group.PURPLEPINK);

            StarMenuItem toeItem = new StarMenuItem(this, "Camel Toe", new Color(212, 176, 162));
            starMenu.AddMenuItem(toeItem, StarMenu.Group.PURPLEPINK);

            StarMenuItem fleshItem = new StarMenuItem(this, "Ultra Flesh", new Color(246, 215, 220));
            starMenu.AddMenuItem(fleshItem, StarMenu.Group.PURPLEPINK);

            StarMenuItem tundraItem = new StarMenuItem(this, "Tundra", new Color(216, 235, 242));
            starMenu.AddMenuItem(tundraItem, StarMenu.Group.BLUES);

            StarMenuItem coldItem = new StarMenuItem(this, "Cold Blue", new Color(68, 168, 228));
            starMenu.AddMenuItem(coldItem, StarMenu.Group.BLUES);

            StarMenuItem royalFItem = new StarMenuItem(this, "Royal Family", new Color(0, 123, 189));
            starMenu.AddMenuItem(royalFItem, StarMenu.Group.BLUES);

            StarMenuItem eBlueItem = new StarMenuItem(this, "Electric Blue", new Color(107, 122, 189));
            starMenu.AddMenuItem(eBlueItem, StarMenu.Group.BLUES);

            StarMenuItem clearItem = new StarMenuItem(this, "Clear Sky", new Color(6, 156, 206));
            starMenu.AddMenuItem(clearItem, StarMenu.Group.BLUES);

            StarMenuItem navyItem = new StarMenuItem(this, "Navy Blue", new Color(90, 118, 166));
            starMenu.AddMenuItem(navyItem, StarMenu.Group.BLUES);

            StarMenuItem movieItem = new StarMenuItem(this, "Movie Blue", new Color(0, 140, 173));
            starMenu.AddMenuItem(movieItem, StarMenu.Group.BLUES);

            StarMenuItem romanItem = new StarMenuItem(this, "Roman Blue", new Color(130, 173, 207));
            starMenu.AddMenuItem(romanItem, StarMenu.Group.BLUES);

            StarMenuItem slateItem = new StarMenuItem(this, "Slate Blue", new Color(130, 140, 175));
            starMenu.AddMenuItem(slateItem, StarMenu.Group.BLUES);

            StarMenuItem seaItem = new StarMenuItem(this, "Sea Blue", new Color(0, 82, 90));
            starMenu.AddMenuItem(seaItem, StarMenu.Group.BLUES);

            StarMenuItem grottoItem = new StarMenuItem(this, "Blue Grotto", new Color(0, 123, 131));
            starMenu.AddMenuItem(grottoItem, StarMenu.Group.BLUES);

            StarMenuItem turqItem = new StarMenuItem(this, "Turquoise", new Color(99, 173, 172));
            starMenu.AddMenuItem(turqItem, StarMenu.Group.BLUES);

            StarMenuItem frenchItem = new StarMenuItem(this, "French Blue", new Color(101, 171, 222));
            starMenu.AddMenuItem(frenchItem, StarMenu.Group.BLUES);

            StarMenuItem kubItem = new StarMenuItem(this, "Kubic Blue", new Color(0, 156, 214));
            starMenu.AddMenuItem(kubItem, StarMenu.Group.BLUES);

            StarMenuItem heavyItem = new StarMenuItem(this, "Heavy Metal Blue", new Color(0, 0, 25));
            starMenu.AddMenuItem(heavyItem, StarMenu.Group.BLUES);

            StarMenuItem midnightItem = new StarMenuItem(this, "Midnight Blue", new Color(0, 0, 25));
            starMenu.AddMenuItem(midnightItem, StarMenu.Group.BLUES);

            StarMenuItem camoItem = new StarMenuItem(this, "Camoflage Green", new Color(33, 58, 0));
            starMenu.AddMenuItem(camoItem, StarMenu.Group.GREENS);

            StarMenuItem oliveItem = new StarMenuItem(this, "Stuffed Olive", new Color(108, 113, 49));
            starMenu.AddMenuItem(oliveItem, StarMenu.Group.GREENS);

            StarMenuItem weedItem = new StarMenuItem(this, "Sea weed", new Color(153, 153, 51));
            starMenu.AddMenuItem(weedItem, StarMenu.Group.GREENS);

            StarMenuItem ciderItem = new StarMenuItem(this, "Cider Apple", new Color(173, 173, 59));
            starMenu.AddMenuItem(ciderItem, StarMenu.Group.GREENS);

            StarMenuItem sapItem = new StarMenuItem(this, "Sap Green", new Color(189, 207, 33));
            starMenu.AddMenuItem(sapItem, StarMenu.Group.GREENS);

            StarMenuItem lochItem = new StarMenuItem(this, "Loch Ness Monster", new Color(116, 181, 123));
            starMenu.AddMenuItem(lochItem, StarMenu.Group.GREENS);

            StarMenuItem grItem = new StarMenuItem(this, "Green", new Color(116, 181, 123));
            starMenu.AddMenuItem(grItem, StarMenu.Group.GREENS);

            StarMenuItem greenTeaItem = new StarMenuItem(this, "Green Tea", new Color(173, 198, 156));
            starMenu.AddMenuItem(greenTeaItem, StarMenu.Group.GREENS);

            StarMenuItem pgItem = new StarMenuItem(this, "Pastel Green", new Color(218, 232, 199));
            starMenu.AddMenuItem(pgItem, StarMenu.Group.GREENS);

            StarMenuItem turquiseItem = new StarMenuItem(this, "Turquiose", new Color(0, 124, 98));
            starMenu.AddMenuItem(turquiseItem, StarMenu.Group.GREENS);

            StarMenuItem turtleItem = new StarMenuItem(this, "Sea Turtle", new Color(0, 164, 123));
            starMenu.AddMenuItem(turtleItem, StarMenu.Group.GREENS);

            StarMenuItem greenygoItem = new StarMenuItem(this, "Go Green", new Color(0, 156, 66));
            starMenu.AddMenuItem(greenygoItem, StarMenu.Group.GREENS);

            StarMenuItem forestItem = new StarMenuItem(this, "Forest", new Color(74, 141, 25));
            starMenu.AddMenuItem(forestItem, StarMenu.Group.GREENS);

            StarMenuItem hillItem = new StarMenuItem(this, "Hill Green", new Color(133, 188, 25));
            starMenu.AddMenuItem(hillItem, StarMenu.Group.GREENS);


            StarMenuItem plyItem = new StarMenuItem(this, "Light Yellow", new Color(255, 247, 148));
            starMenu.AddMenuItem(plyItem, StarMenu.Group.YELLOWS);

            StarMenuItem vivryItem = new StarMenuItem(this, "Acid Yellow", new Color(255, 214, 0));
            starMenu.AddMenuItem(vivryItem, StarMenu.Group.YELLOWS);

            StarMenuItem bitterItem = new StarMenuItem(this, "Bitter Lemon", new Color(248, 239, 82));
            starMenu.AddMenuItem(bitterItem, StarMenu.Group.YELLOWS);

            StarMenuItem eyItem = new StarMenuItem(this, "English Mustard", new Color(230, 222, 0));
            starMenu.AddMenuItem(eyItem, StarMenu.Group.YELLOWS);

            StarMenuItem amberItem = new StarMenuItem(this, "Amber", new Color(255, 239, 0));
            starMenu.AddMenuItem(amberItem, StarMenu.Group.YELLOWS);

            StarMenuItem pyItem = new StarMenuItem(this, "Pastel Yellow", new Color(255, 205, 0));
            starMenu.AddMenuItem(pyItem, StarMenu.Group.YELLOWS);

            StarMenuItem sunItem = new StarMenuItem(this, "Sunflower", new Color(246, 190, 0));
            starMenu.AddMenuItem(sunItem, StarMenu.Group.YELLOWS);

            StarMenuItem pineItem = new StarMenuItem(this, "Pineapple", new Color(255, 214, 66));
            starMenu.AddMenuItem(pineItem, StarMenu.Group.YELLOWS);

            StarMenuItem mellowItem = new StarMenuItem(this, "Mellow Yellow", new Color(255, 228, 98));
            starMenu.AddMenuItem(mellowItem, StarMenu.Group.YELLOWS);



            StarMenuItem poItem = new StarMenuItem(this, "Pastel Orange", new Color(248, 156, 0));
            starMenu.AddMenuItem(poItem, StarMenu.Group.ORANGEBROWN);

            StarMenuItem marmItem = new StarMenuItem(this, "Marmalade", new Color(239, 115, 0));
            starMenu.AddMenuItem(marmItem, StarMenu.Group.ORANGEBROWN);


            StarMenuItem juicyItem = new StarMenuItem(this, "Juicy Orange", new Color(238, 89, 7));
            starMenu.AddMenuItem(juicyItem, StarMenu.Group.ORANGEBROWN);

            StarMenuItem burntItem = new StarMenuItem(this, "Burnt Orange", new Color(156, 65, 8));
            starMenu.AddMenuItem(burntItem, StarMenu.Group.ORANGEBROWN);



            StarMenuItem orangItem = new StarMenuItem(this, "Orangutan", new Color(181, 59, 0));
            starMenu.AddMenuItem(orangItem, StarMenu.Group.ORANGEBROWN);


            StarMenuItem brownItem = new StarMenuItem(this, "Brown Trousers", new Color(204, 165, 98));
            starMenu.AddMenuItem(brownItem, StarMenu.Group.ORANGEBROWN);

            StarMenuItem sandItem = new StarMenuItem(this, "Sand Dune", new Color(189, 138, 31));
            starMenu.AddMenuItem(sandItem, StarMenu.Group.ORANGEBROWN);

            StarMenuItem cigarItem = new StarMenuItem(this, "Cigar", new Color(155, 101, 57));
            starMenu.AddMenuItem(cigarItem, StarMenu.Group.ORANGEBROWN);

            StarMenuItem vixItem = new StarMenuItem(this, "Vixen Brown", new Color(83, 49, 24));
            starMenu.AddMenuItem(vixItem, StarMenu.Group.ORANGEBROWN);



            // starMenu.Init runs only after every item is added; the colour it leaves selected is
            // then copied to all three canvases, so painting starts in that colour.
            starMenu.Init();
            SetPaintColor(starMenu.CurrentlySelected.paintColor);
        }


        /// <summary>
        /// Sends one colour to all three canvases, so switching between wall, train and projector
        /// keeps the chosen colour; EnterProjectorMode later sets projectorPaint to white on its
        /// own.
        /// </summary>
        public void SetPaintColor(Color color)
        {
            paint.SetColor(color);
            paint2.SetColor(color);
            projectorPaint.SetColor(color);
        }

        /// <summary>
        /// Sets up the perspective and movement limits. With a 1024 by 768 display,
        /// windowWidth/windowHeight is 512/384, giving an aspect ratio of 1.333.
        /// </summary>
        private void InitCamera()
        {
            GraphicsDevice device = graphics.GraphicsDevice;
            float aspect = (float)windowWidth / (float)windowHeight;

            camera.Perspective(CAMERA_FOV, aspect, CAMERA_ZNEAR, CAMERA_ZFAR);
            camera.Acceleration = new Vector3(4, 4, 4);
            camera.Velocity = new Vector3(1, 1, 1);

            // Orbit zoom runs from 1.5 to 5 and starts at the nearest setting; it only matters
            // once the behavior is Orbit.
            camera.OrbitMinZoom = 1.5f;
            camera.OrbitMaxZoom = 5.0f;
            camera.OrbitOffsetDistance = camera.OrbitMinZoom;
            // The game uses the Spectator behavior; ChangeCameraBehavior returns at once if the
            // camera is already in it.
            ChangeCameraBehavior(Velbevia.Camera.Behavior.Spectator);
        }

        /// <summary>
        /// Completes the selector opened by CheckValidDevice. storagePending is cleared first, so a
        /// later CheckValidDevice can open the selector again even if the lines below throw.
        /// </summary>
        void StorageCompletedCallback(IAsyncResult result)
        {
            storagePending = false;
            try
            {
                MyGameState state = (MyGameState)result.AsyncState;
                state.Device = Guide.EndShowStorageDeviceSelector(result);
                if (state.Device != null)
                {
                    // Any previous container is disposed before a new one is opened, so at most
                    // one stays open on the device.
                    if (container != null)
                        container.Dispose();

                    container = state.Device.OpenContainer(saveName);
                }

                // One chain on one value, so at most one operation starts even though the load
                // thread changes the value at once. Each one calls CheckValidDevice again, and that
                // call now passes because a device is set.
                if (storageCompleteState == StorageCompleteState.SILENTLOAD)
                {
                    // SILENTLOAD comes from EnterIntro and loads without the SAVING screen, while
                    // LOAD comes from a LoadThread that found no device.
                    LoadGame(false);
                }
                else if (storageCompleteState == StorageCompleteState.LOAD)
                {
                    LoadGame(true);
                }
                else if (storageCompleteState == StorageCompleteState.SAVE)
                {
                    SaveGame();
                }
            }
            catch (Exception e)
            {
                // Failures from ending the selector or opening the container are only written to
                // debug output, and no load or save is restarted.
                Debug.WriteLine("Storage failed: " + e.Message);
            }

        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // Separate batch that DrawSaving draws with.
            waitingBatch = new SpriteBatch(GraphicsDevice);
            splatFX.LoadContent();

            spriteFont = Content.Load<SpriteFont>(@"Fonts\DemoFont");
            spriteFontSmall = Content.Load<SpriteFont>(@"Fonts\DemoFontSmall");

            // Each canvas loads content under the name of the model texture it paints; the
            // projector canvas uses the same asset name as projectorTex.
            paint.LoadContent(@"Models\Spray_Wall_Final");
            paint2.LoadContent(@"Models\Spray_TrainSide_Final_DIFFUSE");
            projectorTex = Content.Load<Texture2D>("projector");
            projectorPaint.LoadContent("projector");
            messageBox.LoadContent();
            exitProjectorModeMessageBox.LoadContent();
            starMenu.LoadContent();
            decalMenu.LoadContent();
            carManager.LoadContent();
            gameStateTutorial.LoadContent();
            progressBar.LoadContent();
            buyFullgame = Content.Load<Texture2D>(@"UI\buyfulgame");
            restartDemo = Content.Load<Texture2D>(@"UI\restartDemo");

            ProjectorScreen = Content.Load<Texture2D>(@"UI\projectorScreen");

            // projectorPaint is given ProjectorScreen as its render texture, and in PROJECTOR
            // state its output reaches the screen on the projector model.
            projectorPaint.SetRenderTexture(ProjectorScreen);

            wallLightmap = Content.Load<Texture2D>(@"Models\wall_lm");
            trainLightmap = Content.Load<Texture2D>(@"Models\train_lm");

            model = Content.Load<Model>(@"Models\wall");
            Sky = Content.Load<Model>(@"Models\sky");
            ground = Content.Load<Model>(@"Models\ground");
            cell = Content.Load<Model>(@"Models\cell");
            BoomBox = Content.Load<Model>(@"Models\BoomBox");

            spectexture = Content.Load<Texture2D>(@"Models\specmap");
            envTexture = Content.Load<Texture2D>(@"Models\env_map");
            normalTexture = Content.Load<Texture2D>(@"Models\Spray_Wall_Final_NRM");
            trainNormal = Content.Load<Texture2D>(@"Models\Spray_TrainSide_Final_NORMAL");
            trainSpec = Content.Load<Texture2D>(@"Models\Spray_TrainSide_Final_SPEC");

            blasterUI = Content.Load<Texture2D>(@"UI\blaster_ui");
            savingTex = Content.Load<Texture2D>(@"UI\saving");
            blankTex = Content.Load<Texture2D>("blank");

            bustedText = Content.Load<Texture2D>(@"UI\busted");

            Interact = Content.Load<Texture2D>(@"UI\interact");


            ShaderFX = Content.Load<Effect>(@"Models\NormalMapping");
            LightmapFX = Content.Load<Effect>(@"Effects\3Blend");
            demoOverUI = Content.Load<Texture2D>(@"UI\demoover");
            train = Content.Load<Model>(@"Models\train");
            garvevik = Content.Load<Texture2D>(@"UI\garvevik");


            UIArrow = Content.Load<Texture2D>(@"UI\arrow");

            PressAToStart = Content.Load<Texture2D>(@"UI\atostart");

            gameStatePaused.LoadContent();
            debugMenu.LoadContent();
            background = Content.Load<Model>(@"Models\background");
            foreground = Content.Load<Model>(@"Models\foreground");
            ExtraDetail = Content.Load<Model>(@"Models\extra_detail");
            trainArrow = Content.Load<Model>(@"Models\trainArrow");
            wallArrow = Content.Load<Model>(@"Models\wallArrow");

            // RemapModel makes each part of these four models use the single ShaderFX instance, so
            // they share its parameters; DrawNormalModel therefore sets the textures again before
            // each mesh draws.
            RemapModel(model, spectexture, normalTexture);
            RemapModel(train, trainSpec, trainNormal);
            RemapModel(BoomBox, spectexture, normalTexture);
            // Same asset name as Sky; the ContentManager caches loaded assets by name, so both
            // fields refer to one Model instance.
            skyboxModel =  Content.Load<Model>(@"Models\sky");
            projectorModel = Content.Load<Model>(@"Models\projector");
            // The projector model uses projectorTex for both its specular and its normal map.
            RemapModel(projectorModel, projectorTex, projectorTex);

            blackOverlay = Content.Load<Texture2D>("blackOverlay");

            // A 1x1 white texture built in code rather than loaded.
            nullTexture = new Texture2D(GraphicsDevice, 1, 1, 0, TextureUsage.None, SurfaceFormat.Color);
            Color[] cdata = { Color.White };
            nullTexture.SetData(cdata);

            // Starts the logo only after every texture that EnterLogo and DrawLogo use has loaded.
            SetState(GameState.LOGO);
        }

        /// <summary>
        /// Gives every mesh part of the model the shared LightmapFX and writes its lightmap, blend
        /// map and three diffuse textures. Each parameter name must exist in that effect, because
        /// the indexer returns null for an unknown name and SetValue would then throw.
        /// </summary>
        private void RemapLightmapModel(Model model, Texture2D diffuse1, Texture2D diffuse2, Texture2D diffuse3, Texture2D lightmap, Texture2D blendmap)
        {
            RestoreRenderState();
            foreach (ModelMesh m in model.Meshes)
            {
                foreach (ModelMeshPart mp in m.MeshParts)
                    mp.Effect = LightmapFX;
            }

            foreach (ModelMesh m in model.Meshes)
            {
                foreach (Effect e in m.Effects)
                {
                    e.Parameters["fullbright"].SetValue(0);
                    e.Parameters["UserLightmap"].SetValue(lightmap);
                    e.Parameters["UserBlendmap"].SetValue(blendmap);

                    e.Parameters["Diffuse1"].SetValue(diffuse1);
                    e.Parameters["Diffuse2"].SetValue(diffuse2);
                    e.Parameters["Diffuse3"].SetValue(diffuse3);
                }
            }
        }

        /// <summary>
        /// Swaps every mesh part's effect for the shared ShaderFX, then sets its light and material
        /// parameters. DrawNormalModel later rewrites SpecularMap, NormalMap, SpecularPower,
        /// AmbientLightColor and LightColor on each draw, so of the values set here only
        /// EnvironmentMap, LightPosition and Shininess last.
        /// </summary>
        private void RemapModel(Model model, Texture2D spec, Texture2D normal)
        {
            // Depth and wrap addressing are restored before the effects are changed.
            RestoreRenderState();
            foreach (ModelMesh m in model.Meshes)
            {
                foreach (ModelMeshPart mp in m.MeshParts)
                    mp.Effect = ShaderFX;
            }

            foreach (ModelMesh m in model.Meshes)
            {
                foreach (Effect e in m.Effects)
                {
                    e.Parameters["LightColor"].SetValue(lightColor);
                    e.Parameters["AmbientLightColor"].SetValue(ambientLightColor);
                    e.Parameters["SpecularMap"].SetValue(spec);
                    e.Parameters["EnvironmentMap"].SetValue(envTexture);
                    e.Parameters["NormalMap"].SetValue(normal);
                    e.Parameters["LightPosition"].SetValue(new Vector3(3.6f, 5f, 24.0f));

                    e.Parameters["Shininess"].SetValue(shininess);
                    e.Parameters["SpecularPower"].SetValue(specularPower);
                }
            }
        }




        /// <summary>
        /// Works out the spray distance from the camera's Z, then clamps the camera position. Every
        /// test reads camera.Position, which does not change until the final line, so each rule
        /// looks at the original position and their changes to p add up.
        /// </summary>
        private void PerformCameraCollisionDetection()
        {
            Vector3 p = camera.Position;
            if (painting == Painting.PAINTING1)
            {
                float BoomBoxDist = 15.0f;
                // At Z = 6 on the wall, 6/15 = 0.4, which is inside the clamp range. At Z = 16 it
                // would be 1.07, clamped to 0.9.
                DistanceFromSprayableObject = camera.Position.Z / BoomBoxDist;
                DistanceFromSprayableObject = MathHelper.Clamp(DistanceFromSprayableObject, 0.1f, 0.9f);
                
            }

            if (painting == Painting.PAINTING2)
            {
                
                float BoomBoxDist = 15.0f;
                DistanceFromSprayableObject = camera.Position.Z / BoomBoxDist;
                // The train halves the ratio before clamping, so Z = 6 gives 0.4/2 = 0.2, and even
                // Z = 16 gives only 0.53.
                DistanceFromSprayableObject = MathHelper.Clamp(DistanceFromSprayableObject/2.0f, 0.1f, 0.9f);
                
            }

            // Change the relative boundares for the camera depending on what
            // Is the camera's location in the scene
            if (camera.Position.X > CAMERA_BOUNDS_MAX_X)
            {
                // X is held between -26 and 8 in every state.
                p.X = CAMERA_BOUNDS_MAX_X;
            }
            if (camera.Position.X < CAMERA_BOUNDS_MIN_X)
            {
                p.X = CAMERA_BOUNDS_MIN_X;
            }

            // Height limits of -2.9 to 4.59 apply only in CAMERAMODE.
            if (currentState == GameState.CAMERAMODE)
            {
                if (camera.Position.Y > CAMERA_BOUNDS_MAX_Y)
                {
                    p.Y = CAMERA_BOUNDS_MAX_Y;
                }
                if (camera.Position.Y < CAMERA_BOUNDS_MIN_Y)
                {
                    p.Y = CAMERA_BOUNDS_MIN_Y;
                }
            }
            // Z is held between 1 and 16.
            if (camera.Position.Z > CAMERA_BOUNDS_MAX_Z)
            {
                p.Z = CAMERA_BOUNDS_MAX_Z;
            }

            if (camera.Position.Z < CAMERA_BOUNDS_MIN_Z)
            {
                p.Z = CAMERA_BOUNDS_MIN_Z;
            }
            // Two extra limits near the left end of the scene. For example, (-12, y, 5) is moved
            // to Z = 5.9 by the first rule and to X = -10 by the second, because both test the
            // original Z of 5. At (-12, y, 5.7) only the first applies.
            if (camera.Position.X < -11f && camera.Position.Z < 5.9f)
            {
                p.Z = 5.9f;

            }
            if (camera.Position.X < -10f && camera.Position.Z < 5.6f)
            {
                p.X = -10f;

            }
            camera.Position = p;
        }


        private void EnterSaving()
        {
        }

        /// <summary>
        /// Alpha of the black quad that DrawIntro fades from 1 to 0 at 0.5 per second, so the fade
        /// lasts 2 seconds.
        /// </summary>
        float introFadeAlpha = 1.0f;
        /// <summary>
        /// When false, UpdateGameCamera stops taking stick input for X and Y, though stick Y still
        /// drives Z.
        /// </summary>
        public bool enableCameraMovement = true;
        /// <summary>
        /// Set when A is pressed in the intro; it hides the press-start prompt while the splat
        /// transition plays.
        /// </summary>
        bool bEnterGame = false;
        float pressStartFade = 1.0f;
        /// <summary>
        /// Resets the intro fade, starts the music and moves the camera to the left end of the
        /// scene. Setting SILENTLOAD before CheckValidDevice means that if a selector opens, its
        /// callback loads without the SAVING screen; with a device already connected, nothing is
        /// loaded here.
        /// </summary>
        private void EnterIntro()
        {
            introFadeAlpha = 1.0f;
            bEnterGame = false;
            pressStartFade = 0;
            bustedTimer = 0;
            
            audioManager.StartMusic();
            camerashotManager.SetCameraGroup("default");
            
            storageCompleteState = StorageCompleteState.SILENTLOAD;
            CheckValidDevice();
            camera.Position = new Vector3(-25.2f, -1.01f, 12.0f);
            cameraTargetOffset = new Vector3(-10.32f, -1.78f, 0.0f);
            camera.LookAt(cameraTargetOffset);
            camera.UndoRoll();
            // The bloom boost with a 0.01 decay is brought down only by UpdateBloom, which Update
            // calls in CAMERAMODE.
            SetBloomFade(2.0f, 1.6f, 0.01f, 0.01f);
            starMenu.SetMenuEnabled(false);
            // Phase speeds used by UpdateCameraShake, in radians per second, for the X, Y and Z
            // phases.
            CameraNoise = new Vector3(2.0f, 4.0f, 1.0f);
            paint.SetPointEnabled(false);
            paint2.SetPointEnabled(false);
            projectorPaint.SetPointEnabled(false);
            // All three canvases are inactive and show no pointer during the intro.
            paint.SetActive(false, new Vector2());
            paint2.SetActive(false, new Vector2());
            projectorPaint.SetActive(false, new Vector2());
        }

        /// <summary>
        /// Switches to bloom preset 3, raises the intensities, and each update in this state
        /// UpdateBloom lowers them toward preset 6. The digital camera is shown, the canvases are
        /// hidden, and the camera position is stored in oldCameraPosition.
        /// </summary>
        private void EnterCameraMode()
        {
            bloomComponent.settings = BloomPostprocess.BloomSettings.PresetSettings[3];
            SetBloomFade(2.0f, 1.6f, 0.01f, 0.01f);

            audioManager.PlayFX("Camera_PowerOn");
            DigitalCamera.Visible = true;
            DigitalCamera.Active = true;
            DigitalCamera.cameraUIMovement = 1000;
            paint.SetPointEnabled(false);
            paint2.SetPointEnabled(false);

            paint.SetActive(false, new Vector2());
            paint2.SetActive(false, new Vector2());
            starMenu.SetMenuEnabled(false);
            oldCameraPosition = camera.Position;

        }



        /// <summary>
        /// While true, UpdateLogo raises logoAlpha; once the alpha reaches 1 it becomes false and
        /// the alpha falls.
        /// </summary>
        bool fadingdown = true;
        /// <summary>
        /// Starts at 0.01 rather than 0, so UpdateLogo's zero test cannot fire before the fade has
        /// run, even on a first frame with no elapsed time.
        /// </summary>
        float logoAlpha = 0.01f;
        float sinTimeX = 0.0f;

        // Use lighting effects
        float lightRotation = 300f;
        /// <summary>
        /// Light and material values that RemapModel writes into ShaderFX at load; lightColor and
        /// ambientLightColor are also written again on each DrawNormalModel call.
        /// </summary>
        Vector4 lightColor = new Vector4(1f, 1f, 1f, 1f);
        public Vector4 ambientLightColor = new Vector4(1f, 1f, 1f, 1f);
        float shininess = 0.9f;
        float specularPower = 0.9f;

        /// <summary>
        /// Lightmap scale sent to the effect by DrawLightmapModel, which changes it while the left
        /// stick is clicked.
        /// </summary>
        float LightMapScale = 0.5f;
        /// <summary>
        /// Camera velocity built up from the sticks and damped every frame by the camera update
        /// methods.
        /// </summary>
        Vector3 Velocity = new Vector3();
        /// <summary>
        /// Stick gain per second: at 60 frames a second, full deflection adds 6.4/60, about 0.107,
        /// to a velocity component each frame.
        /// </summary>
        float speed = 6.4f;
        

        /// <summary>
        /// Fixes the camera 5 units in front of the origin, looking at it, and makes the projector
        /// canvas active with a white brush, brush scale -150 and a maximum brush speed of 1200.
        /// DistanceFromSprayableObject is fixed at 0.2 because UpdateProjectorMode never runs
        /// PerformCameraCollisionDetection.
        /// </summary>
        private void EnterProjectorMode()
        {
            
            camera.Position = new Vector3(0, 0, 5);
            camera.LookAt(new Vector3(0, 0, 0));
            projectorPaint.SetActive(true, new Vector2(400, 300));
            projectorPaint.SetPointEnabled(true);
            projectorPaint.controlEnabled = true;
            projectorPaint.SetPaintState(PaintState.SprayPaint);

            projectorPaint.SetBrushScale(-150);
            projectorPaint.SetColor(Color.White);
            projectorPaint.SetMaxBrushSpeed(1200);
            DistanceFromSprayableObject = 0.2f;
        }

        /// <summary>
        /// Refilled by EnterLogo and advanced by DrawLogo.
        /// </summary>
        List<LogoDrip> LogoDrips = new List<LogoDrip>();



        /// <summary>
        /// Stops the music and clears every projector-mode flag, so entering GAME from any state
        /// also leaves projector mode; exitProjectorModeMessageBox_onOk depends on this. Outside
        /// boom box mode the current canvas is made active with its pointer at (400, 300).
        /// </summary>
        private void EnterGame()
        {
            audioManager.StopMusic();
            audioManager.PlayFX("Can_Shake",true);

            gameOptions.ProjectorModeEnabled = false;
            gameOptions.bProjectorMode = false;
            gameStatePaused.projectionMode.on = false;
            if (!bBoomBoxMode)
            {
                switch (painting)
                {
                    case Painting.PAINTING1:
                        paint.SetActive(true, new Vector2(400, 300));
                        break;
                    case Painting.PAINTING2:
                        paint2.SetActive(true, new Vector2(400, 300));
                        break;
                }
                paint.SetPointEnabled(true);
                paint2.SetPointEnabled(true);
            }
            DigitalCamera.Visible = false;
            DigitalCamera.Active = false;

            // Preset 6 is also the resting level UpdateBloom decays toward.
            bloomComponent.settings = BloomPostprocess.BloomSettings.PresetSettings[6];
            // Calmer camera shake than the intro's 2, 4, 1 phase speeds.
            CameraNoise = new Vector3(0.5f, 2.0f, 1.0f);
        }

        /// <summary>
        /// Adds five drips along y = 370, each with its own speed and length, and plays the logo
        /// sound. DrawLogo grows them by speed on every draw, not by elapsed time. The logo lasts
        /// about 7.5 seconds (about 4.95 to fade in and 2.5 to fade out), so at 60 frames a second
        /// the 0.1-speed drip grows about 45 of its 100 pixels.
        /// </summary>
        private void EnterLogo()
        {
            LogoDrips.Clear();
            LogoDrip tempd;
            tempd = new LogoDrip();
            tempd.position = new Vector2(423, 370);
            tempd.speed = 0.1f;
            tempd.distance = 100.0f;
            tempd.currentheight = 0;
            LogoDrips.Add(tempd);
            tempd = new LogoDrip();
            tempd.position = new Vector2(512, 370);
            tempd.speed = 0.2f;
            tempd.distance = 140.0f;
            tempd.currentheight = 0;
            LogoDrips.Add(tempd);
            tempd = new LogoDrip();
            tempd.position = new Vector2(557, 370);
            tempd.speed = 0.05f;
            tempd.distance = 70.0f;
            tempd.currentheight = 0;
            LogoDrips.Add(tempd);
            tempd = new LogoDrip();
            tempd.position = new Vector2(597, 370);
            tempd.speed = 0.3f;
            tempd.distance = 170.0f;
            tempd.currentheight = 0;
            LogoDrips.Add(tempd);
            tempd = new LogoDrip();
            tempd.position = new Vector2(754, 370);
            tempd.speed = 0.15f;
            tempd.distance = 90.0f;
            tempd.currentheight = 0;
            LogoDrips.Add(tempd);
            audioManager.PlayFX("Logo");
        }
        private void EnterDebug()
        {

        }

        /// <summary>
        /// Moves the camera to the cell shot and resets both canvases' demo timers. bustedTimer,
        /// which DrawDemoOver counts up, is reset by EnterIntro rather than here.
        /// </summary>
        private void EnterDemoOver()
        {
            starMenu.SetMenuEnabled(false);
            audioManager.PlayFX("cell_slam");
            camerashotManager.SetCameraGroup("cell");
            camera.Position = new Vector3(-15.0f, 5.0f, 10.0f);
            paint.ResetDemoTimer();
            paint2.ResetDemoTimer();
        }



        /// <summary>
        /// Changes state in a fixed order: it hides the tool tips, runs the exit hooks for TUTORIAL
        /// or PAUSED when leaving them, stores the new state, and then runs the enter logic, so
        /// enter methods already see the new currentState. Setting the state that is already
        /// current runs its enter logic again. The storage threads call this inside stateLock.
        /// </summary>
        public void SetState(GameState state)
        {
            Debug.WriteLine("Setting state to " + state);

            // The null check covers calls made before Initialize creates the tool tip manager.
            if (toolTip != null)
            {
                toolTip.DeactiveToolTip();
            }
            // Simulate exit current state
            
            if (currentState == GameState.TUTORIAL && state != GameState.TUTORIAL)
            {

                // Called only when actually leaving TUTORIAL, not when SetState(TUTORIAL) repeats
                // it.
                gameStateTutorial.ExitState();

            }
            

            if (currentState == GameState.PAUSED && state != GameState.PAUSED)
            {

                gameStatePaused.ExitState();

            }
            

            GameState oldState = currentState;

            currentState = state;

            // Simulate enter state
            switch (state)
            {
                case GameState.PROJECTOR:
                    EnterProjectorMode();
                    break;

                case GameState.TUTORIAL:
                    gameStateTutorial.EnterState();
                    break;

                case GameState.DEMOOVER:
                    EnterDemoOver();
                    break;

                case GameState.INTRO:
                    EnterIntro();
                    break;

                case GameState.GAME:
                    // Activate tooltips after game state
                    if (oldState != GameState.GAME)
                    {
                        // Tool tips are turned back on only when GAME is entered from another
                        // state, so a repeated SetState(GAME), for example after a message box OK,
                        // leaves them as they were.
                        toolTip.ActivateToolTips();
                        if (IsTrialMode())
                        {
                            toolTip.ActivateToolTips();
                        }
                    }

                    EnterGame();
                    break;

                case GameState.CAMERAMODE:
                    EnterCameraMode();
                    break;

                case GameState.LOGO:
                    EnterLogo();
                    break;

                case GameState.PAUSED:
                    gameStatePaused.EnterState();
                    break;

                case GameState.DEBUG:
                    EnterDebug();
                    break;

                case GameState.SAVING:
                    EnterSaving();
                    break;
            }
        }

        /// <summary>
        /// Moves the camera from stick input, applied only while none of A, B, X and Y is held,
        /// then damps the velocity, adds shake and aims the camera. Stick Y drives both Y and Z. At
        /// 60 frames a second, a steady full deflection levels off where v = 0.9 × (v + 0.107),
        /// which is v ≈ 0.96 for X and Z; Y, damped by 0.7, levels off near 0.25.
        /// </summary>
        public void UpdateGameCamera(float dt)
        {
            if (!controller.IsGamePadButtonDown(0, Buttons.A) && !controller.IsGamePadButtonDown(0, Buttons.B) && !controller.IsGamePadButtonDown(0, Buttons.X) && !controller.IsGamePadButtonDown(0, Buttons.Y))
            {
                if(enableCameraMovement)
                {
                    // Which stick moves the camera follows ButtonCameraMovementStick, so the
                    // layout chosen by SetControls or SetControlsWhack applies here.
                    if (ButtonCameraMovementStick == Buttons.LeftStick)
                    {
                        Velocity.X += controller.GetGamePadLeftThumbStick(0).X * dt * speed;
                        Velocity.Y -= controller.GetGamePadLeftThumbStick(0).Y * dt * speed;
                    }
                    else
                    {
                        Velocity.X += controller.GetGamePadRightThumbStick(0).X * dt * speed;
                        Velocity.Y -= controller.GetGamePadRightThumbStick(0).Y * dt * speed;
                    }
                }

                if (ButtonCameraMovementStick == Buttons.LeftStick)
                {
                    Velocity.Z -= dt * controller.GetGamePadLeftThumbStick(0).Y * speed;
                }
                else
                {
                    Velocity.Z -= dt * controller.GetGamePadRightThumbStick(0).Y * speed;
                }
                
            }
            Velocity.Y *= 0.7f;
            Velocity.X *= 0.9f;
            Velocity.Z *= 0.9f;

            // In CAMERAMODE the triggers also move the camera up and down, at 10 units per second
            // squared per full pull.
            if (currentState == GameState.CAMERAMODE)
            {
                Velocity.Y -= controller.GetGamePadLeftTrigger(0) * dt * 10;
                Velocity.Y += controller.GetGamePadRightTrigger(0) * dt * 10;
            }

            UpdateCameraShake(dt);

            // X and Y speed shrinks as the camera gets close: at Z = 2 the factor is 0.4, and from
            // Z = 5 on it is 1. Z is never scaled, so moving in and out stays at full speed.
            float velz = (float)Math.Max((camera.Position.Z) / 5.0f, 0.2f);
            velz = MathHelper.Clamp(velz, 0.2f, 1.0f);

            Vector3 v = new Vector3(Velocity.X * velz, Velocity.Y * velz, Velocity.Z);

            camera.Move(v, new Vector3(0.1f));

            // Share of the remaining gap closed each frame: 2 × dt, which is about 0.033 at 60
            // frames a second, and never more than 1 on a long frame.
            float lerpAmount = MathHelper.Clamp(2 * dt, 0, 1);

            // Outside CAMERAMODE, the look-at offset follows the camera's X and Y, clamped to X
            // from -16 to 6 and Y from -5 to 0. In CAMERAMODE it is only kept within 20 units of
            // the camera's X.
            if (currentState != GameState.CAMERAMODE)
            {
                cameraTargetOffset.X = MathHelper.Lerp((float)cameraTargetOffset.X, camera.Position.X, lerpAmount);
                cameraTargetOffset.X = MathHelper.Clamp((float)cameraTargetOffset.X, -16, 6);

                cameraTargetOffset.Y = MathHelper.Lerp((float)cameraTargetOffset.Y, camera.Position.Y, lerpAmount);
                cameraTargetOffset.Y = MathHelper.Clamp((float)cameraTargetOffset.Y, -5, 0);
            }
            else 
            {
                cameraTargetOffset.X = MathHelper.Clamp((float)cameraTargetOffset.X, camera.Position.X - 20, camera.Position.X + 20);
                cameraTargetOffset.Y = MathHelper.Clamp((float)cameraTargetOffset.Y, -5, 5);
            }

            Vector3 target = Vector3.Zero;
            // The aim point comes from the current canvas's pointer, mapped into the scene with
            // different constants for the wall and for the train.
            if (painting == Painting.PAINTING1)
            {
                target = paint.CameraToPointer(-2.24f, 9.1f, -4.6f, 2f);
            }
            if (painting == Painting.PAINTING2)
            {
                target = paint2.CameraToPointer(-21, -10, -4.6f, 2f);
            }

            // In GAME outside boom box mode, the eye eases toward the pointer in X and Y. When
            // both the target and the eye are below -1.5, the eye is held at -1.5 and vertical
            // velocity is zeroed, so the camera cannot sink below that height.
            if (currentState == GameState.GAME  && !bBoomBoxMode)
            {
                camera.camera.eye.Y = MathHelper.Lerp(camera.camera.eye.Y, target.Y, lerpAmount);
                if (target.Y < -1.5f && camera.camera.eye.Y < -1.5f)
                {
                    Velocity.Y = 0.0f;
                    camera.camera.eye.Y = -1.5f;
                }

                camera.camera.eye.X = MathHelper.Lerp(camera.camera.eye.X, target.X, lerpAmount);

                camera.LookAt(target);
            }
            else
            {
                // Otherwise the camera looks at the offset point placed 10 units down negative Z.
                cameraTargetOffset.Z = -10;
                camera.LookAt(cameraTargetOffset);
            }
            // Roll is removed after LookAt, and the collision clamp runs last, so the limits apply
            // to the final position of the frame.
            camera.UndoRoll();
            PerformCameraCollisionDetection();
        }


        /// <summary>
        /// Variant of UpdateGameCamera that always reads the left stick and always looks straight
        /// down negative Z at the offset point, without following the canvas pointer.
        /// </summary>
        public void UpdateGameCamera2(float dt)
        {
            if (!controller.IsGamePadButtonDown(0, Buttons.A) && !controller.IsGamePadButtonDown(0, Buttons.B) && !controller.IsGamePadButtonDown(0, Buttons.X) && !controller.IsGamePadButtonDown(0, Buttons.Y))
            {

                if (enableCameraMovement)
                {
                    Velocity.X += controller.GetGamePadLeftThumbStick(0).X * dt * speed;
                    Velocity.Y -= controller.GetGamePadLeftThumbStick(0).Y * dt * speed;
                }

                Velocity.Z -= dt * controller.GetGamePadLeftThumbStick(0).Y * speed;
            }
            Velocity.Y *= 0.7f;
            Velocity.X *= 0.9f;
            Velocity.Z *= 0.9f;

            if (currentState == GameState.CAMERAMODE)
            {
                Velocity.Y -= controller.GetGamePadLeftTrigger(0) * dt * 10;
                Velocity.Y += controller.GetGamePadRightTrigger(0) * dt * 10;
            }

            UpdateCameraShake(dt);

            float velz = (float)Math.Max((camera.Position.Z) / 5.0f, 0.2f);
            velz = MathHelper.Clamp(velz, 0.2f, 1.0f);

            Vector3 v = new Vector3(Velocity.X * velz, Velocity.Y * velz, Velocity.Z);

            camera.Move(v, new Vector3(0.1f));

            float lerpAmount = MathHelper.Clamp(2 * dt, 0, 1);

            if (currentState != GameState.CAMERAMODE)
            {
                cameraTargetOffset.X = MathHelper.Lerp((float)cameraTargetOffset.X, camera.Position.X, lerpAmount);
                cameraTargetOffset.X = MathHelper.Clamp((float)cameraTargetOffset.X, -16, 6);

                cameraTargetOffset.Y = MathHelper.Lerp((float)cameraTargetOffset.Y, camera.Position.Y, lerpAmount);
                cameraTargetOffset.Y = MathHelper.Clamp((float)cameraTargetOffset.Y, -5, 0);
            }
            else
            {
                cameraTargetOffset.X = MathHelper.Clamp((float)cameraTargetOffset.X, camera.Position.X - 20, camera.Position.X + 20);
                cameraTargetOffset.Y = MathHelper.Clamp((float)cameraTargetOffset.Y, -5, 5);
            }

            cameraTargetOffset.Z = 0;
            camera.LookAt(new Vector3(0.0f, 0.0f, -10) + cameraTargetOffset);
            camera.UndoRoll();
            PerformCameraCollisionDetection();
        }

        float sinTimeY = 0.0f;
        float sinTimeZ = 0.0f;

        /// <summary>
        /// Adds a drift of sin(phase) × distance × dt each frame, which works like a sine velocity,
        /// so the position swings with a peak-to-peak size of 2 × distance / phase speed. With X
        /// using sinTimeY (speed 4 in the intro) and distance 0.02, the swing is 0.01 units. X
        /// reads the Y phase and Y reads the X phase.
        /// </summary>
        public void UpdateCameraShake(float dt)
        {
            sinTimeY += dt * CameraNoise.Y;
            sinTimeX += dt * CameraNoise.X;
            sinTimeZ += dt * CameraNoise.Z;
            Vector3 v = camera.Position;
            v.X += ((float)Math.Sin(sinTimeY)) * CameraNoiseDist.X * dt;
            v.Z += ((float)Math.Cos(sinTimeZ)) * CameraNoiseDist.Z * dt;
            v.Y += ((float)Math.Sin(sinTimeX)) * CameraNoiseDist.Y * dt;
            camera.Position = v;
        }

        // Camera Positioning parameters
        Vector3 CameraNoise = new Vector3(20.0f, 4.0f, 1.0f);
        /// <summary>
        /// Strength of the shake drift in X, Y and Z, in scene units per second at the crest of
        /// each sine.
        /// </summary>
        Vector3 CameraNoiseDist = new Vector3(0.02f, 0.035f, 0.03f);
        /// <summary>
        /// Position saved by EnterCameraMode when the digital camera opens.
        /// </summary>
        Vector3 oldCameraPosition = new Vector3();
        /// <summary>
        /// Point the camera looks at when it is not following the canvas pointer. EnterIntro and
        /// the paint-menu code overwrite it.
        /// </summary>
        public Vector3 cameraTargetOffset = new Vector3(-10.32f, -1.78f, 0.0f);

        /// <summary>
        /// Runs the debug menu; clicking the left stick returns to GAME.
        /// </summary>
        private void UpdateDebug(GameTime gameTime)
        {
            debugMenu.Update(gameTime);

            if (controller.IsAnyButtonPressed(Buttons.LeftStick))
            {
                SetState(GameState.GAME);
            }
        }


        /// <summary>
        /// Seconds counted in DrawIntro and never reset; the press-start prompt pulses with its
        /// sine, a period of about 6.28 seconds.
        /// </summary>
        float alphasin = 0.0f;
        /// <summary>
        /// Plays the car and camera-shot backdrop. When A is pressed, it picks the controlling pad,
        /// asks for sign-in if nobody is signed in on that pad, and starts the splat transition
        /// that leads to the tutorial. The game goes on without a signed-in gamer.
        /// </summary>
        private void UpdateIntro(GameTime gameTime)
        {
            float timeDelta = gameTime.ElapsedGameTime.Ticks / 10000000f;

            if (controller.IsAnyButtonPressed(Buttons.A))
            {
                // Picks the lowest-numbered pad whose A reads as pressed right now; if none does,
                // controllingPlayer keeps its old value.
                for (PlayerIndex pi = PlayerIndex.One; pi <= PlayerIndex.Four; pi++)
                {
                    if (GamePad.GetState(pi).Buttons.A == ButtonState.Pressed)
                    {
                        controllingPlayer = pi;
                        audioManager.PlayFX("Scratch");
                        break;
                    }
                }
                // SignedInGamers returns null for a pad with nobody signed in, which opens the
                // sign-in UI with one pane and local profiles allowed.
                gamer = Gamer.SignedInGamers[controllingPlayer];
                if (gamer == null)
                {
                    Guide.ShowSignIn(1, false);
                }
                bEnterGame = true;
                starMenu.InitPaintGroups();
                // Play the particle effect
                splatFX.StartSplat();
                // Taken off before it is added, so repeated presses before the transition finishes
                // still fire it once.
                splatFX.onTransitionFinished -= new SplatFX.onTranisitionComplete(splatFX_onTransitionFinished);
                splatFX.onTransitionFinished += new SplatFX.onTranisitionComplete(splatFX_onTransitionFinished);
            }

            carManager.Update(gameTime);

            camerashotManager.Update(gameTime);

            UpdateCameraShake(timeDelta);
        }

        /// <summary>
        /// Runs when the splat covers the screen: it switches to the tutorial, starts the splat
        /// fading away and puts the camera back at the constructor's start position.
        /// </summary>
        void splatFX_onTransitionFinished(object sender, EventArgs e)
        {
            SetState(GameState.TUTORIAL);
            splatFX.StartFade();
            camera.Position = new Vector3(3, -2, 6);
        }

        /// <summary>
        /// Fades the logo in at 0.2 per second and out at 0.4 per second, measured in real frame
        /// time. Clamping makes the exact tests for 1 and 0 reachable. From 0.01 the rise takes
        /// about 4.95 seconds and the fall 2.5 seconds, and reaching 0 moves the game to INTRO.
        /// </summary>
        private void UpdateLogo(GameTime gameTime)
        {
            float timeDelta = gameTime.ElapsedGameTime.Ticks / 10000000f;
            
            if (fadingdown)
            {
                logoAlpha += 0.2f * timeDelta;
            }
            else
            {
                logoAlpha -= 0.4f * timeDelta;
            }

            logoAlpha = MathHelper.Clamp(logoAlpha, 0, 1);

            if (logoAlpha == 1.0f)
            {
                fadingdown = false;
            }
            if (logoAlpha == 0.0f)
            {
                SetState(GameState.INTRO);
            }
        }

        /// <summary>
        /// Runs the projector canvas and its exit dialog. Start asks to leave, a right-stick click
        /// toggles the bright dot, and a left-stick click clears the projector canvas without
        /// asking. Holding the paint-menu button shows the star menu and aims the camera straight
        /// ahead.
        /// </summary>
        private void UpdateProjectorMode(GameTime gameTime)
        {
            projectorPaint.Update(gameTime);
            exitProjectorModeMessageBox.Update(gameTime);
            if (controller.IsGamePadButtonPressed(0, Buttons.Start))
            {
                // Reset drops the handler an earlier Start added, so one OK runs it once.
                exitProjectorModeMessageBox.Reset();
                exitProjectorModeMessageBox.Show("Exit projector mode", "Are you sure you want to exit projector mode?");
                exitProjectorModeMessageBox.onOk += new MessageBox.onOkEvent(exitProjectorModeMessageBox_onOk);
            }
            if (controller.IsAnyButtonPressed(Buttons.RightStick))
            {
                projectorPaint.bBrightDotEnabled = !projectorPaint.bBrightDotEnabled;

            }
            if (controller.IsAnyButtonPressed(Buttons.LeftStick))
            {
                projectorPaint.ClearCanvas();
            }

            if (controller.IsGamePadButtonDown(0, ButtonPaintMenu))
            {
                starMenu.SetMenuEnabled(true);

                camera.camera.target = camera.Position + new Vector3(0.0f, 0.0f, -10.0f);
                camera.LookAt(camera.Position + new Vector3(0.0f, 0.0f, -10.0f));
                cameraTargetOffset = camera.Position + new Vector3(0.0f, 0.0f, -10.0f);
                camera.UndoRoll();

                paint.controlEnabled = false;
                paint2.controlEnabled = false;
            }
            else
            {
                starMenu.SetMenuEnabled(false);
                paint.controlEnabled = true;
                paint2.controlEnabled = true;
            }

        }

        /// <summary>
        /// Leaving through GAME also clears the projector flags in EnterGame.
        /// </summary>
        void exitProjectorModeMessageBox_onOk(object sender, EventArgs e)
        {
            SetState(GameState.GAME);
        }

        /// <summary>
        /// Enters boom box mode: both canvases are deactivated and the blaster is turned on.
        /// UpdateGame then takes B to leave the mode.
        /// </summary>
        public void TurnBlasterOn()
        {
            bBoomBoxMode = true;
            paint.SetActive(false);
            paint2.SetActive(false);

            gehettoBlaster.TurnOn();
        }
        
        /// <summary>
        /// Recomputed at the start of every UpdateGame; true only on the wall when the pointer is
        /// within about 2.97 units of the blaster.
        /// </summary>
        bool bInsideBoomBoxRadius = false;
        public bool bBoomBoxMode = false;
        GameTime gameTimeTest;

        /// <summary>
        /// swapTimer counts milliseconds that the pointer has been held at the wall's left edge
        /// with the right stick pushed left, and swapTimer2 the same at the train's right edge.
        /// Passing 1000 switches canvas.
        /// </summary>
        float swapTimer;
        float swapTimer2;
        /// <summary>
        /// Copies of the swap timers that drive the arrow hints in DrawGame; UpdateGame lowers them
        /// by 800 per second once the hold stops.
        /// </summary>
        float switchingFromTrainMode;
        float switchingFromWallMode;

        /// <summary>
        /// When set, Update calls Exit on the first update where extraThread is null, so a running
        /// save finishes first.
        /// </summary>
        public bool isQuiting = false;
        /// <summary>
        /// Runs the main painting state. The blaster radius and volume are worked out first. Boom
        /// box mode then only takes B, while normal play handles canvas switching, clearing, tool
        /// tips, the paint menu, camera movement and the edge-hold swaps. Start pauses in both
        /// cases.
        /// </summary>
        private void UpdateGame(GameTime gameTime)
        {
            float deltaTime = (gameTime.ElapsedGameTime).Ticks / 10000000f;

            carManager.Update(gameTime);

            gameTimeTest = gameTime;


            // Distance from the pointer's scene point to the blaster's fixed position, turned into
            // 1 - d/27 and clamped to 0.01 through 1. For example, d = 2 gives 0.926, which passes
            // the 0.89 test below; the test needs d below about 2.97.
            Vector3 diff = paint.CameraToPointer(-2.24f, 9.1f, -4.6f, 2f) - new Vector3(-3.1f, -2.52f, -2.235f);
            float distToBlaster = diff.Length();

            float maxIn = 27.0f;
            float actualZ = 1.0f - (distToBlaster / maxIn);
            actualZ = MathHelper.Clamp(actualZ, 0.01f, 1.0f);

            // The same falloff measured from the camera sets the blaster volume: a camera 13.5
            // units away hears it at 0.5.
            Vector3 diff2 = camera.Position - new Vector3(-3.1f, -2.52f, -2.235f);
            float distToBlaster2 = diff2.Length();

            float maxIn2 = 27.0f;
            float actualZ2 = 1.0f - (distToBlaster2 / maxIn2);
            actualZ2 = MathHelper.Clamp(actualZ2, 0.01f, 1.0f);

            gehettoBlaster.SetVolume(actualZ2);
            gehettoBlaster.DrawTexture(gameTime);


            if (actualZ > 0.89f && painting == Painting.PAINTING1)
            {
                bInsideBoomBoxRadius = true;
            }
            else
            {
                bInsideBoomBoxRadius = false;
            }

            // In boom box mode the camera only shakes and keeps its roll removed. B reactivates
            // the current canvas, shows both pointers again and sends the blaster panel back below
            // the screen.
            if (bBoomBoxMode)
            {
                camera.UndoRoll();
                UpdateCameraShake(deltaTime);
                if (controller.IsAnyButtonPressed(Buttons.B))
                {
                    switch (painting)
                    {
                        case Painting.PAINTING1:
                            paint.SetActive(true);
                            break;
                        case Painting.PAINTING2:
                            paint2.SetActive(true);
                            break;
                    }
                    paint.SetPointEnabled(true);
                    paint2.SetPointEnabled(true);
                    blasterUIMovement = 1000;
                    bBoomBoxMode = false;
                }

            }
            else
            {
                // A inside the radius turns the camera toward the blaster and enters boom box
                // mode.
                if (controller.IsAnyButtonPressed(Buttons.A) && bInsideBoomBoxRadius)
                {
                    camera.LookAt(new Vector3(-1.535f, -0.4f, 2.235f));
                    TurnBlasterOn();
                }
                if (controller.IsAnyButtonPressed(Buttons.Back))
                {
                    SetState(GameState.TUTORIAL);
                }
                // This B toggle sits in the non-boom-box branch, so the B press that leaves boom
                // box mode does not also toggle the tool tips.
                if (controller.IsAnyButtonPressed(Buttons.B))
                {
                    if (toolTip.IsActive())
                    {
                        toolTip.DeactiveToolTip();
                    }
                    else
                    {
                        toolTip.ActivateToolTips();
                    }

                }
                // Asks before clearing the current canvas. Reset comes before the subscription, so
                // only the handler for this canvas answers OK on the shared message box.
                if (controller.IsAnyButtonPressed(Buttons.LeftStick))
                {
                    messageBox.Reset();
                    if (painting == Painting.PAINTING1)
                    {
                        messageBox.Show("Clean Wall", "Are you sure you want to clean the wall?");
                        messageBox.onOk += new MessageBox.onOkEvent(messageBox_onOkWall);
                    }
                    if (painting == Painting.PAINTING2)
                    {
                        messageBox.Show("Clean Train", "Are you sure you want to clean the train?");
                        messageBox.onOk += new MessageBox.onOkEvent(messageBox_onOkTrain);
                    }
                }

                // LB selects the train and RB the wall. Coming from the other canvas moves the
                // camera to Z = 8 for the train or Z = 5 for the wall; pressing the button for the
                // canvas already in use reactivates it without moving the camera.
                if (controller.IsAnyButtonPressed(Buttons.LeftShoulder))
                {
                    if (painting == Painting.PAINTING1)
                    {
                        camera.Position = new Vector3(camera.Position.X, camera.Position.Y, 8);
                    }
                    painting = Painting.PAINTING2;
                    paint.SetActive(false);
                    paint2.SetActive(true);
                }
                if (controller.IsAnyButtonPressed(Buttons.RightShoulder))
                {
                    if (painting == Painting.PAINTING2)
                    {
                        camera.Position = new Vector3(camera.Position.X, camera.Position.Y, 5);
                    }
                    painting = Painting.PAINTING1;
                    paint.SetActive(true);
                    paint2.SetActive(false);
                    
                }

                // While the paint-menu button is held, the menu shows, the camera looks straight
                // down negative Z and both canvases stop taking input. Releasing it hides the
                // menu, gives input back and sends the menu panel back to 1000.
                if (controller.IsGamePadButtonDown(0, ButtonPaintMenu))
                {
                    starMenu.SetMenuEnabled(true);

                    camera.camera.target = camera.Position + new Vector3(0.0f, 0.0f, -10.0f);
                    camera.LookAt(camera.Position + new Vector3(0.0f, 0.0f, -10.0f));
                    cameraTargetOffset = camera.Position + new Vector3(0.0f, 0.0f, -10.0f);
                    camera.UndoRoll();

                    paint.controlEnabled = false;
                    paint2.controlEnabled = false;
                }
                else
                {
                    starMenu.SetMenuEnabled(false);
                    paint.controlEnabled = true;
                    paint2.controlEnabled = true;
                    starMenu.paintUIMovement = 1000;
                }

                // The camera moves only while the star menu is not enabled, so the sticks can work
                // the menu without moving the view.
                if (!starMenu.Enabled)
                {
                    UpdateGameCamera(deltaTime);
                }


                // The hints fade at 800 per second: a full 1000 clears in 1.25 seconds.
                if (switchingFromTrainMode > 0)
                {
                    switchingFromTrainMode -= 800 * deltaTime;

                    switchingFromTrainMode = MathHelper.Clamp(switchingFromTrainMode, 0, 10000);
                }
                if (switchingFromWallMode > 0)
                {
                    switchingFromWallMode -= 800 * deltaTime;

                    switchingFromWallMode = MathHelper.Clamp(switchingFromWallMode, 0, 10000);
                }
                //Transitions from 3D to SideBySide:
                if (painting == Painting.PAINTING1)
                {

                    // The edge hold adds extra X velocity toward the train. After 1000 ms the
                    // train becomes current with its pointer at (1024, 382), its right edge, so
                    // the pointer stays on the side it came from; the camera is pushed back to Z =
                    // 7.9 if closer than 5.9.
                    if (paint.GetPointerPosition().X < 4 && controller.IsGamePadButtonDown(0, Buttons.RightThumbstickLeft))
                    {
                        swapTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                        Velocity.X += controller.GetGamePadRightThumbStick(0).X * deltaTime * speed;

                        Velocity.X *= 0.9f;

                        switchingFromTrainMode = swapTimer;
                    }
                    else
                    {
                        swapTimer = 0;
                    }

                    if (swapTimer > 1000f)
                    {
                        swapTimer = 0;
                        painting = Painting.PAINTING2;
                        if (camera.camera.eye.Z < 5.9f)
                        {
                            camera.camera.eye.Z = 7.9f;                             
                        }
                        paint.SetActive(false, new Vector2());
                        paint2.SetActive(true, new Vector2(1024, 382));
                    }
                }

                if (painting == Painting.PAINTING2)
                {
                    // Mirror of the wall-to-train swap: holding at X above 1020 on the train for
                    // over 1000 ms makes the wall current with its pointer at its left edge, (0,
                    // 382).
                    if (paint2.GetPointerPosition().X > 1020 && controller.IsGamePadButtonDown(0, Buttons.RightThumbstickRight))
                    {
                        swapTimer2 += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                        Velocity.X += controller.GetGamePadRightThumbStick(0).X * deltaTime * speed;
                        Velocity.X *= 0.9f;
                        switchingFromWallMode = swapTimer2;
                    }
                    else
                    {
                        swapTimer2 = 0;
                    }
                    if (swapTimer2 > 1000f)
                    {
                        swapTimer2 = 0;
                        painting = Painting.PAINTING1;
                        paint2.SetActive(false, new Vector2());
                        paint.SetActive(true, new Vector2(0, 382));
                    }
                }
            }
            // Start pauses from both boom box mode and normal play.
            if (controller.IsGamePadButtonPressed(0, Buttons.Start))
            {
                SetState(GameState.PAUSED);
            }

        }

        /// <summary>
        /// Clears the wall and returns to GAME, which runs EnterGame again and puts the current
        /// canvas's pointer back at (400, 300).
        /// </summary>
        void messageBox_onOkWall(object sender, EventArgs e)
        {

            paint.ClearCanvas();
            messageBox.Hide();

            SetState(GameState.GAME);
        }

        /// <summary>
        /// Same as messageBox_onOkWall for the train canvas.
        /// </summary>
        void messageBox_onOkTrain(object sender, EventArgs e)
        {

            paint2.ClearCanvas();
            messageBox.Hide();

            SetState(GameState.GAME);
        }

        /// <summary>
        /// Opens the marketplace when the controlling pad has a signed-in gamer and the gamer
        /// stored in UpdateIntro may buy content. Without that privilege it renames the pause
        /// menu's unlock item, and with nobody signed in it shows the sign-in UI.
        /// </summary>
        public void ShowMarketPlace()
        {
            if (Gamer.SignedInGamers[controllingPlayer] != null)
            {

                if (gamer != null && gamer.Privileges.AllowPurchaseContent)
                {
                    Guide.ShowMarketplace(controllingPlayer);
                }
                else
                {
                    gameStatePaused.unlock.Name = "No privileges";
                }
            }
            else
            {
                Guide.ShowSignIn(1, false);
            }
        }

        public bool IsTrialMode()
        {
            // Thin wrapper over Guide.IsTrialMode, used by SaveGame and SetState.
            return Guide.IsTrialMode;
        }

        /// <summary>
        /// Checked on every update: trial mode locks the pause menu items, and the full game
        /// unlocks them. A purchase made while the demo-over screen shows moves the game back to
        /// INTRO.
        /// </summary>
        private void UpdateDemoContent(GameTime gameTime)
        {
            if (Guide.IsTrialMode)
            {
                gameStatePaused.LockMenuItems();
            }
            else
            {
                if (currentState == GameState.DEMOOVER)
                {
                    SetState(GameState.INTRO);
                    
                }
                gameStatePaused.UnlockMenuItems();

            }
        }

        /// <summary>
        /// Each ambient sound schedules the next one at a random delay between 100000 and 220000
        /// timer units (milliseconds of game time), so the chain runs for the whole session.
        /// </summary>
        void timer_onFinishedEvent(object sender, EventArgs e)
        {
            audioManager.PlayAmbient("TimerBased");
            Timer t = new Timer(this, new Random().Next(100000, 220000), timerManager);
            t.onFinishedEvent += new Timer.onFinished(timer_onFinishedEvent);
            
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // The whole update runs inside stateLock, so changes made by the storage threads land
            // between frames. base.Update runs first and keeps the components updating even while
            // the window is inactive; the early return then skips the game logic and the quit
            // check.
            lock (stateLock)
            {
                base.Update(gameTime);

                // If game is not in focus, return
                if (!IsActive)
                    return;

                // Updating UI.
                progressBar.Update(gameTime);
                // The splat transition updates in every state, so it can finish after UpdateIntro
                // has handed over to the tutorial.
                splatFX.Update(gameTime);

                UpdateDemoContent(gameTime);

                DigitalCamera.Update(gameTime);
                timerManager.Update(gameTime);

                // Milliseconds of game time, so timers run in milliseconds.
                currentGameTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;


                // Elapsed seconds from ticks, at 10,000,000 ticks per second; 166,667 ticks, for
                // example, is about 1/60 of a second.
                float deltaTime = (gameTime.ElapsedGameTime).Ticks / 10000000f;

                // Update Paint 
                if (currentState != GameState.DEMOOVER && !bBoomBoxMode || currentState != GameState.SAVING)
                {
                    paint.Update(gameTime);
                    paint2.Update(gameTime);
                }
                // One update method per state. CAMERAMODE only decays the bloom here, because the
                // digital camera updates itself above.
                switch (currentState)
                {
                    case GameState.PROJECTOR:
                        UpdateProjectorMode(gameTime);
                        break;
                    case GameState.TUTORIAL:
                        gameStateTutorial.Update(gameTime);
                        break;
                    case GameState.DEMOOVER:
                        UpdateDemoOver(gameTime);
                        break;
                    case GameState.INTRO:
                        UpdateIntro(gameTime);
                        break;
                    case GameState.GAME:
                        UpdateGame(gameTime);
                        break;
                    case GameState.PAUSED:
                        gameStatePaused.Update(gameTime);
                        break;
                    case GameState.CAMERAMODE:
                        UpdateBloom();
                        break;
                    case GameState.LOGO:
                        UpdateLogo(gameTime);
                        break;
                    case GameState.DEBUG:
                        UpdateDebug(gameTime);
                        break;
                    case GameState.SAVING:
                        UpdateSaving(gameTime);
                        break;
                }



                // The shared message box updates in every state, so a dialog opened in one state
                // keeps working after the state changes.
                if (messageBox != null)
                {
                    messageBox.Update(gameTime);
                }

                // The controller updates last, after every state method has read its input for
                // this frame.
                controller.Update(gameTime);
                // Quitting waits until no save thread is held, so the game never exits halfway
                // through writing files.
                if (isQuiting && extraThread == null)
                {
                    Exit();
                }
            }
        }

        /// <summary>
        /// Keeps the cell camera shots moving. A asks before restarting, and B opens the
        /// marketplace when the controlling pad can buy the game.
        /// </summary>
        private void UpdateDemoOver(GameTime gameTime)
        {
            camerashotManager.Update(gameTime);
            if (controller.IsAnyButtonPressed(Buttons.A))
            {
                messageBox.Reset();
                messageBox.Show("Restart Demo", "Want to restart your work will be washed away?");
                messageBox.onOk += new MessageBox.onOkEvent(messageBoxDemoMode_onOk);
                
            }

            if (controller.IsAnyButtonPressed(Buttons.B) && controllingPlayer.CanBuyGame())
            {
                ShowMarketPlace();
            }
        }

        /// <summary>
        /// Restart after the demo ends: both canvases are wiped, the blaster is turned off and the
        /// intro starts again.
        /// </summary>
        void messageBoxDemoMode_onOk(object sender, EventArgs e)
        {
            paint.ClearCanvas();
            paint2.ClearCanvas();
            gehettoBlaster.TurnOff();
            SetState(GameState.INTRO);
        }

        /// <summary>
        /// Counts frames over real time. Once the total passes one second, the count so far becomes
        /// framesPerSecond and both values reset; the frame that crosses the second is not counted,
        /// so a steady 60 frames a second reads as 59 or 60.
        /// </summary>
        private void UpdateFrameRate(GameTime gameTime)
        {
            // Update the frame counter.
            accumElapsedTimeSec += gameTime.ElapsedRealTime.TotalSeconds;
            if (accumElapsedTimeSec > 1.0)
            {
                framesPerSecond = frames;
                frames = 0;
                accumElapsedTimeSec = 0.0;
            }
            else
                ++frames;
        }

        /// <summary>
        /// Sets every effect of the mesh with its textures, matrices and light colours, then draws
        /// the mesh. Since the models share ShaderFX, a null diffuseMap leaves the diffuse texture
        /// from the previous draw on the effect. SpecularPower is forced to 0.1 on each call,
        /// whatever RemapModel set.
        /// </summary>
        private void DrawNormalModel(GameTime gameTime, Model model, Texture2D diffuseMap, Texture2D specularMap, Texture2D normalMap, Texture2D lightMap)
        {
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            Matrix RotY = Matrix.CreateRotationY(lightRotation);
            Vector3 Movement = new Vector3();


            foreach (ModelMesh modelMesh in model.Meshes)
            {
                foreach (Effect effect in modelMesh.Effects)
                {

                    Matrix worldMatrix = transforms[modelMesh.ParentBone.Index];
                    if (diffuseMap != null)
                    {
                        effect.Parameters["Texture"].SetValue(diffuseMap);
                    }
                    effect.Parameters["SpecularMap"].SetValue(specularMap);
                    effect.Parameters["NormalMap"].SetValue(normalMap);
                    effect.Parameters["LightMap"].SetValue(lightMap);
                    effect.Parameters["SpecularPower"].SetValue(0.1f);
                    effect.Parameters["AmbientLightColor"].SetValue(ambientLightColor);
                    effect.Parameters["LightColor"].SetValue(lightColor);

                    effect.Parameters["World"].SetValue(worldMatrix);
                    effect.Parameters["View"].SetValue(camera.ViewMatrix);
                    effect.Parameters["Projection"].SetValue(camera.ProjectionMatrix);
                }
                modelMesh.Draw();
            }

        }

        /// <summary>
        /// Draws a model through LightmapFX with its diffuse, blend and lightmap textures. While
        /// the left stick is held down, the right stick's X adds up to 0.1 to LightMapScale on each
        /// draw.
        /// </summary>
        private void DrawLightmapModel(Model model, Texture2D diffuse1, Texture2D diffuse2, Texture2D diffuse3, Texture2D lightmap, Texture2D blendmap)
        {

            if (controller.IsGamePadButtonDown(0, Buttons.LeftStick))
            {
                LightMapScale += (controller.GetGamePadRightThumbStick(0).X * 0.1f);
            }

            Matrix[] transforms = new Matrix[model.Bones.Count];

            model.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh modelMesh in model.Meshes)
            {

                foreach (Effect effect in modelMesh.Effects)
                {

                    Matrix worldMatrix = transforms[modelMesh.ParentBone.Index];

                    effect.Parameters["World"].SetValue(worldMatrix);
                    effect.Parameters["View"].SetValue(camera.ViewMatrix);
                    effect.Parameters["Projection"].SetValue(camera.ProjectionMatrix);
                    effect.Parameters["scaleValue"].SetValue(LightMapScale);
                    effect.Parameters["fullbright"].SetValue(0);
                    effect.Parameters["UserLightmap"].SetValue(lightmap);
                    effect.Parameters["UserBlendmap"].SetValue(blendmap);

                    effect.Parameters["Diffuse1"].SetValue(diffuse1);
                    effect.Parameters["Diffuse2"].SetValue(diffuse2);
                    effect.Parameters["Diffuse3"].SetValue(diffuse3);
                }
                modelMesh.Draw();

            }

        }




        /// <summary>
        /// Draws with the model's own bone transforms and the camera matrices, setting only World,
        /// View and Projection; textures come from whatever the model's effects already hold.
        /// </summary>
        public void DrawModel(Texture2D texture, Model model, Vector3 position, Matrix[] mTransforms, Quaternion mOrn)
        {

            Matrix[] transforms = new Matrix[model.Bones.Count];

            model.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh modelMesh in model.Meshes)
            {
                foreach (Effect effect in modelMesh.Effects)
                {
                    Matrix worldMatrix = transforms[modelMesh.ParentBone.Index];

                    effect.Parameters["World"].SetValue(worldMatrix);
                    effect.Parameters["View"].SetValue(camera.ViewMatrix);
                    effect.Parameters["Projection"].SetValue(camera.ProjectionMatrix);
                }
                modelMesh.Draw();
            }
        }




        /// <summary>
        /// Draws the logo image and the drips at logoAlpha over a black clear. Each drip is a
        /// struct, and the list indexer returns a copy, so the grown height has to be written back
        /// into the list.
        /// </summary>
        private void DrawLogo(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            spriteBatch.Draw(garvevik, new Rectangle(0, 0, graphics.PreferredBackBufferWidth, graphics.PreferredBackBufferHeight), new Color(1f, 1f, 1f, logoAlpha));

            for (int i = 0; i < LogoDrips.Count; i++)
            {
                LogoDrip temp = (LogoDrip)LogoDrips[i];

                spriteBatch.Draw(blankTex, new Rectangle((int)temp.position.X, (int)temp.position.Y, 6, (int)temp.currentheight), new Color(1f, 1f, 1f, logoAlpha));
                if (temp.currentheight < temp.distance)
                {
                    temp.currentheight += temp.speed;
                }
                LogoDrips[i] = temp;
            }

            spriteBatch.End();
        }

        private void DrawDebug(GameTime gameTime)
        {
            debugMenu.Draw(gameTime);



        }


        /// <summary>
        /// Draws the intro over the scene. The black quad's alpha falls 0.5 per second, and the
        /// prompt's alpha is 1 - fade + sin(alphasin); XNA's float Color clamps to 0 through 1, so
        /// once the fade ends the prompt is fully visible while the sine is positive and dims
        /// toward 0 while it is negative.
        /// </summary>
        private void DrawIntro(GameTime gameTime)
        {
            float deltaTime = (gameTime.ElapsedGameTime).Ticks / 10000000f;

            carManager.Draw(gameTime);
            introFadeAlpha -= 0.5f * deltaTime;

            introFadeAlpha = MathHelper.Clamp(introFadeAlpha, 0, 1);

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            spriteBatch.Draw(blankTex, new Rectangle(0, 0, (int)Resolution.X, (int)Resolution.Y), new Color(0, 0, 0, introFadeAlpha));

            spriteBatch.Draw(blackOverlay, new Rectangle(0, 0, (int)Resolution.X, (int)Resolution.Y), Color.White);
            alphasin += (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (!bEnterGame)
            {
                pressStartFade = MathHelper.Clamp(introFadeAlpha, 0, 1);
                spriteBatch.Draw(PressAToStart, new Vector2(0, 600), new Color(1, 1, 1, 1 - pressStartFade + (float)Math.Sin(alphasin)));
                pressStartFade += 0.5f * deltaTime;
            }
            spriteBatch.End();
        }

        /// <summary>
        /// Draws the hints for the current canvas state. The arrow's alpha and scale come from the
        /// switch timer over 1000, so a timer of 500 gives alpha 0.5 and scale 1.5. The blaster
        /// panel rises at 300 pixels per second from 1000 until it passes 570, about 1.43 seconds.
        /// </summary>
        private void DrawGame(GameTime gameTime)
        {
            float deltaTime = (gameTime.ElapsedGameTime).Ticks / 10000000f;
            carManager.Draw(gameTime);

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);

            if (switchingFromTrainMode > 0)
            {

                Vector3 arrowPoint = new Vector3(-2.503f, -0.668f, -0.109f);

                Viewport viewport = graphics.GraphicsDevice.Viewport;

                // Projects a fixed scene point to screen pixels, so the arrow stays pinned to that
                // point as the camera moves.
                Vector3 pos = viewport.Project(arrowPoint, camera.ProjectionMatrix,
                                               camera.ViewMatrix, Matrix.Identity);


                spriteBatch.Draw(UIArrow, new Vector2(pos.X, pos.Y), new Rectangle(0, 0, UIArrow.Width, UIArrow.Height), new Color(1, 1, 1, switchingFromTrainMode / 1000f), 0f, new Vector2(UIArrow.Width / 2, UIArrow.Height / 2), 1f + switchingFromTrainMode / 1000f, SpriteEffects.FlipHorizontally, 0);
            }
            if (switchingFromWallMode > 0)
            {

                Vector3 arrowPoint = new Vector3(-12.43f, -0.668f, -4.771f);

                Viewport viewport = graphics.GraphicsDevice.Viewport;

                Vector3 pos = viewport.Project(arrowPoint, camera.ProjectionMatrix,
                                               camera.ViewMatrix, Matrix.Identity);


                spriteBatch.Draw(UIArrow, new Vector2(pos.X, pos.Y), new Rectangle(0, 0, UIArrow.Width, UIArrow.Height), new Color(1, 1, 1, switchingFromWallMode / 1000f), 0f, new Vector2(UIArrow.Width / 2, UIArrow.Height / 2), 1f + switchingFromWallMode / 1000f, SpriteEffects.None, 0);
            }

            if (bInsideBoomBoxRadius && !bBoomBoxMode)
            {
                spriteBatch.Draw(Interact, new Vector2(0, 600), Color.White);
            }
            if (bBoomBoxMode)
            {
                gehettoBlaster.DrawBlaster(gameTime);
                if (blasterUIMovement > 570)
                {
                    blasterUIMovement -= deltaTime*300f;
                }
                spriteBatch.Draw(blasterUI, new Vector2(0, blasterUIMovement), Color.White);
            }

            spriteBatch.End();
        }

        /// <summary>
        /// Draws the 3D scene for the current state, then that state's 2D overlay and the shared
        /// message box. base.Draw runs here, so components such as bloom, tool tips and the star
        /// menu draw after the scene, but before the progress bar and splat that Draw adds later.
        /// </summary>
        private void DrawScene(GameTime gameTime)
        {
            if (currentState == GameState.PROJECTOR)
            {
                graphics.GraphicsDevice.Clear(Color.Black);

                projectorPaint.Draw(gameTime);

                // Clears again after the canvas draw, so only the projector model shows; the
                // canvas reaches the screen as the model's diffuse texture from GetPointerTexture.
                graphics.GraphicsDevice.Clear(Color.Black);
                if (projectorPaint.GetPointerTexture() != null)
                {
                    DrawNormalModel(gameTime, projectorModel, projectorPaint.GetPointerTexture(), projectorTex, blankTex, blankTex);
                }
                exitProjectorModeMessageBox.Draw(gameTime);
            }
            else
            {
                if ((bBoomBoxMode == false) || currentState != GameState.SAVING)
                {
                    paint.Draw(gameTime);
                    paint2.Draw(gameTime);
                }



                // Each canvas model is drawn only once its canvas has a texture, with the pointer
                // texture as its diffuse map.
                if (paint.GetTexture() != null)
                {
                    DrawNormalModel(gameTime, model, paint.GetPointerTexture(), spectexture, normalTexture, wallLightmap);
                }
                if (gehettoBlaster.GetTexture() != null)
                {
                    DrawNormalModel(gameTime, BoomBox, gehettoBlaster.GetTexture(), spectexture, normalTexture, wallLightmap);
                }
                if (paint2.GetTexture() != null)
                {
                    DrawNormalModel(gameTime, train, paint2.GetPointerTexture(), trainSpec, trainNormal, trainLightmap);
                }
                // Backdrop models drawn after the canvas models, with whatever textures their own
                // effects hold; the cell appears only on the demo-over screen.
                DrawModel(null, skyboxModel, Vector3.Zero, backgroundTransforms, backgroundOrientation);
                DrawModel(null, background, Vector3.Zero, backgroundTransforms, backgroundOrientation);
                DrawModel(null, foreground, Vector3.Zero, backgroundTransforms, backgroundOrientation);
                DrawModel(null, ExtraDetail, Vector3.Zero, backgroundTransforms, backgroundOrientation);
                
                if(currentState == GameState.DEMOOVER)
                {
                    DrawModel(null, cell, Vector3.Zero, backgroundTransforms, backgroundOrientation);
                }

            }
            switch (currentState)
            {
                case GameState.TUTORIAL:
                   
                    gameStateTutorial.Draw(gameTime);
                    break;
                case GameState.DEMOOVER:
                    DrawDemoOver(gameTime);
                    break;
                case GameState.INTRO:
                    DrawIntro(gameTime);
                    break;
                case GameState.GAME:
                    DrawGame(gameTime);
                    break;
                case GameState.PAUSED:
                    gameStatePaused.Draw(gameTime);
                    break;
                case GameState.LOGO:
                    DrawLogo(gameTime);
                    break;
                case GameState.DEBUG:
                    DrawDebug(gameTime);
                    break;
                case GameState.SAVING:
                    DrawSaving(gameTime);
                    break;
            }

            if (messageBox != null)
            {
                messageBox.Draw(gameTime);
            }

            base.Draw(gameTime);
        }

        Texture2D bustedText;

        float bustedTimer = 0;
        /// <summary>
        /// Shows the demo-over screens in stages timed by bustedTimer. For the first 1000 ms the
        /// busted image fades out; then the demo-over UI shows. From 3000 ms on, the restart prompt
        /// appears, along with the buy prompt when a signed-in gamer may purchase.
        /// </summary>
        private void DrawDemoOver(GameTime gameTime)
        {
            bustedTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Texture, SaveStateMode.SaveState);
            if (bustedTimer < 1000)
            {
                spriteBatch.Draw(bustedText, new Rectangle(0, 0, graphics.PreferredBackBufferWidth, graphics.PreferredBackBufferHeight), new Color(1, 1, 1, 1 - (bustedTimer / 1000f)));
            }
            else
            {
                spriteBatch.Draw(demoOverUI, new Vector2(0, 0), Color.White);
                if (bustedTimer > 3000f)
                {
                    spriteBatch.Draw(restartDemo, new Vector2(600, 550), Color.White);
                    if (Gamer.SignedInGamers[controllingPlayer] != null)
                    {

                        if (gamer != null && gamer.Privileges.AllowPurchaseContent)
                        {
                            spriteBatch.Draw(buyFullgame, new Vector2(700, 600), Color.White);
                        }
                    }
                }
            }
            spriteBatch.End();
        }

        float savingrot = 0.0f;
        /// <summary>
        /// Dims the scene with 20 percent black and spins two copies of the saving image in
        /// opposite directions at 0.1 radians per draw, the second 30 pixels larger. Each text line
        /// is centred on x = 512 by subtracting half its measured width.
        /// </summary>
        private void DrawSaving(GameTime gameTime)
        {
            waitingBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Texture, SaveStateMode.SaveState);
            waitingBatch.Draw(blankTex, new Rectangle(0, 0, (int)Resolution.X, (int)Resolution.Y), new Color(0f, 0f, 0f, 0.2f));

            savingrot += 0.1f;
            waitingBatch.Draw(savingTex, new Vector2(1024 / 2, 768 / 2), new Rectangle(0, 0, savingTex.Width, savingTex.Height), Color.White, savingrot, new Vector2(savingTex.Width / 2, savingTex.Height / 2), new Vector2(1, 1), SpriteEffects.FlipHorizontally, 0);
            waitingBatch.Draw(savingTex, new Rectangle(1024 / 2, 768 / 2, savingTex.Width + 30, savingTex.Height + 30), new Rectangle(0, 0, savingTex.Width, savingTex.Height), Color.White, -savingrot, new Vector2(savingTex.Width / 2, savingTex.Height / 2), SpriteEffects.None, 0);



            string importantText = "IMPORTANT";
            string importantText2 = "Please do not turn your off your Xbox 360 console";
            string importantText3 = "or remove your Xbox 360 Memory unit while";
            string importantText4 = "the game is processing.";

            waitingBatch.DrawString(spriteFont, importantText, new Vector2(512 - spriteFont.MeasureString(importantText).X / 2, 160), Color.Gold);
            waitingBatch.DrawString(spriteFont, importantText2, new Vector2(512 - spriteFont.MeasureString(importantText2).X / 2, 200), Color.White);
            waitingBatch.DrawString(spriteFont, importantText3, new Vector2(512 - spriteFont.MeasureString(importantText3).X / 2, 240), Color.White);
            waitingBatch.DrawString(spriteFont, importantText4, new Vector2(512 - spriteFont.MeasureString(importantText4).X / 2, 280), Color.White);


            waitingBatch.End();
        }

        /// <summary>
        /// Keeps the camera shots and shake moving behind the saving overlay while the storage
        /// thread works.
        /// </summary>
        private void UpdateSaving(GameTime gameTime)
        {
            float deltaTime = (gameTime.ElapsedGameTime).Ticks / 10000000f;
            camerashotManager.Update(gameTime);
            UpdateCameraShake(deltaTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Draws under stateLock, so a storage thread cannot change state or canvases partway
            // through a frame. While the Guide is showing, the scene is not drawn at all; the
            // screen is only cleared to black.
            lock (stateLock)
            {
                if (!Guide.IsVisible)
                {
                    graphics.GraphicsDevice.Clear(Color.Black);
                    DrawScene(gameTime);
                    progressBar.Draw(gameTime);
                    splatFX.Draw(gameTime);
                    // Sprite batches leave the depth buffer off and change texture addressing, so
                    // these states are put back before the next frame's models are drawn.
                    RestoreRenderState();
                    // Frame rate is counted only on frames where the scene was drawn.
                    UpdateFrameRate(gameTime);
                }
                else
                {

                    graphics.GraphicsDevice.Clear(Color.Black);
                    graphics.SynchronizeWithVerticalRetrace = false;
                }
            }
        }

        /// <summary>
        /// Sets the bloom intensity after gamemode transition.
        /// </summary>
        /// <param name="bloomintensity">The starting bloom intensity value.</param>
        /// <param name="baseintensity">The starting base bloom intensity value.</param>
        /// <param name="bloomdecay">The decay rate of the bloom intensity for time based reductions.</param>
        /// <param name="basedecay">The decay rate of the base bloom intensity for time based reductions.</param>
        public void SetBloomFade(float bloomintensity, float baseintensity, float bloomdecay, float basedecay)
        {
            // Sets the starting intensities and how much UpdateBloom removes per update on the way
            // back to preset 6.
            bloomComponent.settings.BloomIntensity = bloomintensity;
            bloomComponent.settings.BaseIntensity = baseintensity;
            BaseDecaySpeed = basedecay;
            BloomDecaySpeed = bloomdecay;
        }


        float BloomDecaySpeed = 0.4f;
        /// <summary>
        /// Defaults used until the first SetBloomFade call replaces both.
        /// </summary>
        float BaseDecaySpeed = 0.5f;
        /// <summary>
        /// Updates the bloom intensity fade after gamemode transition.
        /// </summary>
        private void UpdateBloom()
        {
            // Lowers each intensity by its decay on every call while it is above preset 6's value,
            // so the step is per update rather than per second and can end up to one step below
            // that value. At 0.01 per update, a gap of 1.0 takes 100 updates.
            if (bloomComponent.settings.BloomIntensity > BloomPostprocess.BloomSettings.PresetSettings[6].BloomIntensity)
            {

                bloomComponent.settings.BloomIntensity -= BloomDecaySpeed;

            }

            if (bloomComponent.settings.BaseIntensity > BloomPostprocess.BloomSettings.PresetSettings[6].BaseIntensity)
            {

                bloomComponent.settings.BaseIntensity -= BaseDecaySpeed;

            }

        }


        /// <summary>
        /// Resets the graphics device render states to allow for proper drawing after spriteBatch finishes drawing.
        /// </summary>
        public void RestoreRenderState()
        {
            // Turns the depth buffer back on and sets wrap addressing on sampler 0; RemapModel and
            // RemapLightmapModel also call it before changing effects.
            graphics.GraphicsDevice.RenderState.DepthBufferEnable = true;
            graphics.GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            graphics.GraphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;
            
        }

        /// <summary>
        /// A wrapper structure that stores all gameoption configurations in one place.
        /// </summary>
        public struct GameOptions
        {
            /// <summary>
            /// Each property reads and writes one of the public fields declared below, so the
            /// options can be set either way.
            /// </summary>
            public bool ProjectorModeEnabled
            {
                get
                {
                    return bProjectorMode;
                }
                set
                {
                    bProjectorMode = value;
                }
            }

            public bool DripsEnabled
            {
                get
                {
                    return bDripsEnabled;
                }
                set
                {
                    bDripsEnabled = value;
                }
            }

            public bool LockCameraToPointer
            {
                get
                {
                    return lockCameraToPointer;
                }
                set
                {
                    lockCameraToPointer = value;
                }
            }

            public bool WhackedOutControls
            {
                get
                {
                    return bWhackControls;
                }
                set
                {
                    bWhackControls = value;
                }
            }


            public bool bVibrationEnabled, bProjectorMode, bDripsEnabled, lockCameraToPointer, bBoomBoxShiz, bWhackControls;
        }

        /// <summary>
        /// A class rather than a struct, so the selector callback writing Device through AsyncState
        /// changes the same object that myGameState refers to.
        /// </summary>
        public class MyGameState
        {
            public StorageDevice Device;
        }
    }
}
