/*
 * The shared helper's collection-level part: the CLT1_Cn, CLT2_Cn and CLT3_Cn scenes as the code reads
 * them — CLevel with ALBG, ACLOs (CLO_<id> objects with PolygonCollider2D and
 * SpriteMask), ACLOTF and the clmsg penalty message; CLT2 with ABOARD, 20 pieces and 20 side places;
 * CLT3 with AMICE (CLT3_Mouse objects whose Clickable calls Collect, as wired in the scene), the
 * mask msm and the counter tmptNumMice — entered as the Map's collection tokens do, and played
 * with the pointer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Xunit;
using GameHost;
using GC = Game.GC;

namespace Game.Tests
{
    // What the game prints from now on (its Debug.Log lines, among them the analytics events),
    // until disposed.
    public sealed class LogCapture : IDisposable
    {
        readonly System.IO.StringWriter w = new System.IO.StringWriter();
        readonly System.IO.TextWriter old = Console.Out;
        public LogCapture() { Console.SetOut(w); }
        public bool Has(string s) { return w.ToString().Contains(s); }
        public void Dispose() { Console.SetOut(old); }
    }

    public static partial class Fixture
    {
        // A square polygon of half size h around c (collider shapes are scene data).
        static Vector2[] CLSquare(Vector2 c, float h)
        {
            return new[] { c + new Vector2(-h, -h), c + new Vector2(h, -h), c + new Vector2(h, h), c + new Vector2(-h, h) };
        }

        // Enters collection level cl as Map.OnClickedCLevel does; the scene is CLT{type}_C{chapter}.
        public static void EnterCLevel(int cl)
        {
            GC gc = GC.Instance;
            gc.nextgs = GS.GS_PLAYING; gc.nextss = SS.SS_PLAYING_LEVELINIT; gc.nextphase = 0;
            gc.curclevel = cl;
            gc.LoadScene(string.Format("CLT{0}_C{1}", gc.CLTYPE[cl], cl / 3 + 1), true);
        }

        // Waits for the level's first-play tutorial stage and taps it away.
        public static void TapTutorial(TutorialController.TUTSTAGE stage)
        {
            TutorialController tc = TutorialController.Instance;
            Assert.True(Until(() => tc.goMsg.activeSelf && tc.curstage == stage));
            TapScreen();
            Assert.True(tc.IsStageDone(stage));
        }

        // Runs until the level has started its hourglass and handed over the UI.
        public static void UntilRunning()
        {
            Assert.True(Until(() => GC.Instance.HG.phase == 0 && !GC.Instance.blockUI));
            Seconds(0.4f);	// the camera zooms in
        }

        /************************* CLT1 *************************/

        // "CLT1_C{chapter}" with n objects CLO_<100+i> in a grid over the middle of the zoomed-in view.
        public static void CLT1Scene(int chapter, int n)
        {
            Scene("CLT1_C" + chapter, () =>
            {
                GameObject root = new GameObject("CLevel");
                root.SetActive(false);
                CLevel c = root.AddComponent<CLevel>();
                c.ALBG = Go("ALBG", root.transform);
                c.ACLOs = Go("ACLOs", c.ALBG.transform);
                for (int i = 0; i < n; i++)
                {
                    GameObject go = Go("CLO_" + (100 + i), c.ACLOs.transform, typeof(PolygonCollider2D), typeof(SpriteMask));
                    go.transform.localPosition = new Vector3(664f + i % 7 * 100f, -461f - i / 7 * 90f);
                    go.GetComponent<PolygonCollider2D>().SetPath(0, CLSquare(Vector2.zero, 30f));
                    CLO clo = go.AddComponent<CLO>();
                    clo.AIMAGE = Go("AIMAGE", go.transform).transform;
                    clo.srImage = SpriteGo("Image", clo.AIMAGE).GetComponent<SpriteRenderer>();
                    clo.srImage.gameObject.AddComponent<Fader>();
                }
                c.ACLOTF = Go("ACLOTF", root.transform);
                c.clmsg = SlicedPanel<CLMsg>("CLMsg", root.transform);
                c.clmsg.transform.localPosition = new Vector3(3000f, 3000f);
                c.clmsg.tmptMsg = Go<TextMeshPro>("Text", c.clmsg.transform);
                c.clmsg.fader = c.clmsg.GetComponent<Fader>();
                c.clmsg.fader.objs = new[] { c.clmsg.gameObject, c.clmsg.tmptMsg.gameObject };
                c.clmsg.dssBG = c.clmsg.GetComponent<DKSlicedSprite>();
                c.clmsg.bc2d = c.clmsg.GetComponent<BoxCollider2D>();
                root.SetActive(true);
            });
        }

        // A sliced-sprite panel with a fader and a collider, carrying T (CLMsg, speech bubbles).
        static T SlicedPanel<T>(string name, Transform parent) where T : Component
        {
            GameObject go = Go(name, parent, typeof(DKSlicedSprite), typeof(BoxCollider2D), typeof(Fader));
            go.GetComponent<DKSlicedSprite>().texture = new Texture2D(64, 64);
            go.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Sprites/Default"));
            return go.AddComponent<T>();
        }

        public static GameObject CLOGo(string id) { return GameObject.Find("CLO_" + id); }

        // Taps the object of a shown silhouette and waits until it has landed in it.
        public static void FindCLO(string id)
        {
            CLO clo = CLOGo(id).GetComponent<CLO>();
            Click(clo.gameObject);
            Assert.True(Until(() => clo == null || !clo.srImage.enabled));
        }

        // Finds the listed objects one after the other as their silhouettes show, up to count of them.
        public static void FindCLOs(int count)
        {
            var found = new HashSet<string>();
            while (found.Count < count)
            {
                CLOToFind t = null;
                Assert.True(Until(() => (t = CLevel.Instance.CLOTFs.Find(c => c.gameObject.activeSelf && !c.found && !found.Contains(c.ID))) != null));
                found.Add(t.ID);
                FindCLO(t.ID);
            }
        }

        /************************* CLT2 *************************/

        // "CLT2_C{chapter}": a 5 x 4 board of 200-px pieces at the top left of ALBG, and 20 places in
        // the side areas (8 down the right, 12 along the bottom).
        public static void CLT2Scene(int chapter)
        {
            Scene("CLT2_C" + chapter, () =>
            {
                GameObject root = new GameObject("CLT2");
                root.SetActive(false);
                CLT2 c = root.AddComponent<CLT2>();
                c.ALBG = Go("ALBG", root.transform);
                c.ABOARD = Go("ABOARD", c.ALBG.transform);
                c.CLT2Ps = new CLT2P[20];
                c.tPPos = new Transform[20];
                for (int i = 0; i < 20; i++)
                {
                    c.tPPos[i] = Go("PPos" + i, c.ABOARD.transform).transform;
                    c.tPPos[i].localPosition = i < 8 ? new Vector3(1300f, -150f - i * 100f) : new Vector3(100f + (i - 8) * 100f, -958f);
                    GameObject go = Go("P" + i.ToString("d2"), c.ABOARD.transform, typeof(PolygonCollider2D), typeof(Mover), typeof(Scaler));
                    CLT2P p = go.AddComponent<CLT2P>();
                    p.ind = i;
                    p.w = CLT2.PW; p.h = CLT2.PH;
                    p.finalPos = new Vector3(i % CLT2.PPR * CLT2.PW + 100f, -(i / CLT2.PPR * CLT2.PH + 100f));
                    p.srImage = SpriteGo("Image", go.transform).GetComponent<SpriteRenderer>();
                    p.fader = p.srImage.gameObject.AddComponent<Fader>();
                    p.pc2d = go.GetComponent<PolygonCollider2D>();
                    p.mover = go.GetComponent<Mover>();
                    p.scaler = go.GetComponent<Scaler>();
                    p.Setup();	// what the importer did in the editor
                    p.pc2d.SetPath(0, CLSquare(p.offsetStill, 30f));
                    c.CLT2Ps[i] = p;
                }
                root.SetActive(true);
            });
        }

        // Drags a piece by its picture and lets it go with the pointer at dst (board space).
        public static void DragPiece(CLT2P p, Vector3 dst)
        {
            Camera cam = GC.Instance.camMain;
            Vector3 from = cam.WorldToScreenPoint(p.transform.TransformPoint(p.offsetStill));
            Vector3 to = cam.WorldToScreenPoint(p.transform.parent.TransformPoint(dst));
            Input.SetPointer(from, true); EngineLoop.Frame();
            Input.SetPointer(to, true); EngineLoop.Frame();
            Input.SetPointer(to, false); EngineLoop.Frame();
        }

        // Drops every piece not in place on its slot.
        public static void SolveJigsaw()
        {
            foreach (CLT2P p in CLT2.Instance.CLT2Ps)
                if (!p.inPlace) DragPiece(p, p.targetPos);
        }

        /************************* CLT3 *************************/

        // "CLT3_C{chapter}": n mouse holes in a row across the middle of the zoomed-in view, each a
        // CLT3_Mouse whose Clickable calls Collect, the flying-mouse prefab, the mask and the counter.
        public static void CLT3Scene(int chapter, int n)
        {
            Scene("CLT3_C" + chapter, () =>
            {
                GameObject root = new GameObject("CLT3");
                root.SetActive(false);
                CLT3 c = root.AddComponent<CLT3>();
                c.ALBG = Go("ALBG", root.transform);
                c.AMICE = Go("AMICE", c.ALBG.transform);
                c.AMICE.transform.localPosition = new Vector3(964f, -686f);

                Transform prefabs = Go("Prefabs", root.transform).transform;
                prefabs.gameObject.SetActive(false);
                CLT3_MouseFlying mf = Go<CLT3_MouseFlying>("MouseFlying", prefabs);
                mf.srImage = SpriteGo("Image", mf.transform).GetComponent<SpriteRenderer>();
                mf.fader = mf.srImage.gameObject.AddComponent<Fader>();
                mf.rotator = mf.gameObject.AddComponent<Rotator>();

                for (int i = 0; i < n; i++)
                {
                    GameObject go = Go("Mouse" + i, c.AMICE.transform, typeof(BoxCollider2D), typeof(Clickable));
                    go.transform.localPosition = new Vector3(-300f + i * 600f / Math.Max(1, n - 1), 0f);
                    go.GetComponent<BoxCollider2D>().size = new Vector2(80f, 80f);
                    CLT3_Mouse m = go.AddComponent<CLT3_Mouse>();
                    m.srImage = SpriteGo("Image", go.transform).GetComponent<SpriteRenderer>();
                    m.fader = m.srImage.gameObject.AddComponent<Fader>();
                    m.mover = m.srImage.gameObject.AddComponent<Mover>();
                    m.c2d = go.GetComponent<BoxCollider2D>();
                    m.refclt3_mf = mf;
                    go.GetComponent<Clickable>().Click.AddListener(m.Collect);
                }

                c.msm = Go("Mask", c.ALBG.transform, typeof(MeshFilter), typeof(MeshSpriteMask)).GetComponent<MeshSpriteMask>();
                c.msm.APC2Ds = Go("APC2Ds", c.msm.transform);
                GameObject hole = Go("Hole", c.msm.APC2Ds.transform, typeof(PolygonCollider2D));
                hole.GetComponent<PolygonCollider2D>().SetPath(0, CLSquare(new Vector2(100f, -1100f), 40f));
                c.tmptNumMice = Go<TextMeshPro>("NumMice", c.ALBG.transform);
                root.SetActive(true);
            });
        }

        // Taps the mouse that shows (one at a time), count times.
        public static void CatchMice(int count)
        {
            for (int i = 0; i < count; i++)
            {
                CLT3_Mouse m = null;
                Assert.True(Until(() => (m = Array.Find(CLT3.Instance.AMICE.GetComponentsInChildren<CLT3_Mouse>(), x => x.c2d.enabled)) != null));
                Click(m.gameObject);
            }
        }
    }
}
