/*
 * Runs a six-lever puzzle in which each click moves one lever to its next of three heights and
 * then tests all levers against a fixed target pattern. LeverClicked updates the state array,
 * starts a tween and sets phase 10. Update then waits for that tween to end before either starting
 * the solved sequence or releasing the UI. SkipMG plays the answer across the right-eye and
 * left-eye zooms and ends in the same phase-10 check. Save and load store each lever's state index
 * as XML attributes.
 */
using System;
using System.Collections;
using System.Xml;
using UnityEngine;

namespace Game
{
	public class MG_L23_LEVERS : MiniGame
	{
		#region constants

		private const int NUMLEVERS = 6;
		private const float TILEMOVEDUR = 0.3f;

		#endregion

		#region vars

		public Clickable[] clLevers = new Clickable[NUMLEVERS];

		/// <summary>
		/// Local Y for each lever state, indexed by state and not sorted by height: state 0 sits in
		/// the middle, 1 is lowest and 2 is highest.
		/// </summary>
		private static float[] LY = { -364f, -460f, -271f };
		/// <summary>
		/// Target state per lever; the skip sets levers 0–2 in the right-eye zoom and 3–5 in the
		/// left-eye zoom.
		/// </summary>
		private static int[] sol = { 2, 2, 1, 1, 2, 1 };

		/// <summary>
		/// Current state of each lever, always 0, 1 or 2; the solution check and the save read only
		/// this array, never the transforms.
		/// </summary>
		private int[] lPos = new int[NUMLEVERS];
		private Mover[] mLevers = new Mover[NUMLEVERS];

		/// <summary>
		/// Lever whose tween was started last; Update waits for it to stop before checking the
		/// solution.
		/// </summary>
		private Mover actmover = null;

		float gptimer;

		#endregion

		#region monos

		// Use this for initialization
		new void Start()
		{
			for (int i = 0; i < NUMLEVERS; i++)
			{
				mLevers[i] = clLevers[i].GetComponent<Mover>();
				lPos[i] = 0;
			}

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
				case 10: // wait for solution to be completed
					// Null when no lever has been clicked yet, as on the skip path, so the check
					// runs at once.
					if ((actmover == null) || !actmover.moving)
					{
						bool solved = true;
						for (int i = 0; i < NUMLEVERS; i++)
						{
							if (lPos[i] != sol[i])
							{
								solved = false;
								break;
							}
						}
						// On success the UI block and save block taken in LeverClicked stay in
						// place for the solved sequence; otherwise both are released here.
						if (solved)
							Level.Instance.StartCoroutine(Actions.SpecialAction_C3_L03_MGSOLVED());
						else
						{
							Actions.BlockUI(false);
							Level.Instance.DecSaveBlockCnt();
						}
						phase = 0;
					}
					break;
			}
		}

		#endregion

		#region custom

		public override void ResetMG(int arg = -1)
		{
			for (int i = 0; i < NUMLEVERS; i++)
				lPos[i] = 0;
			SetLeverPos();
		}

		void SetLeverPos()
		{
			for (int i = 0; i < NUMLEVERS; i++)
				clLevers[i].transform.localPosition = new Vector3(clLevers[i].transform.localPosition.x, LY[lPos[i]], 0);
		}

		public void LeverClicked(int lind)
		{
			// Ignores clicks while a move or check is pending, so each click pairs with exactly
			// one phase-10 check.
			if (GC.Instance.blockUI)
				return;

			Actions.BlockUI(true);
			Level.Instance.IncSaveBlockCnt();
			int pos = lPos[lind];
			// Cycles through the three states, e.g. state 2 gives (2 + 1) % 3 = 0.
			int npos = (pos + 1) % 3;
			lPos[lind] = npos;
			actmover = mLevers[lind];
			actmover.MoveTo(new Vector3(actmover.transform.localPosition.x, LY[npos]), TILEMOVEDUR, Mover.MoveMode.MM_SMOOTHSTEP, SAEB.SAEB_STOP, 0, true);
			GC.Instance.SfxPlay(SND.SFX_L23_MG_MOVELEVER, false, 1f, true);
			phase = 10;
		}

