/*
 * Plays songs from the device media library through MediaPlayer and draws a cassette boombox with
 * song details, spectrum bars, time and volume. Initialize makes an off-screen render target and
 * depth buffer and fills the equalizer colour list. LoadContent loads textures and fonts and
 * selects the library's first playlist, if there is one. Each Update moves on to the next song
 * when the position reaches the playing song's duration and rebuilds the status strings; in
 * boombox mode it also reads the controller to change volume, move the camera, play or pause, step
 * through songs and playlists, and pick a colour. DrawTexture renders the boombox into the render
 * target, which GetTexture then returns, and DrawBlaster draws drifting song text into a sprite
 * batch the caller has already begun; the browsed selection (pl, currentsong) becomes the playing
 * one (cpl, currentplayingsong) only inside PlaySong.
 */
namespace Grafitti
{
    using BelneRix;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    
    /// <summary>
    /// This implements the ghetto blaster component
    /// </summary>
    public class GhettoBlaster : DrawableGameComponent
    {
        private MediaLibrary sampleMediaLibrary;

        public enum TapeState
        {
            STOPPED,
            PAUSED,
            PLAYING,
            REWINDING,
            FASTFORWARD,

        }

        private Random rand;
        private bool isOn = false;
        /// <summary>
        /// Set only by PlaySong, so it stays null until the first song starts; SetTapeState and
        /// GetTrackPosition test it for that reason.
        /// </summary>
        private Song currentSong;

        private ArrayList albums = new ArrayList();
        public SongCollection songs;
        private Song song;
        private VisualizationData vd;

        private IList<MediaSource> sourcelist;

        private MediaLibrary ml;
        private PlaylistCollection plc;
        
        /// <summary>
        /// pl is the playlist being browsed with the D-pad and cpl the one whose song was last
        /// started; both stay null when the library has no playlists.
        /// </summary>
        private Playlist pl;
        private Playlist cpl;
        private int playlistcount;

        private SpriteFont myFont;

        private string playlistoutput;
        private string songcountoutput;
        private string playlistcountoutput;
        private string currentplaylistoutput;
        private string currentsongoutput;
        private string songnameoutput;
        private string nowplayingoutput;
        private string playpositionoutput;
        private string sourceoutput;

        /// <summary>
        /// Index of pl within plc; it wraps at both ends when stepped.
        /// </summary>
        private int whichplaylist;
        private Vector2 fontPosition;

        /// <summary>
        /// songcount is the song count of pl, not of cpl, and currentsong indexes pl, while
        /// currentplayingsong indexes cpl.
        /// </summary>
        private int songcount;
        private int currentsong;
        private int currentplayingsong;
        private int playcount;

        private int pposmin;
        private int ppossec;

        /// <summary>
        /// Kept between 0.1 and 1.0 by the left stick; it scales SetVolume and sets the width and
        /// alpha of the volume bar.
        /// </summary>
        private float voulmeScalar = 1.0f;

        private Texture2D boombox;
        private Texture2D texture;
        private Texture2D wheel;
        private Texture2D tape;
        private Texture2D tapeCover;
        private Texture2D BExit;
        private Texture2D TracksUI;
        private Texture2D TapeWings;
        private Demo game;

        private SpriteFont cassetteLabelFont;
        private SpriteFont artistFont;
        private SpriteFont artistFont2;
        private SpriteFont artistFont3;
        private SpriteFont TapeLabel;


        /// <summary>
        /// Holds the plain boombox texture until the first DrawTexture, then the render target's
        /// texture.
        /// </summary>
        private Texture2D renderTex;
        private Texture2D boomboxGlass;

        private RenderTarget2D renderTarget;
        private DepthStencilBuffer shadowDepthStencilBuffer;
        /// <summary>
        /// The device's own depth buffer, put back after each render-target pass.
        /// </summary>
        private DepthStencilBuffer oldBuffer;

        private TapeState tapeState;

        /// <summary>
        /// Rotation in radians shared by both tape reels and both wheels.
        /// </summary>
        private float wheelRot = 0.1f;

