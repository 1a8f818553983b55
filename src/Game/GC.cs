/*
 * The game controller: one object that lives through every scene load. It boots the game (data
 * folder, saved progress, menus, services, the StartScreen), keeps the state every scene shares
 * (progress, awards, pointer, frame time), saves and loads it, loads scenes behind the dim layer and
 * holds the persistent objects the scenes reach through GC.Instance. Screen, audio, sign-in and the
 * smaller helpers are in GC.ScreenAudioServices.cs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using I2.Loc;

namespace Game
{
	public partial class GC : MonoBehaviour
	{
		public static GC Instance;
		public static float dt;
		public static Vector3 mposw, mposwui;
		public static bool gamepaused;
		public static Material DefaultMaterial;

		// state handed over across scene loads
		public GS nextgs;
		public SS nextss;
		public int nextphase;
		public int phase = -1;

		// progress
		public int curlevel = -2, curchapter, curclevel;
		public int lastcompletedlevel, lastplayedlevel, highestenabledlevel = 1;
		public int lastsolvedwithouthint = -1, lastwondiamond = -1, lastwonhourglass = -1, lastwonmouse = -1;
		public int LEVELSPERCHAPTER = 10;
		public int NUMCHAPTERS = 6;
		public bool gameintrofrommap;
		public float hintmeter, skippuzzlemeter;

		// awards (index = level 0..60, collection level 0..17, photo, trophy, artifact)
		public bool[] mousewon = new bool[61];
		public bool[] solvedwithouthint = new bool[61];
		public bool[] diamondwon = new bool[CONSTS.NUMCLEVELS];
		public bool[] hourglasswon = new bool[CONSTS.NUMCLEVELS];
		public bool[] photowon = new bool[CONSTS.NUMPHOTOS];
		public bool[] photoshown = new bool[CONSTS.NUMPHOTOS];
		public bool[] trophywon = new bool[CONSTS.NUMTROPHIES];
		public bool[] trophyshown = new bool[CONSTS.NUMTROPHIES];
		public bool[] artifactbought = new bool[CONSTS.NUMARTIFACTS];
		public bool[] artifactshown = new bool[CONSTS.NUMARTIFACTS];
		public int diamondsowned;
		public bool fbalbumrevealed, fbartifactbought, fbartifactshown;
		public bool[] mapimgon = new bool[16];
		public bool[] ChaptersUnlocked = new bool[7];	// index = chapter 1..6; set by the purchaser

		// Game data the scenes read. The source holds no values for them; these are the plainest
		// ones that fit every rule that reads them:
		// - three collection levels a chapter, one of each type (1 objects, 2 jigsaw, 3 mice); the
		//   jigsaw awards photo cl/3, one per chapter;
		// - a collection level opens after levels 3, 6 and 9 of its chapter (the first one after
		//   level 3, where the map shows TS_1stCLEVEL);
		// - map picture i also shows once the level whose story turns it on is done;
		//   picture 0 shows from the start;
		// - artifact prices spend exactly the 90 diamonds of the 18 collection levels.
		public int[] CLTYPE = { 1, 2, 3, 1, 2, 3, 1, 2, 3, 1, 2, 3, 1, 2, 3, 1, 2, 3 };
		public int[] CLAVAIL = { 3, 6, 9, 13, 16, 19, 23, 26, 29, 33, 36, 39, 43, 46, 49, 53, 56, 59 };
		public int[] MAPIMGAVAIL = { 0, 4, 5, 14, 16, 19, 25, 24, 29, 31, 32, 36, 41, 47, 56, 58 };
		public List<int> ARTIFACTPRICE = new List<int> { 5, 5, 5, 5, 5, 5, 10, 10, 10, 10, 10, 10 };
		public string[] ARTIFACTNAME = new string[CONSTS.NUMARTIFACTS + 1];	// 12 = the sign-in artifact
		public string[] TROPHYNAME = new string[CONSTS.NUMTROPHIES];

		// pointer and misc
		public bool lmbpressed, lmbisdown;
		public bool blockUI, zoomingallowed;
		public MersenneTwister MT;
		public Purchaser purchaser;
		public Map MapInstance;

		Transform adestroy;
		const string SAVEDIR = "gamedata";

		void Awake() {
			Instance = this;
			DontDestroyOnLoad(gameObject);
			DefaultMaterial = new Material(Shader.Find("Sprites/Default"));
			MT = new MersenneTwister();
			for (int i = 0; i < ARTIFACTNAME.Length; i++) ARTIFACTNAME[i] = "Artifact" + i.ToString("d2");
			for (int i = 0; i < TROPHYNAME.Length; i++) TROPHYNAME[i] = ((TROPHIES)i).ToString();
		}

		// boot: data folder, saved game, sprites, menus, services, then the start screen
		void Start() {
			fileManager.initialize();
			LoadGame();
			SM.GC = this;
			SM.Init();
			music.Volume = CONSTS.MUSICVOLUME;
			SetupScreenStartScreen();
			cvsmgrMainMenu.Init();
			Facebook.Unity.FB.Init();
			purchaser = new Purchaser();
			purchaser.Init();
			// both dim layers set up once; the game starts dark and StartScreen undims it
			goDimLoc.SetActive(true); faderDimLoc.SetTransparent(); goDimLoc.SetActive(false);
			goDimGame.SetActive(true); faderDimGame.SetOpaque();
			LoadScene("StartScreen", false);
		}

		void Update() {
			dt = Time.deltaTime;
			lmbpressed = Input.GetMouseButtonDown(0);
			lmbisdown = Input.GetMouseButton(0);
			UpdateMPosW();
		}

		public Vector3 UpdateMPosW() {
			mposw = camMain.ScreenToWorldPoint(Input.mousePosition);
			mposwui = camUI.ScreenToWorldPoint(Input.mousePosition);
			return mposw;
		}

		public int GetChapter(int level) {
			return level >= 1 ? (level - 1) / 10 + 1 : 0;
		}

		public int GetLevelInChapter(int level) {
			return level >= 1 ? (level - 1) % 10 + 1 : 0;
		}

		/************************* Scenes *************************/

		public void LoadScene(string scene, bool dim = true, float delay = 0f) {
			curchapter = GetChapter(curlevel);
			StartCoroutine(DoLoadScene(scene, dim, delay));
		}

		IEnumerator DoLoadScene(string scene, bool dim, float delay) {
			if (dim) {
				DimGame(dimgameDur);
				while (faderDimGame.fading) yield return null;
			}
			if (delay > 0f) yield return new WaitForSeconds(delay);
			if (adestroy != null) {
				Destroy(adestroy.gameObject);
				adestroy = null;
			}
			sfx.Purge();
			gamepaused = false;
			SceneManager.LoadScene(scene);
			dimgameDur = CONSTS.THEFADEDUR;
			// the load takes effect at the end of this frame
			yield return null;
			while (SceneManager.GetActiveScene().name != scene) yield return null;
			phase = nextphase;
			// the screen stays dark: each scene undims itself, except these two
			if (scene == "StartScreen") SetupStartScreen();
			else if (scene == "GameIntro") StartCoroutine(GameIntro());
		}

		// Every load of StartScreen: set up its canvases and the menu, start the music and show it.
		void SetupStartScreen() {
			cvsmgrStartScreen = FindObjectOfType<CvsManager_StartScreen>();
			SetupScreenStartScreen();
			cvsmgrMainMenu.SetupForStartScreen();
			cvsmgrStartScreen.Init();
			cvsmgrStartScreen.UpdateCanvasAnchors();
			if (curmusic != SND.MUS_GAME) MusicFadeIn(SND.MUS_GAME, true, CONSTS.MUSFADEDUR, false);
			UnDimGame();
			cvsmgrStartScreen.ShowMainButtons();
		}

		// The GameIntro scene has no script: show it until the player taps.
		IEnumerator GameIntro() {
			UnDimGame();
			while (faderDimGame.fading) yield return null;
			while (!lmbpressed) yield return null;
			if (gameintrofrommap) {
				LoadScene("Map");
			} else {
				curlevel = 0; curchapter = 0;
				nextgs = GS.GS_PLAYING; nextphase = 0;
				LoadScene("Level00");
			}
		}

		// Parent for scene roots parked on persistent anchors; destroyed on the next scene load.
		public Transform GetADestroy() {
			if (adestroy == null) {
				adestroy = new GameObject("ADestroy").transform;
				DontDestroyOnLoad(adestroy.gameObject);
			}
			return adestroy;
		}

		// b is SetParent's worldPositionStays: by default the root keeps its local place under the
		// anchor, so it follows the screen anchoring (CLevel's ACLOTF must sit on MF.ACLOTF).
		public void ChildToIndestructibleTransform(GameObject go, Transform anchor, bool b = false) {
			go.transform.SetParent(anchor, b);
		}

		/************************* Save and load *************************/

		public void SaveGame() {
			XmlDocument doc = new XmlDocument();
			doc.AppendChild(doc.CreateElement("GameSave"));
			Put(doc, "curlevel", curlevel);
			Put(doc, "lastcompletedlevel", lastcompletedlevel);
			Put(doc, "lastplayedlevel", lastplayedlevel);
			Put(doc, "highestenabledlevel", highestenabledlevel);
			Put(doc, "lastwonmouse", lastwonmouse);
			Put(doc, "lastsolvedwithouthint", lastsolvedwithouthint);
			Put(doc, "lastwondiamond", lastwondiamond);
			Put(doc, "lastwonhourglass", lastwonhourglass);
			Put(doc, "mousewon", mousewon);
			Put(doc, "solvedwithouthint", solvedwithouthint);
			Put(doc, "diamondwon", diamondwon);
			Put(doc, "hourglasswon", hourglasswon);
			Put(doc, "photowon", photowon);
			Put(doc, "photoshown", photoshown);
			Put(doc, "fbalbumrevealed", fbalbumrevealed);
			Put(doc, "trophywon", trophywon);
			Put(doc, "trophyshown", trophyshown);
			Put(doc, "artifactbought", artifactbought);
			Put(doc, "artifactshown", artifactshown);
			Put(doc, "diamondsowned", diamondsowned);
			Put(doc, "fbartifactbought", fbartifactbought);
			Put(doc, "fbartifactshown", fbartifactshown);
			Put(doc, "mapimgon", mapimgon);
			Put(doc, "ChaptersUnlocked", ChaptersUnlocked);
			Put(doc, "hintmeter", hintmeter.ToString(CultureInfo.InvariantCulture));
			Put(doc, "musvolume", musvolume.ToString(CultureInfo.InvariantCulture));
			Put(doc, "sfxvolume", sfxvolume.ToString(CultureInfo.InvariantCulture));
			Put(doc, "ambvolume", ambvolume.ToString(CultureInfo.InvariantCulture));
			Put(doc, "language", LocalizationManager.CurrentLanguageCode);
			Put(doc, "tutorial", TutorialController.Instance.stagedone);
			fileManager.createXMLFile(fileManager.docPath, SAVEDIR, "gamesave", "xml", doc.OuterXml, "plaintext");
		}

		// Reads gamesave.xml; without it (fresh install, reset) the game starts new.
		public void LoadGame() {
			curlevel = -2; lastcompletedlevel = 0; lastplayedlevel = 0; highestenabledlevel = 1;
			lastwonmouse = lastsolvedwithouthint = lastwondiamond = lastwonhourglass = -1;
			bool[][] flags = { mousewon, solvedwithouthint, diamondwon, hourglasswon, photowon, photoshown, trophywon, trophyshown, artifactbought, artifactshown, mapimgon, ChaptersUnlocked };
			foreach (bool[] f in flags) System.Array.Clear(f, 0, f.Length);
			ChaptersUnlocked[1] = true;
			diamondsowned = 0;
			fbalbumrevealed = fbartifactbought = fbartifactshown = false;
			hintmeter = 0f;
			musvolume = sfxvolume = ambvolume = 1f;
			string lang = "";
			bool[] tut = TutorialController.Instance.stagedone;
			System.Array.Clear(tut, 0, tut.Length);

			XmlElement root = fileManager.loadXMLFile(fileManager.docPath, SAVEDIR, "gamesave", "xml", "plaintext").DocumentElement;
			if (root != null) {
				curlevel = Get(root, "curlevel", curlevel);
				lastcompletedlevel = Get(root, "lastcompletedlevel", lastcompletedlevel);
				lastplayedlevel = Get(root, "lastplayedlevel", lastplayedlevel);
				highestenabledlevel = Get(root, "highestenabledlevel", highestenabledlevel);
				lastwonmouse = Get(root, "lastwonmouse", lastwonmouse);
				lastsolvedwithouthint = Get(root, "lastsolvedwithouthint", lastsolvedwithouthint);
				lastwondiamond = Get(root, "lastwondiamond", lastwondiamond);
				lastwonhourglass = Get(root, "lastwonhourglass", lastwonhourglass);
				Get(root, "mousewon", mousewon);
				Get(root, "solvedwithouthint", solvedwithouthint);
				Get(root, "diamondwon", diamondwon);
				Get(root, "hourglasswon", hourglasswon);
				Get(root, "photowon", photowon);
				Get(root, "photoshown", photoshown);
				fbalbumrevealed = Get(root, "fbalbumrevealed", 0) == 1;
				Get(root, "trophywon", trophywon);
				Get(root, "trophyshown", trophyshown);
				Get(root, "artifactbought", artifactbought);
				Get(root, "artifactshown", artifactshown);
				diamondsowned = Get(root, "diamondsowned", 0);
				fbartifactbought = Get(root, "fbartifactbought", 0) == 1;
				fbartifactshown = Get(root, "fbartifactshown", 0) == 1;
				Get(root, "mapimgon", mapimgon);
				Get(root, "ChaptersUnlocked", ChaptersUnlocked);
				hintmeter = GetF(root, "hintmeter", hintmeter);
				musvolume = GetF(root, "musvolume", musvolume);
				sfxvolume = GetF(root, "sfxvolume", sfxvolume);
				ambvolume = GetF(root, "ambvolume", ambvolume);
				XmlNode n = root.SelectSingleNode("language");
				if (n != null) lang = n.InnerText;
				Get(root, "tutorial", tut);
			}
			curchapter = GetChapter(curlevel);
			if (lang != "") LocalizationManager.CurrentLanguageCode = lang;
			// the music slider drives both music and ambience
			SetMixerGroupVolume("musvol", musvolume);
			SetMixerGroupVolume("ambvol", musvolume);
			SetMixerGroupVolume("sfxvol", sfxvolume);
		}

		// true when levelsave.xml holds the state of curlevel
		public bool CheckLevelState() {
			if (!fileManager.checkFile(fileManager.docPath, SAVEDIR + "/levelsave.xml")) return false;
			XmlDocument doc = fileManager.loadXMLFile(fileManager.docPath, SAVEDIR, "levelsave", "xml", "plaintext");
			XmlElement ld = doc.SelectSingleNode("LevelSave/LevelData") as XmlElement;
			int id;
			return ld != null && int.TryParse(ld.GetAttribute("ID"), out id) && id == curlevel;
		}

		void Put(XmlDocument doc, string name, string value) {
			doc.DocumentElement.AppendChild(fileManager.createXMLElement(doc, name, value));
		}

		void Put(XmlDocument doc, string name, int value) { Put(doc, name, value.ToString()); }

		void Put(XmlDocument doc, string name, bool value) { Put(doc, name, value ? "1" : "0"); }

		// a flag array as a row of 0 and 1
		void Put(XmlDocument doc, string name, bool[] flags) {
			char[] c = new char[flags.Length];
			for (int i = 0; i < flags.Length; i++) c[i] = flags[i] ? '1' : '0';
			Put(doc, name, new string(c));
		}

		int Get(XmlElement root, string name, int def) {
			XmlNode n = root.SelectSingleNode(name);
			int v;
			return n != null && int.TryParse(n.InnerText, out v) ? v : def;
		}

		float GetF(XmlElement root, string name, float def) {
			XmlNode n = root.SelectSingleNode(name);
			float v;
			return n != null && float.TryParse(n.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : def;
		}

		void Get(XmlElement root, string name, bool[] flags) {
			XmlNode n = root.SelectSingleNode(name);
			if (n == null) return;
			string s = n.InnerText;
			for (int i = 0; i < flags.Length && i < s.Length; i++) flags[i] = s[i] == '1';
		}

		/************************* Rewards and analytics *************************/

		public void UnlockAchievement(TROPHIES trophy) {
			trophywon[(int)trophy] = true;
			SaveGame();
			Debug.Log("Achievement unlocked: " + trophy);
		}

		void Track(string ev, params string[] kv) {
			Debug.Log("Track " + ev + (kv.Length > 0 ? ": " + string.Join(", ", kv) : ""));
		}

		public void Track_level_started(string level) { Track("level_started", "level=" + level); }
		public void Track_level_played(string level, string mousewon, string hintsused) { Track("level_played", "level=" + level, "mousewon=" + mousewon, "hintsused=" + hintsused); }
		public void Track_level_quit(string level) { Track("level_quit", "level=" + level); }
		public void Track_clevel_started(string clevel) { Track("clevel_started", "clevel=" + clevel); }
		public void Track_clevel_played(string clevel, string hgwon) { Track("clevel_played", "clevel=" + clevel, "hgwon=" + hgwon); }
		public void Track_clevel_quit(string clevel) { Track("clevel_quit", "clevel=" + clevel); }
		public void Track_story_completed(string level, string when) { Track("story_completed", "level=" + level, "when=" + when); }
		public void Track_story_skipped(string level, string when) { Track("story_skipped", "level=" + level, "when=" + when); }
		public void Track_photobook_read(string page) { Track("photobook_read", "page=" + page); }
		public void Track_achievement_read(string name) { Track("achievement_read", "name=" + name); }
		public void Track_metagame_purchase(string name) { Track("metagame_purchase", "name=" + name); }
		public void Track_metagame_read(string name) { Track("metagame_read", "name=" + name); }
		public void Track_more_games_clicked() { Track("more_games_clicked"); }
		public void Track_more_games_game_clicked(string subject) { Track("more_games_game_clicked", "subject=" + subject); }
		public void Track_more_games_game_play(string subject) { Track("more_games_game_play", "subject=" + subject); }
	}
}
