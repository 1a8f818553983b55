using UnityEngine;
using Xunit;
using GameHost;
using static Game.Tests.Fixture;

namespace Game.Tests
{
    public class MapTests
    {
        static bool Active(GameObject go) { return go.activeInHierarchy; }
        static bool Shine(GameObject btn) { return btn.GetComponentInChildren<Fader>().GetComponent<SpriteRenderer>().enabled; }

        // J20: the map shows the saved progress, awards, locks and buttons, then takes input.
        [Fact]
        public void J20_EnteringMapShowsProgress()
        {
            MapScene m = EnterMap(gc => {
                gc.highestenabledlevel = 12; gc.lastcompletedlevel = 11; gc.lastplayedlevel = 11;
                gc.mapimgon[7] = true;
                gc.mousewon[3] = true; gc.solvedwithouthint[5] = true;
                gc.diamondwon[0] = true; gc.hourglasswon[1] = true;
                gc.ChaptersUnlocked[2] = true;
                gc.trophywon[0] = true; gc.photowon[0] = true;
            });
            GC gc = GC.Instance;

            // pictures: those whose level is passed, and those turned on by a story
            for (int i = 0; i < 16; i++) Assert.Equal(i <= 2 || i == 7, m.imgs[i].enabled);
            // tokens: done below the highest, the highest current with the marker
            Assert.Same(m.spDone, m.tokens[11].srMapToken.sprite);
            Assert.Same(m.spLocked, m.tokens[12].srMapToken.sprite);
            Transform marker = m.map.fMarker.transform;
            Assert.True(marker.gameObject.activeSelf);
            Assert.Equal(m.tokens[12].transform.localPosition, marker.localPosition);
            Assert.True(m.tokens[3].srMouse.enabled);
            Assert.False(m.tokens[4].srMouse.enabled);
            Assert.True(m.tokens[5].srCheckmark.enabled);
            Assert.False(m.tokens[3].srCheckmark.enabled);
            // locks follow the bought chapters
            Assert.False(m.tokens[10].srLock.enabled);
            Assert.False(m.tokens[20].srLock.enabled);
            Assert.True(m.tokens[21].srLock.enabled);
            // collection tokens: icons won, open after their level
            Assert.True(m.cls[0].srDiamond.enabled);
            Assert.False(m.cls[0].srHourglass.enabled);
            Assert.True(m.cls[1].srHourglass.enabled);
            for (int cl = 0; cl < 3; cl++)
            {
                Assert.Same(m.spCLAvailable[gc.CLTYPE[cl] - 1], m.cls[cl].srToken.sprite);
                Assert.True(m.cls[cl].cc2d.enabled);
            }
            Assert.Same(m.spCLUnavailable, m.cls[3].srToken.sprite);
            Assert.False(m.cls[3].cc2d.enabled);
            // the camera on the last played level
            Assert.Equal(MapTokenPos(11).x, gc.camMain.transform.localPosition.x);
            // buttons, with shines for the unseen trophy and photo
            Assert.True(Active(gc.BtnTrophy) && Active(gc.BtnPrivateCollection) && Active(gc.BtnPhotoAlbum) && Active(gc.BtnMapMenu));
            Assert.True(Shine(gc.BtnTrophy));
            Assert.True(Shine(gc.BtnPhotoAlbum));
            Assert.False(Shine(gc.BtnPrivateCollection));
            Assert.Equal(SND.MUS_GAME, gc.curmusic);
            Assert.False(gc.goDimGame.activeSelf);
            NoErrors();

            // the pictures shown are saved
            gc = Restart();
            Assert.True(gc.mapimgon[1] && gc.mapimgon[2] && !gc.mapimgon[3]);
        }

