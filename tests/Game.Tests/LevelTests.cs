using System;
using System.IO;
using UnityEngine;
using Xunit;
using static Game.Tests.Fixture;

namespace Game.Tests
{
    public class LevelTests
    {
        // J33: a level starts: its objects collected with their IDs, the frame prepared, the
        // last played level saved, the screen undimmed and the UI unblocked.
        [Fact]
        public void J33_LevelStarts()
        {
            Boot();
            Level l = StartLevel(5, ls =>
            {
                ls.LocDet("BOXCOVER", new Vector3(300, -300));
                ls.Piece("CUTTER", 0, new Vector3(500, -500));
                ls.ObjectToFind("CUTTER", 1);
            });
            Assert.Equal("BOXCOVER", l.LDs[0].ID);
            Assert.Equal("CUTTER", l.PCHs[0].ID);
            Assert.True(l.InvTF.ContainsKey("CUTTER"));
            Assert.Equal(5, GC.Instance.lastplayedlevel);
            Assert.False(GC.Instance.blockUI);
            Assert.False(GC.Instance.goDimGame.activeSelf);
            Restart();
            Assert.Equal(5, GC.Instance.lastplayedlevel);
        }

        // Level 5's cutter in two pieces.
        static void Cutter(LevelScene ls)
        {
            ls.ObjectToFind("CUTTER", 2);
            ls.Piece("CUTTER", 0, new Vector3(300, 100));
            ls.Piece("CUTTER", 1, new Vector3(-300, 100));
        }

        // Finds the first cutter piece and lets the level save.
        static Level CutterPieceFound()
        {
            Level l = StartLevel(5, Cutter);
            Click(l.FindPCH("CUTTER", 0).gameObject);
            Assert.True(Until(() => l.InvTF["CUTTER"].PCIs[0].found && l.saveblockcnt == 0 && !l.dosave));
            return l;
        }

        // J37: with ROPE and WOOD in the inventory the level combines them by itself into the
        // LADDER (level 36), blocking the UI meanwhile; the new inventory is saved.
        [Fact]
        public void J37_CollectedObjectsCombine()
        {
            Boot();
            Level l = StartLevel(36, ls =>
            {
                ls.ObjectToFind("ROPE", 1).found = true;
                ls.ObjectToFind("WOOD", 1).found = true;
                ls.ObjectToFind("LADDER", 1).gameObject.SetActive(false);
            });
            Assert.True(Until(() => l.collectioninprogress));
            Assert.True(GC.Instance.blockUI);
            Assert.True(Until(() => !l.collectioninprogress));
            Assert.True(l.IsActiveIO("LADDER"));
            Assert.False(l.IsActiveIO("ROPE") || l.IsActiveIO("WOOD"));
            Assert.False(GC.Instance.blockUI);
            Assert.True(Until(() => !l.dosave));
            Assert.Equal("True", SavedOn("InvObj", "LADDER"));
            Assert.Equal("False", SavedOn("InvObj", "ROPE"));
            NoErrors();
        }

        // J38: hovering a spot names it; a spot without a close-up speaks its message (level 1's
        // PEDESTALDIRTY), a spot with one opens it.
        [Fact]
        public void J38_TappedSpotOpensItsCloseUpOrSpeaks()
        {
            Boot();
            Level l = StartLevel(1, ls =>
            {
                ls.LocDet("PEDESTALDIRTY", new Vector3(-300, 0));
                ls.Zoom("DRAWER", ls.LocDet("DRAWER", new Vector3(300, 0)));
            });
            LocDet drawer = l.FindLD("DRAWER");
            Pointer(At(drawer), false);
            Assert.Equal("DRAWER", l.msovld);
            Pointer(Vector3.zero, false);
            Assert.Null(l.msovld);
            Click(l.FindLD("PEDESTALDIRTY").gameObject);
            Assert.True(l.msg.showing);
            Assert.Equal("MSG/MSG_C1L01_PEDESTALINFO", l.msg.locSpeechBubble.Term);
            Assert.Null(l.activezoom);
            Assert.True(Until(() => !l.msg.showing, 4f));
            Click(drawer.gameObject);
            Assert.Same(l.Zooms["DRAWER"], l.activezoom);
            Assert.True(l.activezoom.gameObject.activeSelf);
            NoErrors();
        }

