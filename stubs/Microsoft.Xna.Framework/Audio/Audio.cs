// Stand-in for XNA Framework 3.1's XACT audio: engine and banks check their files; cues print `sound <cue>`.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    public class AudioEngine
    {
        public AudioEngine(string settingsFile)
        {
            Find(settingsFile);
        }

        /// <summary>Throws when the file, relative to the program's folder, is missing. It is not read.</summary>
        internal static void Find(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, path);
            if (!File.Exists(full))
                throw new FileNotFoundException("Could not find file " + path, full);
        }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
            AudioEngine.Find(nonStreamingWaveBankFilename);
        }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename)
        {
            AudioEngine.Find(filename);
        }

        public Cue GetCue(string name)
        {
            return new Cue(name);
        }
    }

    /// <summary>A cue plays from Play until stopped (no lengths are known); a paused cue is still playing.</summary>
    public sealed class Cue : IDisposable
    {
        private readonly string name;
        private bool played, paused, stopped;

        internal Cue(string name)
        {
            this.name = name;
        }

        public bool IsPlaying { get { return played && !stopped; } }
        public bool IsPaused { get { return paused; } }
        public bool IsStopped { get { return stopped; } }

        public void Play()
        {
            Console.WriteLine("sound " + name);
            played = true;
        }

        public void Pause()
        {
            paused = IsPlaying;
        }

        public void Resume()
        {
            paused = false;
        }

        public void Stop(AudioStopOptions options)
        {
            stopped = true;
            paused = false;
        }

        // A disposed cue is stopped for good.
        public void Dispose()
        {
            Stop(AudioStopOptions.Immediate);
        }
    }

    public enum AudioStopOptions
    {
        AsAuthored,
        Immediate
    }
}