        // J21, J22: a mouse and a checkmark just won are revealed on the token and saved; the last
        // mouse of the 60 earns its trophy.
        [Fact]
        public void J21_J22_MouseAndCheckmarkJustWonAreRevealed()
        {
            MapScene m = EnterMap(gc => {
                gc.highestenabledlevel = 8; gc.lastcompletedlevel = gc.lastplayedlevel = 7;
                gc.lastwonmouse = 7; gc.lastsolvedwithouthint = 7;
                for (int l = 1; l <= 60; l++) gc.mousewon[l] = l != 7;
            });
            Assert.False(m.tokens[7].srMouse.enabled);
            Assert.False(m.tokens[7].srCheckmark.enabled);
            Seconds(0.6f);
            Assert.True(m.tokens[7].srCheckmark.enabled);
            Assert.False(m.tokens[7].srMouse.enabled);
            Seconds(0.6f);
            Assert.True(m.tokens[7].srMouse.enabled);
            NoErrors();

            GC gc2 = Restart();
            Assert.True(gc2.mousewon[7] && gc2.solvedwithouthint[7]);
            Assert.Equal(-1, gc2.lastwonmouse);
            Assert.Equal(-1, gc2.lastsolvedwithouthint);
            Assert.True(gc2.trophywon[(int)TROPHIES.TR_FINDALLMICE]);
            Assert.False(gc2.trophywon[(int)TROPHIES.TR_EARNALLCHECKMARKS]);
        }

        // J23: the first win of a jigsaw collection level earns its diamond (5 to spend), the
        // chapter's photo and the hourglass, flown to the buttons and saved; a replay earns nothing.
        [Fact]
        public void J23_CollectionLevelAwardsDiamondPhotoAndHourglass()
        {
            MapScene m = EnterMap(gc => {
                gc.highestenabledlevel = 17; gc.lastcompletedlevel = 16; gc.lastplayedlevel = 1004;
                gc.lastwondiamond = 4; gc.lastwonhourglass = 4;
            }, false);
            GC gc = GC.Instance;
            Assert.True(Until(() => m.cls[4].srDiamond.enabled));
            Assert.Equal(m.cls[4].transform.position.x, gc.camMain.transform.localPosition.x);
            Assert.Equal(5, gc.diamondsowned);
            Assert.True(gc.photowon[1]);
            Assert.Single(Object.FindObjectsOfType<MapFlyingDiamond>());
            Assert.Single(Object.FindObjectsOfType<MapFlyingPhoto>());
            Assert.False(m.cls[4].srHourglass.enabled);
            MapWaitsForInput(m);
            Assert.True(m.cls[4].srHourglass.enabled);
            Assert.True(Shine(gc.BtnPrivateCollection));
            Assert.True(Shine(gc.BtnPhotoAlbum));
            Seconds(4f);
            Assert.Empty(Object.FindObjectsOfType<MapFlyingDiamond>());
            Assert.Empty(Object.FindObjectsOfType<MapFlyingPhoto>());
            NoErrors();

            gc = Restart();
            Assert.True(gc.diamondwon[4] && gc.hourglasswon[4] && gc.photowon[1]);
            Assert.Equal(5, gc.diamondsowned);
            Assert.Equal(-1, gc.lastwondiamond);

            // the same level won again
            m = EnterMap(g => {
                g.highestenabledlevel = 17; g.lastcompletedlevel = 16; g.lastplayedlevel = 1004;
                g.diamondwon[4] = g.hourglasswon[4] = true; g.diamondsowned = 5;
                g.lastwondiamond = g.lastwonhourglass = 4;
            });
            Assert.Equal(5, GC.Instance.diamondsowned);
            Assert.Empty(Object.FindObjectsOfType<MapFlyingDiamond>());
            NoErrors();
        }

