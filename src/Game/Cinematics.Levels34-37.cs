/*
 * Plays the scripted between-level scenes as Unity coroutines on the partial Cinematics class, and
 * each ends by writing phase: intros set it to 99, outros to 199. Every scene first looks up its
 * characters in Persons by key. It then gives each character a starting pose and the scene's
 * termBase string, shows or hides them, calls UnDimGame and waits until faderDimGame stops fading.
 * Each dialogue step sets the poses of everyone on screen, calls Say or Think on the speaker,
 * polls GC.Instance.lmbpressed once per frame, then calls ShutUp and waits 0.2 s. State shared
 * across scenes is only the GC singleton (fader, mouse flag, map flags), the Person objects reused
 * between scenes, and phase.
 */
using System;
using UnityEngine;
using System.Collections;

namespace Game
{
	public partial class Cinematics : MonoBehaviour
	{
		/// <summary>
		/// Kate speaks four lines alone while Morty is hidden. Morty then moves in, and the screen
		/// dims so he can be teleported out of sight before it brightens for the rest of the
		/// exchange.
		/// </summary>
		IEnumerator LevelOutro34()
		{
			// This 0.3 s wait comes before any character is fetched or changed, so the first frame
			// after the coroutine starts leaves every Person as the previous scene left it.
			yield return new WaitForSeconds(0.3f);

			// The literal key must be present in Persons; the code has no fallback, so a missing
			// character stops the scene here, before UnDimGame is ever called.
			Person chKate = Persons["CH_KATE"];
			chKate.SetPose(1);
			// Every character in a scene gets the same termBase string, and each scene uses its
			// own, so skipping this line would leave the value from whichever scene last set it.
			chKate.termBase = "SB_C4L04O";
			chKate.Show();

			Person chMorty = Persons["CH_MORTY"];
			chMorty.SetPose(1);
			chMorty.termBase = "SB_C4L04O";
			// Morty is posed and given his termBase now but kept hidden, so the later Show call
			// only has to make him visible before he starts moving.
			chMorty.Hide();

			// Poses and visibility are set before UnDimGame, so the screen brightens onto a scene
			// that is already arranged. The loop then holds each frame until faderDimGame.fading
			// turns false.
			GC.Instance.UnDimGame();
			while (GC.Instance.faderDimGame.fading) yield return null;

			yield return new WaitForSeconds(0.9f);

			chKate.SetPose(8);
			chKate.Say();
			// lmbpressed is checked before the first yield. If it is already true when this loop
			// is reached, the body never runs and the line ends in the same frame.
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			// After every ShutUp the coroutine waits 0.2 s, so the next lmbpressed check can come
			// no sooner than that after the previous one succeeded.
			yield return new WaitForSeconds(0.2f);

			chKate.SetPose(1);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chKate.SetPose(18);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chKate.SetPose(22);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			// This pause is 0.9 s instead of the usual 0.2 s, which leaves a longer beat between
			// Kate's last solo line and Morty's entrance.
			yield return new WaitForSeconds(0.9f);

			// Show, Move and a 0.1 s FadeIn all start in the same frame. Only mover.moving is
			// awaited below; the fader's progress is never checked here.
			chMorty.Show();
			chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
			chMorty.fader.FadeIn(0.1f);
			while (chMorty.mover.moving) yield return null;

			// Poses are set only once the move has ended, so Morty's first line starts from where
			// the move left him.
			chKate.SetPose(3);
			chMorty.SetPose(1);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(2);
			chKate.SetPose(23);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(2);
			chKate.SetPose(8);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			// The dim must finish before Teleport runs, so Morty's jump happens on a dark screen.
			// The 0.7 s pause keeps it dark a little longer before UnDimGame starts.
			GC.Instance.DimGame();
			while (GC.Instance.faderDimGame.fading) yield return null;

			chMorty.Teleport();

			yield return new WaitForSeconds(0.7f);

			GC.Instance.UnDimGame();
			while (GC.Instance.faderDimGame.fading) yield return null;

			chKate.SetPose(23);
			chMorty.SetPose(5);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chKate.SetPose(1);
			chMorty.SetPose(2);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(6);
			chKate.SetPose(23);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chKate.SetPose(22);
			chMorty.SetPose(2);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(2);
			chKate.SetPose(18);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chKate.SetPose(1);
			chMorty.SetPose(14);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chKate.SetPose(22);
			chMorty.SetPose(2);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(1);
			chKate.SetPose(6);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chKate.SetPose(5);
			chMorty.SetPose(15);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			// Written only after the last 0.2 s wait. The screen is not dimmed again at the end,
			// so anything that reacts to phase sees the scene still fully bright.
			phase = 199;
		}

