/*
 * Drives the slide-in game menu. Init copies the saved volumes into the sliders and hides the
 * panel, and a SetupFor method picks which buttons show for the start screen, the map or a level.
 * Open then slides the panel in through the shared Mover while UI input is blocked, and each
 * sub-panel handler reveals one panel and slides further to posSub. Close slides back and sets
 * phase 10. Update polls the Mover each frame and, once it stops, hides the panel, fires
 * CB_OnCloseMainMenu and unblocks the UI.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Game;
using I2.Loc;

public class CvsManager_MainMenu : MonoBehaviour {

	/// <summary>
	/// Scroll speed of the credits in local units per second; OnClickedCredits divides the scroll
	/// distance by it to get the duration.
	/// </summary>
	private const float CREDITSSPEED = 130f;

	public Button btnHowToPlay;
	public Button btnSettings;
	public Button btnCredits;
	public Button btnMoreStories;
	public Button btnRestore;
	public Button btnGoToMap;
	public Button btnFBShare;
	public Button btnFBInvite;
	public Button btnGoToStartScreen;
	public Button btnResetProgress;
	public Button btnClose;
	public Canvas canvas;
	public Mover mover;
	public RectTransform pnlMain;
	public RectTransform pnlButtons;
	public RectTransform pnlHowToPlay;
	public RectTransform HTPContent;
	public RectTransform pnlSettings;
	public RectTransform pnlCredits;
	public RectTransform pnlMoreStories;
	public Slider slMusic;
	public Slider slSound;
	public Slider slHTP;
	public Mover mCredits;
	/// <summary>
	/// Captured once in Init, so each credits replay restarts from the layout position rather than
	/// from wherever the last scroll stopped.
	/// </summary>
	private Vector3 vCreditsStart;
	public GameObject goGameDescription;
	public Localize locTitleOutline;
	public Localize locTitle;
	public Localize locSubTitleOutline;
	public Localize locSubTitle;
	public Localize locDescription;

	/// <summary>
	/// Mover targets for the whole menu: hidden at zero, buttons visible at posOpen, and pushed
	/// further to posSub to reveal a sub panel.
	/// </summary>
	private Vector3 posClosed = Vector3.zero;
	private Vector3 posOpen = new Vector3 (626f, 0f);
	private Vector3 posSub = new Vector3 (1536f, 0f);
	/// <summary>
	/// Close picks durSub2Close or durOpen2Close according to submenuopen.
	/// </summary>
	private float durClose2Open = 0.3f;
	private float durOpen2Close = 0.3f;
	private float durOpen2Sub = 0.5f;
	private float durSub2Close = 0.5f;

	/// <summary>
	/// Update reads this: -1 is idle, 10 is waiting for the close slide to end, and 20 is waiting
	/// for the credits scroll to end.
	/// </summary>
	private int phase = -1;

	private bool submenuopen;

	/// <summary>
	/// These three fields debounce the sound slider, so the test sample plays once after the user
	/// lets go instead of on every frame of a drag.
	/// </summary>
	private float sfxsliderlastvalue;
	private bool sfxsliderchanged;
	private int sfxnumframessincelastchange;

	/// <summary>
	/// Set by any volume slider; Close saves the game only when it is set, then clears it.
	/// </summary>
	private bool somesliderschanged;
	/// <summary>
	/// Index into MSSubjects and into the localization term numbers, set by the last icon click and
	/// read by OnClickedMSGamePlay.
	/// </summary>
	private int msgame = -1;
	private float gptimer;

	public delegate void OnCloseMainMenu();
	public delegate void OnGoToMap();

	/// <summary>
	/// Multicast delegate; the start screen adds its handler in OnEnable and removes it in
	/// OnDisable. CB_OnGoToMap reuses the same signature.
	/// </summary>
	public OnCloseMainMenu CB_OnCloseMainMenu;
	public OnCloseMainMenu CB_OnGoToMap;

	/// <summary>
	/// Must run before Open. Seeding sfxsliderlastvalue here stops Update from treating the loaded
	/// volume as a user change.
	/// </summary>
	public void Init() {
		canvas.worldCamera = Game.GC.Instance.camUI;
		slMusic.value = Game.GC.Instance.musvolume;
		slSound.value = Game.GC.Instance.sfxvolume;
		sfxsliderlastvalue = slSound.value;
		vCreditsStart = mCredits.transform.localPosition;
		HideAllSubPanels ();
		pnlMain.gameObject.SetActive (false);
	}

	void Update() {
		if (phase == 10) {
			// Hiding the panel only after the Mover stops keeps it from vanishing mid-slide, and
			// resetting phase makes the callback fire once per close.
			if (!mover.moving) {
				pnlMain.gameObject.SetActive (false);
				if (CB_OnCloseMainMenu != null) {
					CB_OnCloseMainMenu ();
				}
				phase = -1;
				Game.Actions.BlockUI (false);
			}
		} else if (phase == 20) {
			// Reaching the end of the scroll unlocks the trophy. Leaving early by closing does not
			// unlock it, because Close overwrites phase with 10.
			if (!mCredits.moving) {
				// Check Trophy
				Game.GC.Instance.UnlockAchievement (Game.TROPHIES.TR_WATCHCREDITS);

				phase = -1;
			}
		}
		// Example: the slider moves in frame n, so the counter resets to 0. If frames n+1 to n+10
		// bring no change, the counter reaches 10, the sample plays, and the flag is cleared so it
		// does not repeat.
		if (pnlSettings.gameObject.activeSelf) {
			if (slSound.value != sfxsliderlastvalue) {
				sfxsliderchanged = true;
				sfxnumframessincelastchange = 0;
			} else {
				sfxnumframessincelastchange++;
				if (sfxnumframessincelastchange >= 10 && sfxsliderchanged) {
					Game.GC.Instance.SfxPlay (SND.SFX_L58_GLASSCRACK, false, 1f, true);
					sfxsliderchanged = false;
				}
			}
			sfxsliderlastvalue = slSound.value;
		}
	}

	public void Open () {
		Game.Actions.BlockUI (true);
		HideAllSubPanels ();
		pnlButtons.gameObject.SetActive (true);
		Game.GC.Instance.SfxPlay (SND.SFX_MENUSHOW);
		pnlMain.gameObject.SetActive (true);
		mover.MoveTo (posOpen, durClose2Open, Mover.MoveMode.MM_SMOOTHSTEPDOUBLE, Game.SAEB.SAEB_STOP, 0f);
	}

	public void Close () {
		Game.GC.Instance.SfxPlay (SND.SFX_MENUHIDE);
		mover.MoveTo (posClosed, (submenuopen) ? durSub2Close : durOpen2Close, Mover.MoveMode.MM_SMOOTHSTEPDOUBLE, Game.SAEB.SAEB_STOP, 0f);
		if (somesliderschanged) {
			Game.GC.Instance.SaveGame ();
			somesliderschanged = false;
		}
		phase = 10;
	}


	/// <summary>
	/// Hides all sub panels.
	/// </summary>
	private void HideAllSubPanels() {
		pnlHowToPlay.gameObject.SetActive (false);
		pnlSettings.gameObject.SetActive (false);
		pnlCredits.gameObject.SetActive (false);
		pnlMoreStories.gameObject.SetActive (false);
	}

	/// <summary>
	/// Disables all buttons within this main menu.
	/// </summary>
	private void DisableAllButtons() {
		btnHowToPlay.gameObject.SetActive (false);
		btnSettings.gameObject.SetActive (false);
		btnCredits.gameObject.SetActive (false);
		btnMoreStories.gameObject.SetActive (false);
		btnRestore.gameObject.SetActive (false);
		btnGoToMap.gameObject.SetActive (false);
		btnFBShare.gameObject.SetActive (false);
		btnFBInvite.gameObject.SetActive (false);
		btnGoToStartScreen.gameObject.SetActive (false);
		btnResetProgress.gameObject.SetActive (false);
	}

	/// <summary>
	/// Each SetupFor method hides the sub panels and the listed buttons first, so only its own set
	/// remains visible whatever the previous context was.
	/// </summary>
	public void SetupForStartScreen() {
		HideAllSubPanels ();
		DisableAllButtons ();
		btnHowToPlay.gameObject.SetActive (true);
		btnSettings.gameObject.SetActive (true);
		btnCredits.gameObject.SetActive (true);
		btnMoreStories.gameObject.SetActive (true);
		btnFBShare.gameObject.SetActive (true);
		btnFBInvite.gameObject.SetActive (true);
		btnResetProgress.gameObject.SetActive (true);
	}

	public void SetupForMap() {
		HideAllSubPanels ();
		DisableAllButtons ();
		btnGoToStartScreen.gameObject.SetActive (true);
		btnHowToPlay.gameObject.SetActive (true);
		btnSettings.gameObject.SetActive (true);
		btnCredits.gameObject.SetActive (true);
		btnMoreStories.gameObject.SetActive (true);
		btnFBShare.gameObject.SetActive (true);
		btnFBInvite.gameObject.SetActive (true);
	}

	/// <summary>
	/// In a level, the credits and more-stories buttons stay hidden and go-to-map appears instead.
	/// </summary>
	public void SetupForInGame() {
		HideAllSubPanels ();
		DisableAllButtons ();
		btnHowToPlay.gameObject.SetActive (true);
		btnSettings.gameObject.SetActive (true);
		btnGoToMap.gameObject.SetActive (true);
		btnFBShare.gameObject.SetActive (true);
		btnFBInvite.gameObject.SetActive (true);
	}

	public void OnClickedHowToPlay() {
		Game.GC.Instance.SfxPlay (SND.SFX_CLICK);

		HideAllSubPanels ();
		pnlHowToPlay.gameObject.SetActive (true);
		mover.MoveTo (posSub, durOpen2Sub, Mover.MoveMode.MM_SMOOTHSTEPDOUBLE, Game.SAEB.SAEB_STOP, 0f);
	}

	public void OnClickedSettings() {
		Game.GC.Instance.SfxPlay (SND.SFX_CLICK);

		HideAllSubPanels ();
		pnlSettings.gameObject.SetActive (true);
		mover.MoveTo (posSub, durOpen2Sub, Mover.MoveMode.MM_SMOOTHSTEPDOUBLE, Game.SAEB.SAEB_STOP, 0f);
	}

	public void OnClickedCredits() {
		Game.GC.Instance.SfxPlay (SND.SFX_CLICK);

		HideAllSubPanels ();
		pnlCredits.gameObject.SetActive (true);
		// StopMove before resetting the position keeps a scroll that is still running from
		// dragging the credits away from the start again.
		mCredits.StopMove ();
		mCredits.transform.localPosition = vCreditsStart;

		float creditsheight = mCredits.GetComponent<RectTransform> ().rect.height;
		// Scroll distance is the credits height plus 470. For example, a height of 1480 gives
		// endpos 1950 and a duration of 1950 / 130 = 15 seconds at constant speed.
		float endpos = creditsheight + 470f;
		float dur = endpos / CREDITSSPEED;
		mCredits.Move (vCreditsStart, vCreditsStart + new Vector3 (0f, endpos), dur);

		mover.MoveTo (posSub, durOpen2Sub, Mover.MoveMode.MM_SMOOTHSTEPDOUBLE, Game.SAEB.SAEB_STOP, 0f);
		phase = 20;
	}

	/// <summary>
	/// Opens collapsed at height 600 with the description hidden; an icon click later grows it to
	/// 1022.
	/// </summary>
	public void OnClickedMoreStories() {
		Game.GC.Instance.SfxPlay (SND.SFX_CLICK);
		Game.GC.Instance.Track_more_games_clicked ();

		HideAllSubPanels ();
		goGameDescription.SetActive (false);
		pnlMoreStories.gameObject.SetActive (true);
		// Resize the panel for opening size
		pnlMoreStories.sizeDelta = new Vector2(pnlMoreStories.sizeDelta.x, 600f);
		mover.MoveTo (posSub, durOpen2Sub, Mover.MoveMode.MM_SMOOTHSTEP, Game.SAEB.SAEB_STOP, 0f);
	}

	/// <summary>
	/// The number is formatted with two digits, so game 3 gives terms such as
	/// MoreStories/MS_G03_Title. The outline and fill texts share the same term so they stay in
	/// step.
	/// </summary>
	public void OnClickedMSGameIcon(int game) {

		Game.GC.Instance.SfxPlay (SND.SFX_CLICK);
		msgame = game;
		Game.GC.Instance.Track_more_games_game_clicked (Game.GC.Instance.MSSubjects [msgame]);
		// Resize the panel for extended description
		pnlMoreStories.sizeDelta = new Vector2(pnlMoreStories.sizeDelta.x, 1022f);
		// Open description gameobject
		goGameDescription.SetActive(true);
		// Localize the texts for this game
		string termtitle = string.Format ("MoreStories/MS_G{0:d2}_Title", game);
		string termsubtitle = string.Format ("MoreStories/MS_G{0:d2}_SubTitle", game);
		string termdescription = string.Format ("MoreStories/MS_G{0:d2}_Description", game);
		locTitle.Term = locTitleOutline.Term = termtitle;
		locSubTitle.Term = locSubTitleOutline.Term = termsubtitle;
		locDescription.Term = termdescription;

	}

	/// <summary>
	/// Fills the shared MSParams dictionary and opens the redirector URL built from it, for the
	/// game chosen by the last icon click.
	/// </summary>
	public void OnClickedMSGamePlay() {

		Game.GC.Instance.SfxPlay (SND.SFX_CLICK);
		Game.GC.Instance.Track_more_games_game_play (Game.GC.Instance.MSSubjects [msgame]);
		Game.GC.Instance.MSParams["action"] = "up";
		// Maps the current I2 language code to the code MSLangCode stores for the URL.
		Game.GC.Instance.MSParams["lang"] = Game.GC.Instance.MSLangCode[LocalizationManager.CurrentLanguageCode];
		Game.GC.Instance.MSParams["subject"] = Game.GC.Instance.MSSubjects[msgame];
		Application.OpenURL (Game.GC.Instance.BuildRedirectorURL());

	}

	public void OnClickedRestore() {
		Game.GC.Instance.SfxPlay (SND.SFX_CLICK);

		Game.GC.Instance.purchaser.RestorePurchases ();
		Close ();
	}

	/// <summary>
	/// A registered callback takes precedence; without one, the level singleton handles the move.
	/// Both paths then close the menu.
	/// </summary>
	public void OnClickedGoToMap() {
		Game.GC.Instance.SfxPlay (SND.SFX_CLICK);

		if (CB_OnGoToMap != null) {
			CB_OnGoToMap ();
		} else {
			Level.Instance.OnClickedGoToMap ();
		}
		Close ();
	}

	public void OnClickedFBShare() {
		Game.GC.Instance.SfxPlay (SND.SFX_CLICK);

		if (!Game.GC.Instance.FB_IsLoggedIn()) { 
			Game.GC.Instance.logintoshare = true;
			Game.GC.Instance.FB_TryLogin ("settings");
		} else {
			Game.GC.Instance.FB_Share();
		}
	}

	public void OnClickedFBInvite() {
		Game.GC.Instance.SfxPlay (SND.SFX_CLICK);
		if (!Game.GC.Instance.FB_IsLoggedIn()) { 
			Game.GC.Instance.logintoinvite = true;
			Game.GC.Instance.FB_TryLogin ("settings");
		} else {
			Game.GC.Instance.FB_InviteFriends();
		}
	}

	/// <summary>
	/// Close runs before the map is torn down, so the slide-out starts before the scene load
	/// begins.
	/// </summary>
	public void OnClickedGoToStartScreen() {
		Game.GC.Instance.SfxPlay (SND.SFX_CLICK);

		Close ();

		Game.GC.Instance.MapInstance.CleanUpButtons ();
		Game.GC.Instance.MapInstance = null;

		Game.GC.Instance.LoadScene ("StartScreen");
	}

	public void OnClickResetProgress() {
		Game.GC.Instance.SfxPlay (SND.SFX_CLICK);

		Game.GC.Instance.cvsmgrStartScreen.OnClickResetProgress ();
	}

	public void OnClickedClose() {
		Game.GC.Instance.SfxPlay (SND.SFX_CLICK);

		Close ();
	}

	public void OnMusicSliderChanged() {
		Game.GC.Instance.musvolume = slMusic.value;
		Game.GC.Instance.SetMixerGroupVolume ("musvol", Game.GC.Instance.musvolume);
		// The music slider also drives the ambient mixer group with the same value.
		Game.GC.Instance.SetMixerGroupVolume ("ambvol", Game.GC.Instance.musvolume);
		somesliderschanged = true;
	}

	public void OnAmbientSliderChanged() {
		Game.GC.Instance.SetMixerGroupVolume ("ambvol", Game.GC.Instance.ambvolume);
		somesliderschanged = true;
	}

	public void OnSoundSliderChanged() {
		Game.GC.Instance.sfxvolume = slSound.value;
		Game.GC.Instance.SetMixerGroupVolume ("sfxvol", Game.GC.Instance.sfxvolume);
		somesliderschanged = true;
	}

	public void OnHTPSliderChanged() {
		// Scrolls the how-to-play content in proportion to the slider; a value of 0.5 shifts it up
		// 1577.5 units.
		HTPContent.anchoredPosition = new Vector2(0f, 3155f * slHTP.value);
	}

	/// <summary>
	/// Holding a press on the credits pauses the scroll, and releasing resumes it, so the phase-20
	/// check waits through the pause.
	/// </summary>
	public void OnMouseDownCredits () {
		mCredits.Pause (true);
	}

	public void OnMouseUpCredits () {
		mCredits.Pause (false);
	}
}
