using UnityEngine;
using Xunit;
using static Game.Tests.Fixture;

namespace Game.Tests
{
    // The bigger mini-games of J52–J76: each solved by its rule, a wrong move, and its saved state.
    public class MiniGameTests2
    {
        // J57: the five tile groups placed on the board start the puzzle (15 shuffled tiles, one
        // already on its slot); a tile dropped away from its slot goes back; a placed tile stays on
        // its slot; the placed tiles and the shuffle are restored; each tile dragged onto its own
        // slot completes the level.
        [Fact]
        public void J57_Tiles()
        {
            MG_L15_TILES mg = null;
            Boot();
            Level l = StartLevel(15, ls => mg = Tiles(ls));
            l.ShowZoom("TILES");
            Seconds(0.5f);
            Assert.True(Actions.CheckForAction(new Actions.ActionPair(15, "TGROUP0", "BOARD")));
            Assert.True(Until(() => l.IsActiveLI("STAGE1TILES") && !GC.Instance.blockUI));
            Vector3 Slot(int t) => mg.ABoard.TransformPoint(new Vector3(t % 5 * 160f, -(t / 5) * 160f));
            bool Placed(int t) => mg.clTiles[t].transform.parent == mg.ABoard;
            Assert.Single(mg.clTiles, c => c.transform.parent == mg.ABoard);
            int first = Placed(0) ? 1 : 0, second = Placed(first + 1) ? first + 2 : first + 1;
            Vector3 home = mg.clTiles[first].transform.position;
            DragPointer(home, Slot(first) + new Vector3(100, 0));
            Assert.True(Until(() => mg.clTiles[first].transform.position == home));
            Assert.False(Placed(first));
            DragPointer(home, Slot(first) + new Vector3(50, 0));
            Assert.True(Placed(first));
            Assert.Equal(Slot(first), mg.clTiles[first].transform.position);
            DragPointer(Slot(first), Slot(first) + new Vector3(300, -300));
            Seconds(0.5f);
            Assert.Equal(Slot(first), mg.clTiles[first].transform.position);
            Vector3 secondHome = mg.clTiles[second].transform.localPosition;

            l = Reenter(15, ls => mg = Tiles(ls));
            Assert.True(Placed(first));
            Assert.Equal(secondHome, mg.clTiles[second].transform.localPosition);
            Assert.Equal(2, System.Array.FindAll(mg.clTiles, c => c.transform.parent == mg.ABoard).Length);
            l.ShowZoom("TILES");
            Seconds(0.5f);
            for (int t = 0; t < 15; t++)
                if (!Placed(t)) DragPointer(mg.clTiles[t].transform.position, Slot(t));
            Assert.True(Until(() => l.IsActiveLI("STAGE1TILESSOLVED")));
            LevelDone(15);
        }

        // J59: the camera buttons show one screen at a time (after all six the puzzle becomes
        // skippable); the woman and the mouse keep their screens across a reload; tapping the
        // mouse wins it (saved), tapping the woman completes the level.
        [Fact]
        public void J59_Cctv()
        {
            MG_L19_CCTV mg = null;
            Boot();
            Level l = StartLevel(19, ls => mg = Cctv(ls));
            int woman = System.Array.FindIndex(mg.clWoman, w => w.gameObject.activeSelf);
            int mouse = System.Array.FindIndex(mg.Mice, m => m.gameObject.activeSelf);
            Assert.True(woman >= 0 && mouse >= 0);
            for (int c = 1; c < 6; c++)
            {
                mg.SelectCam(c);
                Assert.Single(mg.goCam, g => g.activeSelf);
                Assert.True(mg.goCam[c].activeSelf);
            }
            Assert.True(mg.spactive);

            l = Reenter(19, ls => mg = Cctv(ls));
            Assert.True(mg.clWoman[woman].gameObject.activeSelf);
            Assert.True(mg.Mice[mouse].gameObject.activeSelf);
            mg.SelectCam(mouse);
            mg.MouseClicked(mouse);
            Assert.Equal(19, GC.Instance.lastwonmouse);
            Reenter(19, ls => mg = Cctv(ls));
            Assert.Equal(19, GC.Instance.lastwonmouse);
            Assert.DoesNotContain(mg.Mice, m => m.gameObject.activeSelf);
            Assert.True(mg.clWoman[woman].gameObject.activeSelf);
            mg.SelectCam(woman);
            mg.WomanClicked();
            Assert.True(Until(() => MsgTerm().EndsWith("_FOUND")));
            LevelDone(19);
        }

