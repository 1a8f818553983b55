/*
 * The mini-games' part of the shared helper: for each mini-game, the objects its inspector fields
 * hold and the level objects (close-ups, images, details, inventory) its rule reads, added to a
 * LevelNN fixture scene (Fixture.Level.cs); and small checks the mini-game tests share.
 */
using System;
using UnityEngine;
using TMPro;
using I2.Loc;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Controllers;
using Xunit;

namespace Game.Tests
{
    public static partial class Fixture
    {
        // ---- shared checks ----

        // The term of the level message last shown.
        public static string MsgTerm() { return Game.Level.Instance.msg.locSpeechBubble.Term; }

        // Runs until the level is complete: its outro loads and lastcompletedlevel is saved.
        public static void LevelDone(int level, float maxSeconds = 30f)
        {
            Assert.True(Until(() => SceneName == "LevelOutro" + level.ToString("d2"), maxSeconds), "no outro, scene " + SceneName);
            NoErrors();
            Assert.Equal(level, Restart().lastcompletedlevel);
        }

        // Lets the level write levelsave.xml, then reopens the game and enters the level again.
        public static Level Reenter(int level, Action<LevelScene> build)
        {
            Assert.True(Until(() => !Game.Level.Instance.dosave && Game.Level.Instance.saveblockcnt == 0 && !GC.Instance.blockUI));
            NoErrors();
            Restart();
            return StartLevel(level, build);
        }

        // ---- small builders ----

        public static LocImg ZImg(this LevelScene ls, Zoom z, string id, bool on = true)
        {
            LocImg li = ls.LocImg(id, z.ALI.transform);
            li.sr = li.GetComponent<SpriteRenderer>();
            li.fader = li.GetComponent<Fader>();
            li.gameObject.SetActive(on);
            return li;
        }

        public static LocImg LImg(this LevelScene ls, string id, bool on = true)
        {
            LocImg li = ls.LocImg(id);
            li.sr = li.GetComponent<SpriteRenderer>();
            li.fader = li.GetComponent<Fader>();
            li.gameObject.SetActive(on);
            return li;
        }

        // An inventory object owned from the start (built by the level from its object to find).
        public static void Own(this LevelScene ls, string id)
        {
            ls.ObjectToFind(id, 1).found = true;
        }

        public static T[] MgMany<T>(string name, int n, Transform parent, bool collider = false) where T : Component
        {
            var a = new T[n];
            for (int i = 0; i < n; i++)
            {
                GameObject go = SpriteGo(name + i.ToString("d2"), parent, collider);
                a[i] = go.GetComponent<T>() ?? go.AddComponent<T>();
            }
            return a;
        }

        static GameObject[] MgGos(string name, int n, Transform parent)
        {
            var a = new GameObject[n];
            for (int i = 0; i < n; i++) a[i] = SpriteGo(name + i, parent);
            return a;
        }

        static TextMeshPro MgText(string name, Transform parent) { return Go<TextMeshPro>(name, parent); }

        // A location animation LA_<id> whose Default state ends after len seconds.
        public static LocAnim LocAnim(Transform parent, string id, float len = 0.5f)
        {
            GameObject go = SpriteGo("LA_" + id, parent);
            LocAnim la = go.AddComponent<LocAnim>();
            la.sr = go.GetComponent<SpriteRenderer>();
            la.fader = go.AddComponent<Fader>();
            la.ator = go.AddComponent<Animator>();
            la.ator.runtimeAnimatorController = new RuntimeAnimatorController().AddState("Stopped").AddState("Default", len, "Stopped");
            return la;
        }

        // ---- L02 keypad: the KEYPAD close-up with its lights, the three paintings that can show
        // the BLACKLIGHT code, and the office door ----
        public static MG_L02_KEYPAD Keypad(LevelScene ls)
        {
            Zoom z = ls.Zoom("KEYPAD", null);
            ls.ZImg(z, "GREENLIGHT", false);
            ls.ZImg(z, "REDLIGHT", false);
            for (int i = 1; i <= 3; i++) ls.ZImg(ls.Zoom("PAINTING" + i, null), "BLACKLIGHT", false);
            ls.LImg("OFFICEDOOR");
            var mg = ls.MiniGame<MG_L02_KEYPAD>("KEYPAD");
            mg.tmptDisplay = MgText("Display", mg.transform);
            return mg;
        }

        // ---- L03 trapdoor: the TRAPDOOR close-up (dark until the drapes open, its PAD and the
        // KEY piece under it), the drapes, and the template button the game clones ----
        public static MG_L03_TRAPDOOR Trapdoor(LevelScene ls)
        {
            for (int i = 0; i < 3; i++) ls.LImg("DRAPES" + i, false);
            Zoom z = ls.Zoom("TRAPDOOR", ls.LocDet("TRAPDOOR", new Vector3(300, -300)));
            ls.ZImg(z, "DARK");
            for (int i = 0; i < 3; i++) ls.ZImg(z, "SHADOW" + i, false);
            ls.ZImg(z, "PAD").gameObject.AddComponent<Mover>();
            ls.Piece("KEY", 0, new Vector3(100, -100), z.APCH.transform).gameObject.SetActive(false);
            var mg = ls.MiniGame<MG_L03_TRAPDOOR>("TRAPDOOR");
            mg.AButtons = Go("AButtons", z.transform).transform;
            mg.AButtons.localPosition = new Vector3(-300, 300);
            mg.clButton00 = SpriteGo("Button00", mg.AButtons, true).AddComponent<Clickable>();
            return mg;
        }

