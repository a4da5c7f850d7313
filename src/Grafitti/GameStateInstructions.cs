/*
 * Shows an instruction book as two textured page models, where each page is either a still texture
 * or the current frame of a looping video. The player turns pages with the triggers, drifts the
 * camera with the sticks and leaves with B. EnterState runs first: it switches bloom to preset 1,
 * hides and disables the camera, star menu and paint pointers, and starts videos for the open
 * spread. Update moves the camera and shifts currentPage by two per turn, stopping and restarting
 * the two VideoPlayers to match. Draw reads currentPage and the players to texture the left and
 * right models.
 */
using System;
using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using BelneRix;

namespace Grafitti
{
    class GameStateInstructions: GameState
    {
        Demo game;
        ArrayList overlays = new ArrayList();

        Model LeftPage;
        Model RightPage;

        Microsoft.Xna.Framework.Media.VideoPlayer videoPlayerLeftPage;
        Microsoft.Xna.Framework.Media.VideoPlayer videoPlayerRightPage;

        /// <summary>
        /// Ordered page contents, each entry a Video or a Texture2D. For even n, entry n goes on
        /// the left page and entry n + 1 on the right.
        /// </summary>
        ArrayList pages;

        Texture2D exitBook;

        /// <summary>
        /// Left page index of the open spread. It starts at 0, changes only by 2, and is clamped to
        /// 0 or pages.Count - 2. With 14 entries it therefore stays even within 0..12, and
        /// currentPage + 1 is always in range.
        /// </summary>
        int currentPage;
        /// <summary>
        /// Offset added to the fixed eye and look-at points each Update. The initial Z of -0.3
        /// moves the eye from z 10.8 to 10.5, and the offset eases back toward zero when the sticks
        /// are idle.
        /// </summary>
        Vector3 moveVector = new Vector3(0, 0, -0.3f);


        public GameStateInstructions(Demo game)
        {
            this.game = game;
            pages = new ArrayList();
            videoPlayerLeftPage = new Microsoft.Xna.Framework.Media.VideoPlayer();
            videoPlayerRightPage = new Microsoft.Xna.Framework.Media.VideoPlayer();
        }
        /// <summary>
        /// The order of the pages.Add calls is the reading order: two videos, then twelve textures,
        /// giving seven spreads. The entry count must stay even, or the last spread's right page
        /// indexes past the end.
        /// </summary>
        public override void LoadContent()
        {
            this.game.Content.Load<Texture2D>("Instructions\\front");
            Video leftVideo = this.game.Content.Load<Video>(@"Instructions\left");
            Video rightVideo = this.game.Content.Load<Video>(@"Instructions\right");
            Texture2D textcover = this.game.Content.Load<Texture2D>("Instructions\\page01");
            Texture2D cameraLeft = this.game.Content.Load<Texture2D>("Instructions\\camera_left");
            Texture2D cameraRight = this.game.Content.Load<Texture2D>("Instructions\\camera_right");
            Texture2D rollersLeft = this.game.Content.Load<Texture2D>("Instructions\\rollers_left");
            Texture2D stencilsLeft = this.game.Content.Load<Texture2D>("Instructions\\stencils_left");
            Texture2D surfacesLeft = this.game.Content.Load<Texture2D>("Instructions\\surfaces_left");
            exitBook = this.game.Content.Load<Texture2D>("UI\\back_to_game");
            Texture2D sprayingLeft = this.game.Content.Load<Texture2D>("Instructions\\spraying_left");
            Texture2D sprayingRight = this.game.Content.Load<Texture2D>("Instructions\\spraying_right");
            Texture2D changeNozzles = this.game.Content.Load<Texture2D>("Instructions\\changenozzles");
            Texture2D backOfBook = this.game.Content.Load<Texture2D>("Instructions\\BackOfBook");
            Texture2D credits = this.game.Content.Load<Texture2D>("Instructions\\credits");
            Texture2D brushSize = this.game.Content.Load<Texture2D>("Instructions\\brushsize");
            Texture2D zooming = this.game.Content.Load<Texture2D>("Instructions\\zooming");
            Texture2D rollerBrush = this.game.Content.Load<Texture2D>("rollerBrush");
            overlays.Add(rollerBrush);
            pages.Add(leftVideo);
            pages.Add(rightVideo);
            pages.Add(sprayingLeft);
            pages.Add(sprayingRight);
            pages.Add(brushSize);
            pages.Add(surfacesLeft);
            pages.Add(rollersLeft);
            pages.Add(stencilsLeft);
            pages.Add(changeNozzles);
            pages.Add(zooming);
            pages.Add(cameraLeft);
            pages.Add(cameraRight);
            pages.Add(credits);
            pages.Add(backOfBook);
           
            LeftPage = this.game.Content.Load<Model>(@"Models\LeftPage");
            RightPage = this.game.Content.Load<Model>(@"Models\RightPage");

            base.LoadContent();
        }