        // J63: with the fly net, flies take the paths one after another; a fly that reaches the
        // end is lost, one tapped is caught; the caught flies count again after a reload; the
        // fifth uses up the net and completes the level.
        [Fact]
        public void J63_Flies()
        {
            MG_L24_FLIES mg = null;
            Boot();
            Level l = StartLevel(24, ls => mg = Flies(ls));
            GameObject fly = mg.atorFly.gameObject;
            Assert.True(Until(() => fly.activeSelf));
            Assert.True(Until(() => !fly.activeSelf));
            Assert.False(l.IsActiveLI("FLY01"));
            void Catch(string li)
            {
                Assert.True(Until(() => fly.activeSelf && fly.transform.position.x > -500 && !GC.Instance.blockUI));
                Click(fly);
                Assert.True(Until(() => l.IsActiveLI(li) && !l.FindLI(li).GetComponent<Mover>().moving));
            }
            Catch("FLY01");
            Catch("FLY02");

            l = Reenter(24, ls => mg = Flies(ls));
            fly = mg.atorFly.gameObject;
            Catch("FLY03");
            Catch("FLY04");
            Catch("FLY05");
            Assert.True(Until(() => !l.IsActiveIO("FLYNET")));
            LevelDone(24);
        }

        // J64: in the BLOCKS close-up a block slides only along its long axis and stops at other
        // blocks; the code's 20 moves free the way and block 0 slid out to the right completes
        // the level.
        [Fact]
        public void J64_SlidingBlocks()
        {
            MG_L26_BLOCKS mg = null;
            Boot();
            Level l = StartLevel(26, ls => mg = Blocks(ls));
            l.ShowZoom("BLOCKS");
            Seconds(0.5f);
            Vector3[] dirs = { new Vector3(0, 100), new Vector3(100, 0), new Vector3(0, -100), new Vector3(-100, 0) };
            void Slide(int b, Vector3 d)
            {
                Assert.True(Until(() => !GC.Instance.blockUI && mg.phase == 10));
                Transform t = mg.goBlocks[b].transform;
                Vector3 p = t.position + (Vector3)t.GetComponent<BoxCollider2D>().offset;
                Camera cam = GC.Instance.camMain;
                for (int i = 0; i <= 20; i++)
                {
                    UnityEngine.Input.SetPointer(cam.WorldToScreenPoint(p + d * i / 20f), true);
                    Frames(1);
                }
                Frames(2);
                UnityEngine.Input.SetPointer(cam.WorldToScreenPoint(p + d), false);
                Frames(2);
            }
            Vector3 b1 = mg.goBlocks[1].transform.localPosition;
            Slide(1, dirs[2] * 2);
            Assert.Equal(b1, mg.goBlocks[1].transform.localPosition);
            Slide(1, dirs[1]);
            Assert.Equal(b1, mg.goBlocks[1].transform.localPosition);
            int[,] sol = { {0,1,1}, {1,2,3}, {2,3,1}, {4,3,1}, {6,0,3}, {5,1,3}, {0,3,1}, {7,0,2}, {9,1,4}, {1,2,1},
                           {7,2,2}, {5,3,4}, {7,0,2}, {8,3,3}, {9,3,3}, {6,2,3}, {3,2,3}, {2,1,3}, {4,1,3}, {7,0,2} };
            for (int m = 0; m < 20; m++)
            {
                Vector3 before = mg.goBlocks[sol[m, 0]].transform.localPosition;
                Slide(sol[m, 0], dirs[sol[m, 1]] * sol[m, 2]);
                Assert.Equal(before + dirs[sol[m, 1]] * sol[m, 2], mg.goBlocks[sol[m, 0]].transform.localPosition);
            }
            Slide(0, dirs[1] * 6);
            LevelDone(26);
        }

