// Stand-in for XNA Framework 3.1's media player: Play prints `music <asset>`; the state follows the calls.
using System;

namespace Microsoft.Xna.Framework.Media
{
    /// <summary>A song; Name is its asset name.</summary>
    public sealed class Song
    {
        internal Song(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public static class MediaPlayer
    {
        static MediaPlayer()
        {
            Reset();
        }

        public static MediaState State { get; private set; }
        public static bool IsRepeating { get; set; }
        public static float Volume { get; set; }

        public static void Play(Song song)
        {
            Console.WriteLine("music " + song.Name);
            State = MediaState.Playing;
        }

        public static void Pause()
        {
            if (State == MediaState.Playing)
                State = MediaState.Paused;
        }

        public static void Resume()
        {
            if (State == MediaState.Paused)
                State = MediaState.Playing;
        }

        public static void Stop()
        {
            State = MediaState.Stopped;
        }

        /// <summary>Stopped, not repeating, full volume.</summary>
        internal static void Reset()
        {
            State = MediaState.Stopped;
            IsRepeating = false;
            Volume = 1f;
        }
    }

    public enum MediaState
    {
        Stopped,
        Playing,
        Paused
    }
}