        /// <summary>
        /// Draws one page model with the given texture under the game camera. When mTransforms is
        /// null, the absolute bone transforms are computed on each call. Each mesh's world matrix
        /// is its parent bone's absolute transform times an identity matrix, so the page sits where
        /// the model's bones put it.
        /// </summary>
        public void Draw(Model model, Texture2D material, Vector3 position, Matrix[] mTransforms, Quaternion mOrn, float spinSpeed)
        {
            game.graphics.GraphicsDevice.RenderState.AlphaSourceBlend = Blend.SourceAlpha;
            
			if (mTransforms == null)
			{
				mTransforms = new Matrix[model.Bones.Count];
				model.CopyAbsoluteBoneTransformsTo(mTransforms);
			}
            Matrix quad = Matrix.Identity;
        
            Vector3 unprojectpos = game.graphics.GraphicsDevice.Viewport.Unproject(new Vector3(1024 / 2, 768 / 2, 0), game.camera.ProjectionMatrix, game.camera.ViewMatrix, Matrix.Identity);


            quad.Translation = new Vector3();
            
			foreach (ModelMesh mesh in model.Meshes)
			{
                foreach (Effect effect in mesh.Effects)
				{
					// A direct cast, so a mesh with any other effect type throws
					// InvalidCastException here.
					BasicEffect be = (BasicEffect)effect;
					
                    // EnableDefaultLighting comes first, so the light set-up below is what draws.
                    be.EnableDefaultLighting();
					be.PreferPerPixelLighting = true;
                    // Read on every draw, so edits from the debug menu's Ambient items show on the
                    // next frame.
                    Vector3 ambient = new Vector3(game.ambientLightColor.X, game.ambientLightColor.Y, game.ambientLightColor.Z);

                    be.AmbientLightColor = ambient ; 
   
                    be.DiffuseColor = new Vector3(0.7f, 0.7f, 0.7f);

                    be.DirectionalLight1.Enabled = true;
                    be.DirectionalLight1.DiffuseColor = new Vector3(1, 1, 1);
                    be.DirectionalLight1.Direction = new Vector3(0.5f, 0.2f, 0.2f);
                  
                    be.LightingEnabled = true;

					be.Texture = material;
					be.View = game.camera.ViewMatrix;
					be.Projection = game.camera.ProjectionMatrix;
					be.World = mTransforms[mesh.ParentBone.Index] * quad;
				
				}
				mesh.Draw();
			}
		}
        /// <summary>
        /// Draws the open spread. Each slot uses its own player's current frame when the entry is a
        /// Video, and otherwise the entry's texture. Any other entry type would throw at the cast.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            float fElapsed = gameTime.ElapsedGameTime.Ticks / 10000000.0f;

                Texture2D texture;
                if (((pages[currentPage + 0] as Video) != null))
                {
                    texture = videoPlayerLeftPage.GetTexture();
                    Draw(LeftPage, texture, new Vector3(), Transforms, Orientation, 0);
                }
                else
                {
                    Texture2D p = ((Texture2D)pages[currentPage + 0]);
                    Draw(LeftPage, p, new Vector3(), Transforms, Orientation, 0);
                }
                Texture2D texture2;
                if (((pages[currentPage + 1] as Video) != null))
                {
                    texture2 = videoPlayerRightPage.GetTexture();
                    Draw(RightPage, texture2, new Vector3(), Transforms, Orientation, 0);

                }
                else
                {
                    Texture2D p = ((Texture2D)pages[currentPage + 1]);
                    Draw(RightPage, p, new Vector3(), Transforms, Orientation, 0);
                }

            // SaveStateMode.SaveState restores the device state after End, including the render
            // state the page draws set.
            game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate,SaveStateMode.SaveState);
            this.game.spriteBatch.Draw(exitBook, new Vector2(0, 600), Color.White);
            
