// A nine-sliced sprite: a 4x4-vertex mesh of Width x Height on this object's MeshFilter whose
// corners keep the texture's border sizes (texture pixels = mesh units) while the edges and the
// centre stretch. anchorX/anchorY place the origin (0: left/bottom edge at the origin, -0.5:
// centred, -1: right/top edge at the origin). Fader fades it through the MeshRenderer's material
// colour "_TintColor".
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class DKSlicedSprite : MonoBehaviour
{
    public Texture texture;
    public float Width = 100f;
    public float Height = 100f;
    public float anchorX = -0.5f;
    public float anchorY = -0.5f;

    public float borderLeft;
    public float borderRight;
    public float borderTop;
    public float borderBottom;

    void Start()
    {
        CreateSlicedMesh();
    }

    public void CreateSlicedMesh()
    {
        float x0 = anchorX * Width;
        float y0 = anchorY * Height;
        float[] xs = { x0, x0 + borderLeft, x0 + Width - borderRight, x0 + Width };
        float[] ys = { y0, y0 + borderBottom, y0 + Height - borderTop, y0 + Height };
        float[] us = { 0f, borderLeft / texture.width, 1f - borderRight / texture.width, 1f };
        float[] vs = { 0f, borderBottom / texture.height, 1f - borderTop / texture.height, 1f };

        Vector3[] vertices = new Vector3[16];
        Vector2[] uv = new Vector2[16];
        for (int j = 0; j < 4; j++)
        {
            for (int i = 0; i < 4; i++)
            {
                vertices[j * 4 + i] = new Vector3(xs[i], ys[j], 0f);
                uv[j * 4 + i] = new Vector2(us[i], vs[j]);
            }
        }

        // 9 quads, two clockwise triangles each
        int[] triangles = new int[54];
        int t = 0;
        for (int j = 0; j < 3; j++)
        {
            for (int i = 0; i < 3; i++)
            {
                int bl = j * 4 + i;
                int tl = bl + 4;
                triangles[t++] = bl;
                triangles[t++] = tl;
                triangles[t++] = tl + 1;
                triangles[t++] = bl;
                triangles[t++] = tl + 1;
                triangles[t++] = bl + 1;
            }
        }

        Mesh mesh = GetComponent<MeshFilter>().mesh;
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = triangles;
        mesh.RecalculateBounds();
    }
}
