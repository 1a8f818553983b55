/*
 * Plays scripted dialogue scenes as coroutines before and after three levels. Each scene takes its
 * cast from the shared Persons table and gives every member the same termBase for that scene. It
 * calls UnDimGame, waits for the dim fader to stop, then steps through lines in one repeated
 * pattern: set poses, call Say (or Think), wait until GC.Instance.lmbpressed reads true, call
 * ShutUp, and pause briefly. Intro scenes finish by setting phase to 99 and outro scenes by
 * setting it to 199; nothing else in them signals completion. The same Person objects are reused
 * by every scene, so a bubble anchor or bubble offset changed in one scene stays changed unless
 * that scene sets it back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	public partial class Cinematics : MonoBehaviour
	{
		/// <summary>
		/// Four-person scene that runs in stages. Kate and Morty talk, the two smugglers get lines
		/// while still hidden, and the pair walks off to talk with left-anchored bubbles. The
		/// smugglers then teleport in, talk between themselves and walk off. Kate and Morty walk
		/// back for a closing exchange that ends with a thought from Kate.
		/// </summary>
		IEnumerator LevelIntro32()
		{
			// This runs before the first yield, so the flag is already set on the coroutine's
			// first step, before any waiting or character setup; index 10 is used as it stands.
			GC.Instance.mapimgon [10] = true;
            yield return new WaitForSeconds(0.3f);
			
            Person chKate = Persons["CH_KATE"];
            chKate.SetPose(1);
            chKate.termBase = "SB_C4L02I";
            chKate.Show();
            
            Person chMorty = Persons["CH_MORTY"];
            chMorty.SetPose(1);
            chMorty.termBase = "SB_C4L02I";
            chMorty.Show();
            
            // Both smugglers are set up here but hidden, and they stay hidden through their first
            // two lines. Show is called on them only when they teleport in for their entrance.
            Person chSmuggler1 = Persons["CH_SMUGGLER1"];
            chSmuggler1.SetPose(1);
            chSmuggler1.termBase = "SB_C4L02I";
            chSmuggler1.Hide();
            
            Person chSmuggler2 = Persons["CH_SMUGGLER2"];
            chSmuggler2.SetPose(1);
            chSmuggler2.termBase = "SB_C4L02I";
            chSmuggler2.Hide();
            
            // Every Person is posed and shown or hidden before UnDimGame is called. Dialogue then
            // waits for the fader to stop plus 0.9 s more, so no line starts while the fade is
            // running.
            GC.Instance.UnDimGame(0.3f);
			while (GC.Instance.faderDimGame.fading)  yield return null;
			yield return new WaitForSeconds(0.9f);
            
            // диалог 1.
            chMorty.SetPose(7);
            // From here each line follows one pattern: set the poses for both Kate and Morty, call
            // Say for the speaker, wait frame by frame until lmbpressed is true, then call ShutUp.
            chKate.SetPose(2);
            chKate.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
			
            // This pause is the only yield between ShutUp and the next Say. The wait loop tests
            // lmbpressed before it yields, so without the pause the next line would start in the
            // same frame as the click. If the flag still reads true in that frame, that line would
            // be closed at once.
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(2);
            chMorty.SetPose(3);
            chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(7);
            chKate.SetPose(18);
            chKate.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
			
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(15);
            chKate.SetPose(2);
            chKate.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
			
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(3);
            chMorty.SetPose(1);
            chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chKate.SetPose(18);
            chKate.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
			
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(18);
            chMorty.SetPose(15);
            chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(15);
            chKate.SetPose(1);
            chKate.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
			
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(3);
            chMorty.SetPose(1);
            chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chKate.SetPose(2);
            chKate.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
			
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(5);
            chMorty.SetPose(15);
            chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(6);
            chKate.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
			
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chKate.SetPose(2);
            chKate.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
			
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(3);
            chMorty.SetPose(1);
            chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(1);
            chKate.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
			
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(18);
            chMorty.SetPose(9);
            chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chKate.SetPose(7);
            chKate.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
			
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(1);
            chMorty.SetPose(15);
            chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chKate.SetPose(2);
            chKate.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
			
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chKate.SetPose(22);
            chKate.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
			
            yield return new WaitForSeconds(0.2f);
			// Both smuggler bubbles are anchored right before their first lines. Both smugglers
			// are still hidden at this point.
			chSmuggler1.sbBubble.sbanchor = SpeechBubble.SBANCHOR.SBA_RIGHT;
			chSmuggler2.sbBubble.sbanchor = SpeechBubble.SBANCHOR.SBA_RIGHT;
            chMorty.SetPose(16);
            chKate.SetPose(18);
			chSmuggler1.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chSmuggler1.ShutUp();
			
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chKate.SetPose(22);
            chSmuggler2.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chSmuggler2.ShutUp();
			
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(23);
            chMorty.SetPose(14);
            chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chKate.SetPose(1);
            chKate.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			// Kate starts walking first and Morty 0.5 s later. The loop then yields until neither
			// mover reports moving, so it waits for whichever of the two arrives last.
			chKate.Move (1f, Mover.MoveMode.MM_LINEAR);
			yield return new WaitForSeconds(0.5f);
			chMorty.Move (1f, Mover.MoveMode.MM_LINEAR);
            while (chKate.mover.moving || chMorty.mover.moving) yield return null;
            
            // Both bubbles anchor left while the pair stands at the new spot.
            chKate.sbBubble.sbanchor = SpeechBubble.SBANCHOR.SBA_LEFT;
			chMorty.sbBubble.sbanchor = SpeechBubble.SBANCHOR.SBA_LEFT;
			// Morty's ABubble local position is saved in abposbak and then set to (154, 257, 0).
			// It is restored only after the pair walks back, so every line in between uses the
			// moved offset.
			Vector3 abposbak = chMorty.ABubble.transform.localPosition;
			chMorty.ABubble.transform.localPosition = new Vector3 (154, 257);
			
			// Kate and Morty alternate eight lines here with no pose changes, so each keeps the
			// pose they had when the walk ended.
			chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chKate.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chKate.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);
			chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chKate.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();

			yield return new WaitForSeconds(0.2f);
			chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chKate.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
            // Each smuggler is teleported before Show and only then starts walking, so neither is
            // visible before being placed. Both start walking in the same frame.
            chSmuggler1.Teleport();
            chSmuggler1.Show();
            chSmuggler2.Teleport();
            chSmuggler2.Show();
			chSmuggler1.Move (1f, Mover.MoveMode.MM_LINEAR);
			chSmuggler2.Move (1f, Mover.MoveMode.MM_LINEAR);
            // After each yield, any smuggler whose mover has stopped gets pose 1, so the first to
            // arrive changes pose while the other is still walking. The checks run after the
            // yield, so in the frame where the last one stops, its pose is still set before the
            // loop ends. If neither mover reports moving at the first test, the body never runs
            // and no pose is set here.
            while (chSmuggler1.mover.moving || chSmuggler2.mover.moving) 
			{
				yield return null;
				if (!chSmuggler1.mover.moving) chSmuggler1.SetPose(1);
				if (!chSmuggler2.mover.moving) chSmuggler2.SetPose(1);
			}
			// A 0.7 s hold after both arrive, before the smugglers' own exchange begins.
			yield return new WaitForSeconds(0.7f);
			
            // The smugglers' bubbles switch to bottom anchoring for their exchange, now that both
            // are shown.
            chSmuggler1.sbBubble.sbanchor = SpeechBubble.SBANCHOR.SBA_BOTTOM;
            chSmuggler2.sbBubble.sbanchor = SpeechBubble.SBANCHOR.SBA_BOTTOM;
            chSmuggler2.SetPose(1);
            chSmuggler1.SetPose(3);
            chSmuggler1.Say();
            while (!GC.Instance.lmbpressed)  yield return null;
            chSmuggler1.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
            chSmuggler2.SetPose(1);
            chSmuggler1.SetPose(2);
            chSmuggler1.Say();
            while (!GC.Instance.lmbpressed)  yield return null;
            chSmuggler1.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chSmuggler1.SetPose(4);
			chSmuggler2.SetPose(2);
			chSmuggler2.Say();
            while (!GC.Instance.lmbpressed)  yield return null;
            chSmuggler2.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chSmuggler1.SetPose(3);
			chSmuggler2.SetPose(3);
			chSmuggler2.Say();
            while (!GC.Instance.lmbpressed)  yield return null;
            chSmuggler2.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chSmuggler2.SetPose(1);
			chSmuggler1.SetPose(4);
			chSmuggler1.Say();
            while (!GC.Instance.lmbpressed)  yield return null;
            chSmuggler1.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chSmuggler1.SetPose(1);
			chSmuggler2.SetPose(4);
			chSmuggler2.Say();
            while (!GC.Instance.lmbpressed)  yield return null;
            chSmuggler2.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chSmuggler2.SetPose(4);
			chSmuggler1.SetPose(5);
			chSmuggler1.Say();
            while (!GC.Instance.lmbpressed)  yield return null;
            chSmuggler1.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chSmuggler1.SetPose(3);
			chSmuggler2.SetPose(1);
			chSmuggler2.Say();
            while (!GC.Instance.lmbpressed)  yield return null;
            chSmuggler2.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
            // The smugglers leave first, and both must stop before Kate or Morty moves. Pose 1 is
            // then set once for each, after the loop rather than inside it.
            chSmuggler1.Move(1f, Mover.MoveMode.MM_LINEAR);
            chSmuggler2.Move(1f, Mover.MoveMode.MM_LINEAR);
            while(chSmuggler1.mover.moving || chSmuggler2.mover.moving) yield return null;
            chSmuggler1.SetPose(1);
            chSmuggler2.SetPose(1);
			// Morty starts back first and Kate 0.6 s later. The loop uses the same per-frame pose
			// reset as the smugglers' entrance, so each one switches to pose 1 on arrival.
			chMorty.Move (1f, Mover.MoveMode.MM_LINEAR);
			yield return new WaitForSeconds(0.6f);
			chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chMorty.mover.moving || chKate.mover.moving) 
			{
				yield return null;
				if (!chMorty.mover.moving) chMorty.SetPose(1);
				if (!chKate.mover.moving) chKate.SetPose(1);
			}
			
			// Both anchors go back to bottom and Morty's ABubble returns to the position saved in
			// abposbak. The other scenes in this file set pose and termBase but never touch
			// anchors or ABubble, so they inherit whatever is left here.
			chKate.sbBubble.sbanchor = SpeechBubble.SBANCHOR.SBA_BOTTOM;
			chMorty.sbBubble.sbanchor = SpeechBubble.SBANCHOR.SBA_BOTTOM;
			chMorty.ABubble.transform.localPosition = abposbak;
			// 6f*0.1f is a 0.6 s pause.
			yield return new WaitForSeconds(6f*0.1f);
			
			chKate.SetPose(18);
			chMorty.SetPose(2);
			chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chMorty.SetPose(2);
			chKate.SetPose(1);
			chKate.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chKate.SetPose(23);
			chMorty.SetPose(14);
			chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chKate.SetPose(22);
			chMorty.SetPose(15);
			chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chMorty.SetPose(1);
			chKate.SetPose(2);
			chKate.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
			
			// The pause before Kate's last line is 0.8 s instead of the usual 0.2 s. That line is
			// shown with Think rather than Say, and ShutUp closes it the same way.
			yield return new WaitForSeconds(0.8f);
			chMorty.SetPose(1);
			chKate.SetPose(22);
			chKate.Think();
            while(!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			// The final 0.2 s pause runs before phase is set, so the last bubble is closed before
			// the coroutine reports 99.
			phase = 99;
		}
		
		/// <summary>
		/// Kate and Morty exchange seven lines. Morty then walks off while fading out, and Kate
		/// speaks four lines alone before phase becomes 199. The smugglers are not touched here, so
		/// they keep whatever state the intro left them in.
		/// </summary>
		IEnumerator LevelOutro32()
		{
            yield return new WaitForSeconds(0.3f);
			
            Person chKate = Persons["CH_KATE"];
            chKate.SetPose(1);
            chKate.termBase = "SB_C4L02O";
            chKate.Show();
            
            Person chMorty = Persons["CH_MORTY"];
            chMorty.SetPose(1);
            chMorty.termBase = "SB_C4L02O";
            chMorty.Show();
            
            // The same reveal step as the intro: wait for the dim fader to stop, then 0.9 s more.
            GC.Instance.UnDimGame(0.3f);
			while (GC.Instance.faderDimGame.fading)  yield return null;
			yield return new WaitForSeconds(0.9f);
            
			chKate.SetPose(3);
			chMorty.SetPose(1);
			chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chKate.SetPose(18);
			chMorty.SetPose(2);
			chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chKate.SetPose(23);
			chMorty.SetPose(9);
			chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chMorty.SetPose(2);
			chKate.SetPose(22);
			chKate.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chMorty.SetPose(1);
			chKate.SetPose(1);
			chKate.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chKate.SetPose(3);
			chMorty.SetPose(2);
			chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chMorty.SetPose(1);
			chKate.SetPose(1);
			chKate.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			// The value Move returns is used as the walk's length. The fade starts 0.1 s before
			// that length ends and lasts 0.1 s, so fade and walk finish together. For dur = 1.5
			// the wait is 1.4 s and the fade runs from 1.4 s to 1.5 s. The loop that follows still
			// waits for the mover itself to stop.
			float dur = chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
			yield return new WaitForSeconds(dur-0.1f);
			chMorty.fader.FadeOut (0.1f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, 0);
			while (chMorty.mover.moving) yield return null;
			
			// A 0.7 s hold after Morty stops. The rest of the scene is Kate alone, and only her
			// pose changes.
			yield return new WaitForSeconds(0.7f);
            
			chKate.SetPose(3);
			chKate.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chKate.SetPose(2);
			chKate.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chKate.SetPose(3);
			chKate.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chKate.SetPose(1);
			chKate.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			// An outro sets phase to 199, while the intros in this file set 99.
			phase = 199;
		}
		
		/// <summary>
		/// Morty alone speaks seven lines with a new pose for each, then phase becomes 99. No fader
		/// call appears here; Show is the only step that makes Morty visible.
		/// </summary>
		IEnumerator LevelIntro33()
		{
            yield return new WaitForSeconds(0.3f);
			
            Person chMorty = Persons["CH_MORTY"];
            chMorty.SetPose(1);
            chMorty.termBase = "SB_C4L03I";
            chMorty.Show();
            
            // The same reveal step as the other scenes: undim, wait for the fader to stop, then
            // 0.9 s.
            GC.Instance.UnDimGame(0.3f);
			while (GC.Instance.faderDimGame.fading)  yield return null;
			yield return new WaitForSeconds(0.9f);
            
			chMorty.SetPose(1);
			chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chMorty.SetPose(7);
			chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chMorty.SetPose(2);
			chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chMorty.SetPose(6);
			chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);
			chMorty.SetPose(2);
			chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chMorty.SetPose(3);
			chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chMorty.SetPose(8);
			chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			// Set after the last 0.2 s pause, as in the other intros.
			phase = 99;
		}
		
		/// <summary>
		/// Morty alone speaks seven lines, using only poses 33 and 34, then phase becomes 199.
		/// </summary>
		IEnumerator LevelOutro33()
		{
            yield return new WaitForSeconds(0.3f);
			
            Person chMorty = Persons["CH_MORTY"];
            // Pose 33 is set here before Show and again before the first line, so the first line
            // opens in the same pose Morty appears with.
            chMorty.SetPose(33);
            chMorty.termBase = "SB_C4L03O";
            chMorty.Show();
            
            GC.Instance.UnDimGame(0.3f);
			while (GC.Instance.faderDimGame.fading)  yield return null;
			yield return new WaitForSeconds(0.9f);
            
			chMorty.SetPose(33);
			chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chMorty.SetPose(33);
			chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chMorty.SetPose(34);
			chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chMorty.SetPose(33);
			chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();

			yield return new WaitForSeconds(0.2f);
			chMorty.SetPose(34);
			chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chMorty.SetPose(33);
			chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			chMorty.SetPose(34);
			chMorty.Say();
            while(!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			// Set after the last 0.2 s pause, as in the other outro.
			phase = 199;
		}
		
		/// <summary>
		/// Kate alone speaks seven lines, then holds for 0.8 s instead of 0.2 s before phase
		/// becomes 99.
		/// </summary>
		IEnumerator LevelIntro34()
		{
			yield return new WaitForSeconds(0.3f);
			
			Person chKate = Persons ["CH_KATE"];
			chKate.SetPose (1);
			chKate.termBase = "SB_C4L04I";
			chKate.Show ();
			
			// The same reveal step as the other scenes: dialogue starts only after the fader stops
			// and a further 0.9 s.
			GC.Instance.UnDimGame (0.3f);
			while (GC.Instance.faderDimGame.fading)
				yield return null;
			yield return new WaitForSeconds (0.9f);
			
			chKate.SetPose (1);
			chKate.Say ();
			while (!GC.Instance.lmbpressed)
				yield return null;
			chKate.ShutUp ();
			
			yield return new WaitForSeconds (0.2f);
			chKate.SetPose (2);
			chKate.Say ();
			while (!GC.Instance.lmbpressed)
				yield return null;
			chKate.ShutUp ();
			
			yield return new WaitForSeconds (0.2f);
			chKate.SetPose (4);
			chKate.Say ();
			while (!GC.Instance.lmbpressed)
				yield return null;
			chKate.ShutUp ();
			
			yield return new WaitForSeconds (0.2f);
			chKate.SetPose (6);
			chKate.Say ();
			while (!GC.Instance.lmbpressed)
				yield return null;
			chKate.ShutUp ();
			
			yield return new WaitForSeconds (0.2f);
			chKate.SetPose (5);
			chKate.Say ();
			while (!GC.Instance.lmbpressed)
				yield return null;
			chKate.ShutUp ();
			
			yield return new WaitForSeconds (0.2f);
			chKate.SetPose (2);
			chKate.Say ();
			while (!GC.Instance.lmbpressed)
				yield return null;
			chKate.ShutUp ();
			
			yield return new WaitForSeconds (0.2f);
			chKate.SetPose (7);
			chKate.Say ();
			while (!GC.Instance.lmbpressed)
				yield return null;
			chKate.ShutUp ();
			
			// The longer 0.8 s hold before phase is set matches the closing pause before Kate's
			// last line in the level 32 intro.
			yield return new WaitForSeconds (0.8f);
			
			phase = 99;
		}
	}
}