        // J39: a close-up moves in over the dimmed location, whose spots and pieces stop taking
        // taps, and takes the twinkles; its close button reverses all of that.
        [Fact]
        public void J39_CloseUpOpensAndCloses()
        {
            Boot();
            Level l = StartLevel(6, ls =>
            {
                ls.AZOOMS.localPosition = new Vector3(-800, 0);
                Zoom z = ls.Zoom("DRAWER", ls.LocDet("DRAWER", new Vector3(300, 0)));
                ls.LocDet("KNOB", new Vector3(300, 0), z.ALD.transform);
                ls.ObjectToFind("ROPE", 2);
                ls.Piece("ROPE", 0, new Vector3(-300, 0));
                ls.Piece("ROPE", 1, new Vector3(500, -100), z.APCH.transform);
            });
            Zoom zoom = l.Zooms["DRAWER"];
            LocDet drawer = l.FindLD("DRAWER");
            PieceHidden rope0 = l.FindPCH("ROPE", 0);
            Click(drawer.gameObject);
            Assert.True(GC.Instance.sfx.isPlaying(SND.SFX_ZOOMSHOW));
            Assert.False(drawer.GetComponent<Collider2D>().enabled || rope0.c2d.enabled);
            Assert.Same(zoom.LDs, l.twinkler.LDs);
            Seconds(0.4f);
            Assert.Equal(CONSTS.ZOOMPOS, zoom.transform.localPosition);
            Assert.Equal(CONSTS.SCALEONE, zoom.transform.localScale);
            Assert.True(GC.Instance.goDimLoc.activeSelf);
            Click(zoom.FindPCH("ROPE", 1).gameObject);
            Assert.False(zoom.FindPCH("ROPE", 1).gameObject.activeSelf);

            Tap(At(zoom), GC.Instance.camMain);
            Assert.Null(l.activezoom);
            Seconds(0.4f);
            Assert.False(zoom.gameObject.activeSelf);
            Assert.True(drawer.GetComponent<Collider2D>().enabled && rope0.c2d.enabled);
            Assert.Same(l.LDs, l.twinkler.LDs);
            Assert.False(GC.Instance.goDimLoc.activeSelf);
            NoErrors();
        }

        // J40: spreading two fingers zooms in to 288 around their middle, kept inside the
        // background; one finger pans while zoomed in, up to the background's edge; pinching
        // zooms out to 576 and the whole view.
        [Fact]
        public void J40_PinchZoomAndPanStayInside()
        {
            Boot();
            Level l = StartLevel(5);
            Camera cam = GC.Instance.camMain;
            Vector2 mid = cam.WorldToScreenPoint(new Vector3(600, 300));
            Pinch(mid, 100, 300);
            Assert.True(l.zoomedin);
            Assert.Equal(CONSTS.CAMORTSIZEZOOMIN, cam.orthographicSize);
            Assert.Equal(530f, cam.transform.position.x, 1);        // 600 is past the right edge
            Assert.Equal(300f, cam.transform.position.y, 1);
            for (int i = 0; i < 20; i++) Touches(new Vector2(200 + 200 * i, 700));
            Input.ClearTouches();
            Frames(1);
            Assert.Equal(-580f, cam.transform.position.x, 1);       // the left edge
            Assert.Equal(300f, cam.transform.position.y, 1);
            Pinch(mid, 300, 100);
            Assert.True(l.zoomedout);
            Assert.Equal(CONSTS.CAMORTSIZEZOOMOUT, cam.orthographicSize);
            Assert.Equal(0f, cam.transform.position.x, 1);
            Assert.Equal(0f, cam.transform.position.y, 1);
            NoErrors();
        }

