// Stand-in for the engine's textures and sprites: sizes, rectangles and pivots, no pixels.
// Texture2D.LoadImage reads the size from a PNG (IHDR) or JPEG (SOF) header.
namespace UnityEngine
{
    public class Texture : Object
    {
        protected int m_Width, m_Height;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            name = "";
            m_Width = width; m_Height = height;
        }

        // Takes the size of a PNG or JPEG image. On data that is neither, the texture becomes the
        // engine's 8x8 placeholder and false is returned.
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            int w, h;
            if (!ReadPngSize(data, out w, out h) && !ReadJpegSize(data, out w, out h))
            {
                m_Width = m_Height = 8;
                return false;
            }
            m_Width = w; m_Height = h;
            return true;
        }

        static int BigEndian(byte[] d, int at, int count)
        {
            int v = 0;
            for (int i = 0; i < count; i++) v = (v << 8) | d[at + i];
            return v;
        }

        // Signature, then the IHDR chunk: width and height as 4-byte big-endian numbers at 16 and 20.
        static bool ReadPngSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            byte[] sig = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (d == null || d.Length < 24) return false;
            for (int i = 0; i < 8; i++) if (d[i] != sig[i]) return false;
            if (d[12] != 'I' || d[13] != 'H' || d[14] != 'D' || d[15] != 'R') return false;
            w = BigEndian(d, 16, 4); h = BigEndian(d, 20, 4);
            return w > 0 && h > 0;
        }

        // Walks the JPEG segments to a start-of-frame marker (C0-CF except C4, C8, CC), which holds
        // precision, height and width.
        static bool ReadJpegSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
            int p = 2;
            while (p + 4 <= d.Length)
            {
                if (d[p] != 0xFF) return false;
                byte m = d[p + 1];
                if (m == 0xFF) { p++; continue; }
                if (m == 0xD8 || m == 0x01 || (m >= 0xD0 && m <= 0xD7)) { p += 2; continue; }
                int len = BigEndian(d, p + 2, 2);
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                {
                    if (p + 9 > d.Length) return false;
                    h = BigEndian(d, p + 5, 2); w = BigEndian(d, p + 7, 2);
                    return w > 0 && h > 0;
                }
                if (m == 0xD9 || m == 0xDA) return false;
                p += 2 + len;
            }
            return false;
        }
    }

    // A rectangle of a texture with a pivot. Create takes the pivot normalised to the rect; the
    // pivot property gives it in pixels. Local bounds: size rect.size / pixelsPerUnit, centred so
    // that the pivot sits at the origin.
    public class Sprite : Object
    {
        Texture2D m_Texture;
        Rect m_Rect;
        Vector2 m_Pivot;          // normalised
        float m_PixelsPerUnit;

        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { name = "", m_Texture = texture, m_Rect = rect, m_Pivot = pivot, m_PixelsPerUnit = pixelsPerUnit };
        }

        public Texture2D texture { get { return m_Texture; } }

        public Bounds bounds
        {
            get
            {
                float w = m_Rect.width / m_PixelsPerUnit, h = m_Rect.height / m_PixelsPerUnit;
                return new Bounds(new Vector3((0.5f - m_Pivot.x) * w, (0.5f - m_Pivot.y) * h, 0f), new Vector3(w, h, 0f));
            }
        }
    }
}
