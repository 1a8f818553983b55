/*
 * Defines a triangle as a Polygon whose Points array holds the three given vertices in the order
 * passed.
 */
using UnityEngine;

namespace polygon_geometry
{
    /// <summary>
    ///  2D polygon with 3 points
    /// </summary>
    public class Triangle : Polygon
    {
        /// <summary>
        /// create a new triangle
        /// </summary>
        public Triangle( Vector2 p0, Vector2 p1, Vector2 p2)
        {
            Points = new Vector2[3];
            Points[0] = p0;
            Points[1] = p1;
            Points[2] = p2;
        }
    }
}
