/*
 * Shows a dialogue message made of a localized speech bubble, the face of one of two characters,
 * an optional expression overlay and an optional image, all faded in and out together. Show
 * enables the renderers, builds the fader's object list, arms an optional auto-close timer and
 * sets phase 0. Update then puts the text on the UI layer, raises the scene dim above the location
 * and fades in. In phase 11 it counts down if the message closes itself. A click on the
 * full-screen collider, or the timer running out, calls Hide, which fades out and restores the
 * dim's sorting; phase 20 then disables everything and clears showing.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using I2.Loc;

namespace Game
{
	public class Msg : MonoBehaviour
	{
		public int phase = -1;

		public SpriteRenderer srFaceMortimer;
		public SpriteRenderer srFaceKate;
		/// <summary>
		/// Indexed by the expression value minus one; an expression value of 0 shows no overlay.
		/// </summary>
		public SpriteRenderer[] srFaceMortimerExpression;
		public SpriteRenderer[] srFaceKateExpression;
		public SpriteRenderer srSpeechBubble;
		public SpriteRenderer srImage;

		public Localize locSpeechBubble;

		public TextMeshPro tmptMsg;
		private Color textcolor;
		public Fader fader;

		private float gptimer;
		private bool selfclose = false;

		/// <summary>
		/// Filled in Start from srImages, so Show can look up a sprite by its renderer's name.
		/// </summary>
		private Dictionary<string, Sprite> Images = new Dictionary<string, Sprite>();
		public SpriteRenderer[] srImages;

		private BoxCollider2D bc2d;

		public bool showing = false;

		void Awake()
		{
			bc2d = GetComponent<BoxCollider2D>();
			// A 2048x1152 collider catches a click anywhere while a message shows. It is enabled
			// only between Show and Hide.
			bc2d.size = new Vector2(2048, 1152);
			bc2d.offset = new Vector2(0, 0);
			bc2d.enabled = false;
		}

		void Start()
		{
			if (srImages.Length > 0)
			{
				foreach (SpriteRenderer sr in srImages)
				{
					Images[sr.name] = sr.sprite;
				}
			}
		}
			
		void Update()
		{
			if (phase == 0)
			{
				tmptMsg.gameObject.layer = LayerMask.NameToLayer("UI");

				SpriteRenderer dim = GC.Instance.goDimLoc.GetComponent<SpriteRenderer>();
				dim.sortingLayerName = "Interface";
				dim.sortingOrder = 0;

				// The scene is not dimmed while a zoom is active.
				if (Level.Instance.activezoom == null)
					GC.Instance.DimLoc(0.1f);
				fader.FadeIn(0.1f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, 0f);
				phase = 10;
			}
			else if (phase == 10) {
				if (!fader.fading)
					phase++;
			}
			else if (phase == 11)
			{
				// When Show got a duration of 0 or less, selfclose is false and the message stays
				// until it is clicked.
				if (selfclose)
				{
					gptimer -= GC.dt;
					if (gptimer <= 0f)
					{
						Hide();
					}
				}
			}
			else if (phase == 20)
			{
				if (!fader.fading)
				{
					// After the fade-out, objs is cleared so the next Show supplies a fresh list
					// of objects.
					fader.StopFade();
					fader.SetTransparent();
					fader.objs = null;
					tmptMsg.gameObject.layer = LayerMask.NameToLayer("Invisible");
					DisableSRs();
					showing = false;
					phase = -1;
				}
			}
		}


		public void Show(string msgterm, string charname, MSGEXP expression, string imgname, float dur)
		{
			bc2d.enabled = true;

			locSpeechBubble.Term = msgterm;

			if (dur > 0)
			{
				gptimer = dur;
				selfclose = true;
			}
			else
				selfclose = false;

			List<GameObject> al = new List<GameObject>();
			al.Add(srSpeechBubble.gameObject);
			al.Add(tmptMsg.gameObject);

			// For example, an expression value of 2 with Kate enables srFaceKateExpression[1].
			int cc = (int)expression;
			// Any charname other than "Mortimer" shows Kate's face.
			if (charname == "Mortimer")
			{
				srFaceMortimer.enabled = true;
				al.Add(srFaceMortimer.gameObject);
				if (cc > 0)
				{
					srFaceMortimerExpression[cc - 1].enabled = true;
					al.Add(srFaceMortimerExpression[cc - 1].gameObject);
				}
			}
			else
			{
				srFaceKate.enabled = true;
				al.Add(srFaceKate.gameObject);
				if (cc > 0)
				{
					srFaceKateExpression[cc - 1].enabled = true;
					al.Add(srFaceKateExpression[cc - 1].gameObject);
				}
			}

			// An empty imgname shows no image; any other name must be a key in Images.
			if (imgname != string.Empty)
			{
				srImage.enabled = true;
				srImage.sprite = Images[imgname];
				al.Add(srImage.gameObject);
			}

			// SetupArrays runs after objs is assigned, so the fader works on this message's
			// objects.
			fader.objs = al.ToArray();
			fader.SetupArrays();
			showing = true;
			phase = 0;
		}

		void OnMouseDown()
		{
			Hide();
		}

		void Hide()
		{
			fader.FadeOut(0.1f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, 0f);

			SpriteRenderer dim = GC.Instance.goDimLoc.GetComponent<SpriteRenderer>();
			dim.sortingLayerName = "DimLoc";
			dim.sortingOrder = 100;

			// The undim is skipped under a zoom, matching the condition in Show.
			if (Level.Instance.activezoom == null)
				GC.Instance.UnDimLoc(0.1f);

			bc2d.enabled = false;
			phase = 20;
		}

		void DisableSRs()
		{
			srFaceMortimer.enabled = false;
			srFaceKate.enabled = false;
			srSpeechBubble.enabled = false;
			srImage.sprite = null;
			srImage.enabled = false;

			for (int cc = 0; cc < srFaceMortimerExpression.Length; cc++)
				srFaceMortimerExpression[cc].enabled = false;

			for (int cc = 0; cc < srFaceKateExpression.Length; cc++)
				srFaceKateExpression[cc].enabled = false;
		}
	}
}
