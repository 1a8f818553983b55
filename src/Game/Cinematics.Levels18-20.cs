/*
 * Runs the cutscene coroutines for levels 18 to 20: the intros for all three levels and the outros
 * for levels 18 and 19. Each one takes its characters from Persons, sets a pose and a shared
 * termBase on each, and shows or hides them. It then calls GC.Instance.UnDimGame and waits until
 * faderDimGame stops fading. The dialogue is a fixed run of steps: set the poses, call Say on the
 * speaker, poll GC.Instance.lmbpressed every frame until it is true, call ShutUp, then pause
 * briefly. Some steps instead move characters through Mover and wait on mover.moving, or switch
 * the AS0 and AS1 objects. Every intro ends by setting phase to 99 and every outro by setting it
 * to 199.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Game
{
	public partial class Cinematics : MonoBehaviour
	{
		//*******************************************************************
		//Implements LVL18
		//Implements LVL19
		//Implements LVL20
	
		#region LVL18 
		private IEnumerator LevelIntro18()
		{
			// The 0.3 s delay runs before any character is touched. Each Persons entry is then set
			// up in the same order: pose first, termBase next and Show last, and every speaker in
			// this scene gets the same termBase.
			yield return new WaitForSeconds(0.3f);
			Person chMorty = Persons["CH_MORTY"]; 
			chMorty.SetPose(1);
			chMorty.termBase = "SB_C2L08I";
			chMorty.Show();
			Person chKate = Persons["CH_KATE"];
			chKate.SetPose(3);
			chKate.termBase = "SB_C2L08I";
			chKate.Show();
			Person chMC = Persons["CH_MC"];
			chMC.SetPose(1);
			chMC.termBase = "SB_C2L08I";
			chMC.Show();
			
			// The three LA_ objects are looked up by name each time. GameObject.Find returns only
			// active objects, so if one is missing or inactive the GetComponent call throws before
			// the fade starts.
			UnityEngine.GameObject.Find("LA_Cleaning").GetComponent<LocAnim>().Play();
		    UnityEngine.GameObject.Find("LA_Coffee").GetComponent<LocAnim>().Play();
		    UnityEngine.GameObject.Find("LA_Reading").GetComponent<LocAnim>().Play();

			
			// UnDimGame starts the fade. The loop yields one frame at a time while faderDimGame
			// reports fading, so the first line waits until the fade is over, plus 0.5 s.
			GC.Instance.UnDimGame(0.3f);
			while (GC.Instance.faderDimGame.fading == true)
			{
				yield return null;
			}
			yield return new WaitForSeconds(0.5f);
		
			// Each dialogue step follows one pattern: set all poses, call Say on the speaker,
			// yield every frame until GC.Instance.lmbpressed is true, call ShutUp, then wait 0.2
			// s. If lmbpressed is still true when the next step starts polling, that step's loop
			// ends on its first check, so the pause between steps matters.
			chMorty.SetPose(2); 
			chKate.SetPose(18);
			chMC.SetPose(6);
			chMC.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chMC.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chMorty.SetPose(1);
			chKate.SetPose(2);
			chMC.SetPose(5);
			chMC.Say();
		    while (GC.Instance.lmbpressed == false) yield return null;
			chMC.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chKate.SetPose(18);
			chMC.SetPose(1);
			chMorty.SetPose(16);
			chMorty.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chMC.SetPose(1);
			chMorty.SetPose(2);
			chKate.SetPose(7);
			chKate.Say();	
		    while (GC.Instance.lmbpressed == false) yield return null;
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chMorty.SetPose(2);
			chMC.SetPose(1);
			chKate.SetPose(18);
			chKate.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chKate.SetPose(1);
			chMC.SetPose(1);
			chMorty.SetPose(16);
			chMorty.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chMorty.SetPose(2);
			chMC.SetPose(1);
			chKate.SetPose(2);
			chKate.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chMorty.SetPose(3);
			chMC.SetPose(1);
			chKate.SetPose(3);
			chKate.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chKate.SetPose(6);
		    chMC.SetPose(2);
			chMorty.SetPose(8);
			chMorty.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chMorty.SetPose(1);
			chMC.SetPose(1);
			chKate.SetPose(5);
			chKate.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chMorty.SetPose(2);
			chKate.SetPose(18);
			chMC.SetPose(5);
			chMC.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chMC.ShutUp();
			yield return new WaitForSeconds(0.2f);


			
			chMorty.SetPose(15);
			chKate.SetPose(2);
			chMC.SetPose(4);
			chMC.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chMC.ShutUp();
			yield return new WaitForSeconds(0.2f);


			// Morty and Kate both call Say in this step. The single lmbpressed wait ends both
			// lines, and the two ShutUp calls close them together.
			chMC.SetPose(1);
			chMorty.SetPose(1);
			chMorty.Say();		
			chKate.SetPose(5);
		    chKate.Say();
		    while (GC.Instance.lmbpressed == false) yield return null;
			chMorty.ShutUp();
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chMorty.SetPose(1);
			chKate.SetPose(5);
			chMC.SetPose(6);
			chMC.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chMC.ShutUp();
			// This step is followed by 0.8 s instead of the usual 0.2 s before the final line.
			yield return new WaitForSeconds(0.8f);


			chMorty.SetPose(2);
			chKate.SetPose(1);
			chMC.SetPose(5);
			chMC.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chMC.ShutUp();
			yield return new WaitForSeconds(0.2f);

			// Reached only after every step above has completed, so phase changes to 99 only once
			// the final line is dismissed.
			phase = 99;
		}
		
		private IEnumerator LevelOutro18()
		{
			// The outro uses its own termBase for all three speakers. The Kiss sprite is found
			// once and kept in srKiss, so the later steps can switch it on and off without another
			// lookup.
			yield return new WaitForSeconds(0.3f);
			Person chMorty = Persons["CH_MORTY"]; 
			chMorty.SetPose(1);
			chMorty.termBase = "SB_C2L08O";
			chMorty.Show();
			Person chKate = Persons["CH_KATE"];
			chKate.SetPose(3);
			chKate.termBase = "SB_C2L08O";
			chKate.Show();
			Person chMC = Persons["CH_MC"];
			chMC.SetPose(1);
			chMC.termBase = "SB_C2L08O";
			chMC.Show();
			// srKiss starts disabled and is enabled only near the end, after Kate and Morty are
			// hidden.
			SpriteRenderer srKiss = UnityEngine.GameObject.Find("Kiss").GetComponent<SpriteRenderer>() as SpriteRenderer;
		    srKiss.enabled = false;
    		UnityEngine.GameObject.Find("LA_Cleaning").GetComponent<LocAnim>().Play();
		    UnityEngine.GameObject.Find("LA_Coffee").GetComponent<LocAnim>().Play();
		    UnityEngine.GameObject.Find("LA_Reading").GetComponent<LocAnim>().Play();

			
			GC.Instance.UnDimGame(0.3f);
			while (GC.Instance.faderDimGame.fading == true)
			{
				yield return null;
			}
			yield return new WaitForSeconds(0.5f);
		
			// The first lines use the same step pattern as the intro, with Morty held in pose 15
			// across MC's two lines.
			chMorty.SetPose(15);
			chKate.SetPose(2);
			chMC.SetPose(4);
			chMC.Say();
		    while (GC.Instance.lmbpressed == false) yield return null;
			chMC.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chMorty.SetPose(15);
			chKate.SetPose(3);
			chMC.SetPose(5);
			chMC.Say();
		    while (GC.Instance.lmbpressed == false) yield return null;
			chMC.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chKate.SetPose(6);
			chMC.SetPose(1);
			chMorty.SetPose(1);
			chMorty.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chMorty.SetPose(15);
			chKate.SetPose(1);
			chMC.SetPose(2);
			chMC.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chMC.ShutUp();
			yield return new WaitForSeconds(0.8f);


			// This step has no Say. Morty's Teleport and the pose changes are followed by the kiss
			// sound and a fixed 0.7 s wait, so the step runs without waiting for lmbpressed.
			chMC.SetPose(3);
			chMorty.Teleport();
			chMorty.SetPose(18);
			chKate.SetPose(18);
			GC.Instance.SfxPlay(SND.SFX_L09_KISS);
			yield return new WaitForSeconds(0.7f);


			// Morty's Teleport is called a second time here before his pose is set back to 15. A
			// fixed 0.8 s wait replaces the usual input wait.
			chKate.SetPose(2);	
			chMorty.Teleport();	
			chMorty.SetPose(15);
			yield return new WaitForSeconds(0.8f);


			chMorty.SetPose(15);
			chKate.SetPose(1);
			chMC.SetPose(4);
			chMC.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chMC.ShutUp();
			// The 2 s wait after this line is the longest gap before Kate and Morty are hidden and
			// the Kiss sprite appears.
			yield return new WaitForSeconds(2f);


			chMC.SetPose(6);
			srKiss.enabled = true;
			chKate.Hide();
		    chMorty.Hide();	
			yield return new WaitForSeconds(1);

			
			// The switch from AS0 to AS1 happens in the same frame that MC is hidden and srKiss is
			// turned back off. As a result, the Kiss sprite shows only during the 1 s wait above.
			AS0.gameObject.SetActive(false);  //выключить avatar0
			chMC.Hide();
			srKiss.enabled = false;
			AS1.gameObject.SetActive(true);  //включить avatar1
			// KissCloseup is looked up only after AS1 has been activated. Because GameObject.Find
			// skips inactive objects, moving this lookup earlier could return null if the sprite
			// sits under AS1. It is disabled at once and enabled after 3 s.
			SpriteRenderer srKissCloseup = UnityEngine.GameObject.Find("KissCloseup").GetComponent<SpriteRenderer>() as SpriteRenderer;
			srKissCloseup.enabled = false;

			yield return new WaitForSeconds(3);
			srKissCloseup.enabled = true;

			yield return new WaitForSeconds(2);
			// The outro sets phase to 199 after the closeup has been shown for 2 s.
			phase = 199;
		}
		#endregion LVL18 
	
		#region LVL19 
		private IEnumerator LevelIntro19()
		{
		    // mapimgon[5] is set before the first yield, so the flag is already true during the
		    // opening 0.3 s wait.
		    GC.Instance.mapimgon[5] = true; //включить карту
			yield return new WaitForSeconds(0.3f);
			Person chMorty = Persons["CH_MORTY"]; 
			chMorty.SetPose(1);
			chMorty.termBase = "SB_C2L09I";
			chMorty.Show();
			Person chKate = Persons["CH_KATE"];
			chKate.SetPose(18);
			chKate.termBase = "SB_C2L09I";
			chKate.Show();
            // The police chief gets his pose and termBase now but is hidden. He is shown only
            // after the AS0/AS1 switch further down.
            Person chPoliceChief = Persons["CH_POLICECHIEF"];
			chPoliceChief.SetPose(1);
			chPoliceChief.termBase = "SB_C2L09I";
			chPoliceChief.Hide();
			
			UnityEngine.GameObject.Find("LA_Cleaning").GetComponent<LocAnim>().Play();
		    UnityEngine.GameObject.Find("LA_Coffee").GetComponent<LocAnim>().Play();
		    UnityEngine.GameObject.Find("LA_Reading").GetComponent<LocAnim>().Play();

			
			GC.Instance.UnDimGame(0.3f);
			while (GC.Instance.faderDimGame.fading == true)
			{
				yield return null;
			}
			yield return new WaitForSeconds(0.5f);
		
			chKate.SetPose(2);
			chMorty.SetPose(14);
			chMorty.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chMorty.SetPose(15);
			chKate.SetPose(6);
			chKate.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chKate.SetPose(5);
			chMorty.SetPose(15);
			chMorty.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chMorty.SetPose(1);
			chKate.SetPose(2);
			chKate.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chMorty.SetPose(1);
			chKate.SetPose(1);
			chKate.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chKate.SetPose(6);
			chMorty.SetPose(9);
			chMorty.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chMorty.SetPose(2);
			chKate.SetPose(18);
			chKate.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chMorty.SetPose(1);
			chKate.SetPose(23);
			chKate.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chMorty.SetPose(2);
			chKate.SetPose(22);
			chKate.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);


			// Morty and Kate start moving together. Kate can start her second Move as soon as her
			// first ends, even if Morty is still moving. Morty is hidden only when his own move
			// has finished, and Kate's third Move starts only after her second is done.
			chMorty.Move(1, Mover.MoveMode.MM_LINEAR);
			chKate.Move(1, Mover.MoveMode.MM_LINEAR);

			while (chKate.mover.moving == true)
			{
				yield return null;
			}

			chKate.Move(1, Mover.MoveMode.MM_LINEAR);

			while (chMorty.mover.moving == true)
			{
				yield return null;
			}

			chMorty.SetPose(1); 
			chMorty.Hide();
			while (chKate.mover.moving == true)
			{
				yield return null;
			}

			chKate.Move(1, Mover.MoveMode.MM_LINEAR);

			while (chKate.mover.moving == true)
			{
				yield return null;
			}	
						
		    // With Morty hidden and Kate's moves finished, AS0 is switched off and AS1 on, and the
		    // police chief is shown in that state.
		    AS0.SetActive(false);  
		    AS1.SetActive(true);  
			chPoliceChief.Show();
		    
		    // Kate's transform is scaled to 1.3 and her ABubble to 0.7692308, which is 1/1.3. For
		    // a bubble under her transform this gives 1.3 × 0.7692308 ≈ 1, so the bubble keeps its
		    // unscaled size.
		    chKate.transform.localScale = CONSTS.SCALEONE * 1.3f;
		    chKate.ABubble.localScale = CONSTS.SCALEONE * 0.7692308f;
			
			// Teleport runs after the rescale. A 0.1 s pause follows before her next two moves,
			// and each move is awaited on mover.moving before the next one starts.
			chKate.Teleport();
			
			yield return new WaitForSeconds(0.1f);
			
			chKate.Move(1, Mover.MoveMode.MM_LINEAR);
			while (chKate.mover.moving == true)
			{
				yield return null;
			}

			chKate.Move(1, Mover.MoveMode.MM_LINEAR);

			while (chKate.mover.moving == true)
			{
				yield return null;
			}	
			chKate.SetPose(6);

			yield return new WaitForSeconds(0.1f);



			// From here the dialogue is only between Kate and the police chief. It uses the same
			// Say, lmbpressed poll, ShutUp and 0.2 s pause pattern.
			chPoliceChief.SetPose(1);
			chPoliceChief.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chPoliceChief.ShutUp();
			yield return new WaitForSeconds(0.2f);

			chPoliceChief.SetPose(1);
			chKate.SetPose(5);
			chKate.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);

			
			chKate.SetPose(3);
			chPoliceChief.SetPose(3);
			chPoliceChief.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chPoliceChief.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chPoliceChief.SetPose(1);
			chKate.SetPose(7);
			chKate.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chPoliceChief.SetPose(2);
			chKate.SetPose(2);
			chKate.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chKate.SetPose(2);
			chPoliceChief.SetPose(1);
			chPoliceChief.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chPoliceChief.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chPoliceChief.SetPose(2);
			chKate.SetPose(2);
			chKate.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chKate.SetPose(1);
			chPoliceChief.SetPose(1);
			chPoliceChief.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chPoliceChief.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chPoliceChief.SetPose(2);
			chKate.SetPose(1);
			chKate.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chKate.SetPose(22);
			chPoliceChief.SetPose(1);
			chPoliceChief.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chPoliceChief.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chPoliceChief.SetPose(2);
			chKate.SetPose(23);
			chKate.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chKate.SetPose(1);
			chPoliceChief.SetPose(1);
			chPoliceChief.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chPoliceChief.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chPoliceChief.SetPose(2);
			chKate.SetPose(1);
			chKate.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chKate.SetPose(2);
			chPoliceChief.SetPose(1);
			chPoliceChief.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chPoliceChief.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chKate.SetPose(3);
			chPoliceChief.SetPose(3);
			chPoliceChief.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chPoliceChief.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chKate.SetPose(3);
			chPoliceChief.SetPose(2);
			chPoliceChief.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chPoliceChief.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chKate.SetPose(23);
			chPoliceChief.SetPose(3);
			chPoliceChief.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chPoliceChief.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chPoliceChief.SetPose(1);
			chKate.SetPose(2);
			chKate.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);
			

			
		    
			// phase becomes 99 only after the last exchange with the chief is dismissed. Nothing
			// in this method hides Kate or the chief before it ends.
			phase = 99;
		}
		
		private IEnumerator LevelOutro19()
		{
      		// Only Kate and the chief are set up, both with the outro termBase. Unlike the level
      		// 18 and 19 intros, no LA_ animations are started.
      		yield return new WaitForSeconds(0.3f);
			Person chKate = Persons["CH_KATE"];
			chKate.SetPose(3); 
			chKate.termBase = "SB_C2L09O";
			chKate.Show();
			Person chPoliceChief = Persons["CH_POLICECHIEF"];
			chPoliceChief.SetPose(3);
			chPoliceChief.termBase = "SB_C2L09O";
            chPoliceChief.Show();

			GC.Instance.UnDimGame(0.3f);
			while (GC.Instance.faderDimGame.fading == true)
			{
				yield return null;
			}
			yield return new WaitForSeconds(0.5f);
		
			chPoliceChief.SetPose(3); 
			chKate.SetPose(6);
			chKate.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);


			// Kate's Move runs between her two lines. The loop waits on mover.moving, so her next
			// line starts only once she has stopped.
			chKate.Move(1, Mover.MoveMode.MM_LINEAR);

			while (chKate.mover.moving == true)
			{
				yield return null;
			}	

			
			chPoliceChief.SetPose(3);
			chKate.SetPose(1);
			chKate.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chKate.ShutUp();
			yield return new WaitForSeconds(0.2f);

			// Her last Move is awaited before phase is set to 199, so the outro ends only after
			// she stops.
			chKate.Move(1, Mover.MoveMode.MM_LINEAR);

			while (chKate.mover.moving == true)
			{
				yield return null;
			}	


			phase = 199;
		}
		#endregion LVL19 
	
		#region LVL20 
		private IEnumerator LevelIntro20()
		{
			// Morty and the two kids all start in pose 1 with the same termBase. No LA_ animations
			// are started for this level, and the fade wait follows directly.
			yield return new WaitForSeconds(0.3f);
			Person chMorty = Persons["CH_MORTY"]; 
			chMorty.SetPose(1);
			chMorty.termBase = "SB_C2L10I";
			chMorty.Show();
			Person chKidBoy = Persons["CH_KIDBOY"];
			chKidBoy.SetPose(1);
			chKidBoy.termBase = "SB_C2L10I";
			chKidBoy.Show();
			Person chKidGirl = Persons["CH_KIDGIRL"];
			chKidGirl.SetPose(1);
			chKidGirl.termBase = "SB_C2L10I";
			chKidGirl.Show();
			
		    GC.Instance.UnDimGame(0.3f);
			while (GC.Instance.faderDimGame.fading == true)
			{
				yield return null;
			}
			yield return new WaitForSeconds(0.5f);
		
			chKidBoy.SetPose(1);
            chKidGirl.SetPose(1);
            chMorty.SetPose(16);
			chMorty.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(1);
			chKidGirl.SetPose(1);
            chKidBoy.SetPose(1);
            chKidBoy.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chKidBoy.ShutUp();
			yield return new WaitForSeconds(0.2f);

            chKidBoy.SetPose(1);
			chKidGirl.SetPose(1);
			chMorty.SetPose(15);
			chMorty.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);

			chMorty.SetPose(2);
            chKidGirl.SetPose(1);
            chKidBoy.SetPose(1);
            chKidBoy.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chKidBoy.ShutUp();
			yield return new WaitForSeconds(0.2f);

            chKidBoy.SetPose(1);
			chKidGirl.SetPose(1);
			chMorty.SetPose(3);
			chMorty.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chMorty.SetPose(3);
			chKidGirl.SetPose(1);
			chKidBoy.SetPose(2);
			chKidBoy.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chKidBoy.ShutUp();
			yield return new WaitForSeconds(0.2f);


			// Both kids speak in this step. One lmbpressed wait ends both lines, and ShutUp is
			// called on each.
			chMorty.SetPose(2);
			chKidBoy.SetPose(2);
			chKidBoy.Say();		
            chKidGirl.SetPose(2);
            chKidGirl.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chKidBoy.ShutUp();
            chKidGirl.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chKidBoy.SetPose(2);
            chKidGirl.SetPose(2);
            
			chMorty.SetPose(8);
			chMorty.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chMorty.SetPose(2);
            chKidGirl.SetPose(1);
            chKidBoy.SetPose(1);
            chKidBoy.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chKidBoy.ShutUp();
			yield return new WaitForSeconds(0.2f);


			chKidBoy.SetPose(1);
			chKidGirl.SetPose(1);
			chMorty.SetPose(15);
			chMorty.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chMorty.ShutUp();
			yield return new WaitForSeconds(0.2f);


			// This is another joint line for both kids and the last step before phase is set to
			// 99, so the intro ends only when it is dismissed.
			chMorty.SetPose(6);
			chKidBoy.SetPose(1);
            chKidBoy.Say();		
            chKidGirl.SetPose(1);
            chKidGirl.Say();		
		    while (GC.Instance.lmbpressed == false) yield return null;
			chKidBoy.ShutUp();
            chKidGirl.ShutUp();
			yield return new WaitForSeconds(0.2f);
			
			phase = 99;
		}
		#endregion LVL20 
	
	}
}
