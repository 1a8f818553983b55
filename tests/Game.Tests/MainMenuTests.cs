using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.Fixture;

namespace Game.Tests
{
    public class MainMenuTests
    {
        static float Mixer(GC gc, string param)
        {
            Assert.True(gc.mixer.GetFloat(param, out float db));
            return db;
        }

        // Opens the menu from the start screen and waits until it is out.
        static CvsManager_MainMenu OpenMenu(GC gc)
        {
            PressUI("btnMainMenu");
            Seconds(0.3f);
            return gc.cvsmgrMainMenu;
        }

        // J12: Open blocks the UI and slides the menu out with its sound; Close slides it back,
        // then tells the listeners and unblocks.
        [Fact]
        public void J12_OpenAndCloseMenu()
        {
            GC gc = Boot();
            CvsManager_MainMenu mm = gc.cvsmgrMainMenu;
            int closed = 0;
            mm.CB_OnCloseMainMenu += () => closed++;
            mm.Open();
            Assert.True(gc.blockUI);
            Assert.True(gc.sfx.isPlaying(SND.SFX_MENUSHOW));
            Assert.True(mm.pnlButtons.gameObject.activeInHierarchy);
            Seconds(0.3f);
            Assert.Equal(new Vector3(626f, 0f), mm.pnlMain.localPosition);
            PressUI("btnClose");
            Assert.True(gc.sfx.isPlaying(SND.SFX_MENUHIDE));
            Assert.True(gc.blockUI);
            Assert.Equal(0, closed);
            Seconds(0.3f);
            Assert.Equal(1, closed);
            Assert.False(gc.blockUI);
            Assert.Equal(Vector3.zero, mm.pnlMain.localPosition);
            Assert.False(mm.pnlMain.gameObject.activeSelf);
            NoErrors();
        }

        // J13: each screen's set of buttons, with the sub-panels closed (on the start screen of a
        // saved game; a new one has no reset, J1).
        [Fact]
        public void J13_MenuShowsButtonsOfTheScreen()
        {
            CvsManager_MainMenu mm = OpenMenu(SavedGame(g => g.curlevel = 1));
            string Buttons() { return string.Join(" ", mm.pnlButtons.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name.Substring(3))); }
            Assert.Equal("HowToPlay Settings Credits MoreStories FBShare FBInvite ResetProgress", Buttons());
            PressUI("btnSettings");
            mm.SetupForMap();
            Assert.Equal("HowToPlay Settings Credits MoreStories FBShare FBInvite GoToStartScreen", Buttons());
            Assert.False(mm.pnlSettings.gameObject.activeSelf);
            mm.SetupForInGame();
            Assert.Equal("HowToPlay Settings GoToMap FBShare FBInvite", Buttons());
            NoErrors();
        }

        // J14: how to play opens wide; its slider scrolls the content over 3155 px.
        [Fact]
        public void J14_HowToPlayScrolls()
        {
            GC gc = Boot();
            CvsManager_MainMenu mm = OpenMenu(gc);
            PressUI("btnHowToPlay");
            Assert.True(mm.pnlHowToPlay.gameObject.activeSelf);
            Seconds(0.5f);
            Assert.Equal(new Vector3(1536f, 0f), mm.pnlMain.localPosition);
            mm.slHTP.value = 0.5f;
            Assert.Equal(new Vector2(0f, 1577.5f), mm.HTPContent.anchoredPosition);
            NoErrors();
        }

        // J15: the music slider sets music and ambience, the sound slider the effects with a sample
        // once it is still for 10 frames; the volumes are saved on close and back after a restart.
        [Fact]
        public void J15_VolumesKeptAfterRestart()
        {
            GC gc = Boot();
            CvsManager_MainMenu mm = OpenMenu(gc);
            PressUI("btnSettings");
            mm.slMusic.value = 0.5f;
            Assert.Equal(0.5f, gc.musvolume);
            Assert.Equal(-6.02f, Mixer(gc, "musvol"), 2);
            Assert.Equal(-6.02f, Mixer(gc, "ambvol"), 2);
            mm.slSound.value = 0.1f;
            Assert.Equal(0.1f, gc.sfxvolume);
            Assert.Equal(-20f, Mixer(gc, "sfxvol"), 2);
            Frames(5);
            Assert.False(gc.sfx.isPlaying(SND.SFX_L58_GLASSCRACK));
            Frames(6);
            Assert.True(gc.sfx.isPlaying(SND.SFX_L58_GLASSCRACK));
            PressUI("btnClose");
            Seconds(0.3f);

            gc = Restart();
            Assert.Equal(0.5f, gc.musvolume);
            Assert.Equal(0.1f, gc.sfxvolume);
            Assert.Equal(0.5f, gc.cvsmgrMainMenu.slMusic.value);
            Assert.Equal(0.1f, gc.cvsmgrMainMenu.slSound.value);
            Assert.Equal(-6.02f, Mixer(gc, "ambvol"), 2);
            Assert.Equal(-20f, Mixer(gc, "sfxvol"), 2);
            NoErrors();
        }

