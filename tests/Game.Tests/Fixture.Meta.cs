/*
 * The shared helper's meta-screen part: the Suitcase, PhotoAlbum, PrivateCollection and Auction
 * scenes as the code reads them (each root script with the fields it reads, and the
 * FBBubble, trail and photo-outline effects they drive), and the way in: the Map's buttons.
 * Handlers the scenes wire by UnityEvent (OnClicked*(int), the bubble's buttons) are called by the
 * tests; BtnTRExit and the map buttons are clicked.
 */
using System;
using UnityEngine;
using TMPro;
using I2.Loc;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Controllers;
using Xunit;
using GC = Game.GC;

namespace Game.Tests
{
    /// <summary>
    /// A holder the test keeps while scenes come and go: map is set at once by MetaFixture, and
    /// each other field stays null until the game loads that screen and its registered builder
    /// runs.
    /// </summary>
    public class MetaScenes
    {
        public MapScene map;
        public Suitcase suitcase;
        public PhotoAlbum album;
        public PrivateCollection collection;
        public Auction auction;
        /// <summary>
        /// Only BuildPhotoAlbum and BuildPrivateCollection write this, so loading the Suitcase or
        /// the Auction leaves the bubble of an earlier screen in place.
        /// </summary>
        public FBBubble bubble;     // of the screen loaded last
    }

    public static partial class Fixture
    {
        // Registers the four meta screens (and the Map); the holder is filled as the game loads them.
        public static MetaScenes MetaFixture()
        {
            MetaScenes s = new MetaScenes();
            s.map = MapFixture();
            // Each lambda runs at load time and replaces the field with the new scene's root
            // script, so a screen opened twice leaves only its latest script here.
            Scene("Suitcase", () => s.suitcase = BuildSuitcase());
            Scene("PhotoAlbum", () => s.album = BuildPhotoAlbum(s));
            Scene("PrivateCollection", () => s.collection = BuildPrivateCollection(s));
            Scene("Auction", () => s.auction = BuildAuction());
            return s;
        }

        // Continues a saved game (from level 12 on, as progress sets it) to the Map and opens a
        // meta screen with its map button.
        public static MetaScenes EnterMeta(string button, string scene, Action<GC> progress)
        {
            // The base progress comes first and the caller's progress after it, so a test can
            // override level 12 or the completed levels. EnterMap then saves, restarts and waits
            // until the Map takes input.
            EnterMap(gc => {
                gc.highestenabledlevel = 12; gc.lastcompletedlevel = gc.lastplayedlevel = 11;
                progress(gc);
            });
            // Registered only after the Map is up and before any button is clicked, so the
            // builders are in place when the meta screen loads. s.map is a new holder, separate
            // from the one EnterMap returned.
            MetaScenes s = MetaFixture();
            // GameObject.Find returns only active objects, so the named button must be active in
            // the loaded Map.
            Click(GameObject.Find(button));
            Assert.True(Until(() => SceneName == scene), "scene " + SceneName);
            // Lets one more frame pass after the scene switch before the test touches the new
            // screen.
            Frames(1);
            return s;
        }

        static GameObject MetaRoot(string name)
        {
            // The root starts inactive so that every builder can wire its fields before
            // SetActive(true) at its end; Unity runs Awake and OnEnable only on activation, after
            // those fields are set.
            GameObject root = new GameObject(name);
            root.SetActive(false);
            return root;
        }

        /// <summary>
        /// Adds a Fader first, then the extra components in order, and returns the first T found on
        /// the object. Passing Transform as T hands back the object itself, and the result is null
        /// if no such component is there.
        /// </summary>
        static T MetaFaded<T>(string name, Transform parent, params Type[] comps) where T : Component
        {
            GameObject go = SpriteGo(name, parent);
            go.AddComponent<Fader>();
            foreach (Type t in comps) go.AddComponent(t);
            return go.GetComponent<T>();
        }

        static Localize MetaText(string name, Transform parent)
        {
            // TextMeshPro and Localize sit on the same object; callers take the Localize or read
            // the TextMeshPro through GetComponent.
            return Go(name, parent, typeof(TextMeshPro), typeof(Localize)).GetComponent<Localize>();
        }

