/*
 * Shows a localized text bubble that sizes its sliced background to the text, sits beside an
 * anchor point and fades in. A Show overload sets the term, the tail style and the
 * click-to-continue flag, then resets phase. Update walks a per-frame phase machine: it resets the
 * text box, measures the width, measures the height and lays out for the anchor side, keeps the
 * bubble on screen and starts the fades, and finally activates GC.Instance.ctc once the fade ends.
 * Overloads taking a width and height skip measuring and start at the fade step. Hide cancels all
 * of this and returns phase to -1.
 */
using UnityEngine;
using TMPro;

namespace Game
{
    public class SpeechBubble : MonoBehaviour
    {
        public TextMeshPro tmptText;

        public I2.Loc.Localize loc;

        public float fadedur = 0.2f;

        public Fader fader;
        public Fader faderTailSpeech;
        public Fader faderTailThought;
        public Scaler scaler;

        public DKSlicedSprite dssBG;

        public SBANCHOR sbanchor = SBANCHOR.SBA_BOTTOM;

        /// <summary>
        /// Distance from the anchor point to the background; Show uses the larger thought value
        /// when its thought flag is set.
        /// </summary>
        private const float BGDISTSPEAK = 15f;
        private const float BGDISTTHINK = 25f;
        private float bgdist = BGDISTSPEAK;

        /// <summary>
        /// -1 is idle, 0 to 2 measure and lay out, 9 starts the fade, 10 waits for it and 11 is
        /// done; Update advances it.
        /// </summary>
        public int phase = -1;

        public float maxW = 500f;

        public GameObject goTailSpeech;
        public GameObject goTailThought;
        private GameObject goTail;

        private Fader faderTail;

        private Color textcolor;

        private float gptimer;

        private float defW;
        private float defH;

        private Vector3 cachedPosition;

        public enum SBANCHOR
        {
            SBA_LEFT,
            SBA_TOP,
            SBA_RIGHT,
            SBA_BOTTOM
        }

        void Awake()
        {
            loc = tmptText.GetComponent<I2.Loc.Localize>();

            // Default size as authored, with the width at least 100; phases 1 and 2 use both
            // values as lower bounds.
            defW = Mathf.Max(dssBG.Width, 100f);
            defH = dssBG.Height;
            tmptText.rectTransform.sizeDelta = new Vector2(maxW, defH);
            tmptText.margin = new Vector4(10f, 10f, 10f, 10f);

            // Phase 0 restores this position, undoing any shift made by ConstrainToScreen on an
            // earlier show.
            cachedPosition = transform.localPosition;

            System.Collections.Generic.List<GameObject> fglist;
            // Copies the fader's objects and adds the background and the text once each, so one
            // fader fades the whole bubble; SetupArrays must run after the reassignment.
            if (fader.objs == null)
            {
                fglist = new System.Collections.Generic.List<GameObject>();
            }
            else
            {
                fglist = new System.Collections.Generic.List<GameObject>(fader.objs);
            }
            if (!fglist.Contains(dssBG.gameObject))
            {
                fglist.Add(dssBG.gameObject);
            }
            if (!fglist.Contains(tmptText.gameObject))
            {
                fglist.Add(tmptText.gameObject);
            }

            fader.objs = fglist.ToArray();
            fader.SetupArrays();

            // The speech tail is used until a Show with the thought flag selects the other tail.
            goTail = goTailSpeech;
            faderTail = faderTailSpeech;
        }

        void Start()
        {
            dssBG.GetComponent<MeshRenderer>().sortingLayerName = "Interface";
            dssBG.GetComponent<MeshRenderer>().sortingOrder = 500;

            dssBG.GetComponent<Renderer>().material.SetTexture("_MainTex", dssBG.texture);
        }

        /// <summary>
        /// When true, phase 10 activates GC.Instance.ctc after the fade-in; every Show overload
        /// sets it.
        /// </summary>
        private bool CTC = true;

