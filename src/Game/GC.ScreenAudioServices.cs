/*
 * GC, second part: the persistent objects set in the first scene, screen and camera setup, the
 * dim layers, audio, sign-in and sharing, links, and the small helpers the scenes call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using Facebook.Unity;
using I2.Loc;

namespace Game
{
	public partial class GC : MonoBehaviour
	{
		// cameras, screen and anchors
		public Camera camMain, camUI;
		public float curaspect;
		public bool Horizontal;
		public Transform AnchorTLG, AnchorTLS, AnchorBLS, AnchorBRS;
		public MainFrame MFH, MFV;	// the two frames: along the bottom, down the left side
		public MainFrame MF;

		// persistent objects and prefabs
		public HourGlass HG;
		public CTC ctc;
		public GameObject goSkip, BtnTRExit;
		public GameObject BtnMapArrowLeft, BtnMapArrowRight, BtnMapMenu, BtnTrophy, BtnPhotoAlbum, BtnPrivateCollection;
		public CvsManager_MainMenu cvsmgrMainMenu;
		public CvsManager_StartScreen cvsmgrStartScreen;
		public GameObject refChapterAnnouncement;
		public CLOToFind refCLOTF;
		public InvObj refIO;
		public PieceFlying refPCF;
		public ParticleSystem psCLOFlying, psHintMark, psHintTravel;
		public Material matExtAlpha, matSilhouetteExtAlpha;

		// dim layers
		public GameObject goDimGame, goDimLoc;
		public Fader faderDimGame, faderDimLoc;
		public float dimgameDur = CONSTS.THEFADEDUR;	// scene fade length

		// audio
		public SoundController sfx, music, amb, aswl;
		public AudioMixer mixer;
		public AudioMixerGroup amgSfx { get { return sfx.amg; } }
		public SND curmusic = SND.MUS_NONE, curamb = SND.AMB_NONE, curaswl = SND.ASWL_NONE;
		public float musvolume = 1f, sfxvolume = 1f, ambvolume = 1f;

		// sign-in, links and cross-promotion
		public delegate void FBCallback();
		public FBCallback CB_FBLoggedIn, CB_FBCancelLogin;
		public bool logintoshare, logintoinvite;
		public string redirectorURL = "http://localhost/redirect";	// addresses on this machine
		public string ratingURL = "http://localhost/rate";
		public string shareURL = "http://localhost/";
		public string inviteMessage = "Come and solve the mystery with me!";
		public Dictionary<string, string> MSParams = new Dictionary<string, string> { { "action", "" }, { "lang", "" }, { "subject", "" } };
		// I2 language code -> code of the link (the same codes)
		public Dictionary<string, string> MSLangCode = new Dictionary<string, string> {
			{ "en", "en" }, { "de", "de" }, { "es", "es" }, { "fr", "fr" }, { "it", "it" }, { "pt", "pt" }, { "pt-BR", "pt-BR" },
			{ "nl", "nl" }, { "ru", "ru" }, { "tr", "tr" }, { "pl", "pl" }, { "sv", "sv" }, { "ja", "ja" }, { "ko", "ko" },
			{ "zh-CN", "zh-CN" }, { "zh-TW", "zh-TW" } };
		// promoted games by panel index (terms MoreStories/MS_Gnn_*)
		public string[] MSSubjects = { "G00", "G01", "G02", "G03", "G04", "G05", "G06", "G07", "G08", "G09" };

		// alpha textures of split-alpha sprites, by colour texture
		Dictionary<Texture, Texture2D> alphatexs = new Dictionary<Texture, Texture2D>();

		/************************* Screen *************************/

		// Both cameras centred, ortho size 576; the frame that fits the aspect; screen corners.
		void SetupScreen() {
			curaspect = Screen.width / (float)Screen.height;
			Horizontal = curaspect < CONSTS.LBGASPECT;	// wide screens take the frame on the left
			MF = Horizontal ? MFH : MFV;
			MFH.gameObject.SetActive(Horizontal);
			MFV.gameObject.SetActive(!Horizontal);
			float h = CONSTS.CAMORTSIZEZOOMOUT, w = h * curaspect;
			camMain.orthographicSize = camUI.orthographicSize = h;
			camMain.transform.localPosition = new Vector3(0f, 0f, camMain.transform.localPosition.z);
			camUI.transform.localPosition = new Vector3(0f, 0f, camUI.transform.localPosition.z);
			SetPos(AnchorTLS, -w, h);
			SetPos(AnchorBLS, -w, -h);
			SetPos(AnchorBRS, w, -h);
			// the bottom frame hangs from the bottom centre, the side frame from the top left
			if (Horizontal) SetPos(MF.transform, 0f, -h);
			else SetPos(MF.transform, -w, h);
		}

		void SetPos(Transform t, float x, float y) {
			t.position = new Vector3(x, y, t.position.z);
		}

		// Level background (1878 x 1152) top left, as Level's camera clamps place it: above the
		// bottom frame, or right of the side frame.
		public void SetupScreenLevel() {
			SetupScreen();
			// slot pitch of the inventory bars (Level.RecalcPositionsIO / RecalcPositionsIOTF)
			CONSTS.IOOFFSET = Horizontal ? new Vector3(CONSTS.IODELTACORH, 0f) : new Vector3(0f, -CONSTS.IODELTACORV);
			if (Horizontal) SetPos(AnchorTLG, -964f, (CONSTS.LBGH + CONSTS.MFHH) * 0.5f);
			else SetPos(AnchorTLG, -CONSTS.BGW * 0.5f + CONSTS.MFWV, CONSTS.LBGH * 0.5f);
		}

		// Story background (2048 x 1152) centred.
		public void SetupScreenIntroOutro() {
			SetupScreen();
			SetPos(AnchorTLG, -CONSTS.BGW * 0.5f, CONSTS.BGH * 0.5f);
		}

		public void SetupScreenStartScreen() {
			SetupScreen();
			AnchorTLG.position = AnchorTLS.position;
		}

		/************************* Dimming *************************/

		public void DimGame(float dur = CONSTS.DIMFADEDUR) {
			goDimGame.SetActive(true);
			faderDimGame.FadeTo(1f, dur);
		}

		public void UnDimGame(float dur = CONSTS.DIMFADEDUR) {
			faderDimGame.FadeTo(0f, dur, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_DEACTIVATE);
		}

		public void DimLoc(float dur) {
			goDimLoc.SetActive(true);
			faderDimLoc.FadeTo(CONSTS.DIMLOCALPHA, dur);
		}

		public void UnDimLoc(float dur) {
			faderDimLoc.FadeTo(0f, dur, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_DEACTIVATE);
		}

		/************************* Audio *************************/

		// 0..1 to the decibels of the exposed mixer parameter
		public void SetMixerGroupVolume(string param, float volume) {
			mixer.SetFloat(param, Mathf.Log10(Mathf.Max(volume, 0.0001f)) * 20f);
		}

		public void SfxPlay(SND snd, bool loop = false, float volume = 1f, bool destroy = true) {
			sfx.Play(snd, loop, volume, destroy);
		}

		public void SfxStop(SND snd) {
			sfx.Stop(snd);
		}

		public void SfxFadeOut(SND snd, float dur, bool stop = true) {
			sfx.FadeOut(snd, dur, stop);
		}

		// Starts the sound silent (or keeps it if it still plays) and fades it to the controller's
		// volume. destroy: closed when it ends and on scene loads; otherwise it survives them.
		void FadeIn(SoundController sc, SND snd, bool loop, float dur, bool destroy) {
			if (!sc.isPlaying(snd)) sc.Play(snd, loop, 0f, destroy);
			else sc.SetDestroy(snd, destroy);
			sc.FadeIn(snd, dur);
		}

		// setpaused holds the controllers' auto-destroy while paused; destroy is set anew, so a
		// paused sound is not taken for finished
		void Pause(SoundController sc, SND snd, bool pause, bool setpaused, bool destroy) {
			if (setpaused) gamepaused = pause;
			sc.SetDestroy(snd, destroy);
			sc.Pause(snd, pause);
		}

		public void MusicFadeIn(SND snd, bool loop, float dur, bool destroy = true) {
			if (snd == SND.MUS_NONE) return;
			curmusic = snd;
			FadeIn(music, snd, loop, dur, destroy);
		}

		// forget: curmusic becomes MUS_NONE, so the next screen starts its own music
		public void MusicFadeOutCurrent(float dur = CONSTS.MUSFADEDUR, bool forget = true) {
			if (curmusic != SND.MUS_NONE) music.FadeOut(curmusic, dur, true);
			if (forget) curmusic = SND.MUS_NONE;
		}

		public void MusicPause(SND snd, bool pause, bool setpaused, bool destroy) {
			Pause(music, snd, pause, setpaused, destroy);
		}

		// stops music and ambience
		public void MusicStop() {
			if (curmusic != SND.MUS_NONE) music.Stop(curmusic);
			curmusic = SND.MUS_NONE;
			AmbStop();
			AswlStop();
		}

		public void AmbFadeIn(SND snd, bool loop, float dur, bool destroy) {
			curamb = snd;
			if (snd != SND.AMB_NONE) FadeIn(amb, snd, loop, dur, destroy);
		}

		public void AmbFadeOutCurrent(float dur, bool forget) {
			if (curamb != SND.AMB_NONE) amb.FadeOut(curamb, dur, true);
			if (forget) curamb = SND.AMB_NONE;
		}

		public void AmbPause(SND snd, bool pause, bool setpaused, bool destroy) {
			Pause(amb, snd, pause, setpaused, destroy);
		}

		public void AmbStop() {
			if (curamb != SND.AMB_NONE) amb.Stop(curamb);
			curamb = SND.AMB_NONE;
		}

		public void AswlPlay(SND snd, bool loop, bool destroy) {
			curaswl = snd;
			if (snd != SND.ASWL_NONE) aswl.Play(snd, loop, aswl.Volume, destroy);
		}

		public void AswlFadeIn(SND snd, bool loop, float dur, bool destroy) {
			curaswl = snd;
			if (snd != SND.ASWL_NONE) FadeIn(aswl, snd, loop, dur, destroy);
		}

		public void AswlFadeOutCurrent(float dur, bool forget) {
			if (curaswl != SND.ASWL_NONE) aswl.FadeOut(curaswl, dur, true);
			if (forget) curaswl = SND.ASWL_NONE;
		}

		public void AswlPause(SND snd, bool pause, bool setpaused, bool destroy) {
			Pause(aswl, snd, pause, setpaused, destroy);
		}

		public void AswlStop() {
			if (curaswl != SND.ASWL_NONE) aswl.Stop(curaswl);
			curaswl = SND.ASWL_NONE;
		}

		/************************* Sign-in and links *************************/

		public bool FB_IsLoggedIn() {
			return FB.IsInitialized && FB.IsLoggedIn;
		}

		public void FB_TryLogin(string from) {
			Debug.Log("Sign-in requested from " + from);
			FB.LogInWithReadPermissions(new List<string> { "public_profile" }, OnFBLogin);
		}

		void OnFBLogin(ILoginResult result) {
			if (FB.IsLoggedIn) {
				fbartifactbought = true;	// logging in earns the sign-in artifact
				SaveGame();
				if (CB_FBLoggedIn != null) CB_FBLoggedIn();
				if (cvsmgrStartScreen != null) cvsmgrStartScreen.OnFBLoggedIn();
				if (logintoshare) { logintoshare = false; FB_Share(); }
				if (logintoinvite) { logintoinvite = false; FB_InviteFriends(); }
			} else {
				logintoshare = logintoinvite = false;
				if (CB_FBCancelLogin != null) CB_FBCancelLogin();
			}
		}

		public void FB_LogOut() {
			FB.LogOut();
		}

		public void FB_Share() {
			FB.ShareLink(new System.Uri(shareURL), callback: r => Debug.Log("Share " + (r.Cancelled ? "cancelled" : "done")));
		}

		public void FB_InviteFriends() {
			FB.AppRequest(inviteMessage, callback: r => Debug.Log("Invite " + (r.Cancelled ? "cancelled" : "sent")));
		}

		public void RequestRatingLocalized() {
			Debug.Log("Rating requested (" + LocalizationManager.CurrentLanguageCode + ")");
			Application.OpenURL(ratingURL);
		}

		// redirector address with the MSParams as query
		public string BuildRedirectorURL() {
			List<string> q = new List<string>();
			foreach (KeyValuePair<string, string> p in MSParams)
				q.Add(p.Key + "=" + System.Uri.EscapeDataString(p.Value ?? ""));
			return redirectorURL + "?" + string.Join("&", q);
		}

		/************************* Helpers *************************/

		public DKSpline CreateSpline(Transform target, List<Vector3> points, float totaltime, bool normalize, bool localpos = false, bool autodestroy = false) {
			DKSpline spl = target.gameObject.AddComponent<DKSpline>();
			spl.Init(target, points, totaltime, normalize, localpos, autodestroy);
			return spl;
		}

		// uselocal: the pieces and mice fly in their parent's space (PIECES, Mouse, CLT3_MouseFlying)
		public DKBallistic CreateBallistic(GameObject go, Vector3 src, Vector3 dst, float g, float apexY, bool uselocal = true) {
			DKBallistic dkb = go.AddComponent<DKBallistic>();
			dkb.Init(src, dst, g, apexY, uselocal);
			return dkb;
		}

		// Split-alpha sprites: the alpha image comes from an AlphaTexHolder on the renderer's object
		// and is remembered for its colour texture, so swapped-in frames of that texture get it too.
		public void SetExtAlphaMPBOnSR(SpriteRenderer sr, Material mat = null) {
			if (mat != null) sr.sharedMaterial = mat;
			if (sr.sprite == null) return;
			AlphaTexHolder ath = sr.GetComponent<AlphaTexHolder>();
			if (ath != null && ath.t2dAlpha != null) alphatexs[sr.sprite.texture] = ath.t2dAlpha;
			Texture2D alpha;
			if (!alphatexs.TryGetValue(sr.sprite.texture, out alpha)) return;
			MaterialPropertyBlock mpb = new MaterialPropertyBlock();
			sr.GetPropertyBlock(mpb);
			mpb.SetTexture("_AlphaTex", alpha);
			sr.SetPropertyBlock(mpb);
		}

		public void CheckForTransparentSpriteRenderersInCurrentScene() {
			foreach (SpriteRenderer sr in FindObjectsOfType<SpriteRenderer>()) SetExtAlphaMPBOnSR(sr);
		}

		public void CheckForTransparentSpriteRenderersOnGameObject(GameObject go) {
			foreach (SpriteRenderer sr in go.GetComponentsInChildren<SpriteRenderer>(true)) SetExtAlphaMPBOnSR(sr);
		}

		// pos is a point of the level background (relative to its top left); the dragged container
		// goes over it on the UI camera
		public void SetAPCIPos2ALBG(InvObj io, Vector3 pos) {
			Vector3 w = Level.Instance.ALBG.transform.TransformPoint(pos);
			Vector3 p = camUI.ScreenToWorldPoint(camMain.WorldToScreenPoint(w));
			p.z = io.APCI.position.z;
			io.APCI.position = p;
		}

		public float Floor(float f) {
			return Mathf.Floor(f);
		}
	}
}
