/*
 * Holds a polygon as an array of vertices and answers geometric questions about it: signed and
 * absolute area, centroid, orientation, convexity, point containment by summed angles,
 * ear-clipping triangulation, and the smallest enclosing rectangle found with four rotating
 * calipers. Every query reads Points directly, with the last vertex joined back to the first.
 * Triangulate clips ears from a private clockwise copy, so the caller's array keeps its order and
 * length. FindSmallestBoundingRectangle works through shared fields (ControlPoints, NumPoints,
 * m_CurrentControlPoint and the area and rectangle pairs), which ResetBoundingRect must set up
 * before any CheckNextRectangle step.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace polygon_geometry
{
    public partial class Polygon
    {
        public Vector2[] Points;
        /// <summary>
        /// Vertex indices of the four calipers; slot k's supporting line runs along the polygon
        /// rotated by k quarter turns from slot 0's direction.
        /// </summary>
        int[] ControlPoints = new int[4];
        /// <summary>
        /// Copy of Points.Length taken in ResetBoundingRect, so the caliper code indexes modulo
        /// this value.
        /// </summary>
        int NumPoints;
        /// <summary>
        /// One flag per vertex, set whenever the edge starting at that vertex becomes the edge that
        /// defines a rectangle.
        /// </summary>
        bool[] m_EdgeChecked;

        /// <summary>
        /// Each FindBoundingRectangle call allocates a fresh array here, so BestRectangle keeps its
        /// corners when later rectangles are built.
        /// </summary>
        Vector2[] CurrentRectangle;
        Vector2[] BestRectangle;
        int m_CurrentControlPoint = -1;
        /// <summary>
        /// Starting at float.MaxValue means the first rectangle measured always becomes the best
        /// one.
        /// </summary>
        float CurrentArea = float.MaxValue;
        float BestArea = float.MaxValue;

        public Polygon()
        {
        }

        public Polygon( Vector2[] points )
        {
            // Keeps the caller's array itself, so OrientPolygonClockwise on this instance reverses
            // the caller's vertices too.
            Points = points;
        }

        public Vector2 FindCentroid()
        {
            // formula from 
            // http://mathworld.wolfram.com/Centroid.html
            int n = Points.Length;
            // Padded copy with the first vertex repeated at the end, so P[i+1] closes the last
            // edge without modulo.
            Vector2[] P = new Vector2 [n+1];
            Points.CopyTo( P, 0 );
            P[n] = Points[0];

            float Cx = 0f;
            float Cy = 0f;
            for ( int i = 0; i < n; i++ )
            {
                // Twice the signed area of the triangle formed by the origin and edge i; it
                // weights that edge's contribution to each coordinate.
                float Factor = P[i].x * P[i+1].y - P[i+1].x * P[i].y;
                Cx += (P[i].x + P[i+1].x) * Factor;
                Cy += (P[i].y + P[i+1].y) * Factor;
            }

            // A is the unsigned area. For (0,0),(2,0),(0,2) the factors are 0, 4 and 0, so Cx = Cy
            // = 8 / (6*2) ≈ 0.667.
            float A = PolygonArea();
            Cx /= 6f * A;
            Cy /= 6f * A;
            // Both coordinates are negated when SignedPolygonArea is positive, because the sums
            // then carry the opposite sign to A.
            if ( SignedPolygonArea() > 0f )
            {
                Cx = -Cx;
                Cy = -Cy;
            }

            return new Vector2( Cx, Cy );
        }

        public bool PointInPolygon( float X, float Y )
        {
            // n is the last index. The edge from the last vertex back to vertex 0 is measured
            // first, then each consecutive edge.
            int n = Points.Length - 1;
            // Each term is the signed angle that an edge subtends as seen from (X,Y). The sum is
            // near ±2π when the point is inside and near 0 when it is outside.
            float Angle = GetAngle( Points[n].x, Points[n].y, X, Y, Points[0].x, Points[0].y );
            for ( int i = 0; i < n; i++ )
            {
                Angle += GetAngle( Points[i].x, Points[i].y, X, Y, Points[i+1].x, Points[i+1].y );
            }
            // A small tolerance absorbs float error in an outside sum, which should cancel to
            // zero.
            return ( Mathf.Abs( Angle ) > 0.000001f );
        }

        public bool PolygonIsOrientedClockwise()
        {
            // The sign alone decides the answer: (0,0),(1,0),(1,1),(0,1) sums to -1 in
            // SignedPolygonArea, so that order counts as clockwise here.
            return ( SignedPolygonArea() < 0f ) ;
        }

        void OrientPolygonClockwise()
        {
            // Reverses in place. Triangulate calls this only on its own copy.
            if ( !PolygonIsOrientedClockwise() )
                System.Array.Reverse( Points );
        }

        public float PolygonArea()
        {
            return Math.Abs( SignedPolygonArea() );
        }

        float SignedPolygonArea()
        {
            // http://mathworld.wolfram.com/PolygonArea.html
            int n = Points.Length;
            // Same closing copy as in FindCentroid.
            Vector2[] P = new Vector2 [n+1];
            Points.CopyTo( P, 0 );
            P[n] = Points[0];
            float Area = 0f;
            for ( int i = 0; i < n; i++ )
            {
                // Trapezoid rule: the width of each edge times its mean height. For the unit
                // square listed above, only the edge (1,1)→(0,1) adds anything: (0-1)*(1+1)/2 =
                // -1.
                Area += ( P[i+1].x - P[i].x ) * ( P[i+1].y + P[i].y ) / 2f;
            }
            return Area;
        }
        public bool PolygonIsConvex()
        {
            bool SignIsPositive = false;
            bool SignIsNegative = false;
            int n = Points.Length;
            int m, o;
            // For each vertex triple (i, i+1, i+2) with wrap-around, the sign of the turn is
            // recorded; collinear triples give 0 and add no sign.
            for ( int i = 0; i < n; i++ )
            {
                m = (i+1) % n;
                o = (m+1) % n;
                float CrossProduct = CrossProductLength( Points[i].x, Points[i].y, Points[m].x, Points[m].y, Points[o].x, Points[o].y );
                if ( CrossProduct < 0 )
                    SignIsNegative = true;
                else if ( CrossProduct > 0 )
                    SignIsPositive = true;
                // Turns of both signs mean the polygon is not convex, so the scan stops at the
                // first mix.
                if ( SignIsPositive && SignIsNegative )
                    return false;
            }
            // Also returned when there are fewer than three points or all points are collinear,
            // because then no sign was ever recorded.
            return true;
        }

        /// <summary>
        /// Z component of BA × BC, with B as the shared vertex; its sign tells which way the path
        /// A→B→C turns.
        /// </summary>
        public static float CrossProductLength( float Ax, float Ay, float Bx, float By, float Cx, float Cy )
        {
            float BAx = Ax - Bx;
            float BAy = Ay - By;
            float BCx = Cx - Bx;
            float BCy = Cy - By;
            return (BAx * BCy - BAy * BCx);
        }

        /// <summary>
        /// BA · BC around the same vertex B; it supplies the cosine part for GetAngle.
        /// </summary>
        static float DotProduct( float Ax, float Ay, float Bx, float By, float Cx, float Cy )
        {
            float BAx = Ax - Bx;
            float BAy = Ay - By;
            float BCx = Cx - Bx;
            float BCy = Cy - By;
            return (BAx * BCx + BAy * BCy);
        }

        /// <summary>
        /// Atan2 of the cross and dot products gives the signed angle from BA to BC in (-π, π].
        /// </summary>
        public static float GetAngle( float Ax, float Ay, float Bx, float By, float Cx, float Cy )
        {
            float dot_product = DotProduct( Ax, Ay, Bx, By, Cx, Cy );
            float cross_product = CrossProductLength( Ax, Ay, Bx, By, Cx, Cy );
            return (float)Math.Atan2( cross_product, dot_product );
        }

        void FindEar( ref int A, ref int B, ref int C )
        {
            int n = Points.Length;
            // Tries each consecutive triple in order and returns the first ear. When no triple
            // qualifies, the loop ends with A equal to n.
            for ( A = 0; A < n; A++ )
            {
                B = (A+1) % n;
                C = (B+1) % n;
                if ( FormsEar( Points, A, B, C ) )
                    return;
            }
        }

        private static bool FormsEar( Vector2[] points, int A, int B, int C )
        {
            // With clockwise vertices, a positive angle at B marks a reflex corner, which cannot
            // be an ear.
            if ( GetAngle( points[A].x, points[A].y, points[B].x, points[B].y, points[C].x, points[C].y ) > 0f )
                return false;
            Triangle triangle = new Triangle( points[A], points[B], points[C] );
            // The triangle is an ear only if no other vertex lies inside it.
            for ( int i = 0; i < points.Length; i++ )
            {
                if ( i != A && i != B && i != C && triangle.PointInPolygon( points[i].x, points[i].y ) )
                    return false;
            }
            return true;
        }

        void RemoveEar( List<Triangle> triangles )
        {
            int A = 0;
            int B = 0;
            int C = 0;
            FindEar( ref A, ref B, ref C );
            // B is the ear's tip. Dropping it leaves a polygon with one fewer vertex and edge A→C.
            triangles.Add( new Triangle( Points[A], Points[B], Points[C] ) );
            RemovePointFromArray( B );
        }

        void RemovePointFromArray( int target )
        {
            // New array without one index: with 5 points and target 2, elements 0–1 are copied as
            // they are and elements 3–4 move to slots 2–3.
            Vector2[] dst = new Vector2[ Points.Length - 1 ];
            System.Array.Copy( Points, 0, dst, 0, target );
            System.Array.Copy( Points, target + 1, dst, target, Points.Length - target - 1 );
            Points = dst;
        }

        public List<Triangle> Triangulate()
        {
            // Works on a copy so that removing ears never changes this instance's Points.
            Vector2[] local_points = new Vector2[ Points.Length ];
            System.Array.Copy( Points, local_points, Points.Length );
            Polygon local_polygon = new Polygon( local_points );
            // FormsEar's reflex test assumes clockwise order, so orientation is fixed first.
            local_polygon.OrientPolygonClockwise();
            List<Triangle> triangles = new List<Triangle>();
            // Each pass removes one vertex and adds one triangle, so n vertices give n-2
            // triangles; a pentagon yields three.
            while ( local_polygon.Points.Length > 3 )
                local_polygon.RemoveEar( triangles );
            triangles.Add( new Triangle( local_polygon.Points[0],
                local_polygon.Points[1], local_polygon.Points[2] ) );
            return triangles;
        }

        void ResetBoundingRect()
        {
            // Must run before any CheckNextRectangle step: it caches the count, places the
            // calipers, clears the best area and measures the first rectangle.
            NumPoints = Points.Length;
            FindInitialControlPoints();
            m_EdgeChecked = new bool[NumPoints];
            // The first rectangle is built from the edge at caliper 1, which
            // CheckInitialControlPoints leaves at the starting vertex i.
            m_CurrentControlPoint = 1;
            BestArea = float.MaxValue;
            FindBoundingRectangle();
            m_EdgeChecked[ControlPoints[m_CurrentControlPoint]] = true;
        }

        void FindInitialControlPoints()
        {
            // Tries each vertex as the starting edge until one yields usable calipers. If none
            // does, the indices from the last attempt stay in place.
            for ( int i = 0; i < NumPoints; i++ )
                if ( CheckInitialControlPoints( i ) )
                    break;
        }

        bool CheckInitialControlPoints( int i )
        {
            // this method is much more complicated in the paper, but this worked for me
            float dx, dy, dot;
            // (dx,dy) is the reference direction, the edge from i to i+1. Every caliper starts at
            // i, so slot 1 keeps i.
            int ip1 = (i+1) % NumPoints;
            dx = Points[ip1].x - Points[i].x;
            dy = Points[ip1].y - Points[i].y;
            for ( int j = 0; j < 4; j++ )
                ControlPoints[j] = i;
            // look for t0 by searching from i down to i+1
            for ( int j = 1; j < NumPoints; j++ )
            {
                // Walks edges backwards from i. The first edge pointing against the reference
                // (negative dot) marks caliper 0 at that edge's end vertex.
                int tt0 = (i - j + NumPoints) % NumPoints;
                int ttp1 = (tt0+1) % NumPoints;
                float dxp = Points[ttp1].x - Points[tt0].x;
                float dyp = Points[ttp1].y - Points[tt0].y;
                dot = dx*dxp + dy*dyp;
                if ( dot < 0f )
                {
                    ControlPoints[0] = ttp1; 
                    break;
                }
            }
            // No opposing edge found going back from i, so this vertex cannot start the calipers.
            if ( ControlPoints[0] == i )
                return false;
            
            // look for t2 by searching from i up to i-1
            for ( int j = 1; j < NumPoints; j++ )
            {
                // Walks forward. The first edge not pointing with the reference (dot ≤ 0) puts
                // caliper 2 at its start vertex.
                int tt0 = (i + j) % NumPoints;
                int ttp1 = (tt0+1) % NumPoints;
                float dxp = Points[ttp1].x - Points[tt0].x;
                float dyp = Points[ttp1].y - Points[tt0].y;
                dot = dx*dxp + dy*dyp;
                if ( dot <= 0f )
                {
                    ControlPoints[2] = tt0; 
                    break;
                }
            }            
            // No such edge found going forward from i, so this vertex cannot start the calipers.
            if ( ControlPoints[2] == i )
                return false;
            
            // recalc dx dy perpendicular to the current line
            i = ControlPoints[2] - 1; 
            // The reference turns a quarter turn, (dx,dy) → (dy,-dx). With i = t2-1 and j starting
            // at 1, the first edge tested starts at t2; when t2 is 0, i is -1 and j = 1 still
            // gives index 0.
            float tmp = dx;
            dx = dy; dy = -tmp;

            // look for t3 by searching from t2-1 onwards
            for ( int j = 1; j < NumPoints; j++ )
            {
                int tt0 = (i + j) % NumPoints;
                int ttp1 = (tt0+1) % NumPoints;
                float dxp = Points[ttp1].x - Points[tt0].x;
                float dyp = Points[ttp1].y - Points[tt0].y;
                dot = dx*dxp + dy*dyp;
                if ( dot <= 0f )
                {
                    ControlPoints[3] = tt0; 
                    break;
                }
            }            
            if ( ControlPoints[0] == i )
                return false;
            // All three searches found their vertices.
            return true;
        }

        void CheckNextRectangle()
        {
            // Moves the caliper chosen in the previous step forward one vertex, wrapping at
            // NumPoints.
            if ( m_CurrentControlPoint >= 0 )
                ControlPoints[m_CurrentControlPoint] = (ControlPoints[m_CurrentControlPoint]+1) % NumPoints;
            float dx0, dy0, dx1, dy1, dx2, dy2, dx3, dy3;
            FindDxDy( out dx0, out dy0, ControlPoints[0] );
            FindDxDy( out dx1, out dy1, ControlPoints[1] );
            FindDxDy( out dx2, out dy2, ControlPoints[2] );
            FindDxDy( out dx3, out dy3, ControlPoints[3] );
            // Each caliper's edge is turned back by its own quarter turns so that all four can be
            // compared in caliper 0's frame: slot 1 is turned by (-dy,dx), slot 2 is negated, slot
            // 3 is turned by (dy,-dx).
            float fAngle0 = dx0, fAngle1 = dy0; // (1,0) direction
            float fAngle2 = -dy1, fAngle3 = dx1; // (0,1) direction
            float fAngle4 = -dx2, fAngle5 = -dy2; // (-1,0) direction
            float fAngle6 = dy3, fAngle7 = -dx3; // (0,-1) direction
            float fCompare = fAngle0, fVmin = fAngle1;
            int iIndex = 0;
            // a*vmin < compare*b means the cross product of the current pick with the candidate is
            // positive, so the candidate replaces the pick. On ties the lower index stays.
            if (fAngle2*fVmin < fCompare*fAngle3)
            {
                fCompare = fAngle2;
                fVmin = fAngle3;
                iIndex = 1;
            }
            if (fAngle4*fVmin < fCompare*fAngle5)
            {
                fCompare = fAngle4;
                fVmin = fAngle5;
                iIndex = 2;
            }
            if (fAngle6*fVmin < fCompare*fAngle7)
            {
                fCompare = fAngle6;
                fVmin = fAngle7;
                iIndex = 3;
            }
            // The winning caliper's edge sets the next rectangle's orientation.
            m_CurrentControlPoint = iIndex;
            m_EdgeChecked[ControlPoints[m_CurrentControlPoint]] = true;
            FindBoundingRectangle();
        }

        // February 1999. "Calculating the Minimum Bounding Rectangle".
        void FindBoundingRectangle()
        {
            // Takes the edge leaving the current caliper's vertex as the direction for this
            // rectangle.
            int i = ControlPoints[m_CurrentControlPoint];
            int ip1 = (i+1) % NumPoints;
            float dx = Points[ip1].x - Points[i].x;
            float dy = Points[ip1].y - Points[i].y;
            switch( m_CurrentControlPoint )
            {
                case 0: break; // leave as is
                case 1: 
                    float tmp = dx;
                    dx = -dy;
                    dy = tmp;
                    break;
                case 2:
                    dx = -dx;
                    dy = -dy; break;
                case 3:
                    float tmpm = dx;
                    dx = dy;
                    dy = -tmpm;
                    break;
            }
            // (t0x,t0y) + U0 * (1,0)
            float t0x = Points[ControlPoints[0]].x;
            float t0y = Points[ControlPoints[0]].y;
            // The four lines pass through the caliper vertices with directions U0, its
            // perpendicular (dy,-dx), and the negatives of both, so opposite sides are parallel.
            float U0x = dx; 
            float U0y = dy;

            // (t1x,t1y) + U1 * (0,1)
            float t1x = Points[ControlPoints[1]].x;
            float t1y = Points[ControlPoints[1]].y;
            float U1x = dy; 
            float U1y = -dx;

            // (t2x,t2y) + U2 * (1,0)
            float t2x = Points[ControlPoints[2]].x;
            float t2y = Points[ControlPoints[2]].y;
            float U2x = -dx; 
            float U2y = -dy;

            // (t3x,t3y) + U3 * (0,1)
            float t3x = Points[ControlPoints[3]].x;
            float t3y = Points[ControlPoints[3]].y;
            float U3x = -dy; 
            float U3y = dx;
            CurrentRectangle = new Vector2[ 4 ]; 
            // (x0,y0) = line0:line1
            FindIntersection( t0x, t0y, t0x+U0x, t0y+U0y, t1x, t1y, t1x+U1x, t1y+U1y, ref CurrentRectangle[0] );
            // (x1,y1) = line1:line2
            FindIntersection( t1x, t1y, t1x+U1x, t1y+U1y, t2x, t2y, t2x+U2x, t2y+U2y, ref CurrentRectangle[1] );
            // (x2,y2) = line2:line3
            FindIntersection( t2x, t2y, t2x+U2x, t2y+U2y, t3x, t3y, t3x+U3x, t3y+U3y, ref CurrentRectangle[2] );
            // (x3,y3) = line3:line0
            FindIntersection( t3x, t3y, t3x+U3x, t3y+U3y, t0x, t0y, t0x+U0x, t0y+U0y, ref CurrentRectangle[3] );
            // The side lengths are the distances corner0–corner1 and corner1–corner2, and their
            // product is the area.
            float dux = CurrentRectangle[0].x - CurrentRectangle[1].x;
            float duy = CurrentRectangle[0].y - CurrentRectangle[1].y;
            float du = (float)Math.Sqrt(dux*dux + duy*duy);
            float dvx = CurrentRectangle[1].x - CurrentRectangle[2].x;
            float dvy = CurrentRectangle[1].y - CurrentRectangle[2].y;
            float dv = (float)Math.Sqrt( dvx*dvx + dvy*dvy );
            CurrentArea = du*dv;
            // Only strictly smaller areas replace the best, so among equal areas the first
            // rectangle is kept.
            if( CurrentArea < BestArea )
            {
                BestArea = CurrentArea;
                BestRectangle = CurrentRectangle;
            }
        }

        void FindDxDy( out float dx, out float dy, int i )
        {
            // Edge vector from vertex i to the next vertex, with wrap-around.
            int ip1 = (i+1) % NumPoints;
            dx = Points[ip1].x - Points[i].x;
            dy = Points[ip1].y - Points[i].y;
        }

        public Vector2[] FindSmallestBoundingRectangle()
        {
            ResetBoundingRect();
            // One step per vertex, each advancing a single caliper by one vertex.
            for( int i = 0; i < Points.Length; i++ )
                CheckNextRectangle();
            return BestRectangle;
        }
    }
}