        // A trail running along its own spline (Curvy controller with a particle trail).
        static FX_TrailSpline MetaTrail(string name, Transform parent)
        {
            GameObject go = Go(name, parent);
            // A two-point spline: CP0 at the origin and CP1 300 units to the right.
            CurvySpline spl = Go<CurvySpline>("Spline", go.transform);
            Go<CurvySplineSegment>("CP0", spl.transform);
            Go<CurvySplineSegment>("CP1", spl.transform).transform.localPosition = new Vector3(300f, 0f);
            FX_TrailSpline fx = go.AddComponent<FX_TrailSpline>();
            fx.CurvyCtrl = Go<SplineController>("Ctrl", go.transform);
            fx.CurvyCtrl.Spline = spl;
            // The controller's end-of-path event calls the effect's OnPathEnd; psTrail is a child
            // of the controller, so the particles move with it along the spline.
            fx.CurvyCtrl.OnEndReached.AddListener(fx.OnPathEnd);
            fx.psTrail = Go<ParticleSystem>("psTrail", fx.CurvyCtrl.transform);
            return fx;
        }

        static FBBubble MetaBubble(Transform parent)
        {
            // Fader and Scaler come from Go's type list and are then read back into the bubble's
            // fields.
            GameObject go = Go("FBBubble", parent, typeof(Fader), typeof(Scaler));
            FBBubble b = go.AddComponent<FBBubble>();
            b.fader = go.GetComponent<Fader>();
            b.scaler = go.GetComponent<Scaler>();
            b.goBubbleBG = SpriteGo("BG", go.transform);
            b.tmptText = MetaText("Text", go.transform).GetComponent<TextMeshPro>();
            b.tmptFBLoginFail = MetaText("LoginFail", go.transform).GetComponent<TextMeshPro>();
            b.goBtnFBLogin = SpriteGo("BtnFBLogin", go.transform, true);
            b.goBtnFBLoginOutline = SpriteGo("BtnFBLoginOutline", go.transform);
            b.goBtnFBLoginText = MetaText("BtnFBLoginText", go.transform).gameObject;
            b.goBtnClose = SpriteGo("BtnClose", go.transform, true);
            b.rBusy = SpriteGo("Busy", go.transform).AddComponent<Rotator>();
            return b;
        }

        static Suitcase BuildSuitcase()
        {
            GameObject root = MetaRoot("Suitcase");
            Suitcase sc = root.AddComponent<Suitcase>();
            Transform r = root.transform;
            sc.srTrophies = new SpriteRenderer[CONSTS.NUMTROPHIES];
            sc.fxtsTrails = new FX_TrailSpline[CONSTS.NUMTROPHIES];
            // Trophy i and trail i share an index, and both arrays are sized by
            // CONSTS.NUMTROPHIES.
            for (int i = 0; i < CONSTS.NUMTROPHIES; i++)
            {
                sc.srTrophies[i] = MetaFaded<SpriteRenderer>("Trophy" + i.ToString("d2"), r);
                sc.fxtsTrails[i] = MetaTrail("TrophyTrail" + i.ToString("d2"), r);
            }
            sc.lizeTitle = MetaText("Title", r);
            sc.lizeDesc = MetaText("Description", r);
            // The same object as lizeDesc, so the key and the shown text belong to one text
            // object.
            sc.tmptDescription = sc.lizeDesc.GetComponent<TextMeshPro>();
            // A MapBurst: one 0.3-second burst that does not loop or play on awake.
            sc.psTrophyMark = MapBurst("psTrophyMark", r);
            root.SetActive(true);
            return sc;
        }

