using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.Fixture;
using TS = Game.TutorialController.TUTSTAGE;

namespace Game.Tests
{
    public class CLevelTests
    {
        // J81: a collection level starts: frame, hourglass and background parked, last played level
        // saved, menu hooked, undimmed; the first play shows its tutorial and waits for a tap before
        // the 93-s hourglass and the music start.
        [Fact]
        public void J81_CollectionLevelStarts()
        {
            GC gc = Boot();
            CLT1Scene(1, 30);
            EnterCLevel(0);
            TutorialController tc = TutorialController.Instance;
            Assert.True(Until(() => tc.goMsg.activeSelf));
            Assert.Equal("Tutorial/TS_CLT1", tc.locMsg.Term);
            Seconds(1f);
            Assert.Equal(-1, gc.HG.phase);	// waits for the tap
            Assert.True(gc.blockUI);
            Assert.Same(gc.MF.AHourglass, gc.HG.transform.parent);
            Assert.Same(gc.AnchorTLG, CLevel.Instance.ALBG.transform.parent);
            Assert.Same(gc.MF.ACLOTF, CLevel.Instance.ACLOTF.transform.parent);
            Assert.True(gc.MF.goBG.activeSelf);
            Assert.False(gc.MF.BtnHint.gameObject.activeSelf);
            Assert.False(gc.goDimGame.activeSelf);
            Assert.NotNull(gc.cvsmgrMainMenu.CB_OnGoToMap);
            Assert.Equal(1000, gc.lastplayedlevel);

            TapTutorial(TS.TS_CLT1);
            UntilRunning();
            Assert.InRange(gc.HG.timer, 90f, 93f);
            Assert.Equal(SND.MUS_CL, gc.curmusic);
            Assert.NotNull(gc.HG.CB_OnTimeRanOut);	// TS_HOURGLASS is not done yet
            Assert.Equal(CONSTS.CAMORTSIZEZOOMIN, gc.camMain.orthographicSize);
            NoErrors();

            Restart();
            Assert.Equal(1000, GC.Instance.lastplayedlevel);
            Assert.True(TutorialController.Instance.IsStageDone(TS.TS_CLT1));
        }

        // J82: 40 of the scene's objects stay, 20 of them required, 5 silhouettes at a time; a
        // second tap beside the list shows the penalty message; each find is replaced by the next
        // required object; all 20 found complete the level.
        [Fact]
        public void J82_CLT1FindTheListedObjects()
        {
            GC gc = Boot();
            CLT1Scene(1, 42);
            EnterCLevel(0);
            TapTutorial(TS.TS_CLT1);
            UntilRunning();
            CLevel cl = CLevel.Instance;
            CLO[] clos = cl.ACLOs.GetComponentsInChildren<CLO>(true);
            Assert.Equal(40, clos.Count(c => c.gameObject.activeSelf));
            Assert.Equal(20, cl.CLOs.Count);	// the ones not asked for: not clickable
            Assert.All(cl.CLOs, c => Assert.False(c.pc2d.enabled));
            Assert.Equal(5, cl.CLOTFs.Count);
            Assert.All(cl.CLOTFs, t => Assert.Equal("CLOTF_" + t.ID, t.name));
            Assert.Equal(15, cl.RCLOs.Count);
            Assert.Empty(cl.CLOTFs.Select(t => t.ID).Intersect(cl.CLOs.Select(c => c.ID)));

            // taps on a required object not listed yet: the second one shows the message for 5 s
            GameObject other = cl.RCLOs[0].gameObject;
            Click(other);
            Seconds(0.5f);
            Assert.False(cl.clmsg.bc2d.enabled);
            Click(other);
            Seconds(0.5f);
            Assert.True(cl.clmsg.bc2d.enabled);
            Assert.True(gc.goDimLoc.activeSelf);
            Seconds(5.5f);
            Assert.False(cl.clmsg.bc2d.enabled);
            Assert.Equal(20, cl.clotfleft);

            // a find: the object lands in its silhouette, which then shows the next one
            CLOToFind first = cl.CLOTFs[0];
            string id = first.ID;
            Vector3 silh = first.srSilh.transform.position;
            FindCLO(id);
            Assert.True(Vector3.Distance(CLOGo(id).transform.position, silh) < 50f);
            Assert.True(Until(() => first.ID != id && first.phase == 0));
            Assert.Equal(14, cl.RCLOs.Count);
            Assert.Equal(19, cl.clotfleft);

            FindCLOs(19);
            Assert.True(Until(() => SceneName == "Map"));
            Assert.Equal(0, gc.lastwondiamond);
            NoErrors();
        }

