using System.IO;
using UnityEngine;
using Xunit;
using static Game.Tests.Fixture;

namespace Game.Tests
{
    // Hidden pieces, objects to find, inventory objects and hints (level 5's cutter).
    public class InventoryTests
    {
        static Level Cutter(int pieces)
        {
            return StartLevel(5, ls =>
            {
                ls.ObjectToFind("CUTTER", pieces);
                for (int i = 0; i < pieces; i++) ls.Piece("CUTTER", i, new Vector3(300 - 600 * i, 100));
            });
        }

        // J34: a tapped piece hides and flies to its slot; on landing its PieceInv is found and the
        // save block it raised is released while the object still misses a piece.
        [Fact]
        public void J34_FoundPieceFliesToItsSlot()
        {
            Boot();
            Level l = Cutter(2);
            PieceHidden pch = l.FindPCH("CUTTER", 0);
            Click(pch.gameObject);
            Assert.True(pch.found);
            Assert.False(pch.gameObject.activeSelf);
            Assert.True(GC.Instance.sfx.isPlaying(SND.SFX_PIECECOLLECTED));
            Assert.Equal(1, l.saveblockcnt);
            Assert.NotNull(Object.FindObjectOfType<PieceFlying>());
            IOToFind iotf = l.InvTF["CUTTER"];
            Assert.True(Until(() => iotf.PCIs[0].found));
            Assert.False(iotf.PCIs[0].gameObject.activeSelf);
            Assert.False(iotf.found);
            Assert.Equal(0, l.saveblockcnt);
            Assert.False(l.Inv.ContainsKey("CUTTER"));
            NoErrors();
        }

        // J34: a press on a piece that ends after the view was dragged with it (panning while
        // zoomed in) does not take it; a tap does.
        [Fact]
        public void J34_PieceUnderADraggedViewIsNotTaken()
        {
            Boot();
            Level l = Cutter(1);
            PieceHidden pch = l.FindPCH("CUTTER", 0);
            Camera cam = GC.Instance.camMain;
            Pinch(cam.WorldToScreenPoint(pch.transform.position), 100, 300);
            Assert.True(l.zoomedin);
            Vector3 org = cam.transform.position;
            Vector2 p = cam.WorldToScreenPoint(At(pch));
            for (int i = 0; i <= 4; i++) Touches(p + new Vector2(30 * i, 0));
            Input.SetTouches(new Touch { position = p + new Vector2(120, 0), phase = TouchPhase.Ended });
            Frames(2);
            Assert.True((cam.transform.position - org).magnitude > 10f);
            Assert.True(pch.gameObject.activeSelf && !pch.found);
            Click(pch.gameObject);
            Assert.True(pch.found);
            NoErrors();
        }

        // J35: the last piece landing turns the object to find into an inventory object in the
        // frame, built with its pieces and name tag, which flies to its place in the bar.
        [Fact]
        public void J35_LastPieceMakesInventoryObject()
        {
            Boot();
            Level l = Cutter(1);
            IOToFind iotf = l.InvTF["CUTTER"];
            Click(l.FindPCH("CUTTER", 0).gameObject);
            Assert.True(Until(() => l.Inv.ContainsKey("CUTTER")));
            InvObj io = l.Inv["CUTTER"];
            Assert.Equal("IO_CUTTER", io.name);
            Assert.Same(GC.Instance.MF.AIO, io.transform.parent);
            Assert.Equal("IO/IO_C1L05_CUTTER", io.locNameTag.Term);
            Assert.Same(io.APCIUL, iotf.PCIs[0].transform.parent);
            Assert.True(io.transferring);
            Assert.True(Until(() => !io.transferring && !iotf.gameObject.activeSelf));
            Assert.Equal(io.targetPos, io.transform.localPosition);
            Assert.Equal(0, l.saveblockcnt);
            NoErrors();
        }