        private ArrayList EQColors = new ArrayList();
        /// <summary>
        /// Index into EQColors; Y steps it and wraps to zero after the last colour.
        /// </summary>
        private int currentColorIndex;
        Color transparentBlack = new Color(0.0f, 0.0f, 0.0f, 0.5f);


        /// <summary>
        /// sinTime values are phase counters; xD and yD are drift offsets summed from their sines
        /// in DrawBlaster.
        /// </summary>
        float sinTimeX = 0;
        float sinTimeY = 0;
        float xD = 0;
        float yD = 0;

        float songTextAlpha = 1.0f;

        public GhettoBlaster(Demo game)
            : base(game)
        {
            this.game = game;
        }

        public TapeState GetTapeState(TapeState state)
        {
            return tapeState;
        }

        /// <summary>
        /// Records the state first. Only STOPPED and PAUSED call MediaPlayer; PLAYING returns early
        /// when no song has ever started and otherwise starts nothing, and REWINDING and
        /// FASTFORWARD only store the state.
        /// </summary>
        public void SetTapeState(TapeState state)
        {
            this.tapeState = state;

            switch (state)
            {
                case TapeState.STOPPED:
                    MediaPlayer.Stop();
                    break;
                case TapeState.PLAYING:
                    if (currentSong == null)
                        return;

                    break;
                case TapeState.PAUSED:
                    MediaPlayer.Pause();
                    break;
                case TapeState.REWINDING:
                    break;
                case TapeState.FASTFORWARD:
                    break;
                default:
                    break;
            }

        }

        public void EnterFastForward()
        {

        }

        public void ExitFastForward()
        {

        }

        /// <summary>
        /// The scalar is read when this is called, so later stick changes reach MediaPlayer only on
        /// the next call; for example volume 0.8 with scalar 0.5 sets 0.4.
        /// </summary>
        public void SetVolume(float volume)
        {

            MediaPlayer.Volume = volume * voulmeScalar;

        }

        /// <summary>
        /// Only resets the reel and wheel angle; playback is not stopped.
        /// </summary>
        public void TurnOff()
        {
            wheelRot = 0.0f;
        }

        public Texture2D GetTexture()
        {
            return renderTex;
        }

        public override void Initialize()
        {

            // Same size as the preferred back buffer, with one mip level and the display format,
            // so the boombox image matches screen resolution.
            renderTarget = new RenderTarget2D(game.graphics.GraphicsDevice,
                                              game.graphics.PreferredBackBufferWidth,
                                              game.graphics.PreferredBackBufferHeight,
                                              1,
                                              game.graphics.GraphicsDevice.DisplayMode.Format);
            // Saved before any swap so DrawTexture can restore the device's buffer after drawing
            // with shadowDepthStencilBuffer.
            oldBuffer = game.graphics.GraphicsDevice.DepthStencilBuffer;

            // Needed for GetVisualizationData in Update to fill vd with live spectrum data.
            MediaPlayer.IsVisualizationEnabled = true;
            shadowDepthStencilBuffer = new DepthStencilBuffer(game.graphics.GraphicsDevice,
                                                              game.graphics.PreferredBackBufferWidth,
                                                              game.graphics.PreferredBackBufferHeight,
                                                              DepthFormat.Depth24Stencil8);

            // Eight colours; index 0 (LightBlue) is used until Y is pressed.
            EQColors.Add(Color.LightBlue);
            EQColors.Add(Color.Red);
            EQColors.Add(Color.Gold);
            EQColors.Add(Color.Green);
            EQColors.Add(Color.HotPink);
            EQColors.Add(Color.Turquoise);
            EQColors.Add(Color.YellowGreen);
            EQColors.Add(Color.LightYellow);

            playlistcount = 0;
            whichplaylist = 0;

            songcount = 0;
            currentsong = 0;
            playcount = 0;

            // Label prefixes are padded so the colons line up; Update adds values to the same
            // prefixes.
            sourceoutput = "           SOURCE: ";
            playlistcountoutput = "   # of playlists: ";
            currentplaylistoutput = " current playlist: ";

            playlistoutput = "     PlaylistName: ";
            songcountoutput = "Songs in Playlist: ";
            currentsongoutput = "   current song #: ";
            songnameoutput = "        song name: ";

            nowplayingoutput = "";
            playpositionoutput = "";

            base.Initialize();
        }

