/*
 * Plays the intro and outro cutscenes of levels 49 to 51 and the intro of level 52 as Unity
 * coroutines on the Cinematics partial class. Each one looks up its actors in Persons, poses them,
 * gives them the same termBase, and shows or hides them. It then lifts the game dim layer through
 * GC.Instance.UnDimGame and waits until faderDimGame stops fading. The talk is a chain of beats:
 * set poses, call Say or Think on one actor, poll GC.Instance.lmbpressed once per frame until it
 * is true, call ShutUp, then pause. Walks and scene cuts wait on the mover or the fader the same
 * way, and each coroutine ends by setting phase, to 99 after an intro and to 199 after an outro.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Game {
public partial class Cinematics : MonoBehaviour {

	/* Desert
	*/
	// 061 Desert: Start level
	IEnumerator LevelIntro49() {

		// Setup waits 0.3 s, and everything up to UnDimGame is done before the dim layer starts to
		// fade out. The first frame that shows through therefore already has all four actors posed
		// and shown.
		yield return new WaitForSeconds(0.3f);
		// Actors
		// Kate
		Person chKate = Persons["CH_KATE"];
		chKate.SetPose(1, false);
		// Each coroutine here sets termBase on every actor it uses, so the value left by the scene
		// before is always overwritten.
		chKate.termBase = "SB_C5L09I";
		chKate.Show();
		// Morty
		Person chMorty = Persons["CH_MORTY"];
		chMorty.SetPose(1, false);
		chMorty.termBase = "SB_C5L09I";
		chMorty.Show();
		// Bellydancer
		Person chBellydancer = Persons["CH_BELLYDANCER"];
		chBellydancer.SetPose(1, false);
		chBellydancer.termBase = "SB_C5L09I";
		chBellydancer.Show();
		// Thug
		Person chThug = Persons["CH_THUG"];
		chThug.SetPose(1, false);
		chThug.termBase = "SB_C5L09I";
		chThug.Show();

		// UnDimGame fades faderDimGame to 0 and then deactivates the dim object (SAEB_DEACTIVATE).
		// The loop below keeps the first line from starting until that fade has ended.
		GC.Instance.UnDimGame (0.3f);
		while (GC.Instance.faderDimGame.fading) {
			yield return null;
		}

		yield return new WaitForSeconds(0.5f);

		// Beat order used through the whole scene: the listeners are posed first and the speaker
		// usually last. Say(false) or Think() then opens the line, and the loop holds the
		// coroutine one frame at a time until lmbpressed is true.
		chMorty.SetPose(7, false);
		chBellydancer.SetPose(1, false);
		chThug.SetPose(2, false);
		chKate.SetPose(18, false);
		chKate.Say(false);
		// There is no timeout, so the scene stays on this line for as long as lmbpressed stays
		// false.
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chKate.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chKate.SetPose(18, false);
		chMorty.SetPose(6, false);
		chBellydancer.SetPose(4, false);
		chThug.SetPose(1, false);
		// Think is followed by the same click wait and ShutUp as Say, so the two kinds of line are
		// interchangeable in the beat pattern.
		chThug.Think();
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chThug.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chKate.SetPose(4, false);
		chMorty.SetPose(7, false);
		chBellydancer.SetPose(1, false);
		chThug.SetPose(1, false);
		chThug.Think();
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chThug.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chKate.SetPose(4, false);
		chMorty.SetPose(7, false);
		chBellydancer.SetPose(4, false);
		chThug.SetPose(2, false);
		chThug.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chThug.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chMorty.SetPose(2, false);
		chBellydancer.SetPose(1, false);
		chThug.SetPose(1, false);
		chKate.SetPose(18, false);
		chKate.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chKate.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chKate.SetPose(18, false);
		chMorty.SetPose(7, false);
		chBellydancer.SetPose(1, false);
		chThug.SetPose(2, false);
		chThug.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chThug.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chKate.SetPose(1, false);
		// Bellydancer is posed in every beat but never calls Say or Think in this scene; only
		// Kate, Morty and Thug speak.
		chBellydancer.SetPose(4, false);
		chThug.SetPose(2, false);
		chMorty.SetPose(16, false);
		chMorty.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chMorty.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chKate.SetPose(18, false);
		chMorty.SetPose(7, false);
		chBellydancer.SetPose(3, false);
		chThug.SetPose(3, false);
		chThug.Think();
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chThug.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chKate.SetPose(23, false);
		chMorty.SetPose(2, false);
		chBellydancer.SetPose(1, false);
		chThug.SetPose(2, false);
		chThug.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chThug.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chKate.SetPose(18, false);
		chMorty.SetPose(7, false);
		chBellydancer.SetPose(4, false);
		chThug.SetPose(1, false);
		chThug.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chThug.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chKate.SetPose(1, false);
		chMorty.SetPose(3, false);
		chBellydancer.SetPose(1, false);
		chThug.SetPose(2, false);
		chThug.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chThug.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chMorty.SetPose(2, false);
		chBellydancer.SetPose(5, false);
		chThug.SetPose(2, false);
		chKate.SetPose(18, false);
		chKate.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chKate.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chKate.SetPose(18, false);
		chMorty.SetPose(7, false);
		chBellydancer.SetPose(1, false);
		chThug.SetPose(1, false);
		chThug.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chThug.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chKate.SetPose(4, false);
		chMorty.SetPose(2, false);
		chBellydancer.SetPose(4, false);
		chThug.SetPose(2, false);
		chThug.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chThug.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chKate.SetPose(23, false);
		chBellydancer.SetPose(4, false);
		chThug.SetPose(1, false);
		chMorty.SetPose(6, false);
		chMorty.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chMorty.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chKate.SetPose(22, false);
		chMorty.SetPose(3, false);
		chBellydancer.SetPose(1, false);
		chThug.SetPose(2, false);
		chThug.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chThug.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chKate.SetPose(1, false);
		chMorty.SetPose(7, false);
		chBellydancer.SetPose(1, false);
		chThug.SetPose(1, false);
		chThug.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chThug.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chKate.SetPose(18, false);
		chMorty.SetPose(6, false);
		chBellydancer.SetPose(4, false);
		chThug.SetPose(2, false);
		chThug.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chThug.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chKate.SetPose(4, false);
		chMorty.SetPose(2, false);
		chBellydancer.SetPose(1, false);
		chThug.SetPose(1, false);
		chThug.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chThug.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chKate.SetPose(4, false);
		chMorty.SetPose(7, false);
		chBellydancer.SetPose(1, false);
		chThug.SetPose(2, false);
		chThug.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chThug.ShutUp();

		// A longer 0.9 s hold follows the last line instead of the usual 0.2 s.
		yield return new WaitForSeconds(0.9f);

		// Setting phase is the last step; every intro in this file ends with 99, and every outro
		// with 199.
		phase = 99;

	}

	// 061 Desert: End level
	IEnumerator LevelOutro49() {

		// Only Morty and Thug are set up here; the other actors are neither shown nor hidden, so
		// they keep whatever visibility they had.
		yield return new WaitForSeconds(0.3f);
		// Actors
		// Morty
		Person chMorty = Persons["CH_MORTY"];
		chMorty.SetPose(1, false);
		chMorty.termBase = "SB_C5L09O";
		chMorty.Show();
		// Thug
		Person chThug = Persons["CH_THUG"];
		chThug.SetPose(1, false);
		chThug.termBase = "SB_C5L09O";
		chThug.Show();

		GC.Instance.UnDimGame (0.3f);
		while (GC.Instance.faderDimGame.fading) {
			yield return null;
		}

		yield return new WaitForSeconds(0.5f);

		chMorty.SetPose(7, false);
		chThug.SetPose(1, false);
		chThug.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chThug.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chThug.SetPose(1, false);
		chMorty.SetPose(2, false);
		// Morty's first line is a Think; from here on his lines alternate with Thug's.
		chMorty.Think();
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chMorty.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chThug.SetPose(1, false);
		chMorty.SetPose(9, false);
		chMorty.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chMorty.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chMorty.SetPose(2, false);
		chThug.SetPose(1, false);
		chThug.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chThug.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chThug.SetPose(1, false);
		chMorty.SetPose(7, false);
		chMorty.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chMorty.ShutUp();

		yield return new WaitForSeconds(0.7f);

		// Morty is hidden for 2.9 s while Thug holds pose 6, then shown again in pose 9 for Thug's
		// next line. No fade covers this, so the disappearance happens on screen.
		chMorty.Hide();
		chThug.SetPose(6, false);
		yield return new WaitForSeconds(2.9f);
		chMorty.Show();
		chMorty.SetPose(9, false);
		chThug.SetPose(3, false);
		chThug.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chThug.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chThug.SetPose(1, false);
		chMorty.SetPose(7, false);
		chMorty.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chMorty.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chMorty.SetPose(2, false);
		chThug.SetPose(1, false);
		chThug.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chThug.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chThug.SetPose(1, false);
		chMorty.SetPose(9, false);
		chMorty.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chMorty.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chMorty.SetPose(2, false);
		chThug.SetPose(1, false);
		chThug.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chThug.ShutUp();

		yield return new WaitForSeconds(0.2f);

		// Thug changes pose, and 0.2 s later Morty starts leaving along his waypoints.
		chThug.SetPose(4, false);

		yield return new WaitForSeconds(0.2f);

		chMorty.SetPose(29, false);
		// Waypoints[curWaypoint++] reads the current entry and then advances the index. The two
		// MoveTo calls therefore take consecutive waypoints and leave curWaypoint two places
		// further on; from 0 they use entries 0 and 1 and leave it at 2.
		chMorty.mover.MoveTo(chMorty.Waypoints[chMorty.curWaypoint++].localPosition, 0.4f, Mover.MoveMode.MM_LINEAR, SAEB.SAEB_STOP, 0f, true);
		while (chMorty.mover.moving) {
			yield return null;
		}
		chMorty.mover.MoveTo(chMorty.Waypoints[chMorty.curWaypoint++].localPosition, 0.5f, Mover.MoveMode.MM_LINEAR, SAEB.SAEB_STOP, 0f, true);
		// The turn to -57 degrees runs 0.6 s, while the second move runs 0.5 s. The loop below
		// waits only on the mover, so the turn still has about 0.1 s left when Thug is set back to
		// pose 1.
		chMorty.rotator.RotateTo(-57.0f, 0.6f, Rotator.RotMode.RM_LINEAR, SAEB.SAEB_STOP, 0f);
		while (chMorty.mover.moving) {
			yield return null;
		}

		chThug.SetPose(1, false);

		yield return new WaitForSeconds(1.2f);

		// The outro ends with the dim layer still off; no DimGame runs in this coroutine.
		phase = 199;

	}