        void Update()
        {
            // Widens the text box to maxW so the text lays out at full width before phase 1
            // measures it in the next frame.
            if (phase == 0)
            {
                transform.localPosition = cachedPosition;
                tmptText.rectTransform.sizeDelta = new Vector2(maxW, defH);
                phase += 1;
            }
            else if (phase == 1)
            {
                // Width comes from the text's half-width. With margin 10, defW 100 and maxW 500, a
                // floored half-width of 60 gives mb = (60 + 2) × 2 = 124, which lies inside [80,
                // 480], so the background is 124 + 20 + 2 = 146 wide. A half-width of 300 gives
                // 604, which is clamped to 480 and yields a width of 502.
                float mb = Game.GC.Instance.Floor(tmptText.bounds.extents.x) + 2f;

                mb *= 2f;

                mb = Mathf.Max(mb, defW - 2f * tmptText.margin.x);
                mb = Mathf.Min(mb, maxW - 2f * tmptText.margin.x);
                dssBG.Width = mb + 2f * tmptText.margin.x + 2f;
                // Narrows the text box to the background width so the text wraps before phase 2
                // measures its height.
                tmptText.rectTransform.sizeDelta = new Vector2(dssBG.Width, tmptText.rectTransform.rect.height);

                phase += 1;
            }
            else if (phase == 2)
            {
                float mb = Game.GC.Instance.Floor(tmptText.bounds.extents.y);

                mb *= 2f;

                // The height grows past defH only when the doubled half-height exceeds defH minus
                // both margins. With defH 60 and a floored half-height of 40, 80 > 40, so the
                // height becomes 80 + 20 = 100.
                if (mb > defH - 2f * tmptText.margin.y)
                {
                    dssBG.Height = mb + 2f * tmptText.margin.y;
                }
                else
                {
                    dssBG.Height = defH;
                }

                AdaptToOrientation();

                // Jumps to 9, the fade step.
                phase = 9;
            }
            else if (phase == 9)
            {
                ConstrainToScreen();
                // Undoes the "Invisible" layer that Hide sets.
                tmptText.gameObject.layer = LayerMask.NameToLayer("UI");

                fader.FadeIn(fadedur, Fader.FadeMode.FM_LINEAR, Game.SAEB.SAEB_STOP, 0f);
                faderTail.FadeIn(fadedur, Fader.FadeMode.FM_LINEAR, Game.SAEB.SAEB_STOP, 0f);
                phase = 10;
            }
            else if (phase == 10)
            {
                // Waits on the body fader only; the tail fader was started with the same duration.
                if (!fader.fading)
                {
                    if (CTC) Game.GC.Instance.ctc.Activate(1f);
                    phase += 1;
                }
            }
        }

        /// <summary>
        /// Chooses the tail, its fader and the distance for speech or thought before the shared
        /// overload runs; the choice persists for later Shows that take no term.
        /// </summary>
        public void Show(string msgterm, bool resetpos = true, bool ctc = true, bool thought = false)
        {
            if (thought)
            {
                goTail = goTailThought;
                faderTail = faderTailThought;
                bgdist = BGDISTTHINK;
            }
            else
            {
                goTail = goTailSpeech;
                faderTail = faderTailSpeech;
                bgdist = BGDISTSPEAK;
            }

            loc.Term = msgterm;
            Show(resetpos, ctc);
        }

        /// <summary>
        /// Hides both faders so nothing shows while phases 0 to 2 resize, then restarts the phase
        /// machine at 0.
        /// </summary>
        public void Show(bool resetpos = true, bool ctc = true)
        {
            CTC = ctc;            
            fader.SetTransparent();
            faderTail.SetTransparent();
            if (resetpos) transform.localPosition = Vector3.zero;
            phase = 0;
        }

        /// <summary>
        /// Uses a caller-given background size instead of measuring, lays out at once and starts at
        /// the fade step; the text keeps its current term.
        /// </summary>
        public void Show(float width, float height, bool ctc = true)
        {
            CTC = ctc;
            fader.SetTransparent();
            faderTail.SetTransparent();
            dssBG.Width = width;
            dssBG.Height = height;
            AdaptToOrientation();
            phase = 9;
        }

