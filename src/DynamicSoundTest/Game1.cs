/*
 * Browses the playlists of the first media source with the arrow keys and plays a chosen song
 * followed by the rest of its playlist. Update rebuilds a set of label strings every frame from
 * the shared fields, Draw only paints those strings, and isKeyPressed turns a held key into a
 * single press. LoadContent must run before Update, because Update reads ml, plc, pl and cpl
 * without checks. Browsing moves pl while playback follows cpl, so changing the selection does not
 * disturb the song that is playing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace DynamicSoundTest
{
    /// This is a test of dynamic music.
    /// It allows you to choose songs
    /// or playlists of songs to be played at the press of a button.
    public class Game1 : Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        Song song;
        VisualizationData vd;
        IList<MediaSource> sourcelist;
        MediaLibrary ml;
        PlaylistCollection plc;
        /// <summary>
        /// pl is the playlist being browsed; cpl is the playlist the current run plays from, fixed
        /// when Enter is pressed.
        /// </summary>
        Playlist pl, cpl;

        int playlistcount;
        /// <summary>
        /// One flag per key code: true means the key is armed and its next press will count, false
        /// means it is held and has already been reported.
        /// </summary>
        bool[] keyspressed;

        SpriteFont myFont;
        /// <summary>
        /// These label strings are written only by Initialize and Update and read by Draw, so Draw
        /// shows whatever the last Update produced.
        /// </summary>
        string playlistoutput;
        string songcountoutput;
        string playlistcountoutput;
        string currentplaylistoutput;
        string currentsongoutput;
        string songnameoutput;
        string nowplayingoutput;

        string playpositionoutput;
        string sourceoutput;
        int whichplaylist;
        Vector2 fontPosition;
        int songcount;
        int currentsong;
		/// <summary>
		/// Index into cpl of the song started most recently; separate from currentsong so browsing
		/// does not move it.
		/// </summary>
		int currentplayingsong;
        /// <summary>
        /// Counts the songs started in the current run; zero means no run is active.
        /// </summary>
        int playcount;
        int pposmin;
        int ppossec;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }
        
        protected override void Initialize()
        {

            // Starting every flag at true lets the first press of any key register; the keys used
            // here (Enter and the arrow keys) all have codes below 128.
            keyspressed = new bool[128];
            for (int i = 0; i < 128; i++)
                keyspressed[i] = true;
            playlistcount = 0;
            whichplaylist = 0;
            songcount = 0;
            currentsong = 0;
            playcount = 0;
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
        
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            myFont = Content.Load<SpriteFont>("Fonts\\Due22");
            fontPosition = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2);

            vd = new VisualizationData();

            sourcelist = MediaSource.GetAvailableMediaSources();
            foreach (MediaSource m in sourcelist)
                m.Name.ToString();
            // Requires at least one media source, and below, at least one playlist in it, since
            // both are indexed at zero.
            ml = new MediaLibrary(sourcelist[0]);

            plc = ml.Playlists;

            playlistcount = plc.Count;
            whichplaylist = 0;
            pl = plc[whichplaylist];
            // Until Enter is pressed the playing playlist is simply the first one.
            cpl = pl;

            songcount = pl.Songs.Count;
            currentsong = 0;
        }

        protected override void UnloadContent()
        {
        }

        protected override void Update(GameTime gameTime)
        {
            // Exit the game when back button is pressed
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                Exit();

            MediaPlayer.GetVisualizationData(vd);
            int j = 35;
            float eq = vd.Samples[j];
            int qsize = MediaPlayer.Queue.Count;

            sourceoutput = "           SOURCE: " + ml.MediaSource.Name;
            playlistcountoutput = "   # of playlists: " + plc.Count;
            currentplaylistoutput = " current playlist: " + (whichplaylist + 1).ToString();
            playlistoutput = "     PlaylistName: " + pl.Name;
            songcountoutput = "Songs in Playlist: " + songcount.ToString();
            // An empty playlist must not be indexed, so the song lines show a placeholder instead.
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
            if ((MediaPlayer.State == MediaState.Paused) || (MediaPlayer.State == MediaState.Playing))
            {
				nowplayingoutput = "      Now Playing: " + cpl.Songs[currentplayingsong].Name;
                // Seconds are padded to two digits; for example, a position of 3 min 7 s in a 4
                // min 5 s song gives "(3:07/4:05)".
                playpositionoutput = "                   (" + MediaPlayer.PlayPosition.Minutes.ToString() + ":";
                if (MediaPlayer.PlayPosition.Seconds < 10)
                    playpositionoutput = playpositionoutput + "0";
                playpositionoutput = playpositionoutput + MediaPlayer.PlayPosition.Seconds.ToString() + "/" + cpl.Songs[currentplayingsong].Duration.Minutes.ToString() + ":";
                if (cpl.Songs[currentplayingsong].Duration.Seconds < 10)
                    playpositionoutput = playpositionoutput + "0";
                playpositionoutput = playpositionoutput + cpl.Songs[currentplayingsong].Duration.Seconds.ToString() + ")";
            }
            else // if song is not playing it will try to play the next song. If the end of the playlist is reached it will stop.
			{
                // Reached when playback has stopped, whether a song ended or nothing was started;
                // a nonzero playcount means a run is still in progress and the next song should
                // start.
                if (playcount != 0)
                {
                    playcount++;
                    // For a 3-song playlist started at index 1: playcount 1 plays index 1, 2 plays
                    // index 2, 3 wraps to index 0, and 4 exceeds the count and ends the run, so
                    // each song plays once.
                    if (playcount <= cpl.Songs.Count)
                    {
                        // Wrapping at the end lets a run that started mid-playlist continue from
                        // the first song.
                        if (currentplayingsong == cpl.Songs.Count - 1)  // if current song was last song, reset currentplayingsong to first song
                            currentplayingsong = 0;  
                        else
                            currentplayingsong++;   // otherwise, increment

                        MediaPlayer.Play(cpl.Songs[currentplayingsong]);
                        nowplayingoutput = "      Now Playing: " + cpl.Songs[currentplayingsong].Name;
                        playpositionoutput = "                   (" + MediaPlayer.PlayPosition.Minutes.ToString() + ":";
                        if (MediaPlayer.PlayPosition.Seconds < 10)
                            playpositionoutput = playpositionoutput + "0";
                        playpositionoutput = playpositionoutput + MediaPlayer.PlayPosition.Seconds.ToString() + "/" + cpl.Songs[currentplayingsong].Duration.Minutes.ToString() + ":";
                        if (cpl.Songs[currentplayingsong].Duration.Seconds < 10)
                            playpositionoutput = playpositionoutput + "0";
                        playpositionoutput = playpositionoutput + cpl.Songs[currentplayingsong].Duration.Seconds.ToString() + ")";

                    }
                    else  // stop playing once whole playlist is played
                    {
                        playcount = 0;
                        nowplayingoutput = "";
                        playpositionoutput = "";
                    }
                }
                else  // only here when playing nothing
                {
                    nowplayingoutput = "";
                    playpositionoutput = "";
                }
            }
            
            if (isKeyPressed(Keys.Down,true) == true)
            {
                // Down and Up cycle through playlists with wraparound; they reset the selected
                // song to the first but leave cpl and the playing song untouched.
                whichplaylist++;
                if (whichplaylist >= plc.Count)
                    whichplaylist = 0;
                pl = plc[whichplaylist];
                songcount = pl.Songs.Count;
                currentsong = 0;
            }
            if (isKeyPressed(Keys.Up,true) == true)
            {
                whichplaylist--;
                if (whichplaylist < 0)
                    whichplaylist = plc.Count - 1;
                pl = plc[whichplaylist];
                songcount = pl.Songs.Count;
                currentsong = 0;
            }
            if (isKeyPressed(Keys.Right,true) == true)
            {
                currentsong++;
                // On an empty playlist Right stays at 0, while Left leaves currentsong at -1;
                // neither is used to index, because songcount is 0 and a playlist change resets
                // the value.
                if (currentsong >= songcount)
                    currentsong = 0;
            }
            if (isKeyPressed(Keys.Left,true) == true)
            {
                currentsong--;
                if (currentsong < 0)
                    currentsong = songcount - 1;
            }
            // The songcount check keeps Enter from indexing an empty playlist.
            if ((isKeyPressed(Keys.Enter,true) == true) && (songcount > 0))
            {
                MediaPlayer.Play(pl.Songs[currentsong]);
				currentplayingsong = currentsong;
                // Recording the browsed playlist as cpl makes the automatic advance above continue
                // within this playlist, even if the user browses elsewhere afterwards.
                cpl = pl;
                // A new run starts at one, even while an earlier run is still playing.
                playcount = 1;
            }
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);
            spriteBatch.Begin();

            Vector2 tempPos = fontPosition;
            // Lines are laid out downward from ten line heights above screen centre, one
            // LineSpacing apart.
            tempPos.Y -= myFont.LineSpacing * 10;
            // Each string is drawn with its origin set 350 pixels to the right of its start, which
            // shifts the text that far left of tempPos.
            Vector2 FontOrigin = new Vector2(350.0f, 0.0f);
            spriteBatch.DrawString(myFont, sourceoutput, tempPos, Color.Black, 0, FontOrigin, 1.0f, SpriteEffects.None, 0.5f);
            tempPos.Y += myFont.LineSpacing;
            spriteBatch.DrawString(myFont, playlistcountoutput, tempPos, Color.Black, 0, FontOrigin, 1.0f, SpriteEffects.None, 0.5f);
            tempPos.Y += myFont.LineSpacing;
            spriteBatch.DrawString(myFont, currentplaylistoutput, tempPos, Color.Black, 0, FontOrigin, 1.0f, SpriteEffects.None, 0.5f);
            tempPos.Y += myFont.LineSpacing;
            spriteBatch.DrawString(myFont, playlistoutput, tempPos, Color.Black, 0, FontOrigin, 1.0f, SpriteEffects.None, 0.5f);
            tempPos.Y += myFont.LineSpacing;
            spriteBatch.DrawString(myFont, songcountoutput, tempPos, Color.Black, 0, FontOrigin, 1.0f, SpriteEffects.None, 0.5f);
            tempPos.Y += myFont.LineSpacing;
            spriteBatch.DrawString(myFont, currentsongoutput, tempPos, Color.Black, 0, FontOrigin, 1.0f, SpriteEffects.None, 0.5f);
            tempPos.Y += myFont.LineSpacing;
            spriteBatch.DrawString(myFont, songnameoutput, tempPos, Color.Black, 0, FontOrigin, 1.0f, SpriteEffects.None, 0.5f);
            // The double step leaves a blank line between the browsing block and the now-playing
            // block.
            tempPos.Y += myFont.LineSpacing*2;
            spriteBatch.DrawString(myFont, nowplayingoutput, tempPos, Color.Black, 0, FontOrigin, 1.0f, SpriteEffects.None, 0.5f);
            tempPos.Y += myFont.LineSpacing;
            spriteBatch.DrawString(myFont, playpositionoutput, tempPos, Color.Black, 0, FontOrigin, 1.0f, SpriteEffects.None, 0.5f);
            tempPos.Y += myFont.LineSpacing;
            spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Reports a key only on the frame it goes down: if Enter is held for three frames, the
        /// first call disarms it and returns true, later calls return false, and releasing the key
        /// rearms it. With doonce false the flag stays armed, so the method returns true on every
        /// frame the key is held.
        /// </summary>
        bool isKeyPressed(Keys key,bool doonce)
        {
            bool temp = false;
            KeyboardState keyboardState = Keyboard.GetState();
            if (keyboardState.IsKeyDown(key) && (keyspressed[(int)key] == true))
            {
                if (doonce == true)
                    keyspressed[(int)key] = false;
                temp = true;
            }

            // if key was released (or wasnt previously pressed at all), set keyspressed to true
            if (Keyboard.GetState().IsKeyUp(key))
            {
                // Rearming happens only after a release is seen, which is what keeps a held key
                // from firing on every frame.
                keyspressed[(int)key] = true;
            }
            return temp;
        }
    }
}