/* 50 Cave
*/
	// 062 Cave: Start level
	IEnumerator LevelIntro50() {

		// Intro of the cave scene: Kate, Bellydancer and Thug speak first, then a cut under the
		// dim layer hands the scene to Morty.
		yield return new WaitForSeconds(0.3f);
		// Actors
		// Kate
		Person chKate = Persons["CH_KATE"];
		chKate.SetPose(1, false);
		chKate.termBase = "SB_C5L10I";
		chKate.Show();
		// Morty
		Person chMorty = Persons["CH_MORTY"];
		chMorty.SetPose(1, false);
		chMorty.termBase = "SB_C5L10I";
		// Morty is configured but hidden; he is shown only at the cut, when the other three are
		// hidden.
		chMorty.Hide();
		// Bellydancer
		Person chBellydancer = Persons["CH_BELLYDANCER"];
		chBellydancer.SetPose(1, false);
		chBellydancer.termBase = "SB_C5L10I";
		chBellydancer.Show();
		// Thug
		Person chThug = Persons["CH_THUG"];
		chThug.SetPose(1, false);
		chThug.termBase = "SB_C5L10I";
		chThug.Show();

		// Ambience
		AmbientAudio aaDesert = GameObject.Find("AmbientDesert").GetComponent<AmbientAudio>();
		// Both ambient objects are looked up by name at setup. GameObject.Find returns null when
		// no active object has that name, and GetComponent would then throw.
		AmbientAudio aaCave = GameObject.Find("AmbientCave").GetComponent<AmbientAudio>();

		GC.Instance.UnDimGame (0.3f);
		while (GC.Instance.faderDimGame.fading) {
			yield return null;
		}

		yield return new WaitForSeconds(0.5f);

		chBellydancer.SetPose(4, false);
		chThug.SetPose(2, false);
		chKate.SetPose(7, false);
		chKate.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chKate.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chKate.SetPose(23, false);
		chBellydancer.SetPose(1, false);
		chThug.SetPose(1, false);
		chThug.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chThug.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chBellydancer.SetPose(4, false);
		chThug.SetPose(2, false);
		chKate.SetPose(22, false);
		chKate.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chKate.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chKate.SetPose(23, false);
		chThug.SetPose(2, false);
		chBellydancer.SetPose(2, false);
		chBellydancer.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chBellydancer.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chBellydancer.SetPose(1, false);
		chThug.SetPose(2, false);
		chKate.SetPose(22, false);
		chKate.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chKate.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chKate.SetPose(1, false);
		chBellydancer.SetPose(4, false);
		chThug.SetPose(1, false);
		chThug.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chThug.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chBellydancer.SetPose(1, false);
		chThug.SetPose(2, false);
		chKate.SetPose(35, false);
		chKate.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chKate.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chKate.SetPose(35, false);
		chThug.SetPose(2, false);
		chBellydancer.SetPose(1, false);
		chBellydancer.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chBellydancer.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chKate.SetPose(36, false);
		chBellydancer.SetPose(4, false);
		chThug.SetPose(1, false);
		chThug.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chThug.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chKate.SetPose(36, false);
		chThug.SetPose(2, false);
		chBellydancer.SetPose(2, false);
		chBellydancer.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chBellydancer.ShutUp();

		yield return new WaitForSeconds(0.2f);

		chKate.SetPose(36, false);
		chBellydancer.SetPose(4, false);
		chThug.SetPose(2, false);
		chThug.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chThug.ShutUp();

		yield return new WaitForSeconds(0.2f);

		// This line has no pose change, so every actor keeps the pose from the beat before,
		// Bellydancer in pose 4.
		chBellydancer.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chBellydancer.ShutUp();

		// Cut to outside the cave

		GC.Instance.DimGame(0.3f);
		// Waiting for the dim fade to finish before the swap below means the actors, the ambience
		// and the active objects change behind a fully dimmed screen.
		while (GC.Instance.faderDimGame.fading) {
			yield return null;
		}
		AS0.SetActive(false);
		// Kate, Bellydancer and Thug leave, and Morty, hidden since setup, appears; aaCave is
		// activated at the same moment.
		chKate.Hide();
		chBellydancer.Hide();
		chThug.Hide();
		chMorty.Show();
		aaCave.Activate();
		AS1.gameObject.SetActive(true);

		// The screen is undimmed again only after the swap is complete.
		GC.Instance.UnDimGame(0.3f);
		while (GC.Instance.faderDimGame.fading) {
			yield return null;
		}

		yield return new WaitForSeconds(0.8f);

		// No SetPose runs after the cut, so Morty's three lines keep the pose 1 he was given at
		// setup; the gaps between them are 0.5 s.
		chMorty.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chMorty.ShutUp();

		yield return new WaitForSeconds(0.5f);

		chMorty.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chMorty.ShutUp();

		yield return new WaitForSeconds(0.5f);

		chMorty.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chMorty.ShutUp();

		yield return new WaitForSeconds(0.5f);

		phase = 99;

	}

	// 062 Cave: End level
	IEnumerator LevelOutro50() {

		// Now inside the cave
		yield return new WaitForSeconds(0.3f);
		// Actors
		// Morty
		Person chMorty = Persons["CH_MORTY"];
		// Only Morty is set up; his movement is split into two Move calls with three lines between
		// them.
		chMorty.SetPose(1, false);
		chMorty.termBase = "SB_C5L10O";
		chMorty.Show();

		GC.Instance.UnDimGame (0.3f);
		while (GC.Instance.faderDimGame.fading) {
			yield return null;
		}

		yield return new WaitForSeconds(0.5f);

		// The coroutine waits on mover.moving, and pose 1 is set again once the mover stops, as
		// after the other Move calls in this file.
		chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
		while (chMorty.mover.moving) {
			yield return null;
		}
		chMorty.SetPose(1, false);

		yield return new WaitForSeconds(0.5f);

		chMorty.SetPose(2, false);
		chMorty.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chMorty.ShutUp();

		yield return new WaitForSeconds(0.5f);

		chMorty.SetPose(9, false);
		chMorty.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chMorty.ShutUp();

		yield return new WaitForSeconds(0.5f);

		chMorty.SetPose(7, false);
		chMorty.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chMorty.ShutUp();

		yield return new WaitForSeconds(0.5f);

		float dur;
		// The value Move returns is used as a time in seconds. The scale from SCALEONE to half of
		// it runs over the same dur, so shrinking and moving are started together with one length.
		dur = chMorty.Move(0.5f, Mover.MoveMode.MM_LINEAR);
		chMorty.scaler.Scale(CONSTS.SCALEONE * 1f, CONSTS.SCALEONE * 0.5f, dur, Scaler.ScaleMode.SM_LINEAR, SAEB.SAEB_STOP);
		// Waiting dur - 0.2 before a 0.2 s DimGame makes the dim layer full as the scale ends.
		// With dur 1.0, the wait is 0.8 s and the fade runs from 0.8 to 1.0 s.
		yield return new WaitForSeconds(dur - 0.2f);

		GC.Instance.DimGame(0.2f);
		while (GC.Instance.faderDimGame.fading) {
			yield return null;
		}
		// Unlike the other outros here, this one ends with the dim layer up, since no UnDimGame
		// follows this DimGame.
		dimgame = false;

		phase = 199;

	}

	// 063 Desert 2: beginning
	IEnumerator LevelIntro51() {

		yield return new WaitForSeconds(0.3f);
		// Actors
		// Kate
		Person chKate = Persons["CH_KATE"];
		chKate.SetPose(1, false);
		chKate.termBase = "SB_C6L01I";
		chKate.Show();
		// Bellydancer
		Person chBellydancer = Persons["CH_BELLYDANCER"];
		chBellydancer.SetPose(1, false);
		chBellydancer.termBase = "SB_C6L01I";
		chBellydancer.Show();

		// With showca set, the screen is undimmed first and DisplayCA runs to its end as a nested
		// coroutine, because yield return StartCoroutine waits for it. goSkip is switched on only
		// after that. Without showca, only the undim runs.
		if (showca) {
			GC.Instance.UnDimGame (0.3f);
			while (GC.Instance.faderDimGame.fading) {
				yield return null;
			}
			yield return StartCoroutine(DisplayCA());
			GC.Instance.goSkip.SetActive(true);
		} else {
			GC.Instance.UnDimGame (0.3f);
			while (GC.Instance.faderDimGame.fading) {
				yield return null;
			}
		}

		// Move the two characters forward
		chKate.Move(1.0f, Mover.MoveMode.MM_LINEAR);
		chBellydancer.Move(1.0f, Mover.MoveMode.MM_LINEAR);
		// The loop runs while either actor still moves. After each frame, whichever one has
		// stopped is set to pose 1, so the first to arrive stands still while the other finishes,
		// and gets SetPose(1) again every frame until then.
		while (chKate.mover.moving || chBellydancer.mover.moving) {
			yield return null;
			if (!chKate.mover.moving) {
				chKate.SetPose(1, false);
			}
			if (!chBellydancer.mover.moving) {
				chBellydancer.SetPose(1, false);
			}
		}
		// Start conversation
		yield return new WaitForSeconds(1.0f);

		chKate.SetPose(1, false);
		chBellydancer.SetPose(2, false);
		chBellydancer.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chBellydancer.ShutUp();

		yield return new WaitForSeconds(0.5f);

		chKate.SetPose(4, false);
		chBellydancer.SetPose(1, false);
		chBellydancer.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chBellydancer.ShutUp();

		yield return new WaitForSeconds(0.5f);

		chKate.SetPose(4, false);
		chBellydancer.SetPose(3, false);
		chBellydancer.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chBellydancer.ShutUp();

		yield return new WaitForSeconds(0.5f);

		chBellydancer.SetPose(1, false);
		chKate.SetPose(18, false);
		chKate.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chKate.ShutUp();

		yield return new WaitForSeconds(0.5f);

		chBellydancer.SetPose(1, false);
		chKate.SetPose(7, false);
		chKate.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chKate.ShutUp();

		yield return new WaitForSeconds(0.5f);

		chKate.SetPose(1, false);
		chBellydancer.SetPose(4, false);
		chBellydancer.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chBellydancer.ShutUp();

		yield return new WaitForSeconds(0.5f);

		chKate.SetPose(22, false);
		chBellydancer.SetPose(5, false);
		chBellydancer.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chBellydancer.ShutUp();

		yield return new WaitForSeconds(0.5f);

		chKate.SetPose(4, false);
		chBellydancer.SetPose(2, false);
		chBellydancer.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chBellydancer.ShutUp();

		yield return new WaitForSeconds(0.5f);

		chKate.SetPose(1, false);
		chBellydancer.SetPose(4, false);
		chBellydancer.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chBellydancer.ShutUp();

		yield return new WaitForSeconds(0.5f);

		chBellydancer.SetPose(4, false);
		chKate.SetPose(7, false);
		chKate.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chKate.ShutUp();

		yield return new WaitForSeconds(0.5f);

		chKate.SetPose(18, false);
		chBellydancer.SetPose(1, false);
		chBellydancer.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chBellydancer.ShutUp();

		yield return new WaitForSeconds(0.5f);

		chBellydancer.SetPose(4, false);
		chKate.SetPose(4, false);
		chKate.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chKate.ShutUp();

		yield return new WaitForSeconds(0.5f);

		// Only Bellydancer moves at the end, and the coroutine waits for her mover before the last
		// 0.5 s hold.
		chBellydancer.Move(1.0f, Mover.MoveMode.MM_LINEAR);
		while (chBellydancer.mover.moving) {
			yield return null;
		}

		yield return new WaitForSeconds(0.5f);

		phase = 99;

	}

	// 063 Desert 2: end
	IEnumerator LevelOutro51() {

		yield return new WaitForSeconds(0.3f);
		// Actors
		// Kate
		Person chKate = Persons["CH_KATE"];
		// Kate starts in pose 3 here, while every other actor in this file starts in pose 1.
		chKate.SetPose(3, false);
		chKate.termBase = "SB_C6L01O";
		chKate.Show();
		// The water animation on LA_Water is started before the undim, so it is already playing
		// when the scene becomes visible.
		LocAnim laWater = GameObject.Find("LA_Water").GetComponent<LocAnim>();
		laWater.Play(0f, "Default");

		GC.Instance.UnDimGame (0.3f);
		while (GC.Instance.faderDimGame.fading) {
			yield return null;
		}

		yield return new WaitForSeconds(1.5f);

		// All six lines in this outro are Kate's; only her pose changes between them.
		chKate.SetPose(4, false);
		chKate.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chKate.ShutUp();

		yield return new WaitForSeconds(0.5f);
		
		chKate.SetPose(1, false);
		chKate.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chKate.ShutUp();

		yield return new WaitForSeconds(0.5f);

		chKate.SetPose(36, false);
		chKate.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chKate.ShutUp();

		yield return new WaitForSeconds(0.5f);

		chKate.SetPose(1, false);
		chKate.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chKate.ShutUp();

		yield return new WaitForSeconds(0.5f);

		chKate.SetPose(1, false);
		chKate.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chKate.ShutUp();

		// The gaps grow to 1 s around the final line, against 0.5 s between the earlier ones.
		yield return new WaitForSeconds(1f);

		chKate.SetPose(36, false);
		chKate.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chKate.ShutUp();

		yield return new WaitForSeconds(1f);

		phase = 199;

	}

