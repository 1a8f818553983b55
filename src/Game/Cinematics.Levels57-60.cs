/*
 * Seven coroutines of the Cinematics class stage the intro and outro cutscenes for levels 57 to
 * 60, with no outro for 60 here. Each one waits 0.3 seconds, takes its characters from the Persons
 * table by string key, and gives each a starting pose, this cutscene's termBase string and a
 * visibility. It then calls GC.Instance.UnDimGame and waits until faderDimGame stops fading. After
 * that it runs dialogue beats: set poses, call Say on the speaker, wait for
 * GC.Instance.lmbpressed, call ShutUp, pause half a second. Intros end by setting phase to 99 and
 * outros by setting it to 199, always as their last statement.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Game
{
	public partial class Cinematics : MonoBehaviour
	{
		/// <summary>
		/// Morty and the officer walk in together and trade six click-gated lines, then the officer
		/// walks off alone before phase becomes 99.
		/// </summary>
		IEnumerator LevelIntro57()
		{
			// The opening delay runs before any Person is touched, so the characters are posed and
			// shown only after it.
			yield return new WaitForSeconds(0.3f);
			
			// Each cutscene looks up its Person objects by key at the start instead of keeping
			// them in fields.
			Person chMorty = Persons["CH_MORTY"];
			chMorty.SetPose(1);
			// termBase is assigned before Show and before any Say, so each Person carries this
			// cutscene's value by the time it first speaks.
			chMorty.termBase = "SB_C6L07I";
			chMorty.Show();
			
			Person chOfficer = Persons["CH_OFFICER"];
			chOfficer.SetPose(1);
			chOfficer.termBase = "SB_C6L07I";
			chOfficer.Show();

			// Posing and showing happen before the un-dim starts, so the characters are already in
			// their first pose when the scene becomes visible. The loop below then holds the
			// coroutine one frame at a time until the 0.3 second fade reports done.
			GC.Instance.UnDimGame(0.3f);
			while(GC.Instance.faderDimGame.fading) yield return null;
			
			yield return new WaitForSeconds(0.5f);
			
			// Both moves start in the same frame, and the loop keeps yielding while either is
			// still moving. Inside the loop, whichever Person has already stopped is set back to
			// pose 1 on every frame until the other arrives. For example, if Morty stops first,
			// his pose is reset on each frame that the officer is still walking.
			chMorty.Move(1.0f,Mover.MoveMode.MM_LINEAR);
			chOfficer.Move(1.0f,Mover.MoveMode.MM_LINEAR);
			while(chMorty.mover.moving || chOfficer.mover.moving)
			{
				if(!chMorty.mover.moving) chMorty.SetPose(1);
				if(!chOfficer.mover.moving) chOfficer.SetPose(1);
				yield return null;
			}
			// Both poses are set again after the loop because the loop tests its condition before
			// the body, so the body never runs on the frame where the last mover stops.
			chMorty.SetPose(1);
			chOfficer.SetPose(1);

			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(1);
			chOfficer.SetPose(3);
			// Every dialogue beat follows this pattern: Say, then a loop that yields each frame
			// until lmbpressed is true, then ShutUp. The flag is tested before the first yield, so
			// if it is already true when the loop is reached, the line ends in the same frame. The
			// 0.5 second waits put at least that much time between one ShutUp and the next Say.
			chOfficer.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chOfficer.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chOfficer.SetPose(1);
			chMorty.SetPose(9);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.5f);
			
			chOfficer.SetPose(1);
			chMorty.SetPose(1);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.5f);
			
			chOfficer.SetPose(2);
			chMorty.SetPose(14);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(1);
			chOfficer.SetPose(1);
			chOfficer.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chOfficer.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(1);
			chOfficer.SetPose(3);
			chOfficer.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chOfficer.ShutUp();

			yield return new WaitForSeconds(0.5f);
			
			// Only the officer moves at the end. The cutscene waits for his mover to stop, then
			// 0.1 seconds more, before setting phase.
			chOfficer.Move(1.0f,Mover.MoveMode.MM_LINEAR);
			while(chOfficer.mover.moving) yield return null;

			yield return new WaitForSeconds(0.1f);
			
			phase = 99;
		}

		/// <summary>
		/// Morty alone delivers three click-gated lines in poses 2, 7 and 14. The two back-to-back
		/// 0.5 second waits at the end give a one-second hold before phase becomes 199.
		/// </summary>
		IEnumerator LevelOutro57()
		{
			yield return new WaitForSeconds(0.3f);
			
			Person chMorty = Persons["CH_MORTY"];
			chMorty.SetPose(1);
			chMorty.termBase = "SB_C6L07O";
			chMorty.Show();
			
			GC.Instance.UnDimGame(0.3f);
			while(GC.Instance.faderDimGame.fading) yield return null;
			
			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(2);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(7);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(14);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.5f);

			yield return new WaitForSeconds(0.5f);
			
			phase = 199;
		}
		
		/// <summary>
		/// Four Persons are set up with the officer hidden. After a short exchange the sheik walks
		/// off while a cage object drops, and when the cage lands the Kate Person is swapped for a
		/// separate captive sprite.
		/// </summary>
		IEnumerator LevelIntro58()
		{
			// This map flag is set before the first yield, so it is written during the
			// StartCoroutine call itself, ahead of the opening delay.
			GC.Instance.mapimgon[15] = true;
			yield return new WaitForSeconds(0.3f);
			
			Person chKate = Persons["CH_KATE"];
			chKate.SetPose(1);
			chKate.termBase = "SB_C6L08I";
			chKate.Show();

			Person chMorty = Persons["CH_MORTY"];
			chMorty.SetPose(1);
			chMorty.termBase = "SB_C6L08I";
			chMorty.Show();
			
			Person chSheik = Persons["CH_SHEIK"];
			chSheik.SetPose(1);
			chSheik.termBase = "SB_C6L08I";
			chSheik.Show();

			Person chOfficer = Persons["CH_OFFICER"];
			chOfficer.SetPose(1);
			chOfficer.termBase = "SB_C6L08I";
			// The officer gets this cutscene's termBase but stays hidden. He still speaks later in
			// this cutscene without ever being shown.
			chOfficer.Hide();
			
			// GameObject.Find returns only active objects and returns null otherwise. Both LI_CAGE
			// and LI_KATECAPTIVE must therefore be active when this runs, or the GetComponent
			// calls fail here.
			Mover mCage = GameObject.Find("LI_CAGE").GetComponent<Mover>();
			SpriteRenderer srKateCaptive = GameObject.Find("LI_KATECAPTIVE").GetComponent<SpriteRenderer>();
			// The captive sprite is switched off during setup so it cannot appear alongside Kate
			// before the cage lands.
			srKateCaptive.enabled = false;

			GC.Instance.UnDimGame(0.3f);
			while(GC.Instance.faderDimGame.fading) yield return null;
			
			yield return new WaitForSeconds(0.5f);			
			
			// Only Morty walks in; the other characters start in place.
			chMorty.Move(1.0f,Mover.MoveMode.MM_LINEAR);
			while(chMorty.mover.moving) yield return null;
			
			chMorty.SetPose(1);
			
			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(1);
			chSheik.SetPose(3);
			chKate.SetPose(22);
			chKate.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chKate.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chKate.SetPose(5);
			chMorty.SetPose(7);
			chSheik.SetPose(4);
			chSheik.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chSheik.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chKate.SetPose(6);
			chMorty.SetPose(2);
			chSheik.SetPose(4);
			chOfficer.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chOfficer.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chKate.SetPose(5);
			chSheik.SetPose(3);
			chMorty.SetPose(7);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chKate.SetPose(1);
			chMorty.SetPose(2);
			chSheik.SetPose(4);
			chSheik.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chSheik.ShutUp();
			
			// The sheik's walk is started without waiting, so it overlaps the cage drop that
			// begins 0.2 seconds later.
			chSheik.Move(1.0f,Mover.MoveMode.MM_LINEAR);
			
			yield return new WaitForSeconds(0.2f);
			
			// The two-argument Vector3 constructor leaves z at 0. The cage sound starts in the
			// same frame as the move, and the coroutine then waits on the cage's own moving flag
			// rather than on any Person.
			mCage.MoveTo(new Vector3(652,-551),1.0f,Mover.MoveMode.MM_EXP,SAEB.SAEB_STOP,0.0f);
			GC.Instance.SfxPlay(SND.SFX_L58_CAGE);
			while(mCage.moving) yield return null;
			
			// Hiding Kate and enabling the captive sprite in the same frame makes the swap happen
			// with no rendered frame that shows both or neither.
			chKate.Hide();
			srKateCaptive.enabled = true;
			
			// This pause is 0.9 seconds, longer than the usual 0.5, between the swap and Kate's
			// next line.
			yield return new WaitForSeconds(0.9f);
			
			chMorty.SetPose(2);
			chSheik.SetPose(1);
			chKate.SetPose(1);
			// Kate is hidden at this point, so only the captive sprite stands for her while she
			// speaks this line.
			chKate.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chKate.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chKate.SetPose(1);
			chSheik.SetPose(1);
			chMorty.SetPose(38);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chKate.SetPose(1);
			chMorty.SetPose(9);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();

			yield return new WaitForSeconds(0.5f);

			yield return new WaitForSeconds(0.5f);
			
			phase = 99;
		}
		
		/// <summary>
		/// Kate and the officer start hidden, and Morty holds pose 31 through the opening lines.
		/// Kate is shown and teleported for the middle conversation, then hidden and teleported
		/// again before the final lines. The cutscene ends by deactivating AAM, switching from AS0
		/// to AS1 and playing a jungle ambience.
		/// </summary>
		IEnumerator LevelOutro58()
		{
			yield return new WaitForSeconds(0.3f);
			
			Person chKate = Persons["CH_KATE"];
			chKate.SetPose(1);
			chKate.termBase = "SB_C6L08O";
			chKate.Hide();

			Person chMorty = Persons["CH_MORTY"];
			chMorty.SetPose(31);
			chMorty.termBase = "SB_C6L08O";
			chMorty.Show();
			
			Person chOfficer = Persons["CH_OFFICER"];
			chOfficer.SetPose(1);
			chOfficer.termBase = "SB_C6L08O";
			chOfficer.Hide();
			
			GC.Instance.UnDimGame(0.3f);
			while(GC.Instance.faderDimGame.fading) yield return null;
			
			yield return new WaitForSeconds(0.5f);			
			
			chMorty.SetPose(31);
			// Kate and then the officer speak while hidden, and Morty keeps pose 31 across these
			// first three lines.
			chKate.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chKate.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(31);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(31);
			chOfficer.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chOfficer.ShutUp();
			
			yield return new WaitForSeconds(0.5f);

			// Show, Teleport and SetPose all run in the same frame, before Morty's line starts.
			chKate.Show();
			chKate.Teleport();
			chKate.SetPose(23);
			chMorty.SetPose(1);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(2);
			chKate.SetPose(1);
			chKate.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chKate.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(15);
			chKate.SetPose(22);
			chKate.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chKate.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(2);
			chKate.SetPose(36);
			chKate.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chKate.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chKate.SetPose(2);
			chMorty.SetPose(1);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chKate.SetPose(3);
			chMorty.SetPose(15);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(1);
			chKate.SetPose(7);
			chKate.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chKate.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chKate.SetPose(2);
			chMorty.SetPose(2);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chKate.SetPose(6);
			chMorty.SetPose(15);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(1);
			chKate.SetPose(2);
			chKate.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chKate.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chKate.SetPose(3);
			chMorty.SetPose(1);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			// This reverses the step above: Kate is hidden and teleported, then speaks the next
			// line while hidden.
			chKate.Hide();
			chKate.Teleport();
			chMorty.SetPose(31);
			chKate.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chKate.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(31);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();

			// AAM is deactivated right after the last click, one second before the AS0 and AS1
			// switch.
			AAM.Instance.Deactivate();

			yield return new WaitForSeconds(1.0f);
			
			// AS0 is turned off, both Persons are hidden and AS1 is turned on, all within one
			// frame.
			AS0.gameObject.SetActive(false);
			chMorty.Hide();
			chKate.Hide();
			AS1.gameObject.SetActive(true);

			// The ambience plays for five seconds. Its 0.5 second fade-out is started but not
			// awaited, so phase is set to 199 while the fade is still running.
			GC.Instance.SfxPlay(SND.ASWL_JUNGLE_2);
			yield return new WaitForSeconds(5.0f);
			GC.Instance.SfxFadeOut(SND.ASWL_JUNGLE_2,0.5f);

			phase = 199;
		}
		
		/// <summary>
		/// Kate and Morty walk in together, then trade eight click-gated lines before phase becomes
		/// 99.
		/// </summary>
		IEnumerator LevelIntro59()
		{
			yield return new WaitForSeconds(0.3f);
			
			Person chKate = Persons["CH_KATE"];
			chKate.SetPose(1);
			chKate.termBase = "SB_C6L09I";
			chKate.Show();

			Person chMorty = Persons["CH_MORTY"];
			chMorty.SetPose(1);
			chMorty.termBase = "SB_C6L09I";
			chMorty.Show();

			GC.Instance.UnDimGame(0.3f);
			while(GC.Instance.faderDimGame.fading) yield return null;
			
			yield return new WaitForSeconds(0.5f);			
			
			chKate.Move(1.0f,Mover.MoveMode.MM_LINEAR);
			chMorty.Move(1.0f,Mover.MoveMode.MM_LINEAR);
			// This loop yields first and checks afterwards, unlike the level 57 walk-in. On the
			// final pass the body still runs, so a Person that has stopped gets pose 1 before the
			// loop exits. Kate is then set to pose 3 rather than left at 1.
			while(chKate.mover.moving || chMorty.mover.moving)
			{
				yield return null;
				if(!chKate.mover.moving) chKate.SetPose(1);
				if(!chMorty.mover.moving) chMorty.SetPose(1);
			}
			chKate.SetPose(3);
			chMorty.SetPose(1);
			
			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(1);
			chKate.SetPose(2);
			chKate.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chKate.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chKate.SetPose(1);
			chMorty.SetPose(4);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(1);
			chKate.SetPose(2);
			chKate.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chKate.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chKate.SetPose(6);
			chMorty.SetPose(8);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chKate.SetPose(3);
			chMorty.SetPose(1);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(1);
			chKate.SetPose(7);
			chKate.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chKate.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chKate.SetPose(23);
			chMorty.SetPose(2);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(1);
			chKate.SetPose(2);
			chKate.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chKate.ShutUp();

			yield return new WaitForSeconds(0.5f);

			yield return new WaitForSeconds(0.5f);
			
			phase = 99;
		}
		
		/// <summary>
		/// Kate and Morty are both shown from the start and trade lines in place. One of Kate's
		/// lines runs on a timer instead of waiting for a click.
		/// </summary>
		IEnumerator LevelOutro59()
		{
			yield return new WaitForSeconds(0.3f);
			
			Person chKate = Persons["CH_KATE"];
			chKate.SetPose(1);
			chKate.termBase = "SB_C6L09O";
			chKate.Show();

			Person chMorty = Persons["CH_MORTY"];
			chMorty.SetPose(1);
			chMorty.termBase = "SB_C6L09O";
			chMorty.Show();

			GC.Instance.UnDimGame(0.3f);
			while(GC.Instance.faderDimGame.fading) yield return null;
			
			yield return new WaitForSeconds(0.5f);			
			
			chMorty.SetPose(1);
			chKate.SetPose(5);
			chKate.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chKate.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chKate.SetPose(6);
			chMorty.SetPose(8);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chKate.SetPose(5);
			chMorty.SetPose(1);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chKate.SetPose(2);
			chMorty.SetPose(8);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(1);
			chKate.SetPose(18);
			chKate.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chKate.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chKate.SetPose(3);
			chMorty.SetPose(15);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chKate.SetPose(22);
			chMorty.SetPose(1);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(2);
			chKate.SetPose(1);
			// This line is not click-gated. It runs for two seconds, with the phone ring starting
			// one second in, before ShutUp. The 0.2 second gap that follows is shorter than the
			// usual 0.5.
			chKate.Say();
			yield return new WaitForSeconds(1.0f);
			GC.Instance.SfxPlay(SND.SFX_L59_KATESPHONERING);
			yield return new WaitForSeconds(1.0f);
			chKate.ShutUp();
			
			yield return new WaitForSeconds(0.2f);
			
			// The next five lines are all Kate in pose 31, while Morty alternates through poses 2,
			// 1, 2, 15 and 1.
			chMorty.SetPose(2);
			chKate.SetPose(31);
			chKate.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chKate.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(1);
			chKate.SetPose(31);
			chKate.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chKate.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(2);
			chKate.SetPose(31);
			chKate.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chKate.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(15);
			chKate.SetPose(31);
			chKate.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chKate.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(1);
			chKate.SetPose(31);
			chKate.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chKate.ShutUp();

			yield return new WaitForSeconds(0.5f);

			yield return new WaitForSeconds(0.5f);
			
			phase = 199;
		}
		
		/// <summary>
		/// Kate, Morty and Emily are all shown in place. Midway Kate walks, Emily and Morty
		/// continue the conversation, and Kate has the last line.
		/// </summary>
		IEnumerator LevelIntro60()
		{
			yield return new WaitForSeconds(0.3f);
			
			Person chKate = Persons["CH_KATE"];
			chKate.SetPose(1);
			chKate.termBase = "SB_C6L10I";
			chKate.Show();

			Person chMorty = Persons["CH_MORTY"];
			chMorty.SetPose(1);
			chMorty.termBase = "SB_C6L10I";
			chMorty.Show();
			
			Person chEmily = Persons["CH_EMILY"];
			chEmily.SetPose(1);
			chEmily.termBase = "SB_C6L10I";
			chEmily.Show();

			GC.Instance.UnDimGame(0.3f);
			while(GC.Instance.faderDimGame.fading) yield return null;
			
			yield return new WaitForSeconds(0.5f);			
			
			chMorty.SetPose(1);
			chEmily.SetPose(1);
			chKate.SetPose(2);
			chKate.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chKate.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chKate.SetPose(6);
			chEmily.SetPose(3);
			chMorty.SetPose(15);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(1);
			chKate.SetPose(3);
			chEmily.SetPose(4);
			chEmily.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chEmily.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(2);
			chEmily.SetPose(1);
			chKate.SetPose(22);
			chKate.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chKate.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chKate.SetPose(2);
			chEmily.SetPose(1);
			chMorty.SetPose(8);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chKate.SetPose(6);
			chEmily.SetPose(3);
			chMorty.SetPose(15);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(1);
			chEmily.SetPose(1);
			chKate.SetPose(5);
			chKate.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chKate.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			// The walk is awaited before Kate's pose is reset to 1, and the next beat follows with
			// no 0.5 second pause.
			chKate.Move(1.0f,Mover.MoveMode.MM_LINEAR);
			while(chKate.mover.moving) yield return null;
			chKate.SetPose(1);
			
			chMorty.SetPose(2);
			chEmily.SetPose(2);
			chEmily.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chEmily.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chEmily.SetPose(1);
			chMorty.SetPose(15);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(15);
			chEmily.SetPose(3);
			chEmily.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chEmily.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chEmily.SetPose(1);
			chMorty.SetPose(8);
			chMorty.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chMorty.ShutUp();
			
			yield return new WaitForSeconds(0.5f);
			
			chMorty.SetPose(1);
			chEmily.SetPose(1);
			// Kate speaks in the last pose she was given, which is pose 1 from after her walk.
			chKate.Say();
			while(!GC.Instance.lmbpressed) yield return null;
			chKate.ShutUp();

			yield return new WaitForSeconds(0.5f);

			yield return new WaitForSeconds(0.5f);
			
			phase = 99;
		}
	}
}