		/// <summary>
		/// Kate and Morty are both visible from the start. They trade six lines, with no movement
		/// and no fading beyond the opening UnDimGame.
		/// </summary>
		IEnumerator LevelIntro35()
		{
			yield return new WaitForSeconds(0.3f);

			Person chKate = Persons["CH_KATE"];
			chKate.SetPose(1);
			chKate.termBase = "SB_C4L05I";
			chKate.Show();

			Person chMorty = Persons["CH_MORTY"];
			chMorty.SetPose(1);
			chMorty.termBase = "SB_C4L05I";
			chMorty.Show();

			GC.Instance.UnDimGame();
			while (GC.Instance.faderDimGame.fading) yield return null;

			yield return new WaitForSeconds(0.9f);

			// Each step sets the listener's pose along with the speaker's, so the speaker's Say
			// always comes after both characters are arranged.
			chKate.SetPose(22);
			chMorty.SetPose(14);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(1);
			chKate.SetPose(23);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chKate.SetPose(22);
			chMorty.SetPose(2);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(14);
			chKate.SetPose(1);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(2);
			chKate.SetPose(4);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chKate.SetPose(18);
			chMorty.SetPose(1);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			// Intros end with 99, while outros in this file end with 199.
			phase = 99;
		}

		/// <summary>
		/// Kate's pose is never set in this scene. She is driven by the StuckInWindow animation on
		/// dka instead, and only Morty's pose changes between lines, including before Kate's own
		/// lines.
		/// </summary>
		IEnumerator LevelOutro35()
		{
			// Together with the next line this gives a 0.6 s delay (0.3 + 0.3), twice the opening
			// pause of the other scenes.
			yield return new WaitForSeconds(0.3f);
			yield return new WaitForSeconds(0.3f);

			Person chKate = Persons["CH_KATE"];
			// Kate gets termBase and Show but, unlike every other scene, no SetPose call.
			chKate.termBase = "SB_C4L05O";
			chKate.Show();

			Person chMorty = Persons["CH_MORTY"];
			chMorty.SetPose(1);
			chMorty.termBase = "SB_C4L05O";
			chMorty.Show();

			// The animation is started before UnDimGame, so it is already under way when the
			// screen begins to brighten.
			chKate.dka.Play("StuckInWindow");

			GC.Instance.UnDimGame();
			while (GC.Instance.faderDimGame.fading) yield return null;

			yield return new WaitForSeconds(0.9f);

			chMorty.SetPose(2);
			// Kate's line is preceded only by a pose change for Morty. Any change to Kate's look
			// during this scene would have to come through dka.
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(7);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(2);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(7);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(3);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(6);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(9);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(2);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(2);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(15);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(9);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(2);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(1);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(4);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			// The final 0.2 s wait still applies after the last line, even though no further line
			// follows before phase is set.
			yield return new WaitForSeconds(0.2f);


			phase = 199;
		}

		/// <summary>
		/// Twenty Kate and Morty lines, all plain Say steps except the closing one, which uses
		/// Think.
		/// </summary>
		IEnumerator LevelIntro36()
		{
			yield return new WaitForSeconds(0.3f);

			Person chKate = Persons["CH_KATE"];
			chKate.SetPose(1);
			chKate.termBase = "SB_C4L06I";
			chKate.Show();

			Person chMorty = Persons["CH_MORTY"];
			chMorty.SetPose(1);
			chMorty.termBase = "SB_C4L06I";
			chMorty.Show();

			GC.Instance.UnDimGame();
			while (GC.Instance.faderDimGame.fading) yield return null;

			yield return new WaitForSeconds(0.9f);

			// After the 0.9 s pause that follows the fade, Morty speaks first. Kate is moved to
			// pose 6 in the same frame, before his Say.
			chKate.SetPose(6);
			chMorty.SetPose(1);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(1);
			chKate.SetPose(11);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(2);
			chKate.SetPose(22);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chKate.SetPose(1);
			chMorty.SetPose(1);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(2);
			chKate.SetPose(18);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chKate.SetPose(1);
			chMorty.SetPose(3);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chKate.SetPose(18);
			chMorty.SetPose(2);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(1);
			chKate.SetPose(2);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(2);
			chKate.SetPose(5);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chKate.SetPose(3);
			chMorty.SetPose(15);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(1);
			chKate.SetPose(4);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chKate.SetPose(18);
			chMorty.SetPose(14);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chKate.SetPose(6);
			chMorty.SetPose(15);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(2);
			chKate.SetPose(18);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chKate.SetPose(18);
			chMorty.SetPose(3);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(3);
			chKate.SetPose(2);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chKate.SetPose(2);
			chMorty.SetPose(2);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(15);
			chKate.SetPose(6);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chKate.SetPose(5);
			chMorty.SetPose(14);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chKate.SetPose(6);
			chMorty.SetPose(1);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(1);
			chKate.SetPose(2);
			// Think is the only non-Say line in this scene, yet it goes through the same click
			// wait and is closed by the same ShutUp.
			chKate.Think();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			// Added to the 0.2 s wait above, this gives a full 1.0 s between the Think line and
			// phase being set.
			yield return new WaitForSeconds(0.8f);

			phase = 99;
		}

