/*
 * Pulses a tutorial arrow between offsets 30 units below and above, fading alpha between 1 and
 * 0.5, with each half taking 0.6 seconds, until Deactivate. It can sit at a fixed UI position or
 * follow a world point reprojected every frame from the main camera onto the UI camera.
 */
using System.Collections;
using UnityEngine;

namespace Game
{
	public class TutorialArrow : MonoBehaviour
	{
		public Mover mover;
		public Fader fader;

		private const float OFFSET = 30.0f;
		private const float DUR = 0.6f;
		private const float MINALPHA = 0.5f;

		private Vector3 start = new Vector3(0, -OFFSET);
		private Vector3 end = new Vector3(0, OFFSET);

		private Vector3 Pos;

		private bool isScreenPos = true;

		private bool active;

		private Coroutine pump;

		public void Activate()
		{
			active = true;
			fader.gameObject.SetActive(true);
			if (pump != null)
			{
				StopCoroutine(pump);
			}
			pump = StartCoroutine(Pump());
		}

		public void Activate(Vector3 pos, float rotation, bool isp = true)
		{
			// With isp false, pos is taken as a local position; its world point is stored and then
			// tracked each frame through SetPos.
			isScreenPos = isp;
			transform.localPosition = pos;
			if (!isScreenPos)
			{
				Pos = transform.position;
				SetPos();
			}
			transform.localEulerAngles = new Vector3(0, 0, rotation);
			Activate();
		}

		// Update is called once per frame
		void Update()
		{
			// track non screen position
			if (!isScreenPos)
			{
				SetPos();
			}

		}

		public void Deactivate()
		{
			mover.StopMove();
			fader.StopFade();
			fader.gameObject.SetActive(false);
			active = false;
		}

		IEnumerator Pump()
		{
			// Checking active after each wait lets Deactivate end the loop within one frame.
			while (active)
			{
				mover.MoveTo(start, DUR, Mover.MoveMode.MM_SIN, SAEB.SAEB_STOP, 0, true);
				fader.Fade(1.0f, MINALPHA, DUR, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP);

				while (mover.moving && active)
				{
					yield return null;
				}
				if (active)
				{
					mover.MoveTo(end, DUR, Mover.MoveMode.MM_EXP, SAEB.SAEB_STOP, 0, true);
					fader.Fade(MINALPHA, 1.0f, DUR, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP);

					while (mover.moving && active)
					{
						yield return null;
					}
				}
			}
		}

		void SetPos()
		{
			// Maps the stored world point through the main camera to screen space, then back to
			// world space through the UI camera.
			Vector3 pos = GC.Instance.camUI.ScreenToWorldPoint(GC.Instance.camMain.WorldToScreenPoint(Pos));
			// Z is set to 0.
			transform.position = new Vector3(pos.x,pos.y);
		}
	}
}
