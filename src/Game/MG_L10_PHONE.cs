/*
 * Runs two zoomed puzzles in a level: a rotary phone dialled one digit at a time, and a metal
 * detector whose lamp blinks faster as it nears a painting. NumClicked appends a digit and starts
 * TurnDial, which turns the wheel out and back with the UI blocked and then compares the dialled
 * string with the six-digit answer. DetectorStart, DetectorUpdate (called every frame) and
 * DetectorStop share dphase, closestdist and the lamp sprite. If a sweep reaches the target,
 * DetectorStop removes the detector and activates the painting. Whether the painting is down is
 * saved and restored through the level callbacks.
 */
using System.Collections;
using System.Xml;
using UnityEngine;

namespace Game
{
	public class MG_L10_PHONE : MiniGame
	{
		// ZOOM: DIAL -----------------
		private string THENUMBER = "444321";
		/// <summary>
		/// Digits are appended here before the dial animation starts, and the string is cleared
		/// only after six wrong digits.
		/// </summary>
		private string dialed = string.Empty;
		private const float FANGLE = 60f;
		private const float DANGLE = 30f;
		// ----------------------------

		// ZOOM: PAINTING -------------
		private float gptimer;
		private AudioSource AS;
		public bool detactive = false;
		private float dettimer = 0f;
		private SpecialImg siLamp;
		private Vector3 dettarget;
		private float MINDIST = 50f;
		private float MAXDIST = 1200f;
		private float MAXINTERVAL = 1f;
		private float MININTERVAL;
		/// <summary>
		/// Smallest normalized distance seen since DetectorStart; 0 means the lamp came within
		/// MINDIST of the target.
		/// </summary>
		private float closestdist;
		/// <summary>
		/// Detector state: -1 idle, 0 waiting for the next blink, 1 lamp lit, 2 waiting for the
		/// detector item to be removed after success.
		/// </summary>
		private int dphase = -1;
		private float lampdur = 0.1f;
		public bool paintingDown = false;
		private bool playedfoundsound = false;
		// ----------------------------

		private void Awake()
		{
			AS = GetComponent<AudioSource>();
		}

		private void Start()
		{
			Level.Instance.CB_LoadLevel += LoadData;
			Level.Instance.CB_SaveLevel += SaveData;
		}

		private void Update()
		{
			DetectorUpdate();
		}

		// ZOOM DIAL -------------------------------------------

		public void NumClicked(int num)
		{
			// With the wall broken, the dial is refused and the digit is not recorded.
			if (Level.Instance.IsActiveLI("BROKENWALL")) {
				Level.Instance.ShowMsg("PHONEBROKEN", "Mortimer", MSGEXP.MSGE_SAD, string.Empty, 3.0f);
			} else {
				// The UI stays blocked until TurnDial finishes, so no digit can be appended
				// mid-animation.
				Actions.BlockUI(true);
				dialed += num;
				StartCoroutine(TurnDial(num));
			}
		}

		private IEnumerator TurnDial(int digit)
		{
			LocImg liDial = Level.Instance.Zooms["PHONE"].FindLI("NUMBERWHEEL");
			Rotator rot = liDial.GetComponent<Rotator>();

			int num = digit;

			// 0 is treated as the tenth hole, so it gets the longest turn.
			if (num == 0) {
				num = 10;
			}

			float dur = num * 0.05f;
			// Example: digit 4 turns -(60 + 4*30) = -180 degrees in 0.2 s; digit 0 turns -360
			// degrees in 0.5 s.
			rot.Rotate(0, -(FANGLE + (num*DANGLE)), dur, Rotator.RotMode.RM_SMOOTHSTEP, SAEB.SAEB_STOP, 0);

			GC.Instance.SfxPlay((SND)(126+digit), false, 1.0f, true);

			while (rot.rotating) {
				yield return null;
			}
			yield return new WaitForSeconds(0.1f);

			// The return is slower: for digit 4 it takes (0.05 + 0.6) * 0.8 = 0.52 s.
			dur = 0.05f + num * 0.15f;
			rot.Rotate(-(FANGLE + (num * DANGLE)), 0, dur*0.8f, Rotator.RotMode.RM_LINEAR, SAEB.SAEB_STOP, 0);

			while (rot.rotating)
			{
				yield return null;
			}

			if (dialed == THENUMBER) {
				yield return new WaitForSeconds(1.0f);
				Level.Instance.HideActiveZoom();
				yield return new WaitForSeconds(1.0f);
				Actions.BlockUI(false);
				Level.Instance.LevelCompleted(true);
			} else {
				// A full-length wrong number resets the string; shorter input is kept for the next
				// digit.
				if (dialed.Length == 6) {
					yield return new WaitForSeconds(1.0f);
					Level.Instance.ShowMsg("PHONEWRONGNUMBER", "Mortimer", MSGEXP.MSGE_THINK, string.Empty, 3.0f);
					dialed = string.Empty;
				}
				Actions.BlockUI(false);
			}

		}