        // ---- L14 portrait: the four selection panels and the drawn faces, hairs and eyes ----
        public static MG_L14_PORTRAIT Portrait(LevelScene ls)
        {
            var mg = ls.MiniGame<MG_L14_PORTRAIT>("PORTRAIT");
            Transform t = mg.transform;
            mg.goFaceSelection = Go("FaceSelection", t);
            mg.goHairSelection = Go("HairSelection", t);
            mg.goHairColorSelection = Go("HairColorSelection", t);
            mg.goEyesSelection = Go("EyesSelection", t);
            mg.goFace = MgGos("Face", 3, t);
            mg.goHair = MgGos("Hair", 12, t);
            mg.goEyes = MgGos("Eyes", 4, t);
            return mg;
        }

        // ---- L17 terminal: the TERMINAL close-up with the card slot, the travel card (owned or
        // already used) and the terminal's keys and texts ----
        public static MG_L17_TERMINAL Terminal(LevelScene ls, bool card)
        {
            Zoom z = ls.Zoom("TERMINAL", ls.LocDet("TERMINAL", new Vector3(300, -300)));
            ls.ZImg(z, "TRAVELCARD", false).gameObject.AddComponent<Mover>();
            ls.LocDet("CARDSLOT", new Vector3(100, -100), z.ALD.transform);
            if (card) ls.Own("TRAVELCARD");
            var mg = ls.MiniGame<MG_L17_TERMINAL>("TERMINAL");
            Transform t = mg.transform;
            mg.clButton = MgMany<Clickable>("Key", 10, t);
            mg.tmptSwipe = MgText("Swipe", t); mg.tmptMB = MgText("MB", t); mg.tmptEnterPIN = MgText("EnterPIN", t);
            mg.tmptPIN = MgText("PIN", t); mg.tmptERROR = MgText("ERROR", t); mg.tmptData = MgText("Data", t);
            return mg;
        }

        // A roller (J112) named as the level finds it, turned by dragging around its target.
        public static Roller RollerGo(string name, Vector3 pos)
        {
            Roller r = new GameObject(name).AddComponent<Roller>();
            r.trTarget = SpriteGo("Target", r.transform).transform;
            r.trTarget.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(300, 300);
            r.transform.position = pos;
            return r;
        }

        // Presses on the roller's target and drags the pointer round it (clockwise or not) for
        // the given turns, then releases.
        public static void Wind(Roller r, float turns, bool cw)
        {
            Camera cam = GC.Instance.camMain;
            Vector3 c = r.trTarget.position;
            int n = (int)(turns * 24) + 2;
            Vector3 p = c + new Vector3(30, 0);
            UnityEngine.Input.SetPointer(cam.WorldToScreenPoint(p), true);
            EngineLoop.Frame();
            for (int i = 0; i <= n; i++)
            {
                float a = (cw ? -1 : 1) * i * Mathf.PI / 12f;
                p = c + new Vector3(Mathf.Cos(a), Mathf.Sin(a)) * 100f;
                UnityEngine.Input.SetPointer(cam.WorldToScreenPoint(p), true);
                EngineLoop.Frame();
            }
            UnityEngine.Input.SetPointer(cam.WorldToScreenPoint(p), false);
            EngineLoop.Frame();
        }

        // ---- L20 balloons: the BALLOON close-up's 15 stages per balloon, the placed balloons
        // and the two balloons in the inventory, and the hands' animator ----
        public static MG_L20_BALLOONS Balloons(LevelScene ls)
        {
            Zoom z = ls.Zoom("BALLOON", null);
            for (int b = 0; b < 2; b++)
            {
                for (int i = 0; i < 15; i++) ls.ZImg(z, "MG_L20_Balloon" + b + "_" + i.ToString("d2"), false);
                ls.LImg("BALLOON" + b, false);
                ls.Own("BALLOON" + b);
            }
            ls.LocDet("BALLOONSPOT", new Vector3(300, -300));
            var mg = ls.MiniGame<MG_L20_BALLOONS>("BALLOONS");
            mg.ator = mg.gameObject.AddComponent<Animator>();
            mg.ator.runtimeAnimatorController = new RuntimeAnimatorController().AddState("Idle").AddState("Shuffle", 1f, "Idle")
                .AddTransition("Idle", "Shuffle", "Balloon", RuntimeAnimatorController.Condition.Greater, -0.5f);
            mg.ator.SetInteger("Balloon", -1);
            mg.AS = mg.gameObject.AddComponent<AudioSource>();
            return mg;
        }

