// Stand-in for the XNA Framework 3.1: the game loop and its components. No window: every frame is
// 1/60 s of game time, input comes from standard input (see Input.cs), and the loop ends at Exit()
// or at the end of input.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }

    /// <summary>
    /// XNA's GameTime also has IsRunningSlowly, which is absent here.
    /// </summary>
    public class GameTime
    {
        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalRealTime = totalRealTime;
            ElapsedRealTime = elapsedRealTime;
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalRealTime { get; private set; }
        public TimeSpan ElapsedRealTime { get; private set; }
        public TimeSpan TotalGameTime { get; private set; }
        public TimeSpan ElapsedGameTime { get; private set; }
    }

    /// <summary>
    /// What the stand-in prints: the frame number and one line per sound, guide call or change of
    /// screen text.
    /// </summary>
    static class StandIn
    {
        public static int Frame;

        public static void Print(string kind, string text)
        {
            Console.Out.WriteLine("frame " + Frame + " | " + kind + ": " + text);
        }

        class StandardOutputListener : TraceListener
        {
            public override void Write(string message) { Console.Out.Write(message); }
            public override void WriteLine(string message) { Console.Out.WriteLine(message); }
        }

        static bool listening;

        public static void ListenToTrace()
        {
            if (!listening)
            {
                listening = true;
                Trace.Listeners.Add(new StandardOutputListener());
            }
        }
    }

    public class Game : IDisposable
    {
        /// <summary>
        /// One frame of game time.
        /// </summary>
        static readonly TimeSpan FrameTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        GameComponentCollection components;
        ContentManager content;
        bool exitRequested;
        bool initialized;
        internal GraphicsDeviceManager graphicsDeviceManager;

        public Game()
        {
            components = new GameComponentCollection(this);
            content = new ContentManager(this);
            // IsActive stays true here, whereas XNA's follows whether the game window has focus.
            IsActive = true;
        }

        public GameComponentCollection Components { get { return components; } }
        public ContentManager Content { get { return content; } }
        public GraphicsDevice GraphicsDevice { get { return graphicsDeviceManager.GraphicsDevice; } }
        public bool IsActive { get; private set; }
        /// <summary>
        /// Stored but not read here: Run always steps 1/60 s, whereas XNA runs variable-length
        /// steps when this is false.
        /// </summary>
        public bool IsFixedTimeStep { get; set; }
        public bool IsMouseVisible { get; set; }

        public void Exit()
        {
            exitRequested = true;
        }

        /// <summary>
        /// Makes the device, initializes, then runs frames until Exit() or the end of input.
        /// </summary>
        public void Run()
        {
            StandIn.ListenToTrace();
            StandIn.Frame = 0;
            InputScript.Reset();
            MediaPlayer.Reset();
            Guide.Reset();
            graphicsDeviceManager.CreateDevice();
            Initialize();
            TimeSpan total = TimeSpan.Zero;
            while (!exitRequested && InputScript.NextFrame())
            {
                StandIn.Frame++;
                total += FrameTime;
                // Real time equals game time here; XNA measures real time with a clock.
                GameTime gameTime = new GameTime(total, FrameTime, total, FrameTime);
                Guide.AnswerPending();
                MediaPlayer.Advance(FrameTime);
                Update(gameTime);
                if (exitRequested)
                {
                    break;
                }
                Draw(gameTime);
                GraphicsDevice.EndFrame();
            }
        }

        protected virtual void Initialize()
        {
            foreach (GameComponent component in new List<GameComponent>(components))
            {
                component.Initialize();
            }
            initialized = true;
            LoadContent();
        }

        internal void ComponentAdded(GameComponent component)
        {
            if (initialized)
            {
                component.Initialize();
            }
        }

        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }

        protected virtual void Update(GameTime gameTime)
        {
            List<GameComponent> ordered = new List<GameComponent>(components);
            ordered.Sort((a, b) => a.UpdateOrder.CompareTo(b.UpdateOrder));
            foreach (GameComponent component in ordered)
            {
                if (component.Enabled)
                {
                    component.Update(gameTime);
                }
            }
        }

        protected virtual void Draw(GameTime gameTime)
        {
            List<DrawableGameComponent> ordered = new List<DrawableGameComponent>();
            foreach (GameComponent component in components)
            {
                DrawableGameComponent drawable = component as DrawableGameComponent;
                if (drawable != null)
                {
                    ordered.Add(drawable);
                }
            }
            ordered.Sort((a, b) => a.DrawOrder.CompareTo(b.DrawOrder));
            foreach (DrawableGameComponent drawable in ordered)
            {
                if (drawable.Visible)
                {
                    drawable.Draw(gameTime);
                }
            }
        }

        public void Dispose()
        {
            UnloadContent();
        }
    }

    /// <summary>
    /// Unlike XNA's collection, this one raises no ComponentAdded or ComponentRemoved events; it
    /// only has Game initialize components added late.
    /// </summary>
    public class GameComponentCollection : Collection<GameComponent>
    {
        Game game;

        internal GameComponentCollection(Game game)
        {
            this.game = game;
        }

        protected override void InsertItem(int index, GameComponent item)
        {
            base.InsertItem(index, item);
            game.ComponentAdded(item);
        }
    }

    public class GameComponent
    {
        public GameComponent(Game game)
        {
            Game = game;
            Enabled = true;
        }

        public Game Game { get; private set; }
        /// <summary>
        /// A plain property here; XNA raises EnabledChanged when it changes.
        /// </summary>
        public bool Enabled { get; set; }
        public int UpdateOrder { get; set; }

        public virtual void Initialize() { }
        public virtual void Update(GameTime gameTime) { }
    }

    public class DrawableGameComponent : GameComponent
    {
        public DrawableGameComponent(Game game)
            : base(game)
        {
            Visible = true;
        }

        public bool Visible { get; set; }
        public int DrawOrder { get; set; }
        public GraphicsDevice GraphicsDevice { get { return Game.GraphicsDevice; } }

        public override void Initialize()
        {
            base.Initialize();
            LoadContent();
        }

        protected virtual void LoadContent() { }
        public virtual void Draw(GameTime gameTime) { }
    }

    public class GraphicsDeviceManager
    {
        Game game;

        public GraphicsDeviceManager(Game game)
        {
            this.game = game;
            game.graphicsDeviceManager = this;
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
        }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public bool IsFullScreen { get; set; }
        public bool PreferMultiSampling { get; set; }
        public bool SynchronizeWithVerticalRetrace { get; set; }

        internal void CreateDevice()
        {
            GraphicsDevice = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }

        /// <summary>
        /// Remakes the back buffer from the Preferred* sizes.
        /// </summary>
        public void ApplyChanges()
        {
            // Only the size is applied; XNA's ApplyChanges also applies IsFullScreen,
            // PreferMultiSampling and SynchronizeWithVerticalRetrace.
            GraphicsDevice.ResetBackBuffer(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }
}