        // Photo i of a page, with its outline effect (four trails round the corners).
        static FX_PhotoSilhouette MetaSilhouette(string name, Transform parent)
        {
            GameObject go = Go(name, parent);
            FX_PhotoSilhouette fx = go.AddComponent<FX_PhotoSilhouette>();
            // The local function captures go, and its out parameter writes straight into the
            // effect's particle-system fields.
            Mover Corner(string n, Vector3 p, out ParticleSystem ps)
            {
                GameObject c = Go(n, go.transform, typeof(Mover));
                c.transform.localPosition = p;
                ps = c.AddComponent<ParticleSystem>();
                return c.GetComponent<Mover>();
            }
            // The four trail objects sit 100 units from the centre, one on each axis: left, top,
            // right and bottom.
            fx.mTrailLeft = Corner("TrailLeft", new Vector3(-100f, 0f), out fx.psTrailLeft);
            fx.mTrailTop = Corner("TrailTop", new Vector3(0f, 100f), out fx.psTrailTop);
            fx.mTrailRight = Corner("TrailRight", new Vector3(100f, 0f), out fx.psTrailRight);
            fx.mTrailBottom = Corner("TrailBottom", new Vector3(0f, -100f), out fx.psTrailBottom);
            return fx;
        }

        static PhotoAlbum BuildPhotoAlbum(MetaScenes s)
        {
            GameObject root = MetaRoot("PhotoAlbum");
            PhotoAlbum pa = root.AddComponent<PhotoAlbum>();
            Transform r = root.transform;
            int n = CONSTS.NUMPHOTOS;
            // All seven arrays have CONSTS.NUMPHOTOS entries, and index i means the same photo in
            // each. P0 is the plain page; P1 is the FBPhoto page, the only one with FBMarks.
            pa.fP0Photos = new Fader[n]; pa.fP1Photos = new Fader[n];
            pa.fP0BigPhotos = new Fader[n]; pa.fP1BigPhotos = new Fader[n];
            pa.fP1FBMarks = new Fader[n];
            pa.fxpsP0Photos = new FX_PhotoSilhouette[n]; pa.fxpsP1Photos = new FX_PhotoSilhouette[n];
            for (int i = 0; i < n; i++)
            {
                pa.fP0Photos[i] = MetaFaded<Fader>("Photo" + i, r);
                pa.fP1Photos[i] = MetaFaded<Fader>("FBPhoto" + i, r);
                // Big photos carry a Mover and a Scaler besides their Fader; small photos carry
                // only the Fader.
                pa.fP0BigPhotos[i] = MetaFaded<Fader>("BigPhoto" + i, r, typeof(Mover), typeof(Scaler));
                pa.fP1BigPhotos[i] = MetaFaded<Fader>("BigFBPhoto" + i, r, typeof(Mover), typeof(Scaler));
                pa.fP1FBMarks[i] = MetaFaded<Fader>("FBMark" + i, r);
                pa.fxpsP0Photos[i] = MetaSilhouette("PhotoOutline" + i, r);
                pa.fxpsP1Photos[i] = MetaSilhouette("FBPhotoOutline" + i, r);
            }
            // Index 0 is ArrowNext and index 1 is ArrowBack.
            pa.fArrows = new[] { MetaFaded<Fader>("ArrowNext", r), MetaFaded<Fader>("ArrowBack", r) };
            pa.fbbubble = s.bubble = MetaBubble(r);
            root.SetActive(true);
            return pa;
        }

        // The artifact story panel of the collection and the auction.
        static GameObject MetaPurchaseInfo(Transform parent, out Localize loc)
        {
            // MetaFaded<Transform> is used here only to get the object carrying Fader, Mover and
            // Scaler; loc is the Localize of its Text child.
            GameObject go = MetaFaded<Transform>("PurchaseInfo", parent, typeof(Mover), typeof(Scaler)).gameObject;
            loc = MetaText("Text", go.transform);
            return go;
        }

