// Stand-in for XNA Framework 3.1's avatars: description bytes, a fixed 71-bone skeleton, preset animations; drawing is recorded.
using System;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class AvatarDescription
    {
        const int DescriptionSize = 1021;
        static readonly Random random = new Random();

        public AvatarDescription(byte[] data)
        {
            Description = data;
        }

        public byte[] Description { get; private set; }

        /// <summary>Valid when the bytes have XNA's description size.</summary>
        public bool IsValid { get { return Description != null && Description.Length == DescriptionSize; } }

        public static AvatarDescription CreateRandom()
        {
            return Make(random);
        }

        /// <summary>The same gamertag always gets the same avatar.</summary>
        internal static AvatarDescription FromName(string gamertag)
        {
            int seed = 17;
            foreach (char c in gamertag)
                seed = seed * 31 + c;
            return Make(new Random(seed));
        }

        static AvatarDescription Make(Random r)
        {
            byte[] data = new byte[DescriptionSize];
            r.NextBytes(data);
            return new AvatarDescription(data);
        }
    }

    public enum AvatarBone
    {
        Root = 0,
    }

    public enum AvatarAnimationPreset
    {
        Celebrate, Cheer5, MaleAngry, Stand0,
    }

    public struct AvatarExpression
    {
    }

    public class AvatarRenderer
    {
        public const int NumBones = 71;

        /// <summary>
        /// Root, spine, legs, neck and head, arms to the wrists (21 left, 22 right), the fingers of
        /// each hand (right 27-31, 37-41, 47-51; left 32-36, 42-46, 52-56), then hand, face and toe bones.
        /// </summary>
        static readonly ReadOnlyCollection<int> parentBones = new ReadOnlyCollection<int>(new int[] {
            -1, 0, 0, 0, 1, 2, 3, 4, 4, 4, 5, 6, 7, 8, 9, 10, 11, 12, 14, 13, 13, 17, 18, 13, 13, 13, 13,
            22, 22, 22, 22, 22, 21, 21, 21, 21, 21, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36,
            37, 38, 39, 40, 41, 42, 43, 44, 45, 46, 22, 21, 19, 20, 23, 24, 25, 26, 13, 13, 65, 66, 15, 16 });
        static readonly ReadOnlyCollection<Matrix> bindPose = MakeBindPose();

        static ReadOnlyCollection<Matrix> MakeBindPose()
        {
            Matrix[] pose = new Matrix[NumBones];
            for (int b = 0; b < NumBones; b++)
                pose[b] = Matrix.CreateTranslation(new Vector3((b % 3 - 1) * 0.05f, b == 0 ? 0 : 0.1f, 0));
            return new ReadOnlyCollection<Matrix>(pose);
        }

        public AvatarRenderer(AvatarDescription avatarDescription) { }

        public ReadOnlyCollection<int> ParentBones { get { return parentBones; } }

        /// <summary>Each bone a small translation from its parent.</summary>
        public ReadOnlyCollection<Matrix> BindPose { get { return bindPose; } }

        public bool IsLoaded { get { return true; } }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }

        /// <summary>Records `avatar x,y`: the World origin on the 1920x1080 frame.</summary>
        public void Draw(System.Collections.Generic.IList<Matrix> bones, AvatarExpression expression)
        {
            FrameRecord.Add("avatar " + FrameRecord.At(FrameRecord.ToScreen(new Vector3(World.M41, World.M42, World.M43), View, Projection)));
        }
    }

    public class AvatarAnimation
    {
        readonly AvatarAnimationPreset preset;
        readonly Matrix[] bones = new Matrix[AvatarRenderer.NumBones];
        TimeSpan position;

        public AvatarAnimation(AvatarAnimationPreset animationPreset)
        {
            preset = animationPreset;
            Length = TimeSpan.FromSeconds(2 + 0.5 * (int)preset);
            BoneTransforms = new ReadOnlyCollection<Matrix>(bones);
            Pose();
        }

        /// <summary>Fixed per preset: 2 s and up.</summary>
        public TimeSpan Length { get; private set; }

        public TimeSpan CurrentPosition
        {
            get { return position; }
            set { position = value; Pose(); }
        }

        public ReadOnlyCollection<Matrix> BoneTransforms { get; private set; }

        /// <summary>Moves on by elapsed: wraps when looping, else stops at either end.</summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            long t = position.Ticks + elapsedAnimationTime.Ticks, length = Length.Ticks;
            position = TimeSpan.FromTicks(loop ? (t % length + length) % length : Math.Max(0, Math.Min(t, length)));
            Pose();
        }

        /// <summary>Each bone swings a little about X, one cycle per Length, each bone in its own phase.</summary>
        void Pose()
        {
            double cycle = 2 * Math.PI * position.Ticks / Length.Ticks;
            for (int b = 0; b < bones.Length; b++)
                bones[b] = Matrix.CreateRotationX(0.1f * (float)Math.Sin(cycle + b + (int)preset));
        }
    }
}
