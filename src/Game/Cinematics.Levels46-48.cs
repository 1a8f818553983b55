/*
 * Six coroutines play the dialogue scenes before and after levels 46 to 48. Each one waits 0.3 s
 * and takes its characters from the Persons dictionary by key. It gives them a starting pose and
 * the scene's termBase, shows or hides them, then starts GC.Instance.UnDimGame and polls
 * faderDimGame.fading until the fade ends. The scene then runs steps of poses, one Say, a wait for
 * GC.Instance.lmbpressed, ShutUp and a short pause. Intros end by setting phase to 99 and outros
 * by setting it to 199; LevelOutro48 also plays a looping cloud and sound sequence and swaps AS0
 * and AS1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
public partial class Cinematics : MonoBehaviour
{
	//////////////////////////////////////////////////////////
	// 00046a_town4
	// the kids learn about fossils
	IEnumerator LevelIntro46 ()
	{		
		// trigger:
		// this occurs in 00046 Level1 00ti

		yield return new WaitForSeconds (0.3f);


		// initial state

		Person chKate = Persons["CH_KATE"];
		chKate.SetPose (1);
		chKate.termBase = "SB_C5L06I" ;
		chKate.Show ();
		Person chMorty = Persons["CH_MORTY"];
		chMorty.SetPose (1);
		chMorty.termBase = "SB_C5L06I" ;
		chMorty.Show ();
		Person chAbdel = Persons["CH_ABDEL"];
		chAbdel.SetPose (1);
		chAbdel.termBase = "SB_C5L06I" ;
		chAbdel.Show ();
		// UnDimGame only starts the fade, so the loop polls fading once per frame. Without the
		// loop the dialogue would begin while the screen is still dim. Counting the opening 0.3 s
		// wait, the 0.3 s fade and the 0.5 s pause, about 1.1 s pass before anyone moves.
		GC.Instance.UnDimGame (0.3f);
		while (GC.Instance.faderDimGame.fading)
		{
			yield return null;
		}
		yield return new WaitForSeconds (0.5f);

		// scene

		chKate.Move(1,Mover.MoveMode.MM_LINEAR);
		// Both moves start on the same frame and run at the same time, and the loop exits only
		// when neither mover is still moving.
		chMorty.Move(1,Mover.MoveMode.MM_LINEAR);
		while ( chKate.mover.moving || chMorty.mover.moving)
		{
			// Whichever character finishes first is forced back to pose 1 on every frame while the
			// other is still moving.
			if (!chKate.mover.moving)
			{
				chKate.SetPose (1);
			}
			if (!chMorty.mover.moving)
			{
				chMorty.SetPose (1);
			}
			yield return null;
		}
		// These poses are applied only once both movers have stopped.
		chKate.SetPose (3);
		chMorty.SetPose (1);

		yield return new WaitForSeconds (0.5f);

		chKate.SetPose (18);
		chMorty.SetPose (7);
		chAbdel.SetPose (4);
		// Each dialogue step follows this pattern. Poses are set for everyone, the speaker calls
		// Say, the coroutine yields frame by frame until lmbpressed is true, then ShutUp and a 0.2
		// s pause. Steps are strictly sequential, so a line advances only on a click.
		chAbdel.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		// ShutUp comes before the pause, so the speaker stops talking as soon as the click is
		// seen.
		chAbdel.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (4);
		chAbdel.SetPose (1);
		chMorty.SetPose (3);
		chMorty.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chMorty.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chMorty.SetPose (2);
		chAbdel.SetPose (1);
		chKate.SetPose (18);
		chKate.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chKate.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (22);
		chMorty.SetPose (2);
		chAbdel.SetPose (3);
		chAbdel.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chAbdel.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (23);
		chMorty.SetPose (7);
		chAbdel.SetPose (1);
		chAbdel.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chAbdel.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chMorty.SetPose (7);
		chAbdel.SetPose (1);
		chKate.SetPose (18);
		chKate.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chKate.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (18);
		chAbdel.SetPose (2);
		chMorty.SetPose (2);
		chMorty.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chMorty.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (1);
		chMorty.SetPose (3);
		chAbdel.SetPose (4);
		chAbdel.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chAbdel.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (4);
		chMorty.SetPose (7);
		chAbdel.SetPose (2);
		chAbdel.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chAbdel.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chMorty.SetPose (2);
		chAbdel.SetPose (1);
		chKate.SetPose (18);
		chKate.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chKate.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (18);
		chMorty.SetPose (1);
		chAbdel.SetPose (2);
		chAbdel.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chAbdel.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (6);
		chMorty.SetPose (2);
		chAbdel.SetPose (3);
		chAbdel.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chAbdel.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chMorty.SetPose (2);
		chAbdel.SetPose (1);
		chKate.SetPose (18);
		chKate.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chKate.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (3);
		chMorty.SetPose (1);
		chAbdel.SetPose (4);
		chAbdel.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chAbdel.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chMorty.SetPose (3);
		chAbdel.SetPose (1);
		chKate.SetPose (7);
		chKate.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chKate.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (3);
		chMorty.SetPose (1);
		chAbdel.SetPose (2);
		chAbdel.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chAbdel.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chMorty.SetPose (2);
		chAbdel.SetPose (1);
		chKate.SetPose (18);
		chKate.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chKate.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (6);
		chMorty.SetPose (1);
		chAbdel.SetPose (3);
		chAbdel.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chAbdel.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chMorty.SetPose (6);
		chAbdel.SetPose (1);
		chKate.SetPose (11);
		chKate.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chKate.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (5);
		chMorty.SetPose (2);
		chAbdel.SetPose (2);
		chAbdel.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chAbdel.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (18);
		chAbdel.SetPose (1);
		chMorty.SetPose (14);
		chMorty.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chMorty.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		// Setting phase to 99 is the last action of every intro coroutine in this class part and
		// marks the scene as finished.
		phase = 99;
	}


	//////////////////////////////////////////////////////////
	// 00046o_town4
	// the kids demand to go back and see the t-rex fight
	IEnumerator LevelOutro46 ()
	{		
		// trigger:
		// this occurs in 00046 Level9 01c

		yield return new WaitForSeconds (0.3f);


		// initial state

		Person chKate = Persons["CH_KATE"];
		chKate.SetPose (1);
		// Only Kate and Morty take part in this scene, and Abdel is never fetched.
		chKate.termBase = "SB_C5L06O" ;
		chKate.Show ();
		Person chMorty = Persons["CH_MORTY"];
		chMorty.SetPose (1);
		chMorty.termBase = "SB_C5L06O" ;
		chMorty.Show ();
		GC.Instance.UnDimGame (0.3f);
		while (GC.Instance.faderDimGame.fading)
		{
			yield return null;
		}
		yield return new WaitForSeconds (0.5f);

		// scene

		chKate.SetPose (6);
		chMorty.SetPose (7);
		// Morty opens the outro while Kate holds pose 6.
		chMorty.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chMorty.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chMorty.SetPose (2);
		chKate.SetPose (1);
		chKate.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chKate.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chMorty.SetPose (2);
		chKate.SetPose (7);
		chKate.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chKate.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (1);
		chMorty.SetPose (14);
		chMorty.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chMorty.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chMorty.SetPose (2);
		chKate.SetPose (2);
		chKate.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chKate.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chMorty.SetPose (3);
		chKate.SetPose (4);
		chKate.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chKate.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		// Outros finish with phase 199 rather than the intros' 99.
		phase = 199;
	}

	//////////////////////////////////////////////////////////
	// 000047a_clerk5
	// the kids are planning to save the world by getting to the bottom of this maze
	IEnumerator LevelIntro47 ()
	{		
		// trigger:
		// this occurs in 00047 Level1 00ti

		yield return new WaitForSeconds (0.3f);


		// initial state

		Person chKate = Persons["CH_KATE"];
		chKate.SetPose (1);
		chKate.termBase = "SB_C5L07I" ;
		// Kate starts hidden and is never shown in this coroutine, while Morty is shown before the
		// undim. Her poses and her Say call later in the scene still run.
		chKate.Hide ();
		Person chMorty = Persons["CH_MORTY"];
		chMorty.SetPose (1);
		chMorty.termBase = "SB_C5L07I" ;
		chMorty.Show ();
		GC.Instance.UnDimGame (0.3f);
		while (GC.Instance.faderDimGame.fading)
		{
			yield return null;
		}
		yield return new WaitForSeconds (0.5f);

		// scene

		chKate.SetPose (1);
		chMorty.SetPose (2);
		// Morty speaks the first two lines, and Kate speaks only the last.
		chMorty.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chMorty.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (1);
		chMorty.SetPose (1);
		chMorty.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chMorty.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chMorty.SetPose (3);
		chKate.SetPose (1);
		chKate.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chKate.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		// Same end marker as the other intros.
		phase = 99;
	}


	//////////////////////////////////////////////////////////
	// 000047o_clerk5
	// the kids return alone from their unsuccessful maze trip
	IEnumerator LevelOutro47 ()
	{		
		// trigger:
		// this occurs in 00047 Level4 10in

		GC.Instance.mapimgon[13]=true;

		// The mapimgon flag for index 13 is set before this first yield, so it is already true on
		// the coroutine's first step, ahead of any wait or fade.
		yield return new WaitForSeconds (0.3f);


		// initial state

		Person chKate = Persons["CH_KATE"];
		chKate.SetPose (1);
		chKate.termBase = "SB_C5L07O" ;
		chKate.Show ();
		Person chMorty = Persons["CH_MORTY"];
		chMorty.SetPose (1);
		chMorty.termBase = "SB_C5L07O" ;
		chMorty.Show ();
		Person chAbdel = Persons["CH_ABDEL"];
		chAbdel.SetPose (1);
		chAbdel.termBase = "SB_C5L07O" ;
		// All three persons are shown before the undim, so they are visible as the fade ends.
		chAbdel.Show ();
		GC.Instance.UnDimGame (0.3f);
		while (GC.Instance.faderDimGame.fading)
		{
			yield return null;
		}
		yield return new WaitForSeconds (0.5f);

		// scene

		chMorty.SetPose (1);
		chAbdel.SetPose (1);
		// Kate opens this scene, and Morty and Abdel stay in pose 1 while she speaks.
		chKate.SetPose (18);
		chKate.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chKate.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (6);
		chMorty.SetPose (1);
		chAbdel.SetPose (3);
		chAbdel.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chAbdel.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (5);
		// Morty takes pose 15 during Abdel's line, a pose no other step in this file uses.
		chMorty.SetPose (15);
		chAbdel.SetPose (1);
		chAbdel.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chAbdel.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chMorty.SetPose (1);
		chAbdel.SetPose (1);
		chKate.SetPose (18);
		chKate.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chKate.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (3);
		chMorty.SetPose (1);
		chAbdel.SetPose (2);
		chAbdel.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chAbdel.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (6);
		chAbdel.SetPose (1);
		// The speaker's pose is set after the listeners' poses, so the speaker's own change is the
		// last one made before Say.
		chMorty.SetPose (8);
		chMorty.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chMorty.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (1);
		chMorty.SetPose (2);
		chAbdel.SetPose (4);
		chAbdel.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chAbdel.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chMorty.SetPose (2);
		chAbdel.SetPose (1);
		chKate.SetPose (22);
		chKate.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chKate.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chMorty.SetPose (6);
		chAbdel.SetPose (1);
		chKate.SetPose (1);
		chKate.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chKate.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (23);
		chMorty.SetPose (2);
		chAbdel.SetPose (2);
		chAbdel.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chAbdel.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chMorty.SetPose (3);
		chAbdel.SetPose (1);
		chKate.SetPose (22);
		chKate.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chKate.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (1);
		chAbdel.SetPose (1);
		// Morty speaks three of the last four lines, with poses 16, 14 and 1.
		chMorty.SetPose (16);
		chMorty.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chMorty.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (4);
		chAbdel.SetPose (4);
		chMorty.SetPose (14);
		chMorty.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chMorty.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chMorty.SetPose (2);
		chAbdel.SetPose (3);
		chKate.SetPose (18);
		chKate.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chKate.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (3);
		chAbdel.SetPose (1);
		chMorty.SetPose (1);
		chMorty.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chMorty.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		// The scene ends with phase 199 after the final 0.2 s pause.
		phase = 199;
	}


	//////////////////////////////////////////////////////////
	// 000048a_clerk5_explosionwall
	// the kids talk about evil and intimidation
	IEnumerator LevelIntro48 ()
	{		
		// trigger:
		// this occurs in 00048 Level1 00ti

		yield return new WaitForSeconds (0.3f);


		// initial state

		Person chKate = Persons["CH_KATE"];
		chKate.SetPose (1);
		chKate.termBase = "SB_C5L08I" ;
		// Only Kate and Morty appear, and both are visible before the undim.
		chKate.Show ();
		Person chMorty = Persons["CH_MORTY"];
		chMorty.SetPose (1);
		chMorty.termBase = "SB_C5L08I" ;
		chMorty.Show ();
		GC.Instance.UnDimGame (0.3f);
		while (GC.Instance.faderDimGame.fading)
		{
			yield return null;
		}
		yield return new WaitForSeconds (0.5f);

		// scene

		chKate.SetPose (1);
		chMorty.SetPose (1);
		// Morty speaks four of the five lines in this intro, and Kate speaks only the third.
		chMorty.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chMorty.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (3);
		chMorty.SetPose (2);
		chMorty.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chMorty.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chMorty.SetPose (1);
		chKate.SetPose (7);
		chKate.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chKate.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (2);
		chMorty.SetPose (8);
		chMorty.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chMorty.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (3);
		chMorty.SetPose (1);
		chMorty.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chMorty.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		// Intro end marker, matching LevelIntro46 and LevelIntro47.
		phase = 99;
	}


	//////////////////////////////////////////////////////////
	// 000048o_clerk5
	// huge scary cloud of sand
	IEnumerator LevelOutro48 ()
	{		
		// trigger:
		// this occurs in 00048 Level3 10in

		yield return new WaitForSeconds (0.3f);


		// initial state

		Person chKate = Persons["CH_KATE"];
		chKate.SetPose (1);
		chKate.termBase = "SB_C5L08O" ;
		// Both characters start hidden so the sandstorm plays alone, and they are shown only after
		// the clouds are switched off.
		chKate.Hide ();
		Person chMorty = Persons["CH_MORTY"];
		chMorty.SetPose (1);
		chMorty.termBase = "SB_C5L08O" ;
		chMorty.Hide ();
		// GameObject.Find returns null for objects that are missing or inactive, so all three
		// clouds must be active in the scene when this runs, or GetComponent fails on null.
		Mover m0 = GameObject.Find("ACloud0").GetComponent<Mover>();
		Mover m1 = GameObject.Find("ACloud1").GetComponent<Mover>();
		Mover m2 = GameObject.Find("ACloud2").GetComponent<Mover>();

		// whoosh
		Vector3 start = Vector3.zero;
		// All three clouds share the same start and end, from the origin to x = -1878. Each call
		// passes SAEB_LOOP, and only the third argument differs between them: 1.0, 0.8 and 0.5.
		Vector3 end = new Vector3(-1878.0f, 0.0f, 0.0f);
		m0.Move(start, end, 1.0f, Mover.MoveMode.MM_LINEAR, SAEB.SAEB_LOOP, 0.0f, true);
		m1.Move(start, end, 0.8f, Mover.MoveMode.MM_LINEAR, SAEB.SAEB_LOOP, 0.0f, true);
		m2.Move(start, end, 0.5f, Mover.MoveMode.MM_LINEAR, SAEB.SAEB_LOOP, 0.0f, true);
		// The sandstorm sound starts before the undim, so it is already playing when the screen
		// brightens. The same SND id is used later to fade it out.
		GC.Instance.SfxPlay(SND.SFX_L48_SANDSTORM, true, 1.0f, true);

		// scene
		// whoosh happens for 10 seconds
		GC.Instance.UnDimGame (1.0f);
		while (GC.Instance.faderDimGame.fading)
		{
			yield return null;
		}
		yield return new WaitForSeconds (10.0f);
		
		// fade out over the whoosh
		GC.Instance.DimGame(1.0f);
		// The sound fade-out and the screen dim both take 1.0 s and start together, so audio and
		// picture fade out side by side. The loop below waits only on the screen fader.
		GC.Instance.SfxFadeOut (SND.SFX_L48_SANDSTORM, 1.0f, true);
		while (GC.Instance.faderDimGame.fading)
		{
			yield return null;
		}
		
		// how did you survive
		m0.gameObject.SetActive(false);
		m1.gameObject.SetActive(false);
		m2.gameObject.SetActive(false);
		chKate.Show ();
		chMorty.Show ();
		// The 2 s pause holds the dark screen before the 0.3 s undim shows the characters.
		yield return new WaitForSeconds (2.0f);
		GC.Instance.UnDimGame (0.3f);
		while (GC.Instance.faderDimGame.fading)
		{
			yield return null;
		}
		yield return new WaitForSeconds (1.0f);

		chMorty.SetPose (1);
		chKate.SetPose (1);
		chKate.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chKate.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (23);
		chMorty.SetPose (14);
		chMorty.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chMorty.ShutUp ();
		// After Morty's line the pause is 1.2 s rather than the usual 0.2 s.
		yield return new WaitForSeconds (1.2f);

		chMorty.SetPose (1);
		chKate.SetPose (18);
		chKate.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chKate.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (18);
		chMorty.SetPose (2);
		chMorty.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chMorty.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chMorty.SetPose (28);
		chKate.SetPose (34);
		chKate.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chKate.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		// Morty makes two moves in a row. The second is issued only after the first mover has
		// stopped, and pose 28 is reapplied afterwards.
		chMorty.Move(1f,Mover.MoveMode.MM_LINEAR);
		while (chMorty.mover.moving)
		{
			yield return null;
		}
		chMorty.Move(1f,Mover.MoveMode.MM_LINEAR);
		while (chMorty.mover.moving)
		{
			yield return null;
		}
		chMorty.SetPose (28);
		
		// whole world surprise
		yield return new WaitForSeconds (1.0f);
		// AS0 is switched off and both characters are hidden before AS1 is switched on, so for 3 s
		// only AS1 is visible. The restore runs in reverse order and is followed by a 1 s pause
		// before dialogue resumes.
		AS0.gameObject.SetActive (false);
		chMorty.Hide ();
		chKate.Hide ();
		AS1.gameObject.SetActive (true);
		yield return new WaitForSeconds (3.0f);
		AS1.gameObject.SetActive (false);
		chMorty.Show ();
		chKate.Show ();
		AS0.gameObject.SetActive (true);
		yield return new WaitForSeconds (1.0f);

		chKate.SetPose (23);
		chMorty.SetPose (28);
		chMorty.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chMorty.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chMorty.SetPose (28);
		chKate.SetPose (22);
		chKate.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chKate.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (22);
		chMorty.SetPose (28);
		chMorty.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chMorty.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chMorty.SetPose (28);
		chKate.SetPose (23);
		chKate.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chKate.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chKate.SetPose (4);
		chMorty.SetPose (2);
		// Here the poses are set 0.5 s before Morty starts speaking, unlike the other steps, where
		// Say follows the poses on the same frame.
		yield return new WaitForSeconds (0.5f);
		chMorty.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chMorty.ShutUp ();
		yield return new WaitForSeconds (0.2f);

		chMorty.SetPose (28);
		chKate.SetPose (18);
		chKate.Say ();
		while (!GC.Instance.lmbpressed)
		{
			yield return null;
		}
		chKate.ShutUp ();
		yield return new WaitForSeconds (0.2f);
		// Outro end marker, set right after the last pause.
		phase = 199;
	}
}
}
