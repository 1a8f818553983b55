/*
 * Runs the puzzle round built from CLT2P pieces: Start deals the pieces into shuffled slots, wires
 * the menu and hourglass callbacks, shows the tutorial on first play, then starts the timer and
 * music. Pieces call PiecePlaced when they snap, and once every piece is in place the timer stops
 * and CLT2Completed records the result and loads the map. Choosing the map from the menu sets
 * exitrequested, which Update turns into the same cleanup and scene load. phase is 0 only during
 * play, and both exit paths set it to -1 so the exit runs once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game {
	public class CLT2 : MonoBehaviour {

		public static CLT2 Instance;

		public const int PPR = 5;
		public const int ROWS = 4;
		public const float PW = 200f;
		public const float PH = 200f;

		public GameObject ALBG;
		public GameObject ABOARD;
		public CLT2P[] CLT2Ps;
		public Transform[] tPPos;
		public Rect rcBOARD;

		private bool exitrequested = false;

		private int highestpri;

		private int phase = -1;

		void Awake() {
			Instance = this;
		}

		IEnumerator Start() {	

			Actions.BlockUI(true);
			GC.Instance.SetupScreenLevel();

			GC.Instance.MusicFadeOutCurrent(0.5f);
			yield return null; // needed for when disabling previous screen

			GC.Instance.HG.transform.SetParent(GC.Instance.MF.AHourglass, false);

			GC.Instance.MF.PrepForCLT2();
			GC.Instance.MF.Enable();
            GC.Instance.CheckForTransparentSpriteRenderersInCurrentScene();
            GC.Instance.ChildToIndestructibleTransform(ALBG, GC.Instance.AnchorTLS, false);

			RandomizePos();

			// RandomizePos gave priorities 0 to 19, so highestpri becomes 20, the first value a
			// grabbed piece receives.
			foreach(CLT2P clt2p in CLT2Ps) {
				highestpri = Mathf.Max(highestpri, clt2p.GetPriority());
			}
			highestpri++;

			rcBOARD = new Rect(0f, -800f, 1000f, 800f);
			
			yield return null;

			if (GC.Instance.curclevel >= 0) {
				GC.Instance.lastplayedlevel = GC.Instance.curclevel + 1000;
				GC.Instance.SaveGame();
			}

			GC.Instance.HG.Init();

			yield return new WaitForSeconds(0.3f);

			GC.Instance.cvsmgrMainMenu.SetupForInGame();
			GC.Instance.cvsmgrMainMenu.CB_OnCloseMainMenu += OnCloseMainMenu;
            GC.Instance.cvsmgrMainMenu.CB_OnGoToMap += OnClickedGoToMap;

			GC.Instance.UnDimGame(0.3f);
			while (GC.Instance.faderDimGame.fading) {
				yield return null;
			}

			if (!TutorialController.Instance.IsStageDone(TutorialController.TUTSTAGE.TS_CLT2)) {
				TutorialController.Instance.Show(TutorialController.TUTSTAGE.TS_CLT2, 0.5f);
				// The tutorial stays up until a left mouse press, then is marked done.
				while (!GC.Instance.lmbpressed) {
					yield return null;
				}
				TutorialController.Instance.StageCompleted();
			}

			// The hourglass tutorial is hooked only when it hasn't been seen and this level's
			// hourglass hasn't been won. CleanUp removes the handler in every case, which C#
			// allows even for a handler never added.
			if (!TutorialController.Instance.IsStageDone(TutorialController.TUTSTAGE.TS_HOURGLASS) && !GC.Instance.hourglasswon[GC.Instance.curclevel]) {
				GC.Instance.HG.CB_OnTimeRanOut += TutHGRanOut;
			}

			yield return new WaitForSeconds(0.1f);

			GC.Instance.HG.StartTime(CONSTS.CLT2TIME);

			Actions.BlockUI(false);

			GC.Instance.MusicFadeIn(SND.MUS_CLT2, false, 0.5f);

			phase = 0;
		}


		void Update() {

			if (phase == 0) {
				if (exitrequested) {
					Actions.BlockUI(true);

					GC.Instance.MusicFadeOutCurrent(0.5f);
					GC.Instance.faderDimLoc.SetTransparent();
					GC.Instance.goDimLoc.SetActive(false);
					CleanUp();
					// The load delay works out to 0.8 seconds.
					GC.Instance.LoadScene("Map", false, Mathf.Max(0.3f, 0.3f) + 0.5f);
					phase = -1;
					return;
				}
			}
		}

		public void PiecePlaced () {
			bool won = true;
			// The round is won only when every piece reports inPlace, and the first piece that
			// isn't ends the check.
			foreach (CLT2P clt2p in CLT2Ps) {
				if (!clt2p.inPlace) {
					won = false;
					break;
				}
			}
			if (won) {
				Actions.BlockUI(true);
				GC.Instance.HG.StopTime();
				GC.Instance.MusicStop();
				// Setting phase to -1 stops Update from acting on a later exit request while the
				// completion sequence runs.
				phase = -1;
				StartCoroutine(CLT2Completed());
			}
		}

		public void OnClickedMenu () {
			if (GC.Instance.blockUI) {
				return;
			}
			GC.Instance.goDimGame.SetActive(true);
			GC.Instance.faderDimGame.SetOpaque();
			GC.Instance.HG.PauseTime(true);
			GC.Instance.MusicPause(SND.MUS_CLT2, true, true, false);
			GC.Instance.cvsmgrMainMenu.Open();
		}

		public void OnCloseMainMenu () {
			GC.Instance.faderDimGame.SetTransparent();
			GC.Instance.goDimGame.SetActive(false);
			GC.Instance.HG.PauseTime(false);
			GC.Instance.MusicPause(SND.MUS_CLT2, false, true, true);
		}

		public void OnClickedGoToMap () {
			GC.Instance.Track_clevel_quit((GC.Instance.curclevel + 1).ToString());
			exitrequested = true;
		}

		public int GetHighestPri () {
			return highestpri;
		}

		public int GetAndIncHighestPri () {
			// Post-increment: the caller gets the current value and the next caller gets one more,
			// so each grab ranks above all earlier ones.
			return highestpri++;
		}

		public void RecalcPriorities () {
		}

		private void RandomizePos () {
			List<int> list = new List<int>();
			// Shuffle without repeats: each of the 20 pieces takes a random slot still in the
			// list, and that slot index is also its starting priority. CLT2Ps and tPPos need at
			// least 20 entries each.
			for (int i = 0; i < 20; i++) {
				list.Add(i);
			}
			int r = 0;
			for (int ind = 0; ind < 20; ind++) {
				r = list[Random.Range(0, list.Count)];
				CLT2Ps[ind].posind = r;
				CLT2Ps[ind].SetPosition(tPPos[r].localPosition);
				CLT2Ps[ind].SetPriority(r);
				// Each piece needs this reference before its first mouse press, because the press
				// calls back into CLT2.
				CLT2Ps[ind].clt2 = this;
				list.Remove(r);
			}
		}

		public IEnumerator CLT2Completed() {
			bool hgwon = false;
			if (GC.Instance.HG.timer > 0) {
				hgwon = true;
				GC.Instance.lastwonhourglass = GC.Instance.curclevel;
			}

			GC.Instance.Track_clevel_played((GC.Instance.curclevel + 1).ToString(), GC.Instance.hourglasswon[GC.Instance.curclevel] || hgwon ? "true" : "false");
			
			yield return new WaitForSeconds(2f);

			GC.Instance.MusicFadeOutCurrent(0.5f);

			yield return new WaitForSeconds(0.5f);

			GC.Instance.nextgs = GS.GS_PLAYING;
			GC.Instance.nextphase = 0;
			GC.Instance.lastwondiamond = GC.Instance.curclevel;
			// One photo per three levels, so level index 7 marks photo 2; all six photo flags are
			// then checked for the achievement.
			GC.Instance.photowon[GC.Instance.curclevel / 3] = true;
			bool collectedallphotos = true;
			for (int i = 0; i < 6; i++) {
				if (!GC.Instance.photowon[i]) {
					collectedallphotos = false;
					break;
				}
			}
			if (collectedallphotos) {
				GC.Instance.UnlockAchievement(TROPHIES.TR_COLLECTALLPHOTOS);
			}

			GC.Instance.SaveGame();

			GC.Instance.DimGame(0.3f);
			while (GC.Instance.faderDimGame.fading) {
				yield return null;
			}

			CleanUp();

			GC.Instance.LoadScene("Map", false, Mathf.Max(0.3f, 0.3f) + 0.5f);
		}

		private void CleanUp () {
			GC.Instance.HG.CB_OnTimeRanOut -= TutHGRanOut;
			GC.Instance.cvsmgrMainMenu.CB_OnCloseMainMenu -= OnCloseMainMenu;
			GC.Instance.cvsmgrMainMenu.CB_OnGoToMap -= OnClickedGoToMap;
			ALBG.transform.SetParent(GC.Instance.GetADestroy());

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
