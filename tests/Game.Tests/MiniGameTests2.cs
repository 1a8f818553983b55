using UnityEngine;
using Xunit;
using static Game.Tests.Fixture;

namespace Game.Tests
{
    // The bigger mini-games of J52–J76: each solved by its rule, a wrong move, and its saved state.
    public class MiniGameTests2
    {
        // J57: the five tile groups placed on the board start the puzzle (15 shuffled tiles, one
        // already on its slot); a tile dropped away from its slot goes back; the placed tiles and
        // the shuffle are restored; each tile dragged onto its own slot completes the level.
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
            Assert.Equal(19, Reenter(19, ls => mg = Cctv(ls)) != null ? GC.Instance.lastwonmouse : 0);
            Assert.DoesNotContain(mg.Mice, m => m.gameObject.activeSelf);
            Assert.True(mg.clWoman[woman].gameObject.activeSelf);
            mg.SelectCam(woman);
            mg.WomanClicked();
            Assert.True(Until(() => MsgTerm().EndsWith("_FOUND")));
            LevelDone(19);
        }
    }
}
