/*
 * A binary-choice puzzle for two balloons. Each click picks branch 0 or 1 and moves a stage index
 * down a tree, where the next stage is 2*stage+1+choice. After three choices the stage is a leaf
 * from 7 to 14 and is checked against sol. The right leaf removes the balloon item, activates its
 * level item, and then either closes the zoom or completes the level. The wrong leaf calls
 * ActivateSP, shows a message and restarts the balloon at stage 0.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

namespace Game
{
	public class MG_L20_BALLOONS : MiniGame 
	{
		private int curballoon;
		private int curstage;
		private float gptimer;
		public Animator ator;
		public AudioSource AS;
		/// <summary>
		/// Target leaves. Balloon 0 is reached by choices 1,1,0 (0→2→6→13), and balloon 1 by 0,1,0
		/// (0→1→4→9).
		/// </summary>
		private int[] sol = {13,9};

		private void Start()
		{
			ResetMG();
			Level.Instance.CB_SaveLevel += SaveData;
			Level.Instance.CB_LoadLevel += LoadData;
		}
		
		private void Update()
		{
		}
		// Reset MG on reentering the level
		public override void ResetMG(int b = -1)
		{
			// A negative argument leaves the state unchanged, so Start's call keeps curballoon at
			// 0.
			if (b >= 0){
				curballoon = b;
				curstage = 0;
				DisplayStage(curstage);
			}
		}
		public void BalloonClicked(int hp)
		{
			if (!GC.Instance.blockUI){
				Level.Instance.StartCoroutine(ShuffleBalloon(hp));
			}
		}
		// Display the current stage of balloon processing 
		public void DisplayStage(int stage)
		{
			Zoom zBalloon = Level.Instance.Zooms["BALLOON"];
			// Adjust the visiblity of the balloon
			for (int lb=0; lb<15; lb++){
				// Both balloons' sprites are hidden on every call, so a stage of -1 shows nothing.
				zBalloon.DeactivateLI("MG_L20_Balloon"+0+"_"+lb.ToString("d2"));
				zBalloon.DeactivateLI("MG_L20_Balloon"+1+"_"+lb.ToString("d2"));
				if (lb == stage){
					zBalloon.ActivateLI("MG_L20_Balloon"+curballoon+"_"+lb.ToString("d2"));
				}
			}
		}
		private IEnumerator ShuffleBalloon(int hp)
		{
			Actions.BlockUI(true);
			ator.SetInteger("Balloon", curballoon);
			// Waits for the animator to leave Idle before clearing the parameter, so the shuffle
			// plays once.
			while (ator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
				yield return null;
			ator.SetInteger("Balloon", -1);
			AS.Play();
			// For example, stage 2 with choice 1 becomes 2*2+1+1 = 6.
			curstage = (curstage*2)+1+hp;
			DisplayStage(-1);
			while (!ator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
				yield return null;
			DisplayStage(curstage);
			if (curstage > 6){
				yield return new WaitForSeconds(2.0f);
				if (curstage == sol[curballoon]){
					Actions.BlockUI(true);
					// A save block is held from item removal until the level item is active, and
					// is released by DecSaveBlockCnt.
					Level.Instance.IncSaveBlockCnt();
					Actions.RemoveIO("BALLOON"+curballoon.ToString(), 0.5f);
					Level.Instance.ShowMsg("RIGHTBALLOON", "Mortimer", MSGEXP.MSGE_HAPPY, string.Empty, 3.0f);
					while (Level.Instance.msg.phase != -1)
						yield return null;
					while (Level.Instance.IsActiveIO("BALLOON"+curballoon.ToString()))
						yield return null;
					Actions.ActivateLI("BALLOON"+curballoon.ToString());
					Level.Instance.DecSaveBlockCnt();
					Actions.BlockUI(false);
					// If either balloon is still an active item, one remains unsolved, so only the
					// zoom is closed.
					if (Level.Instance.IsActiveIO("BALLOON0") || Level.Instance.IsActiveIOTF("BALLOON0") 
						||Level.Instance.IsActiveIO("BALLOON1") || Level.Instance.IsActiveIOTF("BALLOON1")){
						Level.Instance.HideActiveZoom();
					}
					else{
						Actions.BlockUI(false);
						Level.Instance.LevelCompleted(true);
					}
				}
				else{
					Level.Instance.ActivateSP();

					Level.Instance.ShowMsg("WRONGBALLOON", "Mortimer", MSGEXP.MSGE_SAD, string.Empty, 3.0f);
					while (Level.Instance.msg.phase != -1)
						yield return null;
					ResetMG(curballoon);
				}
			}
			// Also runs after stages 1–6, which re-enables input for the next choice.
			Actions.BlockUI(false);
		}
		///////////////////////////////
		public override void SkipMG()
		{
			Actions.BlockUI(true);
			StartCoroutine(MGSkip());
		}
		/// <summary>
		/// Solves the current balloon directly, following the same steps as a correct answer
		/// without the message.
		/// </summary>
		IEnumerator MGSkip()
		{
			yield return new WaitForSeconds(0.5f);
			Level.Instance.IncSaveBlockCnt();
			Actions.RemoveIO("BALLOON"+curballoon.ToString(), 0.5f);
			while (Level.Instance.IsActiveIO("BALLOON"+curballoon.ToString()))
				yield return null;
			Actions.ActivateLI("BALLOON"+curballoon.ToString());
			Level.Instance.DecSaveBlockCnt();
			Actions.BlockUI(false);
			if (Level.Instance.IsActiveIO("BALLOON0") || Level.Instance.IsActiveIOTF("BALLOON0") 
				||Level.Instance.IsActiveIO("BALLOON1") || Level.Instance.IsActiveIOTF("BALLOON1")){
				Level.Instance.HideActiveZoom();
			}
			else{
				Actions.BlockUI(false);
				Level.Instance.LevelCompleted(true);
			}
		}
		///////////////////////////////
		public void SaveData(XmlDocument xmldoc)
		{
			SaveMGData(xmldoc);
		}
		public void LoadData(XmlDocument xmldoc, bool valid)
		{
			if (valid){
				LoadMGData(xmldoc);
		  	}
		}
	}
}