        // J70: the hint shows the marker pointing to the goal; holding the wheel steers the
        // balloon; the border stops it and shows the dust storm once; position and storm are
        // restored; the menu pauses it (dim on, frame off) and closing the menu resumes it;
        // reaching the goal circle lands it and completes the level.
        [Fact]
        public void J70_BalloonFlight()
        {
            MG_L43_BALLOON mg = null;
            var goal = new Vector3(1000, -5700);
            Boot();
            Level l = StartLevel(43, ls => mg = Balloon(ls, goal));
            mg.OnClickedHint();
            Assert.True(mg.srMarker.enabled);
            Assert.Equal(67.5f, mg.srMarker.transform.localEulerAngles.z, 0);
            Camera cam = GC.Instance.camMain;
            void Hold(Vector3 d, float s)
            {
                Input.SetPointer(cam.WorldToScreenPoint(mg.AWHEEL.position + d), true);
                Seconds(s);
                Input.SetPointer(cam.WorldToScreenPoint(mg.AWHEEL.position + d), false);
                Frames(1);
            }
            Vector3 map = mg.AMAP.position;
            Hold(new Vector3(-100, 0), 2f);
            Assert.InRange(mg.AMAP.position.x - map.x, 190f, 220f);
            Assert.Equal(-1, mg.sbDustStorm.phase);
            Hold(new Vector3(-100, 0), 10f);
            Assert.NotEqual(-1, mg.sbDustStorm.phase);
            map = mg.AMAP.position;
            Seconds(5f);
            Assert.Equal(map, mg.AMAP.position);

            l = Reenter(43, ls => mg = Balloon(ls, goal));
            Assert.Equal((Vector2)map, (Vector2)mg.AMAP.position);
            Hold(new Vector3(-100, 0), 1f);
            Assert.Equal(-1, mg.sbDustStorm.phase);
            Hold(new Vector3(0, 100), 1f);
            Click(GC.Instance.MF.BtnMenu.gameObject);
            Assert.Equal(1000, mg.phase);
            Assert.False(GC.Instance.MF.gameObject.activeSelf);
            Assert.True(GC.Instance.faderDimGame.gameObject.activeSelf);
            map = mg.AMAP.position;
            Seconds(1f);
            Assert.Equal(map, mg.AMAP.position);
            Click(GameObject.Find("btnClose"));
            Assert.True(Until(() => mg.phase == 10));
            Assert.True(GC.Instance.MF.gameObject.activeSelf);
            LevelDone(43);
        }

        // J71: the bricks from the three bags start the masonry (skippable); a brick too wide for
        // the rest of the row is refused, undo takes the last one back; a full row hides its
        // window cover and lays mortar; the laid bricks are restored; four full rows (the code's
        // 15 bricks) wall up the window and complete the level.
        [Fact]
        public void J71_Masonry()
        {
            MG_L48_MASONRY mg = null;
            Boot();
            Level l = StartLevel(48, ls => mg = Masonry(ls));
            l.ShowZoom("WINDOW");
            Assert.True(Until(() => mg.spactive && !GC.Instance.blockUI));
            Assert.False(l.IsActiveIO("BRICKS0"));
            Transform Brick(int type, int i) => mg.ABRICKPILE[type].GetChild(i);
            void Lay(params int[] types)
            {
                foreach (int t in types) { mg.BrickClicked(t); Assert.True(Until(() => !GC.Instance.blockUI)); }
            }
            Vector3 pile = Brick(4, 0).localPosition;
            Lay(4, 4, 4);
            Assert.Equal(pile, Brick(4, 0).localPosition);
            Assert.NotEqual(new Vector3(0, 40), Brick(4, 2).localPosition);
            mg.UndoClicked();
            Assert.True(Until(() => !GC.Instance.blockUI));
            Assert.Equal(new Vector3(0, 20), Brick(4, 1).localPosition);
            Lay(4, 1);
            Assert.True(Until(() => !l.IsActiveLI("WINDOWCOVER_0")));
            Assert.True(mg.fMortars[0].GetComponent<SpriteRenderer>().enabled);
            Vector3 laid = Brick(1, 2).localPosition;

            l = Reenter(48, ls => mg = Masonry(ls));
            Frames(2);
            Assert.Equal(laid, Brick(1, 2).localPosition);
            Assert.True(mg.fMortars[0].GetComponent<SpriteRenderer>().enabled);
            Assert.True(l.IsActiveLI("WINDOWCOVER_1"));
            l.ShowZoom("WINDOW");
            Seconds(0.5f);
            Lay(4, 3, 2, 3, 3, 1, 0, 2, 2, 1, 0, 0);
            Assert.False(l.IsActiveLI("WINDOWCOVER_3"));
            LevelDone(48);
        }