		/// <summary>
		/// Adds Sarita as a third character. She moves once before the dialogue, takes part in a
		/// three-way exchange, and moves again after the last line.
		/// </summary>
		IEnumerator LevelOutro36()
		{
			// Index 11 of mapimgon is set before the first yield. Unity runs a coroutine up to its
			// first yield as soon as it is started, so the flag is set even if the scene is
			// stopped partway.
			GC.Instance.mapimgon[11] = true;

			yield return new WaitForSeconds(0.3f);

			Person chKate = Persons["CH_KATE"];
			chKate.SetPose(1);
			chKate.termBase = "SB_C4L06O";
			chKate.Show();

			Person chMorty = Persons["CH_MORTY"];
			chMorty.SetPose(1);
			chMorty.termBase = "SB_C4L06O";
			chMorty.Show();

			Person chSarita = Persons["CH_SARITA"];
			chSarita.SetPose(1);
			chSarita.termBase = "SB_C4L06O";
			chSarita.Show();
			// Sarita's speech bubble is placed at local (70, 258, 0), since the two-argument
			// Vector3 constructor sets z to 0, and anchored left before the screen brightens, so
			// her first Say already uses this layout.
			chSarita.ABubble.localPosition = new Vector3(70, 258);
			chSarita.sbBubble.sbanchor = SpeechBubble.SBANCHOR.SBA_LEFT;

			GC.Instance.UnDimGame();
			while (GC.Instance.faderDimGame.fading) yield return null;

			yield return new WaitForSeconds(0.9f);

			// The move starts only after the fade and the 0.9 s pause have both finished, and the
			// coroutine waits each frame until mover.moving is false.
			chSarita.Move(1.0f, Mover.MoveMode.MM_LINEAR);
			while (chSarita.mover.moving) yield return null;

			// Sarita is reset to pose 1 after moving, then 0.5 s passes before the first line
			// starts.
			chSarita.SetPose(1);
			yield return new WaitForSeconds(0.5f);

			// With three characters on screen, every step sets a pose for all three before the
			// speaker's Say, so no one carries over a pose from the previous line.
			chKate.SetPose(1);
			chSarita.SetPose(3);
			chMorty.SetPose(14);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(2);
			chSarita.SetPose(1);
			chKate.SetPose(22);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(2);
			chKate.SetPose(23);
			chSarita.SetPose(3);
			// Sarita's lines use the same Say, click-wait and ShutUp sequence as the others, with
			// her bubble at the anchor set above.
			chSarita.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chSarita.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chKate.SetPose(18);
			chSarita.SetPose(1);
			chMorty.SetPose(1);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chKate.SetPose(18);
			chSarita.SetPose(3);
			chMorty.SetPose(2);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(1);
			chKate.SetPose(4);
			chSarita.SetPose(2);
			chSarita.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chSarita.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(2);
			chSarita.SetPose(1);
			chKate.SetPose(7);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(3);
			chKate.SetPose(18);
			chSarita.SetPose(3);
			chSarita.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chSarita.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(7);
			chSarita.SetPose(1);
			chKate.SetPose(5);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(16);
			chKate.SetPose(2);
			chSarita.SetPose(7);
			chSarita.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chSarita.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chKate.SetPose(3);
			chSarita.SetPose(1);
			chMorty.SetPose(14);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(1);
			chSarita.SetPose(5);
			chKate.SetPose(18);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			// The last line is followed by 0.9 s instead of 0.2 s before Sarita's second Move.
			// That Move uses the same 1.0 linear arguments, and its end is awaited the same way.
			yield return new WaitForSeconds(0.9f);

			chSarita.Move(1.0f, Mover.MoveMode.MM_LINEAR);
			while (chSarita.mover.moving) yield return null;

			// A final 0.5 s after the move, so the scene holds briefly before phase is set.
			yield return new WaitForSeconds(0.5f);

			phase = 199;
		}