		IEnumerator MoveLever(int lind)
		{
			yield return null;
		}

		#endregion

		#region actions

		public override void SkipMG()
		{
			Actions.BlockUI(true);

			Level.Instance.Zooms["RIGHTEYE"].goBtnClose.SetActive(false);
			Level.Instance.Zooms["LEFTEYE"].goBtnClose.SetActive(false);

			for (int i = 0; i < NUMLEVERS; i++)
				lPos[i] = 0;

			// The right-eye zoom stays open because the skip opens that zoom first.
			if (Level.Instance.activezoom.ID != "RIGHTEYE")
				Level.Instance.HideActiveZoom();

			StartCoroutine(MGSkip());
		}

		IEnumerator MGSkip()
		{
			yield return new WaitForSeconds(0.5f);

			for (int i = 0; i < NUMLEVERS; i++)
			{
				lPos[i] = 0;
				clLevers[i].transform.localPosition = new Vector3(clLevers[i].transform.localPosition.x, LY[lPos[i]], 0);
			}

			if ((Level.Instance.activezoom == null) || (Level.Instance.activezoom.ID != "RIGHTEYE"))
			{
				Level.Instance.ShowZoom("RIGHTEYE");
				yield return new WaitForSeconds(0.9f);
			}

			for (int i = 0; i <= 2; i++)
			{
				lPos[i] = sol[i];
				clLevers[i].transform.localPosition = new Vector3(clLevers[i].transform.localPosition.x, LY[lPos[i]], 0);
			}
			yield return new WaitForSeconds(0.9f);

			Level.Instance.HideActiveZoom();
			yield return new WaitForSeconds(0.9f);

			Level.Instance.ShowZoom("LEFTEYE");
			yield return new WaitForSeconds(0.9f);

			for (int i = 3; i <= 5; i++)
			{
				lPos[i] = sol[i];
				clLevers[i].transform.localPosition = new Vector3(clLevers[i].transform.localPosition.x, LY[lPos[i]], 0);
			}
			yield return new WaitForSeconds(0.9f);

			// Stops any lever tween still running so that the phase-10 check is not held up by it.
			if (actmover != null)
				actmover.StopMove();
			phase = 10;
		}

		#endregion

		#region save_load

		public void SaveData(XmlDocument xmldoc)
		{
			SaveMGData(xmldoc);

			string[] attnames = { "ind", "state" };
			string[] attvals = { string.Empty, string.Empty };
			XmlElement xmlrootnode = xmldoc.DocumentElement;
			XmlElement xmlsubnode = fileManager.createXMLElement(xmldoc, "MGLeversData", string.Empty);
			for (int i = 0; i < NUMLEVERS; i++)
			{
				// Index is written with two digits, e.g. "03"; int.Parse reads it back as 3 on
				// load.
				attvals[0] = i.ToString("d2");
				attvals[1] = lPos[i].ToString();
				XmlElement xmlel = fileManager.createXMLElement(xmldoc, "lever", string.Empty, attnames, attvals);
				xmlsubnode.AppendChild(xmlel);
			}
			xmlrootnode.AppendChild(xmlsubnode);
		}
		
		public void LoadData(XmlDocument xmldoc, bool valid)
		{
			if (valid)
			{
				LoadMGData(xmldoc);

				// Collects every "lever" element in the whole document, not only those under
				// MGLeversData.
				XmlNodeList stuffs = xmldoc.GetElementsByTagName("lever");
				foreach (XmlNode stuff in stuffs)
				{
					int ind = int.Parse(stuff.Attributes["ind"].Value);
					lPos[ind] = int.Parse(stuff.Attributes["state"].Value);
				}
				SetLeverPos();
			}
		}

		#endregion
	}
}