        // J24: after a completed level the path to the next token is travelled, the next level and
        // the collection level that opens after it become playable, and the unlock is saved; after
        // level 60 the last token is marked done.
        [Fact]
        public void J24_EnteringMapAfterLevelUnlocksNext()
        {
            MapScene m = EnterMap(gc => { gc.highestenabledlevel = gc.lastcompletedlevel = gc.lastplayedlevel = 6; }, false);
            Assert.False(m.cls[1].cc2d.enabled);
            Assert.True(Until(() => Object.FindObjectsOfType<ParticleSystem>().Length > 0 && GC.Instance.highestenabledlevel == 6 && m.map.phase == 3));
            MapWaitsForInput(m);
            GC gc = GC.Instance;
            Assert.Equal(7, gc.highestenabledlevel);
            Assert.Same(m.spDone, m.tokens[6].srMapToken.sprite);
            Assert.Same(m.spLocked, m.tokens[7].srMapToken.sprite);
            Assert.True(m.tokens[7].cc2d.enabled);
            Assert.True(m.map.fMarker.gameObject.activeSelf);
            Assert.Equal(m.tokens[7].transform.localPosition, m.map.fMarker.transform.localPosition);
            Assert.Same(m.spCLAvailable[gc.CLTYPE[1] - 1], m.cls[1].srToken.sprite);
            Assert.True(m.cls[1].cc2d.enabled);
            Assert.False(m.cls[2].cc2d.enabled);
            NoErrors();
            Assert.Equal(7, Restart().highestenabledlevel);

            m = EnterMap(g => { g.highestenabledlevel = g.lastcompletedlevel = g.lastplayedlevel = 60; });
            Assert.Same(m.spDone, m.tokens[60].srMapToken.sprite);
            Assert.False(m.map.fMarker.gameObject.activeSelf);
            NoErrors();
            Assert.Equal(61, Restart().highestenabledlevel);
        }

        // J117: the unlock of level 6 offers chapter 2 by itself (after 1 s) while it is locked:
        // the store declines, the chapter stays locked and the map takes input again; the unlock
        // of level 5 asks for a rating instead.
        [Fact]
        public void J117_UnlockOffersChapterOrAsksForRating()
        {
            MapScene m = EnterMap(gc => { gc.highestenabledlevel = gc.lastcompletedlevel = gc.lastplayedlevel = 5; }, false);
            Assert.True(Until(() => GC.Instance.highestenabledlevel == 6 && m.map.phase == 5));
            Assert.True(GC.Instance.blockUI);
            MapWaitsForInput(m);
            Assert.False(GC.Instance.ChaptersUnlocked[2]);
            Assert.True(m.tokens[11].srLock.enabled);
            Assert.Empty(Application.openedURLs);
            NoErrors();

            m = EnterMap(gc => { gc.highestenabledlevel = gc.lastcompletedlevel = gc.lastplayedlevel = 4; TutorialController.Instance.stagedone[(int)TutorialController.TUTSTAGE.TS_1stCLEVEL] = true; }, false);
            MapWaitsForInput(m);
            Assert.Equal(5, GC.Instance.highestenabledlevel);
            Assert.Equal(GC.Instance.ratingURL, Assert.Single(Application.openedURLs));
            NoErrors();
        }

        // J25: a held pointer drags the map; a press that pans more than a few pixels is no click.
        [Fact]
        public void J25_DraggingScrollsMapAndCancelsTokenClick()
        {
            MapScene m = EnterMap(gc => { gc.highestenabledlevel = 12; gc.lastcompletedlevel = gc.lastplayedlevel = 1; });
            GC gc = GC.Instance;
            Assert.Equal(0f, gc.camMain.transform.localPosition.x);
            MapDrag(new Vector2(1024, 1300), new Vector2(824, 1300));
            float moved = 200f * (gc.camUI.orthographicSize * 2f / Screen.height) * (gc.camMain.orthographicSize / gc.camUI.orthographicSize);
            Assert.Equal(moved, gc.camMain.transform.localPosition.x, 2);
            // dragging right at the start stops at the map's edge
            MapDrag(new Vector2(824, 1300), new Vector2(1424, 1300));
            Assert.Equal(0f, gc.camMain.transform.localPosition.x);
            MapWaitsForInput(m);
            Assert.False(m.map.mapdrag);

            Vector2 token = MapOnScreen(m.tokens[5]);
            MapDrag(token, token + new Vector2(8, 0), 2);
            Frames(5);
            Assert.Equal("Map", SceneName);
            Assert.False(gc.blockUI);
            Program.Tap(token);
            Assert.True(Until(() => SceneName == "LevelIntro05"));
            NoErrors();
        }

