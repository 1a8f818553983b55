using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using I2.Loc;
using Xunit;
using static Game.Tests.Fixture;

namespace Game.Tests
{
    public class StartScreenTests
    {
        // J127: the boot's duties: data folder, saved game, volumes, menus, services, then the
        // start screen loaded and wired.
        [Fact]
        public void J127_BootShowsStartScreen()
        {
            GC gc = Boot();
            Assert.Equal("StartScreen", SceneName);
            Assert.True(Directory.Exists(Path.Combine(DataDir, "gamedata")));
            Assert.NotNull(gc.cvsmgrStartScreen);
            Assert.NotNull(gc.purchaser);
            Assert.True(FB.IsInitialized);
            Assert.Equal(gc.musvolume, gc.cvsmgrMainMenu.slMusic.value);
            Assert.True(gc.mixer.GetFloat("sfxvol", out float db) && db == 0f);
            Assert.Equal(SND.MUS_GAME, gc.curmusic);
            Assert.False(gc.goDimGame.activeSelf);
            Assert.False(gc.blockUI);
            NoErrors();
        }

        // J126: the app opens at build index 0, whose expansion check loads build index 1 (GC) at
        // once off Android.
        [Fact]
        public void J126_ExpansionCheckLoadsBootOffAndroid()
        {
            Boot();
            GameHost.Boot.Open(DataDir);	// the app opened again, watched frame by frame
            Frames(1);
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            Assert.NotNull(Object.FindObjectOfType<OBBChecker>());
            Frames(1);
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            Assert.NotNull(GC.Instance);
            Assert.True(Until(() => SceneName == "StartScreen"));
            NoErrors();
        }

        // J1: a new game shows Play, a saved one Continue and the reset button; Like shows, Log out
        // and Exit do not; the canvases use the UI camera; the buttons pop in and the UI unblocks.
        [Fact]
        public void J1_StartScreenShowsPlayOrContinue()
        {
            GC gc = Boot();
            CvsManager_StartScreen ss = gc.cvsmgrStartScreen;
            Assert.True(IsShown("btnPlay") && Popped(ss.btnPlay));
            Assert.False(IsShown("btnContinue"));
            Assert.False(gc.cvsmgrMainMenu.btnResetProgress.gameObject.activeSelf);
            Assert.True(IsShown("btnFBLike") && Popped(ss.btnFBLike) && Popped(ss.btnMainMenu) && Popped(ss.btnSelectLanguage));
            Assert.False(IsShown("btnFBLogOut") || IsShown("btnExit") || IsShown("pnlResetYesNo") || IsShown("pnlExitYesNo"));
            Assert.Same(gc.camUI, ss.canvas.worldCamera);
            Assert.Same(gc.camUI, ss.cvsSelectLanguage.worldCamera);
            Assert.Equal(gc.AnchorBRS.position, ss.rtBRS.position);
            Assert.Equal(gc.AnchorTLS.position, ss.rtTLS.position);
            Assert.False(gc.blockUI);

            gc = SavedGame(g => { g.curlevel = 3; g.lastcompletedlevel = 2; g.highestenabledlevel = 3; });
            Assert.False(IsShown("btnPlay"));
            Assert.True(IsShown("btnContinue") && Popped(gc.cvsmgrStartScreen.btnContinue));
            Assert.True(gc.cvsmgrMainMenu.btnResetProgress.gameObject.activeSelf);
            NoErrors();
        }

        // J2 and J128: Play on a new game fades the music and loads the game intro; a tap ends it
        // in Level00 with level 0 as the current one.
        [Fact]
        public void J2_J128_PlayStartsNewGameThroughIntro()
        {
            GC gc = Boot();
            Scene("GameIntro", () => { });
            Scene("Level00", () => { });
            gc.gameintrofrommap = true;
            PressUI("btnPlay");
            Assert.True(gc.blockUI);
            Assert.True(gc.sfx.isPlaying(SND.SFX_CLICK));
            Assert.Equal(GS.GS_PLAYING, gc.nextgs);
            Assert.Equal(0, gc.nextphase);
            Assert.Equal(-1, gc.phase);
            Assert.Equal(SND.MUS_NONE, gc.curmusic);
            Assert.Null(gc.cvsmgrStartScreen);
            Assert.False(gc.gameintrofrommap);
            Assert.True(Until(() => SceneName == "GameIntro"));

            Seconds(2f);
            Assert.Equal("GameIntro", SceneName);
            gc.nextphase = 5;
            TapScreen();
            Assert.True(Until(() => SceneName == "Level00"));
            Assert.Equal(0, gc.curlevel);
            Assert.Equal(0, gc.curchapter);
            Assert.Equal(GS.GS_PLAYING, gc.nextgs);
            Assert.Equal(0, gc.phase);
            NoErrors();
        }