        private void InitBlaster()
        {
        

        }

        protected override void LoadContent()
        {

            boombox = game.Content.Load<Texture2D>("BoomBox\\boombox");
            texture = game.Content.Load<Texture2D>("blank");

            wheel = game.Content.Load<Texture2D>("BoomBox\\wheel");
            tape = game.Content.Load<Texture2D>("BoomBox\\tape");
            TapeWings = game.Content.Load<Texture2D>("UI\\TapeWings");

            myFont = game.Content.Load<SpriteFont>("Fonts\\Due22");

            // Screen centre, 190 pixels lower; DrawBlaster measures all its text from here.
            fontPosition = new Vector2(game.graphics.GraphicsDevice.Viewport.Width / 2,
                game.graphics.GraphicsDevice.Viewport.Height / 2 + 190);

            vd = new VisualizationData();

            

            sourcelist = MediaSource.GetAvailableMediaSources();

            foreach (MediaSource ms in sourcelist)
            {
                string sname;

                sname = ms.Name.ToString();
            }

            // Playlists come from the default media library; playlistcount is fixed here and shown
            // later as the total in DrawBlaster.
            ml = new MediaLibrary();
            plc = ml.Playlists;
            playlistcount = plc.Count;

            whichplaylist = 0;


            // With no playlists pl and cpl stay null, which Update and DrawBlaster treat as no
            // music; a playlist with no songs leaves songcount at 0.
            if (plc.Count != 0)
            {
                pl = plc[whichplaylist];
                cpl = pl;
                songcount = pl.Songs.Count;
                currentsong = 0;
            }

            TracksUI = game.Content.Load<Texture2D>("UI\\songBack");

            cassetteLabelFont = game.Content.Load<SpriteFont>("BoomBox\\SpriteFont1");
            artistFont = game.Content.Load<SpriteFont>("BoomBox\\ArtistFont");


            artistFont2 = game.Content.Load<SpriteFont>("BoomBox\\ArtistFont2");
            TapeLabel = game.Content.Load<SpriteFont>("BoomBox\\TapeLabel");
            artistFont3 = game.Content.Load<SpriteFont>("BoomBox\\ArtistFont3");

            boomboxGlass = game.Content.Load<Texture2D>("BoomBox\\boombox_glass");
            // Gives GetTexture a valid texture before DrawTexture has run.
            renderTex = boombox;


            base.LoadContent();
        }

        /// <summary>
        /// Returns the fraction of the playing song already heard, for example 90 s into a 180 s
        /// song gives 0.5.
        /// </summary>
        public float GetTrackPosition()
        {
            // currentSong is only non-null after PlaySong, which also sets cpl, so indexing cpl is
            // reached only after a song has been started.
            if (currentSong != null && cpl.Songs.Count > 0)
            {
                double pos = MediaPlayer.PlayPosition.TotalSeconds / cpl.Songs[currentplayingsong].Duration.TotalSeconds;
                return (float)pos;
            }

            // Before any song has started the position reads as 1.0, so DrawTexture shrinks the left
            // reel to its minimum and the right reel to its full 1.5 scale.
            return 1.0f;
        }

        /// <summary>
        /// Starts a song only when nothing is playing; when paused, PlaySong starts the selected
        /// song from its beginning rather than resuming.
        /// </summary>
        public void TurnOn()
        {

            //задерживаем анимации красок
            game.paint.SetActive(false);
            game.paint2.SetActive(false);


            if (MediaPlayer.State != MediaState.Playing)
            {
                PlaySong();
            }
        }

