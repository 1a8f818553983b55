/*
 * Runs the mouse-hunt round: mice under AMICE appear one at a time in shuffled order, the player
 * collects them while panning a zoomed-in camera by touch, and the round ends after 25
 * collections. Collections count at once in MouseCollected, but the meter advances only in
 * MouseLanded, when a flying copy arrives. Update drives the phases: 0 is play, 1 waits for the
 * zoom-out after a map request, 2 cleans up and loads the map, and -1 leaves only the zoom
 * running. Zoom is a timed SmoothStep between two orthographic sizes, and the camera position is
 * clamped every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using TMPro;

namespace Game {
	public class CLT3 : MonoBehaviour {

		public static CLT3 Instance;

		private const int NUMREQUIRED = 25;

		public GameObject ALBG;
		public GameObject AMICE;

		public MeshSpriteMask msm;

		public TextMeshPro tmptNumMice;

		private Camera camMain;
		private Camera camUI;

		/// <summary>
		/// Mice holds every mouse, Out holds those on screen now, and Pool holds the shuffled order
		/// still to show.
		/// </summary>
		private List<CLT3_Mouse> Mice;
		private List<CLT3_Mouse> Out;
		public Queue<CLT3_Mouse> Pool;

		private bool exitrequested = false;

		public bool active = false;

		/* Camera and Zoom */
		public bool panning = false;
		public bool zooming = false;
		public bool zoomedin = false;
		public bool zoomedout = true;
		private bool paused;

		private float targetzoom = CONSTS.CAMORTSIZEZOOMOUT;
		private float startzoom;
		private float zoomtimer = 0f;

		private Vector3 targetpos = Vector3.zero;
		private Vector3 startpos;
		private Vector3 panlastpos;
		private Vector3 panstartcampos;
		public bool panned;
		/* Camera and Zoom */


		private int numout;
		private int numcollected;
		/// <summary>
		/// How many mice are on screen at once; Update tops numout up to this each frame.
		/// </summary>
		private int NUMSIMULTANEOUS = 1;
		/// <summary>
		/// Copies still in flight; the meter counts only collected mice that are not in this list.
		/// </summary>
		private List<CLT3_MouseFlying> FlyingMice = new List<CLT3_MouseFlying>();

		private int phase = -1;

		void Awake() {
			Instance = this;
			camMain = GC.Instance.camMain;
			camUI = GC.Instance.camUI;
			targetpos = camMain.transform.localPosition;
		}

		IEnumerator Start() {	
			Actions.BlockUI(true);
			GC.Instance.SetupScreenLevel();

			GC.Instance.MusicFadeOutCurrent(0.5f);
			yield return null; // needed for when disabling previous screen

			GC.Instance.HG.transform.SetParent(GC.Instance.MF.AHourglass, false);

			GC.Instance.MF.PrepForCLT3();
			GC.Instance.MF.Enable();
            GC.Instance.CheckForTransparentSpriteRenderersInCurrentScene();
            GC.Instance.ChildToIndestructibleTransform(ALBG, GC.Instance.AnchorTLG, false);

			// Passing true includes inactive children, so mice that start inactive still join the
			// pool.
			Mice = new List<CLT3_Mouse>(AMICE.GetComponentsInChildren<CLT3_Mouse>(true));

			Pool = new Queue<CLT3_Mouse>();
			Out = new List<CLT3_Mouse>();

			foreach (CLT3_Mouse mouse in Mice) {
				mouse.clt3 = this;
				// Every mouse starts hidden with its collider off, and Update shows the first one
				// once phase 0 begins.
				mouse.Disable();
			}

			msm.CreateMesh();

			yield return null;

			if (GC.Instance.curclevel >= 0) {
				GC.Instance.lastplayedlevel = GC.Instance.curclevel + 1000;
				GC.Instance.SaveGame();
			}

			GC.Instance.HG.Init();

			
			if (GC.Instance.Horizontal) {
				tmptNumMice.transform.SetParent(GC.Instance.MF.goMouseMeter.transform, false);
				tmptNumMice.transform.localPosition = new Vector3(1050f, 104f);
			} else {
				tmptNumMice.transform.SetParent(GC.Instance.MF.goMouseMeter.transform, false);
				tmptNumMice.transform.localPosition = new Vector3(115f, -629f);
			}

			// With nothing collected yet, this shows the full count of 25 with the mask at zero.
			UpdateMeter(0f);

			yield return new WaitForSeconds(0.3f);

			
			GC.Instance.cvsmgrMainMenu.SetupForInGame();
			GC.Instance.cvsmgrMainMenu.CB_OnCloseMainMenu += OnCloseMainMenu;
            GC.Instance.cvsmgrMainMenu.CB_OnGoToMap += OnClickedGoToMap;

			GC.Instance.UnDimGame(0.3f);
			
			while (GC.Instance.faderDimGame.fading) {
				yield return null;
			}

			yield return new WaitForSeconds(0.1f);

			if (!TutorialController.Instance.IsStageDone(TutorialController.TUTSTAGE.TS_CLT3)) {
				TutorialController.Instance.Show(TutorialController.TUTSTAGE.TS_CLT3, 0.5f);
				while (!GC.Instance.lmbpressed) {
					yield return null;
				}
				TutorialController.Instance.StageCompleted();
			}

			if (!TutorialController.Instance.IsStageDone(TutorialController.TUTSTAGE.TS_HOURGLASS) && !GC.Instance.hourglasswon[GC.Instance.curclevel]) {
				GC.Instance.HG.CB_OnTimeRanOut += TutHGRanOut;
			}

			// Panning works only after this zoom-in to the origin has finished.
			ZoomIn(new Vector3(0f, 0f, GC.Instance.camMain.transform.position.z));

			GC.Instance.HG.StartTime(CONSTS.CLTIME);

			Actions.BlockUI(false);

			GC.Instance.MusicFadeIn(SND.MUS_CL, false, 0.5f);

			active = true;

			phase = 0;
		}

		void Update() {

			if (phase == 0) {
				if (exitrequested) {
					Actions.BlockUI(true);

					GC.Instance.MusicFadeOutCurrent(0.5f);

					// Phase 1 waits for this zoom to finish and turns input back on, then phase 2
					// cleans up and loads the map.
					ZoomOut();
					if (zooming) {
						Actions.BlockUI(true);
						phase++;
					} else {
						phase += 2;
					}
					return;
				}

				HandleInput();

				// CLT3Completed sets phase to -1 before its first yield, and that part runs inside
				// StartCoroutine, so this branch fires once.
				if (numcollected >= NUMREQUIRED) {
					active = false;
					StartCoroutine(CLT3Completed());
				} else {
					// Relies on ShowNextMouse raising numout; after a collect or disappearance,
					// the next mouse appears on the following Update.
					while(numout < NUMSIMULTANEOUS) {
						ShowNextMouse();
					}
				}
			} else if (phase == 1) {
				if (!zooming) {
					Actions.BlockUI(false);
					phase++;
				}
			} else if (phase == 2) {
				CleanUp();
				GC.Instance.LoadScene("Map", false, Mathf.Max(0.3f, 0.3f) + 0.5f);
				phase = -1;
				return;
			}

			HandleZoom();
		}

		private void ShowNextMouse () {
			if (Pool.Count == 0) {
				// The queue is refilled only when empty, so within one cycle each mouse comes up
				// once.
				SetupQueue();
			}
			CLT3_Mouse m = Pool.Dequeue();
			m.Show();
			Out.Add(m);
			numout++;
		}

		public void MouseDisappeared(CLT3_Mouse m) {
			Out.Remove(m);
			numout--;
		}

		public void MouseCollected(CLT3_Mouse m, CLT3_MouseFlying mf) {
			FlyingMice.Add(mf);
			m.Disable();
			Out.Remove(m);
			// Counts toward NUMREQUIRED right away, while the meter waits for MouseLanded.
			numcollected++;
			numout--;
		}

		public void MouseLanded(CLT3_MouseFlying mf) {
			FlyingMice.Remove(mf);
			Destroy(mf.gameObject);
			// The meter fraction is landed mice over 25: with 10 collected and 2 still flying it
			// is 8/25 = 0.32.
			UpdateMeter((float) (numcollected - FlyingMice.Count) / 25);
		}

		private void UpdateMeter(float t) {
			GC.Instance.MF.CLT3_UpdateMouseMaskPos(t);

			// The remaining count uses landed mice only, and at zero the text is hidden instead of
			// showing 0.
			int num = NUMREQUIRED - (numcollected - FlyingMice.Count);
			
			if (num == 0) {
				tmptNumMice.gameObject.SetActive(false);
			} else {
				tmptNumMice.text = num.ToString();
			}
		}

		private void SetupQueue () {

			List<CLT3_Mouse> randomized = new List<CLT3_Mouse>(Mice);
			// Picks and removes a random mouse until one is left, then enqueues that last one;
			// Mice must not be empty, or randomized[0] throws.
			while (randomized.Count > 1) {
				int r = Random.Range(0, randomized.Count);
				CLT3_Mouse m = randomized[r];
				randomized.Remove(m);
				Pool.Enqueue(m);
			}
			Pool.Enqueue(randomized[0]);
			randomized.Clear();
		}

		private void HandleInput () {
			if (!GC.Instance.blockUI) {
				if (Input.touchCount == 1) { // mouse down
					// Panning needs exactly one touch, a finished zoom-in and no zoom running.
					if (zoomedin && !zooming) {
						Touch t = Input.GetTouch(0);
						GC.Instance.UpdateMPosW();
						if (panning) {
							Vector3 np = GC.mposwui;
							Vector3 off = panlastpos - np;
							off.z = 0f;
							// The UI-space drag is scaled by the ratio of the two sizes: with main
							// size 300 and UI size 600, a 100-unit finger drag moves the camera 50
							// units the opposite way.
							camMain.transform.localPosition += off * (camMain.orthographicSize / camUI.orthographicSize);
							panlastpos = np;
							// panned turns on once the camera is 20 units (400 squared) from where
							// this pan began.
							if ((camMain.transform.position - panstartcampos).sqrMagnitude >= 400f) {
								panned = true;
							}
						} else {
							// The first frame of a touch only records the start point; the camera
							// moves from the next frame on.
							panning = true;
							panlastpos = GC.mposwui;
							panstartcampos = camMain.transform.localPosition;
						}
					}
				} else {
					panning = false;
					// ClearPanned waits a frame, so panned stays set through the frame the touch
					// ends and is cleared only if no new pan has started.
					StartCoroutine(ClearPanned());
				}
			} else {
				panning = false;
				StartCoroutine(ClearPanned());
			}
		}

		public void ZoomIn (Vector3 tpos) {
			startzoom = CONSTS.CAMORTSIZEZOOMOUT;
			targetzoom = CONSTS.CAMORTSIZEZOOMIN;
			startpos = camMain.transform.localPosition;
			targetpos = tpos;
			zooming = true;
			zoomedin = zoomedout = false;
			// The timer starts at the share of the size change already covered. From the zoom-out
			// size it starts at 0 and runs a full CAMZOOMDUR; if the size already equals the
			// target, it starts at CAMZOOMDUR and ends on the next HandleZoom.
			zoomtimer = (1f - Mathf.Abs(camMain.orthographicSize - targetzoom) / (CONSTS.CAMORTSIZEZOOMOUT - CONSTS.CAMORTSIZEZOOMIN)) * CONSTS.CAMZOOMDUR;
		}

		public void ZoomOut () {
			startzoom = CONSTS.CAMORTSIZEZOOMIN;
			targetzoom = CONSTS.CAMORTSIZEZOOMOUT;
			startpos = camMain.transform.localPosition;
			targetpos = camUI.transform.localPosition;
			zooming = true;
			zoomtimer = (1f - Mathf.Abs(camMain.orthographicSize - targetzoom) / (CONSTS.CAMORTSIZEZOOMOUT - CONSTS.CAMORTSIZEZOOMIN)) * CONSTS.CAMZOOMDUR;
		}

		private void HandleZoom () {
			if (zooming) {
				zoomtimer += GC.dt;
				// On finish the size and position snap to the target, and zoomedin or zoomedout is
				// set by which constant was the target.
				if (zoomtimer >= CONSTS.CAMZOOMDUR) {
					camMain.orthographicSize = targetzoom;
					camMain.transform.position = targetpos;
					zooming = false;
					zoomedin = targetzoom == CONSTS.CAMORTSIZEZOOMIN;
					zoomedout = targetzoom == CONSTS.CAMORTSIZEZOOMOUT;
				} else {
					float t = zoomtimer / CONSTS.CAMZOOMDUR;
					camMain.orthographicSize = Mathf.SmoothStep(startzoom, targetzoom, t);
					Vector3 np = camMain.transform.position;
					np.x = Mathf.SmoothStep(startpos.x, targetpos.x, t);
					np.y = Mathf.SmoothStep(startpos.y, targetpos.y, t);
					camMain.transform.position = np;
				}
			}

			ClampCameraZoomPos();
		}

		private void ClampCameraZoomPos () {
			float minx;
			float maxx;
			float miny;
			float maxy;

			if (GC.Instance.Horizontal) {
				// Bounds depend on orientation, current size and aspect; for example, horizontal
				// with size 540 and aspect 16/9, floor(960) gives minx -4 and maxx 4.
				minx = -Mathf.Abs(964f - Mathf.Floor(camMain.orthographicSize * GC.Instance.curaspect));
				maxx = -minx;
				miny = -466f - (220f * (camMain.orthographicSize / CONSTS.CAMORTSIZEZOOMOUT)) + camMain.orthographicSize;
				maxy = 686f - camMain.orthographicSize;
			} else {
				minx = -25f - 1828f * (camMain.orthographicSize / CONSTS.CAMORTSIZEZOOMOUT) + camMain.orthographicSize * GC.Instance.curaspect;
				maxx = 1024f - camMain.orthographicSize * GC.Instance.curaspect;
				miny = -576f + camMain.orthographicSize;
				maxy = -miny;
			}

			Vector3 npos = camMain.transform.position;
			npos.x = Mathf.Clamp(npos.x, minx, maxx);
			npos.y = Mathf.Clamp(npos.y, miny, maxy);
			camMain.transform.position = npos;
		}

		public IEnumerator ClearPanned () {
			yield return null;
			
			if (!panning) {
				panned = false;
			}
		}
		
	   public void OnClickedMenu () {
			if (GC.Instance.blockUI) {
				return;
			}
			GC.Instance.goDimGame.SetActive(true);
			GC.Instance.faderDimGame.SetOpaque();
			GC.Instance.HG.PauseTime(true);
			GC.Instance.MusicPause(SND.MUS_CL, true, true, false);
			GC.Instance.cvsmgrMainMenu.Open();
			paused = true;
		}

		public void OnCloseMainMenu () {
			// paused is set only by OnClickedMenu and cleared by OnClickedGoToMap, so the dim is
			// removed only after an OnClickedMenu with no map request since.
			if (paused) {
				GC.Instance.faderDimGame.SetTransparent();
				GC.Instance.goDimGame.SetActive(false);
			}
			GC.Instance.HG.PauseTime(false);
			GC.Instance.MusicPause(SND.MUS_CL, false, true, true);
			paused = false;
		}

		public void OnClickedGoToMap () {
			GC.Instance.Track_clevel_quit((GC.Instance.curclevel + 1).ToString());
			exitrequested = true;
			paused = false;
		}

		
		public IEnumerator CLT3Completed() {
			Actions.BlockUI(true);
			phase = -1;

			bool hgwon = false;

			GC.Instance.HG.StopTime();
			GC.Instance.MusicStop();
			if (GC.Instance.HG.timer > 0) {
				hgwon = true;
			}

			// Mice still on screen are hidden here, since collected ones already left Out in
			// MouseCollected.
			foreach (CLT3_Mouse m in Out) {
				m.Hide();
			}

			ZoomOut();

			GC.Instance.MusicFadeOutCurrent(0.5f);

			GC.Instance.Track_clevel_played((GC.Instance.curclevel + 1).ToString(), GC.Instance.hourglasswon[GC.Instance.curclevel] || hgwon ? "true" : "false");

			// Waits for every flying copy to land, so the meter reaches its end before the scene
			// fades.
			while (FlyingMice.Count > 0) {
				yield return null;
			}
			
			yield return new WaitForSeconds(1f);

				GC.Instance.nextgs = GS.GS_PLAYING;
				GC.Instance.nextphase = 0;

				GC.Instance.lastwondiamond = GC.Instance.curclevel;
				// The hourglass is credited only when the timer still had time left when it
				// stopped.
				if (hgwon) {
					GC.Instance.lastwonhourglass = GC.Instance.curclevel;
				}

				GC.Instance.SaveGame();
		
			// With the menu open the dim is skipped, and the menu is closed only after CleanUp.
			if (!paused) {
				GC.Instance.DimGame(0.3f);
				while (GC.Instance.faderDimGame.fading) {
					yield return null;
				}
			}
			CleanUp();
			if (paused) {
				GC.Instance.cvsmgrMainMenu.Close();
			}

			GC.Instance.LoadScene("Map", false, Mathf.Max(0.3f, 0.3f) + 0.5f);
		}

		private void CleanUp () {
			GC.Instance.HG.CB_OnTimeRanOut -= TutHGRanOut;
			GC.Instance.cvsmgrMainMenu.CB_OnCloseMainMenu -= OnCloseMainMenu;
			GC.Instance.cvsmgrMainMenu.CB_OnGoToMap -= OnClickedGoToMap;
			ALBG.transform.SetParent(GC.Instance.GetADestroy());
			// The counter keeps its world position and moves back under ALBG, so it goes with ALBG
			// under the GetADestroy transform instead of staying on goMouseMeter.
			tmptNumMice.transform.SetParent(ALBG.transform, true);

			GC.Instance.MF.PrepForLevel();
			GC.Instance.MF.Disable();
            GC.Instance.sfx.Purge();
		}

		public void TutHGRanOut () {
			Actions.BlockUI(true);
			TutorialController.Instance.Show(TutorialController.TUTSTAGE.TS_HOURGLASS, 0f);
		}
	}
}
