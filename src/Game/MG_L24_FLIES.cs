/*
 * Runs a fly-catching minigame in which a fly sprite follows a randomly picked spline after a
 * random pause, and each catch adds one fly image to the scene. Update drives a phase loop: it
 * sets a pause, counts it down, starts a path, then waits for PathCompleted or FlyCaught.
 * CaughtFly animates the caught fly's image into its slot and either restarts the loop or, after
 * NUMREQFLIES catches, removes the net and completes the level. ResetMG rebuilds the path die and
 * the caught count from the level's active fly images.
 */
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Controllers;
using System;
using System.Collections;
using System.Xml;
using UnityEngine;

namespace Game
{
	public class MG_L24_FLIES : MiniGame
	{
		#region constants

		/// <summary>
		/// Public, so the Inspector value sets how many catches end the game and how many FLYnn
		/// images are checked.
		/// </summary>
		public int NUMREQFLIES = 5;

		#endregion

		#region vars

		public CurvySpline[] sPaths;
		public Animator atorFly;

		private const float MINPAUSE = 1f;
		private const float MAXPAUSE = 3f;
		private const float JUMPHEIGHTSINGLE = 50f;
		private const float JUMPHEIGHTDOUBLE = 80f;
		private const float ARCANGLE = 0f;

		AudioSource asFly;
		SpriteRenderer srFly;
		SplineController fc;

		int numpaths = -1;
		/// <summary>
		/// Picks path indices; it is created only in ResetMG, which must run before phase 12.
		/// </summary>
		LoadedDie ld;

		int fliescaught = 0;

		CurvySpline curpath;
		float gptimer;

		#endregion

		#region monos

		// Use this for initialization
		new void Start()
		{
			srFly = atorFly.GetComponent<SpriteRenderer>();
			srFly.gameObject.SetActive(false);

			fc = atorFly.GetComponent<SplineController>();
			asFly = atorFly.GetComponent<AudioSource>();

			Level.Instance.CB_SaveLevel += new Level.DelegateSaveLevel(SaveData);
			Level.Instance.CB_LoadLevel += new Level.DelegateLoadLevel(LoadData);
		}

		// Update is called once per frame
		void Update ()
		{
			switch (phase)
			{
				case 0:
					break;
				case 10: // set timer for next run
					// Random pause between 1 and 3 seconds before the next flight.
					gptimer = UnityEngine.Random.Range(MINPAUSE, MAXPAUSE);
					phase++;
					break;
				case 11: // wait
					gptimer -= GC.dt;
					if (gptimer <= 0f)
						phase++;
					break;
				case 12: // pick path and run
					curpath = sPaths[ld.NextValue()];
					srFly.gameObject.SetActive(true);
					fc.Spline = curpath;
					fc.Position = 0f;
					fc.Prepare();
					fc.Play();
					asFly.Play();
					// Phase 13 has no case, so the fly keeps flying until PathCompleted or
					// CaughtFly changes the phase.
					phase++;
					break;
				case 20: // wait till path is done
					// Phase 20 goes straight back to 10, which schedules a new pause.
					phase = 10;
					break;
				case 30: // wait for mg complete
					gptimer = 2f;
					phase++;
					break;
				case 31: // wait for mg complete
					gptimer -= GC.dt;
					if (gptimer <= 0f)
					{
						Actions.BlockUI(false);
						Level.Instance.LevelCompleted(true);
						phase++; // 32
					}
					break;
			}
		}

		#endregion

		#region custom

		public override void ResetMG(int b = -1)
		{
			numpaths = sPaths.Length;
			ld = new LoadedDie(numpaths);

			fliescaught = 0;
			// Counts only the leading run of active images: with FLY01 and FLY02 active and FLY03
			// not, fliescaught is 2 even if FLY04 is active.
			for (int i = 1; i <= NUMREQFLIES; i++)
			{
				string fliedesc = "FLY" + i.ToString("d2");
				if (Level.Instance.IsActiveLI(fliedesc))
					fliescaught = i;
				else
					break;
			}

			// The flight loop starts only while the net is present.
			if (Level.Instance.IsActiveIO("FLYNET"))
				phase = 10;
		}
		#endregion

		#region actions

		public void FlyCaught()
		{
			StartCoroutine(CaughtFly());
			asFly.Stop();
		}

		IEnumerator CaughtFly()
		{
			Actions.BlockUI(true);
			Level.Instance.IncSaveBlockCnt();

			srFly.gameObject.SetActive(false);
			fc.Stop();

			fliescaught++;
			// The new count names the image to reveal, so the third catch shows FLY03.
			LocImg liFly = Level.Instance.FindLI("FLY" + fliescaught.ToString("d2"));

			Vector3 liflypos = liFly.transform.localPosition;
			// Starts the image at the fly's position, grows it from 1 to 3 times its size, then
			// moves it back to its slot while it shrinks.
			liFly.transform.localPosition = srFly.transform.localPosition;
			liFly.fader.FadeIn(0.2f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP);

			Scaler s = liFly.GetComponent<Scaler>();
			s.Scale(CONSTS.SCALEONE * 1f, CONSTS.SCALEONE * 3f, 0.2f, Scaler.ScaleMode.SM_LINEAR, SAEB.SAEB_STOP);
			while (s.scaling)
				yield return null;

			Mover m = liFly.GetComponent<Mover>();
			m.Move(srFly.transform.localPosition, liflypos, 0.8f, Mover.MoveMode.MM_SMOOTHSTEP, SAEB.SAEB_STOP, 0, true);
			s.Scale(CONSTS.SCALEONE * 3f, CONSTS.SCALEONE * 1f, 0.8f, Scaler.ScaleMode.SM_LINEAR, SAEB.SAEB_STOP);
			while (m.moving)
				yield return null;

			// The final catch keeps the UI and save blocks in place for the 2 s wait in phases
			// 30–31.
			if (fliescaught == NUMREQFLIES)
			{
				Actions.RemoveIO("FLYNET", 0.5f); 
				phase = 30;
			}
			else
			{
				phase = 10;
				Level.Instance.DecSaveBlockCnt();
				Actions.BlockUI(false);
			}
		}

		public void PathCompleted()
		{
			srFly.gameObject.SetActive(false);
			asFly.Stop();

			phase = 20;
		}
		#endregion

		#region actions

		public override void SkipMG()
		{
			Actions.BlockUI(true);
			StartCoroutine(MGSkip());
		}

		IEnumerator MGSkip()
		{
			// Phase 0 stops the flight loop before the net is removed.
			phase = 0;
			Actions.RemoveIO("FLYNET", 0.5f);
			fc.Stop();
			asFly.Stop();
			srFly.gameObject.SetActive(false);

			yield return new WaitForSeconds(0.5f);
			for (int i = 1; i <= NUMREQFLIES; i++)
			{
				string liflyd = "FLY" + i.ToString("d2");
				if (!Level.Instance.IsActiveLI(liflyd))
					Actions.FadeInLI(liflyd, 0.5f);
			}

			yield return new WaitForSeconds(2.5f);
			Level.Instance.LevelCompleted(true);
		}

		#endregion

		#region save_load

		public void SaveData(XmlDocument xmldoc)
		{
			SaveMGData(xmldoc);
		}

		public void LoadData(XmlDocument xmldoc, bool valid)
		{
			// Runs on every load, valid or not, so the die exists and the caught count is
			// recomputed from the active fly images.
			ResetMG(-1);
			SetVisible(true);
			if (valid)
				LoadMGData(xmldoc);
		}

		#endregion
	}
}
