/*
 * The shared helper's level part: a LevelNN scene as game.md §1 and §6 describe it — the Level
 * root with its containers ALBG, ALD, ALI, APCHS, AIOTFS, AZOOMS, ASI, AANIM, AMG, the message
 * bubble and the twinkler — and builders for the objects the level code finds in them by name:
 * LD_<id> details, LI_<id> images, SI_<id> special images, PCH_<id>_<n> hidden pieces, IOTF_<id>
 * objects to find with their PCI_<id>_<n> pieces, Z_<id> close-ups and Prefab_<ID> mini-games.
 */
using System;
using UnityEngine;
using TMPro;
using I2.Loc;
using GC = Game.GC;

namespace Game.Tests
{
    public class LevelScene
    {
        public GameObject root;
        public Level level;
        public Transform ALBG, ALD, ALI, APCHS, AIOTFS, AZOOMS, ASI, AANIM, AMG;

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
            go.AddComponent<Fader>();
            return go.AddComponent<LocImg>();
        }

        public T SpecialImg<T>(string id) where T : SpecialImg
        {
            GameObject go = Fixture.SpriteGo("SI_" + id, ASI);
            go.AddComponent<Fader>();
            go.AddComponent<Mover>();
            return go.AddComponent<T>();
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
                p.AddComponent<PieceInv>().fader = p.AddComponent<Fader>();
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

        public T MiniGame<T>(string id) where T : MiniGame
        {
            return Fixture.Go("Prefab_" + id, AMG).AddComponent<T>();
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
            SpriteRenderer Sr(string n) { return SpriteGo(n, go.transform).GetComponent<SpriteRenderer>(); }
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
    }
}