        // J36: dragged, the object follows the pointer and names the spot under it; dropped on a
        // spot without an action it goes home with the wrong-use sound; dropped on its spot
        // (CUTTER on CLOSEDBOX) while zoomed in, the view zooms out, then the action opens the
        // box and uses the cutter up.
        [Fact]
        public void J36_InventoryObjectUsedOnSpot()
        {
            Boot();
            Level l = StartLevel(5, ls =>
            {
                ls.CutterAndClosedBox();
                ls.LocDet("SHELF", new Vector3(-300, 100));
            });
            InvObj io = l.Inv["CUTTER"];
            Vector3 shelf = At(l.FindLD("SHELF"));
            Pointer(At(io), true, GC.Instance.camUI);
            Pointer(shelf, true);
            Assert.Equal("SHELF", l.msovld);
            Assert.Equal(shelf.x, io.APCI.position.x, 0);    // held under the pointer (both cameras alike)
            Pointer(shelf, false);
            Assert.True(GC.Instance.sfx.isPlaying(SND.SFX_WRONGUSE));
            Assert.True(Until(() => io.APCI.localPosition == CONSTS.APCIORG));
            Assert.True(l.IsActiveLD("CLOSEDBOX"));

            Vector3 box = At(l.FindLD("CLOSEDBOX"));
            Pinch(GC.Instance.camMain.WorldToScreenPoint(box), 100, 300);     // used zoomed in:
            DragIO("CUTTER", box);
            Assert.False(GC.Instance.blockUI);
            Assert.True(Until(() => l.zoomedout && GC.Instance.blockUI));   // the action after zooming out
            Assert.True(Until(() => !GC.Instance.blockUI));
            Assert.False(l.IsActiveLD("CLOSEDBOX"));
            Assert.True(l.IsActiveLD("BOX"));
            Assert.False(l.IsActiveLI("BOXCOVER"));
            Assert.False(l.IsActiveIO("CUTTER"));
            Assert.Equal(0, l.saveblockcnt);
            NoErrors();
        }

        // J36 (level 9): the wrench dropped on the spare wheel in the trunk close-up (its action
        // works only in CARSIDE) goes back home.
        [Fact]
        public void J36_WrenchOnSpareWheelOutsideCarSideGoesHome()
        {
            Boot();
            Level l = StartLevel(9, ls =>
            {
                ls.ObjectToFind("WRENCH", 1).found = true;
                Zoom z = ls.Zoom("TRUNK", ls.LocDet("TRUNK", new Vector3(300, 0)));
                ls.LocDet("SPAREWHEEL", new Vector3(0, 0), z.ALD.transform);
            });
            Click(l.FindLD("TRUNK").gameObject);
            Seconds(0.4f);
            Assert.Equal("TRUNK", l.activezoom.ID);
            InvObj io = l.Inv["WRENCH"];
            DragIO("WRENCH", At(l.activezoom.FindLD("SPAREWHEEL")));
            Assert.True(Until(() => io.APCI.localPosition == CONSTS.APCIORG, 1f));
            NoErrors();
        }

        // J41: with the only piece left in a closed close-up, the hint marks the spot that opens it.
        [Fact]
        public void J41_HintShowsTheSpotOfACloseUpWithAPiece()
        {
            Boot();
            Level l = StartLevel(6, ls =>
            {
                Zoom z = ls.Zoom("DRAWER", ls.LocDet("DRAWER", new Vector3(300, 0)));
                ls.ObjectToFind("ROPE", 1);
                ls.Piece("ROPE", 0, new Vector3(500, -100), z.APCH.transform);
            });
            Assert.True(GC.Instance.MF.BtnHint.gameObject.activeSelf);
            Assert.True(Until(() => GC.Instance.hintmeter >= 1f, 61f));
            Click(GC.Instance.MF.BtnHint.gameObject);
            Assert.True(Until(() => l.phase == 0 && !GC.Instance.blockUI));
            GameObject mark = GameObject.Find("psHintMark(Clone)");
            Assert.True((mark.transform.position - l.FindLD("DRAWER").Twinkle.transform.position).magnitude < 1f);
            NoErrors();
        }

        // J41: the hint button does nothing until the meter is full (60 s); then the hint flies to
        // the unfound piece and marks it, the meter empties and the hint is counted and saved;
        // with nothing left to find the button hides.
        [Fact]
        public void J41_HintOnlyWithFullMeter()
        {
            Boot();
            Level l = Cutter(1);
            HintButton hb = GC.Instance.MF.BtnHint;
            Assert.True(hb.gameObject.activeSelf);
            Click(hb.gameObject);
            Assert.Equal(0, l.phase);
            Assert.False(GC.Instance.blockUI);

            Assert.True(Until(() => hb.imFiller.fillAmount >= 1f, 61f));
            Click(hb.gameObject);
            Assert.True(GC.Instance.blockUI);
            Assert.True(Until(() => GC.Instance.hintmeter < 0.05f));     // spent as the hint sets off, refilling
            Assert.True(Until(() => l.phase == 0 && !GC.Instance.blockUI));
            GameObject mark = GameObject.Find("psHintMark(Clone)");
            PieceHidden pch = l.FindPCH("CUTTER", 0);
            Assert.True((mark.transform.position - pch.transform.position).magnitude < 1f);
            Assert.True(Until(() => !l.dosave));
            Assert.Contains("<numhintsused>1</numhintsused>", File.ReadAllText(SaveFile("levelsave")));

            Click(pch.gameObject);
            Assert.False(hb.gameObject.activeSelf);
            NoErrors();
        }
    }
}
