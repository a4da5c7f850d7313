// Stand-in for the XNA Framework 3.1: the media library and players. The library is the folder Music
// beside the program: each folder in it is a playlist and each .wav file in that a song. The player
// plays nothing aloud; it keeps its position on the game clock. Videos have nothing to play.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    /// <summary>
    /// MediaLibrary lists the subfolders of the Music folder, in ordinal order, as playlists. Each
    /// Playlist reads its .wav files in the same order into songs, and each song's Duration comes
    /// from its WAV header. MediaPlayer keeps one shared static queue that holds at most one song.
    /// Play, Stop, Pause and Resume only change State and PlayPosition, and PlayPosition moves only
    /// when the internal Advance is called each frame. Reset returns the player to Stop and full
    /// volume.
    /// </summary>
    public enum MediaState { Stopped, Playing, Paused }

    public class MediaSource
    {
        internal MediaSource() { }

        public string Name { get { return "Music"; } }

        internal string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Music"); } }

        public static IList<MediaSource> GetAvailableMediaSources()
        {
            return new List<MediaSource> { new MediaSource() };
        }
    }

    public class Song
    {
        internal Song(string file)
        {
            Name = Path.GetFileNameWithoutExtension(file);
            Duration = ReadDuration(file);
        }

        public string Name { get; private set; }
        public TimeSpan Duration { get; private set; }

        /// <summary>
        /// The length of a WAV file: the size of its data chunk over the byte rate of its fmt chunk.
        /// </summary>
        static TimeSpan ReadDuration(string file)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(file)))
            {
                reader.ReadBytes(12);
                int byteRate = 0;
                while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
                {
                    string id = new string(reader.ReadChars(4));
                    int size = reader.ReadInt32();
                    if (id == "fmt ")
                    {
                        reader.ReadBytes(8);
                        byteRate = reader.ReadInt32();
                        reader.ReadBytes(size - 12);
                    }
                    else if (id == "data")
                    {
                        return TimeSpan.FromSeconds(byteRate == 0 ? 0 : size / (double)byteRate);
                    }
                    else
                    {
                        reader.ReadBytes(size);
                    }
                }
            }
            return TimeSpan.Zero;
        }
    }

    public class SongCollection : ReadOnlyCollection<Song>
    {
        internal SongCollection(IList<Song> songs) : base(songs) { }
    }

    public class Playlist
    {
        internal Playlist(string folder)
        {
            Name = Path.GetFileName(folder);
            List<Song> songs = new List<Song>();
            List<string> files = new List<string>(Directory.GetFiles(folder, "*.wav"));
            files.Sort(StringComparer.Ordinal);
            foreach (string file in files)
            {
                songs.Add(new Song(file));
            }
            Songs = new SongCollection(songs);
        }

        public string Name { get; private set; }
        public SongCollection Songs { get; private set; }
    }

    public class PlaylistCollection : ReadOnlyCollection<Playlist>
    {
        internal PlaylistCollection(IList<Playlist> playlists) : base(playlists) { }
    }

    public class MediaLibrary
    {
        public MediaLibrary() : this(MediaSource.GetAvailableMediaSources()[0]) { }

        public MediaLibrary(MediaSource mediaSource)
        {
            MediaSource = mediaSource;
            List<Playlist> playlists = new List<Playlist>();
            if (Directory.Exists(mediaSource.Folder))
            {
                List<string> folders = new List<string>(Directory.GetDirectories(mediaSource.Folder));
                folders.Sort(StringComparer.Ordinal);
                foreach (string folder in folders)
                {
                    playlists.Add(new Playlist(folder));
                }
            }
            Playlists = new PlaylistCollection(playlists);
        }

        public MediaSource MediaSource { get; private set; }
        public PlaylistCollection Playlists { get; private set; }
    }

    public class MediaQueue
    {
        internal Song song;

        public int Count { get { return song == null ? 0 : 1; } }
    }

    public class VisualizationData
    {
        public VisualizationData()
        {
            Samples = new ReadOnlyCollection<float>(new float[256]);
            Frequencies = new ReadOnlyCollection<float>(new float[256]);
        }

        public ReadOnlyCollection<float> Samples { get; private set; }
        public ReadOnlyCollection<float> Frequencies { get; private set; }
    }

    public static class MediaPlayer
    {
        static MediaQueue queue = new MediaQueue();
        static float volume = 1;

        public static MediaState State { get; private set; }
        public static TimeSpan PlayPosition { get; private set; }
        public static MediaQueue Queue { get { return queue; } }
        public static bool IsVisualizationEnabled { get; set; }

        public static float Volume
        {
            get { return volume; }
            set { volume = MathHelper.Clamp(value, 0, 1); }
        }

        public static void Play(Song song)
        {
            queue.song = song;
            PlayPosition = TimeSpan.Zero;
            State = MediaState.Playing;
        }

        public static void Stop()
        {
            queue.song = null;
            PlayPosition = TimeSpan.Zero;
            State = MediaState.Stopped;
        }

        public static void Pause()
        {
            if (State == MediaState.Playing) State = MediaState.Paused;
        }

        public static void Resume()
        {
            if (State == MediaState.Paused) State = MediaState.Playing;
        }

        /// <summary>
        /// Leaves the data untouched, so Samples and Frequencies stay all zero; XNA fills them from
        /// the playing song when IsVisualizationEnabled is set.
        /// </summary>
        public static void GetVisualizationData(VisualizationData visualizationData) { }

        internal static void Reset()
        {
            Stop();
            volume = 1;
        }

        /// <summary>
        /// Moves the position on by one frame of game time. At the end the position reads the full
        /// duration for one frame, still playing; on the next frame the player stops.
        /// </summary>
        internal static void Advance(TimeSpan elapsed)
        {
            if (State != MediaState.Playing)
            {
                return;
            }
            if (PlayPosition >= queue.song.Duration)
            {
                PlayPosition = TimeSpan.Zero;
                State = MediaState.Stopped;
                return;
            }
            PlayPosition += elapsed;
            if (PlayPosition > queue.song.Duration)
            {
                PlayPosition = queue.song.Duration;
            }
        }
    }

    public class Video
    {
        internal Video() { }
    }

    public class VideoPlayer
    {
        Texture2D blank;

        public bool IsLooped { get; set; }

        public void Play(Video video) { }
        public void Stop() { }

        /// <summary>
        /// Nothing plays, so the frame is a blank 1x1 texture.
        /// </summary>
        public Texture2D GetTexture()
        {
            if (blank == null)
            {
                blank = new Texture2D(null, 1, 1);
            }
            return blank;
        }
    }
}
