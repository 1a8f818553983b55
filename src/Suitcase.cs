/*
 * Runs the trophy case screen. On start it blocks input, wires the exit button, shows only
 * trophies already presented and waits for the screen to undim. Update then steps a phase machine
 * that reveals each newly won trophy in turn with a particle burst, a trail, a sound and a fade,
 * and unblocks input when none remain. Tapping a trophy shows its localized title and description,
 * and exit loads the Map scene.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using Game;

public class Suitcase : MonoBehaviour {
	public SpriteRenderer[] srTrophies;

	public TextMeshPro tmptDescription;

	public ParticleSystem psTrophyMark;

	public I2.Loc.Localize lizeTitle;
	public I2.Loc.Localize lizeDesc;

	public FX_TrailSpline[] fxtsTrails;

	private float gptimer;

	// check for new trophies and show,
	// otherwise show message board

	IEnumerator Start() {
		Actions.BlockUI(true);

		GC.Instance.CheckForTransparentSpriteRenderersInCurrentScene();

		GC.Instance.BtnTRExit.SetActive(true);
		GC.Instance.BtnTRExit.GetComponent<Clickable>().Click.AddListener(OnClickedExit);

		// turn off unearned trophies
		for (int i = 0; i < srTrophies.Length; i++) {
			// Index i of srTrophies must match index i of trophyshown, trophywon and fxtsTrails.
			if (GC.Instance.trophyshown[i] == true) { // already shown
				srTrophies[i].enabled = true;
			} else {
				srTrophies[i].enabled = false;
			}
		}

		GC.Instance.UnDimGame(0.3f);
		while (GC.Instance.faderDimGame.fading) {
			yield return null;
		}

		yield return new WaitForSeconds(0.5f);

		// Phase 0 starts the reveal sequence in Update; until then phase -1 keeps Update idle.
		phase = 0;
		yield return null;
	}

	private int phase = -1;
	private int troind;
	private Fader curfader;
	private float fadedur;
	private float volume;

	void Update() {
		// setup new trophy to be displayed
		if (phase == 0) {
			bool nonew = true;
			for (int i = 0; i < srTrophies.Length; i++) {
				if (GC.Instance.trophywon[i] == true && GC.Instance.trophyshown[i] == false) { // trophied and not yet shown
					nonew = false;
					// The trophy is marked shown and saved before the reveal runs, so each trophy
					// is revealed at most once.
					GC.Instance.trophyshown[i] = true;
					GC.Instance.SaveGame();
					troind = i;
					phase = 10;
					break;
				}
			}
			if (nonew) {
				Actions.BlockUI(false);
				phase = -1;
			}
		}
		// display new trophy
		else if (phase == 10) {
			// Sprite bounds are in local space, so adding their center to the transform position
			// places the mark on the image's visual middle.
			psTrophyMark.transform.position = srTrophies[troind].transform.position + srTrophies[troind].sprite.bounds.center;
			phase++;
		} else if (phase == 11) {
			psTrophyMark.Play();
			srTrophies[troind].enabled = true;
			curfader = srTrophies[troind].GetComponent<Fader>();
			curfader.SetTransparent();
			curfader.FadeIn(0.5f, Fader.FadeMode.FM_SMOOTHSTEP, SAEB.SAEB_STOP, 0.2f);
			var emi = fxtsTrails[troind].psTrail.emission;
			emi.rateOverTime = 1000;
			fxtsTrails[troind].Go();
			GC.Instance.SfxPlay(SND.SFX_TROPHYSHOW, false);
			phase++;
		}
		// wait for end
		else if (phase == 12 && !curfader.fading && !psTrophyMark.isPlaying) {
			// Reached only after both the fade and the particle burst finish; phase 0 then looks
			// for the next unrevealed trophy.
			Actions.BlockUI(false);
			phase = 0;
		}
	}

	void ShowText(int t) {
		// Example: t = 3 gives the terms "Trophy/Trophy03" and "Trophy/TrophyDesc03".
		lizeTitle.SetTerm("Trophy/Trophy" + t.ToString("d2"));
		lizeDesc.SetTerm("Trophy/TrophyDesc" + t.ToString("d2"));
	}

	public void OnClickedTrophy(int tro) {
		// Ignored while the UI is blocked, so taps during a reveal do nothing.
		if (GC.Instance.blockUI == false) {
			GC.Instance.SfxPlay(SND.SFX_CLICK);
			GC.Instance.Track_achievement_read(GC.Instance.TROPHYNAME[tro]);
			ShowText(tro);
		}
	}

	public void OnClickedExit() {
		if (GC.Instance.blockUI == false) {
			GC.Instance.SfxPlay(SND.SFX_CLICK);
			// The listener is removed before leaving so the shared button stops calling this
			// screen's handler.
			GC.Instance.BtnTRExit.GetComponent<Clickable>().Click.RemoveListener(OnClickedExit);
			GC.Instance.BtnTRExit.SetActive(false);
			GC.Instance.LoadScene("Map");
		}
	}
}
