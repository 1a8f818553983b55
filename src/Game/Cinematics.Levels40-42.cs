/*
 * Plays the story scenes for levels 40 to 42 as Unity coroutines on the partial Cinematics class.
 * Each scene runs a fixed script whose only input is GC.Instance.lmbpressed. A scene waits
 * briefly, then looks up its characters in Persons, gives each a pose and a termBase shared by the
 * whole scene, and shows them. It then calls UnDimGame and yields frame by frame until
 * faderDimGame.fading clears. Dialogue repeats one pattern: set every character's pose, call Say
 * on one, yield until lmbpressed is true, call ShutUp, then pause. Some scenes also start Move on
 * characters and poll mover.moving, and the last step writes phase: 199 for outros, 99 for intros.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0219		// Disable warning CS0219 : The variable 'text' is assigned but its value is never used

namespace Game
{
	public partial class Cinematics : MonoBehaviour 
	{
		// LEVEL 40

		IEnumerator LevelOutro40()
		{
			// Nothing happens for the first 0.3 s. The characters are fetched and shown only after
			// this wait, and every scene below opens with the same pause.
			yield return new WaitForSeconds(0.3f);
			
			// Each character is looked up by key in Persons. It gets a pose and the scene's
			// termBase before Show is called. All three here share one termBase value, and each
			// later scene repeats this block with its own value.
			Person chKate = Persons["CH_KATE"];
			chKate.SetPose(1);
			chKate.termBase = "SB_C4L10O";
			chKate.Show();
			
			Person chMorty = Persons["CH_MORTY"];
			chMorty.SetPose(1);
			chMorty.termBase = "SB_C4L10O";
			chMorty.Show();
			
			Person chSarita = Persons["CH_SARITA"];
			chSarita.SetPose(1);
			chSarita.termBase = "SB_C4L10O";
			chSarita.Show();
			
			// UnDimGame(0.3f) is called, then the loop yields one frame at a time while
			// faderDimGame.fading is true. No pose change or line starts until that flag has
			// cleared, and a further fixed 0.5 s follows.
			GC.Instance.UnDimGame(0.3f); 
			while(GC.Instance.faderDimGame.fading)
			{
				yield return null;
			}
			
			yield return new WaitForSeconds(0.5f);
			
			// One line of dialogue. Poses for all three are set first, then only the speaker gets
			// Say. The loop yields until GC.Instance.lmbpressed is true, and ShutUp ends the line.
			// Every later block in this file has this shape, with only the poses and the speaker
			// changing.
			chMorty.SetPose(1);
			chKate.SetPose(6);
			chSarita.SetPose(5);
			chSarita.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chSarita.ShutUp();
			// This pause yields at least one frame before the next Say. Without it, the next wait
			// loop would run in the same frame and pass at once if GC.Instance.lmbpressed were
			// still true.
			yield return new WaitForSeconds(0.2f);
			
			chKate.SetPose(3);
			chSarita.SetPose(1);
			chMorty.SetPose(8);
			chMorty.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			// Pose numbers are passed as plain ints to each character's SetPose. Each block sets
			// all three characters again, even when a value is unchanged from the line before.
			chMorty.SetPose(15);
			chSarita.SetPose(5);
			chKate.SetPose(18); 
			chKate.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chKate.SetPose(5);
			chSarita.SetPose(6);
			chMorty.SetPose(1);
			chMorty.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(1);
			chSarita.SetPose(1);
			chKate.SetPose(2);
			chKate.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(15);
			chSarita.SetPose(5);
			chKate.SetPose(23);
			chKate.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(1);
			chSarita.SetPose(1);
			chKate.SetPose(6);
			chKate.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			// Sarita speaks on two lines in a row. The second block only changes poses, and each
			// line still needs its own press.
			chMorty.SetPose(15);
			chKate.SetPose(2);
			chSarita.SetPose(6);
			chSarita.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chSarita.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(1);
			chKate.SetPose(5);
			chSarita.SetPose(1);
			chSarita.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chSarita.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chKate.SetPose(3);
			chSarita.SetPose(1);
			chMorty.SetPose(8);
			chMorty.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			// Last line of this outro. After its press and pause nothing is hidden or moved before
			// phase is written.
			chMorty.SetPose(1);
			chSarita.SetPose(6);
			chKate.SetPose(7);
			chKate.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			// No character is hidden here, so all three stay shown with their last poses. Outros
			// in this file set 199.
			phase = 199;
		}

		// LEVEL 41

		IEnumerator LevelIntro41()
		{
			// Sets index 12 of GC.Instance.mapimgon before the opening wait. This is the only
			// scene here that touches mapimgon.
			GC.Instance.mapimgon[12] = true;
			
			yield return new WaitForSeconds(0.3f);
			
			Person chKate = Persons["CH_KATE"];
			chKate.SetPose(1);
			chKate.termBase = "SB_C5L01I";
			chKate.Show();
			
			Person chMorty = Persons["CH_MORTY"];
			chMorty.SetPose(1);
			chMorty.termBase = "SB_C5L01I";
			chMorty.Show();
			
			Person chFather = Persons["CH_FATHER"];
			chFather.SetPose(1);
			chFather.termBase = "SB_C5L01I";
			chFather.Show();
			
			// Both branches run the same UnDimGame call and the same fade wait. Only when showca
			// is true does the scene then run DisplayCA and activate GC.Instance.goSkip. With
			// showca false, goSkip is left as it was.
			if(showca)
			{
				GC.Instance.UnDimGame(0.3f); 
		   
				while(GC.Instance.faderDimGame.fading)
				{
					yield return null;
				}   
				
				// Yielding the coroutine started by StartCoroutine makes this scene resume only
				// after DisplayCA has finished. goSkip is therefore activated after that, not
				// during it.
				yield return StartCoroutine(DisplayCA());
				GC.Instance.goSkip.SetActive(true);
			} 
			else
			{
				GC.Instance.UnDimGame(0.3f); 
				while(GC.Instance.faderDimGame.fading)
				{
					yield return null;
				}
			}
			
			yield return new WaitForSeconds(0.5f);
			
			// Kate and Morty start Move together, while Father stays where he is.
			chKate.Move(1.0f, Mover.MoveMode.MM_LINEAR); 
			chMorty.Move(1.0f, Mover.MoveMode.MM_LINEAR); 
			
			// Runs until both have stopped. Whichever one finishes first is set to pose 1 on every
			// frame that remains. For example, if Kate stops three frames before Morty, SetPose(1)
			// is called on her on those three frames.
			while((chKate.mover.moving) || (chMorty.mover.moving))
			{
				if(!chKate.mover.moving)
				{
					chKate.SetPose(1);
				}
				if(!chMorty.mover.moving)
				{
					chMorty.SetPose(1);
				}
				yield return null;
			}
			
			// Pose 1 is set again for both after the loop. This also covers the case where the
			// loop body never ran because neither mover reported moving.
			chKate.SetPose(1);
			chMorty.SetPose(1);
			
			yield return new WaitForSeconds(0.5f);

			chKate.SetPose(6);
			chFather.SetPose(1);
			chMorty.SetPose(1);
			chMorty.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(2);
			chFather.SetPose(1);
			chKate.SetPose(5);
			chKate.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(1);
			chKate.SetPose(3);
			chFather.SetPose(2);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(15);
			chKate.SetPose(6);
			chFather.SetPose(4);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(2);
			chKate.SetPose(6);
			chFather.SetPose(1);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chKate.SetPose(2);
			chFather.SetPose(2);
			chMorty.SetPose(1);
			chMorty.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chMorty.ShutUp();
			// A shorter 0.1 s gap. Kate's reply is started with no SetPose calls, so it keeps the
			// poses from Morty's line.
			yield return new WaitForSeconds(0.1f);
			
			chKate.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(1);
			chKate.SetPose(3);
			chFather.SetPose(3);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(15);
			chKate.SetPose(5);
			chFather.SetPose(2);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(2);
			chKate.SetPose(1);
			chFather.SetPose(1);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			// Kate uses pose 18 here and in several other scenes. Each block sets it explicitly
			// rather than relying on the previous line.
			chMorty.SetPose(3);
			chFather.SetPose(1);
			chKate.SetPose(18);
			chKate.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chKate.SetPose(2);
			chFather.SetPose(2);
			chMorty.SetPose(9);
			chMorty.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(1);
			chKate.SetPose(3);
			chFather.SetPose(3);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(1);
			chKate.SetPose(2);
			chFather.SetPose(1);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(16);
			chKate.SetPose(6);
			chFather.SetPose(4);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(7);
			chKate.SetPose(1);
			chFather.SetPose(2);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(2);
			chFather.SetPose(1);
			chKate.SetPose(2);
			chKate.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chKate.SetPose(6);
			chFather.SetPose(1);
			chMorty.SetPose(1);
			chMorty.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chKate.SetPose(3);
			chFather.SetPose(2);
			chMorty.SetPose(15);
			// Morty's line uses Think instead of Say. ShutUp ends it after the same press wait,
			// just as it does for Say.
			chMorty.Think();
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(1);
			chKate.SetPose(3);
			chFather.SetPose(1);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			// Intros in this file end with phase 99, outros with 199.
			phase = 99;
		}
		
		/// <summary>
		/// Outro for level 41: the same three characters as the intro, no Move calls and no showca
		/// branch. It has sixteen lines and ends on phase 199.
		/// </summary>
		IEnumerator LevelOutro41()
		{
			yield return new WaitForSeconds(0.3f);
			
			Person chKate = Persons["CH_KATE"];
			chKate.SetPose(1);
			chKate.termBase = "SB_C5L01O";
			chKate.Show();
			
			Person chMorty = Persons["CH_MORTY"];
			chMorty.SetPose(1);
			chMorty.termBase = "SB_C5L01O";
			chMorty.Show();
			
			Person chFather = Persons["CH_FATHER"];
			chFather.SetPose(1);
			chFather.termBase = "SB_C5L01O";
			chFather.Show();
			
			// Same UnDimGame call and fading poll as the other scenes, with no DisplayCA step.
			GC.Instance.UnDimGame(0.3f); 
		    while(GC.Instance.faderDimGame.fading)
		    {
		   	 	yield return null;
		    }

			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(1);
			chKate.SetPose(5);
			chFather.SetPose(2);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(1);
			chFather.SetPose(1);
			chKate.SetPose(6);
			chKate.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(2);
			chFather.SetPose(2);
			chKate.SetPose(2);
			chKate.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			// Kate holds pose 18 across this line and the next. SetPose(18) is simply repeated in
			// the following block.
			chKate.SetPose(18);
			chFather.SetPose(1);
			chMorty.SetPose(6);
			chMorty.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(2);
			chKate.SetPose(18);
			chFather.SetPose(3);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chKate.SetPose(4);
			chFather.SetPose(1);
			chMorty.SetPose(14);
			chMorty.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(2);
			chKate.SetPose(18);
			chFather.SetPose(4);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(1);
			chFather.SetPose(1);
			chKate.SetPose(7);
			chKate.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chKate.SetPose(3);
			chFather.SetPose(2);
			chMorty.SetPose(2);
			chMorty.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(1);
			chKate.SetPose(1);
			chFather.SetPose(1);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(2);
			chKate.SetPose(1);
			chFather.SetPose(2);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(3);
			chKate.SetPose(2);
			chFather.SetPose(3);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(1);
			chFather.SetPose(1);
			chKate.SetPose(5);
			chKate.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chKate.SetPose(6);
			chFather.SetPose(1);
			chMorty.SetPose(4);
			chMorty.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(1);
			chFather.SetPose(2);
			chKate.SetPose(6);
			chKate.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(1);
			chKate.SetPose(3);
			chFather.SetPose(1);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			// Characters remain shown after this outro, as in the level 40 outro.
			phase = 199;
		}
		
		// LEVEL 42
		
		IEnumerator LevelIntro42()
		{
			yield return new WaitForSeconds(0.3f);
			
			Person chKate = Persons["CH_KATE"];
			chKate.SetPose(1);
			chKate.termBase = "SB_C5L02I";
			chKate.Show();
			
			Person chMorty = Persons["CH_MORTY"];
			chMorty.SetPose(1);
			chMorty.termBase = "SB_C5L02I";
			chMorty.Show();
			
			Person chFather = Persons["CH_FATHER"];
			chFather.SetPose(1);
			chFather.termBase = "SB_C5L02I";
			chFather.Show();
			
			GC.Instance.UnDimGame(0.3f); 
		    while(GC.Instance.faderDimGame.fading)
		    {
		   	 	yield return null;
		    }

			yield return new WaitForSeconds(0.5f);
			
			// Unlike intro 41, the scene waits a fixed 0.9 s after starting both moves. It then
			// starts Father's line while Kate and Morty may still be moving.
			chKate.Move(1.0f, Mover.MoveMode.MM_LINEAR); 
			chMorty.Move(1.0f, Mover.MoveMode.MM_LINEAR); 
			
			yield return new WaitForSeconds(0.9f);
			
			// This single Say spans the rest of the walk. Its ShutUp comes only after both moves
			// have ended and a press has been read.
			chFather.SetPose(2);
			chFather.Say(false);
			// Same settle-to-pose-1 loop as intro 41. Here it runs while Father's line is already
			// on screen.
			while((chKate.mover.moving) || (chMorty.mover.moving))
			{
				if(!chKate.mover.moving)
				{
					chKate.SetPose(1);
				}
				if(!chMorty.mover.moving)
				{
					chMorty.SetPose(1);
				}
				yield return null;
			}
			
			// Morty gets pose 2 rather than 1 once both have stopped. A press made during the walk
			// does not end Father's line, because lmbpressed is first read from here on.
			chKate.SetPose(1);
			chMorty.SetPose(2);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(2);
			chFather.SetPose(1);
			chKate.SetPose(18);
			chKate.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(1);
			chKate.SetPose(18);
			chFather.SetPose(4);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chFather.SetPose(1);
			// A second walk for Kate and Morty with no line running. Father is set to pose 1
			// before it starts.
			chKate.Move(1.0f, Mover.MoveMode.MM_LINEAR); 
			chMorty.Move(1.0f, Mover.MoveMode.MM_LINEAR); 
			while((chKate.mover.moving) || (chMorty.mover.moving))
			{
				if(!chKate.mover.moving)
				{
					chKate.SetPose(1);
				}
				if(!chMorty.mover.moving)
				{
					chMorty.SetPose(1);
				}
				yield return null;
			}
			
			chKate.SetPose(1);
			chMorty.SetPose(1);
		
			yield return new WaitForSeconds(0.2f);
			
			chKate.SetPose(1);
			chFather.SetPose(2);
			chMorty.SetPose(16);
			chMorty.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(1);
			chKate.SetPose(6);
			chFather.SetPose(1);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(15);
			chKate.SetPose(6);
			chFather.SetPose(2);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(1);
			chFather.SetPose(1);
			chKate.SetPose(2);
			chKate.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(3);
			chKate.SetPose(22);
			chFather.SetPose(3);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(3);
			chKate.SetPose(23);
			chFather.SetPose(4);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(1);
			chFather.SetPose(1);
			chKate.SetPose(2);
			chKate.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chKate.SetPose(3);
			chFather.SetPose(1);
			chMorty.SetPose(4);
			chMorty.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);

			// Both start moving together, but only Morty's end is awaited. Kate may still be on
			// her first Move when his second one begins.
			chKate.Move(1.0f, Mover.MoveMode.MM_LINEAR); 
			chMorty.Move(1.0f, Mover.MoveMode.MM_LINEAR); 
			while((chMorty.mover.moving))
			{
				yield return null;
			}
			// Morty's second Move starts as soon as his first ends, with no pause.
			chMorty.Move(1.0f, Mover.MoveMode.MM_LINEAR); 
			
			// Father speaks while Kate finishes walking. The press that ends this line is read
			// only after Kate's second Move has also ended, further down.
			chFather.Say(false);
			while((chKate.mover.moving))
			{
				yield return null;
			}
			chKate.SetPose(1);
			yield return new WaitForSeconds(0.2f);

			// Kate's second Move starts after her first has ended and a 0.2 s pause, unlike
			// Morty's, which followed his first at once.
			chKate.Move(1.0f, Mover.MoveMode.MM_LINEAR); 
			while((chKate.mover.moving))
			{
				yield return null;
			}
			chKate.SetPose(1);
			// Waits for the press while Morty may still be on his second Move. Once he has
			// stopped, he is set to pose 1 on each frame until the press.
			while(!GC.Instance.lmbpressed)
			{
				if(!chMorty.mover.moving)
				{
					chMorty.SetPose(1);
				}
				yield return null;
			}
			chFather.ShutUp();
			chFather.SetPose(1);
			// After the press, waits for Morty to stop if he is still moving. Pose 35 is therefore
			// applied only once his mover reports not moving.
			while((chMorty.mover.moving))
			{
				yield return null;
			}
			chMorty.SetPose(35);
			yield return new WaitForSeconds(0.2f);
			
			// From here on, Morty switches between poses 35 and 36 on most lines instead of
			// returning to 1.
			chMorty.SetPose(36);
			chFather.SetPose(1);
			chKate.SetPose(6);
			chKate.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(35);
			chKate.SetPose(1);
			chFather.SetPose(2);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(36);
			chFather.SetPose(1);
			chKate.SetPose(7);
			chKate.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(35);
			chKate.SetPose(1);
			chFather.SetPose(2);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(35);
			chKate.SetPose(23);
			chFather.SetPose(4);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(36);
			chKate.SetPose(1);
			chFather.SetPose(3);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(35);
			chFather.SetPose(1);
			chKate.SetPose(22);
			chKate.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chKate.SetPose(18);
			chFather.SetPose(1);
			chMorty.SetPose(4);
			chMorty.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(36);
			chFather.SetPose(2);
			chKate.SetPose(22);
			chKate.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(35);
			chKate.SetPose(2);
			chFather.SetPose(1);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);

			// Same closing value as the other intro, written once the last press and pause are
			// over.
			phase = 99;
		}
		
		/// <summary>
		/// Outro for level 42: fourteen lines with no Move calls. Most of the lines go to Father.
		/// </summary>
		IEnumerator LevelOutro42()
		{
			yield return new WaitForSeconds(0.3f);
			
			Person chKate = Persons["CH_KATE"];
			chKate.SetPose(1);
			chKate.termBase = "SB_C5L02O";
			chKate.Show();
			
			Person chMorty = Persons["CH_MORTY"];
			chMorty.SetPose(1);
			chMorty.termBase = "SB_C5L02O";
			chMorty.Show();
			
			Person chFather = Persons["CH_FATHER"];
			// Father is shown in pose 5, unlike the pose 1 start of every other character set-up
			// in this file. Throughout this scene his poses stay within 5 to 8.
			chFather.SetPose(5);
			chFather.termBase = "SB_C5L02O";
			chFather.Show();
			
			GC.Instance.UnDimGame(0.3f); 
		    while(GC.Instance.faderDimGame.fading)
		    {
		   	 	yield return null;
		    }

			yield return new WaitForSeconds(0.5f);
			
			chKate.SetPose(2);
			chFather.SetPose(5);
			chMorty.SetPose(1);
			chMorty.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(2);
			chKate.SetPose(2);
			chFather.SetPose(8);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chKate.SetPose(5);
			chFather.SetPose(5);
			chMorty.SetPose(7);
			chMorty.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(3);
			chKate.SetPose(6);
			chFather.SetPose(6);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(1);
			chKate.SetPose(3);
			chFather.SetPose(7);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(2);
			chKate.SetPose(18);
			chFather.SetPose(5);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(1);
			chKate.SetPose(6);
			chFather.SetPose(7);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(1);
			chKate.SetPose(3);
			chFather.SetPose(8);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(2);
			chFather.SetPose(5);
			chKate.SetPose(18);
			chKate.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(1);
			chKate.SetPose(18);
			chFather.SetPose(6);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(1);
			chFather.SetPose(5);
			chKate.SetPose(6);
			chKate.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chKate.SetPose(3);
			chFather.SetPose(5);
			chMorty.SetPose(8);
			chMorty.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(1);
			chKate.SetPose(2);
			chFather.SetPose(7);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			chMorty.SetPose(2);
			chKate.SetPose(5);
			chFather.SetPose(6);
			chFather.Say(false);
			while(!GC.Instance.lmbpressed)
			{
				yield return null;
			}
			chFather.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			// Ends like the other outros. Characters stay shown with their last poses once phase
			// is set.
			phase = 199;
		}
	}
}
