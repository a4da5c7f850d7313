/*
 * Loads an XACT audio engine and two wave/sound bank pairs, one for ambience and one for effects,
 * then plays named cues from them on request. Most play methods keep the latest cue in a field so
 * a later call can stop it. Spraying is a start cue plus a looping cue, ended by an end cue, with
 * loudness set through the "Spray" category. Music also comes from the FX bank. 3D ambience shares
 * one listener and one emitter, which are positioned before each cue is placed.
 */
namespace BelneRix
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using System;

    public class Audio
    {
        public interface IAudioEmitter
        {
            Vector3 Position { get; }
            Vector3 Forward { get; }
            Vector3 Up { get; }
            Vector3 Velocity { get; }
        }

        /// <summary>
        /// Created first, because every bank constructor below takes this engine.
        /// </summary>
        private AudioEngine audioEngine;
        private WaveBank AmbienceWaveBank;
        private SoundBank AmbienceSoundBank;
        private Cue AmbienceCue;

        private WaveBank FXWaveBank;
        private SoundBank FXSoundBank;
        private Cue FXCue;

        private Cue Music;
        private Cue paintStart;
        private Cue paintEnd;
        private Cue paintLoop;

        public Cue Cue;
        public IAudioEmitter Emitter;

        private AudioEmitter emitter = new AudioEmitter();
        private AudioListener listner = new AudioListener();

        public Audio()
        {
            audioEngine = new AudioEngine("Content\\audio.xgs");

            AmbienceWaveBank = new WaveBank(audioEngine, "Content\\Ambient.xwb");
            AmbienceSoundBank = new SoundBank(audioEngine, "Content\\Ambient.xsb");

            FXWaveBank = new WaveBank(audioEngine, "Content\\FX.xwb");
            FXSoundBank = new SoundBank(audioEngine, "Content\\FX.xsb");


        }

        /// <summary>
        /// Passing the cue by ref gives the caller a handle it can later hand to StopFX.
        /// </summary>
        public void PlayFX(ref Cue cue, String sound)
        {
            cue = FXSoundBank.GetCue(sound);
            cue.Play();
        }

        /// <summary>
        /// Stops the cue this class last stored before replacing it, so cues started through this
        /// overload do not overlap.
        /// </summary>
        public void PlayFX(String sound, bool stop)
        {
            if (FXCue != null)
                FXCue.Stop(AudioStopOptions.AsAuthored);
            FXCue = FXSoundBank.GetCue(sound);
            FXCue.Play();
        }

        public void UpdateEarPos(Vector3 position)
        {
            listner.Position = position;
        }

        public void UpdateBuzzPos(Vector3 position)
        {
            emitter.Position = position;
        }

        /// <summary>
        /// Both positions are written before Apply3D so the new cue is placed from this call's ear
        /// and spawn points.
        /// </summary>
        public void Play3DAmbient(String sound, Vector3 earPos, Vector3 spawnPos)
        {
            listner.Position = earPos;
            emitter.Position = spawnPos;
            AmbienceCue = AmbienceSoundBank.GetCue(sound);
            // Called before Play so the cue starts already positioned.
            AmbienceCue.Apply3D(listner, emitter);
            AmbienceCue.Play();
        }

        public void StartMusic()
        {
            Music = FXSoundBank.GetCue("loop02");
            Music.Play();
        }

        public void StopMusic()
        {
            if (Music != null) Music.Stop(AudioStopOptions.AsAuthored);
        }

        public void StopFX(Cue cue)
        {
            if (cue != null) cue.Stop(AudioStopOptions.AsAuthored);
        }

        /// <summary>
        /// Unlike the two-argument overload, the previous FXCue is overwritten without being
        /// stopped.
        /// </summary>
        public void PlayFX(String sound)
        {
            FXCue = FXSoundBank.GetCue(sound);
            FXCue.Play();
        }

        public void PlayAmbient(String sound)
        {
            AmbienceCue = AmbienceSoundBank.GetCue(sound);
            AmbienceCue.Play();
        }

        public void StartSpraying()
        {
            paintStart = FXSoundBank.GetCue("Can_Start_Spray");
            paintStart.Play();

            paintLoop = FXSoundBank.GetCue("Can_Loop_Spray");
            paintLoop.Play();
        }

        /// <summary>
        /// Affects every cue authored in the Spray category, not just the current loop.
        /// </summary>
        public void SetSprayVolume(float volume)
        {
            AudioCategory category = audioEngine.GetCategory("Spray");
            category.SetVolume(volume);
        }

        public void StopSpraying()
        {
            paintEnd = FXSoundBank.GetCue("Can_End_Spray");
            paintEnd.Play();
            // The null check lets this run even if StartSpraying never did.
            if (paintLoop != null) paintLoop.Stop(AudioStopOptions.AsAuthored);
        }
    }
}
