/*
 * Six CCTV camera screens: one shows a woman to find, and one may show a collectible mouse. The
 * camera for each is chosen at random once, then kept across resets and saves. SelectCam switches
 * the visible screen and counts down numcamtochange, calling ActivateSP when the count reaches
 * zero. Clicking the woman runs the found action, while clicking the mouse collects it and saves
 * the game.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

namespace Game
{
	public class MG_L19_CCTV : MiniGame 
	{
		private const int NUMCAMS = 6;
		private int womancam = -1;
		private int mousecam = -1;
		public Clickable[] clWoman;
		public Mouse[] Mice;
		public Fader[] fMice;
		public GameObject[] goCam;
		public ParticleSystem psMarkWoman;
		/// <summary>
		/// Each ResetMG also counts one switch through its SelectCam(0) call. ActivateSP fires only
		/// when the count is exactly zero, and later switches take it below zero without firing
		/// again.
		/// </summary>
		private int numcamtochange = NUMCAMS+1;

		private void Start()
		{
			Level.Instance.CB_SaveLevel += SaveData;
			Level.Instance.CB_LoadLevel += LoadData;
			ResetMG();
		}		
		private void Update()
		{
			if (phase == 0){
				
			}
		}
		// Reset MG on reentering the level
		public override void ResetMG(int arg = -1)
		{
            // A camera is chosen only when none is stored, so the woman stays on the same screen
            // after a reset or load.
            if (womancam < 0){ womancam = Random.Range(0,NUMCAMS); }
			// A mouse appears only if this level's mouse has not been won and this level is not
			// the last one where a mouse was won.
			if (mousecam < 0 && !GC.Instance.mousewon[GC.Instance.curlevel] && GC.Instance.lastwonmouse != GC.Instance.curlevel){ mousecam = Random.Range(0,NUMCAMS); }
			for (int c=0; c<NUMCAMS; c++){
				if (c == womancam){
					clWoman[c].gameObject.SetActive(true);
				}
				else{
					clWoman[c].gameObject.SetActive(false);
                }
				if (c == mousecam){
					Mice[c].gameObject.SetActive(true);
				}
				else{
					Mice[c].gameObject.SetActive(false);
				}
				fMice[c].SetAlphas(0.8f);
			}

			// Starts on the first camera, which also plays the switch sound.
			SelectCam(0);
			SetVisible(true);
		}
		// When player clicks women
		public void WomanClicked()
		{
			if (!GC.Instance.blockUI){
				Actions.BlockUI(true);
				Level.Instance.StartCoroutine(Actions.SpecialAction_C2_L09_WOMANFOUND());
			}
		}
		// When player clicks on mouse
		public void MouseClicked(int m)
		{
			if (!GC.Instance.blockUI){
				GC.Instance.SfxPlay(SND.SFX_GETMOUSE, false, 1.0f, false);

				Mice[m].Collect();
				// Clearing mousecam saves the state as having no mouse, and lastwonmouse stops
				// ResetMG from picking a new one.
				mousecam = -1;
				Level.Instance.dosave = true;
                GC.Instance.lastwonmouse = GC.Instance.curlevel;
                GC.Instance.SaveGame();
            }
		}
		// Switch camera screen
		public void SelectCam(int c)
		{
			for (int cs=0; cs<NUMCAMS; cs++){
				if (cs == c){
					goCam[cs].SetActive(true);
				}
				else{
					goCam[cs].SetActive(false);
				}
			}
			GC.Instance.SfxPlay(SND.SFX_L19_OPERATETERMINAL, false, 1.0f, true);

			numcamtochange--;
			if (numcamtochange == 0){
				Level.Instance.ActivateSP();
			}
		}

		////////////////////////////
		public override void SkipMG()
		{
			Actions.BlockUI(true);
			StartCoroutine(MGSkip());
		}
		IEnumerator MGSkip()
		{
			yield return new WaitForSeconds(0.5f);
			SelectCam(womancam);
			yield return new WaitForSeconds(1.0f);
			// Puts the marker at the centre of the woman's sprite bounds rather than at the
			// transform's pivot.
			psMarkWoman.transform.position = clWoman[womancam].transform.position+clWoman[womancam].GetComponent<SpriteRenderer>().sprite.bounds.center;
			psMarkWoman.Play();
			yield return new WaitForSeconds(3.0f);
			StartCoroutine(Actions.SpecialAction_C2_L09_WOMANFOUND());
			
		}
		////////////////////////////
		public void SaveData(XmlDocument xmldoc)
		{
			SaveMGData(xmldoc);

			string[] attnames = {"ind"};
			string[] attvalues = {string.Empty};
			XmlElement xmlabsroot = xmldoc.DocumentElement;
			XmlElement xmlmgroot = fileManager.createXMLElement(xmldoc, "MGCCTVData");
			
			// A value of -1 is saved when there is no mouse, and it reads back the same way.
			attvalues[0] = womancam.ToString();
			XmlElement xmlwoman = fileManager.createXMLElement(xmldoc, "woman", string.Empty, attnames, attvalues);
			xmlmgroot.AppendChild(xmlwoman);
			attvalues[0] = mousecam.ToString();
			XmlElement xmlmouse = fileManager.createXMLElement(xmldoc, "mouse", string.Empty, attnames, attvalues);
			xmlmgroot.AppendChild(xmlmouse);
			xmlabsroot.AppendChild(xmlmgroot);
		}
		public void LoadData(XmlDocument xmldoc, bool valid)
		{
			// Starting from -1 means an invalid save makes ResetMG pick fresh random cameras.
			womancam = mousecam = -1;

			if (valid){
				LoadMGData(xmldoc);

				XmlNodeList woman = xmldoc.GetElementsByTagName("woman");
				foreach(XmlNode node in woman){
					womancam = int.Parse(node.Attributes["ind"].Value);
				}
				XmlNodeList mice = xmldoc.GetElementsByTagName("mouse");
				foreach(XmlNode node in mice){
					mousecam = int.Parse(node.Attributes["ind"].Value);
				}
			}
			ResetMG();		
		}
	}
}
