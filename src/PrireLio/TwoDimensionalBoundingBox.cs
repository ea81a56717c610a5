/*
 * Square bounds stored as a center and a half-width, with tests for point containment, box
 * overlap, and signed distance from a point. The Radius field applies along both axes.
 */
using System;

namespace PrireLio
{
    public class TwoDimensionalBoundingBox
    {
        public float X;
        public float Y;
        public float Radius;

        public TwoDimensionalBoundingBox(float centerX, float centerY, float radius)
        {
            this.X = centerX;
            this.Y = centerY;
            this.Radius = radius;
        }

        /// <summary>
        /// Min edges are inclusive and max edges exclusive. In a box at (0,0) with radius 1, the
        /// point (-1,0) is inside and (1,0) is not.
        /// </summary>
        public bool Intersects(float x, float y)
        {
            return x >= X - Radius && x < X + Radius && y >= Y - Radius && y < Y + Radius;
        }

        // Computes if the two bounding boxes intersect, adapted from here:
        // http://gamedev.stackexchange.com/questions/586/what-is-the-fastest-way-to-work-out-2d-bounding-box-intersection
        public bool Intersects(TwoDimensionalBoundingBox box)
        {
            float maxY = box.Y + box.Radius;
            float minY = box.Y - box.Radius;
            float maxX = box.X + box.Radius;
            float minX = box.X - box.Radius;

            float selfMaxX = X + Radius;
            float selfMinX = X - Radius;
            float selfMaxY = Y + Radius;
            float selfMinY = Y - Radius;

            // An edge of the other box lies within this span, with inclusive bounds. Touching
            // boxes such as (0,0,1) and (2,0,1) share x = 1 and count as intersecting.
            bool xEdgeWithin = (maxX <= selfMaxX && maxX >= selfMinX) || (minX <= selfMaxX && minX >= selfMinX);
            // Covers the case where this box's span lies entirely inside the other's, so neither
            // of the other box's edges falls within it.
            bool xSpanInside = (selfMaxX <= maxX && selfMinX >= minX);
            bool yEdgeWithin = (maxY <= selfMaxY && maxY >= selfMinY) || (minY <= selfMaxY && minY >= selfMinY);
            bool ySpanInside = (selfMinY >= minY && selfMaxY <= maxY);

            return (xEdgeWithin || xSpanInside) && (yEdgeWithin || ySpanInside);
        }

        // Calculates the signed distance between a point and the given bounds
        // Negative if inside the box, positive if outside the box, zero if on it
        public float BoundsDistance(float x, float y)
        {
            // Per-axis gap to the nearest edge, negative when the point lies between the edges.
            float xDist = Math.Abs(x - X) - Radius;
            float yDist = Math.Abs(y - Y) - Radius;

            // Outside on one axis only means the gap along that axis is the distance. In a box at
            // (0,0) with radius 1, the point (0,3) gives 2.
            if (yDist > 0 && xDist < 0)
            {
                return yDist;
            }

            if (yDist < 0 && xDist > 0)
            {
                return xDist;
            }

            // Inside means the nearest edge gives the least negative value. The point (0.5,0)
            // gives -0.5.
            if (yDist <= 0 && xDist <= 0)
            {
                return Math.Max(xDist, yDist);
            }

            // Outside on both axes gives the distance to the corner. The point (4,5) gives gaps 3
            // and 4, so 5.
            return (xDist.Sq() + yDist.Sq()).Sqrt();
        }

        public override string ToString()
        {
            return string.Format("[TwoDimensionalBoundingBox x={0}, y={1}, radius={2}]", X, Y, Radius);
        }
    }
}
