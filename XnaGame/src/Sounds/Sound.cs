using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace XnaGame.Sounds
{
    /// <summary>
    /// Represents any sound with in the game. There are special rules implies to certain types
    /// of wave banks.
    /// </summary>
    public class Sound
    {
        /// <summary>
        /// The cue name is kept because an XACT cue cannot be replayed once stopped, so a fresh cue
        /// is fetched from the bank for every play.
        /// </summary>
        private string _cuename;
        private Cue _cue;

        public Cue Cue
        {
            get
            {
                return _cue;
            }
        }
        /// <summary>
        /// A sound is registered on its first Play and is never removed here, so pause and resume
        /// reach every sound ever played.
        /// </summary>
        public static List<Sound> CurrentSounds = new List<Sound>();
        public static SoundBank SoundBank;

        public bool IsPlaying
        {
            get
            {
                if (_cue == null)
                    return false;

                return _cue.IsPlaying;
            }
        }

        public static void ResumeAllSounds()
        {
            for (int i = 0; i < CurrentSounds.Count; i++)
            {
                Sound s = CurrentSounds[i];

                // Only paused cues are resumed, so sounds that were already stopped or finished
                // stay silent.
                if (s.SafeToResume)
                {
                    s._cue.Resume();
                }
            }
        }

        public static void PauseAllSounds()
        {
            for (int i = 0; i < CurrentSounds.Count; i++)
            {
                Sound s = CurrentSounds[i];

                if (s.SafeToPause)
                {
                    s._cue.Pause();
                }
            }
        }

        public void Play()
        {
            // On the first Play the sound registers itself. After that, every Play fetches a new
            // cue; a cue that is still playing is stopped immediately first, so the sound restarts
            // instead of overlapping, and the old cue is disposed.
            if (!CurrentSounds.Contains(this))
            {
                CurrentSounds.Add(this);
                _cue = SoundBank.GetCue(_cuename);
                _cue.Play();
                return;
            }

            if (_cue.IsPlaying)
            {
                _cue.Stop(AudioStopOptions.Immediate);
                _cue.Dispose();
                _cue = SoundBank.GetCue(_cuename);
                _cue.Play();
                return;
            }
            _cue.Dispose();
            _cue = SoundBank.GetCue(_cuename);
            _cue.Play();
        }
        public void Stop()
        {
            if (_cue != null && !_cue.IsStopped)
                _cue.Stop(AudioStopOptions.Immediate);
        }

        public bool FinishedPlaying
        {
            get
            {
                // Before the first Play no cue exists yet, and nothing has finished. SafeToResume
                // and SafeToPause below are read only for sounds that have played.
                if (_cue == null)
                    return false;

                return _cue.IsStopped;
            }
        }

        public bool SafeToResume
        {
            get
            {
                return _cue.IsPaused;
            }
        }

        public bool SafeToPause
        {
            get
            {
                return _cue.IsPlaying;
            }
        }

        public Sound(string cuename)
        {
            _cuename = cuename;
        }
    }
}
