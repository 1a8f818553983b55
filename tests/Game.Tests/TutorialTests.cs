using System.IO;
using UnityEngine;
using Xunit;
using static Game.Tests.Fixture;
using TS = Game.TutorialController.TUTSTAGE;

namespace Game.Tests
{
    // The tutorial stages of the tutorial level and of the levels that bring in a new widget.
    public class TutorialTests
    {
        static TutorialController TC { get { return TutorialController.Instance; } }

        static bool Showing(TS stage)
        {
            return TC.curstage == stage && TC.goMsg.activeSelf && TC.locMsg.Term == "Tutorial/" + stage;
        }

        // The tutorial level: the KEY in three pieces, the DOOR it opens, and a mouse.
        static void Tutorial(LevelScene ls)
        {
            ls.ObjectToFind("KEY", 3);
            ls.Piece("KEY", 0, new Vector3(-400, 100));
            ls.Piece("KEY", 1, new Vector3(0, 200));
            ls.Piece("KEY", 2, new Vector3(400, 100));
            ls.LocDet("DOOR", new Vector3(200, -100));
            ls.LocImg("OPENDOOR");
            ls.Mouse("MOUSE0", new Vector3(-400, -150));
        }

        // J50: level 0 leads through its stages — the objects to find (a tap), the first piece
        // (only that one can be found), the hint button, zooming (the next KEY pieces), the twinkle (the KEY made), the mouse
        // (the KEY on the DOOR) — and, once the caught mouse has landed, ends itself and goes to
        // the Map with level 1 next; it is never saved, and the done stages are kept.
        [Fact]
        public void J50_TutorialLevel()
        {
            GC gc = Boot();
            Level l = StartLevel(0, Tutorial);
            Assert.True(gc.blockUI);
            Assert.True(Until(() => Showing(TS.TS_IOTF), 3f));
            TapScreen();
            Assert.True(TC.IsStageDone(TS.TS_IOTF));
            Assert.True(Until(() => Showing(TS.TS_FIRSTPIECE) && !gc.blockUI));
            Click(l.FindPCH("KEY", 1).gameObject);	// not the piece pointed at
            Assert.False(l.FindPCH("KEY", 1).found);

            Click(l.FindPCH("KEY", 0).gameObject);
            Assert.True(TC.IsStageDone(TS.TS_FIRSTPIECE));
            Assert.True(Until(() => Showing(TS.TS_HINTBUTTON)));
            Click(l.FindPCH("KEY", 1).gameObject);
            Assert.False(l.FindPCH("KEY", 2).c2d.enabled);
            Assert.True(Until(() => Showing(TS.TS_ZOOMINOUT)));
            Assert.True(TC.IsStageDone(TS.TS_HINTBUTTON));
            Assert.True(l.FindPCH("KEY", 2).c2d.enabled);
            Click(l.FindPCH("KEY", 2).gameObject);
            Assert.True(Until(() => Showing(TS.TS_TWINKLE)));
            Assert.True(TC.IsStageDone(TS.TS_ZOOMINOUT));

            Assert.True(Until(() => !l.Inv["KEY"].transferring));
            DragIO("KEY", At(l.FindLD("DOOR")));
            Assert.False(l.IsActiveLD("DOOR"));
            Assert.True(Until(() => Showing(TS.TS_MOUSE) && !gc.blockUI));
            Assert.True(TC.IsStageDone(TS.TS_TWINKLE));
            Click(l.Mice[0].gameObject);
            Assert.True(TC.IsStageDone(TS.TS_MOUSE));
            Assert.True(Until(() => SceneName == "Map"));
            Assert.Equal(1, gc.curlevel);
            Assert.False(File.Exists(SaveFile("levelsave")));
            NoErrors();

            Restart();
            Assert.Equal(1, GC.Instance.curlevel);
            foreach (TS s in new[] { TS.TS_IOTF, TS.TS_FIRSTPIECE, TS.TS_HINTBUTTON, TS.TS_ZOOMINOUT, TS.TS_TWINKLE, TS.TS_MOUSE })
                Assert.True(TC.IsStageDone(s), s.ToString());
        }

