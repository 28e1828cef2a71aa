using System.Linq;
using Microsoft.Xna.Framework;

namespace XnaGame.Geometry
{
    public abstract class GeometryUtils
    {
        public static BoundingBox TransformBoundingBox(BoundingBox bounding, Matrix transform)
        {
            // Get transformed min and max.
            Vector3 min = Vector3.Transform(bounding.Min, transform);
            // Only the two corners are transformed. This is correct for translation and positive
            // scale, but a rotation or a mirroring can give a box that is too small or has min
            // greater than max.
            Vector3 max = Vector3.Transform(bounding.Max, transform);

            return new BoundingBox(min, max);
        }
    }
}
