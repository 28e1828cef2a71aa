// Replacement for the custom avatar animation code this game uses: plays a clip's keyframes on the 71 avatar bones.
using System;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace CustomAnimations
{
    /// <summary>
    /// One playing of a custom clip. Each bone holds the transform of its latest keyframe at or
    /// before CurrentPosition, and identity before its first keyframe.
    /// </summary>
    public class CustomAvatarAnimation
    {
        readonly CustomAvatarAnimationData _data;
        readonly Matrix[] _bones = new Matrix[AvatarRenderer.NumBones];
        TimeSpan _position;

        public CustomAvatarAnimation(CustomAvatarAnimationData data)
        {
            _data = data;
            Length = TimeSpan.FromSeconds(data.Length);
            BoneTransforms = new ReadOnlyCollection<Matrix>(_bones);
            Pose();
        }

        public TimeSpan Length { get; private set; }

        public TimeSpan CurrentPosition
        {
            get { return _position; }
            set { _position = value; Pose(); }
        }

        public ReadOnlyCollection<Matrix> BoneTransforms { get; private set; }

        /// <summary>Moves on by elapsed: wraps when looping, else stops at either end.</summary>
        public void Update(TimeSpan elapsed, bool loop)
        {
            long t = _position.Ticks + elapsed.Ticks, length = Length.Ticks;
            if (loop && length > 0)
                t = (t % length + length) % length;
            CurrentPosition = TimeSpan.FromTicks(Math.Max(0, Math.Min(t, length)));
        }

        void Pose()
        {
            double[] times = new double[_bones.Length];
            for (int b = 0; b < _bones.Length; b++)
            {
                _bones[b] = Matrix.Identity;
                times[b] = double.NegativeInfinity;
            }
            double now = _position.TotalSeconds;
            foreach (CustomAvatarAnimationData.Keyframe k in _data.Keyframes)
            {
                if (k.Time <= now && k.Time >= times[k.Bone])
                {
                    float[] m = k.Transform;
                    times[k.Bone] = k.Time;
                    _bones[k.Bone] = new Matrix
                    {
                        M11 = m[0], M12 = m[1], M13 = m[2], M14 = m[3],
                        M21 = m[4], M22 = m[5], M23 = m[6], M24 = m[7],
                        M31 = m[8], M32 = m[9], M33 = m[10], M34 = m[11],
                        M41 = m[12], M42 = m[13], M43 = m[14], M44 = m[15]
                    };
                }
            }
        }
    }
}