        public void Show(string msgterm, float width, float height, bool ctc = true)
        {
            CTC = ctc;
            fader.SetTransparent();
            faderTail.SetTransparent();
            loc.Term = msgterm;
            dssBG.Width = width;
            dssBG.Height = height;
            AdaptToOrientation();
            phase = 9;
        }

        /// <summary>
        /// Clears both tail faders, since either may be current, moves the text to the "Invisible"
        /// layer and deactivates GC.Instance.ctc.
        /// </summary>
        public void Hide()
        {
            fader.StopFade();
            fader.SetTransparent();
            faderTailSpeech.SetTransparent();
            faderTailThought.SetTransparent();
            tmptText.gameObject.layer = LayerMask.NameToLayer("Invisible");
            GC.Instance.ctc.Deactivate();
            phase = -1;
        }

        /// <summary>
        /// Only the bottom anchor is checked; the bubble is pushed down when its top passes the UI
        /// camera's orthographic half-height.
        /// </summary>
        private void ConstrainToScreen()
        {
            if (sbanchor == SBANCHOR.SBA_BOTTOM)
            {
                // Example: an orthographic size of 384, background y 300 and height 100 at scale 1
                // give 384 − 400 = −16, so the bubble moves to local (0, −16, 0), which also
                // replaces any x offset.
                float bottom = GC.Instance.camUI.orthographicSize - (dssBG.transform.position.y + (dssBG.Height * transform.lossyScale.y));
                if (bottom < 0f)
                {
                    transform.localPosition = new Vector3(0f, bottom, 0f);
                }
            }
        }

        /// <summary>
        /// Places the background bgdist from the origin on the anchor's side, with anchors chosen
        /// per side, centres the text on the background and rotates the tail for that side.
        /// </summary>
        private void AdaptToOrientation()
        {
            if (sbanchor == SBANCHOR.SBA_LEFT)
            {
                dssBG.anchorX = 0f;
                dssBG.anchorY = -0.5f;
                // The mesh is rebuilt after the anchors change and before positions are derived
                // from Width and Height.
                dssBG.CreateSlicedMesh();

                dssBG.transform.localPosition = new Vector3(bgdist, 0f);
                tmptText.transform.localPosition = dssBG.transform.localPosition + new Vector3(dssBG.Width / 2f, 0f);

                goTail.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
            }
            else if (sbanchor == SBANCHOR.SBA_TOP)
            {
                dssBG.anchorX = -0.5f;
                dssBG.anchorY = -1f;
                dssBG.CreateSlicedMesh();

                dssBG.transform.localPosition = new Vector3(0f, -bgdist);
                tmptText.transform.localPosition = dssBG.transform.localPosition + new Vector3(0f, -dssBG.Height / 2f);

                goTail.transform.localEulerAngles = new Vector3(0f, 0f, 180f);
            }
            else if (sbanchor == SBANCHOR.SBA_RIGHT)
            {
                dssBG.anchorX = -1f;
                dssBG.anchorY = -0.5f;
                dssBG.CreateSlicedMesh();

                dssBG.transform.localPosition = new Vector3(-bgdist, 0f);
                tmptText.transform.localPosition = dssBG.transform.localPosition + new Vector3(-dssBG.Width / 2f, 0f);

                goTail.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
            }
            else if (sbanchor == SBANCHOR.SBA_BOTTOM)
            {
                // Bottom case: the background sits at y = bgdist (15 for speech) and the text at
                // bgdist plus half the height, so a height of 100 puts the text centre at y = 65;
                // the tail is unrotated.
                dssBG.anchorX = -0.5f;
                dssBG.anchorY = 0f;
                dssBG.CreateSlicedMesh();

                dssBG.transform.localPosition = new Vector3(0f, bgdist);
                tmptText.transform.localPosition = dssBG.transform.localPosition + new Vector3(0f, dssBG.Height / 2f);

                goTail.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            }
        }
    }
}
