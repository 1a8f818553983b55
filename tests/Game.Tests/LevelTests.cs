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
    }
}
