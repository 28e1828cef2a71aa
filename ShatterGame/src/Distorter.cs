/*
 * Holds the settings for one distortion model: its name and loaded model, a world transform, a
 * distortion scale, a technique and a blur flag. ToString joins the technique's friendly name with
 * the model name, for example "<name> (ModelName), Blurred" when blur is on.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ShatterGame
{
    public class Distorter
    {
        public string ModelName = string.Empty;
        public Model Model;
        public float DistortionScale = 0.005f;
        public Matrix World = Matrix.Identity;
        public DistortionObject.DistortionTechnique Technique = DistortionObject.DistortionTechnique.ZeroDisplacement;
        public bool DistortionBlur;

        public override string ToString()
        {
            var name = DistortionObject.GetDistortionTechniqueFriendlyName(Technique) + " (" + ModelName + ")";
            if (DistortionBlur) name += ", Blurred";
            return name;
        }
    };
}
