// Replacement for the custom avatar animation code this game uses: a clip's data as read from its .xml file.
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CustomAnimations
{
    /// <summary>
    /// A custom avatar clip: its length and its keyframes, each a bone's local transform from its
    /// time on. Loaded with ContentManager.Load, which reads the XML with XmlSerializer.
    /// </summary>
    public class CustomAvatarAnimationData
    {
        /// <summary>Length of the clip in seconds.</summary>
        [XmlAttribute]
        public double Length;

        public List<Keyframe> Keyframes = new List<Keyframe>();

        public class Keyframe
        {
            /// <summary>Index of the bone, 0 to 70.</summary>
            [XmlAttribute]
            public int Bone;

            /// <summary>Time in seconds from the start of the clip.</summary>
            [XmlAttribute]
            public double Time;

            /// <summary>The bone's transform: 16 numbers, M11 to M44 row by row.</summary>
            [XmlAttribute]
            public float[] Transform;
        }
    }
}
