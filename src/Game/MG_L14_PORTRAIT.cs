/*
 * Runs a portrait-matching puzzle in which the player builds a face in a fixed order: face, hair
 * style, hair colour, then eyes. Each choice hides its picker and shows the next one. After the
 * eyes are picked, OnAllSelected counts how many of the four choices match the solution constants.
 * All four correct starts the success phases; otherwise a message is shown, and once it closes the
 * puzzle resets and saves. Choices are saved as four integers, with -1 meaning not yet chosen, and
 * LoadData rebuilds the stages in order. SkipMG replays the solution with pauses.
 */
using System.Collections;
using System.Xml;
using UnityEngine;


// user must select correct parts of portrait and click on all 4 elements
namespace Game
{
	public class MG_L14_PORTRAIT : MiniGame
	{
		private const int NUMFACES = 3;
		private const int NUMHAIRS = 3;
		private const int NUMHAIRCOLORS = 4;
		private const int NUMEYES = 4;

		// the solution
		private const int solface = 1;
		private const int solhair = 2;
		private const int solhaircolor = 0;
		private const int soleyes = 3;

		private float gptimer;

		public GameObject goFaceSelection;
		public GameObject goHairSelection;
		public GameObject goHairColorSelection;
		public GameObject goEyesSelection;

		public GameObject[] goFace = new GameObject[NUMFACES];
		public GameObject[] goEyes = new GameObject[NUMEYES];

		/// <summary>
		/// Flattened style-by-colour table: index = hair * NUMHAIRCOLORS + colour, so hair 2 with
		/// colour 0 gives index 8.
		/// </summary>
		public GameObject[] goHair = new GameObject[NUMHAIRS * NUMHAIRCOLORS];

		/// <summary>
		/// -1 means not chosen yet; LoadData restores choices only up to the first -1.
		/// </summary>
		private int selectedface = -1;
		private int selectedhair = -1;
		private int selectedhaircolor = -1;
		private int selectedeyes = -1;

		void Start()
		{
			// Update has no action for -1 or 0; clicks drive the puzzle until OnAllSelected sets
			// phase to 20 or 30.
			phase = -1;
			Level.Instance.CB_SaveLevel += SaveData;
			Level.Instance.CB_LoadLevel += LoadData;
		}

		void Update()
		{
			if (phase == 0)
			{
				;
			}
			else if (phase == 20) // correctsolved effects
			{
				// Blocks input for one second before completing the level.
				Actions.BlockUI(true);
				gptimer = 1f;
				phase++;
			}
			else if (phase == 21)
			{
				gptimer -= GC.dt;
				if (gptimer <= 0)
				{
					Actions.BlockUI(false);
					Level.Instance.LevelCompleted(true);
					phase = -1;
				}
			}
			else if (phase == 30) // wait for msg to end before reset
			{
				// Waits for the result message to close, then blocks input for 0.3 s before
				// resetting.
				if (!Level.Instance.msg.showing)
				{
					Actions.BlockUI(true);
					gptimer = 0.3f;
					phase++;
				}
			}
			else if (phase == 31) // reset!
			{
				gptimer -= GC.dt;
				if (gptimer <= 0)
				{
					Actions.BlockUI(false);
					ResetMG();
					// Saving after the reset stores every choice as -1.
					Level.Instance.dosave = true;
					phase = -1;
				}
			}
		}

		public override void ResetMG(int arg = -1)
		{
			// Returns to the first stage, with only the face picker visible and every drawn part
			// hidden; arg is ignored.
			selectedface = selectedhair = selectedhaircolor = selectedeyes = -1;

			goFaceSelection.SetActive(true);
			goHairSelection.SetActive(false);
			goHairColorSelection.SetActive(false);
			goEyesSelection.SetActive(false);

			for (int i = 0; i < NUMFACES; ++i)
			{
				goFace[i].SetActive(false);
			}
			for (int h = 0; h < NUMHAIRS; ++h)
			{
				for (int c = 0; c < NUMHAIRCOLORS; ++c)
				{
					goHair[h * NUMHAIRCOLORS + c].SetActive(false);
				}
			}
			for (int e = 0; e < NUMEYES; ++e)
			{
				goEyes[e].SetActive(false);
			}
		}

		public override void SkipMG()
		{
			// The UI stays blocked through the replay and is released by the success path in
			// Update.
			Actions.BlockUI(true);
			StartCoroutine(MGSkip());
		}

		/// <summary>
		/// Replays the solution with pauses. Unlike manual play, the hair colour picker is never
		/// shown, because style and colour are set together.
		/// </summary>
		private IEnumerator MGSkip()
		{
			ResetMG();
			yield return new WaitForSeconds(1.0f);
			goFaceSelection.SetActive(true);
			yield return new WaitForSeconds(0.5f);
			selectedface = 1;
			goFace[selectedface].SetActive(true);
			yield return new WaitForSeconds(1.0f);
			goFaceSelection.SetActive(false);

			goHairSelection.SetActive(true);
			yield return new WaitForSeconds(1.0f);
			selectedhair = 2;
			selectedhaircolor = 0;
			goHair[selectedhair*NUMHAIRCOLORS + selectedhaircolor].SetActive(true);

			yield return new WaitForSeconds(1.0f);
			goHairSelection.SetActive(false);

			goEyesSelection.SetActive(true);
			yield return new WaitForSeconds(1.0f);
			selectedeyes = 3;
			goEyes[selectedeyes].SetActive(true);

			yield return new WaitForSeconds(1.0f);

			// Uses the same check as manual play, so these fixed choices reach phase 20.
			StartCoroutine(OnAllSelected());
		}

