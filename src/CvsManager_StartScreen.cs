using Game;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class CvsManager_StartScreen : MonoBehaviour {

	// RectTransforms for best UI compatibility among phones and tablets
	public RectTransform rtBLS;
	public RectTransform rtBRS;
	public RectTransform rtTLS;


	// Key buttons
	public Button btnPlay;
	public Button btnMainMenu;
	public Button btnResetProgress;
	public Button btnFBLike;
	public Button btnFBLogOut;
	public Button btnContinue;
	public Button btnSelectLanguage;
	public Button btnExit;

	// Animators for the key buttons
	public Animator atorBtnPlay;
	public Animator atorBtnMainMenu;
	public Animator atorBtnContinue;
	public Animator atorBtnFBLike;
	public Animator atorBtnFBLogOut;
	public Animator atorBtnSelectLanguage;
	public Animator atorBtnExit;

	// Main canvas
	public Canvas canvas;

	// YesNo Panels
	public Image pnlResetYesNo;
	public Image pnlExitYesNo;

	// SelectLanguage Menu Canvas
	public Canvas cvsSelectLanguage;

	// Mover to slide the Select Language menu in and out
	public Mover mCvsSelectLanguage;

	/// <summary>
	/// Flag if the Reset Progress dialogue is open.
	/// </summary>
	private bool resetdialogueopen;

	private Vector3 posClosed = Vector3.zero;
	private Vector3 posOpen = new Vector3 (1530f, 0f);

	private float durClose2Open = 0.5f;
	private float durOpen2Close = 0.5f;

	/// <summary>
	/// Initialize the start screen canvas.
	/// </summary>
	public void Init() {

		// Put Reset Progress button reference from MainMenu Canvas on this canvas as we do need it
		btnResetProgress = Game.GC.Instance.cvsmgrMainMenu.btnResetProgress;
		// Setup Button Animators
		atorBtnMainMenu = btnMainMenu.GetComponent<Animator> ();
		atorBtnPlay = btnPlay.GetComponent<Animator> ();
		atorBtnContinue = btnContinue.GetComponent<Animator> ();
		atorBtnFBLike = btnFBLike.GetComponent<Animator> ();
		atorBtnFBLogOut = btnFBLogOut.GetComponent<Animator> ();
		atorBtnSelectLanguage = btnSelectLanguage.GetComponent<Animator> ();
		atorBtnExit = btnExit.GetComponent<Animator> ();

		pnlResetYesNo.gameObject.SetActive (false);
		pnlExitYesNo.gameObject.SetActive (false);

		// Show either Play or Continue button
		if ((Game.GC.Instance.lastcompletedlevel == 0) &&
			(Game.GC.Instance.curlevel == -2) &&
			(!Game.GC.Instance.CheckLevelState())) {
			btnPlay.gameObject.SetActive (true);
			btnContinue.gameObject.SetActive (false);
			btnResetProgress.gameObject.SetActive (false);
		} else {
			btnPlay.gameObject.SetActive (false);
			btnContinue.gameObject.SetActive (true);
			btnResetProgress.gameObject.SetActive (true);
		}
		btnExit.gameObject.SetActive (false);
		btnFBLike.gameObject.SetActive (true);
		btnFBLogOut.gameObject.SetActive (false);

		if (Game.GC.Instance.FB_IsLoggedIn()) {
			btnFBLogOut.gameObject.SetActive (true);
		}

		// Set event cameras for the buttons and sliding language menu
		Camera cameraui = Game.GC.Instance.camUI;
		canvas.worldCamera = cameraui;
		cvsSelectLanguage.worldCamera = cameraui;
	}

	/// <summary>
	/// Updates the canvas anchors.
	/// The UI of this screen must be robust across different screen resolutions.
	/// After changing the Screen Resolution or Pixel Resolution Game Objects have to be repositioned properly covering all UI aspects of the start screen.
	/// </summary>
	public void UpdateCanvasAnchors() {
		rtBLS.position = Game.GC.Instance.AnchorBLS.position;	// Bottom left screen
		rtBRS.position = Game.GC.Instance.AnchorBRS.position;	// Bottom right screen
		rtTLS.position = Game.GC.Instance.AnchorTLS.position;	// Top left screen
	}

	/// <summary>
	/// Shows the main buttons with a little pop animation after the specified delay.
	/// </summary>
	/// <param name="delay">The delay in seconds.</param>
	public void ShowMainButtons(float delay = 0f) {
		StartCoroutine (DoShowMainButtons (delay));
	}

	/// <summary>
	/// Hides the main buttons after the specified delay.
	/// </summary>
	/// <param name="delay">The delay in seconds.</param>
	public void HideMainButtons(float delay = 0f) {
		StartCoroutine (DoHideMainButtons (delay));
	}

	private IEnumerator DoShowMainButtons(float delay) {
		if (delay > 0f) {
			yield return new WaitForSeconds (delay);
		}

		// Show the buttons 
		if (btnPlay.gameObject.activeSelf) {
			atorBtnPlay.SetBool ("Show", true); 
		}
		if (btnContinue.gameObject.activeSelf) {
			atorBtnContinue.SetBool ("Show", true); 
		}
		if (btnFBLike.gameObject.activeSelf) {
			atorBtnFBLike.SetBool ("Show", true); 
		}
		if (btnFBLogOut.gameObject.activeSelf) {
			atorBtnFBLogOut.SetBool ("Show", true); 
		}
		if (btnMainMenu.gameObject.activeSelf) {
			atorBtnMainMenu.SetBool ("Show", true); 
		}
		if (btnSelectLanguage.gameObject.activeSelf) {
			atorBtnSelectLanguage.SetBool ("Show", true); 
		}
		if (btnExit.gameObject.activeSelf) {
			atorBtnExit.SetBool ("Show", true); 
		}

		Game.Actions.BlockUI (false);
	}

	private IEnumerator DoHideMainButtons(float delay) {
		if (delay > 0f) {
			yield return new WaitForSeconds (delay);
		}

		// Hide the buttons
		if (btnPlay.gameObject.activeSelf) {
			atorBtnPlay.SetBool ("Show", false); 
		}
		if (btnContinue.gameObject.activeSelf) {
			atorBtnContinue.SetBool ("Show", false); 
		}
		if (btnFBLike.gameObject.activeSelf) {
			atorBtnFBLike.SetBool ("Show", false); 
		}
		if (btnFBLogOut.gameObject.activeSelf) {
			atorBtnFBLogOut.SetBool ("Show", false); 
		}
		if (btnMainMenu.gameObject.activeSelf) {
			atorBtnMainMenu.SetBool ("Show", false); 
		}
		if (btnSelectLanguage.gameObject.activeSelf) {
			atorBtnSelectLanguage.SetBool ("Show", false); 
		}
		if (btnExit.gameObject.activeSelf) {
			atorBtnExit.SetBool ("Show", false); 
		}
	}

	/// <summary>
	/// Called when [click reset progress].
	/// </summary>
	public void OnClickResetProgress() {
		Game.GC.Instance.SfxPlay (SND.SFX_CLICK);

		HideMainButtons (0f);
		resetdialogueopen = true;
		Game.GC.Instance.cvsmgrMainMenu.Close ();

		StartCoroutine(DelayedActivateGO(pnlResetYesNo.gameObject, 0.5f));
	}

	/// <summary>
	/// User clicked yes on Reset dialogue
	/// </summary>
	public void OnClickResetYes() {
		Game.GC.Instance.SfxPlay (SND.SFX_WRONGUSE);

		// Delete game save & level save files
		fileManager.deleteFile(fileManager.docPath, "gamedata/gamesave.xml");
		fileManager.deleteFile(fileManager.docPath, "gamedata/levelsave.xml");

		string curlang = LocalizationManager.CurrentLanguageCode;
		Game.GC.Instance.LoadGame();
		LocalizationManager.CurrentLanguageCode = curlang;
		Game.GC.Instance.SaveGame();
		Game.GC.Instance.curchapter = Game.GC.Instance.GetChapter (Game.GC.Instance.curlevel);

		Init ();
		ShowMainButtons(0f);
		pnlResetYesNo.gameObject.SetActive (false);
		resetdialogueopen = false;
	}

	/// <summary>
	/// User clicked no in Reset dialogue.
	/// </summary>
	public void OnClickResetNo() {
		Game.GC.Instance.SfxPlay (SND.SFX_CLICK);

		ShowMainButtons(0f);
		pnlResetYesNo.gameObject.SetActive (false);
		resetdialogueopen = false;
	}

	/// <summary>
	/// Called when [click play].
	/// </summary>
	public void OnClickPlay() {
		if (!Game.GC.Instance.blockUI) {
			Game.Actions.BlockUI (true);
			Game.GC.Instance.SfxPlay (SND.SFX_CLICK);
			Game.GC.Instance.nextgs = Game.GS.GS_PLAYING;
			Game.GC.Instance.nextphase = 0;
			Game.GC.Instance.phase = -1;

			Game.GC.Instance.MusicFadeOutCurrent (0.3f, true);

			Game.GC.Instance.cvsmgrStartScreen = null;

			if ((Game.GC.Instance.lastcompletedlevel == 0) &&
				(Game.GC.Instance.curlevel == -2) &&
				(!Game.GC.Instance.CheckLevelState())) {
				// Play game intro
				Game.GC.Instance.gameintrofrommap = false;
				Game.GC.Instance.LoadScene ("GameIntro");
			} else {
				if (Game.GC.Instance.CheckLevelState ()) {
					// A saved level state exists, continue in that level
					Game.GC.Instance.nextgs = Game.GS.GS_PLAYING;
					Game.GC.Instance.nextss = Game.SS.SS_PLAYING_LEVELINIT;
					Game.GC.Instance.nextphase = 0;
					Game.GC.Instance.LoadScene ("LevelIntro" + Game.GC.Instance.curlevel.ToString ("d2"));
				} else {
					Game.GC.Instance.LoadScene ("Map");
				}
			}
		}
	}

	/// <summary>
	/// Called when the select language button was clicked.
	/// Opens the SelectLanguage menu.
	/// </summary>
	public void OnClickSelectLanguage() {
		if (!Game.GC.Instance.blockUI) {
			Game.Actions.BlockUI (true);
			Game.GC.Instance.SfxPlay (SND.SFX_CLICK);
			HideMainButtons ();
			OpenCvsSelectLanguage ();
		}
	}

	/// <summary>
	/// Called when the SelectLanguage menu close button is clicked.
	/// </summary>
	public void OnClickCloseLanguage() {
		Game.GC.Instance.SfxPlay (SND.SFX_CLICK);
		CloseCvsSelectLanguage ();
		ShowMainButtons ();
	}

	/// <summary>
	/// Called when a language button is clicked.
	/// </summary>
	/// <param name="langcode">Language code (e.g. en, es etc.).</param>
	public void OnClickLang(string langcode) {
		Game.GC.Instance.SfxPlay (SND.SFX_CLICK);

		// Activate selected language
		string curlang = LocalizationManager.GetLanguageFromCode (langcode, false);
		LocalizationManager.CurrentLanguage = curlang;

		// Save game
		Game.GC.Instance.SaveGame ();

		OnClickCloseLanguage ();
	}

	/// <summary>
	/// Opens the CvsSelectLanguage.
	/// </summary>
	public void OpenCvsSelectLanguage() {
		Game.GC.Instance.SfxPlay (SND.SFX_MENUSHOW);
		mCvsSelectLanguage.MoveTo (posOpen, durClose2Open, Mover.MoveMode.MM_SMOOTHSTEPDOUBLE, Game.SAEB.SAEB_STOP, 0f);
	}

	/// <summary>
	/// Closes the CvsSelectLanguage.
	/// </summary>
	public void CloseCvsSelectLanguage() {
		Game.GC.Instance.SfxPlay (SND.SFX_MENUHIDE);
		mCvsSelectLanguage.MoveTo (posClosed, durOpen2Close, Mover.MoveMode.MM_SMOOTHSTEPDOUBLE, Game.SAEB.SAEB_STOP, 0f);
	}

	/// <summary>
	/// Called when [click main menu].
	/// </summary>
	public void OnClickMainMenu() {
		if (!Game.GC.Instance.blockUI) {
			Game.Actions.BlockUI (true);
			Game.GC.Instance.SfxPlay (SND.SFX_CLICK);
			HideMainButtons ();
			Game.GC.Instance.cvsmgrMainMenu.Open ();
		}
	}

	/// <summary>
	/// Called when [close main menu].
	/// </summary>
	public void OnCloseMainMenu() {
		if (!resetdialogueopen) {
			Init ();
			ShowMainButtons ();
		}
	}

	/// <summary>
	/// Called when [click FB Like].
	/// </summary>
	public void OnClickFBLike() {
		if (!Game.GC.Instance.blockUI) {
			Game.GC.Instance.SfxPlay(SND.SFX_CLICK);
			Game.GC.Instance.MSParams["action"] = "like";
			Game.GC.Instance.MSParams["lang"] = Game.GC.Instance.MSLangCode[LocalizationManager.CurrentLanguageCode];
			Game.GC.Instance.MSParams["subject"] = string.Empty;
			Application.OpenURL (Game.GC.Instance.BuildRedirectorURL());
		}
	}

	/// <summary>
	/// Called when [click fb log out].
	/// </summary>
	public void OnClickFBLogOut() {
		Game.GC.Instance.SfxPlay (SND.SFX_CLICK);
		Game.GC.Instance.FB_LogOut ();
		btnFBLogOut.gameObject.SetActive (false);
	}

	/// <summary>
	/// Called when [click exit].
	/// </summary>
	public void OnClickExit() {
		if (!Game.GC.Instance.blockUI) {
			Game.Actions.BlockUI (true);
			Game.GC.Instance.SfxPlay (SND.SFX_CLICK);
			HideMainButtons ();
			StartCoroutine (DelayedActivateGO (pnlExitYesNo.gameObject, 0.5f));
		}
	}

	/// <summary>
	/// Called when [click exit yes].
	/// </summary>
	public void OnClickExitYes() {
		Game.GC.Instance.SfxPlay (SND.SFX_CLICK);
		pnlExitYesNo.gameObject.SetActive (false);
		Application.Quit ();
	}

	/// <summary>
	/// Called when [click exit no].
	/// </summary>
	public void OnClickExitNo() {
		Game.GC.Instance.SfxPlay (SND.SFX_CLICK);
		ShowMainButtons ();
		pnlExitYesNo.gameObject.SetActive (false);
	}

	private IEnumerator DelayedActivateGO(GameObject go, float delay) {
		yield return new WaitForSeconds(delay);
		go.SetActive (true);
	}
		
	private IEnumerator DelayedDeactivateGO(GameObject go, float delay) {
		yield return new WaitForSeconds(delay);
		go.SetActive (false);
	}

	void OnEnable () {
		Game.GC.Instance.cvsmgrMainMenu.CB_OnCloseMainMenu += OnCloseMainMenu;
	}

	void OnDisable () {
		Game.GC.Instance.cvsmgrMainMenu.CB_OnCloseMainMenu -= OnCloseMainMenu;
	}

	public void OnFBLoggedIn() {
		btnFBLogOut.gameObject.SetActive (true);
	}
}