/* Level 52
*/
	// 064 Desert 3: Cartoon 1st, adventure
	IEnumerator LevelIntro52() {

		yield return new WaitForSeconds(0.3f);
		// Actors
		// Morty
		Person chMortimer = Persons["CH_MORTY"];
		// The local is named chMortimer but reads the CH_MORTY entry, the same key the other
		// scenes use for Morty.
		chMortimer.SetPose(1, false);
		chMortimer.termBase = "SB_C6L02I";
		chMortimer.Show();

		GC.Instance.UnDimGame (0.3f);
		while (GC.Instance.faderDimGame.fading) {
			yield return null;
		}

		yield return new WaitForSeconds(0.5f);

		// Characters move forward
		chMortimer.Move(1.0f, Mover.MoveMode.MM_LINEAR);
		while (chMortimer.mover.moving) {
			yield return null;
		}
		// Pose 1 is restored after the Move, and a 1 s hold comes before the first of Morty's
		// eight lines.
		chMortimer.SetPose(1, false);
		yield return new WaitForSeconds(1.0f);

		chMortimer.SetPose(2, false);
		chMortimer.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chMortimer.ShutUp();

		yield return new WaitForSeconds(0.5f);

		// This and the next line both use pose 14; consecutive lines may repeat a pose, and
		// SetPose is still called for each.
		chMortimer.SetPose(14, false);
		chMortimer.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chMortimer.ShutUp();

		yield return new WaitForSeconds(0.5f);

		chMortimer.SetPose(14, false);
		chMortimer.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chMortimer.ShutUp();

		yield return new WaitForSeconds(0.5f);

		chMortimer.SetPose(2, false);
		chMortimer.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chMortimer.ShutUp();

		yield return new WaitForSeconds(0.5f);

		chMortimer.SetPose(16, false);
		chMortimer.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chMortimer.ShutUp();

		yield return new WaitForSeconds(0.5f);

		chMortimer.SetPose(2, false);
		chMortimer.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chMortimer.ShutUp();

		yield return new WaitForSeconds(0.5f);

		chMortimer.SetPose(9, false);
		chMortimer.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chMortimer.ShutUp();

		yield return new WaitForSeconds(0.5f);

		chMortimer.SetPose(16, false);
		chMortimer.Say(false);
		while(!GC.Instance.lmbpressed) {
			yield return null;
		}
		chMortimer.ShutUp();

		yield return new WaitForSeconds(0.5f);

		// Two 0.5 s waits in a row give a 1 s hold before phase 99 ends the intro.
		yield return new WaitForSeconds(0.5f);

		phase = 99;

	}

}
}
