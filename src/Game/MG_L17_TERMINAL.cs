/*
 * A PIN keypad on a terminal, run as a phase state machine in Update. ResetMG shows a swipe prompt
 * with the keypad inert while TRAVELCARD is active, and otherwise shows PIN entry at phase 0.
 * KeyClicked blocks input, records a digit and moves to phase NUMBUTTONS. Update then flashes the
 * key for 0.2 s and, once the entry reaches the code's length, shows either an error followed by a
 * reset or the data screen followed by level completion.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using System.Xml;

namespace Game
{
	public class MG_L17_TERMINAL : MiniGame 
	{
		private const int NUMBUTTONS = 10;
		private float gptimer;
		/// <summary>
		/// The entry is compared with this only when both have the same length, so the check
		/// happens on the fourth key.
		/// </summary>
		private string CODE = "1984";
		public Clickable[] clButton;
		public TextMeshPro tmptSwipe;
		public TextMeshPro tmptMB;
		public TextMeshPro tmptEnterPIN;
		public TextMeshPro tmptPIN;
		public TextMeshPro tmptERROR;
		public TextMeshPro tmptData;
		private SpriteRenderer[] srButtons = new SpriteRenderer[NUMBUTTONS];
		private string entered = string.Empty;
		/// <summary>
		/// The last pressed key, whose highlight Update turns off.
		/// </summary>
		private int akey = -1;

		private void Start()
		{
			for (int b=0; b<NUMBUTTONS; b++){
				srButtons[b] = clButton[b].gameObject.GetComponent<SpriteRenderer>();
			}
			Level.Instance.CB_SaveLevel += SaveData;
			Level.Instance.CB_LoadLevel += LoadData;
		}

		private void Update()
		{
			if (phase == 0){
				
			}
			else if (phase == NUMBUTTONS){
				// Phase 10 starts the 0.2 s key highlight, then phase 11 resolves the press.
				gptimer = 0.2f;
				phase++;
			}
			// Display the pressed key for some time, then reset the key display
			else if (phase == NUMBUTTONS+1){
				gptimer -= GC.dt;
				if (gptimer <= 0.0f){
					srButtons[akey].enabled = false;

					// A shorter entry unblocks input and waits at phase 0 for the next digit.
					if (entered.Length == CODE.Length){
						if (entered == CODE){
							gptimer = 1.0f;
							// Phase 20 starts the success path, while phase 12 below starts the
							// error path.
							phase = NUMBUTTONS+10;
						}
						else{
							gptimer = 1.0f;
							phase = NUMBUTTONS+2;
						}
					}
					else{
						Actions.BlockUI(false);
						phase = 0;
					}
				}
			}
			else if (phase == NUMBUTTONS+2){
				gptimer -= GC.dt;
				if (gptimer <= 0.0f){
					tmptPIN.gameObject.SetActive(false);
					tmptERROR.gameObject.SetActive(true);
					gptimer = 2.0f;
					phase++;
				}
			}
			else if (phase == NUMBUTTONS+3){
				gptimer -= GC.dt;
				if (gptimer <= 0.0f){
					// After the error has shown for 2 s, ResetMG clears the entry and shows the
					// prompt again.
					ResetMG();
					Actions.BlockUI(false);
					phase = 0;
				}
			}
			else if (phase == NUMBUTTONS+10){
				gptimer -= GC.dt;
				if (gptimer <= 0.0f){
					tmptEnterPIN.gameObject.SetActive(false);
					tmptPIN.gameObject.SetActive(false);
					tmptData.gameObject.SetActive(true);
					gptimer = 3.0f;
					phase++;
				}
			}
			// Hide the displayed data
			else if (phase == NUMBUTTONS+11){
				gptimer -= GC.dt;
				if (gptimer <= 0.0f){
					Actions.BlockUI(false);
					// Phase 22 matches no branch, so Update does nothing more after completion.
					phase++;
					Level.Instance.LevelCompleted(true);
				}
			}
		}
		
		public override void ResetMG(int arg = -1)
		{
			for (int i=0; i<NUMBUTTONS; i++){
				srButtons[i].enabled = false;
				entered = string.Empty;
			}
			tmptData.gameObject.SetActive(false);
			tmptEnterPIN.gameObject.SetActive(false);
			tmptPIN.gameObject.SetActive(false);
			tmptERROR.gameObject.SetActive(false);
			tmptMB.gameObject.SetActive(false);
			tmptSwipe.gameObject.SetActive(false);
			// Phase -1 matches no branch in Update and fails KeyClicked's check, so keys do
			// nothing while the swipe prompt is shown.
			phase = -1;
			if (Level.Instance.IsActiveIO("TRAVELCARD") || Level.Instance.IsActiveIOTF("TRAVELCARD")){
				tmptSwipe.gameObject.SetActive(true);
			}
			else{
				tmptMB.gameObject.SetActive(true);
				tmptEnterPIN.gameObject.SetActive(true);
				tmptPIN.gameObject.SetActive(true);
				tmptPIN.text = string.Empty;
				phase = 0;
			}
		}

		// Handling player interactions
		public void KeyClicked(int key)
		{
			// Blocking the UI here means one key is handled at a time until Update finishes
			// resolving it.
			if (!GC.Instance.blockUI && phase == 0){
				Actions.BlockUI(true);

				GC.Instance.SfxPlay(SND.SFX_L17_TERMINALBEEP, false, 1.0f, true);
				
				srButtons[key].enabled = true;
				// The key index is the digit, so key 3 appends "3".
				entered += key.ToString();
				tmptPIN.text = entered;
				akey = key;
				phase = NUMBUTTONS;
			}
		}
		///////////////////////////////////
		public override void SkipMG()
		{
			Actions.BlockUI(true);
			StartCoroutine(MGSkip());
		}
		IEnumerator MGSkip()
		{
			tmptPIN.text = entered = CODE;
			// Gives Update a valid key highlight to turn off when the skipped entry resolves.
			akey = 4;
			yield return new WaitForSeconds(0.5f);
			// Entering at phase 10 means the full code follows the normal success path.
			phase = NUMBUTTONS;
		}
		///////////////////////////////////
		public void SaveData(XmlDocument xmldoc)
		{
			SaveMGData(xmldoc);
		}
		public void LoadData(XmlDocument xmldoc, bool valid)
		{
            // Nothing is saved for the entry, so loading always starts from a fresh prompt.
            ResetMG();
            if (valid){
				LoadMGData(xmldoc);
		  	}
		}
	}
}
