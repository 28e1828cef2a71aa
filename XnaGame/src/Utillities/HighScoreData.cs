using System;
using System.Xml.Serialization;
#if XBOX
using Microsoft.Xna.Framework.GamerServices;
#endif

namespace XnaGame.Utillities
{
    //reasons for awkward arrays is because of the xml serializer and it is more concise to have three
    //liner-like arrays.

    /// <summary>
    /// Keeps track of highscores to be written out to a single file managed by the game world.
    /// </summary>
    [Serializable]
    public struct HighScoreData
    {
        public string[] PlayerName;
        public int[] Score;
        public int[] Level;

        public int Count;

        public HighScoreData(int count)
        {
            PlayerName = new string[count];
            Score = new int[count];
            Level = new int[count];

            Count = count;
        }
    }
}