        // J50: in the tutorial level a full hint does nothing until the first piece is found;
        // then it works and hides the hint button's stage.
        [Fact]
        public void J50_HintWaitsForTheFirstPiece()
        {
            GC gc = Boot();
            Level l = StartLevel(0, Tutorial);
            Assert.True(Until(() => Showing(TS.TS_IOTF), 3f));
            TapScreen();
            Assert.True(Until(() => gc.hintmeter >= 1f && !gc.blockUI, 61f));
            Click(gc.MF.BtnHint.gameObject);
            Assert.False(gc.blockUI);
            Assert.True(gc.hintmeter >= 1f);
            Click(l.FindPCH("KEY", 0).gameObject);
            Assert.True(Until(() => Showing(TS.TS_HINTBUTTON)));
            Click(gc.MF.BtnHint.gameObject);
            Assert.True(gc.blockUI);
            Assert.False(TC.goMsg.activeSelf);
            Assert.True(Until(() => gc.hintmeter < 0.05f));
            NoErrors();
        }

        // J51: each widget's stage shows where the widget first appears and closes with its first
        // use: the tapper and the swiper (level 1), the skip button on the keypad (level 2; it
        // closes with the close-up), the roller (level 4); done, a stage does not show again.
        [Fact]
        public void J51_TutorialStagesOfLevels1To4()
        {
            Boot();
            Level l = StartLevel(1, ls => ls.Pedestal());
            Tapper t = GameObject.Find("Sprayer").GetComponent<SprayTap>().tapper;
            DragIO("CLEANER", At(l.FindLD("PEDESTALDIRTY")));
            Assert.True(Until(() => Showing(TS.TS_TAPPER)));
            for (int i = 0; i < 3; i++)
            {
                Click(t.gameObject);
                Assert.True(Until(() => TC.IsStageDone(TS.TS_TAPPER) && (!t.busy || !t.gameObject.activeSelf)));
                Assert.False(TC.goMsg.activeSelf);
            }
            Assert.True(Until(() => !GC.Instance.blockUI));
            Vector3 at = At(l.FindLD("PEDESTALFOAMED"));
            DragIO("SPONGE", at);
            Assert.True(Until(() => Showing(TS.TS_SWIPER)));
            Pointer(at, true);
            Pointer(at + new Vector3(100, 0), true);
            Assert.True(TC.IsStageDone(TS.TS_SWIPER));
            Pointer(at, false);

            NoErrors();
            Restart();
            l = StartLevel(2, ls =>
            {
                ls.AZOOMS.localPosition = new Vector3(-800, 0);
                Keypad(ls);
                ls.LocDet("KEYPAD", new Vector3(300, 0), null, ls.AZOOMS.Find("Z_KEYPAD").GetComponent<Zoom>());
            });
            l.ActivateSP();
            Click(l.FindLD("KEYPAD").gameObject);
            Assert.True(Until(() => Showing(TS.TS_SKIPPUZZLE)));
            Tap(At(l.Zooms["KEYPAD"]), GC.Instance.camMain);
            Assert.True(Until(() => TC.IsStageDone(TS.TS_SKIPPUZZLE) && !TC.goMsg.activeSelf));

            NoErrors();
            Restart();
            Roller r = null;
            l = StartLevel(4, ls => r = ls.Manhole());
            Click(l.FindLD("MANHOLE").gameObject);
            Seconds(0.5f);
            DragIO("VALVE", At(l.Zooms["MANHOLE"].FindLD("VALVEPLACE")));
            Assert.True(Until(() => Showing(TS.TS_ROLLER)));
            Vector3 c = r.transform.position;
            Pointer(c + new Vector3(40, 0), true);
            Pointer(c + new Vector3(0, 40), true);
            Assert.True(TC.IsStageDone(TS.TS_ROLLER));
            Assert.False(TC.goMsg.activeSelf);
            Pointer(c, false);

            NoErrors();
            Restart();
            l = StartLevel(1, ls => ls.Pedestal());
            DragIO("CLEANER", At(l.FindLD("PEDESTALDIRTY")));
            Seconds(1f);
            Assert.False(TC.goMsg.activeSelf);
            NoErrors();
        }
    }
}