            game.spriteBatch.End();
            base.Draw(gameTime);
        }

        /// <summary>
        /// currentPage is not reset here, so the book reopens on the spread it was last left at.
        /// </summary>
        public override void EnterState()
        {

            // Replaces the live bloom settings with preset 1. This class never puts the earlier
            // settings back.
            game.bloomComponent.settings = BloomPostprocess.BloomSettings.PresetSettings[1];

            this.game.DigitalCamera.Visible = false;
            this.game.DigitalCamera.Enabled = false;
            this.game.starMenu.Visible = false;
            this.game.starMenu.Enabled = false;
            this.game.paint.SetPointEnabled(false);
            this.game.paint2.SetPointEnabled(false);

            this.game.paint.SetActive(false, new Vector2());
            this.game.paint2.SetActive(false, new Vector2());

            this.videoPlayerLeftPage.IsLooped = true;
            this.videoPlayerRightPage.IsLooped = true;

            // Both casts run before either Play call. If either entry of the spread is a texture,
            // the cast throws, the empty catch swallows it, and neither player starts. Only
            // indices 0 and 1 hold videos, so videos start here only when the book opens on the
            // first spread.
            try
            {
                Video playVideo = (Video)pages[currentPage];
                Video playVideo2 = (Video)pages[currentPage + 1];
                videoPlayerRightPage.Play(playVideo2);
                videoPlayerLeftPage.Play(playVideo);
            }
            catch (Exception)
            {
            }


            // These camera values last only until Update, which recomputes the position and
            // look-at from moveVector every frame.
            game.camera.Position = new Vector3(0, 0.01f, 10.6f);
            game.camera.camera.target = new Vector3(0f, 0f, 0);
            game.camera.LookAt(new Vector3(0, 0, 0));
            this.game.camera.UndoRoll();

            base.EnterState();
        }
        Quaternion Orientation;
        Matrix[] Transforms;
        /// <summary>
        /// Returns true when either axis of either thumbstick is beyond 0.1 in either direction.
        /// Left stick X counts too, even though Update does not move the camera with it.
        /// </summary>
        private bool IsControllerMoving()
        {
            bool isMoving = false;
            if (this.game.controller.GetGamePadLeftThumbStick(0).X < -0.1f)
            {
                isMoving = true;
            }
            if (this.game.controller.GetGamePadLeftThumbStick(0).X > 0.1f)
            {
                isMoving = true;
            }
            if (this.game.controller.GetGamePadLeftThumbStick(0).Y > 0.1f)
            {
                isMoving = true;
            }
            if (this.game.controller.GetGamePadLeftThumbStick(0).Y < -0.1f)
            {
                isMoving = true;
            }
            if (this.game.controller.GetGamePadRightThumbStick(0).X < -0.1f)
            {
                isMoving = true;
            }
            if (this.game.controller.GetGamePadRightThumbStick(0).X > 0.1f)
            {
                isMoving = true;
            }
            if (this.game.controller.GetGamePadRightThumbStick(0).Y > 0.1f)
            {
                isMoving = true;
            }
            if (this.game.controller.GetGamePadRightThumbStick(0).Y < -0.1f)
            {
                isMoving = true;
            }

            return isMoving;
        }
        /// <summary>
        /// Milliseconds since the last page turn. It grows every Update and resets to 0 after each
        /// turn, which gives a 400 ms repeat delay while a trigger is held.
        /// </summary>
        float timer;
        public override void Update(GameTime gameTime)
        {
            // Frame time in seconds; Ticks are 100 ns units, so a 166,667-tick frame gives about
            // 0.0167.
            float fElapsed = gameTime.ElapsedGameTime.Ticks / 10000000.0f;
            timer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;


            // The eye at (0, 0.01, 10.8) and the look-at point (0, 0, 10) both shift by
            // moveVector, so moving pans the view without changing its direction.
            game.camera.Position = new Vector3(0, 0.01f, 10.8f) + moveVector;
            game.camera.camera.target = new Vector3(0f, 0f, 11.6f);
            game.camera.LookAt(new Vector3(0, 0, 10) + moveVector);




           // B stops both players with looping off, then switches to GAME. The rest of this Update
           // still runs.
           if (this.game.controller.IsAnyButtonPressed(Buttons.B))
            {
                this.videoPlayerLeftPage.IsLooped = false;
                this.videoPlayerRightPage.IsLooped = false;
                this.videoPlayerLeftPage.Stop();
                this.videoPlayerRightPage.Stop();
                game.SetState(Demo.GameState.GAME);



            }




            // Full deflection moves 0.2 units per second. Right stick Y moves the view within
            // ±0.1, left stick Y moves it along Z within ±0.5, and right stick X moves it within
            // ±0.3. Pushing the left stick up lowers Z, bringing the eye as near as z 10.3.
            // Example: the right stick held fully right for half a second adds 0.1 to X.
            moveVector.Y += game.controller.GetGamePadRightThumbStick(0).Y * fElapsed * 0.2f;
            moveVector.Y = MathHelper.Clamp(moveVector.Y, -0.1f, 0.1f);

            moveVector.Z -= game.controller.GetGamePadLeftThumbStick(0).Y * fElapsed * 0.2f;
            moveVector.Z = MathHelper.Clamp(moveVector.Z, -0.5f, 0.5f);

            moveVector.X += game.controller.GetGamePadRightThumbStick(0).X * fElapsed * 0.2f;
            moveVector.X = MathHelper.Clamp(moveVector.X, -0.3f, 0.3f);

            // The easing factors apply once per frame, so the decay speed depends on frame rate.
            // For example, a Z of 0.5 falls to about 0.15 after 60 idle frames (0.5 × 0.98^60). Y
            // returns fastest and X slowest.
            if (!IsControllerMoving())
            {
                moveVector.X *= 0.99f;
                moveVector.Z *= 0.98f;
                moveVector.Y *= 0.95f;
            }
            
             // Turns back one spread. Each return in this block ends Update early and skips the
             // right-trigger check and base.Update. On the first spread, holding the trigger does
             // this every frame.
             if (this.game.controller.IsGamePadButtonDown(0, Buttons.LeftTrigger))
             {
                 
                 if (currentPage == 0)
                 {
                     return;
                 }
                 else if (timer < 400)
                 {
                     return;
                 }
                 else
                 {
                     // Both players stop before the new spread's videos start, so the old spread's
                     // video does not keep playing under a texture page.
                     currentPage -= 2;
                     
                 this.videoPlayerLeftPage.IsLooped = false;
                this.videoPlayerRightPage.IsLooped = false;
                this.videoPlayerLeftPage.Stop();
                this.videoPlayerRightPage.Stop();
                     if (currentPage < 0)
                     {
                         currentPage = 0;
                     }
                     else
                     {
                         game.audioManager.PlayFX("Page_Turn");
                     }
                          

                     // Only slots holding a Video restart with looping on; texture slots leave
                     // their player stopped.
                     if ((pages[currentPage + 0] as Video) != null)
                     {
                         Video playVideo = pages[currentPage] as Video;
                         this.videoPlayerLeftPage.IsLooped = true;
                         this.videoPlayerLeftPage.Play(playVideo);
                     }
                    
                     
                     if ((pages[currentPage + 1] as Video) != null)
                     {
                         Video playVideo = pages[currentPage + 1] as Video;
                         this.videoPlayerRightPage.IsLooped = true;
                         this.videoPlayerRightPage.Play(playVideo);
                     }
                     timer = 0;
                     
                 }
                 

             }

             // If the left trigger turned a page this frame, timer is now 0, so this branch
             // returns at once.
             if (this.game.controller.IsGamePadButtonDown(0, Buttons.RightTrigger))
             {
                 if (timer < 400)
                 {
                     return;
                 }
                 else
                 {
                     currentPage += 2;
                      this.videoPlayerLeftPage.IsLooped = false;
                this.videoPlayerRightPage.IsLooped = false;
                this.videoPlayerLeftPage.Stop();
                this.videoPlayerRightPage.Stop();

                     // Example with 14 entries: from 12, adding 2 gives 14, which is clamped back
                     // to 12 with no sound. The players are still stopped and restarted and the
                     // timer reset, so holding the trigger on the last spread repeats this every
                     // 400 ms.
                     if (currentPage > pages.Count - 1)
                     {
                         currentPage = pages.Count - 2;
                     }
                     else
                     {
                         game.audioManager.PlayFX("Page_Turn"); 
                     }
                     
                     if ((pages[currentPage] as Video) != null)
                     {

                         Video playVideo = pages[currentPage + 0] as Video;
                         this.videoPlayerLeftPage.IsLooped = true;
                         this.videoPlayerLeftPage.Play(playVideo);
                     }
                    
                     if ((pages[currentPage + 1] as Video) != null)
                     {
                         Video playVideo = pages[currentPage + 1] as Video;
                         this.videoPlayerRightPage.IsLooped = true;
                         this.videoPlayerRightPage.Play(playVideo);
                     }
                     timer = 0;
                 }
                 

             }
             // Reached only when no trigger branch returned early.
             base.Update(gameTime);
        }
    }
}