        // J26: the arrows slide the map a chapter page; each hides at its end of the map.
        [Fact]
        public void J26_ArrowsTurnMapPages()
        {
            EnterMap(gc => { gc.highestenabledlevel = 12; gc.lastcompletedlevel = gc.lastplayedlevel = 1; });
            GC gc = GC.Instance;
            Transform cam = gc.camMain.transform;
            Assert.False(gc.BtnMapArrowLeft.activeSelf);
            Assert.True(gc.BtnMapArrowRight.activeSelf);
            for (int page = 1; page <= 5; page++)
            {
                Click(gc.BtnMapArrowRight);
                Seconds(0.5f);
                Assert.True(cam.localPosition.x < page * 1022f);
                Seconds(0.3f);
                Assert.Equal(page * 1022f, cam.localPosition.x);
                Assert.True(gc.BtnMapArrowLeft.activeSelf);
            }
            Assert.False(gc.BtnMapArrowRight.activeSelf);
            Click(gc.BtnMapArrowLeft);
            Seconds(0.8f);
            Assert.Equal(4 * 1022f, cam.localPosition.x);
            Assert.True(gc.BtnMapArrowRight.activeSelf);
            NoErrors();
        }

        // J27 with J116 and J118: the token of a locked chapter offers the chapter; the store
        // declines, the chapter stays locked and the map takes input again. A done token plays its
        // level, saved, through its intro; a token beyond the highest does nothing.
        [Fact]
        public void J27_TokensOfferLockedChapterOrPlayLevel()
        {
            MapScene m = EnterMap(gc => { gc.highestenabledlevel = 12; gc.lastcompletedlevel = gc.lastplayedlevel = 11; });
            GC gc = GC.Instance;
            Assert.True(m.tokens[11].srLock.enabled);
            Click(m.tokens[11].gameObject);
            MapWaitsForInput(m);
            Assert.Equal("Map", SceneName);
            Assert.False(gc.ChaptersUnlocked[2]);
            Assert.True(m.tokens[11].srLock.enabled);

            Click(m.tokens[10].gameObject);
            Assert.True(Until(() => SceneName == "LevelIntro10"));
            Assert.False(gc.BtnTrophy.activeSelf || gc.BtnMapMenu.activeSelf);
            NoErrors();
            gc = Restart();
            Assert.Equal(10, gc.curlevel);
            Assert.False(gc.ChaptersUnlocked[2]);

            m = EnterMap(g => { g.highestenabledlevel = 8; g.lastcompletedlevel = g.lastplayedlevel = 7; });
            Click(m.tokens[9].gameObject);
            Frames(3);
            Assert.Equal("Map", SceneName);
            Assert.False(GC.Instance.blockUI);
            NoErrors();
        }

        // J28: a collection token loads its level's scene, by type and chapter.
        [Fact]
        public void J28_CollectionTokenLoadsItsScene()
        {
            MapScene m = EnterMap(gc => { gc.highestenabledlevel = 17; gc.lastcompletedlevel = 16; gc.lastplayedlevel = 1004; });
            Click(m.cls[4].gameObject);
            Assert.True(Until(() => SceneName == "CLT2_C2"));
            Assert.Equal(4, GC.Instance.curclevel);
            Assert.False(GC.Instance.BtnPrivateCollection.activeSelf);
            NoErrors();
        }

        // J29: the map buttons open the suitcase, the photo album and the private collection.
        [Fact]
        public void J29_MapButtonsOpenMetaScreens()
        {
            foreach (var (button, scene) in new[] { ("BtnTrophy", "Suitcase"), ("BtnPhotoAlbum", "PhotoAlbum"), ("BtnPrivateCollection", "PrivateCollection") })
            {
                EnterMap(gc => { gc.highestenabledlevel = 12; gc.lastcompletedlevel = gc.lastplayedlevel = 11; });
                Click(GameObject.Find(button));
                Assert.True(Until(() => SceneName == scene), button);
                GC gc = GC.Instance;
                Assert.False(gc.BtnTrophy.activeSelf || gc.BtnPhotoAlbum.activeSelf || gc.BtnPrivateCollection.activeSelf || gc.BtnMapMenu.activeSelf);
                Assert.Null(gc.MapInstance);
                NoErrors();
            }
        }