        // J40: no zooming while a close-up is open.
        [Fact]
        public void J40_NoZoomWhileACloseUpIsOpen()
        {
            Boot();
            Level l = StartLevel(6, ls => ls.Zoom("DRAWER", ls.LocDet("DRAWER", new Vector3(300, 0))));
            Click(l.FindLD("DRAWER").gameObject);
            Seconds(0.4f);
            Pinch(GC.Instance.camMain.WorldToScreenPoint(new Vector3(-300, 300)), 100, 300);
            Assert.True(l.zoomedout);
            Assert.Equal(CONSTS.CAMORTSIZEZOOMOUT, GC.Instance.camMain.orthographicSize);
            NoErrors();
        }

        // J42: the skip button shows only while the skippable mini-game is on screen (level 2's
        // keypad); it does nothing until its meter has filled (120 s); then the keypad solves
        // itself and the level completes without its checkmark.
        [Fact]
        public void J42_SkipSolvesVisibleMiniGameWithFullMeter()
        {
            Boot();
            MG_L02_KEYPAD mg = null;
            Level l = StartLevel(2, ls =>
            {
                mg = Keypad(ls);
                ls.LocDet("KEYPAD", new Vector3(300, 0), null, ls.AZOOMS.Find("Z_KEYPAD").GetComponent<Zoom>());
            });
            SkipPuzzleButton sp = GC.Instance.MF.BtnSkipPuzzle;
            l.ActivateSP();                                  // as the blacklight on a painting does
            Assert.False(sp.gameObject.activeSelf);
            Click(l.FindLD("KEYPAD").gameObject);
            Seconds(0.5f);
            Assert.True(sp.gameObject.activeSelf);
            Click(sp.gameObject);
            Assert.Equal("", mg.tmptDisplay.text);
            Assert.True(Until(() => GC.Instance.skippuzzlemeter >= 1f, 121f));
            Click(sp.gameObject);
            Assert.False(sp.gameObject.activeSelf);
            Assert.Equal("817340", mg.tmptDisplay.text);
            Assert.True(Until(() => SceneName == "LevelOutro02"));
            NoErrors();
            GC gc = Restart();
            Assert.Equal(2, gc.lastcompletedlevel);
            Assert.Equal(-1, gc.lastsolvedwithouthint);
        }

        // J43: the level's mouse peeks in; tapped, it flies into the frame's mouse hole and is
        // saved as won; entering the level again shows it in the frame and no mouse peeks.
        [Fact]
        public void J43_MouseCaughtAndRemembered()
        {
            Boot();
            Action<LevelScene> build = ls => ls.Mouse("MOUSE0", new Vector3(-400, 200));
            Level l = StartLevel(5, build);
            Frames(1);
            Mouse m = l.Mice[0];
            Assert.True(m.gameObject.activeSelf);
            Assert.False(GC.Instance.MF.srMouse.enabled);
            Click(m.gameObject);
            Assert.True(GC.Instance.sfx.isPlaying(SND.SFX_GETMOUSE));
            Assert.Equal(5, GC.Instance.lastwonmouse);
            Assert.True(Until(() => GC.Instance.MF.srMouse.enabled));
            Assert.Same(GC.Instance.MF.goMouseHole.transform, m.transform.parent);
            NoErrors();
            Restart();
            Assert.Equal(5, GC.Instance.lastwonmouse);
            l = StartLevel(5, build);
            Frames(2);
            Assert.True(GC.Instance.MF.srMouse.enabled);
            Assert.False(l.Mice[0].gameObject.activeSelf);
            NoErrors();
        }