        /// <summary>
        /// Does nothing when the browsed playlist is empty. Otherwise it plays the selected song
        /// and copies the browse indices into the playing ones, so the display and end-of-song
        /// check follow the new song.
        /// </summary>
        private void PlaySong()
        {
            if (songcount > 0)
            {
                MediaPlayer.Play(pl.Songs[currentsong]);
                currentSong = pl.Songs[currentsong];
                currentplayingsong = currentsong;
                cpl = pl;
                playcount++;
            }
        }

        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime)
        {
            // With no playlists cpl is null, so music started outside the game is left alone.
            if ((MediaPlayer.State == MediaState.Playing || MediaPlayer.State == MediaState.Paused) && cpl != null)
            {
                // End of song is detected by comparing ticks. The next song is one after
                // currentsong, the browsed index, with wrap: with 5 songs, index 4 moves to 0.
                if (MediaPlayer.PlayPosition.Ticks >= cpl.Songs[currentplayingsong].Duration.Ticks)
                {
                    currentsong++;
                    if (currentsong >= songcount)
                    {
                        currentsong = 0;
                    }

                    PlaySong();
                }

                // Builds text such as "(3:07/4:05)"; seconds get a leading zero but minutes do
                // not.
                nowplayingoutput = "      Now Playing: " + cpl.Songs[currentplayingsong].Name;
                playpositionoutput = "                   (" + MediaPlayer.PlayPosition.Minutes.ToString() + ":";

                if (MediaPlayer.PlayPosition.Seconds < 10)
                {
                    playpositionoutput += "0";
                }

                playpositionoutput = playpositionoutput +
                    MediaPlayer.PlayPosition.Seconds.ToString() + "/" + cpl.Songs[currentplayingsong].Duration.Minutes.ToString() + ":";

                if (cpl.Songs[currentplayingsong].Duration.Seconds < 10)
                {
                    playpositionoutput += "0";
                }

                playpositionoutput = playpositionoutput +
                    cpl.Songs[currentplayingsong].Duration.Seconds.ToString() + ")";
            }


            // Runs every frame in any mode, so DrawTexture always has fresh spectrum data in vd.
            MediaPlayer.GetVisualizationData(vd);

            int i = (int)vd.Samples[35];

            if (game.bBoomBoxMode)
            {

                

                // Frame time in seconds, for example about 0.0167 at 60 frames per second.
                float elapsed = (float)(gameTime.ElapsedGameTime.Ticks / (float)TimeSpan.TicksPerSecond);
                if (game.bBoomBoxMode)
                {
                    // Leaving boombox mode takes effect from the next frame; the rest of this
                    // frame still runs.
                    if (game.controller.IsAnyButtonPressed(Buttons.Start))
                        game.bBoomBoxMode = false;

                    // Stick X from -1 to 1 times 0.02 per frame; at full tilt the scalar goes from
                    // 0.1 to 1.0 in 45 frames.
                    voulmeScalar += game.controller.GetGamePadLeftThumbStick(0).X * 0.02f;
                    voulmeScalar = MathHelper.Clamp(voulmeScalar, 0.1f, 1.0f);

                    // Moves the camera eye a fixed fraction of the remaining distance each frame,
                    // for example about 0.033 at 60 fps, so it eases toward the target; Z moves at
                    // half that rate.
                    float val = MathHelper.Clamp(2.0f * elapsed, 0.0f, 1.0f);

                    Vector3 v = new Vector3(-1.535f, -2.1200f, 2.2350f);
                    game.camera.camera.eye.X = MathHelper.Lerp(game.camera.camera.eye.X, v.X, val);
                    game.camera.camera.eye.Y = MathHelper.Lerp(game.camera.camera.eye.Y, v.Y, val);
                    game.camera.camera.eye.Z = MathHelper.Lerp(game.camera.camera.eye.Z, v.Z, val/2.0f);
                }

                //mp3 playback controls

                if (cpl != null && pl != null)
                {
                    //playlist remaining
                    int pldone = MediaPlayer.Queue.Count - 1;

                    // Status strings are rebuilt every frame; playlist and song numbers are shown
                    // from 1.
                    sourceoutput = "           SOURCE: " + ml.MediaSource.Name.ToString();
                    playlistcountoutput = "   # of playlists: " + plc.Count;
                    currentplaylistoutput = " current playlist: " + (whichplaylist + 1).ToString();

                    playlistoutput = "     PlaylistName: " + pl.Name;
                    songcountoutput = "Songs in Playlist: " + songcount.ToString();

                    // With an empty playlist pl.Songs must not be indexed, so placeholder text is
                    // used.
                    if (songcount == 0)
                    {
                        currentsongoutput = "   current song #: <No Songs in Playlist>";
                        songnameoutput = "        song name: <No Songs in Playlist>";
                    }
                    else
                    {
                        currentsongoutput = "   current song #: " + (currentsong + 1).ToString();
                        songnameoutput = "        song name: " + pl.Songs[currentsong].Name;
                    }

                    // When paused, A resumes and returns at once, skipping the remaining input and
                    // base.Update this frame; otherwise it starts the selected song.
                    if (game.controller.IsAnyButtonPressed(Buttons.A))
                    {
                        if (MediaPlayer.State == MediaState.Paused)
                        {
                            MediaPlayer.Resume();
                            return;
                        }
                        else
                        {
                            PlaySong();
                        }

                    }

                    // X toggles pause and resume and then returns; when stopped it does nothing.
                    if (game.controller.IsAnyButtonPressed(Buttons.X))
                    {
                        if (MediaPlayer.State == MediaState.Playing)
                        {
                            MediaPlayer.Pause();
                            return;
                        }
                        else if (MediaPlayer.State == MediaState.Paused)
                        {
                            MediaPlayer.Resume();
                            return;
                        }
                    }



                    // Left and right only move the selection, with wrap (with 5 songs, 0 steps
                    // back to 4); the new song plays on A or at the end of the current one.
                    if (game.controller.IsAnyButtonPressed(Buttons.DPadLeft))
                    {
                        currentsong--;
                        if (currentsong < 0)
                        {
                            currentsong = songcount - 1;
                        }
                    }

                    if (game.controller.IsAnyButtonPressed(Buttons.DPadRight))
                    {
                        currentsong++;
                        if (currentsong >= songcount)
                        {
                            currentsong = 0;
                        }
                    }



                    // Up and down switch playlists with wrap and reset the selection to the first
                    // song; cpl is untouched, so the playing song carries on.
                    if (game.controller.IsAnyButtonPressed(Buttons.DPadUp))
                    {
                        whichplaylist--;
                        if (whichplaylist < 0)
                        {
                            whichplaylist = plc.Count - 1;
                        }


                        pl = plc[whichplaylist];
                        songcount = pl.Songs.Count;
                        currentsong = 0;


                    }

                    if (game.controller.IsAnyButtonPressed(Buttons.DPadDown))
                    {

                        whichplaylist++;
                        if (whichplaylist >= plc.Count)
                        {
                            whichplaylist = 0;
                        }


                        pl = plc[whichplaylist];
                        songcount = pl.Songs.Count;
                        currentsong = 0;

                    }


                    // Steps through the eight colours, wrapping from index 7 back to 0.
                    if (game.controller.IsAnyButtonPressed(Buttons.Y))
                    {
                        if (currentColorIndex < EQColors.Count - 1)
                        {
                            currentColorIndex++;
                        }
                        else
                        {
                            currentColorIndex = 0;
                        }
                    }

                }//CPL != null && pl != null
            }


            base.Update(gameTime);
        }

