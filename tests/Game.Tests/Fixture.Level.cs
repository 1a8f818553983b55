/*
 * The shared helper's level part: a LevelNN scene as the code reads it — the Level
 * root with its containers ALBG, ALD, ALI, APCHS, AIOTFS, AZOOMS, ASI, AANIM, AMG, the message
 * bubble and the twinkler — and builders for the objects the level code finds in them by name:
 * LD_<id> details, LI_<id> images, SI_<id> special images, PCH_<id>_<n> hidden pieces, IOTF_<id>
 * objects to find with their PCI_<id>_<n> pieces, Z_<id> close-ups and Prefab_<ID> mini-games;
 * the mice in AMICE, ROLLER_<id> handles, tap targets and the cleaning widgets of levels 1, 4 and
 * 53; and the pointer helpers the level tests share (press, drag an inventory object).
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using I2.Loc;
using GC = Game.GC;

namespace Game.Tests
{
    public class LevelScene
    {
        public GameObject root;
        public Level level;
        public Transform ALBG, ALD, ALI, APCHS, AIOTFS, AZOOMS, ASI, AANIM, AMG, AMICE;

        // A location detail with a collider and its twinkle sprite.
        public LocDet LocDet(string id, Vector3 pos, Transform parent = null, Zoom zoom = null)
        {
            GameObject go = Fixture.SpriteGo("LD_" + id, parent ?? ALD, true);
            go.GetComponent<BoxCollider2D>().size = new Vector2(100, 100);
            go.transform.localPosition = pos;
            LocDet ld = go.AddComponent<LocDet>();
            ld.Twinkle = Fixture.SpriteGo("Twinkle", go.transform);
            ld.Twinkle.AddComponent<Rotator>();
            ld.Twinkle.AddComponent<Scaler>();
            ld.Twinkle.AddComponent<Fader>();
            ld.zoom = zoom;
            return ld;
        }

        public LocImg LocImg(string id, Transform parent = null)
        {
            GameObject go = Fixture.SpriteGo("LI_" + id, parent ?? ALI);
            LocImg li = go.AddComponent<LocImg>();
            li.fader = go.AddComponent<Fader>();        // set in the scene too: an image built off has no Awake yet
            li.sr = go.GetComponent<SpriteRenderer>();
            return li;
        }

        public T SpecialImg<T>(string id) where T : SpecialImg
        {
            GameObject go = Fixture.SpriteGo("SI_" + id, ASI);
            T si = go.AddComponent<T>();
            si.fader = go.AddComponent<Fader>();
            si.mover = go.AddComponent<Mover>();
            si.sr = go.GetComponent<SpriteRenderer>();
            return si;
        }

        public PieceHidden Piece(string id, int ord, Vector3 pos, Transform parent = null)
        {
            GameObject go = Fixture.SpriteGo("PCH_" + id + "_" + ord, parent ?? APCHS, true);
            go.transform.localPosition = pos;
            PieceHidden pch = go.AddComponent<PieceHidden>();
            pch.c2d = go.GetComponent<Collider2D>();
            return pch;
        }

        // An object to find with n pieces (PieceInv children PCI_<id>_<ord>).
        public IOToFind ObjectToFind(string id, int n)
        {
            GameObject go = Fixture.SpriteGo("IOTF_" + id, AIOTFS);
            for (int i = 0; i < n; i++)
            {
                GameObject p = Fixture.SpriteGo("PCI_" + id + "_" + i, go.transform);
                PieceInv pci = p.AddComponent<PieceInv>();
                pci.fader = p.AddComponent<Fader>();
                pci.sr = p.GetComponent<SpriteRenderer>();
            }
            return go.AddComponent<IOToFind>();
        }

        // A close-up with its closed place, close button and containers, opened from parentLD.
        public Zoom Zoom(string id, LocDet parentLD)
        {
            GameObject go = Fixture.SpriteGo("Z_" + id, AZOOMS);
            go.AddComponent<Mover>();
            go.AddComponent<Scaler>();
            go.AddComponent<Fader>();
            Zoom z = go.AddComponent<Zoom>();
            z.parentLD = parentLD;
            if (parentLD != null) parentLD.zoom = z;
            z.ClosePos = Fixture.Go("ClosePos", go.transform).transform;
            z.goBtnClose = Fixture.SpriteGo("BtnClose", go.transform);
            z.goBtnClose.AddComponent<CircleCollider2D>().radius = 40;
            z.ALD = Fixture.Go("ALD", go.transform);
            z.ALI = Fixture.Go("ALI", go.transform);
            z.APCH = Fixture.Go("APCH", go.transform);
            z.AANIM = Fixture.Go("AANIM", go.transform);
            return z;
        }

        // Level 5's closed box (CLOSEDBOX, its cover and the opened BOX detail) with the CUTTER
        // already in the inventory: the objects of Action_C1_L05_CUTTER_CLOSEDBOX.
        public void CutterAndClosedBox()
        {
            ObjectToFind("CUTTER", 1).found = true;
            LocImg("BOXCOVER");
            LocDet("CLOSEDBOX", new Vector3(300, 0));
            LocDet("BOX", new Vector3(300, 0)).gameObject.SetActive(false);
        }

        public T MiniGame<T>(string id) where T : MiniGame
        {
            return Fixture.Go("Prefab_" + id, AMG).AddComponent<T>();
        }

        // A location animation LA_<id> (in AANIM) whose Default state ends after len seconds.
        public LocAnim LocAnim(string id, Transform parent = null, float len = 0.5f)
        {
            return Fixture.LocAnim(parent ?? AANIM, id, len);
        }

        // A mouse in AMICE (found by name): its collider and Clickable, the image that peeks in.
        public Mouse Mouse(string name, Vector3 pos)
        {
            if (AMICE == null) AMICE = Fixture.Go("AMICE", root.transform).transform;
            GameObject go = Fixture.Go(name, AMICE, typeof(BoxCollider2D), typeof(Clickable), typeof(Mouse));
            go.transform.localPosition = pos;
            go.GetComponent<BoxCollider2D>().size = new Vector2(100, 100);
            Mouse m = go.GetComponent<Mouse>();
            m.clickable = go.GetComponent<Clickable>();
            m.c2d = go.GetComponent<Collider2D>();
            GameObject img = Fixture.SpriteGo("Image", go.transform);
            m.srImage = img.GetComponent<SpriteRenderer>();
            m.fader = img.AddComponent<Fader>();
            m.mover = img.AddComponent<Mover>();
            img.AddComponent<Rotator>();
            return m;
        }

        // A handle ROLLER_<id> turned by dragging around it.
        public Roller Roller(string id, Vector3 pos, Transform parent)
        {
            GameObject go = Fixture.SpriteGo("ROLLER_" + id, parent, true);
            go.GetComponent<BoxCollider2D>().size = new Vector2(120, 120);
            go.transform.localPosition = pos;
            Roller r = go.AddComponent<Roller>();
            r.trTarget = go.transform;
            return r;
        }

        // A tap target, hidden until an action shows it; the scene wires its Tap event to tap.
        public Tapper Tapper(string name, Vector3 pos, int taps, UnityAction tap)
        {
            GameObject go = Fixture.SpriteGo(name, root.transform);
            go.transform.localPosition = pos;
            go.AddComponent<CircleCollider2D>().radius = 60;
            Tapper t = go.AddComponent<Tapper>();
            t.sr = go.GetComponent<SpriteRenderer>();
            t.c2d = go.GetComponent<Collider2D>();
            t.sr.enabled = t.c2d.enabled = false;
            t.TapsRequired = t.TapsRemaining = taps;
            if (tap != null) t.Tap.AddListener(tap);
            return t;
        }
    }

    // The widgets of the levels that teach them, with the details and images their actions use.
    public static class LevelWidgets
    {
        // Level 1: the dirty pedestal (CLEANER, sprayed by the tapper in 3 taps), the foamed one
        // (SPONGE, rubbed by CleanerSwiper) and the clean one (BUST completes the level); state
        // is the one that shows (DIRTY, FOAMED or CLEAN).
        public static void Pedestal(this LevelScene ls, string state = "DIRTY")
        {
            foreach (string id in new[] { "CLEANER", "SPONGE", "BUST" }) ls.ObjectToFind(id, 1).found = true;
            Vector3 at = new Vector3(300, 0);
            LocImg foam = null;
            foreach (string s in new[] { "DIRTY", "FOAMED", "CLEAN" })
            {
                ls.LocDet("PEDESTAL" + s, at).gameObject.SetActive(s == state);
                LocImg li = ls.LocImg("PEDESTAL" + s);
                li.gameObject.SetActive(s == state || s == "CLEAN");
                if (s == "FOAMED") foam = li;
            }
            foreach (string id in new[] { "PEDESTALDOOROPEN", "LETTER" }) ls.LocImg(id).gameObject.SetActive(false);
            ParticleSystem.MainModule spray = ls.LevelComponent<ParticleSystem>("PS_L01_CLEANER").main;
            spray.duration = 0.5f;
            SprayTap st = ls.LevelComponent<SprayTap>("Sprayer");
            st.tapper = ls.Tapper("SprayTapper", at + new Vector3(0, 150), 3, st.Spray);
            GameObject go = Fixture.SpriteGo("CleanerSwiper", ls.root.transform);
            go.AddComponent<CircleCollider2D>().radius = 100;
            go.GetComponent<SpriteRenderer>().enabled = go.GetComponent<Collider2D>().enabled = false;
            CleanerSwipe cs = go.AddComponent<CleanerSwipe>();
            cs.AS = go.AddComponent<AudioSource>();
            cs.AC = new[] { AudioClip.Create("Rub0", 4410, 1, 44100, false), AudioClip.Create("Rub1", 4410, 1, 44100, false) };
            cs.SoundThresholdRadFrac = 0.5f;
            cs.SwipesLengthRequired = 1000f;
            cs.ldTarget = ls.ALD.Find("LD_PEDESTALFOAMED").GetComponent<LocDet>();
            cs.liTarget = foam;
        }

        // Level 4: the MANHOLE close-up where the VALVE goes on its place and is turned by
        // ROLLER_VALVE to stop the WATER; the broken glass and the triangle cover still to do.
        public static Roller Manhole(this LevelScene ls)
        {
            ls.ObjectToFind("VALVE", 1).found = true;
            ls.AZOOMS.localPosition = new Vector3(-800, 0);     // the close button on the screen
            Zoom z = ls.Zoom("MANHOLE", ls.LocDet("MANHOLE", new Vector3(300, 100)));
            Roller r = ls.Roller("VALVE", new Vector3(300, 0), z.transform);     // under the place
            ls.LocDet("VALVEPLACE", new Vector3(300, 0), z.ALD.transform);
            ls.LocImg("VALVE", z.ALI.transform).gameObject.SetActive(false);
            ls.LocAnim("WATER", null, 100f).Enabled = true;
            ls.LocDet("BROKENGLASS", new Vector3(-300, 100));
            ls.LocDet("TRIANGLECOVER", new Vector3(-300, -150));
            return r;
        }

        // Level 53: dust balls DIRT0 and DIRT1 beaten by the Tapper with the DUSTBEATER, 2 taps each.
        public static CleanerTap DustBalls(this LevelScene ls)
        {
            ls.ObjectToFind("DUSTBEATER", 1).found = true;
            var pos = new Transform[2];
            for (int i = 0; i < 2; i++)
            {
                ls.LocDet("DIRT" + i, new Vector3(300 - 600 * i, 0));
                ls.LocImg("DIRT" + i);
                pos[i] = Fixture.Go("TapperPos" + i, ls.root.transform).transform;
                pos[i].localPosition = new Vector3(300 - 600 * i, 200);
            }
            Tapper t = ls.Tapper("Tapper", Vector3.zero, 1, null);
            CleanerTap ct = t.gameObject.AddComponent<CleanerTap>();
            t.Tap.AddListener(ct.Tap);
            ct.TapsRequired = 2;
            ct.tTapperPos = pos;
            ct.psDust = ls.LevelComponent<ParticleSystem>("PS_DUST");
            ct.siDustbeater = ls.SpecialImg<SpecialImg>("DUSTBEATER");
            ct.siDustbeater.gameObject.AddComponent<Rotator>();
            ct.siDustbeater.gameObject.SetActive(false);
            return ct;
        }

        public static T LevelComponent<T>(this LevelScene ls, string name) where T : Component
        {
            return Fixture.Go<T>(name, ls.root.transform);
        }
    }

    public static partial class Fixture
    {
        public static LevelScene LS;

        // Registers "LevelNN" as a fixture scene: the containers, the message and the twinkler,
        // then whatever build adds.
        public static void LevelScene(int level, Action<LevelScene> build = null)
        {
            Scene("Level" + level.ToString("d2"), () =>
            {
                var ls = new LevelScene();
                ls.root = new GameObject("Level");
                ls.root.SetActive(false);
                Transform r = ls.root.transform;
                ls.level = ls.root.AddComponent<Level>();
                Transform Container(string n)
                {
                    GameObject c = Go(n, r);
                    typeof(Level).GetField(n).SetValue(ls.level, c);
                    return c.transform;
                }
                ls.ALBG = Container("ALBG");
                SpriteGo("LBG", ls.ALBG);
                ls.ALD = Container("ALD"); ls.ALI = Container("ALI"); ls.APCHS = Container("APCHS");
                ls.AIOTFS = Container("AIOTFS"); ls.AZOOMS = Container("AZOOMS"); ls.ASI = Container("ASI");
                ls.AANIM = Container("AANIM"); ls.AMG = Container("AMG");
                ls.level.twinkler = Go<Twinkler>("Twinkler", r);
                ls.level.msg = BuildMsg(r);
                LS = ls;
                build?.Invoke(ls);
                ls.root.SetActive(true);
            });
        }

        static Msg BuildMsg(Transform r)
        {
            GameObject go = Go("Msg", r, typeof(BoxCollider2D), typeof(Fader), typeof(Msg));
            go.layer = GameHost.Boot.UILAYER;
            Msg m = go.GetComponent<Msg>();
            m.fader = go.GetComponent<Fader>();
            SpriteRenderer Sr(string n)     // off until a message shows them
            {
                SpriteRenderer sr = SpriteGo(n, go.transform).GetComponent<SpriteRenderer>();
                sr.enabled = false;
                return sr;
            }
            m.srFaceMortimer = Sr("FaceMortimer");
            m.srFaceKate = Sr("FaceKate");
            m.srFaceMortimerExpression = new SpriteRenderer[5];
            m.srFaceKateExpression = new SpriteRenderer[5];
            for (int i = 0; i < 5; i++)
            {
                m.srFaceMortimerExpression[i] = Sr("MortimerExpression" + i);
                m.srFaceKateExpression[i] = Sr("KateExpression" + i);
            }
            m.srSpeechBubble = Sr("SpeechBubble");
            m.srImage = Sr("Image");
            GameObject text = Go("MsgText", go.transform, typeof(TextMeshPro), typeof(Localize));
            m.tmptMsg = text.GetComponent<TextMeshPro>();
            m.locSpeechBubble = text.GetComponent<Localize>();
            return m;
        }

        // Boots, enters level nn on a fixture scene and runs frames until the level takes input.
        public static Level StartLevel(int level, Action<LevelScene> build = null)
        {
            GC gc = GC.Instance != null ? GC.Instance : Boot();
            LevelScene(level, build);
            gc.curlevel = level;
            gc.LoadScene("Level" + level.ToString("d2"), false);
            Until(() => Game.Level.Instance != null && Game.Level.Instance.phase == 0);
            NoErrors();
            return Game.Level.Instance;
        }

        // The On attribute of the levelsave.xml element tag (LocDet, LocImg, PCH, InvObj, IOTF, PCI)
        // with this ID, null when there is none.
        public static string SavedOn(string tag, string id)
        {
            var doc = new System.Xml.XmlDocument();
            doc.Load(SaveFile("levelsave"));
            foreach (System.Xml.XmlElement e in doc.GetElementsByTagName(tag))
                if (e.GetAttribute("ID") == id) return e.GetAttribute("On");
            return null;
        }

        // One frame with the pointer at a world point (seen by cam, camMain by default), held or not.
        public static void Pointer(Vector3 world, bool down, Camera cam = null)
        {
            Input.SetPointer((cam ?? GC.Instance.camMain).WorldToScreenPoint(world), down);
            EngineLoop.Frame();
        }

        public static Vector3 At(Component c)
        {
            return c.GetComponent<Collider2D>().bounds.center;
        }

        // One frame with fingers 0, 1, ... at these screen points.
        public static void Touches(params Vector2[] at)
        {
            var t = new Touch[at.Length];
            for (int i = 0; i < at.Length; i++) t[i] = new Touch { fingerId = i, position = at[i], phase = TouchPhase.Began };
            Input.SetTouches(t);
            Frames(1);
        }

        // Two fingers around mid, from and to apart on either side, then lifted; the zoom runs.
        public static void Pinch(Vector2 mid, float from, float to)
        {
            Touches(mid - new Vector2(from, 0), mid + new Vector2(from, 0));
            Touches(mid - new Vector2(to, 0), mid + new Vector2(to, 0));
            Input.ClearTouches();
            Seconds(0.5f);
        }

        // Drags the inventory object id from its slot in the frame and drops it on a world point.
        public static void DragIO(string id, Vector3 world)
        {
            Pointer(At(Game.Level.Instance.Inv[id]), true, GC.Instance.camUI);
            Pointer(world, true);
            Pointer(world, true);
            Pointer(world, false);
        }
    }
}