        static PrivateCollection BuildPrivateCollection(MetaScenes s)
        {
            GameObject root = MetaRoot("PrivateCollection");
            PrivateCollection pc = root.AddComponent<PrivateCollection>();
            // Every part of this screen hangs under ASCREEN rather than straight under the root.
            Transform a = pc.ASCREEN = Go("ASCREEN", root.transform).transform;
            pc.srArtifacts = new SpriteRenderer[CONSTS.NUMARTIFACTS];
            // One slot more than there are artifacts; the FB artifact's trail is written at index
            // 12 below.
            pc.fxtsTrails = new FX_TrailSpline[CONSTS.NUMARTIFACTS + 1];
            for (int i = 0; i < CONSTS.NUMARTIFACTS; i++)
            {
                pc.srArtifacts[i] = MetaFaded<SpriteRenderer>("Artifact" + i.ToString("d2"), a);
                pc.fxtsTrails[i] = MetaTrail("ArtifactTrail" + i.ToString("d2"), a);
            }
            pc.fFBArtifact = MetaFaded<Fader>("ArtifactFB", a);
            pc.fxtsTrails[12] = MetaTrail("ArtifactTrailFB", a);
            pc.goPurchaseInfo = MetaPurchaseInfo(a, out pc.locPurchaseInfo);
            pc.fBtnAuction = MetaFaded<Fader>("BtnAuction", a);
            pc.fa = MetaFaded<Fader>("AffordablePulse", a);
            // The bubble goes under ASCREEN and also becomes the holder's latest bubble.
            pc.fbbubble = s.bubble = MetaBubble(a);
            root.SetActive(true);
            return pc;
        }

        static SpeechBubble MetaSoldBubble(Transform parent)
        {
            GameObject go = Go("SoldBubble", parent, typeof(Fader), typeof(Scaler));
            SpeechBubble sb = go.AddComponent<SpeechBubble>();
            sb.fader = go.GetComponent<Fader>();
            sb.scaler = go.GetComponent<Scaler>();
            sb.tmptText = MetaText("Text", go.transform).GetComponent<TextMeshPro>();
            sb.dssBG = Go<DKSlicedSprite>("BG", go.transform);
            sb.dssBG.texture = new Texture2D(64, 64);
            // Shader.Find looks the shader up by name at run time, and the material is given to
            // the sliced background before the scene root is activated.
            sb.dssBG.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Particles/Alpha Blended"));
            sb.goTailSpeech = MetaFaded<Transform>("TailSpeech", go.transform).gameObject;
            sb.faderTailSpeech = sb.goTailSpeech.GetComponent<Fader>();
            sb.goTailThought = MetaFaded<Transform>("TailThought", go.transform).gameObject;
            sb.faderTailThought = sb.goTailThought.GetComponent<Fader>();
            // The bubble's own fader lists the background and the text; each tail keeps a separate
            // fader.
            sb.fader.objs = new[] { sb.dssBG.gameObject, sb.tmptText.gameObject };
            return sb;
        }

        static Auction BuildAuction()
        {
            GameObject root = MetaRoot("Auction");
            Auction au = root.AddComponent<Auction>();
            Transform r = root.transform;
            // The AudioSource sits on the root object next to the Auction script.
            au.AS = root.AddComponent<AudioSource>();
            au.srArtifactBoxes = new SpriteRenderer[CONSTS.NUMARTIFACTS];
            au.srArtifacts = new SpriteRenderer[CONSTS.NUMARTIFACTS];
            // Box i and artifact i share an index. Boxes get a Fader; artifact sprites are plain.
            for (int i = 0; i < CONSTS.NUMARTIFACTS; i++)
            {
                au.srArtifactBoxes[i] = MetaFaded<SpriteRenderer>("ArtifactBox" + i.ToString("d2"), r);
                au.srArtifacts[i] = SpriteGo("AuctionArtifact" + i.ToString("d2"), r).GetComponent<SpriteRenderer>();
            }
            au.srAuctioneer = SpriteGo("Auctioneer", r).GetComponent<SpriteRenderer>();
            au.goSold = Go("Sold", r);
            // The sold bubble is a child of goSold, so any change to goSold's active state reaches
            // it too.
            au.sbSold = MetaSoldBubble(au.goSold.transform);
            au.tmptDiamonds = Go<TextMeshPro>("Diamonds", r);
            au.goPurchaseInfo = MetaPurchaseInfo(r, out au.locPurchaseInfo);
            // Activated last, as in every meta builder, so the Auction wakes with all of its
            // fields already set.
            root.SetActive(true);
            return au;
        }
    }
}
