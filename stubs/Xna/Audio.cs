// Stand-in for the XNA Framework 3.1: XACT audio. No sound files are read and nothing is heard: a cue
// that plays prints "frame N | sound: <cue name>"; stops, 3D positions and volumes are kept.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions { AsAuthored, Immediate }

    public class AudioEngine
    {
        Dictionary<string, AudioCategory> categories = new Dictionary<string, AudioCategory>();

        /// <summary>
        /// The settings file is ignored here, whereas XNA's AudioEngine loads the XACT project
        /// settings from it.
        /// </summary>
        public AudioEngine(string settingsFile) { }

        public AudioCategory GetCategory(string name)
        {
            AudioCategory category;
            if (!categories.TryGetValue(name, out category))
            {
                category = new AudioCategory();
                categories[name] = category;
            }
            return category;
        }
    }

    public class AudioCategory
    {
        float volume = 1;

        public void SetVolume(float volume) { this.volume = volume; }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename) { }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename) { }

        /// <summary>
        /// Any name gives a new cue here, whereas XNA's SoundBank takes its cues from the bank file
        /// it loaded.
        /// </summary>
        public Cue GetCue(string name)
        {
            return new Cue(name);
        }
    }

    public class AudioListener
    {
        public Vector3 Position { get; set; }
    }

    public class AudioEmitter
    {
        public Vector3 Position { get; set; }
    }

    public class Cue
    {
        internal Cue(string name) { Name = name; }

        public string Name { get; private set; }

        public void Play()
        {
            stopped = false;
            StandIn.Print("sound", Name);
        }

        bool stopped;
        AudioListener listener;
        AudioEmitter emitter;

        public void Stop(AudioStopOptions options)
        {
            stopped = true;
        }

        public void Apply3D(AudioListener listener, AudioEmitter emitter)
        {
            this.listener = listener;
            this.emitter = emitter;
        }
    }
}