        // J30: the map waits while the menu is open and takes input again when it closes.
        [Fact]
        public void J30_MenuOnMapPausesIt()
        {
            MapScene m = EnterMap(gc => { gc.highestenabledlevel = 12; gc.lastcompletedlevel = gc.lastplayedlevel = 11; });
            Click(GC.Instance.BtnMapMenu);
            Seconds(1f);
            Click(m.tokens[10].gameObject);
            Frames(3);
            Assert.Equal("Map", SceneName);
            Assert.Equal("clicked button btnClose", Program.Click("btnClose"));
            MapWaitsForInput(m);
            Click(m.tokens[10].gameObject);
            Assert.True(Until(() => SceneName == "LevelIntro10"));
            NoErrors();
        }

        // J31: the first unlock shows the checkmark tutorial on token 1; the map waits until it is
        // tapped away, and the stage is saved as done.
        [Fact]
        public void J31_FirstUnlockShowsCheckmarkTutorial()
        {
            MapScene m = EnterMap(gc => { gc.highestenabledlevel = gc.lastcompletedlevel = gc.lastplayedlevel = 1; }, false);
            TutorialController tc = TutorialController.Instance;
            Assert.True(Until(() => tc.goMsg.activeSelf));
            Assert.Equal("Tutorial/TS_CHECKMARK", tc.locMsg.Term);
            Assert.True(m.tokens[1].srCheckmark.enabled);
            Seconds(1f);
            Assert.True(GC.Instance.blockUI);
            Assert.Equal(5, m.map.phase);
            TapScreen();
            MapWaitsForInput(m);
            Assert.False(tc.goMsg.activeSelf);
            NoErrors();
            GC gc = Restart();
            Assert.True(TutorialController.Instance.IsStageDone(TutorialController.TUTSTAGE.TS_CHECKMARK));
            Assert.Equal(2, gc.highestenabledlevel);
        }

        // J31: completing level 8 shows the album button's stage, with the button it points at; a
        // tap closes it and the button opens the album.
        [Fact]
        public void J31_AlbumButtonTutorialShowsTheButton()
        {
            MapScene m = EnterMap(gc => { gc.highestenabledlevel = gc.lastcompletedlevel = gc.lastplayedlevel = 8; }, false);
            TutorialController tc = TutorialController.Instance;
            Assert.True(Until(() => tc.goMsg.activeSelf));
            Assert.Equal("Tutorial/TS_MAPBUTTONPHOTOALBUM", tc.locMsg.Term);
            Assert.True(GC.Instance.BtnPhotoAlbum.activeSelf);
            TapScreen();
            MapWaitsForInput(m);
            Click(GC.Instance.BtnPhotoAlbum);
            Assert.True(Until(() => SceneName == "PhotoAlbum"));
            NoErrors();
        }

        // J32: the replay-intro dialogue: No closes it and the map goes on; Yes plays the game intro,
        // which returns to the map.
        [Fact]
        public void J32_ReplayGameIntroFromMap()
        {
            MapScene m = EnterMap(gc => { gc.highestenabledlevel = 12; gc.lastcompletedlevel = gc.lastplayedlevel = 1; });
            GameObject dialogue = m.map.goGameIntroDialogue;
            Assert.False(dialogue.activeSelf);
            Click(m.btnGameIntro);
            Assert.True(dialogue.activeSelf);
            Click(m.tokens[1].gameObject);
            Frames(3);
            Assert.Equal("Map", SceneName);
            Click(GameObject.Find("BtnGameIntroNo"));
            Assert.False(dialogue.activeSelf);
            MapWaitsForInput(m);

            Click(m.btnGameIntro);
            Click(GameObject.Find("BtnGameIntroYes"));
            Assert.True(Until(() => SceneName == "GameIntro"));
            Assert.True(GC.Instance.gameintrofrommap);
            Seconds(1f);
            TapScreen();
            Assert.True(Until(() => SceneName == "Map"));
            MapWaitsForInput(m);
            NoErrors();
        }
    }
}
