using System.Text;

namespace ShatterGame
{
    /// <summary>
    /// The distortion techniques a Distorter can draw its model with.
    /// </summary>
    public static class DistortionObject
    {
        public enum DistortionTechnique
        {
            ZeroDisplacement
        }

        /// <summary>
        /// Gets the technique's name in words, e.g. "Zero Displacement".
        /// </summary>
        /// <param name="technique">The technique to name.</param>
        /// <returns>The name with a space before each inner capital.</returns>
        public static string GetDistortionTechniqueFriendlyName(DistortionTechnique technique)
        {
            string name = technique.ToString();
            StringBuilder friendly = new StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                if (i > 0 && char.IsUpper(name[i]))
                {
                    friendly.Append(' ');
                }
                friendly.Append(name[i]);
            }
            return friendly.ToString();
        }
    }
}