        // J82: two taps beside the list more than the tolerance (2 s) apart show no penalty.
        [Fact]
        public void J82_MissesFarApartShowNoPenalty()
        {
            Boot();
            CLT1Scene(1, 42);
            EnterCLevel(0);
            TapTutorial(TS.TS_CLT1);
            UntilRunning();
            CLevel cl = CLevel.Instance;
            GameObject other = cl.RCLOs[0].gameObject;
            Click(other);
            Seconds(CONSTS.CLRNDCLICKTOLERANCE + 0.5f);
            Click(other);
            Seconds(0.5f);
            Assert.False(cl.clmsg.bc2d.enabled);
            NoErrors();
        }

        // J83: the jigsaw: pieces start shuffled on the side places; a dragged piece comes to the
        // top, snaps into its slot within 40 units or goes back to the side areas; all placed win
        // the chapter's photo (and TR_COLLECTALLPHOTOS with all six).
        [Fact]
        public void J83_CLT2Jigsaw()
        {
            GC gc = Boot();
            for (int i = 1; i < 6; i++) gc.photowon[i] = true;
            CLT2Scene(1);
            EnterCLevel(1);
            TapTutorial(TS.TS_CLT2);
            UntilRunning();
            Assert.InRange(gc.HG.timer, 72f, 75f);
            Assert.Equal(SND.MUS_CLT2, gc.curmusic);
            CLT2 c = CLT2.Instance;
            Assert.Equal(20, c.CLT2Ps.Select(p => p.posind).Distinct().Count());
            Assert.All(c.CLT2Ps, p => Assert.Equal(c.tPPos[p.posind].localPosition.x, p.transform.localPosition.x));

            // let go away from its slot: back to the nearest side area
            CLT2P p0 = c.CLT2Ps[0];
            DragPiece(p0, new Vector3(800f, -700f));
            Assert.Equal(c.GetHighestPri() - 1, p0.srImage.sortingOrder);
            Seconds(0.6f);
            Assert.False(p0.inPlace);
            Assert.True(p0.transform.localPosition.x >= 1150f || p0.transform.localPosition.y == -958f);
            Assert.True(p0.pc2d.enabled);

            // let go 30 units off: snaps in
            DragPiece(p0, p0.targetPos + new Vector3(30f, 0f));
            Assert.True(p0.inPlace);
            Seconds(0.2f);
            Assert.Equal(p0.finalPos - p0.offsetStill, p0.transform.localPosition);
            Assert.False(p0.pc2d.enabled);

            SolveJigsaw();
            Assert.Equal(-1, gc.HG.phase);
            Assert.True(Until(() => SceneName == "Map"));
            Assert.True(gc.photowon[0]);
            Assert.True(gc.trophywon[(int)TROPHIES.TR_COLLECTALLPHOTOS]);
            Assert.Equal(1, gc.lastwondiamond);
            NoErrors();
        }

        // J84: one mouse at a time pops up; a tapped one flies to the meter, where the counter and
        // the meter mask follow as it lands; 25 caught complete the level.
        [Fact]
        public void J84_CLT3CatchTheMice()
        {
            GC gc = Boot();
            CLT3Scene(1, 5);
            EnterCLevel(2);
            TapTutorial(TS.TS_CLT3);
            UntilRunning();
            CLT3 c = CLT3.Instance;
            Assert.Same(gc.MF.goMouseMeter.transform, c.tmptNumMice.transform.parent);
            Assert.Equal("25", c.tmptNumMice.text);
            Assert.InRange(gc.HG.timer, 90f, 93f);
            Vector3 mask0 = gc.MF.tMouseMeterMask.localPosition;
            Frames(2);
            Assert.Single(c.AMICE.GetComponentsInChildren<CLT3_Mouse>(), m => m.c2d.enabled);

            int holekids = gc.MF.goMouseHole.transform.childCount;
            CatchMice(1);
            Assert.Equal("25", c.tmptNumMice.text);	// still flying
            Assert.True(Until(() => c.tmptNumMice.text == "24"));
            Frames(1);
            Assert.Equal(holekids, gc.MF.goMouseHole.transform.childCount);	// the landed mouse is gone
            Assert.Equal(Mathf.Lerp(mask0.x, 477f, 1f / 25f), gc.MF.tMouseMeterMask.localPosition.x, 2);	// the bottom frame's meter
            Frames(2);
            Assert.Single(c.AMICE.GetComponentsInChildren<CLT3_Mouse>(), m => m.c2d.enabled);

            CatchMice(24);
            Assert.True(Until(() => !c.tmptNumMice.gameObject.activeSelf));
            Assert.Equal(477f, gc.MF.tMouseMeterMask.localPosition.x, 2);
            Assert.True(Until(() => SceneName == "Map"));
            Assert.Equal(2, gc.lastwondiamond);
            NoErrors();
        }

