/*
 * Plays the scripted intro and outro scenes for levels 11, 12 and 13 as six coroutines on the
 * partial Cinematics MonoBehaviour. Each one waits 0.3 s and pulls its characters from Persons. It
 * gives each character a starting pose, the same termBase string and a shown or hidden state, then
 * waits for GC.Instance.UnDimGame to finish before any motion. Dialogue advances one line per
 * GC.Instance.lmbpressed, with ShutUp, a short pause and new poses between speakers. Completion is
 * signalled only by the final write to phase: 99 after each intro and 199 after each outro, so
 * code watching phase sees it only after the closing hold.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Game {
	public partial class Cinematics : MonoBehaviour {

		/// <summary>
		///  CINEMA 11 : Level Intro
		/// </summary>
		IEnumerator LevelIntro11() {
			//set up
			yield return new WaitForSeconds (0.3f);

			// Both characters get the same termBase, so this scene's lines share one prefix
			// whichever of them speaks. Kate starts hidden and appears only after the car has
			// arrived.
			Person chKate = Persons ["CH_KATE"];
			chKate.SetPose (3, false);
			chKate.termBase = "SB_C2L01I";
            chKate.Hide();

			Person chTeamster = Persons ["CH_TEAMSTER"];
            chTeamster.SetPose(1, false);
            chTeamster.termBase = "SB_C2L01I";
			chTeamster.Show ();

			// GameObject.Find returns only active objects, so CAR must exist and be active here;
			// otherwise the chained GetComponent call throws before the scene plays.
			Mover m = GameObject.Find ("CAR").GetComponent<Mover> ();

			//show ca
			if (showca) {
				// Both branches undim over 0.3 s and poll faderDimGame.fading until it clears. The
				// showca branch also runs DisplayCA to completion through StartCoroutine before it
				// activates goSkip, so goSkip appears only after that routine ends.
				GC.Instance.UnDimGame (0.3f);
				while (GC.Instance.faderDimGame.fading)
					yield return null;
				yield return StartCoroutine(DisplayCA());
				GC.Instance.goSkip.SetActive (true);
			} else {
				GC.Instance.UnDimGame (0.3f);
				while (GC.Instance.faderDimGame.fading)
					yield return null;
			}


			yield return new WaitForSeconds (1.0f);
			// The two-argument Vector3 sets z to 0, so the car ends at (-6, -951, 0) after 1.0 s.
			// Polling m.moving keeps Kate from appearing until it stops.
			m.MoveTo (new Vector3(-6, -951), 1.0f, Mover.MoveMode.MM_SMOOTHSTEPDOUBLE, SAEB.SAEB_STOP, 0.0f, true);
			while (m.moving)
				yield return null;
			//continue

			yield return new WaitForSeconds (1.0f);
			chKate.Show ();
			// The 0.5 s fade is not awaited; the 1.0 s wait that follows outlasts it, so Kate is
			// fully faded in before she starts to move.
			chKate.fader.FadeIn (0.5f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, 0.0f);

			yield return new WaitForSeconds (1.0f);
			chKate.Move (1.0f, Mover.MoveMode.MM_LINEAR);
			while (chKate.mover.moving)
				yield return null;

			chTeamster.SetPose (1, false);
			chKate.SetPose (18, false);
			// Say starts a line, and the loop below holds it until GC.Instance.lmbpressed is true.
			// Each later step repeats the same pattern: press, ShutUp, 0.2 s pause, new poses,
			// Say.
			chKate.Say (false);

			//---2
			while (!GC.Instance.lmbpressed)
				yield return null;
			// Each wait loop needs lmbpressed to read false when it starts. The 0.2 s pause is the
			// only gap between one press and the next check, so a flag still true after it would
			// pass straight through the next line.
			chKate.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chKate.SetPose (4, false);
			chTeamster.SetPose (3, false);
			chTeamster.Say (false);

			//---3
			while (!GC.Instance.lmbpressed)
				yield return null;
			chTeamster.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chKate.SetPose (4, false);
			chTeamster.SetPose (2, false);
			chTeamster.Say (false);

			//---4
			while (!GC.Instance.lmbpressed)
				yield return null;
			chTeamster.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chKate.SetPose (4, false);
			chTeamster.SetPose (4, false);
			chTeamster.Say (false);

			//---5
			while (!GC.Instance.lmbpressed)
				yield return null;
			chTeamster.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chTeamster.SetPose (1, false);
			chKate.SetPose (7, false);
			chKate.Say (false);

			//---6
			while (!GC.Instance.lmbpressed)
				yield return null;
			chKate.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chKate.SetPose (18, false);
			chTeamster.SetPose (3, false);
			chTeamster.Say (false);

			//---7
			while (!GC.Instance.lmbpressed)
				yield return null;
			chTeamster.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chTeamster.SetPose (1, false);
			chKate.SetPose (5, false);
			chKate.Say (false);

			//---8
			while (!GC.Instance.lmbpressed)
				yield return null;
			chKate.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chKate.SetPose (18, false);
			chTeamster.SetPose (1, false);
			chTeamster.Say (false);

			//---9
			while (!GC.Instance.lmbpressed)
				yield return null;
			chTeamster.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chKate.SetPose (18, false);
			chTeamster.SetPose (4, false);
			chTeamster.Say (false);

			//---10
			while (!GC.Instance.lmbpressed)
				yield return null;
			chTeamster.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chTeamster.SetPose (1, false);
			chKate.SetPose (1, false);
			chKate.Say (false);

			//---11
			while (!GC.Instance.lmbpressed)
				yield return null;
			chKate.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chKate.SetPose (1, false);
			chTeamster.SetPose (1, false);
			chTeamster.Say (false);

			//---12
			while (!GC.Instance.lmbpressed)
				yield return null;
			chTeamster.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chTeamster.SetPose (2, false);
			chKate.SetPose (18, false);
			chKate.Say (false);

			//---13
			while (!GC.Instance.lmbpressed)
				yield return null;
			chKate.ShutUp ();
			yield return new WaitForSeconds (0.2f);

			// Together with the 0.2 s wait above, the scene holds 0.7 s after the last press
			// before it signals.
			yield return new WaitForSeconds (0.5f);
			phase = 99;
		}

		/// <summary>
		///  CINEMA 11 : Level Outro
		/// </summary>
		IEnumerator LevelOutro11() {
			//set up
			yield return new WaitForSeconds (0.3f);

			// Unlike the intro, both characters are visible from the start, so dialogue begins 0.5
			// s after the undim finishes.
			Person chKate = Persons ["CH_KATE"];
			chKate.SetPose (3, false);
			chKate.termBase = "SB_C2L01O";
			chKate.Show ();

			Person chTeamster = Persons ["CH_TEAMSTER"];
			chTeamster.SetPose (1, false);
			chTeamster.termBase = "SB_C2L01O";
			chTeamster.Show ();

			// The car is fetched up front but moves only after Kate has walked off.
			Mover m = GameObject.Find ("CAR").GetComponent<Mover> ();


			//show ca
			GC.Instance.UnDimGame (0.3f);
			while (GC.Instance.faderDimGame.fading)
				yield return null;
			yield return new WaitForSeconds (0.5f);
			//continue

			//1
			chKate.SetPose (4, false);
			chTeamster.SetPose (3, false);
			chTeamster.Say (false);

			//2
			while (!GC.Instance.lmbpressed)
				yield return null;
			chTeamster.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chTeamster.SetPose (1, false);
			chKate.SetPose (18, false);
			chKate.Say (false);

			//3
			while (!GC.Instance.lmbpressed)
				yield return null;
			chKate.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			// Move returns the walk's duration, which sets when the fade-out starts. For example,
			// a return of 1.0 gives a 0.9 s wait, and the 0.1 s fade then ends as the walk does.
			float dur = chKate.Move (1.0f, Mover.MoveMode.MM_LINEAR);
			//fade out during last 100ms
			yield return new WaitForSeconds (dur - 0.1f);
			// The fade runs alongside the last 0.1 s of the walk. A duration under 0.1 makes the
			// wait non-positive, so the fade starts almost at once.
			chKate.fader.FadeOut (0.1f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, 0.0f);
			while (chKate.mover.moving)
				yield return null;

			yield return new WaitForSeconds (0.5f);
			// The car leaves for (2207, -951, 0) over 3.0 s with MM_EXP, and the teamster's last
			// line starts only once it has stopped.
			m.MoveTo (new Vector3 (2207, -951.0f), 3.0f, Mover.MoveMode.MM_EXP, SAEB.SAEB_STOP, 0.0f, true);
			while (m.moving)
				yield return null;
			//4
			chTeamster.SetPose (4, false);
			chTeamster.Say (false);

			//5
			while (!GC.Instance.lmbpressed)
				yield return null;
			chTeamster.ShutUp ();
			yield return new WaitForSeconds (0.8f);

			// After the final press, an 0.8 s hold comes before 199 marks this outro as done.
			phase = 199;
		}


		/// <summary>
		///  CINEMA 12 : Level Intro
		/// </summary>
		IEnumerator LevelIntro12() {
			//set up
			yield return new WaitForSeconds (0.3f);

			// Kate and the thug are both visible from the start and share one termBase prefix for
			// this scene.
			Person chKate = Persons ["CH_KATE"];
			chKate.SetPose (1, false);
			chKate.termBase = "SB_C2L02I";
			chKate.Show ();

			Person chThug = Persons ["CH_THUG"];
			chThug.SetPose (1, false);
			chThug.termBase = "SB_C2L02I";
			chThug.Show ();

			// The three LocAnim clips start before the undim wait, so they are already running
			// when polling on faderDimGame ends. A missing or inactive object makes Find return
			// null, and the chained call then throws.
			GameObject.Find("LA_Cleaning").GetComponent<LocAnim>().Play(0.0f, "Default");
			GameObject.Find("LA_Coffee").GetComponent<LocAnim>().Play(0.0f, "Default");
			GameObject.Find("LA_Reading").GetComponent<LocAnim>().Play(0.0f, "Default");

			//show ca
			GC.Instance.UnDimGame (0.3f);
			while (GC.Instance.faderDimGame.fading)
				yield return null;
			//continue



			//1
			chKate.Move(1.0f, Mover.MoveMode.MM_LINEAR);
			// This is the first of three Move calls on Kate. Each is awaited through mover.moving
			// before the next one, so the segments run back to back rather than overlapping.
			while (chKate.mover.moving)
				yield return null;
			chKate.Move(1.0f, Mover.MoveMode.MM_LINEAR);
			while (chKate.mover.moving)
				yield return null;
			chKate.Move(1.0f, Mover.MoveMode.MM_LINEAR);
			while (chKate.mover.moving)
				yield return null;


			//2
			chKate.SetPose (18, false);
			// Kate holds pose 18 for 0.7 s before her first line starts.
			yield return new WaitForSeconds(0.7f);
			chThug.SetPose (1, false);
			chKate.Say (false);

			//3
			while (!GC.Instance.lmbpressed)
				yield return null;
			chKate.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chKate.SetPose (18, false);
			chThug.SetPose (2, false);
			chThug.Say (false);

			//4
			while (!GC.Instance.lmbpressed)
				yield return null;
			// On several of the thug's turns (here and at steps 7 and 10), he is reset to pose 1
			// before the 0.2 s pause, so he is idle during the gap.
			chThug.ShutUp ();
			chThug.SetPose (1, false);
			yield return new WaitForSeconds (0.2f);

			//5
			chThug.SetPose (1, false);
			chKate.SetPose (23, false);
			chKate.Say (false);

			//6
			while (!GC.Instance.lmbpressed)
				yield return null;
			chKate.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chKate.SetPose (18, false);
			chThug.SetPose (2, false);
			chThug.Say (false);

			//7
			while (!GC.Instance.lmbpressed)
				yield return null;
			chThug.ShutUp ();
			chThug.SetPose (1, false);
			yield return new WaitForSeconds (0.2f);

			//8
			chThug.SetPose (1, false);
			chKate.SetPose (7, false);
			chKate.Say (false);

			//9
			while (!GC.Instance.lmbpressed)
				yield return null;
			chKate.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chKate.SetPose (4, false);
			chThug.SetPose (2, false);
			chThug.Say (false);

			//10
			while (!GC.Instance.lmbpressed)
				yield return null;
			chThug.ShutUp ();
			chThug.SetPose (1, false);
			yield return new WaitForSeconds (0.2f);

			//11
			chThug.SetPose (1, false);
			chKate.SetPose (1, false);
			chKate.Say (false);

			//12
			while (!GC.Instance.lmbpressed)
				yield return null;
			chKate.ShutUp ();
			chKate.SetPose (18, false);
			yield return new WaitForSeconds (0.2f);

			//13
			chKate.SetPose (23, false);
			chThug.SetPose (1, false);
			chThug.Say (false);

			//14
			while (!GC.Instance.lmbpressed)
				yield return null;
			chThug.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chThug.SetPose (1, false);
			chKate.SetPose (18, false);
			chKate.Say (false);

			//15
			while (!GC.Instance.lmbpressed)
				yield return null;
			chKate.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chKate.SetPose (18, false);
			chThug.SetPose (2, false);
			chThug.Say (false);

			//16
			while (!GC.Instance.lmbpressed)
				yield return null;
			chThug.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chThug.SetPose (1, false);
			chKate.SetPose (7, false);
			chKate.Say (false);

			//17
			while (!GC.Instance.lmbpressed)
				yield return null;
			chKate.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chKate.SetPose (4, false);
			chThug.SetPose (2, false);
			chThug.Say (false);

			//18
			while (!GC.Instance.lmbpressed)
				yield return null;
			chThug.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chThug.SetPose (1, false);
			chKate.SetPose (1, false);
			chKate.Say (false);

			//19
			while (!GC.Instance.lmbpressed)
				yield return null;
			chKate.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chThug.SetPose (1, false);
			chKate.SetPose (6, false);
			chKate.Say (false);

			//20
			while (!GC.Instance.lmbpressed)
				yield return null;
			chKate.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chThug.SetPose (2, false);
			chKate.SetPose (18, false);
			chKate.Say (false);

			//21
			while (!GC.Instance.lmbpressed)
				yield return null;
			chKate.ShutUp ();
			// An 0.8 s hold after the last press comes before phase is set.
			yield return new WaitForSeconds (0.8f);



			phase = 99;
		}


		/// <summary>
		///  CINEMA 12 : Level Outro
		/// </summary>
		IEnumerator LevelOutro12() {
			//set up
			yield return new WaitForSeconds (0.3f);

			Person chKate = Persons ["CH_KATE"];
			// Kate opens in pose 15 and keeps it for her first three lines, while the thug's pose
			// alternates between 1 and 2.
			chKate.SetPose (15, false);
			chKate.termBase = "SB_C2L02O";
			chKate.Show ();

			Person chThug = Persons ["CH_THUG"];
			chThug.SetPose (1, false);
			chThug.termBase = "SB_C2L02O";
			chThug.Show ();



			// The same three LocAnim clips as in the intro are started here, again before the
			// undim wait.
			GameObject.Find("LA_Cleaning").GetComponent<LocAnim>().Play(0.0f, "Default");
			GameObject.Find("LA_Coffee").GetComponent<LocAnim>().Play(0.0f, "Default");
			GameObject.Find("LA_Reading").GetComponent<LocAnim>().Play(0.0f, "Default");

			//show ca
			GC.Instance.UnDimGame (0.3f);
			while (GC.Instance.faderDimGame.fading)
				yield return null;
			//continue

			yield return new WaitForSeconds (0.7f);
			//1
			chThug.SetPose (1, false);
			chKate.SetPose (15, false);
			chKate.Say (false);

			//2
			while (!GC.Instance.lmbpressed)
				yield return null;
			chKate.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			// Two back-to-back 0.2 s waits give a 0.4 s pause before Kate's second line, twice the
			// usual gap.
			yield return new WaitForSeconds (0.2f);
			chThug.SetPose (2, false);
			chKate.SetPose (15, false);
			chKate.Say (false);

			//3
			while (!GC.Instance.lmbpressed)
				yield return null;
			chKate.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chThug.SetPose (1, false);
			chKate.SetPose (15, false);
			chKate.Say (false);

			//4
			while (!GC.Instance.lmbpressed)
				yield return null;
			chKate.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chKate.SetPose (18, false);
			chThug.SetPose (2, false);
			chThug.Say (false);

			//5
			while (!GC.Instance.lmbpressed)
				yield return null;
			chThug.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chKate.SetPose (18, false);
			chThug.SetPose (1, false);
			chThug.Say (false);

			//6
			while (!GC.Instance.lmbpressed)
				yield return null;
			chThug.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chKate.SetPose (4, false);
			chThug.SetPose (2, false);
			chThug.Say (false);

			//7
			while (!GC.Instance.lmbpressed)
				yield return null;
			chThug.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chThug.SetPose (1, false);
			chKate.SetPose (18, false);
			chKate.Say (false);

			//8
			while (!GC.Instance.lmbpressed)
				yield return null;
			chKate.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chThug.SetPose (2, false);
			chKate.SetPose (1, false);
			chKate.Say (false);

			//9
			while (!GC.Instance.lmbpressed)
				yield return null;
			chKate.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chThug.SetPose (1, false);
			chKate.SetPose (1, false);
			chKate.Say (false);

			//10
			while (!GC.Instance.lmbpressed)
				yield return null;
			chKate.ShutUp ();

			// After the last line, Kate walks off in two awaited Move segments. No fade-out is
			// applied here, unlike the exits that use Move's returned duration.
			yield return new WaitForSeconds (0.5f);

			chKate.Move(1.0f, Mover.MoveMode.MM_LINEAR);
			while (chKate.mover.moving)
				yield return null;
			chKate.Move(1.0f, Mover.MoveMode.MM_LINEAR);
			while (chKate.mover.moving)
				yield return null;

			yield return new WaitForSeconds (0.8f);

			// 199 is written after an 0.8 s hold and marks this outro as finished.
			phase = 199;
		}


		/// <summary>
		///  CINEMA 13 : Level Intro
		/// </summary>
		IEnumerator LevelIntro13() {
			yield return new WaitForSeconds (0.3f);

			// Both characters are fetched before either is configured. Morty is shown at once,
			// while the driver stays hidden until the taxi has stopped.
			Person chMorty = Persons ["CH_MORTY"];
			Person chTaxiDriver = Persons ["CH_TAXIDRIVER"];

			chMorty.SetPose (6, false);
			chMorty.termBase = "SB_C2L03I";
			chMorty.Show ();

			chTaxiDriver.SetPose (2, false);
			chTaxiDriver.termBase = "SB_C2L03I";
			chTaxiDriver.Hide ();

			// The taxi's Mover is read from the same GameObject as its SpriteRenderer, so TAXI
			// must carry both components.
			SpriteRenderer srTaxi = GameObject.Find ("TAXI").GetComponent<SpriteRenderer> ();
			Mover mTaxi = srTaxi.GetComponent<Mover> ();



			GC.Instance.UnDimGame (0.3f);
			while (GC.Instance.faderDimGame.fading)
				yield return null;

			yield return new WaitForSeconds (0.5f);
			// The taxi reaches (649, -736, 0) over 3.0 s with MM_SMOOTHSTEP. The engine sound
			// starts right after the move begins, so it plays during the drive; the door sound
			// plays only once mTaxi.moving clears.
			mTaxi.MoveTo (new Vector3 (649, -736.0f), 3.0f, Mover.MoveMode.MM_SMOOTHSTEP, SAEB.SAEB_STOP, 0.0f, true);
			GC.Instance.SfxPlay (SND.SFX_L13_TAXIENGINE, false, 1.0f, true);
			while (mTaxi.moving)
				yield return null;
			GC.Instance.SfxPlay (SND.SFX_L13_TAXIDOOR, false, 1.0f, true);

			yield return new WaitForSeconds (0.5f);

			chTaxiDriver.Show ();
			// Unlike the 0.5 s fade in level 11, this 0.2 s fade is awaited through fader.fading
			// before the next wait.
			chTaxiDriver.fader.FadeIn (0.2f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, 0.0f);
			while (chTaxiDriver.fader.fading)
				yield return null;

			yield return new WaitForSeconds (0.3f);

			chTaxiDriver.SetPose (1, false);




			//Wait a little

			yield return new WaitForSeconds (0.5f);

			chMorty.SetPose (1, false);
			// The driver opens the dialogue, and from here each line waits on lmbpressed as in the
			// other scenes.
			chTaxiDriver.Say (false);

//1
			while (!GC.Instance.lmbpressed)
				yield return null;
			chTaxiDriver.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chTaxiDriver.SetPose (1, false);
			chMorty.SetPose (16, false);
			chMorty.Say (false);

//2
			while (!GC.Instance.lmbpressed)
				yield return null;
			chMorty.ShutUp ();

			chMorty.SetPose (6, false);
			yield return new WaitForSeconds (0.2f);
			chMorty.SetPose (6, false);
			chTaxiDriver.SetPose (3, false);
			chTaxiDriver.Say (false);

//3
			while (!GC.Instance.lmbpressed)
				yield return null;
			chTaxiDriver.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chTaxiDriver.SetPose (3, false);
			chMorty.SetPose (9, false);
			chMorty.Say (false);

//4
			while (!GC.Instance.lmbpressed)
				yield return null;
			chMorty.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chMorty.SetPose (7, false);
			chTaxiDriver.SetPose (3, false);
			chTaxiDriver.Say (false);

//5
			while (!GC.Instance.lmbpressed)
				yield return null;
			chTaxiDriver.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chTaxiDriver.SetPose (4, false);
			chMorty.SetPose (9, false);
			chMorty.Say (false);

//6
			while (!GC.Instance.lmbpressed)
				yield return null;
			chMorty.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chMorty.SetPose (2, false);
			chTaxiDriver.SetPose (1, false);
			chTaxiDriver.Say (false);

//7
			while (!GC.Instance.lmbpressed)
				yield return null;
			chTaxiDriver.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chTaxiDriver.SetPose (1, false);
			chMorty.SetPose (3, false);
			chMorty.Say (false);

//8
			while (!GC.Instance.lmbpressed)
				yield return null;
			chMorty.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chMorty.SetPose (2, false);
			chTaxiDriver.SetPose (4, false);
			chTaxiDriver.Say (false);

//9
			while (!GC.Instance.lmbpressed)
				yield return null;
			chTaxiDriver.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chTaxiDriver.SetPose (1, false);
			chMorty.SetPose (7, false);
			chMorty.Say (false);

//10
			while (!GC.Instance.lmbpressed)
				yield return null;
			chMorty.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chMorty.SetPose (7, false);
			chTaxiDriver.SetPose (4, false);
			chTaxiDriver.Say (false);

//11
			while (!GC.Instance.lmbpressed)
				yield return null;
			chTaxiDriver.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chTaxiDriver.SetPose (1, false);
			chMorty.SetPose (9, false);
			chMorty.Say (false);

//12
			while (!GC.Instance.lmbpressed)
				yield return null;
			chMorty.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chMorty.SetPose (7, false);
			chTaxiDriver.SetPose (4, false);
			chTaxiDriver.Say (false);

//13
			while (!GC.Instance.lmbpressed)
				yield return null;
			chTaxiDriver.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			// The 0.2 s and 0.8 s waits add up to a 1.0 s hold after the final press.
			yield return new WaitForSeconds (0.8f);

			phase = 99;
		}

		/// <summary>
		///  CINEMA 13 : Level Outro
		/// </summary>
		IEnumerator LevelOutro13() {
			yield return new WaitForSeconds (0.3f);

			// MF.Disable runs right after the opening 0.3 s wait, before any character is set up.
			GC.Instance.MF.Disable ();

			Person chMorty = Persons ["CH_MORTY"];
			chMorty.SetPose (1, false);
			chMorty.termBase = "SB_C2L03O";
			// Both characters start hidden. Morty is shown once the taxi stops; the driver is not
			// shown at any point in this scene, so its lines play while it stays hidden.
			chMorty.Hide ();

			Person chTaxiDriver = Persons ["CH_TAXIDRIVER"];
			chTaxiDriver.SetPose (1, false);
			chTaxiDriver.termBase = "SB_C2L03O";
			chTaxiDriver.Hide ();

			SpriteRenderer srTaxi = GameObject.Find ("TAXI").GetComponent<SpriteRenderer> ();
			Mover mTaxi = srTaxi.GetComponent<Mover> ();



			GC.Instance.UnDimGame (0.3f);
			while (GC.Instance.faderDimGame.fading)
				yield return null;



			yield return new WaitForSeconds (0.5f);
			// The taxi pulls in to (757, -960, 0) over 3.0 s, and Morty then fades in over 0.2 s.
			mTaxi.MoveTo (new Vector3 (757, -960.0f), 3.0f, Mover.MoveMode.MM_SMOOTHSTEP, SAEB.SAEB_STOP, 0.0f, true);
			while (mTaxi.moving)
				yield return null;
			//show morty
			yield return new WaitForSeconds (0.5f);
			chMorty.Show ();
			chMorty.fader.FadeIn (0.2f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, 0.0f);
			while (chMorty.fader.fading)
				yield return null;

			//---1
			yield return new WaitForSeconds (0.8f);
			chMorty.SetPose (1, false);
			chTaxiDriver.Say (false);

			//---2
			while (!GC.Instance.lmbpressed)
				yield return null;
			chTaxiDriver.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			chMorty.SetPose (15, false);
			chMorty.Say (false);

			//---3
			while (!GC.Instance.lmbpressed)
				yield return null;
			chMorty.ShutUp ();
			yield return new WaitForSeconds (0.2f);

			//---4
			chMorty.SetPose (1, false);
			chTaxiDriver.Say (false);

			//---5
			while (!GC.Instance.lmbpressed)
				yield return null;
			chTaxiDriver.ShutUp ();
			yield return new WaitForSeconds (0.2f);

			//---6
			chMorty.SetPose (8, false);
			chMorty.Say (false);

			//---7
			while (!GC.Instance.lmbpressed)
				yield return null;
			chMorty.ShutUp ();
			yield return new WaitForSeconds (0.2f);
			// The 3.0 s MM_EXP departure to (2000, -960, 0) is not awaited at first. After 0.7 s
			// Morty switches to pose 1 while the taxi is still moving, and only then does the loop
			// wait for it to stop.
			mTaxi.MoveTo (new Vector3 (2000.0f, -960.0f), 3.0f, Mover.MoveMode.MM_EXP, SAEB.SAEB_STOP, 0.0f, true);
			yield return new WaitForSeconds (0.7f);
			chMorty.SetPose (1, false);
			while (mTaxi.moving)
				yield return null;

			//Wait a little

			yield return new WaitForSeconds (0.5f);

			chMorty.Move (1.0f, Mover.MoveMode.MM_LINEAR);
			while (chMorty.mover.moving)
				yield return null;

			// As in the level 11 outro, the second segment's returned duration times a 0.1 s
			// fade-out so Morty vanishes as his walk ends. The first segment is walked fully
			// visible.
			float dur = chMorty.Move (1.0f, Mover.MoveMode.MM_LINEAR);
			//fade out during last 100ms
			yield return new WaitForSeconds (dur - 0.1f);
			chMorty.fader.FadeOut (0.1f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, 0.0f);

			while (chMorty.mover.moving)
				yield return null;

			yield return new WaitForSeconds (0.5f);
			// 199 is written after a 0.5 s hold and ends the last outro.
			phase = 199;
		}
	}
}