        // J3: Continue goes to the map, or into the intro of the level whose state is saved.
        [Fact]
        public void J3_ContinueGoesToMapOrSavedLevel()
        {
            GC gc = SavedGame(g => { g.curlevel = 5; g.lastcompletedlevel = 4; g.highestenabledlevel = 5; });
            WriteLevelSave(4);	// the state of another level
            gc = Restart();
            Scene("Map", () => { });
            PressUI("btnContinue");
            Assert.True(Until(() => SceneName == "Map"));

            WriteLevelSave(5);
            gc = Restart();
            Scene("LevelIntro05", () => { });
            PressUI("btnContinue");
            Assert.True(Until(() => SceneName == "LevelIntro05"));
            Assert.Equal(SS.SS_PLAYING_LEVELINIT, gc.nextss);
            Assert.Equal(GS.GS_PLAYING, gc.nextgs);
            NoErrors();
        }

        // J4: the menu button hides the buttons and opens the menu; closing it runs Init again (a
        // sign-in made meanwhile shows Log out) and the buttons come back.
        [Fact]
        public void J4_MainMenuFromStartScreen()
        {
            GC gc = Boot();
            CvsManager_StartScreen ss = gc.cvsmgrStartScreen;
            PressUI("btnMainMenu");
            Assert.False(Popped(ss.btnPlay) || Popped(ss.btnMainMenu) || Popped(ss.btnFBLike));
            Assert.True(gc.cvsmgrMainMenu.pnlMain.gameObject.activeSelf);
            FB.LogInWithReadPermissions();
            Seconds(0.5f);
            Assert.False(IsShown("btnFBLogOut"));
            PressUI("btnClose");
            Assert.True(Until(() => !gc.blockUI));
            Assert.True(Popped(ss.btnPlay) && Popped(ss.btnMainMenu));
            Assert.True(IsShown("btnFBLogOut") && Popped(ss.btnFBLogOut));
            Assert.False(gc.cvsmgrMainMenu.pnlMain.gameObject.activeSelf);
            NoErrors();
        }

        // J5 and J7: the menu's reset closes the menu and asks after 0.5 s (the buttons stay hidden
        // while it asks); No closes the question, the buttons return and nothing is reset.
        [Fact]
        public void J5_J7_AskToResetAndCancel()
        {
            GC gc = SavedGame(g => { g.curlevel = 3; g.lastcompletedlevel = 2; g.highestenabledlevel = 3; });
            CvsManager_StartScreen ss = gc.cvsmgrStartScreen;
            PressUI("btnMainMenu");
            Seconds(0.3f);
            PressUI("btnResetProgress");
            Assert.True(gc.sfx.isPlaying(SND.SFX_CLICK));
            Assert.False(IsShown("pnlResetYesNo"));
            Seconds(0.5f);
            Assert.True(IsShown("pnlResetYesNo"));
            Assert.False(gc.cvsmgrMainMenu.pnlMain.gameObject.activeSelf);
            Assert.False(Popped(ss.btnContinue));
            Seconds(0.5f);
            Assert.False(Popped(ss.btnContinue));

            PressUI("btnResetNo");
            Assert.False(IsShown("pnlResetYesNo"));
            Assert.True(IsShown("btnContinue") && Popped(ss.btnContinue));
            Assert.False(gc.blockUI);
            gc = Restart();
            Assert.Equal(3, gc.curlevel);
            NoErrors();
        }

        // J6: Yes deletes both saves and starts over with the language kept: Play shows, the new
        // game is saved.
        [Fact]
        public void J6_ConfirmResetStartsOver()
        {
            GC gc = SavedGame(g => {
                g.curlevel = 12; g.lastcompletedlevel = 11; g.highestenabledlevel = 12;
                g.trophywon[0] = true; g.diamondsowned = 5;
                LocalizationManager.CurrentLanguageCode = "fr";
            });
            WriteLevelSave(12);
            PressUI("btnMainMenu");
            Seconds(0.3f);
            PressUI("btnResetProgress");
            Seconds(0.6f);
            PressUI("btnResetYes");
            Assert.False(File.Exists(SaveFile("levelsave")));
            Assert.Equal(-2, gc.curlevel);
            Assert.Equal(0, gc.curchapter);
            Assert.Equal(1, gc.highestenabledlevel);
            Assert.False(gc.trophywon[0]);
            Assert.Equal("fr", LocalizationManager.CurrentLanguageCode);
            Assert.False(IsShown("pnlResetYesNo") || IsShown("btnContinue"));
            Assert.True(IsShown("btnPlay") && Popped(gc.cvsmgrStartScreen.btnPlay));
            Assert.False(gc.cvsmgrMainMenu.btnResetProgress.gameObject.activeSelf);

            gc = Restart();
            Assert.Equal(-2, gc.curlevel);
            Assert.Equal(0, gc.lastcompletedlevel);
            Assert.Equal(0, gc.diamondsowned);
            Assert.Equal("fr", LocalizationManager.CurrentLanguageCode);
            Assert.True(IsShown("btnPlay"));
            NoErrors();
        }