        // ---- L22 frogs: the FROGS close-up, six frogs and their places on the seven stones ----
        public static MG_L22_FROGS Frogs(LevelScene ls)
        {
            Zoom z = ls.Zoom("FROGS", null);
            var mg = ls.MiniGame<MG_L22_FROGS>("FROGS");
            mg.atorFrog = MgMany<Animator>("Frog", 6, z.transform);
            mg.Frogs0Pos = new Transform[7];
            mg.Frogs1Pos = new Transform[7];
            for (int p = 0; p < 7; p++)
            {
                (mg.Frogs0Pos[p] = Go("Pos0_" + p, z.transform).transform).localPosition = new Vector3(100 * p, 0);
                (mg.Frogs1Pos[p] = Go("Pos1_" + p, z.transform).transform).localPosition = new Vector3(100 * p, 10);
            }
            return mg;
        }

        // ---- L23 levers: the two eye close-ups with three levers each, the keyhole lid and the
        // secret door's animation ----
        public static MG_L23_LEVERS Levers(LevelScene ls)
        {
            Zoom left = ls.Zoom("LEFTEYE", null), right = ls.Zoom("RIGHTEYE", null);
            ls.LImg("KEYHOLELIDCLOSED");
            LocAnim(ls.AANIM, "SecretDoor");
            var mg = ls.MiniGame<MG_L23_LEVERS>("LEVERS");
            mg.clLevers = new Clickable[6];
            for (int i = 0; i < 6; i++)
            {
                GameObject go = SpriteGo("Lever" + i, (i < 3 ? right : left).transform, true);
                go.AddComponent<Mover>();
                mg.clLevers[i] = go.AddComponent<Clickable>();
            }
            return mg;
        }

        // ---- L32 door: the DOOR close-up with the levers placed (levers 0-2; lever 3 still in
        // the inventory) and their covers, the four bars and the ship door ----
        public static MG_L32_DOOR Door(LevelScene ls)
        {
            Zoom z = ls.Zoom("DOOR", null);
            ls.LocDet("DOOR", new Vector3(0, 0), z.ALD.transform);
            for (int i = 0; i < 4; i++)
            {
                ls.ZImg(z, "LEVER" + i, i < 3);
                ls.LImg("LEVER" + i + "COVER", i == 3);
            }
            ls.Own("LEVER3");
            ls.LImg("CLOSEDSHIPDOOR");
            var mg = ls.MiniGame<MG_L32_DOOR>("DOOR");
            mg.z = z;
            mg.c2dLever = new Collider2D[4];
            mg.rLever = new Rotator[4];
            mg.mBar = new Mover[4];
            for (int i = 0; i < 4; i++)
            {
                GameObject lever = SpriteGo("Lever" + i, z.transform, true);
                mg.c2dLever[i] = lever.GetComponent<Collider2D>();
                mg.rLever[i] = lever.AddComponent<Rotator>();
                mg.mBar[i] = SpriteGo("Bar" + i, z.transform).AddComponent<Mover>();
            }
            return mg;
        }