        // J72: the arrows walk Morty; the switch he steps on opens door 0 and leaving it closes
        // the door; walking through the key takes it (the KEY piece flies to the inventory); the
        // cave is restored where he stopped; the lock opens with the key and the exit completes
        // the level.
        [Fact]
        public void J72_Cave()
        {
            MG_L50_CAVE mg = null;
            Boot();
            Level l = StartLevel(50, ls => mg = Cave(ls));
            Transform morty = mg.Morty.transform;
            float x0 = morty.localPosition.x;
            mg.OnArrowRightDown();
            Assert.Equal("R1", mg.srArrowRight.sprite.name);
            Assert.True(Until(() => mg.Doors[0].state == 1));
            Assert.True(morty.localPosition.x > x0 + 250);
            Assert.True(Until(() => mg.Doors[0].state == -1));
            Assert.False(mg.goKey.activeSelf);
            Assert.True(Until(() => l.IsActiveIO("KEY")));
            mg.OnArrowRightUp();
            Frames(2);
            float x = morty.localPosition.x;
            Assert.True(x < 50, "before the lock");
            Seconds(1f);
            Assert.Equal(x, morty.localPosition.x);
            Assert.True(mg.goLockedDoor.activeSelf);

            l = Reenter(50, ls => mg = Cave(ls));
            Assert.Equal(x, mg.Morty.transform.localPosition.x, 1);
            Assert.False(mg.goKey.activeSelf);
            Assert.True(l.IsActiveIO("KEY"));
            mg.OnArrowRightDown();
            Assert.True(Until(() => !mg.goLockedDoor.activeSelf));
            Assert.False(l.IsActiveIO("KEY"));
            LevelDone(50);
        }

        // J76: the VAN brings the next table down the ramp (which one is restored on re-entry);
        // with the dolly cart under it, a drag not far enough lets the table back; dragged past
        // the line it rolls onto the cart: the van's next table for the first, the level
        // complete for the last.
        [Fact]
        public void J76_DollyTable()
        {
            MG_L60_DOLLY mg = null;
            Boot();
            Level l = StartLevel(60, ls => mg = Dolly(ls));
            Vector3 at = l.FindLD("TABLE").transform.position;
            void Roll(bool far)
            {
                Assert.True(Actions.CheckForAction(new Actions.ActionPair(60, "DOLLYCART", "RAMPPLACE")));
                Assert.True(Until(() => l.IsActiveLD("TABLE") && !GC.Instance.blockUI));
                Assert.True(l.IsActiveLI("DOLLYCART"));
                if (!far) return;
                DragPointer(at, at + new Vector3(0, 40));
                Assert.True(Until(() => !l.FindLI("TABLE" + mg.tableout).GetComponent<Mover>().moving));
                Assert.Equal(at, l.FindLI("TABLE" + mg.tableout).transform.position);
                DragPointer(at, at + new Vector3(0, 200));
            }
            Click(GameObject.Find("LD_VAN"));
            Assert.True(Until(() => l.IsActiveLD("RAMPPLACE") && !GC.Instance.blockUI));
            Assert.Equal(1, mg.tableout);

            l = Reenter(60, ls => mg = Dolly(ls));
            Assert.Equal(1, mg.tableout);
            Assert.Equal(at, l.FindLI("TABLE1").transform.position);
            Roll(false);
            DragPointer(at, at + new Vector3(0, 200));
            Assert.True(Until(() => l.IsActiveLD("VAN") && !GC.Instance.blockUI));
            Assert.False(l.IsActiveLI("TABLE1"));
            Assert.False(l.IsActiveLD("TABLE"));
            Assert.Equal(-1, mg.tableout);

            Click(GameObject.Find("LD_VAN"));
            Assert.True(Until(() => mg.tableout == 2 && !GC.Instance.blockUI));
            Roll(true);
            LevelDone(60);
        }