        /// <summary>
        /// Calls Draw on game.spriteBatch without Begin or End, so the caller must have begun the
        /// batch. Both drift offsets build from sine over time: yD roughly follows 10(1 - cos t)
        /// and xD 10(1 - cos 2t), so each stays between about 0 and 20 pixels.
        /// </summary>
        public void DrawBlaster(GameTime gameTime)
        {
            float Elapsed = (float)(gameTime.ElapsedGameTime.Ticks / (float)TimeSpan.TicksPerSecond);
            sinTimeY += Elapsed * 1.0f;
            sinTimeX += Elapsed * 2.0f;
            yD += (float)Math.Sin(sinTimeY) * 10.0f * Elapsed;
            xD += (float)Math.Sin(sinTimeX) * 20.0f * Elapsed;
            //Wings
            game.spriteBatch.Draw(TapeWings,
                new Vector2(50.0f + xD, 50.0f + yD),
               Color.White);
            Vector2 songPosition = fontPosition;
            // Offsets are applied swapped compared with the wings, so the text moves along a
            // different path.
            songPosition += new Vector2(yD, xD);
            // Text starts ten lines of myFont above fontPosition and moves down as each line is
            // drawn.
            songPosition.Y -= myFont.LineSpacing * 10;
            Vector2 songOffsetPosition = new Vector2(350, 0);
            string nowPlaying = "NOW PLAYING ";
            if (cpl != null)
            {
                // When stopped, the two lines' height is still skipped so the playlist text below
                // keeps its place.
                if (MediaPlayer.State != MediaState.Stopped)
                {
                    // Subtracting half the measured width centres each string on songPosition.X.
                    game.spriteBatch.DrawString(artistFont2, nowPlaying,
                    songPosition +
                    new Vector2(-artistFont2.MeasureString(nowPlaying).X / 2, 0),
                     Color.Gold);
                    songPosition.Y += artistFont2.LineSpacing;

                    if (cpl.Songs.Count > 0)
                    {
                        game.spriteBatch.DrawString(artistFont3, cpl.Songs[currentplayingsong].Name,
                            songPosition +
                            new Vector2(-artistFont3.MeasureString(cpl.Songs[currentplayingsong].Name).X / 2, 0),
                             Color.White);
                        songPosition.Y += artistFont3.LineSpacing;
                    }
                }
                else
                {
                    songPosition.Y += artistFont2.LineSpacing;
                    songPosition.Y += artistFont3.LineSpacing;
                }
                songPosition.Y += 100;

                // Adds the playlist position, for example " [2 / 3]" for the second of three.
                game.spriteBatch.DrawString(artistFont, playlistoutput + " [" + (whichplaylist + 1) + " / "
                    + playlistcount + "]",
                         songPosition +
                         new Vector2(-artistFont.MeasureString(playlistoutput + " [" + (whichplaylist + 1) + " / "
                    + playlistcount + "]").X / 2, 0),
                    Color.Gold);
                songPosition.Y += artistFont.LineSpacing;
                game.spriteBatch.DrawString(artistFont, songnameoutput,
                    songPosition +
                    new Vector2(-artistFont.MeasureString(songnameoutput).X / 2, 0),
                    Color.White);
                songPosition.Y += artistFont.LineSpacing * 2;
            }
            else
            {
                // Shown when the library has no playlists.
                game.spriteBatch.DrawString(artistFont3, "NO    MUISC    FOUND",
                        songPosition +
                        new Vector2(-artistFont3.MeasureString("NO    MUISC    FOUND").X / 2, 0),
                         Color.White);
                songPosition.Y += artistFont3.LineSpacing;
            }

            base.Draw(gameTime);
        }