        // J85: completing with time left stops the hourglass, wins it and the diamond (saved),
        // dims, cleans up and returns to the Map.
        [Fact]
        public void J85_CompletingWinsDiamondAndHourglass()
        {
            GC gc = Boot();
            CLT2Scene(1);
            EnterCLevel(1);
            TapTutorial(TS.TS_CLT2);
            UntilRunning();
            using var log = new LogCapture();
            SolveJigsaw();
            Assert.Equal(-1, gc.HG.phase);
            float left = gc.HG.timer;
            Seconds(1f);
            Assert.Equal(left, gc.HG.timer);
            Assert.True(Until(() => SceneName == "Map"));
            Assert.True(log.Has("Track clevel_played: clevel=2, hgwon=true"));
            Assert.True(gc.goDimGame.activeSelf);
            Assert.False(gc.MF.goBG.activeSelf);
            Assert.Null(gc.HG.CB_OnTimeRanOut);
            Assert.Null(gc.cvsmgrMainMenu.CB_OnGoToMap);
            Assert.Null(gc.cvsmgrMainMenu.CB_OnCloseMainMenu);
            Assert.True(CLT2.Instance.ALBG == null);
            NoErrors();

            Restart();
            Assert.Equal(1, GC.Instance.lastwondiamond);
            Assert.Equal(1, GC.Instance.lastwonhourglass);
            Assert.True(GC.Instance.photowon[0]);
        }

        // J86: the hourglass counts down; when it runs out the first time TS_HOURGLASS shows (the UI
        // waits for a tap), the level goes on and its completion wins no hourglass; afterwards the
        // time-out tutorial is no longer hooked.
        [Fact]
        public void J86_HourglassRunsOut()
        {
            GC gc = Boot();
            CLT2Scene(1);
            EnterCLevel(1);
            TapTutorial(TS.TS_CLT2);
            UntilRunning();
            Seconds(30f);
            Assert.InRange(gc.HG.timer, 43f, 46f);
            Assert.True(Until(() => gc.HG.timer == 0f, 50f));
            Assert.Equal(-1, gc.HG.phase);
            Assert.True(gc.blockUI);
            TapTutorial(TS.TS_HOURGLASS);
            Assert.Equal("Tutorial/TS_HOURGLASS", TutorialController.Instance.locMsg.Term);
            Assert.False(gc.blockUI);

            using var log = new LogCapture();
            SolveJigsaw();
            Assert.True(Until(() => SceneName == "Map"));
            Assert.True(log.Has("hgwon=false"));
            Assert.Equal(1, gc.lastwondiamond);
            Assert.Equal(-1, gc.lastwonhourglass);

            EnterCLevel(1);
            UntilRunning();
            Assert.Null(gc.HG.CB_OnTimeRanOut);
            NoErrors();
        }

        // J86: the tap that closes TS_HOURGLASS, on a mouse, closes the stage and catches nothing;
        // the game takes input again after the release.
        [Fact]
        public void J86_TapClosingTheHourglassStageCatchesNothing()
        {
            GC gc = Boot();
            CLT3Scene(1, 5);
            EnterCLevel(2);
            TapTutorial(TS.TS_CLT3);
            UntilRunning();
            Assert.True(Until(() => gc.HG.timer == 0f, 100f));
            CLT3_Mouse m = null;
            Assert.True(Until(() => TutorialController.Instance.goMsg.activeSelf && (m = System.Array.Find(CLT3.Instance.AMICE.GetComponentsInChildren<CLT3_Mouse>(), x => x.c2d.enabled)) != null));
            Click(m.gameObject);
            Assert.True(TutorialController.Instance.IsStageDone(TS.TS_HOURGLASS));
            Assert.False(gc.blockUI);
            Seconds(2f);
            Assert.Equal("25", CLT3.Instance.tmptNumMice.text);
            NoErrors();
        }

