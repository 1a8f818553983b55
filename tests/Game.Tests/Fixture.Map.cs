/*
 * The shared helper's map part: the Map scene as the code reads it — the Map root with
 * AMAPBG, AMAPIMGS (16 pictures, off until shown), ATOKEN (60 MapTokens, 10 to a 1022-unit page,
 * with their mouse, checkmark and lock renderers and a click collider), ATOKENCL (18 MapTokenCL,
 * three to a page, each with its csPath), AMAPEND, csPath through the tokens, the particle and
 * token prefabs, the pulsing marker, the three "available" collection token sprites and the
 * replay-intro dialogue — and the way in: a saved game continued from the start screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FluffyUnderware.Curvy;
using GameHost;
using Xunit;
using GC = Game.GC;

namespace Game.Tests
{
    public class MapScene
    {
        public Map map;
        public MapToken[] tokens = new MapToken[61];    // index = level
        public MapTokenCL[] cls = new MapTokenCL[18];
        public SpriteRenderer[] imgs = new SpriteRenderer[16];
        public GameObject btnGameIntro;
        public Sprite spLocked, spDone, spCLUnavailable;
        public Sprite[] spCLAvailable = new Sprite[3];
    }

    public static partial class Fixture
    {
        public static Sprite MapSprite(string name)
        {
            Sprite s = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f), 1f);
            s.name = name;
            return s;
        }

        // A particle prefab as the scenes hold them: a burst that ends by itself.
        public static ParticleSystem MapBurst(string name, Transform parent)
        {
            ParticleSystem ps = Go<ParticleSystem>(name, parent);
            var main = ps.main;
            main.loop = false; main.duration = 0.3f; main.startLifetime = 0.3f; main.playOnAwake = false;
            return ps;
        }

        public static Vector3 MapTokenPos(int l)
        {
            int k = (l - 1) % 10;
            return new Vector3((l - 1) / 10 * 1022f - 450f + k * 100f, -250f);
        }

        // Registers the Map scene; the returned holder is filled each time the game loads it.
        public static MapScene MapFixture()
        {
            MapScene m = new MapScene();
            m.spLocked = MapSprite("MapTokenLocked");
            m.spDone = MapSprite("MapTokenDone");
            m.spCLUnavailable = MapSprite("MapCLTokenUnavailable");
            for (int i = 0; i < 3; i++) m.spCLAvailable[i] = MapSprite("MapCLTokenAvailable" + (i + 1));
            Scene("Map", () => BuildMap(m));
            return m;
        }

        static void BuildMap(MapScene m)
        {
            GameObject root = new GameObject("Map");
            root.SetActive(false);
            Transform r = root.transform;
            Map map = m.map = root.AddComponent<Map>();
            Transform prefabs = Go("MapPrefabs", r).transform;
            prefabs.gameObject.SetActive(false);

            map.AMAPBG = Go("AMAPBG", r).transform;
            SpriteGo("MapBG", map.AMAPBG);
            map.AMAPIMGS = Go("AMAPIMGS", r).transform;
            for (int i = 0; i < 16; i++)
            {
                m.imgs[i] = SpriteGo("MapImg" + i.ToString("d2"), map.AMAPIMGS).GetComponent<SpriteRenderer>();
                m.imgs[i].enabled = false;
            }

            map.ATOKEN = Go("ATOKEN", r).transform;
            map.fMarker = SpriteGo("MapTokenCurrentMarker", map.ATOKEN).AddComponent<Fader>();
            map.csPath = Go<CurvySpline>("csPath", r);
            for (int l = 1; l <= 60; l++)
            {
                MapToken t = m.tokens[l] = MapTokenGo("MapToken" + l.ToString("d2"), map.ATOKEN, m);
                t.transform.localPosition = MapTokenPos(l);
                Go<CurvySplineSegment>("CP" + l.ToString("d2"), map.csPath.transform).transform.localPosition = MapTokenPos(l);
            }

            map.ATOKENCL = Go("ATOKENCL", r).transform;
            for (int cl = 0; cl < 18; cl++)
            {
                GameObject go = SpriteGo("MapTokenCL" + cl.ToString("d2"), map.ATOKENCL);
                go.transform.localPosition = new Vector3(cl / 3 * 1022f - 300f + cl % 3 * 250f, 100f);
                go.AddComponent<Scaler>();
                MapTokenCL t = m.cls[cl] = go.AddComponent<MapTokenCL>();
                t.srToken = go.GetComponent<SpriteRenderer>();
                t.srToken.sprite = m.spCLUnavailable;
                t.cc2d = go.AddComponent<CircleCollider2D>();
                t.cc2d.radius = 40f;
                t.srDiamond = MapIcon("Diamond", go.transform, typeof(Scaler));
                t.srHourglass = MapIcon("Hourglass", go.transform, typeof(Scaler));
                t.csPath = Go<CurvySpline>("csPath", go.transform);
                Go<CurvySplineSegment>("CP0", t.csPath.transform).transform.localPosition = new Vector3(-80f, -80f);
                Go<CurvySplineSegment>("CP1", t.csPath.transform);
            }

            map.AMAPEND = Go("AMAPEND", r).transform;
            map.AMAPEND.localPosition = new Vector3(5 * 1022f + 511f, 0f);

            map.refpsMapTravel = Go<ParticleSystem>("psMapTravel", prefabs);
            map.refpsMapMark = MapBurst("psMapMark", prefabs);
            map.refpsMapDiamondMark = MapBurst("psMapDiamondMark", prefabs);
            map.refMapToken = MapTokenGo("MapToken00", prefabs, m);

            GameObject fd = SpriteGo("MapFlyingDiamond", prefabs);
            MapFlyingDiamond mfd = map.refMapFlyingDiamond = fd.AddComponent<MapFlyingDiamond>();
            mfd.sr = fd.GetComponent<SpriteRenderer>();
            mfd.fader = fd.AddComponent<Fader>();
            mfd.rotator = fd.AddComponent<Rotator>();
            mfd.scaler = fd.AddComponent<Scaler>();
            mfd.ps = Go<ParticleSystem>("Trail", fd.transform);
            GameObject fp = SpriteGo("MapFlyingPhoto", prefabs);
            MapFlyingPhoto mfp = map.refMapFlyingPhoto = fp.AddComponent<MapFlyingPhoto>();
            mfp.sr = fp.GetComponent<SpriteRenderer>();
            mfp.fader = fp.AddComponent<Fader>();
            mfp.rotator = fp.AddComponent<Rotator>();
            mfp.scaler = fp.AddComponent<Scaler>();
            mfp.ps = Go<ParticleSystem>("Trail", fp.transform);
            mfp.MapFlyingPhotoSprites = new Sprite[6];
            for (int i = 0; i < 6; i++) mfp.MapFlyingPhotoSprites[i] = MapSprite("MapFlyingPhoto" + i);

            map.spMapCLTokenAvailable = m.spCLAvailable;

            // the replay-intro button and its Yes/No dialogue, wired in the scene
            m.btnGameIntro = SpriteGo("BtnGameIntro", r, true);
            m.btnGameIntro.transform.localPosition = new Vector3(-400f, 250f);
            m.btnGameIntro.AddComponent<Clickable>().Click.AddListener(map.OnClickedGameIntro);
            map.goGameIntroDialogue = SpriteGo("GameIntroDialogue", r);
            GameObject yes = SpriteGo("BtnGameIntroYes", map.goGameIntroDialogue.transform, true);
            yes.transform.localPosition = new Vector3(-100f, 100f);
            yes.AddComponent<Clickable>().Click.AddListener(map.OnClickedGameIntroYes);
            GameObject no = SpriteGo("BtnGameIntroNo", map.goGameIntroDialogue.transform, true);
            no.transform.localPosition = new Vector3(100f, 100f);
            no.AddComponent<Clickable>().Click.AddListener(map.OnClickedGameIntroNo);

            root.SetActive(true);
        }

        static SpriteRenderer MapIcon(string name, Transform parent, params Type[] comps)
        {
            GameObject go = SpriteGo(name, parent);
            foreach (Type t in comps) go.AddComponent(t);
            return go.GetComponent<SpriteRenderer>();
        }

        static MapToken MapTokenGo(string name, Transform parent, MapScene m)
        {
            GameObject go = SpriteGo(name, parent);
            MapToken t = go.AddComponent<MapToken>();
            t.srMapToken = go.GetComponent<SpriteRenderer>();
            t.srMapToken.sprite = t.spMapTokenLocked = m.spLocked;
            t.spMapTokenDone = m.spDone;
            t.sMapToken = go.AddComponent<Scaler>();
            t.cc2d = go.AddComponent<CircleCollider2D>();
            t.cc2d.radius = 30f;
            t.srMouse = MapIcon("Mouse", go.transform, typeof(Fader), typeof(Scaler));
            t.srCheckmark = MapIcon("Checkmark", go.transform, typeof(Scaler));
            t.srLock = MapIcon("Lock", go.transform);
            return t;
        }

        // A saved game (progress set on a fresh one) continued from the start screen: the Map loads
        // and the test waits until it takes input, unless wait is false.
        public static MapScene EnterMap(Action<GC> progress, bool wait = true)
        {
            GC gc = Boot();
            if (gc.curlevel < 1) gc.curlevel = 1;
            progress(gc);
            gc.SaveGame();
            Restart();
            MapScene m = MapFixture();
            Assert.Equal("clicked button btnContinue", Program.Click("btnContinue"));
            Assert.True(Until(() => SceneName == "Map" && m.map != null && m.map.phase >= 0), "scene " + SceneName);
            if (wait) MapWaitsForInput(m);
            return m;
        }

        public static void MapWaitsForInput(MapScene m)
        {
            Assert.True(Until(() => m.map.phase == 11 && !GC.Instance.blockUI), "the map takes no input, phase " + m.map.phase);
        }

        // The point of the screen a world object shows at through the main camera.
        public static Vector2 MapOnScreen(Component c)
        {
            return GC.Instance.camMain.WorldToScreenPoint(c.transform.position);
        }

        // Press at from, move to to in steps (one frame each), release there.
        public static void MapDrag(Vector2 from, Vector2 to, int steps = 10)
        {
            for (int i = 0; i <= steps; i++)
            {
                Input.SetPointer(Vector2.Lerp(from, to, i / (float)steps), true);
                EngineLoop.Frame();
            }
            Input.SetPointer(to, false);
            EngineLoop.Frame();
        }
    }
}