        /// <summary>
        /// Begins and ends its own sprite batch into renderTarget, so it must be called outside any
        /// open batch; afterwards GetTexture returns the new image.
        /// </summary>
        public void  DrawTexture(GameTime gameTime)
        {

            // Turns the reels and wheels a little each call only while playing.
            if (MediaPlayer.State == MediaState.Playing)
                wheelRot -= 0.01f;

            Viewport oldView = game.graphics.GraphicsDevice.Viewport;
            int indent = 200;


            // The depth buffer is swapped in before the render target is set and restored only
            // after the target is released.
            game.graphics.GraphicsDevice.DepthStencilBuffer = shadowDepthStencilBuffer;
            game.graphics.GraphicsDevice.SetRenderTarget(0, renderTarget);
            // Deferred sorting draws in call order, ignoring the layer depths, so the reels go
            // first and the boombox and glass cover them.
            game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend,
                                   SpriteSortMode.Deferred,
                                   SaveStateMode.SaveState);

            // Reel sizes track progress: at position 0.25 the left reel scales to 1.125 and the
            // right to 0.375; the clamp keeps each at least 0.02.
            float trackSizeLeft = (1.0f - GetTrackPosition()) * 1.5f;
            trackSizeLeft = MathHelper.Clamp(trackSizeLeft, 0.02f, 1.5f);
            float trackSizeRight = GetTrackPosition() * 1.5f;
            trackSizeRight = MathHelper.Clamp(trackSizeRight, 0.02f, 1.5f);

            game.spriteBatch.Draw(tape, new Vector2(61.0f + 33.0f, 93.0f + 1.0f),
            new Rectangle(0, 0, (int)(tape.Width), (int)(tape.Height)),
            Color.White,
            wheelRot, new Vector2(tape.Width / 2, tape.Height / 2), trackSizeLeft, SpriteEffects.None, 1.0f);

