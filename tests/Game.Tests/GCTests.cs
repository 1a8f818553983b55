/*
 * Tests of the game controller GC. Each one boots the game through Fixture into a fresh data
 * folder and reaches the single GC instance. It changes state through GC, the UI or the store, and
 * often calls Restart to boot again on the same folder, which proves what was written to disk.
 * Tests share static state (GC.Instance, Fixture.DataDir, StandInStore.Owned), so the assembly
 * attribute in Fixture runs them one at a time. Each test ends with NoErrors, which fails if the
 * engine loop caught an exception in the game's code.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using I2.Loc;
using Xunit;
using static Game.Tests.Fixture;

namespace Game.Tests
{
    public class GCTests
    {
        // J114 and J113: a new game starts from the defaults; everything saved is read back after
        // a restart.
        [Fact]
        public void J113_J114_SaveAndLoadRoundTrip()
        {
            // The data folder is new and empty, so the asserts below see the values a game has
            // with no save at all.
            GC gc = Boot();
            Assert.Equal(-2, gc.curlevel);
            Assert.Equal(0, gc.curchapter);
            Assert.Equal(0, gc.lastcompletedlevel + gc.lastplayedlevel + gc.diamondsowned);
            Assert.Equal(1, gc.highestenabledlevel);
            Assert.Equal(-1, gc.lastwonmouse);
            Assert.Equal(-1, gc.lastwondiamond);
            // By default only index 1 of ChaptersUnlocked is true; index 0 is false.
            Assert.Equal(new[] { false, true, false, false, false, false, false }, gc.ChaptersUnlocked);
            Assert.DoesNotContain(true, gc.mousewon);
            Assert.Equal(1f, gc.musvolume);

            // Each field gets a different value, so a value loaded into the wrong member fails the
            // asserts after the restart.
            gc.curlevel = 23; gc.lastcompletedlevel = 22; gc.lastplayedlevel = 1004; gc.highestenabledlevel = 24;
            gc.lastwonmouse = 22; gc.lastsolvedwithouthint = 21; gc.lastwondiamond = 5; gc.lastwonhourglass = 6;
            gc.mousewon[60] = gc.solvedwithouthint[0] = gc.diamondwon[17] = gc.hourglasswon[3] = true;
            gc.photowon[5] = gc.photoshown[4] = gc.fbalbumrevealed = true;
            gc.trophywon[13] = gc.trophyshown[2] = true;
            gc.artifactbought[11] = gc.artifactshown[0] = gc.fbartifactbought = gc.fbartifactshown = true;
            gc.diamondsowned = 37;
            gc.mapimgon[15] = true;
            // curchapter is never assigned before the save, yet it is expected to read back as 3.
            gc.ChaptersUnlocked[3] = true;
            gc.hintmeter = 0.25f; gc.musvolume = 0.5f; gc.sfxvolume = 0.75f; gc.ambvolume = 0.3f;
            // The language and the tutorial stages live outside GC, but they must survive the same
            // save and restart.
            LocalizationManager.CurrentLanguageCode = "es";
            TutorialController.Instance.stagedone[4] = true;
            gc.SaveGame();

            // Restart checks NoErrors first and then boots on the same DataDir, so the reload
            // reads the files SaveGame just wrote.
            gc = Restart();
            Assert.Equal(new[] { 23, 3, 22, 1004, 24 }, new[] { gc.curlevel, gc.curchapter, gc.lastcompletedlevel, gc.lastplayedlevel, gc.highestenabledlevel });
            Assert.Equal(new[] { 22, 21, 5, 6 }, new[] { gc.lastwonmouse, gc.lastsolvedwithouthint, gc.lastwondiamond, gc.lastwonhourglass });
            Assert.True(gc.mousewon[60] && gc.solvedwithouthint[0] && gc.diamondwon[17] && gc.hourglasswon[3]);
            // The neighbouring indices must stay false, so a load that sets whole runs of flags
            // would fail here.
            Assert.False(gc.mousewon[59] || gc.diamondwon[16]);
            Assert.True(gc.photowon[5] && gc.photoshown[4] && gc.fbalbumrevealed);
            Assert.True(gc.trophywon[13] && gc.trophyshown[2]);
            Assert.True(gc.artifactbought[11] && gc.artifactshown[0] && gc.fbartifactbought && gc.fbartifactshown);
            Assert.Equal(37, gc.diamondsowned);
            Assert.True(gc.mapimgon[15]);
            Assert.True(gc.ChaptersUnlocked[3]);
            Assert.False(gc.ChaptersUnlocked[2]);
            Assert.Equal(new[] { 0.25f, 0.5f, 0.75f, 0.3f }, new[] { gc.hintmeter, gc.musvolume, gc.sfxvolume, gc.ambvolume });
            Assert.Equal("es", LocalizationManager.CurrentLanguageCode);
            Assert.True(TutorialController.Instance.stagedone[4]);
            // Stage 3 stays false, so only the stage that was set comes back.
            Assert.False(TutorialController.Instance.stagedone[3]);
            NoErrors();
        }

        // J115: a level can be resumed only when the level save is of the current level.
        [Fact]
        public void J115_CheckLevelState()
        {
            GC gc = Boot();
            gc.curlevel = 7;
            Assert.False(gc.CheckLevelState());
            // Only a save naming curlevel (7) counts; -1 and 8 do not.
            WriteLevelSave(7);
            Assert.True(gc.CheckLevelState());
            WriteLevelSave(-1);	// a finished level
            Assert.False(gc.CheckLevelState());
            WriteLevelSave(8);
            Assert.False(gc.CheckLevelState());
            // A truncated file that cannot be parsed must also give false.
            File.WriteAllText(SaveFile("levelsave"), "<LevelSave><LevelData");
            Assert.False(gc.CheckLevelState());
            NoErrors();
        }

        // LoadScene dims the game first (for dimgameDur, then back to its usual length), clears
        // the parked objects and hands the next phase over; without the dim it waits the delay.
        [Fact]
        public void LoadSceneDimsOrWaits()
        {
            GC gc = Boot();
            Scene("A", () => { });
            Scene("B", () => { });
            GameObject parked = new GameObject("Parked");
            // The object is parked under the transform GetADestroy returns; after the load Unity's
            // bool conversion reports it destroyed.
            parked.transform.SetParent(gc.GetADestroy());
            gc.nextphase = 3;
            gc.dimgameDur = 2f;
            gc.LoadScene("A");
            // 1.9 s is just under dimgameDur (2 s), so the old scene is still active and the dim
            // is still on.
            Seconds(1.9f);
            Assert.Equal("StartScreen", SceneName);
            Assert.True(gc.goDimGame.activeSelf);
            // The 0.3 s window ends at 2.2 s, so the switch must come close to the 2 s dim length.
            Assert.True(Until(() => SceneName == "A", 0.3f));
            Frames(1);
            Assert.Equal(1f, gc.goDimGame.GetComponent<SpriteRenderer>().color.a);
            Assert.False(parked);
            Assert.Equal(3, gc.phase);
            // After the load, dimgameDur has been set back to the shared fade length.
            Assert.Equal(CONSTS.THEFADEDUR, gc.dimgameDur);

            gc.UnDimGame();
            Seconds(0.5f);
            // With false and 0.5, no dim is shown and the load waits 0.5 s: at 0.4 s it is still
            // A, and B follows within 0.2 s more.
            gc.LoadScene("B", false, 0.5f);
            Seconds(0.4f);
            Assert.Equal("A", SceneName);
            Assert.True(Until(() => SceneName == "B", 0.2f));
            Assert.False(gc.goDimGame.activeSelf);
            NoErrors();
        }

        // J118 paid, J120 and J119: a chapter bought at the paywall unlocks and is saved; a reset
        // locks it again (also after a restart without the store's record) until a restore.
        [Fact]
        public void J118_J119_J120_BoughtChapterRestoredAfterReset()
        {
            try
            {
                MapScene m = EnterMap(g => { g.highestenabledlevel = 12; g.lastcompletedlevel = g.lastplayedlevel = 11; });
                GC gc = GC.Instance;
                // Owned works as the store's record of purchases; adding to it before the tap
                // means the paywall purchase succeeds.
                StandInStore.Owned.Add("chapter2");	// the player pays in the store's dialog
                Click(m.tokens[11].gameObject);
                MapWaitsForInput(m);
                Assert.True(gc.ChaptersUnlocked[2]);
                Assert.False(gc.ChaptersUnlocked[3]);
                Assert.False(m.tokens[11].srLock.enabled);
                Assert.True(m.tokens[21].srLock.enabled);
                // Owned is cleared before the restart, so the unlock that survives must come from
                // the game's own save.
                StandInStore.Owned.Clear();
                gc = Restart();
                Assert.True(gc.ChaptersUnlocked[2]);

                PressUI("btnMainMenu");
                Seconds(0.3f);
                PressUI("btnResetProgress");
                Seconds(0.6f);
                // The waits between presses let each menu panel show before the next button is
                // pressed.
                PressUI("btnResetYes");
                Assert.False(gc.ChaptersUnlocked[2]);
                gc = Restart();
                Assert.False(gc.ChaptersUnlocked[2]);

                // With the store's record back, the restore re-unlocks chapter 2 and saves it, and
                // the flag survives another restart without the record.
                StandInStore.Owned.Add("chapter2");
                CvsManager_MainMenu mm = gc.cvsmgrMainMenu;
                PressUI("btnMainMenu");
                Seconds(0.3f);
                mm.OnClickedRestore();	// the button is not shown today
                Assert.True(gc.ChaptersUnlocked[2]);
                Seconds(0.4f);
                Assert.False(mm.pnlMain.gameObject.activeSelf);
                StandInStore.Owned.Clear();
                gc = Restart();
                Assert.True(gc.ChaptersUnlocked[2]);
                NoErrors();
            }
            finally
            {
                // Owned is static, so it is cleared even after a failure to keep a purchase from
                // leaking into later tests.
                StandInStore.Owned.Clear();
            }
        }

        // J86: CB_OnTimeRanOut is called once when the hourglass runs out, and not after StopTime.
        [Fact]
        public void J86_HourglassRunsOutOnce()
        {
            GC gc = Boot();
            HourGlass hg = gc.HG;
            int ranout = 0;
            hg.CB_OnTimeRanOut += () => ranout++;
            hg.StartTime(1f);
            // 2 s is well past the 1 s timer, yet the callback must have run exactly once.
            Seconds(2f);
            Assert.Equal(1, ranout);

            hg.StartTime(1f);
            // Stopped before it expires, the hourglass must not call back, so the count stays 1.
            hg.StopTime();
            Seconds(2f);
            Assert.Equal(1, ranout);
            NoErrors();
        }

        // A sound played again while it fades out to a stop plays on at its new volume.
        [Fact]
        public void SoundPlayedAgainWhileFadingOutPlaysOn()
        {
            GC gc = Boot();
            gc.SfxPlay(SND.MUS_GAMEINTRO2, true);
            // The 0.5 s fade is cut at 0.2 s by playing the sound again. One more second takes it
            // past the fade's end, and the sound must still play at full volume.
            gc.SfxFadeOut(SND.MUS_GAMEINTRO2, 0.5f);
            Seconds(0.2f);
            gc.SfxPlay(SND.MUS_GAMEINTRO2, true);
            Seconds(1f);
            Assert.True(gc.sfx.isPlaying(SND.MUS_GAMEINTRO2));
            Assert.Equal(1f, gc.sfx.GetVolume(SND.MUS_GAMEINTRO2));
            NoErrors();
        }
    }
}