        // J44: a message (level 3's spider caught in the JAR) shows its term, Mortimer's happy
        // face and its picture over the dimmed location; a tap closes it at once.
        [Fact]
        public void J44_MessageShowsAndClosesOnTap()
        {
            Boot();
            Sprite spider = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f), 1f);
            Level l = StartLevel(3, ls =>
            {
                ls.ObjectToFind("JAR", 1).found = true;
                ls.LocDet("CUPBOARDDOOR", new Vector3(300, 0));
                ls.LocImg("CUPBOARDDOORSPIDER");
                SpriteRenderer img = SpriteGo("CapturedSpider", ls.level.msg.transform).GetComponent<SpriteRenderer>();
                img.sprite = spider;
                img.enabled = false;
                ls.level.msg.srImages = new[] { img };
            });
            Msg msg = l.msg;
            DragIO("JAR", At(l.FindLD("CUPBOARDDOOR")));
            Assert.True(Until(() => msg.showing));
            Assert.False(l.IsActiveLI("CUPBOARDDOORSPIDER"));
            Assert.Equal("MSG/MSG_C1L03_SPIDERCAUGHT", msg.locSpeechBubble.Term);
            Assert.True(msg.srFaceMortimer.enabled && msg.srFaceMortimerExpression[(int)MSGEXP.MSGE_HAPPY - 1].enabled);
            Assert.False(msg.srFaceKate.enabled);
            Assert.Same(spider, msg.srImage.sprite);
            Seconds(0.2f);
            Assert.True(GC.Instance.goDimLoc.activeSelf);
            TapScreen();
            Assert.True(Until(() => !msg.showing, 0.5f));
            Assert.False(msg.srFaceMortimer.enabled || msg.srImage.enabled);
            Assert.True(Until(() => !GC.Instance.goDimLoc.activeSelf, 0.5f));
            NoErrors();
        }

        // J45: the frame's menu button opens the in-level main menu, not while the UI is blocked
        // (here by the CUTTER's action); closing the menu gives the level back.
        [Fact]
        public void J45_MenuOpensOverTheLevel()
        {
            Boot();
            Level l = StartLevel(5, ls => ls.CutterAndClosedBox());
            CvsManager_MainMenu mm = GC.Instance.cvsmgrMainMenu;
            DragIO("CUTTER", At(l.FindLD("CLOSEDBOX")));
            Click(GC.Instance.MF.BtnMenu.gameObject);
            Assert.False(mm.pnlMain.gameObject.activeSelf);
            Assert.True(Until(() => !GC.Instance.blockUI));
            Click(GC.Instance.MF.BtnMenu.gameObject);
            Assert.True(mm.pnlMain.gameObject.activeSelf && mm.btnGoToMap.gameObject.activeSelf);
            Assert.True(GC.Instance.blockUI);
            Click(mm.btnClose.gameObject);
            Assert.True(Until(() => !GC.Instance.blockUI && !mm.pnlMain.gameObject.activeSelf));
            Assert.Equal(0, l.phase);
            NoErrors();
        }

        // J46: the menu's go-to-map leaves the level for the Map; its saved state stays for
        // Continue, also after reopening the game.
        [Fact]
        public void J46_LeavingKeepsTheLevelState()
        {
            Boot();
            CutterPieceFound();
            Click(GC.Instance.MF.BtnMenu.gameObject);
            Assert.True(GC.Instance.cvsmgrMainMenu.pnlMain.gameObject.activeSelf);
            Click(GC.Instance.cvsmgrMainMenu.btnGoToMap.gameObject);
            Assert.True(GC.Instance.blockUI);
            Assert.True(Until(() => SceneName == "Map"));
            Assert.True(GC.Instance.CheckLevelState());
            NoErrors();
            GC gc = Restart();
            Assert.True(gc.CheckLevelState());
            Assert.Equal(5, gc.lastplayedlevel);
            Assert.Equal("False", SavedOn("PCH", "PCH_CUTTER_0"));
            NoErrors();
        }

        // Level 5's tools: SCREWDRIVER in three pieces, the last in the BOX close-up, and WRENCH
        // in two, one in the close-up.
        static void Tools(LevelScene ls)
        {
            ls.AZOOMS.localPosition = new Vector3(-800, 0);
            Zoom z = ls.Zoom("BOX", ls.LocDet("BOX", new Vector3(300, 0)));
            ls.ObjectToFind("SCREWDRIVER", 3);
            ls.ObjectToFind("WRENCH", 2);
            ls.Piece("SCREWDRIVER", 0, new Vector3(-300, 100));
            ls.Piece("SCREWDRIVER", 1, new Vector3(-300, -100));
            ls.Piece("WRENCH", 0, new Vector3(0, 200));
            ls.Piece("SCREWDRIVER", 2, new Vector3(300, 0), z.APCH.transform);
            ls.Piece("WRENCH", 1, new Vector3(500, 0), z.APCH.transform);
        }

        // J47: what changed in a level — close-up pieces found (closing the BOX for good), an
        // object completed, one half found — is saved as it happens and comes back when the
        // level is entered again.
        [Fact]
        public void J47_LevelStateSavedAndRestored()
        {
            Boot();
            Level l = StartLevel(5, Tools);
            Click(l.FindLD("BOX").gameObject);
            Seconds(0.4f);
            Click(l.Zooms["BOX"].FindPCH("SCREWDRIVER", 2).gameObject);
            Click(l.Zooms["BOX"].FindPCH("WRENCH", 1).gameObject);
            Assert.Null(l.activezoom);
            Assert.False(l.IsActiveLD("BOX"));
            Click(l.FindPCH("WRENCH", 0).gameObject);
            Assert.True(Until(() => l.IsActiveIO("WRENCH") && l.saveblockcnt == 0 && !l.dosave));
            Assert.True(File.Exists(SaveFile("levelsave")));

            NoErrors();
            Restart();
            l = StartLevel(5, Tools);
            Assert.False(l.IsActiveLD("BOX"));
            Zoom z = l.Zooms["BOX"];
            foreach (PieceHidden pch in new[] { z.FindPCH("SCREWDRIVER", 2), z.FindPCH("WRENCH", 1) })
                Assert.True(pch.found && !pch.gameObject.activeSelf);
            Assert.True(l.IsActiveIO("WRENCH"));
            Assert.False(l.IsActiveIOTF("WRENCH"));
            IOToFind sd = l.InvTF["SCREWDRIVER"];
            Assert.True(sd.gameObject.activeSelf && sd.PCIs[2].found && !sd.PCIs[0].found);
            Assert.True(l.FindPCH("SCREWDRIVER", 0).gameObject.activeSelf);
            Assert.True(GC.Instance.MF.BtnHint.gameObject.activeSelf);
            NoErrors();
        }

        // J47: the saved state of another level is not applied to this one, which then saves its own.
        [Fact]
        public void J47_StateOfAnotherLevelIsIgnored()
        {
            Boot();
            CutterPieceFound();
            NoErrors();
            Restart();
            Level l = StartLevel(6, Cutter);
            Assert.True(l.FindPCH("CUTTER", 0).gameObject.activeSelf);
            Assert.False(l.InvTF["CUTTER"].PCIs[0].found);
            Assert.True(Until(() => !l.dosave));
            Assert.True(GC.Instance.CheckLevelState());
            NoErrors();
        }

        // J48: Continue on the start screen goes through the level's intro straight into the
        // level as it was left.
        [Fact]
        public void J48_ContinueResumesTheLevel()
        {
            Boot();
            CutterPieceFound();
            NoErrors();
            Restart();
            LevelScene(5, Cutter);
            StoryScene("LevelIntro05", new string[0]);
            PressUI("btnContinue");
            Assert.True(Until(() => SceneName == "Level05" && Level.Instance != null && Level.Instance.phase == 0));
            Level l = Level.Instance;
            Assert.False(l.FindPCH("CUTTER", 0).gameObject.activeSelf);
            Assert.True(l.FindPCH("CUTTER", 1).gameObject.activeSelf);
            Assert.True(l.InvTF["CUTTER"].PCIs[0].found);
            NoErrors();
        }

        // J49: the BUST on the clean pedestal completes level 1: the outro loads, the level is
        // saved as completed without a hint (checkmark), its trophy won, its state cleared.
        [Fact]
        public void J49_CompletedLevelSavesRewardsAndLoadsOutro()
        {
            Boot();
            Level l = StartLevel(1, ls => ls.Pedestal("CLEAN"));
            DragIO("BUST", At(l.FindLD("PEDESTALCLEAN")));
            Assert.True(Until(() => GC.Instance.blockUI && GC.Instance.goDimGame.activeSelf));
            Assert.True(Until(() => SceneName == "LevelOutro01"));
            NoErrors();
            GC gc = Restart();
            Assert.Equal(1, gc.lastcompletedlevel);
            Assert.Equal(1, gc.lastsolvedwithouthint);
            Assert.True(gc.trophywon[(int)TROPHIES.TR_COMPLETELEVEL1]);
            Assert.False(gc.CheckLevelState());
        }
    }
}
