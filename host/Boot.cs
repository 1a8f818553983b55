/*
 * The engine's part of the start: the expansion check (build index 0), the first scene's objects
 * (build index 1) and the StartScreen scene, built by code as the scenes would hold them (the
 * components and references the game's code uses, no art and no layout beyond what the code reads),
 * registered with the stand-in's SceneManager.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using TMPro;
using I2.Loc;
using Game;
using GC = Game.GC;

namespace GameHost
{
    /// <summary>
    /// Static builders for the scenes, registered with SceneManager in Open and run when a scene is
    /// loaded. The only shared state is the cached blank sprite and the prefab container;
    /// BuildFirstScene sets the container before its own BuildPrefabs step uses it through Prefab.
    /// </summary>
    public static class Boot
    {
        /// <summary>
        /// Layer that Make gives to UI objects and their descendants. camUI draws only this layer
        /// and camMain draws every other layer, so an object's layer decides which camera shows it.
        /// </summary>
        public const int UILAYER = 5;
        /// <summary>
        /// Created on first use by Blank and then reused, so every sprite built here shares one
        /// sprite and one texture.
        /// </summary>
        static Sprite blank;
        /// <summary>
        /// Inactive container under the first scene's root, set in BuildFirstScene. Prefab parents
        /// its templates here, so the templates stay inactive in the hierarchy.
        /// </summary>
        static Transform prefabs;

        // Opens the app and runs frames until the start screen is up.
        public static GC Start(string dataDir, string resourcesDir = null)
        {
            // Opening only starts the load of build index 0. The second of frames lets that load,
            // and the loads it triggers, run before the instance is read.
            Open(dataDir, resourcesDir);
            EngineLoop.RunSeconds(1f);
            // Returns whatever GC.Instance holds after those frames.
            return GC.Instance;
        }

        // Resets the engine stand-in, registers the scenes and loads build index 0 (the expansion
        // check, which loads the first scene with GC). Saves go to dataDir; resources come from the
        // game's Resources folder.
        public static void Open(string dataDir, string resourcesDir = null)
        {
            // Reset runs first, so the registrations and the load below start from the reset
            // state.
            EngineLoop.Reset();
            Application.persistentDataPath = dataDir;
            // Both paths name the same folder, so saved files and anything read relative to
            // dataPath resolve there.
            Application.dataPath = dataDir;
            // With no resourcesDir, resources are read from a Resources folder beside the running
            // program's base directory.
            Resources.root = resourcesDir ?? Path.Combine(AppContext.BaseDirectory, "Resources");
            SceneManager.Register("OBBCheck", BuildOBBCheck, 0);
            SceneManager.Register("Boot", BuildFirstScene, 1);
            // Registered without a build index, so it is loaded by its name.
            SceneManager.Register("StartScreen", BuildStartScreen);
            // Loading index 0 runs BuildOBBCheck.
            SceneManager.LoadScene(0);
        }

        /// <summary>
        /// Returns the shared blank sprite, creating it on the first call.
        /// </summary>
        public static Sprite Blank()
        {
            // The rect covers the whole 64x64 texture at 1 pixel per unit with a centred pivot.
            // The sprite therefore spans 64x64 units around its origin, which is the size
            // MakeSprite gives its colliders.
            if (blank == null) blank = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f), 1f);
            return blank;
        }

        /// <summary>
        /// Creates a named object under parent with the given components. ui adds a RectTransform,
        /// and the layer is chosen by the rule below.
        /// </summary>
        public static GameObject Make(string name, Transform parent, bool ui = false, params Type[] comps)
        {
            var go = new GameObject(name);
            // The RectTransform is added before parenting and before any other component, so later
            // code finds it in place of the plain Transform.
            if (ui) go.AddComponent<RectTransform>();
            // With worldPositionStays false the new object keeps its default local values, so it
            // sits at its parent's origin until positioned.
            go.transform.SetParent(parent, false);
            // An object is on UILAYER when it is flagged ui or its parent is on UILAYER; otherwise
            // it is on layer 0. Example: "Sand" is not flagged, but it is made under HG, which was
            // made under the ui-flagged "UI" object. HG therefore gets layer 5, and Sand inherits
            // 5 from HG.
            go.layer = ui || (parent != null && parent.gameObject.layer == UILAYER) ? UILAYER : 0;
            // Components are added after the parent and layer are set. Under the inactive roots
            // built below, their Awake waits until the root is activated.
            foreach (Type t in comps) go.AddComponent(t);
            return go;
        }

        /// <summary>
        /// Adds only T and returns the instance just added.
        /// </summary>
        public static T Make<T>(string name, Transform parent, bool ui = false) where T : Component
        {
            return Make(name, parent, ui, typeof(T)).GetComponent<T>();
        }

        // A sprite with a box collider (clickable in the world or the UI frame).
        public static GameObject MakeSprite(string name, Transform parent, bool collider = false)
        {
            // A sprite is never flagged ui, so its layer comes from its parent alone.
            GameObject go = Make(name, parent, false, typeof(SpriteRenderer));
            go.GetComponent<SpriteRenderer>().sprite = Blank();
            // A 64x64 collider matches the blank sprite's size, so clicks anywhere on the drawn
            // sprite hit it.
            if (collider) go.AddComponent<BoxCollider2D>().size = new Vector2(64, 64);
            return go;
        }

        // A UGUI button calling the handler.
        public static Button MakeButton(string name, Transform parent, UnityAction onclick)
        {
            // Every button gets an Animator. BuildStartScreen gives some of them a controller, and
            // Program.Seen treats an Animator in its Hidden state as not seen.
            GameObject go = Make(name, parent, true, typeof(Image), typeof(Button), typeof(Animator));
            Button b = go.GetComponent<Button>();
            // A null handler leaves the button with no listener.
            if (onclick != null) b.onClick.AddListener(onclick);
            // The label's text is the object's name, so Program.Look lists each button with its
            // name as its text.
            Make<TextMeshProUGUI>("Text", go.transform, true).text = name;
            return b;
        }

        /// <summary>
        /// Creates a template under the inactive container and returns its T. T has to be among
        /// comps; otherwise GetComponent finds nothing and the result is null.
        /// </summary>
        static T Prefab<T>(string name, params Type[] comps) where T : Component
        {
            // The container was made without the ui flag under the layer-0 root, so templates are
            // on layer 0 unless changed afterwards.
            return (T)Make(name, prefabs, false, comps).GetComponent(typeof(T));
        }

        // Build index 0: the expansion file check, its messages and Download button hidden until
        // it needs them.
        static void BuildOBBCheck()
        {
            // The root is deactivated before any component is added, so OBBChecker only wakes at
            // the end, with every field below already set.
            GameObject root = new GameObject("CvsOBBCheck");
            root.SetActive(false);
            // The root is created directly rather than through Make, so its RectTransform and UI
            // layer are set by hand.
            root.AddComponent<RectTransform>();
            root.layer = UILAYER;
            root.AddComponent<Canvas>();
            OBBChecker obb = root.AddComponent<OBBChecker>();
            // Each message text is created hidden. OBBChecker activates the ones it needs.
            TextMeshProUGUI Text(string name)
            {
                TextMeshProUGUI t = Make<TextMeshProUGUI>(name, root.transform, true);
                t.gameObject.SetActive(false);
                return t;
            }
            obb.tmptExternalStorage = Text("tmptExternalStorage");
            obb.tmptExpansionFile = Text("tmptExpansionFile");
            obb.tmptDownloading = Text("tmptDownloading");
            // The button calls OBBChecker's own onFetchClicked, and it starts hidden just like the
            // texts.
            obb.btnDownload = MakeButton("btnDownload", root.transform, obb.onFetchClicked);
            obb.btnDownload.gameObject.SetActive(false);
            // Activating here runs OBBChecker's Awake with all four references set.
            root.SetActive(true);
        }

        // Everything GC and the persistent objects refer to, under one root built inactive so that
        // every field is set before the first Awake (GC's comes first, being on the root).
        static void BuildFirstScene()
        {
            GameObject root = new GameObject("GC");
            root.SetActive(false);
            Transform r = root.transform;
            GC gc = root.AddComponent<GC>();

            gc.camMain = Make<Camera>("Main Camera", r);
            // The MainCamera tag is what Camera.main looks up.
            gc.camMain.gameObject.tag = "MainCamera";
            gc.camUI = Make<Camera>("UI Camera", r);
            foreach (Camera c in new[] { gc.camMain, gc.camUI })
            {
                c.orthographic = true;
                // Both cameras use the same orthographic size, so a world unit and a UI unit cover
                // the same screen size.
                c.orthographicSize = CONSTS.CAMORTSIZEZOOMOUT;
                c.transform.localPosition = new Vector3(0, 0, -10f);     // near the sprites, as code that measures from GC.mposw (z = camera z) needs
                // From z = -10, a far plane of 3000 reaches objects up to z = 2990.
                c.farClipPlane = 3000f;
            }
            // With UILAYER 5, 1 << 5 is 32. camMain's mask has every bit except bit 5, and camUI's
            // mask has only bit 5, so each layer is drawn by exactly one of the two.
            gc.camMain.cullingMask = ~(1 << UILAYER);
            gc.camUI.cullingMask = 1 << UILAYER;
            // Depth 1 is the highest depth set here, so Program.CameraOf would prefer camUI for
            // any layer both cameras drew.
            gc.camUI.depth = 1;

            // AnchorTLG is made without the ui flag under the layer-0 root, so it sits on layer 0.
            // The three anchors after it are flagged ui and sit on UILAYER.
            gc.AnchorTLG = Make("AnchorTLG", r).transform;
            gc.AnchorTLS = Make("AnchorTLS", r, true).transform;
            gc.AnchorBLS = Make("AnchorBLS", r, true).transform;
            gc.AnchorBRS = Make("AnchorBRS", r, true).transform;

            // The container is set here, before BuildPrefabs fills it further down this method.
            prefabs = Make("Prefabs", r).transform;
            prefabs.gameObject.SetActive(false);

            // The "UI" object is flagged ui, so everything built under it, flagged or not, lands
            // on UILAYER.
            Transform ui = Make("UI", r, true).transform;
            // Both frames are built by one builder and differ only in orientation, which decides
            // their button positions.
            gc.MFH = BuildMainFrame("MainFrameH", ui, MainFrame.MFORIENTATION.MFO_HORIZONTAL);
            gc.MFV = BuildMainFrame("MainFrameV", ui, MainFrame.MFORIENTATION.MFO_VERTICAL);

            gc.HG = Make<HourGlass>("HourGlass", ui);
            MakeSprite("Sand", gc.HG.transform);

            gc.ctc = Make<CTC>("CTC", ui);
            // The text and its Fader live on one child, and the next two lines point both
            // references at it. The child starts hidden.
            GameObject ctctext = Make("CTC Text", gc.ctc.transform, false, typeof(TextMeshPro), typeof(Fader));
            ctctext.GetComponent<TextMeshPro>().text = "Tap to continue";
            gc.ctc.tmpt = ctctext.GetComponent<TextMeshPro>();
            gc.ctc.fader = ctctext.GetComponent<Fader>();
            ctctext.SetActive(false);

            // Built with colliders and Clickable, and hidden until game code activates them.
            gc.goSkip = MakeSprite("BtnSkip", ui, true);
            gc.goSkip.AddComponent<Clickable>();
            gc.goSkip.SetActive(false);
            gc.BtnTRExit = MakeSprite("BtnTRExit", ui, true);
            gc.BtnTRExit.AddComponent<Clickable>();
            gc.BtnTRExit.AddComponent<Fader>();
            gc.BtnTRExit.SetActive(false);

            // the map buttons sit apart on the screen's edges (UI units), so each can be clicked
            GameObject MapButton(string name, bool shine, float x, float y)
            {
                GameObject b = MakeSprite(name, ui, true);
                b.transform.localPosition = new Vector3(x, y, 0f);
                b.AddComponent<Clickable>();
                if (shine) MakeSprite("Shine", b.transform).AddComponent<Fader>();
                b.SetActive(false);
                return b;
            }
            gc.BtnMapArrowLeft = MapButton("BtnMapArrowLeft", false, -700f, 0f);
            gc.BtnMapArrowRight = MapButton("BtnMapArrowRight", false, 700f, 0f);
            gc.BtnMapMenu = MapButton("BtnMapMenu", false, -700f, 500f);
            gc.BtnTrophy = MapButton("BtnTrophy", true, 300f, -500f);
            gc.BtnPhotoAlbum = MapButton("BtnPhotoAlbum", true, 450f, -500f);
            gc.BtnPrivateCollection = MapButton("BtnPrivateCollection", true, 600f, -500f);

            // DimGame is made under ui, so it is on UILAYER and drawn by camUI. DimLoc is made
            // under the root, so it is on layer 0 and drawn by camMain, on its own sorting layer
            // at order 100.
            gc.goDimGame = MakeSprite("DimGame", ui);
            gc.faderDimGame = gc.goDimGame.AddComponent<Fader>();
            gc.goDimLoc = MakeSprite("DimLoc", r);
            gc.goDimLoc.GetComponent<SpriteRenderer>().sortingLayerName = "DimLoc";
            gc.goDimLoc.GetComponent<SpriteRenderer>().sortingOrder = 100;
            gc.faderDimLoc = gc.goDimLoc.AddComponent<Fader>();

            BuildAudio(gc, r);
            gc.cvsmgrMainMenu = BuildMainMenu(ui);

            // The arrow's Mover and Fader sit on its sprite child, and that child starts hidden.
            // So does the message, whose Localize shares its object with a TextMeshPro.
            TutorialController tc = Make<TutorialController>("TutorialController", ui);
            tc.arrow = Make<TutorialArrow>("TutorialArrow", tc.transform);
            GameObject arrowsprite = MakeSprite("Arrow", tc.arrow.transform);
            tc.arrow.mover = arrowsprite.AddComponent<Mover>();
            tc.arrow.fader = arrowsprite.AddComponent<Fader>();
            arrowsprite.SetActive(false);
            tc.goMsg = MakeSprite("TutorialMsg", tc.transform);
            tc.locMsg = Make("Text", tc.goMsg.transform, false, typeof(TextMeshPro), typeof(Localize)).GetComponent<Localize>();
            tc.goMsg.SetActive(false);

            BuildPrefabs(gc);
            // The shaders are looked up by name.
            gc.matExtAlpha = new Material(Shader.Find("Sprites/ExtAlpha"));
            gc.matSilhouetteExtAlpha = new Material(Shader.Find("Sprites/SilhouetteExtAlpha"));

            // Activation starts every Awake under the root, with all references above already
            // assigned.
            root.SetActive(true);
        }

        /// <summary>
        /// Builds one frame under ui, with its children placed for the given orientation.
        /// </summary>
        static MainFrame BuildMainFrame(string name, Transform ui, MainFrame.MFORIENTATION mfo)
        {
            MainFrame mf = Make<MainFrame>(name, ui);
            // The orientation is set straight after the component is added. The root is still
            // inactive, so MainFrame's Awake later sees it.
            mf.mfo = mfo;
            mf.goBG = MakeSprite("BG", mf.transform);
            mf.goBG.SetActive(false);
            Transform t = mf.goBG.transform;	// the whole frame shows and hides with its background
            mf.BtnHint = MakeSprite("BtnHint", t, true).AddComponent<HintButton>();
            // The Filler images are flagged ui and children of the button sprites.
            mf.BtnHint.imFiller = Make<Image>("Filler", mf.BtnHint.transform, true);
            mf.BtnHint.imFiller.sprite = Blank();	// the hint starts from its middle
            mf.BtnSkipPuzzle = MakeSprite("BtnSkipPuzzle", t, true).AddComponent<SkipPuzzleButton>();
            mf.BtnSkipPuzzle.imFiller = Make<Image>("Filler", mf.BtnSkipPuzzle.transform, true);
            mf.BtnMenu = MakeSprite("BtnMenu", t, true).AddComponent<MenuButton>();
            mf.srMouse = MakeSprite("Mouse", t).GetComponent<SpriteRenderer>();
            mf.srMouse.gameObject.AddComponent<Fader>();	// the caught mouse fades and scales in
            mf.srMouse.gameObject.AddComponent<Scaler>();
            mf.AIOTF = Make("AIOTF", t).transform;
            mf.AIO = Make("AIO", t).transform;
            mf.AHourglass = Make("AHourglass", t).transform;
            mf.ACLOTF = Make("ACLOTF", t).transform;
            mf.goInvPanel = MakeSprite("InvPanel", t);
            mf.goMouseHole = MakeSprite("MouseHole", t);
            mf.goMouseMeter = MakeSprite("MouseMeter", t);
            mf.tMouseMeterMask = Make("MouseMeterMask", mf.goMouseMeter.transform).transform;
            mf.goVerlauf = MakeSprite("Verlauf", t);
            mf.goBlack = MakeSprite("Black", t);
            // the buttons sit apart in the frame's band (above the bottom centre, or right of the top left)
            // and the inventory starts clear of them, so each can be clicked
            void At(Component c, float hx, float hy, float vx, float vy)
            {
                // Picks the (hx, hy) pair for a horizontal frame and the (vx, vy) pair for a
                // vertical one, with z left at 0. Example: BtnMenu goes to (-720, 160)
                // horizontally and to (45, -40) vertically.
                c.transform.localPosition = mfo == MainFrame.MFORIENTATION.MFO_HORIZONTAL ? new Vector3(hx, hy) : new Vector3(vx, vy);
            }
            At(mf.BtnMenu, -720f, 160f, 45f, -40f);
            At(mf.BtnHint, -720f, 60f, 125f, -40f);
            At(mf.BtnSkipPuzzle, -620f, 110f, 85f, -110f);
            At(mf.AIOTF, -250f, 110f, 85f, -450f);	// objects to find line up leftwards (upwards)
            At(mf.AIO, 100f, 110f, 85f, -600f);		// inventory objects rightwards (downwards)
            At(mf.goMouseHole.transform, -620f, 190f, 85f, -1100f);
            return mf;
        }

        static SoundController Controller(string name, Transform r, AudioMixer mixer, int priority)
        {
            // Each controller gets its own mixer group, named after the controller, on the shared
            // mixer. Its volume starts at 1.
            SoundController sc = Make<SoundController>(name, r);
            sc.amg = new AudioMixerGroup(mixer, name);
            sc.priority = priority;
            sc.Volume = 1f;
            return sc;
        }

        // Sound controllers on one mixer, and SoundDB with a blank one-second clip for every SND.
        static void BuildAudio(GC gc, Transform r)
        {
            gc.mixer = new AudioMixer("Master");
            // The priorities are 128 for SFX, 0 for Music, 64 for Ambience and 96 for Swells.
            gc.sfx = Controller("SFX", r, gc.mixer, 128);
            gc.music = Controller("Music", r, gc.mixer, 0);
            gc.amb = Controller("Ambience", r, gc.mixer, 64);
            gc.aswl = Controller("Swells", r, gc.mixer, 96);
            SoundDB db = Make<SoundDB>("SoundDB", r);
            // Enum.GetNames returns names ordered by underlying value, so the clips are added in
            // that order, one per SND name.
            foreach (string snd in Enum.GetNames(typeof(SND)))
                db.sclips.Add(AudioClip.Create(snd, 44100, 1, 44100, false));
            Make<AAM>("AAM", r);
            Make<TTextureDB>("TTextureDB", r);
        }

        static RectTransform MakePanel(string name, Transform parent)
        {
            // Creates a ui-flagged Image and returns its RectTransform.
            return Make<Image>(name, parent, true).rectTransform;
        }

        static Slider MakeSlider(string name, Transform parent, UnityAction onchange)
        {
            Slider s = Make<Slider>(name, parent, true);
            // The slider's new value is dropped, and the handler is called with no argument.
            s.onValueChanged.AddListener(v => onchange());
            return s;
        }

        // The persistent main menu canvas with its panels, buttons and sliders.
        static CvsManager_MainMenu BuildMainMenu(Transform ui)
        {
            // Made ui under ui, so the menu and all its panels are on UILAYER.
            CvsManager_MainMenu mm = Make<CvsManager_MainMenu>("CvsMainMenu", ui, true);
            Transform t = mm.transform;
            mm.canvas = mm.gameObject.AddComponent<Canvas>();
            mm.pnlMain = MakePanel("pnlMain", t);
            mm.mover = mm.pnlMain.gameObject.AddComponent<Mover>();
            Transform m = mm.pnlMain;
            mm.pnlButtons = MakePanel("pnlButtons", m);
            Transform b = mm.pnlButtons;
            mm.btnHowToPlay = MakeButton("btnHowToPlay", b, mm.OnClickedHowToPlay);
            mm.btnSettings = MakeButton("btnSettings", b, mm.OnClickedSettings);
            mm.btnCredits = MakeButton("btnCredits", b, mm.OnClickedCredits);
            mm.btnMoreStories = MakeButton("btnMoreStories", b, mm.OnClickedMoreStories);
            mm.btnRestore = MakeButton("btnRestore", b, mm.OnClickedRestore);
            mm.btnGoToMap = MakeButton("btnGoToMap", b, mm.OnClickedGoToMap);
            mm.btnFBShare = MakeButton("btnFBShare", b, mm.OnClickedFBShare);
            mm.btnFBInvite = MakeButton("btnFBInvite", b, mm.OnClickedFBInvite);
            mm.btnGoToStartScreen = MakeButton("btnGoToStartScreen", b, mm.OnClickedGoToStartScreen);
            mm.btnResetProgress = MakeButton("btnResetProgress", b, mm.OnClickResetProgress);
            mm.btnClose = MakeButton("btnClose", m, mm.OnClickedClose);
            mm.pnlHowToPlay = MakePanel("pnlHowToPlay", m);
            mm.HTPContent = MakePanel("HTPContent", mm.pnlHowToPlay);
            mm.slHTP = MakeSlider("slHTP", mm.pnlHowToPlay, mm.OnHTPSliderChanged);
            mm.pnlSettings = MakePanel("pnlSettings", m);
            mm.slMusic = MakeSlider("slMusic", mm.pnlSettings, mm.OnMusicSliderChanged);
            mm.slSound = MakeSlider("slSound", mm.pnlSettings, mm.OnSoundSliderChanged);
            mm.pnlCredits = MakePanel("pnlCredits", m);
            RectTransform credits = MakePanel("Credits", mm.pnlCredits);
            // Gives the credits panel a 1000x4000 size, and its Mover is kept as mCredits.
            credits.sizeDelta = new Vector2(1000f, 4000f);
            mm.mCredits = credits.gameObject.AddComponent<Mover>();
            mm.pnlMoreStories = MakePanel("pnlMoreStories", m);
            // Creates ten buttons named btnMSGame00 to btnMSGame09, from the "d2" format.
            for (int g = 0; g < 10; g++)
            {
                // A copy is taken for each pass. The lambda would otherwise capture the single
                // loop variable, and every button would pass 10.
                int game = g;
                MakeButton("btnMSGame" + g.ToString("d2"), mm.pnlMoreStories, () => mm.OnClickedMSGameIcon(game));
            }
            mm.goGameDescription = MakePanel("GameDescription", mm.pnlMoreStories).gameObject;
            Transform d = mm.goGameDescription.transform;
            // Each description text pairs a TextMeshProUGUI with a Localize on one object under
            // GameDescription.
            Localize Text(string name) { return Make(name, d, true, typeof(TextMeshProUGUI), typeof(Localize)).GetComponent<Localize>(); }
            mm.locTitleOutline = Text("TitleOutline");
            mm.locTitle = Text("Title");
            mm.locSubTitleOutline = Text("SubTitleOutline");
            mm.locSubTitle = Text("SubTitle");
            mm.locDescription = Text("Description");
            MakeButton("btnMSGamePlay", d, mm.OnClickedMSGamePlay);
            // the menu slides in from the screen's left: its buttons show once open (x + 626), the
            // sub panels left of them once slid on to a sub panel (x + 1536)
            mm.pnlButtons.localPosition = mm.btnClose.transform.localPosition = new Vector3(-1100f, 0f);
            foreach (RectTransform sub in new[] { mm.pnlHowToPlay, mm.pnlSettings, mm.pnlCredits, mm.pnlMoreStories })
                sub.localPosition = new Vector3(-1900f, 0f);
            return mm;
        }

        // Prefabs live under an inactive container; copies made from them start active.
        static void BuildPrefabs(GC gc)
        {
            // The collider is 180x180, larger than the blank sprite's 64x64.
            InvObj io = Prefab<InvObj>("InvObj", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Mover), typeof(Fader), typeof(InvObj));
            io.GetComponent<BoxCollider2D>().size = new Vector2(180, 180);
            io.sr = io.GetComponent<SpriteRenderer>();
            io.sr.sprite = Blank();
            io.faderBG = io.GetComponent<Fader>();
            io.APCI = Make("APCI", io.transform, false, typeof(Mover)).transform;
            io.APCIUL = Make("APCIUL", io.APCI).transform;
            io.ps = Make<ParticleSystem>("Trail", io.transform);
            io.locNameTag = Make("NameTag", io.transform, false, typeof(TextMeshPro), typeof(Localize)).GetComponent<Localize>();
            // The template was made on layer 0 under the container. This loop moves it and all its
            // children, inactive ones included, to UILAYER.
            foreach (Transform c in io.GetComponentsInChildren<Transform>(true)) c.gameObject.layer = UILAYER;	// in the frame, taken by the UI camera
            gc.refIO = io;

            // Only the root component is kept as a reference. The Piece sprite and the Trail are
            // reached through its children.
            PieceFlying pcf = Prefab<PieceFlying>("PieceFlying", typeof(PieceFlying));
            MakeSprite("Piece", pcf.transform);
            Make<ParticleSystem>("Trail", pcf.transform);
            gc.refPCF = pcf;

            CLOToFind clotf = Prefab<CLOToFind>("CLOToFind", typeof(Mover), typeof(CLOToFind));
            // The BG and Silhouette sprites each sit under their own pivot object, and each
            // carries its own Scaler.
            clotf.srBG = MakeSprite("BG", Make("BGPivot", clotf.transform).transform).GetComponent<SpriteRenderer>();
            clotf.scalerBG = clotf.srBG.gameObject.AddComponent<Scaler>();
            clotf.faderBG = clotf.srBG.gameObject.AddComponent<Fader>();	// CLevel.Start sizes the slots from its sprite
            clotf.srSilh = MakeSprite("Silhouette", Make("SilhPivot", clotf.transform).transform).GetComponent<SpriteRenderer>();
            clotf.scalerSilh = clotf.srSilh.gameObject.AddComponent<Scaler>();
            gc.refCLOTF = clotf;

            // The texts are made inactive under the card's template and handed to its Fader as the
            // objects it fades.
            GameObject ca = Prefab<Fader>("ChapterAnnouncement", typeof(Fader)).gameObject;
            var texts = new System.Collections.Generic.List<GameObject>();
            foreach (string n in new[] { "Chapter Title", "Chapter Subtitle" })
                texts.Add(Make(n, ca.transform, false, typeof(TextMeshPro), typeof(Localize)));
            ca.GetComponent<Fader>().objs = texts.ToArray();	// the card fades its texts
            gc.refChapterAnnouncement = ca;

            // Bare particle-system templates under the inactive container.
            gc.psCLOFlying = Prefab<ParticleSystem>("psCLOFlying", typeof(ParticleSystem));
            gc.psHintMark = Prefab<ParticleSystem>("psHintMark", typeof(ParticleSystem));
            gc.psHintTravel = Prefab<ParticleSystem>("psHintTravel", typeof(ParticleSystem));
        }

        // The StartScreen scene: its canvas with the buttons and their animators, the reset and
        // exit panels, the screen-corner anchors and the language canvas.
        public static void BuildStartScreen()
        {
            // Same pattern as the other roots: built inactive, with the manager's references set
            // before activation.
            GameObject root = new GameObject("CvsStartScreen");
            root.SetActive(false);
            root.AddComponent<RectTransform>();
            root.layer = UILAYER;
            CvsManager_StartScreen ss = root.AddComponent<CvsManager_StartScreen>();
            Transform t = root.transform;
            ss.canvas = root.AddComponent<Canvas>();
            ss.rtBLS = MakePanel("BLS", t);
            ss.rtBRS = MakePanel("BRS", t);
            ss.rtTLS = MakePanel("TLS", t);
            ss.btnPlay = MakeButton("btnPlay", ss.rtBRS, ss.OnClickPlay);
            // Continue calls the same handler as Play.
            ss.btnContinue = MakeButton("btnContinue", ss.rtBRS, ss.OnClickPlay);
            ss.btnMainMenu = MakeButton("btnMainMenu", ss.rtBLS, ss.OnClickMainMenu);
            ss.btnFBLike = MakeButton("btnFBLike", ss.rtBLS, ss.OnClickFBLike);
            ss.btnFBLogOut = MakeButton("btnFBLogOut", ss.rtBLS, ss.OnClickFBLogOut);
            ss.btnSelectLanguage = MakeButton("btnSelectLanguage", ss.rtTLS, ss.OnClickSelectLanguage);
            ss.btnExit = MakeButton("btnExit", ss.rtTLS, ss.OnClickExit);
            // the main buttons pop in and out by their animators' Show, hidden until first shown
            RuntimeAnimatorController pop = new RuntimeAnimatorController().AddState("Hidden").AddState("Shown")
                .AddTransition("Hidden", "Shown", "Show").AddTransition("Shown", "Hidden", "Show", RuntimeAnimatorController.Condition.IfNot);
            // The yes/no panel buttons made below keep their Animators without a controller.
            foreach (Button b in new[] { ss.btnPlay, ss.btnContinue, ss.btnMainMenu, ss.btnFBLike, ss.btnFBLogOut, ss.btnSelectLanguage, ss.btnExit })
                b.GetComponent<Animator>().runtimeAnimatorController = pop;
            // The yes and no buttons hold no field references, only their handlers.
            ss.pnlResetYesNo = Make<Image>("pnlResetYesNo", t, true);
            MakeButton("btnResetYes", ss.pnlResetYesNo.transform, ss.OnClickResetYes);
            MakeButton("btnResetNo", ss.pnlResetYesNo.transform, ss.OnClickResetNo);
            ss.pnlExitYesNo = Make<Image>("pnlExitYesNo", t, true);
            MakeButton("btnExitYes", ss.pnlExitYesNo.transform, ss.OnClickExitYes);
            MakeButton("btnExitNo", ss.pnlExitYesNo.transform, ss.OnClickExitNo);

            // The parent is null at creation, so the ui flag alone puts this canvas on UILAYER.
            // SetParent with false then moves it under the root, keeping its local values.
            GameObject lang = Make("CvsSelectLanguage", null, true, typeof(Canvas), typeof(Mover));
            lang.transform.SetParent(t, false);
            ss.cvsSelectLanguage = lang.GetComponent<Canvas>();
            ss.mCvsSelectLanguage = lang.GetComponent<Mover>();
            // Each lambda captures that iteration's code, because a foreach variable is fresh on
            // every pass. The three buttons therefore pass "en", "es" and "fr".
            foreach (string code in new[] { "en", "es", "fr" })
                MakeButton("btnLang_" + code, lang.transform, () => ss.OnClickLang(code));
            MakeButton("btnCloseLanguage", lang.transform, ss.OnClickCloseLanguage);
            // Iterating a Transform visits only its direct children: the three language buttons
            // and the close button.
            foreach (Transform b in lang.transform) b.localPosition = new Vector3(-1530f, 0f);	// off the screen's left until slid open
            // Activation wakes the manager with every reference set.
            root.SetActive(true);
        }
    }
}
