using UnityEngine;
using Xunit;
using static Game.Tests.Fixture;

namespace Game.Tests
{
    // The gesture widgets actions hand over to: tap, rub, beat and turn.
    public class WidgetTests
    {
        // J109: the CLEANER on the dirty pedestal shows the tapper; each tap sprays once (taps
        // while a spray runs do nothing); the third leaves the pedestal foamed and the UI free.
        [Fact]
        public void J109_TapperSpraysUntilClean()
        {
            Boot();
            Level l = StartLevel(1, ls => ls.Pedestal());
            Tapper t = GameObject.Find("Sprayer").GetComponent<SprayTap>().tapper;
            DragIO("CLEANER", At(l.FindLD("PEDESTALDIRTY")));
            Frames(2);
            Assert.True(t.sr.enabled && t.c2d.enabled);
            Assert.True(GC.Instance.blockUI);
            Click(t.gameObject);
            Click(t.gameObject);                    // still spraying
            Assert.True(Until(() => !t.busy));
            Assert.Equal(2, t.TapsRemaining);
            Click(t.gameObject);
            Assert.True(Until(() => !t.busy));
            Assert.True(l.IsActiveLD("PEDESTALDIRTY"));
            Click(t.gameObject);
            Assert.True(Until(() => !GC.Instance.blockUI));
            Assert.Equal(0, t.TapsRemaining);
            Assert.False(t.gameObject.activeSelf);
            Assert.False(l.IsActiveLD("PEDESTALDIRTY") || l.IsActiveLI("PEDESTALDIRTY") || l.IsActiveIO("CLEANER"));
            Assert.True(l.IsActiveLD("PEDESTALFOAMED"));
            Assert.Equal(0, l.saveblockcnt);
            NoErrors();
        }

        // J110: the SPONGE on the foamed pedestal starts the swiper; rubbing back and forth fades
        // the foam with rubbing sounds until the swiped length is done: the pedestal is clean.
        [Fact]
        public void J110_RubbingCleansThePedestal()
        {
            Boot();
            Level l = StartLevel(1, ls => ls.Pedestal("FOAMED"));
            CleanerSwipe cs = GameObject.Find("CleanerSwiper").GetComponent<CleanerSwipe>();
            Vector3 at = At(l.FindLD("PEDESTALFOAMED"));
            DragIO("SPONGE", at);
            Frames(2);
            Assert.False(GC.Instance.zoomingallowed);
            Pointer(at, true);
            for (int i = 0; i < 3; i++) Pointer(at + new Vector3(i % 2 == 0 ? 100 : -100, 0), true);
            Assert.True(l.IsActiveLD("PEDESTALFOAMED"));
            Assert.True(cs.AS.isPlaying);
            for (int i = 0; i < 4; i++) Pointer(at + new Vector3(i % 2 == 0 ? 100 : -100, 0), true);
            Pointer(at, false);
            Assert.True(Until(() => !GC.Instance.blockUI));
            Assert.False(l.IsActiveLD("PEDESTALFOAMED") || l.IsActiveLI("PEDESTALFOAMED") || l.IsActiveIO("SPONGE"));
            Assert.True(l.IsActiveLD("PEDESTALCLEAN"));
            Assert.True(GC.Instance.zoomingallowed);
            Assert.Equal(0, l.saveblockcnt);
            NoErrors();
        }

        // J111: the DUSTBEATER on a dust ball shows the tapper there; each tap swings the beater
        // with its sound and fades the dust one step; at the last the dust goes and the beater
        // returns to the inventory (another ball is left).
        [Fact]
        public void J111_BeatingRemovesTheDust()
        {
            Boot();
            Level l = StartLevel(53, ls => ls.DustBalls());
            DragIO("DUSTBEATER", At(l.FindLD("DIRT0")));
            Frames(2);
            GameObject tapper = GameObject.Find("Tapper");
            Click(tapper);
            Assert.True(GC.Instance.sfx.isPlaying(SND.SFX_L53_USEDUSTBEATER));
            Seconds(1);
            Assert.True(l.IsActiveLD("DIRT0"));
            Assert.True(GC.Instance.blockUI);
            Click(tapper);
            Assert.True(Until(() => !GC.Instance.blockUI));
            Assert.False(l.IsActiveLD("DIRT0") || l.IsActiveLI("DIRT0"));
            Assert.True(l.IsActiveLD("DIRT1"));
            Assert.True(l.IsActiveIO("DUSTBEATER"));
            Assert.Equal(CONSTS.APCIORG, l.Inv["DUSTBEATER"].APCI.localPosition);
            Assert.Equal(0, l.saveblockcnt);
            NoErrors();
        }

        // J112: the VALVE on its place in the MANHOLE close-up activates ROLLER_VALVE; turning it
        // the wrong way counts nothing, two turns counterclockwise complete it: the water stops.
        [Fact]
        public void J112_RollerCompletesAfterItsTurns()
        {
            Roller r = null;
            Boot();
            Level l = StartLevel(4, ls => r = ls.Manhole());
            Click(l.FindLD("MANHOLE").gameObject);
            Seconds(0.5f);
            DragIO("VALVE", At(l.Zooms["MANHOLE"].FindLD("VALVEPLACE")));
            Seconds(1f);
            Vector3 c = r.transform.position;
            Turn(c, 0f, -1.5f);
            Assert.Equal(0f, r.curroll);
            Turn(c, -1.5f, 3f * Mathf.PI);
            Assert.True(r.curroll > 0f && !r.completed);
            Turn(c, 3f * Mathf.PI, 4f * Mathf.PI);
            Pointer(c, false);
            Assert.True(r.completed);
            Assert.True(Until(() => !GC.Instance.blockUI));
            Assert.Null(l.activezoom);
            Assert.True(Until(() => !l.LAs["WATER"].Enabled));
            Assert.False(l.IsActiveLD("MANHOLE"));
            Assert.Equal(0, l.saveblockcnt);
            NoErrors();
        }

        // Drags around c from angle a0 to a1 (radians), 40 units out; pressing first if not held.
        static void Turn(Vector3 c, float a0, float a1)
        {
            int n = Mathf.CeilToInt(Mathf.Abs(a1 - a0) / 0.3f);
            for (int i = 0; i <= n; i++)
            {
                float a = a0 + (a1 - a0) * i / n;
                Pointer(c + 40f * new Vector3(Mathf.Cos(a), Mathf.Sin(a)), true);
            }
        }
    }
}
