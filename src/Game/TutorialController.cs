/*
 * The tutorial: each stage points the arrow at what it is about and shows its message (the term
 * "Tutorial/<stage>"). The callers show the stages and most of them complete them; the stages no
 * caller closes are closed here: a tap closes TS_IOTF (which leads on to TS_FIRSTPIECE), the three
 * map stages (handing the Map back) and TS_HOURGLASS (unblocking the UI); TS_SKIPPUZZLE closes once
 * the skip button is used or the zoom is closed. The done flags are saved with the game by GC.
 */
using System.Collections;
using UnityEngine;
using I2.Loc;

namespace Game
{
	public class TutorialController : MonoBehaviour
	{
		public enum TUTSTAGE
		{
			TS_IOTF, TS_FIRSTPIECE, TS_HINTBUTTON, TS_ZOOMINOUT, TS_TWINKLE, TS_MOUSE, TS_TAPPER, TS_SWIPER, TS_ROLLER,
			TS_SKIPPUZZLE, TS_CHECKMARK, TS_1stCLEVEL, TS_MAPBUTTONPHOTOALBUM, TS_CLT1, TS_CLT2, TS_CLT3, TS_HOURGLASS,
			TS_AUCTIONBUTTON
		}

		public static TutorialController Instance;

		public TutorialArrow arrow;         // arrow sprite points down (-y) at rotation 0
		public GameObject goMsg;            // message panel, in UI space
		public Localize locMsg;             // its text

		public bool[] stagedone = new bool[18];
		public TUTSTAGE curstage;

		private const float ARROWDIST = 120f;
		private Coroutine crShow;

		void Awake()
		{
			Instance = this;
			DontDestroyOnLoad(this);
		}

		public bool IsStageDone(TUTSTAGE stage)
		{
			return stagedone[(int)stage];
		}

		public void Show(TUTSTAGE stage, float delay = 0)
		{
			if (stagedone[(int)stage])
				return;
			Hide();
			curstage = stage;
			crShow = StartCoroutine(DoShow(stage, delay));
		}

		public void Hide()
		{
			StopCurrent();
			arrow.Deactivate();
			goMsg.SetActive(false);
		}

		// stops the stage's pending show or its wait for a tap
		public void StopCurrent()
		{
			if (crShow != null)
				StopCoroutine(crShow);
			crShow = null;
		}

		public void StageCompleted()
		{
			Hide();
			if (stagedone[(int)curstage])
				return;
			stagedone[(int)curstage] = true;
			GC.Instance.SaveGame();

			if (curstage == TUTSTAGE.TS_CHECKMARK || curstage == TUTSTAGE.TS_1stCLEVEL || curstage == TUTSTAGE.TS_MAPBUTTONPHOTOALBUM)
				GC.Instance.MapInstance.phase = 10;         // Map waits in phase 5
			else if (curstage == TUTSTAGE.TS_HOURGLASS)
				Actions.BlockUI(false);                     // blocked by the collection level's TutHGRanOut
		}

		// started by Mouse.Update once the caught mouse of level 0 has landed
		public IEnumerator TutorialLevelCompleted()
		{
			yield return new WaitForSeconds(1f);
			Level.Instance.LevelCompleted();
		}

		IEnumerator DoShow(TUTSTAGE stage, float delay)
		{
			yield return new WaitForSeconds(delay);
			Display(stage);

			if (stage == TUTSTAGE.TS_IOTF || stage == TUTSTAGE.TS_CHECKMARK || stage == TUTSTAGE.TS_1stCLEVEL ||
				stage == TUTSTAGE.TS_MAPBUTTONPHOTOALBUM || stage == TUTSTAGE.TS_HOURGLASS)
			{
				do { yield return null; } while (!GC.Instance.lmbpressed);
				// the stage closes on the tap; the game takes input once the pointer is released
				arrow.Deactivate();
				goMsg.SetActive(false);
				while (GC.Instance.lmbisdown) yield return null;
				crShow = null;
				StageCompleted();
				if (stage == TUTSTAGE.TS_IOTF)
					Show(TUTSTAGE.TS_FIRSTPIECE);
			}
			else if (stage == TUTSTAGE.TS_SKIPPUZZLE)
			{
				while (Level.Instance.activezoom != null && GC.Instance.MF.BtnSkipPuzzle.gameObject.activeSelf)
					yield return null;
				crShow = null;
				StageCompleted();
			}
			else
				crShow = null;
		}