		/// <summary>
		/// A three-character intro with no movement or teleporting. Sarita speaks most of the
		/// lines, and Kate and Morty change pose around her.
		/// </summary>
		IEnumerator LevelIntro37()
		{
			yield return new WaitForSeconds(0.3f);

			Person chKate = Persons["CH_KATE"];
			chKate.SetPose(1);
			chKate.termBase = "SB_C4L07I";
			chKate.Show();

			Person chMorty = Persons["CH_MORTY"];
			chMorty.SetPose(1);
			chMorty.termBase = "SB_C4L07I";
			chMorty.Show();

			Person chSarita = Persons["CH_SARITA"];
			// Sarita starts in pose 5 while Kate and Morty start in pose 1, so the screen
			// brightens with her already in a different pose.
			chSarita.SetPose(5);
			chSarita.termBase = "SB_C4L07I";
			chSarita.Show();

			GC.Instance.UnDimGame();
			while (GC.Instance.faderDimGame.fading) yield return null;

			yield return new WaitForSeconds(0.9f);

			// The first step sets poses for all three characters in one frame before Sarita's Say,
			// so the screen shows the new arrangement when her line begins.
			chMorty.SetPose(1);
			chKate.SetPose(4);
			chSarita.SetPose(7);
			chSarita.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chSarita.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(2);
			chKate.SetPose(18);
			chSarita.SetPose(6);
			chSarita.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chSarita.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chKate.SetPose(3);
			chSarita.SetPose(1);
			chMorty.SetPose(1);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(1);
			chSarita.SetPose(1);
			chKate.SetPose(1);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(2);
			chKate.SetPose(3);
			chSarita.SetPose(4);
			chSarita.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chSarita.ShutUp();

			yield return new WaitForSeconds(0.2f);

			// Consecutive Sarita lines still each get their own click wait, ShutUp and 0.2 s gap,
			// with fresh poses for the listeners each time.
			chMorty.SetPose(6);
			chKate.SetPose(6);
			chSarita.SetPose(8);
			chSarita.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chSarita.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(1);
			chKate.SetPose(6);
			chSarita.SetPose(7);
			chSarita.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chSarita.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(1);
			chKate.SetPose(22);
			chSarita.SetPose(6);
			chSarita.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chSarita.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(2);
			chKate.SetPose(23);
			chSarita.SetPose(8);
			chSarita.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chSarita.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(1);
			chSarita.SetPose(1);
			chKate.SetPose(1);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chKate.SetPose(22);
			chSarita.SetPose(1);
			chMorty.SetPose(14);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(1);
			chKate.SetPose(3);
			chSarita.SetPose(2);
			chSarita.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chSarita.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(2);
			chSarita.SetPose(1);
			chKate.SetPose(22);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(1);
			chKate.SetPose(2);
			chSarita.SetPose(6);
			chSarita.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chSarita.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(6);
			chKate.SetPose(3);
			chSarita.SetPose(2);
			chSarita.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chSarita.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(15);
			chKate.SetPose(2);
			chSarita.SetPose(6);
			chSarita.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chSarita.ShutUp();

			yield return new WaitForSeconds(0.2f);

			// Morty's lines here use pose 8, which appears only in this scene and in Kate's first
			// line of the first outro.
			chKate.SetPose(5);
			chSarita.SetPose(1);
			chMorty.SetPose(8);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(1);
			chSarita.SetPose(1);
			chKate.SetPose(2);
			chKate.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(2);
			chKate.SetPose(3);
			chSarita.SetPose(8);
			chSarita.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chSarita.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(1);
			chKate.SetPose(6);
			chSarita.SetPose(7);
			chSarita.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chSarita.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chKate.SetPose(7);
			chSarita.SetPose(1);
			chMorty.SetPose(8);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);

			// Sarita returns to pose 5, her starting pose, for her second-to-last line.
			chMorty.SetPose(1);
			chKate.SetPose(3);
			chSarita.SetPose(5);
			chSarita.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chSarita.ShutUp();

			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(1);
			chKate.SetPose(6);
			chSarita.SetPose(6);
			chSarita.Say();
			while(!GC.Instance.lmbpressed) { yield return null; }
			chSarita.ShutUp();

			yield return new WaitForSeconds(0.2f);

			// Set after the final 0.2 s wait. As in every other intro, the screen is not dimmed
			// before phase changes.
			phase = 99;
		}
	}
}