		public void SaveData(XmlDocument xmldoc)
		{
			XmlElement elem = xmldoc.DocumentElement;
			elem.AppendChild(fileManager.createXMLElement(xmldoc, "paintingDown", paintingDown.ToString()));
		}

		public void LoadData(XmlDocument xmldoc, bool valid)
		{
			if (valid) {
				XmlNodeList nodelist = xmldoc.GetElementsByTagName("paintingDown");
				if (nodelist.Count > 0) {
					paintingDown = bool.Parse(nodelist[0].InnerText);
				}

				// Only the flag is saved, so the lowered pose of the painting is reapplied here on
				// load.
				if (paintingDown) {
					LocImg liPainting = Level.Instance.FindLI("PAINTING");
					liPainting.transform.localPosition = new Vector3(807, -249);
					liPainting.transform.localEulerAngles = new Vector3(0, 0, -2);
				}
			}
		}

		// --- ZOOM PAINTING -----------------------------------------------

		// METAL DETECTOR
		public void DetectorStart()
		{
			if (!detactive)
			{
				Level.Instance.ZoomOut();

				// The lamp is reparented onto the detector's inventory item only once.
				if (siLamp == null)
				{
					siLamp = Level.Instance.FindSI("DETECTORLAMP");
					siLamp.transform.SetParent(Level.Instance.Inv["DETECTOR"].APCI);
					siLamp.transform.localPosition = new Vector3(-76, 84);
				}

				dettarget = Level.Instance.FindLD("PAINTING").Twinkle.transform.position;
				detactive = true;
				dettimer = 0;
				dphase = 0;
				// 1 is the largest value the normalized distance can take, so the first reading
				// replaces it.
				closestdist = 1f;
 
			}
		}

		public void DetectorStop()
		{
			siLamp.sr.enabled = false;
			detactive = false;
 
			// Succeeds only if, at some point during the sweep, the lamp was within MINDIST of the
			// target.
			if(closestdist == 0)
			{
				Actions.BlockUI(true);

				// Saving stays blocked until phase 2 in DetectorUpdate sees the detector item gone
				// and releases it.
				Level.Instance.IncSaveBlockCnt(); 
				
				Actions.RemoveIO("DETECTOR",0.5f);
				Actions.ActivateLD("PAINTING",null);
				
				dphase = 2; 
			}
		}

		// METAL DETECTOR
		public void DetectorUpdate()
		{
			if (detactive)
			{
				float d = (dettarget - siLamp.transform.position).magnitude;

				// Maps distance to 0..1: 625 units gives (625 - 50) / 1150 = 0.5, and anything
				// within 50 gives 0.
				d = (Mathf.Clamp(d, MINDIST, MAXDIST) - MINDIST) / (MAXDIST - MINDIST);
				if (d < closestdist)
				{
					closestdist = d;
				}

				if (dphase == 0)
				{
					dettimer += GC.dt;
					// A closer lamp means a shorter wait between blinks, scaling linearly from
					// MININTERVAL at d = 0 to MAXINTERVAL at d = 1.
					float interval = MININTERVAL + d * (MAXINTERVAL - MININTERVAL);

					if (dettimer >= interval)
					{
						siLamp.sr.enabled = true;
						dphase = 1;
						gptimer = lampdur;

						AS.Play();
					}
				}
				else if (dphase == 1)
				{
					gptimer -= GC.dt;
					if (gptimer <= 0)
					{
						// Off target, the lamp turns off and the blink cycle restarts. On target,
						// the lamp stays lit and the found sound plays once.
						if (d > 0)
						{
							siLamp.sr.enabled = false;
							dettimer = 0f;
							dphase = 0;
						}
						else
						{
							gptimer = lampdur;

							if (!playedfoundsound)
							{
								GC.Instance.SfxPlay(SND.SFX_L10_DECTECTORFOUND, false, 1.0f, true);
								playedfoundsound = true;
							}
						}
					}
				}

			}
			else if (dphase == 2)
			{
				// Releases the save block and the UI block taken in DetectorStop once the removal
				// has finished.
				if (!Level.Instance.IsActiveIO("DETECTOR")) {
					Level.Instance.DecSaveBlockCnt();
					Actions.BlockUI(false);

					dphase = -1;
				}
			}
		}

	}
}