		void Display(TUTSTAGE stage)
		{
			Transform t = null;
			bool scene = false;         // in camMain space (else camUI)
			PieceHidden pch;

			switch (stage)
			{
				case TUTSTAGE.TS_IOTF:
					t = GC.Instance.MF.AIOTF;
					break;
				case TUTSTAGE.TS_FIRSTPIECE:
					// only the piece pointed at can be found; the other two come back with TS_HINTBUTTON
					Level.Instance.FindPCH("KEY", 1).DisableDetection();
					Level.Instance.FindPCH("KEY", 2).DisableDetection();
					t = Level.Instance.FindPCH("KEY", 0).transform;
					scene = true;
					Actions.BlockUI(false);         // level 0 starts blocked
					break;
				case TUTSTAGE.TS_HINTBUTTON:
					Level.Instance.FindPCH("KEY", 1).EnableDetection();
					Level.Instance.FindPCH("KEY", 2).EnableDetection();
					t = GC.Instance.MF.BtnHint.transform;
					break;
				case TUTSTAGE.TS_ZOOMINOUT:
					// the piece left: PieceHidden.PieceFound turned off its detection when the other one was found
					pch = Level.Instance.PCHs.Find(p => p.ID == "KEY" && !p.found);
					pch.EnableDetection();
					t = pch.transform;
					scene = true;
					break;
				case TUTSTAGE.TS_TWINKLE:
					t = Level.Instance.FindLD("DOOR").Twinkle.transform;        // Action_C0_L00_KEY_DOOR
					scene = true;
					break;
				case TUTSTAGE.TS_MOUSE:
					if (Level.Instance.activemouse >= 0)
					{
						t = Level.Instance.Mice[Level.Instance.activemouse].transform;
						scene = true;
					}
					else
						t = GC.Instance.MF.goMouseHole.transform;
					Actions.BlockUI(false);         // blocked by Action_C0_L00_KEY_DOOR
					break;
				case TUTSTAGE.TS_TAPPER:
					t = GameObject.Find("Sprayer").GetComponent<SprayTap>().tapper.transform;
					scene = true;
					break;
				case TUTSTAGE.TS_SWIPER:
					t = GameObject.Find("CleanerSwiper").transform;
					scene = true;
					break;
				case TUTSTAGE.TS_ROLLER:
					t = GameObject.Find("ROLLER_VALVE").transform;
					scene = true;
					break;
				case TUTSTAGE.TS_SKIPPUZZLE:
					t = GC.Instance.MF.BtnSkipPuzzle.transform;
					break;
				case TUTSTAGE.TS_CHECKMARK:
					t = GC.Instance.MapInstance.mtMapTokens[1].srCheckmark.transform;
					scene = true;
					break;
				case TUTSTAGE.TS_1stCLEVEL:
					t = GC.Instance.MapInstance.mtclMapTokensCL[0].transform;
					scene = true;
					break;
				case TUTSTAGE.TS_MAPBUTTONPHOTOALBUM:
					GC.Instance.BtnPhotoAlbum.SetActive(true);		// Map.Start showed it only above level 8
					t = GC.Instance.BtnPhotoAlbum.transform;
					break;
				case TUTSTAGE.TS_CLT1:
					t = GC.Instance.MF.ACLOTF;
					break;
				case TUTSTAGE.TS_CLT3:
					t = GC.Instance.MF.goMouseMeter.transform;
					break;
				case TUTSTAGE.TS_HOURGLASS:
					t = GC.Instance.HG.transform;
					break;
				case TUTSTAGE.TS_AUCTIONBUTTON:
					t = PrivateCollection.Instance.fBtnAuction.transform;
					break;
			}

			if (t != null)
				PointAt(t.position, scene);

			locMsg.Term = "Tutorial/" + stage.ToString();
			goMsg.SetActive(true);
		}

		// the arrow stands off the target towards the middle of the screen and points at it
		void PointAt(Vector3 w, bool scene)
		{
			Camera cam = scene ? GC.Instance.camMain : GC.Instance.camUI;
			Vector3 vp = cam.WorldToViewportPoint(w);
			float dx = vp.x - 0.5f, dy = vp.y - 0.5f;
			Vector3 off;
			float rot;
			if (Mathf.Abs(dx) > Mathf.Abs(dy))
			{
				off = new Vector3(dx < 0f ? ARROWDIST : -ARROWDIST, 0f);
				rot = dx < 0f ? -90f : 90f;
			}
			else
			{
				off = new Vector3(0f, dy < 0f ? ARROWDIST : -ARROWDIST);
				rot = dy < 0f ? 0f : 180f;
			}
			w += off;

			Transform parent = arrow.transform.parent;
			Vector3 lp = parent != null ? parent.InverseTransformPoint(w) : w;
			lp.z = 0f;
			// in camMain space the arrow follows the point as the camera moves (TutorialArrow.SetPos)
			arrow.Activate(lp, rot, !scene);
		}
	}
}