        // J8: the language canvas slides in; a language is set and saved and the canvas slides
        // out; closing it without a choice keeps the language.
        [Fact]
        public void J8_ChooseLanguageKeptAfterRestart()
        {
            GC gc = Boot();
            CvsManager_StartScreen ss = gc.cvsmgrStartScreen;
            Transform lang = ss.cvsSelectLanguage.transform;
            Assert.Equal("en", LocalizationManager.CurrentLanguageCode);
            PressUI("btnSelectLanguage");
            Assert.True(gc.blockUI);
            Assert.False(Popped(ss.btnPlay));
            Seconds(0.5f);
            Assert.Equal(new Vector3(1530f, 0f), lang.localPosition);
            PressUI("btnLang_es");
            Assert.Equal("es", LocalizationManager.CurrentLanguageCode);
            Seconds(0.5f);
            Assert.Equal(Vector3.zero, lang.localPosition);
            Assert.True(Popped(ss.btnPlay));
            Assert.False(gc.blockUI);

            gc = Restart();
            Assert.Equal("es", LocalizationManager.CurrentLanguageCode);
            PressUI("btnSelectLanguage");
            Seconds(0.5f);
            PressUI("btnCloseLanguage");
            Seconds(0.5f);
            Assert.Equal(Vector3.zero, gc.cvsmgrStartScreen.cvsSelectLanguage.transform.localPosition);
            Assert.Equal("es", LocalizationManager.CurrentLanguageCode);
            Assert.False(gc.blockUI);
            NoErrors();
        }

        // J9: Like opens the redirector link for the current language.
        [Fact]
        public void J9_LikeOpensRedirectorLink()
        {
            GC gc = Boot();
            LocalizationManager.CurrentLanguageCode = "fr";
            PressUI("btnFBLike");
            Assert.Single(Application.openedURLs);
            Assert.Equal(gc.redirectorURL + "?action=like&lang=fr&subject=", Application.openedURLs[0]);
            NoErrors();
        }

        // J124 and J10: a sign-in while the start screen is up shows Log out; Log out signs out and
        // hides it.
        [Fact]
        public void J124_J10_SignInShowsLogOutWhichSignsOut()
        {
            GC gc = Boot();
            PressUI("btnMainMenu");
            Seconds(0.3f);
            PressUI("btnFBShare");
            Assert.True(gc.FB_IsLoggedIn());
            Assert.True(IsShown("btnFBLogOut"));
            PressUI("btnClose");
            Seconds(0.3f);
            Assert.True(IsShown("btnFBLogOut") && Popped(gc.cvsmgrStartScreen.btnFBLogOut));
            PressUI("btnFBLogOut");
            Assert.False(gc.FB_IsLoggedIn());
            Assert.False(IsShown("btnFBLogOut"));
            NoErrors();
        }

        // J11: Exit (hidden here; shown and popped in as a scene that shows it) asks; No brings the
        // buttons back, Yes quits.
        [Fact]
        public void J11_ExitAsksThenQuits()
        {
            GC gc = Boot();
            CvsManager_StartScreen ss = gc.cvsmgrStartScreen;
            Assert.False(IsShown("btnExit"));
            ss.btnExit.gameObject.SetActive(true);
            ss.ShowMainButtons();
            PressUI("btnExit");
            Assert.True(gc.blockUI);
            Assert.False(Popped(ss.btnPlay));
            Seconds(0.5f);
            Assert.True(IsShown("pnlExitYesNo"));
            PressUI("btnExitNo");
            Assert.False(IsShown("pnlExitYesNo"));
            Assert.True(Popped(ss.btnPlay));
            Assert.False(gc.blockUI || Application.quitRequested);

            PressUI("btnExit");
            Seconds(0.5f);
            PressUI("btnExitYes");
            Assert.True(Application.quitRequested);
            NoErrors();
        }
    }
}