        // J55 (on the shipped maze, src/Resources/gamedata/Maze.bytes): the GPS in the taxi starts
        // the drive; the taxi follows the street north from (131, 102), turns the corner by itself
        // and stops at each junction with the possible turns shown; right, forward, then left lead
        // to the corner that turns south to the goal (214, 194) and completes the level.
        [Fact]
        public void J55_GpsMaze()
        {
            MG_L13_GPS mg = null;
            Boot();
            Level l = StartLevel(13, ls => mg = Gps(ls));
            Assert.True(Actions.CheckForAction(new Actions.ActionPair(13, "GPS", "TAXI")));
            void Junction(int x, int y, bool f, bool r, bool left, int dir)
            {
                Assert.True(Until(() => mg.phase == 20, 20f));
                Assert.Equal((x, y), (mg.curX, mg.curY));
                Assert.Equal((f, r, left), (mg.srForward.enabled, mg.srRight.enabled, mg.srLeft.enabled));
                mg.OnClickedDir(dir);
            }
            Junction(172, 80, true, true, false, 1);
            Assert.Same(l.Zooms["GPS"], l.activezoom);
            Junction(172, 140, true, true, true, 0);
            Junction(172, 189, true, false, true, 3);
            Assert.True(Until(() => mg.curX == 214 && mg.curY == 194, 20f));
            LevelDone(13);
        }

        // J67: tapping an axis folds the sheet over it (its axis buttons go); undo unfolds; the
        // folds are saved and replayed on re-entry; folds H0, H2, V0 bring the front tiles (0, 2),
        // (1, 0), (2, 0), (3, 2) on top and complete the level.
        [Fact]
        public void J67_PaperFolding()
        {
            MG_L37_PAPER mg = null;
            Boot();
            Level l = StartLevel(37, ls => mg = Paper(ls));
            GameObject Axis(bool h, int i)
            {
                Vector3 p = h ? new Vector3(606, 160 - 160 * i) : new Vector3(-160 + 160 * i, -511);
                foreach (Transform c in mg.APAPER)
                    if (c.GetComponent<Clickable>() != null && (c.localPosition - p).magnitude < 1) return c.gameObject;
                return null;
            }
            void Fold(bool h, int i)
            {
                if (l.activezoom == null) { l.ShowZoom("PAPER"); Seconds(0.5f); }
                Assert.True(Until(() => !GC.Instance.blockUI));
                Click(Axis(h, i));
                Assert.True(GC.Instance.blockUI);
                Assert.False(Axis(h, i).activeSelf);
            }
            Fold(false, 2);
            Assert.True(Until(() => !GC.Instance.blockUI));
            Assert.True(mg.goBtnUndo.activeSelf);
            mg.Undo();
            Assert.True(Until(() => !GC.Instance.blockUI));
            Assert.True(Axis(false, 2).activeSelf);
            Assert.False(mg.goBtnUndo.activeSelf);
            Fold(true, 0);
            Assert.True(Until(() => !GC.Instance.blockUI));

            l = Reenter(37, ls => mg = Paper(ls));
            Assert.False(Axis(true, 0).activeSelf);
            Assert.True(mg.goBtnUndo.activeSelf);
            Fold(true, 2);
            Assert.True(Until(() => !GC.Instance.blockUI));
            Assert.Equal("Level37", SceneName);
            Fold(false, 0);
            LevelDone(37);
        }
    }
}