        // J16: the credits scroll from the start at 130 px/s, stop while held, start over when
        // reopened, and reaching the end unlocks the credits trophy, saved.
        [Fact]
        public void J16_CreditsUnlockTrophy()
        {
            GC gc = Boot();
            CvsManager_MainMenu mm = OpenMenu(gc);
            Transform credits = mm.mCredits.transform;
            Vector3 start = credits.localPosition;
            PressUI("btnCredits");
            Seconds(1f);
            Assert.Equal(start.y + 130f, credits.localPosition.y, 3f);
            PressUI("btnCredits");
            Assert.True(credits.localPosition.y - start.y < 5f);
            Seconds(2f);
            mm.OnMouseDownCredits();
            float y = credits.localPosition.y;
            Seconds(3f);
            Assert.Equal(y, credits.localPosition.y);
            mm.OnMouseUpCredits();
            int trophy = (int)TROPHIES.TR_WATCHCREDITS;
            Seconds(31f);
            Assert.False(gc.trophywon[trophy]);
            Assert.True(Until(() => gc.trophywon[trophy], 2f));
            Assert.Equal(start.y + 4000f + 470f, credits.localPosition.y, 1);

            gc = Restart();
            Assert.True(gc.trophywon[trophy]);
            NoErrors();
        }

        // J17 with J125: more stories, a game's description, its link; each step tracked.
        [Fact]
        public void J17_MoreStoriesOpensGameLink()
        {
            GC gc = Boot();
            CvsManager_MainMenu mm = OpenMenu(gc);
            Assert.Contains("Track more_games_clicked", GamePrints(() => PressUI("btnMoreStories")));
            Assert.True(mm.pnlMoreStories.gameObject.activeSelf);
            Assert.False(mm.goGameDescription.activeSelf);
            Assert.Equal(600f, mm.pnlMoreStories.sizeDelta.y);

            Assert.Contains("Track more_games_game_clicked: subject=G03", GamePrints(() => PressUI("btnMSGame03")));
            Assert.True(mm.goGameDescription.activeSelf);
            Assert.Equal(1022f, mm.pnlMoreStories.sizeDelta.y);
            Assert.Equal("MoreStories/MS_G03_Title", mm.locTitle.Term);
            Assert.Equal("MoreStories/MS_G03_Title", mm.locTitleOutline.Term);
            Assert.Equal("MoreStories/MS_G03_SubTitle", mm.locSubTitle.Term);
            Assert.Equal("MoreStories/MS_G03_Description", mm.locDescription.Term);

            Assert.Contains("Track more_games_game_play: subject=G03", GamePrints(() => PressUI("btnMSGamePlay")));
            Assert.Equal(gc.redirectorURL + "?action=up&lang=en&subject=G03", Application.openedURLs[^1]);
            NoErrors();
        }

        // J18: Go to map in a story level ends the level in the Map with its state kept.
        [Fact]
        public void J18_GoToMapFromLevel()
        {
            Boot();
            StartLevel(5);
            GC gc = GC.Instance;
            Scene("Map", () => { });
            Click(gc.MF.BtnMenu.gameObject);
            Seconds(0.5f);
            Assert.True(IsShown("btnGoToMap"));
            string log = GamePrints(() => PressUI("btnGoToMap"));
            Assert.Contains("Track level_quit: level=5", log);
            Assert.True(Until(() => SceneName == "Map"));
            Assert.False(gc.cvsmgrMainMenu.pnlMain.gameObject.activeSelf);
            Assert.True(gc.CheckLevelState());
            NoErrors();
        }

        // J19: Go to start screen on the map cleans up the map and its buttons and brings the
        // start screen up, wired, with Continue.
        [Fact]
        public void J19_GoToStartScreenFromMap()
        {
            MapScene m = EnterMap(g => { g.highestenabledlevel = 4; g.lastcompletedlevel = g.lastplayedlevel = 3; });
            GC gc = GC.Instance;
            Click(gc.BtnMapMenu);
            Seconds(0.5f);
            PressUI("btnGoToStartScreen");
            Assert.Null(gc.MapInstance);
            Assert.False(gc.BtnTrophy.activeSelf || gc.BtnMapMenu.activeSelf || gc.BtnMapArrowRight.activeSelf);
            Assert.True(gc.goDimGame.activeSelf);
            Assert.True(Until(() => SceneName == "StartScreen" && gc.cvsmgrStartScreen != null && !gc.blockUI));
            Assert.False(gc.cvsmgrMainMenu.pnlMain.gameObject.activeSelf);
            Assert.True(IsShown("btnContinue"));
            Assert.True(gc.cvsmgrMainMenu.btnResetProgress.gameObject.activeSelf);
            Assert.False(gc.cvsmgrMainMenu.btnGoToStartScreen.gameObject.activeSelf);
            Assert.True(Until(() => !gc.goDimGame.activeSelf));
            NoErrors();
        }

        // J121 and J122: share and invite sign in first when signed out, then share or invite;
        // signed in they go at once. The sign-in is heard (CB_FBLoggedIn) and earns the artifact.
        [Fact]
        public void J121_J122_ShareAndInviteSignInFirst()
        {
            GC gc = Boot();
            int logins = 0;
            gc.CB_FBLoggedIn += () => logins++;
            OpenMenu(gc);
            string log = GamePrints(() => PressUI("btnFBShare"));
            Assert.Equal(1, logins);
            Assert.True(gc.FB_IsLoggedIn());
            Assert.Contains("shares " + gc.shareURL, log);
            Assert.True(gc.fbartifactbought);
            Assert.Contains("shares", GamePrints(() => PressUI("btnFBShare")));
            Assert.Contains("invites friends", GamePrints(() => PressUI("btnFBInvite")));
            Assert.Equal(1, logins);

            gc.FB_LogOut();
            log = GamePrints(() => PressUI("btnFBInvite"));
            Assert.Equal(2, logins);
            Assert.Contains("invites friends", log);
            Assert.DoesNotContain("shares", log);
            Assert.False(gc.logintoshare || gc.logintoinvite);

            gc = Restart();
            Assert.True(gc.fbartifactbought);
            NoErrors();
        }
    }
}
