/*
 * The part of Polygon that intersects two lines: the corners of the caliper rectangle in
 * FindBoundingRectangle are the meeting points of its consecutive, perpendicular sides.
 */
using UnityEngine;

namespace polygon_geometry
{
    public partial class Polygon
    {
        // Writes into result the point where the line through (x1,y1)-(x2,y2) meets the line
        // through (x3,y3)-(x4,y4).
        void FindIntersection(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4, ref Vector2 result)
        {
            float dx12 = x2 - x1;
            float dy12 = y2 - y1;
            float dx34 = x4 - x3;
            float dy34 = y4 - y3;
            float denominator = dy12 * dx34 - dx12 * dy34;
            float t = ((x1 - x3) * dy34 + (y3 - y1) * dx34) / denominator;
            result = new Vector2(x1 + dx12 * t, y1 + dy12 * t);
        }
    }
}
