using System.Linq;
using Microsoft.Xna.Framework;

namespace XnaGame.Geometry
{
    public abstract class GeometryUtils
    {
        public static BoundingBox TransformBoundingBox(BoundingBox bounding, Matrix transform)
        {
            // All eight corners are transformed, so a rotation or a mirroring still gives a box
            // that encloses the whole transformed box.
            return BoundingBox.CreateFromPoints(bounding.GetCorners().Select(corner => Vector3.Transform(corner, transform)));
        }
    }
}
