/*
 * Shows a timed message. Show makes the text transparent and starts the phases. Update waits two
 * frames, moves the text to the UI layer and fades it in while the scene dims, holds for 5 s, then
 * fades it out. Hide finally returns the text to the Invisible layer and disables the collider.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Game
{
    public class CLMsg : MonoBehaviour
    {
        public TextMeshPro tmptMsg;
        public Fader fader;
        public DKSlicedSprite dssBG;
        public BoxCollider2D bc2d;

        private Color textcolor;
        private float gptimer;

        private int phase = -1;															// -1 deactivated

        // Use this for initialization
        void Awake()
        {
            bc2d.enabled = false;
            List<GameObject> faderobjs;
            // Merges the existing fader targets with this object and the text without duplicates,
            // then rebuilds the fader's arrays to match.
            if (fader.objs == null) faderobjs = new List<GameObject>();
            else faderobjs = new List<GameObject>(fader.objs);
            if (faderobjs.Contains(gameObject) == false) faderobjs.Add(gameObject);
            if (faderobjs.Contains(tmptMsg.gameObject) == false) faderobjs.Add(tmptMsg.gameObject);
            fader.objs = faderobjs.ToArray();
            fader.SetupArrays();
        }

        // Use this for initialization
        void Start()
        {
            dssBG.GetComponent<MeshRenderer>().sortingLayerName = "Interface";
            dssBG.GetComponent<MeshRenderer>().sortingOrder = 500;
            // Copies the sliced sprite's texture into this renderer's own material.
            GetComponent<Renderer>().material.SetTexture("_MainTex", dssBG.texture);
        }

        void Update()
        {
            // Phases 0 and 1 only let frames pass before the fade-in starts.
            if (phase == 0)
            {
                phase++;
            }
            else if (phase == 1)
            {
                phase = 9;
            }
            else if (phase == 9)
            {
                tmptMsg.gameObject.layer = LayerMask.NameToLayer("UI");
                fader.FadeIn(0.2f);
                GC.Instance.DimLoc(0.2f);
                phase = 10;
            }
            else if (phase == 10)
            {
                if (fader.fading == false)
                {
                    phase++;
                }
            }
            else if (phase == 11)
            {
                gptimer -= GC.dt;
                if (gptimer <= 0)
                {
                    fader.FadeOut(0.2f);
                    GC.Instance.UnDimLoc(0.2f);
                    phase++;
                }
            }
            else if (phase == 12)
            {
                if (fader.fading == false)
                {
                    Hide();
                    phase = -1;
                }
            }
        }

        public void Show() 
        {
            bc2d.enabled = true;
            gptimer = 5.0f;
            // The text's alpha is zeroed so it starts invisible before the fade-in.
            textcolor = tmptMsg.color;
            textcolor.a = 0.0f;
            tmptMsg.color = textcolor;
            phase = 0;
        }

        private void OnMouseDown()
        {

        }

        /// <summary>
        /// Can be called at any time: it cancels a running fade, makes the message transparent and
        /// stops the phases.
        /// </summary>
        public void Hide()
        {
            fader.StopFade();
            fader.SetTransparent();
            phase = -1;
            tmptMsg.gameObject.layer = LayerMask.NameToLayer("Invisible");
            bc2d.enabled = false;
        }
    }//class
}//namespace