        static Sprite MgSprite(string name)
        {
            Sprite sp = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f), 1f);
            sp.name = name;
            return sp;
        }

        // ---- L34 red box: the crate on its chains lifted by ROLLER_HANDLE at HANDLEPLACE (the
        // handle and hook in place), the paper under it, the REDBOX close-up, the keypad's texts ----
        public static MG_L34_REDBOX RedBox(LevelScene ls)
        {
            ls.LocDet("HANDLEPLACE", new Vector3(300, -300));
            ls.LocDet("PAPER", new Vector3(-300, -300));
            ls.LImg("HANDLE");
            ls.LImg("HOOKONCRATEMASK", false);
            ls.LImg("LIFTINGCRATE");
            ls.LImg("PAPERUNDERCRATE").gameObject.AddComponent<Mover>();
            ls.LImg("PAPERONBOX", false).transform.localPosition = new Vector3(200, 0);
            ls.LImg("CLOSEDBOX");
            foreach (string c in new[] { "CHAIN_LEFT0", "CHAIN_TOP0", "CHAIN_RIGHT0" })
                ls.SpecialImg<SpecialImg>(c).transform.localPosition = new Vector3(50, 50);
            ls.ZImg(ls.Zoom("REDBOX", null), "MG_L34_PAPER", false);
            RollerGo("ROLLER_HANDLE", new Vector3(-400, 200));
            var mg = ls.MiniGame<MG_L34_REDBOX>("REDBOX");
            mg.tmptDisplay = MgText("Display", mg.transform);
            mg.tmptError = MgText("Error", mg.transform);
            mg.tmptError.gameObject.SetActive(false);
            return mg;
        }

        // ---- L41 differences: the two paintings to find (one piece each), the montage, the mice
        // container, and n pairs of differences with their marks ----
        public static MG_L41_DIFFERENCES Differences(LevelScene ls, int n = 4)
        {
            for (int p = 0; p < 2; p++)
            {
                ls.ObjectToFind("PAINTING" + p, 1);
                ls.Piece("PAINTING" + p, 0, new Vector3(-300 + 600 * p, 300));
            }
            ls.SpecialImg<Montage>("MGL41_BG").gameObject.SetActive(false);
            if (ls.AMICE == null) ls.AMICE = Go("AMICE", ls.root.transform).transform;
            ls.level.AMICE = ls.AMICE.gameObject;        // set in the scene, as Level's inspector field
            var mg = ls.MiniGame<MG_L41_DIFFERENCES>("DIFFERENCES");
            mg.Diffs = MgMany<Clickable>("Diff", 2 * n, mg.transform, true);
            mg.srMarks = MgMany<SpriteRenderer>("Mark", n, mg.transform);
            foreach (SpriteRenderer m in mg.srMarks) m.gameObject.AddComponent<Fader>();
            return mg;
        }

        // ---- L42 pipes: the BALLOONBASKET close-up where the four pipes go, and 25 pipe tiles ----
        public static MG_L42_PIPES Pipes(LevelScene ls)
        {
            Zoom z = ls.Zoom("BALLOONBASKET", null);
            ls.LocDet("PIPESPLACE", new Vector3(0, 0), z.ALD.transform);
            for (int i = 0; i < 4; i++) ls.Own("PIPES" + i);
            var mg = ls.MiniGame<MG_L42_PIPES>("PIPES");
            mg.refspPipe = new[] { MgSprite("Straight"), MgSprite("Bend") };
            mg.APIPES = Go("APIPES", z.transform);
            mg.PipeRefs = MgMany<Clickable>("Pipe", 25, mg.APIPES.transform, true);
            foreach (Clickable c in mg.PipeRefs) c.gameObject.AddComponent<Rotator>();
            return mg;
        }

        // ---- L54 engine: the ENGINE close-up, the PLANE close-up whose manual page 1 hides the
        // pattern until read, the details that open them, and nine switches with lights ----
        public static MG_L54_ENGINE Engine(LevelScene ls)
        {
            Zoom engine = ls.Zoom("ENGINE", ls.LocDet("ZENGINE", new Vector3(300, -300)));
            ls.ZImg(ls.Zoom("PLANE", ls.LocDet("ZPLANE", new Vector3(-300, -300))), "PAGE1");
            var mg = ls.MiniGame<MG_L54_ENGINE>("ENGINE");
            mg.spSwitchOn = MgSprite("On");
            mg.spSwitchOff = MgSprite("Off");
            mg.clSwitches = MgMany<Clickable>("Sw", 9, engine.transform, true);
            mg.srLights = MgMany<SpriteRenderer>("Light", 9, engine.transform);
            return mg;
        }

        // ---- L57 rings: the LOCK close-up with rings 0 and 1 placed and ring 2 (LOCK2) still in
        // the inventory, the door, and the three ring images ----
        public static MG_L57_RINGS Rings(LevelScene ls)
        {
            Zoom z = ls.Zoom("LOCK", null);
            ls.LocDet("RINGPLACE", new Vector3(0, 0), z.ALD.transform);
            for (int i = 0; i < 3; i++) ls.ZImg(z, "RING" + i, i < 2);
            ls.Own("LOCK2");
            ls.LImg("RINGSINPLACE", false);
            ls.LImg("CLOSEDDOOR");
            var mg = ls.MiniGame<MG_L57_RINGS>("RINGS");
            mg.srRings = MgMany<SpriteRenderer>("Ring", 3, z.transform);
            foreach (SpriteRenderer r in mg.srRings) { r.gameObject.AddComponent<Fader>(); r.gameObject.AddComponent<Rotator>(); }
            return mg;
        }

        // ---- L58 phonograph: the PHONOGRAPH close-up with the dial and crank (details ZDIAL and
        // ZCRANK, images DIAL and CRANK), ROLLER_CRANK, the speaker, the record's sound, the glass
        // and Kate ----
        public static MG_L58_PHONOGRAPH Phonograph(LevelScene ls)
        {
            Zoom z = ls.Zoom("PHONOGRAPH", null);
            ls.LocDet("ZDIAL", new Vector3(-200, 0), z.ALD.transform);
            ls.LocDet("ZCRANK", new Vector3(200, 0), z.ALD.transform);
            RollerGo("ROLLER_CRANK", new Vector3(-400, 200));
            foreach (string li in new[] { "CRACKEDGLASS", "BROKENGLASS", "KATEFREE" }) ls.LImg(li, false);
            ls.LImg("FRONTGLASS");
            ls.LImg("KATECAPTIVE");
            var mg = ls.MiniGame<MG_L58_PHONOGRAPH>("PHONOGRAPH");
            mg.liDial = ls.ZImg(z, "DIAL");
            mg.liDial.gameObject.AddComponent<Rotator>();
            mg.liCrank = ls.ZImg(z, "CRANK");
            mg.liCrank.gameObject.AddComponent<Rotator>();
            mg.laSpeaker = LocAnim(z.AANIM.transform, "SPEAKER");
            AudioSource a = mg.gameObject.AddComponent<AudioSource>();
            a.playOnAwake = false;
            a.clip = AudioClip.Create("Record", 44100, 1, 44100, false);
            return mg;
        }

        // ---- L10 phone: the PHONE close-up's number wheel, the painting found with the metal
        // detector (its lamp, the DETECTOR in the inventory, the PAINTING detail and image), the
        // wall details, and the detector's beep ----
        public static MG_L10_PHONE Phone(LevelScene ls)
        {
            ls.ZImg(ls.Zoom("PHONE", null), "NUMBERWHEEL").gameObject.AddComponent<Rotator>();
            ls.LImg("BROKENWALL", false);
            ls.LImg("EMPTYWALL", false);
            LocImg painting = ls.LImg("PAINTING");
            painting.gameObject.AddComponent<Mover>();
            painting.gameObject.AddComponent<Rotator>();
            ls.LocDet("PAINTING", new Vector3(400, -200)).gameObject.SetActive(false);
            ls.LocDet("MARKEDWALL", new Vector3(400, -200)).gameObject.SetActive(false);
            ls.SpecialImg<SpecialImg>("DETECTORLAMP").GetComponent<SpriteRenderer>().enabled = false;
            ls.Own("DETECTOR");
            var mg = ls.MiniGame<MG_L10_PHONE>("PHONE");
            AudioSource a = mg.gameObject.AddComponent<AudioSource>();
            a.playOnAwake = false;
            a.clip = AudioClip.Create("Beep", 4410, 1, 44100, false);
            return mg;
        }

        // Presses the pointer over from, drags it to to and releases there (world points seen by
        // the main camera).
        public static void DragPointer(Vector3 from, Vector3 to)
        {
            Camera cam = GC.Instance.camMain;
            UnityEngine.Input.SetPointer(cam.WorldToScreenPoint(from), true);
            EngineLoop.Frame();
            UnityEngine.Input.SetPointer(cam.WorldToScreenPoint((from + to) / 2), true);
            EngineLoop.Frame();
            UnityEngine.Input.SetPointer(cam.WorldToScreenPoint(to), true);
            EngineLoop.Frame();
            UnityEngine.Input.SetPointer(cam.WorldToScreenPoint(to), false);
            EngineLoop.Frame();
        }

        // ---- L15 tiles: the TILES close-up with the BOARD detail, the five tile groups in the
        // inventory, the stage images, and 15 tiles whose press, drag and release the scene wires
        // to the mini-game ----
        public static MG_L15_TILES Tiles(LevelScene ls)
        {
            Zoom z = ls.Zoom("TILES", null);
            ls.LocDet("BOARD", new Vector3(0, 0), z.ALD.transform);
            for (int i = 0; i < 5; i++) ls.Own("TGROUP" + i);
            ls.LImg("STAGE1TILES", false);
            ls.LImg("STAGE1TILESSOLVED", false);
            var mg = ls.MiniGame<MG_L15_TILES>("TILES");
            mg.ATiles = Go("ATiles", z.transform).transform;
            mg.ATiles.localPosition = new Vector3(-900, 450);     // all tiles and slots on the screen
            mg.ABoard = Go("ABoard", z.transform).transform;
            mg.ABoard.localPosition = new Vector3(-620, 250);
            mg.clTiles = MgMany<Clickable>("Tile", 15, mg.ATiles, true);
            for (int t = 0; t < 15; t++)
            {
                int tt = t;
                Clickable c = mg.clTiles[t];
                c.gameObject.AddComponent<Fader>();
                c.gameObject.AddComponent<Mover>();
                c.OMDown.AddListener(() => mg.OnTileMouseDown(tt));
                c.OMDrag.AddListener(mg.OnTileMouseDrag);
                c.OMUp.AddListener(() => mg.OnTileMouseUp(tt));
            }
            return mg;
        }

        // ---- L19 CCTV: six camera screens, each with a woman that may be the one, and a mouse
        // that may hide there; the mark's particles ----
        public static MG_L19_CCTV Cctv(LevelScene ls)
        {
            Zoom z = ls.Zoom("CCTV", null);
            var mg = ls.MiniGame<MG_L19_CCTV>("CCTV");
            mg.goCam = MgGos("Cam", 6, z.transform);
            mg.clWoman = new Clickable[6];
            mg.Mice = new Mouse[6];
            mg.fMice = new Fader[6];
            for (int c = 0; c < 6; c++)
            {
                mg.clWoman[c] = SpriteGo("Woman" + c, mg.goCam[c].transform, true).AddComponent<Clickable>();
                GameObject m = SpriteGo("Mouse" + c, mg.goCam[c].transform, true);
                Mouse mouse = mg.Mice[c] = m.AddComponent<Mouse>();
                mouse.c2d = m.GetComponent<Collider2D>();
                mouse.clickable = m.AddComponent<Clickable>();
                GameObject img = SpriteGo("Image", m.transform);
                mouse.srImage = img.GetComponent<SpriteRenderer>();
                mouse.fader = mg.fMice[c] = img.AddComponent<Fader>();
                mouse.mover = img.AddComponent<Mover>();
                img.AddComponent<Rotator>();
            }
            mg.psMarkWoman = Go<ParticleSystem>("PSMark", z.transform);
            return mg;
        }

        // ---- L24 flies: the five caught-fly images, the fly net in the inventory, two paths and
        // the fly (its tap and path end wired by the scene to FlyCaught and PathCompleted) ----
        public static MG_L24_FLIES Flies(LevelScene ls)
        {
            for (int i = 1; i <= 5; i++)
            {
                LocImg fly = ls.LImg("FLY" + i.ToString("d2"), false);
                fly.gameObject.AddComponent<Mover>();
                fly.gameObject.AddComponent<Scaler>();
            }
            ls.Own("FLYNET");
            var mg = ls.MiniGame<MG_L24_FLIES>("FLIES");
            mg.sPaths = new CurvySpline[2];
            for (int p = 0; p < 2; p++)
            {
                mg.sPaths[p] = Go<CurvySpline>("Path" + p, ls.root.transform);
                for (int c = 0; c < 3; c++)
                    Go<CurvySplineSegment>("CP" + c, mg.sPaths[p].transform).transform.localPosition = new Vector3(-600 + 600 * c, 200 - 200 * p);
            }
            GameObject go = SpriteGo("Fly", ls.root.transform, true);
            mg.atorFly = go.AddComponent<Animator>();
            go.AddComponent<AudioSource>().playOnAwake = false;
            SplineController fc = go.AddComponent<SplineController>();
            fc.Speed = 300f;
            fc.OnEndReached.AddListener(mg.PathCompleted);
            go.AddComponent<Clickable>().Click.AddListener(mg.FlyCaught);
            return mg;
        }

        // ---- L26 blocks: the BLOCKS close-up and ten blocks whose press and release the scene
        // wires to OMDown and OMUp, each with a collider over its shape ----
        public static MG_L26_BLOCKS Blocks(LevelScene ls)
        {
            Zoom z = ls.Zoom("BLOCKS", null);
            var mg = ls.MiniGame<MG_L26_BLOCKS>("BLOCKS");
            mg.ABLOCKS = Go("ABLOCKS", z.transform).transform;
            mg.ABLOCKS.localPosition = new Vector3(-1000, 400);      // the board on the screen
            int[,] shape = { { 2, 1 }, { 1, 2 }, { 3, 1 }, { 1, 3 }, { 3, 1 }, { 2, 1 }, { 1, 3 }, { 1, 2 }, { 2, 1 }, { 2, 1 } };
            mg.goBlocks = new GameObject[10];
            for (int b = 0; b < 10; b++)
            {
                int bb = b;
                GameObject go = mg.goBlocks[b] = SpriteGo("Block" + b, mg.ABLOCKS, true);
                BoxCollider2D c = go.GetComponent<BoxCollider2D>();
                c.size = new Vector2(shape[b, 0] * 100 - 10, shape[b, 1] * 100 - 10);
                c.offset = new Vector2(shape[b, 0] * 50, -shape[b, 1] * 50);
                Clickable cl = go.AddComponent<Clickable>();
                cl.OMDown.AddListener(() => mg.OMDown(bb));
                cl.OMUp.AddListener(mg.OMUp);
            }
            return mg;
        }

        // A speech bubble: its sliced background, text, faders and tails.
        static SpeechBubble MgBubble(string name, Transform parent)
        {
            SpeechBubble sb = Go<SpeechBubble>(name, parent);
            sb.dssBG = Go<DKSlicedSprite>("BG", sb.transform);
            sb.dssBG.texture = new Texture2D(64, 64);
            sb.dssBG.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Sprites/Default"));
            sb.tmptText = Go("Text", sb.transform, typeof(TextMeshPro), typeof(Localize)).GetComponent<TextMeshPro>();
            sb.fader = sb.gameObject.AddComponent<Fader>();
            sb.goTailSpeech = SpriteGo("TailSpeech", sb.transform);
            sb.faderTailSpeech = sb.goTailSpeech.AddComponent<Fader>();
            sb.goTailThought = SpriteGo("TailThought", sb.transform);
            sb.faderTailThought = sb.goTailThought.AddComponent<Fader>();
            return sb;
        }

        // ---- L43/L45 balloon: the map (with the goal circle), the balloon and its shadow, the
        // wheel the scene wires to WheelPressed, the arrow, the landing place, the goal marker
        // and the dust-storm bubble ----
        public static MG_L43_BALLOON Balloon(LevelScene ls, Vector3 goal)
        {
            var mg = ls.MiniGame<MG_L43_BALLOON>("BALLOON");
            Transform t = mg.transform;
            mg.AMAP = Go("AMAP", t).transform;
            mg.ABALLOON = Go("ABALLOON", t, typeof(Mover), typeof(Scaler)).transform;
            mg.ASHADOW = Go("ASHADOW", t, typeof(Scaler)).transform;
            mg.AARROW = Go("AARROW", t).transform;
            mg.ALANDING = Go("ALANDING", t).transform;
            GameObject wheel = SpriteGo("AWHEEL", t, true);
            wheel.GetComponent<BoxCollider2D>().size = new Vector2(300, 300);
            wheel.transform.localPosition = new Vector3(-500, -300);
            wheel.AddComponent<Clickable>().OMDown.AddListener(mg.WheelPressed);
            mg.AWHEEL = wheel.transform;
            mg.cc2dGoal = Go<CircleCollider2D>("Goal", mg.AMAP);
            mg.cc2dGoal.transform.localPosition = goal;
            mg.cc2dGoal.radius = 150f;
            mg.srMarker = SpriteGo("Marker", t).GetComponent<SpriteRenderer>();
            mg.srMarker.enabled = false;
            mg.sbDustStorm = MgBubble("DustStorm", t);
            return mg;
        }

        // ---- L48 masonry: the WINDOW close-up (opened by ZWINDOW) with the wall, five piles of
        // three bricks (2 to 6 units wide) and the mortar between rows; the window covers of the
        // four rows, the door mask (off: the level completes) and the three brick bags ----
        public static MG_L48_MASONRY Masonry(LevelScene ls)
        {
            Zoom z = ls.Zoom("WINDOW", ls.LocDet("ZWINDOW", new Vector3(300, -300)));
            for (int r = 0; r < 4; r++) ls.LImg("WINDOWCOVER_" + r);
            ls.LImg("DOORMASK", false);
            for (int i = 0; i < 3; i++) ls.Own("BRICKS" + i);
            var mg = ls.MiniGame<MG_L48_MASONRY>("MASONRY");
            mg.AMGL48 = z.transform;
            mg.AWALL = Go("AWALL", z.transform).transform;
            mg.ABRICKPILE = new Transform[5];
            for (int p = 0; p < 5; p++)
            {
                mg.ABRICKPILE[p] = Go("Pile" + p, z.transform).transform;
                mg.ABRICKPILE[p].localPosition = new Vector3(100 * p, -400);
                for (int b = 0; b < 3; b++) SpriteGo("Brick" + b, mg.ABRICKPILE[p]).AddComponent<Mover>().transform.localPosition = new Vector3(0, 20 * b);
            }
            mg.fMortars = MgMany<Fader>("Mortar", 3, z.transform);
            return mg;
        }

        static BoxCollider2D MgBox(string name, Transform parent, Vector3 pos, Vector2 size, bool trigger = false)
        {
            BoxCollider2D c = SpriteGo(name, parent).AddComponent<BoxCollider2D>();
            c.size = size;
            c.isTrigger = trigger;
            c.transform.localPosition = pos;
            return c;
        }

        // ---- L50 cave, seen from the side: a floor (layer Floors), Morty with his body, torch
        // and light, the key (and its hidden piece KEY in the level), the lock before the locked
        // door, the exit, a switch on the way that opens door 0, three doors high up, three boxes
        // beyond the exit, the camera and the arrows ----
        public static MG_L50_CAVE Cave(LevelScene ls)
        {
            ls.ObjectToFind("KEY", 1);
            ls.Piece("KEY", 0, new Vector3(-450, 60)).c2d.enabled = false;
            var mg = ls.MiniGame<MG_L50_CAVE>("CAVE");
            Transform t = mg.transform;
            MgBox("Floor", t, new Vector3(0, -50), new Vector2(1600, 100)).gameObject.layer = LayerMask.NameToLayer("Floors");
            mg.goKey = MgBox("Key", t, new Vector3(-450, 60), new Vector2(40, 100), true).gameObject;
            MgBox("Lock", t, new Vector3(100, 60), new Vector2(40, 200), true);
            mg.goLockedDoor = MgBox("LockedDoor", t, new Vector3(150, 150), new Vector2(40, 300)).gameObject;
            MgBox("Exit", t, new Vector3(400, 60), new Vector2(40, 200), true);
            GameObject morty = Go("Morty", t, typeof(Rigidbody2D), typeof(Animator));
            morty.transform.localPosition = new Vector3(-600, 1);
            mg.Morty = morty.AddComponent<MG_L50_Morty>();
            mg.Morty.rb = morty.GetComponent<Rigidbody2D>();
            BoxCollider2D body = morty.AddComponent<BoxCollider2D>();
            body.size = new Vector2(60, 120);
            body.offset = new Vector2(0, 60);
            mg.Morty.c2dCapsule = body;
            mg.Morty.ator = morty.GetComponent<Animator>();
            mg.Morty.srTorch = SpriteGo("Torch", morty.transform).GetComponent<SpriteRenderer>();
            mg.Morty.fLockedDoor = mg.goLockedDoor.AddComponent<Fader>();
            mg.Morty.ATorchLight = Go("ATorchLight", morty.transform).transform;
            mg.Morty.TorchLight = Go<Light>("TorchLight", mg.Morty.ATorchLight);
            Transform doors = Go("Doors", t).transform;
            doors.localPosition = new Vector3(0, 800);
            mg.Doors = new MG_L50_Door[3];
            for (int d = 0; d < 3; d++)
            {
                GameObject door = MgBox("Door" + d, doors, new Vector3(-150 + 300 * d, 0), new Vector2(40, 200)).gameObject;
                mg.Doors[d] = door.AddComponent<MG_L50_Door>();
                mg.Doors[d].mover = door.AddComponent<Mover>();
            }
            MgBox("Switch0", t, new Vector3(-250, 5), new Vector2(60, 10), true).gameObject.AddComponent<MG_L50_Switch>().Door = mg.Doors[0];
            mg.rbBoxes = new Rigidbody2D[3];
            for (int b = 0; b < 3; b++)
                mg.rbBoxes[b] = MgBox("Box" + b, t, new Vector3(500 + 70 * b, 31), new Vector2(60, 60)).gameObject.AddComponent<Rigidbody2D>();
            mg.Lifts = new MG_L50_Lift[0];
            mg.mgcam = Go<Camera>("MGCam", t);
            mg.mgcam.cullingMask = 0;
            mg.mgcam.transform.localPosition = new Vector3(0, 0, -500);
            mg.srArrowLeft = SpriteGo("ArrowLeft", t).GetComponent<SpriteRenderer>();
            mg.srArrowRight = SpriteGo("ArrowRight", t).GetComponent<SpriteRenderer>();
            mg.spArrowLeft = new[] { MgSprite("L0"), MgSprite("L1") };
            mg.spArrowRight = new[] { MgSprite("R0"), MgSprite("R1") };
            return mg;
        }

        // ---- L60 dolly: the ramp and nails done, two tables still in the van (TABLE1, TABLE2),
        // the VAN, RAMPPLACE and TABLE details (the scene wires a press on TABLE to MouseDown),
        // the dolly cart in the inventory and its image ----
        public static MG_L60_DOLLY Dolly(LevelScene ls)
        {
            ls.ALD.localPosition = ls.ALI.localPosition = new Vector3(0, 300);    // the table above the frame's bar
            ls.LImg("RAMP0");
            ls.LImg("NAIL_0");
            ls.LImg("TABLE0", false);
            for (int i = 1; i <= 2; i++) ls.LImg("TABLE" + i).gameObject.AddComponent<Mover>().transform.localPosition = new Vector3(300, 0);
            ls.LocDet("VAN", new Vector3(300, 0));
            ls.LocDet("RAMPPLACE", new Vector3(-300, -300)).gameObject.SetActive(false);
            LocDet table = ls.LocDet("TABLE", new Vector3(0, -500));
            table.gameObject.SetActive(false);
            ls.Own("DOLLYCART");
            var mg = ls.MiniGame<MG_L60_DOLLY>("DOLLY");
            mg.liDolly = ls.LImg("DOLLYCART", false);
            table.gameObject.AddComponent<Clickable>().OMDown.AddListener(mg.MouseDown);
            return mg;
        }

        // ---- L13 GPS: the TAXI detail where the assembled GPS goes, the background's second
        // image LBG1, the GPS close-up, and the maze map (in a turning parent) with the taxi's
        // direction arrows, the goal marker and five goal images ----
        public static MG_L13_GPS Gps(LevelScene ls)
        {
            ls.LocDet("TAXI", new Vector3(300, -300));
            ls.Own("GPS");
            SpriteGo("LBG1", ls.ALBG).GetComponent<SpriteRenderer>().enabled = false;
            if (ls.AMICE == null) ls.AMICE = Go("AMICE", ls.root.transform).transform;
            ls.level.AMICE = ls.AMICE.gameObject;
            Zoom z = ls.Zoom("GPS", null);
            var mg = ls.MiniGame<MG_L13_GPS>("GPS");
            GameObject turn = Go("MazeParent", z.transform);
            mg.rMaze = turn.AddComponent<Rotator>();
            mg.goMaze = SpriteGo("Maze", turn.transform);
            mg.goMaze.AddComponent<Mover>();
            mg.goAMarker = Go("AMarker", z.transform);
            mg.srMarker = SpriteGo("Marker", mg.goAMarker.transform).GetComponent<SpriteRenderer>();
            mg.srMarker.enabled = false;
            mg.srLeft = SpriteGo("Left", z.transform).GetComponent<SpriteRenderer>();
            mg.srForward = SpriteGo("Forward", z.transform).GetComponent<SpriteRenderer>();
            mg.srRight = SpriteGo("Right", z.transform).GetComponent<SpriteRenderer>();
            mg.goGoal = MgGos("Goal", 5, mg.goMaze.transform);
            return mg;
        }

        // ---- L37 paper: in the PAPER close-up the paper (its 32 tile meshes built by the game),
        // the fold axis, the undo button, the mini-game camera, and the four axis-button
        // templates the game clones (kept under an inactive holder, as prefabs) ----
        public static MG_L37_PAPER Paper(LevelScene ls)
        {
            Zoom z = ls.Zoom("PAPER", null);
            var mg = ls.MiniGame<MG_L37_PAPER>("PAPER");
            mg.mgcam = Go<Camera>("MGCam", z.transform);
            mg.mgcam.cullingMask = 0;
            mg.APAPER = Go("APAPER", z.transform).transform;
            mg.APAPER.localPosition = new Vector3(-531, 300);       // the paper and its axes on the screen
            mg.FoldAxis = Go("FoldAxis", z.transform).transform;
            mg.goBtnUndo = SpriteGo("BtnUndo", z.transform);
            mg.matBack = new Material(Shader.Find("Sprites/Default"));
            mg.matFront = new Material(Shader.Find("Sprites/Default"));
            Transform refs = Go("Refs", z.transform).transform;
            refs.gameObject.SetActive(false);
            Clickable Ref(string n) { return SpriteGo(n, refs, true).AddComponent<Clickable>(); }
            mg.refAxisButtonH0 = Ref("AxisH0"); mg.refAxisButtonH1 = Ref("AxisH1");
            mg.refAxisButtonV0 = Ref("AxisV0"); mg.refAxisButtonV1 = Ref("AxisV1");
            return mg;
        }
    }
}
