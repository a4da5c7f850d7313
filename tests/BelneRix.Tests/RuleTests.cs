/*
 * Checks single game parts against their rules, mostly without a running game loop. A probe game
 * reads a scripted console input and logs what Controller reports each frame. Other tests build a
 * Demo and call TimerManager, the camera shot manager and LoadSave directly, moving time by hand
 * through game.currentGameTime or made-up GameTime values. The menu and paint tests go through
 * GameRun, which plays a script of frame counts and held inputs and then exposes the game for
 * checks. Tests that swap Console.In or the current directory put it back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using QuizMe;
using Xunit;

namespace BelneRix.Tests
{
    public class RuleTests
    {
        /// <summary>
        /// A bare game that updates one Controller a frame and notes what it reports.
        /// </summary>
        class ControllerProbe : Game
        {
            public Controller Controller;
            public List<string> Frames = new List<string>();

            public ControllerProbe()
            {
                // The constructor registers the manager with the game's services, which Run needs
                // to create a graphics device, so the reference can be dropped.
                new GraphicsDeviceManager(this);
                Controller = new Controller(this);
                // With an ease of 2 on both, the raw 0.5 trigger and -0.5 stick in the script read
                // back as 0.25 and -0.25 in the last recorded frame.
                Controller.TriggerEase = 2;
                Controller.ThumbStickEase = 2;
            }

            protected override void Initialize()
            {
                Controller.Initialize();
                base.Initialize();
            }

            protected override void Update(GameTime gameTime)
            {
                Controller.Update(gameTime);
                // One entry per frame: P if any pad pressed A this frame, R if pad 0 released it,
                // D while pad 0 holds it, then the eased left trigger and left stick X.
                Frames.Add((Controller.IsAnyButtonPressed(Buttons.A) ? "P" : "") + (Controller.IsGamePadButtonReleased(0, Buttons.A) ? "R" : "")
                    + (Controller.IsGamePadButtonDown(0, Buttons.A) ? "D" : "") + " " + Controller.GetGamePadLeftTrigger(0) + " " + Controller.GetGamePadLeftThumbStick(0).X);
            }
        }

        [Fact]
        public void ControllerSeesPressesOnceReleasesAfterAndEasesSticksAndTriggers()
        {
            TextReader oldIn = Console.In;
            // Matched against the expected list, each blank line is one idle frame, "3 A" holds A
            // for three frames, and the last line gives raw trigger and stick values; Run returns
            // once the script runs out, after seven frames.
            Console.SetIn(new StringReader("\n3 A\n\n\nLeftTrigger=0.5 LeftThumbstick=-0.5,0\n"));
            ControllerProbe probe = new ControllerProbe();
            try
            {
                probe.Run();
            }
            finally
            {
                // Restored even if Run throws, so later tests do not read from this script.
                Console.SetIn(oldIn);
            }
            // Traced: the press frame shows P and D together, the two held frames only D, the
            // first blank line after them R once, the next nothing, and the last frame the eased
            // 0.25 and -0.25.
            Assert.Equal(new[] { " 0 0", "PD 0 0", "D 0 0", "D 0 0", "R 0 0", " 0 0", " 0.25 -0.25" }, probe.Frames);
        }

        static GameTime Frame(int milliseconds)
        {
            // All four spans are the same, so each call reads as a frame whose total and elapsed
            // time are both the given milliseconds; the timer test moves its clock through
            // game.currentGameTime instead.
            TimeSpan elapsed = TimeSpan.FromMilliseconds(milliseconds);
            return new GameTime(elapsed, elapsed, elapsed, elapsed);
        }

        [Fact]
        public void TimerManagerFiresFinishedTimersOnceAndDropsThem()
        {
            Demo game = new Demo();
            TimerManager manager = new TimerManager(game);
            List<string> fired = new List<string>();
            // Two timers end at 100 on game.currentGameTime and one at 500, all joined to the same
            // manager.
            Timer first = new Timer(game, 100, manager);
            first.onFinishedEvent += (sender, e) => fired.Add("first");
            Timer second = new Timer(game, 100, manager);
            second.onFinishedEvent += (sender, e) => fired.Add("second");
            Timer later = new Timer(game, 500, manager);
            later.onFinishedEvent += (sender, e) => fired.Add("later");

            // At 99 the 100-long timers are one short, so this pass fires nothing.
            game.currentGameTime += 99;
            manager.Update(Frame(16));
            Assert.Empty(fired);
            game.currentGameTime += 1;
            // The finished first timer leaves its slot, so the second is reached on the next pass.
            manager.Update(Frame(16));
            Assert.Equal(new[] { "first" }, fired);
            // No time is added here: the second timer, already due, fires on this later pass.
            manager.Update(Frame(16));
            Assert.Equal(new[] { "first", "second" }, fired);
            // The clock now stands at 500, the later timer's length.
            game.currentGameTime += 400;
            manager.Update(Frame(16));
            // Two passes run before the check, so the test fixes only that the later timer fires
            // once, not on which pass.
            manager.Update(Frame(16));
            Assert.Equal(new[] { "first", "second", "later" }, fired);
        }

        [Fact]
        public void CameraShotsStartOnTheGroupsFirstShotAndWrapAfterItsLast()
        {
            Demo game = new Demo();
            game.camerashotManager.SetCameraGroup("paused");
            game.camerashotManager.Update(Frame(1));
            // After the first update the camera should sit 1% of the way from the first shot's
            // start to its end, within 0.01.
            Vector3 first = Vector3.Lerp(new Vector3(-0.990028f, -2.76127f, 14.1169f), new Vector3(-0.677205f, -2.76127f, 13.9235f), 0.01f);
            Assert.True((game.camera.Position - first).Length() < 0.01f, "at " + game.camera.Position);
            // A tenth of the shot a second: just under ten seconds later the second shot starts.
            for (int i = 0; i < 620; i++)
            {
                // 620 frames of 16 ms make 9.92 s, by which the camera should be 1% into the
                // second shot.
                game.camerashotManager.Update(Frame(16));
            }
            Vector3 second = Vector3.Lerp(new Vector3(-5.34895f, -1.5723f, 0.42879f), new Vector3(-6.68658f, 0.780565f, -4.80379f), 0.01f);
            Assert.True((game.camera.Position - second).Length() < 0.01f, "at " + game.camera.Position);
            // After the last shot the group wraps to its first.
            for (int i = 0; i < 625; i++)
            {
                // 625 more frames make exactly 10 s, which runs past the second shot back to 1%
                // into the first.
                game.camerashotManager.Update(Frame(16));
            }
            Assert.True((game.camera.Position - first).Length() < 0.01f, "at " + game.camera.Position);
        }
    
        [Fact]
        public void StarAndDecalMenusWrapAtBothEnds()
        {
            using (GameRun run = new GameRun("1\n"))
            {
                StarMenu stars = run.Game.starMenu;
                // -1 wraps to the last star, and selecting a star also sets the main paint's
                // colour.
                stars.SetCurrentlySelected(-1);
                Assert.Equal("Vixen Brown", stars.CurrentlySelected.name);
                Assert.Equal(new Color(83, 49, 24), run.Game.paint.GetColour());
                // An index past the end lands on "Black".
                stars.SetCurrentlySelected(1000);
                Assert.Equal("Black", stars.CurrentlySelected.name);
                // One group forward gives "Tundra"; two groups back give "Pastel Orange", whose
                // colour also reaches projectorPaint.
                stars.NextGroup();
                Assert.Equal("Tundra", stars.CurrentlySelected.name);
                stars.PrevGroup();
                stars.PrevGroup();
                Assert.Equal("Pastel Orange", stars.CurrentlySelected.name);
                Assert.Equal(new Color(248, 156, 0), run.Game.projectorPaint.GetColour());

                DecalMenu decals = run.Game.decalMenu;
                // ContentManager caches by asset name, so loading again returns the very texture
                // the menu holds and Assert.Same can compare them.
                Func<string, Texture2D> decal = name => run.Game.Content.Load<Texture2D>("Decals\\" + name);
                decals.SetCurrentlySelected(-1);
                Assert.Same(decal("Spray_61"), decals.CurrentlySelected.Decal);
                // From index 5, one group forward gives alp_1, one back Spray_6, another back
                // nature_01.
                decals.SetCurrentlySelected(5);
                decals.NextGroup();
                Assert.Same(decal("alp_1"), decals.CurrentlySelected.Decal);
                decals.PrevGroup();
                Assert.Same(decal("Spray_6"), decals.CurrentlySelected.Decal);
                decals.PrevGroup();
                Assert.Same(decal("nature_01"), decals.CurrentlySelected.Decal);
            }
        }

        [Fact]
        public void PaintKeepsThePointerOnScreenAndTimesOnlyDeepTrialPresses()
        {
            // Three hundred frames of the right stick pushed up and right pin the pointer at the
            // top right corner, (1024, 0); then sixty frames at half trigger and sixty at full.
            using (GameRun run = new GameRun(GameRun.ToGame + "300 RightThumbstick=1,1\n60 LeftTrigger=0.5\n60 LeftTrigger\n"))
            {
                Assert.Equal(new Vector2(1024, 0), run.Game.paint.GetPointerPosition());
                // About one second matches sixty frames at sixty a second, so only the full press
                // was timed.
                Assert.InRange(run.Game.paint.DemoPaintTimer, 950, 1001);
            }
            // The same full press with the trial off leaves the timer at zero.
            using (GameRun run = new GameRun(GameRun.ToGame + "60 LeftTrigger\n", trial: false))
            {
                Assert.Equal(0, run.Game.paint.DemoPaintTimer);
            }
        }

        [Fact]
        public void LoadSaveRoundTripsAndReturnsNullOrZeroWhenNothingIsThere()
        {
            // A fresh folder is made the current directory, so storage files are written under it
            // and removed with it.
            string folder = Path.Combine(Path.GetTempPath(), "belnerix-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            string oldFolder = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
            try
            {
                Demo game = new Demo();
                LoadSave loadSave = new LoadSave(game);
                // Before any container is open, each load gives 0 or null.
                Assert.Equal(0, loadSave.DoLoadPhotoCount());
                Assert.Null(loadSave.DoLoadPhotos());
                Assert.Null(loadSave.DoLoadGame("wall.sav"));

                StorageDevice device = Guide.EndShowStorageDeviceSelector(Guide.BeginShowStorageDeviceSelector(result => { }, null));
                game.container = device.OpenContainer("TEST");
                // A nonzero photoCount shows that loading with nothing stored sets it back to 0.
                game.photoCount = 5;
                Assert.Null(loadSave.DoLoadGame("wall.sav"));
                Assert.Equal(0, loadSave.DoLoadPhotoCount());
                Assert.Null(loadSave.DoLoadPhotos());
                Assert.Equal(0, game.photoCount);

                Texture2D picture = new Texture2D(null, 800, 600);
                Color[] pixels = new Color[800 * 600];
                for (int i = 0; i < pixels.Length; i++)
                {
                    // Red and green change from pixel to pixel, so a load that moves or drops
                    // pixels fails the comparison.
                    pixels[i] = new Color((byte)i, (byte)(i / 256), 7);
                }
                picture.SetData(pixels);
                // Each save is read straight back and compared pixel for pixel.
                loadSave.DoSaveGame(picture, "wall.sav");
                Assert.Equal(pixels, GameRun.Pixels(loadSave.DoLoadGame("wall.sav")));
                loadSave.DoSavePhotos(picture);
                Assert.Equal(pixels, GameRun.Pixels(loadSave.DoLoadPhotos()));
                loadSave.DoSavePhotoCount(7);
                Assert.Equal(7, loadSave.DoLoadPhotoCount());

                // A photo sheet of the wrong size loads as a blank sheet, and a canvas as nothing.
                File.WriteAllBytes(Path.Combine(game.container.Path, "Photos"), new byte[] { 1, 0, 0, 0, 9, 9, 9, 9 });
                Texture2D blank = loadSave.DoLoadPhotos();
                Assert.Equal(800, blank.Width);
                Assert.All(GameRun.Pixels(blank), c => Assert.Equal(0u, c.PackedValue));
                // The same bytes under a canvas name show DoLoadGame giving null where the photo
                // load gave a blank sheet.
                File.Copy(Path.Combine(game.container.Path, "Photos"), Path.Combine(game.container.Path, "short.sav"));
                Assert.Null(loadSave.DoLoadGame("short.sav"));
            }
            finally
            {
                Environment.CurrentDirectory = oldFolder;
                Directory.Delete(folder, true);
            }
        }
    }
}