        // J87: the menu dims the game and pauses the hourglass and the music (a piece tapped under
        // it stays put); closing resumes; "go to map" leaves for the Map without an award, and
        // nothing stays paused there.
        [Fact]
        public void J87_PauseAndLeave()
        {
            GC gc = Boot();
            CLT2Scene(1);
            EnterCLevel(1);
            TapTutorial(TS.TS_CLT2);
            UntilRunning();
            CLT2P p0 = CLT2.Instance.CLT2Ps[0];
            DragPiece(p0, new Vector3(800f, -700f));
            Seconds(0.6f);
            Vector3 rest = p0.transform.localPosition;
            CvsManager_MainMenu mm = gc.cvsmgrMainMenu;
            Click(gc.MF.BtnMenu.gameObject);
            Assert.True(mm.pnlMain.gameObject.activeSelf);
            Assert.True(gc.goDimGame.activeSelf);
            Assert.Equal(1f, gc.faderDimGame.GetColor(0).a);
            Assert.True(GC.gamepaused);
            float t = gc.HG.timer;
            Tap(p0.transform.TransformPoint(p0.offsetStill), gc.camMain);
            Seconds(2f);
            Assert.Equal(t, gc.HG.timer);
            Assert.Equal(rest, p0.transform.localPosition);

            Click(mm.btnClose.gameObject);
            Assert.True(Until(() => !mm.pnlMain.gameObject.activeSelf));
            Assert.False(gc.goDimGame.activeSelf);
            Assert.False(GC.gamepaused);
            Assert.False(gc.blockUI);
            Seconds(1f);
            Assert.True(gc.HG.timer < t - 0.9f);

            using var log = new LogCapture();
            Click(gc.MF.BtnMenu.gameObject);
            Click(mm.btnGoToMap.gameObject);
            Assert.True(Until(() => SceneName == "Map"));
            Assert.True(log.Has("Track clevel_quit: clevel=2"));
            Assert.False(GC.gamepaused);
            Assert.Equal(CONSTS.CAMORTSIZEZOOMOUT, gc.camMain.orthographicSize);
            Assert.False(gc.MF.goBG.activeSelf);
            Assert.Equal(-1, gc.lastwondiamond);
            Assert.Equal(-1, gc.lastwonhourglass);
            NoErrors();
        }

        // J85/J87: the menu opened while the last object flies: the level completes behind it
        // (no second dim), the menu closes, the Map loads with the hourglass won and the game no
        // longer paused.
        [Fact]
        public void J85_CompletingWithMenuOpen()
        {
            GC gc = Boot();
            CLT1Scene(1, 20);
            EnterCLevel(0);
            TapTutorial(TS.TS_CLT1);
            UntilRunning();
            FindCLOs(19);
            CLOToFind last = null;
            Assert.True(Until(() => (last = CLevel.Instance.CLOTFs.Find(c => c.gameObject.activeSelf && !c.found && c.phase == 0)) != null));
            Click(CLOGo(last.ID));
            Assert.Equal(-1, gc.HG.phase);
            Click(gc.MF.BtnMenu.gameObject);
            Assert.True(gc.cvsmgrMainMenu.pnlMain.gameObject.activeSelf);
            Assert.True(Until(() => SceneName == "Map"));
            Assert.True(Until(() => !gc.cvsmgrMainMenu.pnlMain.gameObject.activeSelf));
            Assert.Equal(0, gc.lastwondiamond);
            Assert.Equal(0, gc.lastwonhourglass);
            Assert.False(GC.gamepaused);
            Assert.False(gc.blockUI);
            NoErrors();
        }

        // J82 on a wide screen: the frame runs down the left side and the silhouettes stack down
        // it, 200 units apart; a find still lands in its silhouette.
        [Fact]
        public void J82_SideFrameStacksSilhouettes()
        {
            GC gc = Boot();
            Screen.SetResolution(2400, 1080, true);
            CLT1Scene(1, 30);
            EnterCLevel(0);
            TapTutorial(TS.TS_CLT1);
            UntilRunning();
            Assert.Same(gc.MFV, gc.MF);
            var pos = CLevel.Instance.CLOTFs.Select(t => t.transform.localPosition).ToList();
            Assert.All(pos, p => Assert.Equal(0f, p.x));
            for (int i = 1; i < 5; i++) Assert.Equal(pos[i - 1].y - CONSTS.CLODIST, pos[i].y, 3);
            FindCLOs(1);
            NoErrors();
        }
    }
}