            game.spriteBatch.Draw(tape, new Vector2(201.0f + 31.0f, 93.0f + 1.0f),
            new Rectangle(0, 0, (int)(tape.Width), (int)(tape.Height)),
            Color.White,
            wheelRot, new Vector2(tape.Width / 2, tape.Height / 2), trackSizeRight, SpriteEffects.None, 1.0f);


            game.spriteBatch.Draw(boombox, new Vector2(0.0f, 0.0f), Color.White);

            game.spriteBatch.Draw(wheel, new Vector2(94.0f, 94.0f),
                            new Rectangle(0, 0, (int)(wheel.Width), (int)(wheel.Height)),
                            Color.White,
                            wheelRot, new Vector2(wheel.Width / 2, wheel.Height / 2), 1.0f, SpriteEffects.None, 0.0f);



            game.spriteBatch.Draw(wheel, new Vector2(232.0f, 94.0f),
                new Rectangle(0, 0, (int)(wheel.Width), (int)(wheel.Height)),
                Color.White,
                wheelRot, new Vector2(wheel.Width / 2, wheel.Height / 2), 1.0f, SpriteEffects.None, 0.0f);

            //TapeLabel
            if (cpl != null && cpl.Songs.Count > 0)
            {
                game.spriteBatch.DrawString(TapeLabel,
                cpl.Songs[currentplayingsong].Name,
                new Vector2(65.0f, 16.0f),
                Color.Black);
            }

            // Bars use every ninth frequency bin, starting at x 514 and stepping 14 pixels with
            // 12-pixel width.
            indent = 500;
            // Unboxing gives a copy of the Color struct, so changing its alpha leaves the list
            // entry as it is.
            Color renderColor = (Color)EQColors[currentColorIndex];
            for (int x = 0; x < vd.Frequencies.Count;x+=9)
            {
                indent += 14;

                int width = 12;
                // Bars grow up from y 105; a bin value of 0.6 gives height 60 and alpha 102, so
                // louder bins are drawn more transparent.
                int height = (int)(vd.Frequencies[x] * 100);
                renderColor.A = (byte)((1.0f - vd.Frequencies[x]) * 255);
                game.spriteBatch.Draw(texture, new Rectangle(indent, 105 - height, width, height), renderColor);


            }

            string ppoutputmin = "";
            string ppoutputsec = "";
            string finalOutput;

            // Formats the position as "mm : ss", for example 65 seconds as "01 : 05";
            // TimeSpan.Minutes drops whole hours.
            if (MediaPlayer.PlayPosition.Minutes < 10)
            {
                ppoutputmin = "0" + MediaPlayer.PlayPosition.Minutes.ToString();
            }
            else
            {
                ppoutputmin = MediaPlayer.PlayPosition.Minutes.ToString();
            }

            if (MediaPlayer.PlayPosition.Seconds < 10)
            {
                ppoutputsec = "0" + MediaPlayer.PlayPosition.Seconds.ToString();
            }
            else
            {
                ppoutputsec = MediaPlayer.PlayPosition.Seconds.ToString();
            }

            finalOutput = ppoutputmin + " : " + ppoutputsec;
            renderColor.A = (byte)(200);
            game.spriteBatch.DrawString(artistFont, finalOutput,
              new Vector2(400.0f, 60.0f), renderColor);

            // Bar width and alpha both follow the scalar: 0.5 gives 50 pixels at alpha 127.
            renderColor.A = (byte)(voulmeScalar * 255);
            game.spriteBatch.Draw(texture, new Rectangle(400, 50,
                (int)(100 * voulmeScalar), 10), renderColor);


            // The glass overlay is drawn last, so it covers everything else.
            game.spriteBatch.Draw(boomboxGlass, new Vector2(0.0f, 0.0f), Color.White);


            game.spriteBatch.End();
            // The target is released before GetTexture so the finished image is read, then the
            // saved depth buffer is put back for the main scene.
            game.graphics.GraphicsDevice.SetRenderTarget(0, null);
            renderTex = renderTarget.GetTexture();
            game.graphics.GraphicsDevice.DepthStencilBuffer = oldBuffer;

            base.Draw(gameTime);
        }

    }
}
