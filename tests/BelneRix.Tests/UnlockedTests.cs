/*
 * Runs the parts locked in the trial with trial: false: the camera and its gallery, saving and
 * loading canvases and photos through the storage menu, and projector mode. Storage goes under a
 * temp folder set as the current directory. Work on worker threads is waited for with WaitFor,
 * which polls against wall-clock time rather than frame count.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace BelneRix.Tests
{
    /// <summary>
    /// Parts of the game behind the trial check: each test switches the trial off in its own code.
    /// </summary>
    public class UnlockedTests
    {
        /// <summary>
        /// Pause with Start, one down to the camera item, A to open it.
        /// </summary>
        const string ToCamera = GameRun.ToGame + "2 Start\n30\n2 DPadDown\n30\n2 A\n30\n";

        [Fact]
        public void CameraTakesUpTo16PhotosAndTheGalleryDeletes()
        {
            // Seventeen shots: sixteen fill the camera and the last sounds full; Y opens the
            // gallery, the stick slides to the second photo, X asks to delete and A confirms, and
            // two Bs leave.
            string script = ToCamera + string.Concat(Enumerable.Repeat("2 A\n2\n", 17))
                + "2 Y\n30\n40 RightThumbstick=1,0\n10\n2 X\n30\n2 A\n30\n2 B\n30\n2 B\n30\n";
            using (GameRun run = new GameRun(script, trial: false))
            {
                Assert.Contains("sound: Camera_PowerOn", run.Output);
                Assert.Equal(1, GameRun.Count(run.Output, "sound: Camera_Full"));
                Assert.Equal(16, GameRun.Count(run.Output, "sound: Camera_TakePhoto"));
                Assert.Contains("1 / 16", run.Output);
                Assert.Contains("sound: Photo_Slide", run.Output);
                Assert.Contains("2 / 16", run.Output);
                Assert.Contains("Delete Photo | Are you sure you want to delete?", run.Output);
                Assert.Contains("sound: Camera_PowerOff", run.Output);
                Assert.Equal(Demo.GameState.GAME, run.Game.currentState);
                // One deleted photo leaves fifteen in both the count and the list.
                Assert.Equal(15, run.Game.photoCount);
                Assert.Equal(15, run.Game.DigitalCamera.photos.Count);
            }
        }
    
        static void WaitFor(Func<bool> condition)
        {
            // Polls every 20 ms and fails after 20 s of wall-clock time.
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                System.Threading.Thread.Sleep(20);
            }
        }

        static bool Dab(Demo game)
        {
            Texture2D canvas = game.paint.GetTexture();
            // A red value under 128 at (405, 305) on a full-size canvas means the dab made at
            // (400, 300) is there.
            return canvas.Width == 1024 && GameRun.Pixel(canvas, 405, 305).R < 128;
        }

        [Fact]
        public void SaveWritesBothCanvasesAndPhotosAndLoadsRestoreThem()
        {
            string folder = Path.Combine(Path.GetTempPath(), "belnerix-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            string oldFolder = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
            try
            {
                // The storage container's folder under the temp directory.
                string saves = Path.Combine(folder, "SavedGames", "BELNERIX");
                // A photo, a dab at (400, 300), then Storage (three downs) and Save Game.
                // The worker threads wait for the lock that every frame takes, up to 100 ms in a
                // loop that never sleeps, so each script ends with 600 frames for them.
                string save = ToCamera + "2 A\n10\n2 B\n30\n30 LeftTrigger\n10\n2 Start\n30\n2 DPadDown\n30\n2 DPadDown\n30\n2 DPadDown\n30\n2 A\n30\n2 DPadDown\n30\n2 A\n600\n";
                using (GameRun run = new GameRun(save, trial: false))
                {
                    // Saving runs off the game loop, so the test waits until PhotoCount exists and
                    // isSaving is false.
                    WaitFor(() => File.Exists(Path.Combine(saves, "PhotoCount")) && !run.Game.isSaving);
                    Assert.Contains("Please do not turn your off your Xbox 360 console", run.Output);
                }
                // Each file begins with a 32-bit count, one photo for PhotoCount and 1024 × 768
                // pixels for each sheet, then four bytes a pixel: 3,145,732 bytes in all.
                Assert.Equal(1, BitConverter.ToInt32(File.ReadAllBytes(Path.Combine(saves, "PhotoCount")), 0));
                foreach (string file in new[] { "BelneRix01.sav", "BelneRix02.sav", "Photos" })
                {
                    byte[] bytes = File.ReadAllBytes(Path.Combine(saves, file));
                    Assert.Equal(1024 * 768, BitConverter.ToInt32(bytes, 0));
                    Assert.Equal(4 + 4 * 1024 * 768, bytes.Length);
                }

                // The intro loads silently.
                using (GameRun run = new GameRun("499\n", trial: false))
                {
                    // Starting into the intro loads the photo and canvas with no menu, so the wait
                    // watches for both.
                    WaitFor(() => run.Game.photoCount == 1 && Dab(run.Game));
                    Assert.Equal(Demo.GameState.INTRO, run.Game.currentState);
                    Assert.Single(run.Game.DigitalCamera.photos);
                }

                // Clean the wall, then Storage, Load Game.
                string load = GameRun.ToGame + "2 LeftStick\n30\n2 A\n30\n2 Start\n30\n2 DPadDown\n30\n2 DPadDown\n30\n2 DPadDown\n30\n2 A\n30\n2 A\n600\n";
                // LeftStick and A clean the wall first, so a dab seen afterwards comes from the
                // load.
                using (GameRun run = new GameRun(load, trial: false))
                {
                    Assert.Contains("Clean Wall", run.Output);
                    Assert.Contains("Setting state to SAVING", run.Output);
                    // The load thread shows SAVING until both canvases are in, then GAME.
                    WaitFor(() => Dab(run.Game) && run.Game.currentState == Demo.GameState.GAME);
                }
            }
            finally
            {
                Environment.CurrentDirectory = oldFolder;
                Directory.Delete(folder, true);
            }
        }
    
        [Fact]
        public void ProjectorModeSpraysWithTheNozzleClearsAndLeavesAfterTheBox()
        {
            // The second nozzle (red placeholder art) from the paint menu, then Options (five
            // downs) and Projector Mode (three downs). The projector screen starts black and
            // clears to the projector picture, grey here.
            string script = GameRun.ToGame + "20 RightTrigger\n12 RightTrigger RightThumbstick=0,1\n5 RightTrigger RightThumbstick=0,1 LeftThumbstick=1,0\n20 RightTrigger\n5\n"
                + "2 Start\n30\n" + GameRun.Down(5) + "2 A\n30\n" + GameRun.Down(3) + "2 A\n30\n"
                + "30 LeftTrigger\n40 RightThumbstick=1,0\n2 LeftStick\n10\n30 LeftTrigger\n2 RightStick\n10\n2 Start\n30\n2 A\n10\n";
            // The colour the projector picture is filled with, which a cleared projector canvas
            // shows.
            Color grey = new Color(50, 50, 50);
            Action<Demo> art = game =>
            {
                GameRun.Fill(game.Content.Load<Texture2D>("brush3"), Color.Red);
                GameRun.Fill(game.Content.Load<Texture2D>("UI/projectorScreen"), Color.Black);
                GameRun.Fill(game.Content.Load<Texture2D>("projector"), grey);
            };
            // The art is refilled before the run so the nozzle, screen and picture have known
            // colours.
            using (GameRun run = new GameRun(script, trial: false, before: art))
            {
                Assert.Contains("Setting state to PROJECTOR", run.Output);
                Assert.Contains("Exit projector mode | Are you sure you want to exit projector mode?", run.Output);
                Assert.Equal(Demo.GameState.GAME, run.Game.currentState);
                Paint projector = run.Game.projectorPaint;
                // The projector paint ends with the bright dot on and a white colour, and its
                // canvas at (401, 301) shows the grey picture after clearing.
                Assert.True(projector.bBrightDotEnabled);
                Assert.Equal(Color.White, projector.GetColour());
                Texture2D canvas = projector.GetTexture();
                Assert.Equal(grey, GameRun.Pixel(canvas, 401, 301));
                Vector2 pointer = projector.GetPointerPosition();
                // Forty frames of the right stick moved the pointer right past x 450.
                Assert.True(pointer.X > 450);
                // Read just past the pointer, the dab is red like the filled brush3 art, while the
                // paint colour reads white.
                Color dab = GameRun.Pixel(canvas, (int)pointer.X + 1, (int)pointer.Y + 1);
                Assert.True(dab.R > 200 && dab.G < 60, "a red dab: " + dab);
            }
        }
    }
}
