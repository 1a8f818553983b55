/*
 * Builds a mask mesh from every PolygonCollider2D under APC2Ds. Each collider's points are moved
 * into this object's local space, triangulated, and the triangle corners are matched back to a
 * shared vertex list by value. The combined vertices and indices are then assigned to this
 * object's MeshFilter.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
    public class MeshSpriteMask : MonoBehaviour
    {
        // parent object has to have PolygonCollider2D components
        public GameObject APC2Ds; // contains 2D colliders, subobject of sprite

        private PolygonCollider2D[] pc2ds;
        private polygon_geometry.Polygon[] polys;

        private int numpolys;

        private Mesh maskmesh;
        private Vector3[] vertices;
        /// <summary>
        /// Vertices from all polygons in collider order; a triangle index points into this list.
        /// </summary>
        private List<Vector2> vertices2D = new List<Vector2>();
        private List<int> trilist = new List<int>();

        public void CreateMesh()
        {
            vertices2D.Clear();
            trilist.Clear();
            pc2ds = APC2Ds.GetComponentsInChildren<PolygonCollider2D>(true);
            numpolys = pc2ds.Length;
            polys = new polygon_geometry.Polygon[numpolys];
            for (int i = 0; i < numpolys; i++)
            {
                polys[i] = new polygon_geometry.Polygon(pc2ds[i].points);
                // Points are rewritten into local space before triangulation, so the triangles
                // carry the same coordinates that were stored in vertices2D.
                CopyPoints(i);
                List<polygon_geometry.Triangle> tris = polys[i].Triangulate();
                for(int j = 0, jmax = tris.Count; j < jmax; j++)
                    for(int k = 0; k < 3; k++)
                        trilist.Add(FindVertexInd(tris[j].Points[k]));
            }
            ConvertVertices();
            maskmesh = new Mesh();
            maskmesh.vertices = vertices;
            maskmesh.triangles = trilist.ToArray();
            GetComponent<MeshFilter>().mesh = maskmesh;
        }

        void CopyPoints(int pind)
        {
            polygon_geometry.Polygon poly = polys[pind];
            int smax = poly.Points.Length;
            Vector3 awp;
            for (int jj = 0; jj < smax; jj++)
            {               
                // Collider point to world space through the collider's transform, then into this
                // mask's space; z is dropped.
                awp = transform.InverseTransformPoint(pc2ds[pind].transform.TransformPoint(pc2ds[pind].points[jj]));
                Vector2 proMeshPoint = new Vector2(awp.x, awp.y);                
                poly.Points[jj] = proMeshPoint;
                vertices2D.Add(proMeshPoint);
            }
        }

        int FindVertexInd(Vector2 v)
        {
            // Exact value match on the first occurrence, so equal points from two polygons share
            // one vertex; a point not in the list gives -1.
            return vertices2D.IndexOf(v);            
        }

        void ConvertVertices()
        {
            int c = vertices2D.Count;
            vertices = new Vector3[c];
            for (int i = 0; i < c; i++)
                vertices[i] = vertices2D[i];
        }
    }
}
