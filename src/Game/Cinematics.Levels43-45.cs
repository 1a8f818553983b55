/*
 * Six coroutines play dialogue scenes. Each one waits briefly, fetches its characters from
 * Persons, gives them one term prefix and shows or hides them. It then fades the dim layer off
 * through GC.Instance and waits for that fade to finish. The body is a fixed run of steps: set
 * poses, open one speech bubble, poll GC.Instance.lmbpressed every frame until a tap, close the
 * bubble and pause. Some scenes dim the game again and clear dimgame at the end. Every scene
 * finishes by writing phase, 99 for the Intro methods and 199 for the Outro ones, and that is the
 * only sign of completion these methods give.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Game {

	public partial class Cinematics : MonoBehaviour {

		/// <summary>
		/// Both characters are hidden at setup and get no Show call later in this scene. This is
		/// one of three scenes that set the camera background and dim the game again before
		/// finishing.
		/// </summary>
		IEnumerator LevelIntro43 () {
				// The 0.3 s delay runs before any character is touched, so for that time the
				// characters keep whatever pose, prefix and visibility the previous scene left on
				// them.
				yield return new WaitForSeconds (0.3f); 

				// The same Person objects are fetched by key in every scene, and all later steps
				// act through these local references.
				Person chKate = Persons ["CH_KATE"];
				chKate.SetPose (SIDEPOSES.IDLE);
				// termBase is the only text input a scene gives: Say takes no term key, so the
				// line shown must be picked inside Person from this prefix and its own state. The
				// order of the Say calls below therefore fixes the order of the lines.
				chKate.termBase = "SB_C5L03I"; 
				chKate.Hide ();  

				Person chMorty = Persons ["CH_MORTY"];
				chMorty.SetPose (SIDEPOSES.IDLE);
				chMorty.termBase = "SB_C5L03I";
				chMorty.Hide ();  

				// The three-argument Color constructor leaves alpha at 1. LevelOutro43 and both
				// level-44 scenes do not set this colour, so they keep whatever the camera already
				// has.
				GC.Instance.camMain.backgroundColor = new Color (0.043f, 0.768f, 1f);
				// UnDimGame starts a 0.3 s fade and returns at once. The loop below yields one
				// frame at a time until faderDimGame stops fading, so no line opens while the
				// screen is still dimmed.
				GC.Instance.UnDimGame (0.3f);
				while (GC.Instance.faderDimGame.fading) {
						yield return null;
				}
				// A further half-second pause after the fade ends, before the first bubble.
				yield return new WaitForSeconds (0.5f); 

				// Each dialogue step follows one pattern: set poses, open the speaker's bubble,
				// wait for a tap, close it, pause. Poses are set before Say, so the new pose is
				// already applied when the bubble opens.
				chMorty.SetPose (SIDEPOSES.IDLE);
				chKate.SetPose (SIDEPOSES.IDLE);
				chKate.Say (false);
				// There is no timeout: the coroutine stays here across frames until lmbpressed
				// reads true, so the scene moves on only on input.
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				// The 0.2 s pause spans several frames. Without it, the next wait loop would make
				// its first check in the same frame that just saw the tap, and the following line
				// could close at once.
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.IDLE);
				chMorty.SetPose (SIDEPOSES.IDLE);
				chMorty.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chMorty.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 


				chMorty.SetPose (SIDEPOSES.IDLE);
				chKate.SetPose (SIDEPOSES.IDLE);
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.IDLE);
				chMorty.SetPose (SIDEPOSES.IDLE);
				chMorty.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chMorty.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 


				chMorty.SetPose (SIDEPOSES.IDLE);
				chKate.SetPose (SIDEPOSES.IDLE);
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.IDLE);
				chMorty.SetPose (SIDEPOSES.IDLE);
				chMorty.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chMorty.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 


				chMorty.SetPose (SIDEPOSES.IDLE);
				chKate.SetPose (SIDEPOSES.IDLE);
				// Kate speaks here and again in the next step. Each Say still needs its own tap,
				// and nothing changes on screen between the two but the bubble.
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chMorty.SetPose (SIDEPOSES.IDLE);
				chKate.SetPose (SIDEPOSES.IDLE);
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.IDLE);
				chMorty.SetPose (SIDEPOSES.IDLE);
				chMorty.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chMorty.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 


				chMorty.SetPose (SIDEPOSES.IDLE);
				chKate.SetPose (SIDEPOSES.IDLE);
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.IDLE);
				chMorty.SetPose (SIDEPOSES.IDLE);
				chMorty.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chMorty.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 


				chKate.SetPose (SIDEPOSES.IDLE);
				chMorty.SetPose (SIDEPOSES.IDLE);
				// First of two Morty lines in a row, with the same poses for both.
				chMorty.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chMorty.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.IDLE);
				chMorty.SetPose (SIDEPOSES.IDLE);
				chMorty.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chMorty.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chMorty.SetPose (SIDEPOSES.IDLE);
				chKate.SetPose (SIDEPOSES.IDLE);
				// The last step uses Think instead of Say, but it is closed the same way, by a tap
				// followed by ShutUp.
				chKate.Think ();  
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 


				// DimGame fades the dim layer back in over 0.3 s. dimgame and phase are written
				// only after that fade finishes.
				GC.Instance.DimGame (0.3f);
				while (GC.Instance.faderDimGame.fading) {
						yield return null;
				}

				// dimgame is cleared before phase is written, so anything that reacts to the new
				// phase already sees the flag as false.
				dimgame = false;
				phase = 99;

		}

		/// <summary>
		/// Both characters are shown at setup and moved before any line. This scene ends without
		/// dimming, and it leaves dimgame untouched.
		/// </summary>
		IEnumerator LevelOutro43 () {
				yield return new WaitForSeconds (0.3f); 

				Person chKate = Persons ["CH_KATE"];
				chKate.SetPose (SIDEPOSES.IDLE);
				// termBase stays on the shared Person objects between scenes, so each scene must
				// set it before its first Say or it would speak under the previous scene's prefix.
				chKate.termBase = "SB_C5L03O"; 
				chKate.Show ();  

				Person chMorty = Persons ["CH_MORTY"];
				chMorty.SetPose (SIDEPOSES.IDLE);
				chMorty.termBase = "SB_C5L03O";
				chMorty.Show ();  

				GC.Instance.UnDimGame (0.3f);
				while (GC.Instance.faderDimGame.fading) {
						yield return null;
				}
				yield return new WaitForSeconds (0.5f); 

				// Both moves start in the same frame with the same arguments. Move returns at once
				// and the movers run on their own.
				chKate.Move (1f, Mover.MoveMode.MM_LINEAR);
				chMorty.Move (1f, Mover.MoveMode.MM_LINEAR);
				// The loop ends only when neither mover is moving. A character who has already
				// arrived is set to IDLE on every remaining frame: if Kate stops two frames before
				// Morty, she gets SetPose(IDLE) twice while Morty finishes.
				while (chKate.mover.moving || chMorty.mover.moving) {
						if (!chKate.mover.moving)
								chKate.SetPose (SIDEPOSES.IDLE);
						if (!chMorty.mover.moving)
								chMorty.SetPose (SIDEPOSES.IDLE);
						yield return null;
				}

				// A beat with poses only. Kate's HOPE pose holds for 0.8 s with no bubble and no
				// tap needed.
				chMorty.SetPose (SIDEPOSES.IDLE);
				chKate.SetPose (SIDEPOSES.HOPE);
				yield return new WaitForSeconds (0.8f); 

				// From here poses vary per step, and the listener's pose is set as well as the
				// speaker's.
				chKate.SetPose (SIDEPOSES.IDLE);
				chMorty.SetPose (SIDEPOSES.TIRED);
				chMorty.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chMorty.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chMorty.SetPose (SIDEPOSES.IDLE);
				chKate.SetPose (SIDEPOSES.NEGATION);
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 


				chKate.SetPose (SIDEPOSES.OK);
				chMorty.SetPose (SIDEPOSES.TIRED);
				chMorty.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chMorty.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chMorty.SetPose (SIDEPOSES.IDLE);
				chKate.SetPose (SIDEPOSES.SHOCK);
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 


				chKate.SetPose (SIDEPOSES.STRESS);
				chMorty.SetPose (SIDEPOSES.BORED);
				chMorty.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chMorty.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chMorty.SetPose (SIDEPOSES.TIRED);
				chKate.SetPose (SIDEPOSES.SILENCE);
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.SILENCE);
				chMorty.SetPose (SIDEPOSES.BORED);
				chMorty.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chMorty.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				// Second Morty line in a row. Only Kate's pose changes between the two.
				chKate.SetPose (SIDEPOSES.STRESS);
				chMorty.SetPose (SIDEPOSES.BORED);
				chMorty.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chMorty.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 


				// phase is written with the scene still undimmed, right after the last 0.2 s
				// pause.
				phase = 199;
		}

		/// <summary>
		/// Kate and Morty are shown at setup. Nalini is hidden and gets no Show call. She takes
		/// part only through Say and ShutUp, and her pose is not changed after setup.
		/// </summary>
		IEnumerator LevelIntro44 () {
				yield return new WaitForSeconds (0.3f); 

				Person chKate = Persons ["CH_KATE"];
				chKate.SetPose (SIDEPOSES.IDLE);
				chKate.termBase = "SB_C5L04I"; 
				chKate.Show ();  

				Person chMorty = Persons ["CH_MORTY"];
				chMorty.SetPose (SIDEPOSES.IDLE);
				chMorty.termBase = "SB_C5L04I";
				chMorty.Show ();  

				Person chNalini = Persons ["CH_NALINI"];
				chNalini.SetPose (SIDEPOSES.IDLE);
				chNalini.termBase = "SB_C5L04I";
				chNalini.Hide ();  
				// This sets only Nalini's bubble position. The two-argument Vector3 constructor
				// leaves z at 0. It runs before any Say, so her first bubble already uses it.
				chNalini.ABubble.localPosition = new Vector3 (0f, 250f);

				// No background colour is set in this scene; the camera keeps the colour it
				// already had.
				GC.Instance.UnDimGame (0.3f);
				while (GC.Instance.faderDimGame.fading) {
						yield return null;
				}
				yield return new WaitForSeconds (0.5f); 

				// While Nalini speaks, only Kate's and Morty's poses are set.
				chKate.SetPose (SIDEPOSES.BORED_RIGHT);
				chMorty.SetPose (SIDEPOSES.IDLE);
				chNalini.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chNalini.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.IDLE);
				// Only Morty's BORED pose uses the extra true argument, here and again later.
				// Every other call uses the one-argument form.
				chMorty.SetPose (SIDEPOSES.BORED, true);
				chMorty.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chMorty.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chMorty.SetPose (SIDEPOSES.IDLE);
				chKate.SetPose (SIDEPOSES.HOPE);
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 


				chKate.SetPose (SIDEPOSES.OK);
				chMorty.SetPose (SIDEPOSES.IDLE);
				chNalini.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chNalini.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.HOPE);
				chMorty.SetPose (SIDEPOSES.TIRED);
				chMorty.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chMorty.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chMorty.SetPose (SIDEPOSES.TIRED);
				chKate.SetPose (SIDEPOSES.NEGATION);
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.IDLE);
				chMorty.SetPose (SIDEPOSES.OK);
				chNalini.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chNalini.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.BORED_RIGHT);
				chMorty.SetPose (SIDEPOSES.TIRED);
				// Start of three Nalini lines in a row. Only the others' poses change between
				// them, and each line still needs its own tap.
				chNalini.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chNalini.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.NEGATION);
				chMorty.SetPose (SIDEPOSES.TIRED);
				chNalini.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chNalini.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 


				chMorty.SetPose (SIDEPOSES.OK);
				chKate.SetPose (SIDEPOSES.SILENCE);
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.SILENCE);
				chMorty.SetPose (SIDEPOSES.BORED, true);
				chMorty.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chMorty.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.TIRED);
				chMorty.SetPose (SIDEPOSES.IDLE);
				chNalini.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chNalini.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chMorty.SetPose (SIDEPOSES.ANGER);
				chKate.SetPose (SIDEPOSES.EMBARRASSMENT);
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.HOPE);
				chMorty.SetPose (SIDEPOSES.OK);
				chNalini.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chNalini.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chMorty.SetPose (SIDEPOSES.ANGER);
				chKate.SetPose (SIDEPOSES.TIRED);
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chMorty.SetPose (SIDEPOSES.TIRED);
				chKate.SetPose (SIDEPOSES.EMBARRASSMENT);
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				// A 1.2 s pause instead of the usual 0.2 s leaves a longer gap before Kate's next
				// line, which she also speaks.
				yield return new WaitForSeconds (1.2f); 

				chMorty.SetPose (SIDEPOSES.TIRED);
				chKate.SetPose (SIDEPOSES.SILENCE);
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 


				// Like LevelOutro43, this ends without DimGame and leaves dimgame as it was.
				phase = 99;
		}

		/// <summary>
		/// Nalini starts hidden and is faded in before any dialogue. From then on every step sets a
		/// pose for all three characters.
		/// </summary>
		IEnumerator LevelOutro44 () {
				yield return new WaitForSeconds (0.3f); 

				Person chKate = Persons ["CH_KATE"];
				chKate.SetPose (SIDEPOSES.IDLE);
				chKate.termBase = "SB_C5L04O"; 
				chKate.Show ();  

				Person chMorty = Persons ["CH_MORTY"];
				chMorty.SetPose (SIDEPOSES.IDLE);
				chMorty.termBase = "SB_C5L04O";
				chMorty.Show ();  

				Person chNalini = Persons ["CH_NALINI"];
				chNalini.SetPose (SIDEPOSES.IDLE);
				chNalini.termBase = "SB_C5L04O";
				chNalini.Hide ();  

				GC.Instance.UnDimGame (0.3f);
				while (GC.Instance.faderDimGame.fading) {
						yield return null;
				}
				yield return new WaitForSeconds (0.5f); 

				// Show and FadeIn are called in the same frame. The loop waits on Nalini's own
				// fader, not on the game dimmer, so only her 0.5 s linear fade is awaited.
				chNalini.Show ();  
				chNalini.fader.FadeIn (0.5f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP);
				while (chNalini.fader.fading) {
						yield return null;
				}
				// A 0.8 s beat after she has fully appeared, before the first line.
				yield return new WaitForSeconds (0.8f); 

				// From here on each step restates all three poses before the speaker's Say. No
				// character keeps a pose from the step before unless it is set to the same value
				// again.
				chKate.SetPose (SIDEPOSES.OK);
				chMorty.SetPose (SIDEPOSES.INITIATION);
				chNalini.SetPose (SIDEPOSES.HOPE);
				chNalini.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chNalini.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chMorty.SetPose (SIDEPOSES.IDLE);
				chNalini.SetPose (SIDEPOSES.STRESS);
				chKate.SetPose (SIDEPOSES.TIRED);
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.STRESS);
				chNalini.SetPose (SIDEPOSES.STRESS);
				chMorty.SetPose (SIDEPOSES.HOPE);
				chMorty.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chMorty.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chMorty.SetPose (SIDEPOSES.TIRED);
				chNalini.SetPose (SIDEPOSES.IDLE);
				chKate.SetPose (SIDEPOSES.ANGER);
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.NEGATION);
				chNalini.SetPose (SIDEPOSES.IDLE);
				chMorty.SetPose (SIDEPOSES.ANGER);
				chMorty.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chMorty.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chMorty.SetPose (SIDEPOSES.ANGER);
				chNalini.SetPose (SIDEPOSES.STRESS);
				chKate.SetPose (SIDEPOSES.IDLE);
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.NEGATION);
				chNalini.SetPose (SIDEPOSES.STRESS);
				chMorty.SetPose (SIDEPOSES.HOPE);
				chMorty.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chMorty.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chMorty.SetPose (SIDEPOSES.HOPE);
				chNalini.SetPose (SIDEPOSES.IDLE);
				chKate.SetPose (SIDEPOSES.SILENCE);
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.SILENCE);
				chNalini.SetPose (SIDEPOSES.IDLE);
				chMorty.SetPose (SIDEPOSES.ANGER);
				chMorty.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chMorty.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.SILENCE);
				chMorty.SetPose (SIDEPOSES.TIRED);
				chNalini.SetPose (SIDEPOSES.STRESS);
				chNalini.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chNalini.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chMorty.SetPose (SIDEPOSES.ANGER);
				chNalini.SetPose (SIDEPOSES.TIRED);
				chKate.SetPose (SIDEPOSES.IDLE);
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.STRESS);
				chMorty.SetPose (SIDEPOSES.TIRED);
				chNalini.SetPose (SIDEPOSES.IDLE);
				// Start of four Nalini lines in a row. Each needs a tap, and only the poses change
				// between them.
				chNalini.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chNalini.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.HOPE);
				chMorty.SetPose (SIDEPOSES.OK);
				chNalini.SetPose (SIDEPOSES.TIRED);
				chNalini.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chNalini.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.IDLE);
				chMorty.SetPose (SIDEPOSES.TIRED);
				chNalini.SetPose (SIDEPOSES.HOPE);
				chNalini.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chNalini.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.HOPE);
				chMorty.SetPose (SIDEPOSES.IDLE);
				chNalini.SetPose (SIDEPOSES.STRESS);
				chNalini.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chNalini.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.TIRED);
				chNalini.SetPose (SIDEPOSES.IDLE);
				chMorty.SetPose (SIDEPOSES.TIRED);
				chMorty.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chMorty.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.OK);
				chMorty.SetPose (SIDEPOSES.IDLE);
				chNalini.SetPose (SIDEPOSES.HOPE);
				chNalini.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chNalini.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chMorty.SetPose (SIDEPOSES.IDLE);
				chNalini.SetPose (SIDEPOSES.HOPE);
				chKate.SetPose (SIDEPOSES.EMBARRASSMENT);
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.OK);
				chMorty.SetPose (SIDEPOSES.INITIATION);
				chNalini.SetPose (SIDEPOSES.IDLE);
				chNalini.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chNalini.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chMorty.SetPose (SIDEPOSES.IDLE);
				chNalini.SetPose (SIDEPOSES.STRESS);
				chKate.SetPose (SIDEPOSES.IDLE);
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chMorty.SetPose (SIDEPOSES.IDLE);
				chNalini.SetPose (SIDEPOSES.STRESS);
				chKate.SetPose (SIDEPOSES.TIRED);
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 


				chKate.SetPose (SIDEPOSES.EMBARRASSMENT);
				chMorty.SetPose (SIDEPOSES.INITIATION);
				chNalini.SetPose (SIDEPOSES.HOPE);
				chNalini.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chNalini.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				// phase is written right after the last 0.2 s pause, with no dim fade and no
				// change to dimgame.
				phase = 199;
		}

		/// <summary>
		/// The same structure as LevelIntro43: both characters hidden, the background colour set,
		/// all lines in IDLE, then dim and phase 99. Here Morty opens and the two alternate over
		/// eight lines.
		/// </summary>
		IEnumerator LevelIntro45 () {
				yield return new WaitForSeconds (0.3f); 


				Person chKate = Persons ["CH_KATE"];
				chKate.SetPose (SIDEPOSES.IDLE);
				// Only the prefix separates this scene's lines from those of the other scenes.
				// Steps, characters and poses match the pattern of LevelIntro43.
				chKate.termBase = "SB_C5L05I"; 
				chKate.Hide ();  

				Person chMorty = Persons ["CH_MORTY"];
				chMorty.SetPose (SIDEPOSES.IDLE);
				chMorty.termBase = "SB_C5L05I";
				chMorty.Hide ();  

				GC.Instance.camMain.backgroundColor = new Color (0.043f, 0.768f, 1f);
				GC.Instance.UnDimGame (0.3f);
				while (GC.Instance.faderDimGame.fading) {
						yield return null;
				}
				yield return new WaitForSeconds (0.5f); 

				chKate.SetPose (SIDEPOSES.IDLE);
				chMorty.SetPose (SIDEPOSES.IDLE);
				// Morty opens this scene. In LevelIntro43, Kate speaks first.
				chMorty.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chMorty.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chMorty.SetPose (SIDEPOSES.IDLE);
				chKate.SetPose (SIDEPOSES.IDLE);
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 


				chKate.SetPose (SIDEPOSES.IDLE);
				chMorty.SetPose (SIDEPOSES.IDLE);
				chMorty.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chMorty.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chMorty.SetPose (SIDEPOSES.IDLE);
				chKate.SetPose (SIDEPOSES.IDLE);
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 


				chKate.SetPose (SIDEPOSES.IDLE);
				chMorty.SetPose (SIDEPOSES.IDLE);
				chMorty.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chMorty.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chMorty.SetPose (SIDEPOSES.IDLE);
				chKate.SetPose (SIDEPOSES.IDLE);
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.IDLE);
				chMorty.SetPose (SIDEPOSES.IDLE);
				chMorty.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chMorty.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 


				// This is the last line before the closing dim; there is no Think step in this
				// scene.
				chMorty.SetPose (SIDEPOSES.IDLE);
				chKate.SetPose (SIDEPOSES.IDLE);
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 


				// Dims again before ending, in the same order as LevelIntro43: fade, then clear
				// dimgame, then write phase.
				GC.Instance.DimGame (0.3f);
				while (GC.Instance.faderDimGame.fading) {
						yield return null;
				}

				dimgame = false;
				phase = 99;
		}

		/// <summary>
		/// Set up like LevelIntro45: both characters hidden and the background colour set. It
		/// alternates four lines, starting with Kate, then dims and writes 199.
		/// </summary>
		IEnumerator LevelOutro45 () {
				yield return new WaitForSeconds (0.3f); 



				Person chKate = Persons ["CH_KATE"];
				chKate.SetPose (SIDEPOSES.IDLE);
				chKate.termBase = "SB_C5L05O"; 
				chKate.Hide ();  

				Person chMorty = Persons ["CH_MORTY"];
				chMorty.SetPose (SIDEPOSES.IDLE);
				chMorty.termBase = "SB_C5L05O";
				chMorty.Hide ();  

				// The same colour as the other two dimming scenes, set before the undim fade
				// starts.
				GC.Instance.camMain.backgroundColor = new Color (0.043f, 0.768f, 1f);
				GC.Instance.UnDimGame (0.3f);
				while (GC.Instance.faderDimGame.fading) {
						yield return null;
				}
				yield return new WaitForSeconds (0.5f); 

				chMorty.SetPose (SIDEPOSES.IDLE);
				chKate.SetPose (SIDEPOSES.IDLE);
				// Kate opens, and the scene alternates strictly, so the Say order gives the lines
				// Kate, Morty, Kate, Morty.
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.IDLE);
				chMorty.SetPose (SIDEPOSES.IDLE);
				chMorty.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chMorty.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 


				chMorty.SetPose (SIDEPOSES.IDLE);
				chKate.SetPose (SIDEPOSES.IDLE);
				chKate.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chKate.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 

				chKate.SetPose (SIDEPOSES.IDLE);
				chMorty.SetPose (SIDEPOSES.IDLE);
				chMorty.Say (false);
				while (!GC.Instance.lmbpressed) {
						yield return null;
				}
				chMorty.ShutUp ();  
				yield return new WaitForSeconds (0.2f); 


				// The closing dim must finish before dimgame and phase change, as in the two intro
				// scenes that dim.
				GC.Instance.DimGame (0.3f);
				while (GC.Instance.faderDimGame.fading) {
						yield return null;
				}

				dimgame = false;
				// 199 is the value the other Outro coroutines also write on completion.
				phase = 199;
		}
	}
}
