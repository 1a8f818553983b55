// Stand-in for TextMesh Pro (TMPro): text components that hold their string, colour (from Graphic)
// and margins. Nothing is drawn. bounds is an estimate of the laid-out text, not a measured mesh:
// each character is taken as 0.5 em wide and each line as 1.2 em high, with words wrapped to the
// rect width less the left and right margins.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public string text { get; set; } = string.Empty;
        public float fontSize { get; set; } = 36f;
        public Vector4 margin { get; set; }

        // Local-space box of the text (see the note at the top), centred on the pivot.
        public Bounds bounds
        {
            get
            {
                if (string.IsNullOrEmpty(text)) return new Bounds(Vector3.zero, Vector3.zero);
                float cw = fontSize * 0.5f, lh = fontSize * 1.2f;
                float avail = rectTransform.rect.width - margin.x - margin.z;
                int maxChars = avail > 0f ? Mathf.Max(1, (int)(avail / cw)) : int.MaxValue;
                int lines = 0, widest = 0;
                foreach (string para in text.Split('\n')) {
                    int len = 0;
                    foreach (string w in para.Split(' ')) {
                        if (len > 0 && len + 1 + w.Length > maxChars) { widest = Mathf.Max(widest, len); lines++; len = w.Length; }
                        else len += (len > 0 ? 1 : 0) + w.Length;
                    }
                    widest = Mathf.Max(widest, len); lines++;
                }
                return new Bounds(Vector3.zero, new Vector3(widest * cw, lines * lh, 0f));
            }
        }
    }

    // World-space text; in Unity it draws through a MeshRenderer on the same object.
    [RequireComponent(typeof(MeshRenderer))]
    public class TextMeshPro : TMP_Text { }

    // Text on a UI canvas.
    public class TextMeshProUGUI : TMP_Text { }
}