		public void SaveData(XmlDocument xmldoc)
		{
			SaveMGData(xmldoc);
			XmlElement elem = xmldoc.DocumentElement;
			elem.AppendChild(fileManager.createXMLElement(xmldoc, "selectedface", selectedface.ToString()));
			elem.AppendChild(fileManager.createXMLElement(xmldoc, "selectedhair", selectedhair.ToString()));
			elem.AppendChild(fileManager.createXMLElement(xmldoc, "selectedhaircolor", selectedhaircolor.ToString()));
			elem.AppendChild(fileManager.createXMLElement(xmldoc, "selectedeyes", selectedeyes.ToString()));
		}

		public void LoadData(XmlDocument xmldoc, bool valid)
		{
			// Resets first, so a missing or invalid save leaves the first stage showing.
			ResetMG();

			if (valid)
			{
				LoadMGData(xmldoc);

				XmlNodeList listxml = xmldoc.GetElementsByTagName("selectedface");
				if (listxml.Count > 0)
				{
					selectedface = int.Parse(listxml[0].InnerText);
					// Each stage is restored only if the one before it was chosen, following the
					// click order.
					if (selectedface >= 0)
					{
						goFaceSelection.SetActive(false);
						goFace[selectedface].SetActive(true);
						goHairSelection.SetActive(true);

						listxml = xmldoc.GetElementsByTagName("selectedhair");
						if (listxml.Count > 0)
						{
							selectedhair = int.Parse(listxml[0].InnerText);
							if (selectedhair >= 0)
							{
								goHairSelection.SetActive(false);
								goHairColorSelection.SetActive(true);

								listxml = xmldoc.GetElementsByTagName("selectedhaircolor");
								if (listxml.Count > 0)
								{
									selectedhaircolor = int.Parse(listxml[0].InnerText);
									if (selectedhaircolor >= 0)
									{
										goHairColorSelection.SetActive(false);
										goHair[selectedhair * NUMHAIRCOLORS + selectedhaircolor].SetActive(true);

										goEyesSelection.SetActive(true);

										listxml = xmldoc.GetElementsByTagName("selectedeyes");
										if (listxml.Count > 0)
										{
											selectedeyes = int.Parse(listxml[0].InnerText);
											if (selectedeyes >= 0)
											{
												goEyesSelection.SetActive(false);
												goEyes[selectedeyes].SetActive(true);
											}
										}
									}
								}
							}
						}
					}
				}

			}
		}

		public void OnClickedFace(int f)
		{
			selectedface = f;
			goFaceSelection.SetActive(false);
			goFace[selectedface].SetActive(true);
			goHairSelection.SetActive(true);
			// Saving after each pick lets LoadData resume at the next stage.
			Level.Instance.dosave = true;
			GC.Instance.SfxPlay(SND.SFX_L14_ARTISTDRAWING, false, 1.0f, true);
		}

		public void OnClickedHair(int h)
		{
			selectedhair = h;
			goHairSelection.SetActive(false);
			// Nothing is drawn yet; the hair appears only once a colour completes its index.
			goHairColorSelection.SetActive(true);
			Level.Instance.dosave = true;
		}

		public void OnClickedHairColor(int hc)
		{
			selectedhaircolor = hc;
			goHairColorSelection.SetActive(false);
			goHair[selectedhair * NUMHAIRCOLORS + selectedhaircolor].SetActive(true);

			goEyesSelection.SetActive(true);
			Level.Instance.dosave = true;
			GC.Instance.SfxPlay(SND.SFX_L14_ARTISTDRAWING, false, 1.0f, true);
		}

		public void OnClickedEyes(int e)
		{
			selectedeyes = e;
			goEyesSelection.SetActive(false);
			goEyes[selectedeyes].SetActive(true);

			// The check runs after a one-second wait, so the eyes appear first.
			StartCoroutine(OnAllSelected());
			GC.Instance.SfxPlay(SND.SFX_L14_ARTISTDRAWING, false, 1.0f, true);
		}

		private IEnumerator OnAllSelected()
		{
			yield return new WaitForSeconds(1f);
			int numcorrect = 0;
			if (selectedface == solface) numcorrect++;
			if (selectedhair == solhair) numcorrect++;
			if (selectedhaircolor == solhaircolor) numcorrect++;
			if (selectedeyes == soleyes) numcorrect++;

			// Three correct gives a hint message and fewer gives a plain failure; both lead to
			// phase 30 and a reset.
			if (numcorrect == 4)
			{
				phase = 20;
			}
			else if (numcorrect == 3)
			{
				Level.Instance.ShowMsg("PORTRAITALMOSTCORRECT", "Mortimer", MSGEXP.MSGE_THINK, string.Empty, 3f);
				phase = 30;
			}
			else
			{
				Level.Instance.ShowMsg("PORTRAITWRONG", "Mortimer", MSGEXP.MSGE_SAD, string.Empty, 3f);
				phase = 30;
			}
		}
	}

}
