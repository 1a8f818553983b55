/*
 * Tests the meta screens: the trophy suitcase, the photo album, the private collection and the
 * auction. Each test calls EnterMeta with a map button, the scene it should load and a setup
 * lambda that seeds GC's won, shown and bought flags. Then it drives clicks and uses Until to wait
 * for a condition, which returns whether the condition came true. GC.Instance.blockUI is set while
 * reveal or close animations play, and tests wait for it to clear before the next input. NoErrors
 * is checked first, and then Restart returns a new GC so the test can see which flags were saved.
 */
using UnityEngine;
using Xunit;
using static Game.Tests.Fixture;

namespace Game.Tests
{
    public class MetaTests
    {
        /// <summary>
        /// Marks the auction-button tutorial stage as done so its message, which waits for a tap
        /// (see J99), does not hold up the collection. It is called inside a setup lambda, before
        /// the scene starts.
        /// </summary>
        static void AuctionTutorialDone() { TutorialController.Instance.stagedone[(int)TutorialController.TUTSTAGE.TS_AUCTIONBUTTON] = true; }

        // J106: trophies won and not yet shown are revealed one by one and saved as shown.
        [Fact]
        public void J106_NewTrophiesAreRevealedAndSaved()
        {
            MetaScenes s = EnterMeta("BtnTrophy", "Suitcase", gc => {
                // Trophies 0 and 3 are won but not shown, so they must be revealed; trophy 5 is
                // already shown, so it is visible at once; trophy 1 is not won and must stay
                // hidden throughout.
                gc.trophywon[0] = gc.trophywon[3] = true;
                gc.trophywon[5] = gc.trophyshown[5] = true;
            });
            SpriteRenderer[] tr = s.suitcase.srTrophies;
            // On entry only the trophy already shown is drawn, and the UI stays blocked while the
            // pending reveals run.
            Assert.True(tr[5].enabled);
            Assert.False(tr[0].enabled || tr[3].enabled || tr[1].enabled);
            Assert.True(GC.Instance.blockUI);
            // The reveals are sequential and in index order: trophy 0 appears while trophy 3 is
            // still hidden.
            Assert.True(Until(() => tr[0].enabled));
            Assert.False(tr[3].enabled);
            Assert.True(Until(() => tr[3].enabled));
            // blockUI clears only after the last pending reveal has finished.
            Assert.True(Until(() => !GC.Instance.blockUI));
            Assert.False(tr[1].enabled);
            NoErrors();
            GC gc2 = Restart();
            // Revealing sets trophyshown and saves it, so a restart keeps 0 and 3 and still has no
            // entry for unwon trophy 1.
            Assert.True(gc2.trophyshown[0] && gc2.trophyshown[3]);
            Assert.False(gc2.trophyshown[1]);
        }

        // J107, J108: a trophy's title and description show when it is tapped; the exit button
        // leaves for the map.
        [Fact]
        public void J107_J108_ReadTrophyThenLeaveSuitcase()
        {
            // Trophy 3 is won and shown, so nothing is revealed; the wait for blockUI only lets
            // the scene's entry finish.
            MetaScenes s = EnterMeta("BtnTrophy", "Suitcase", gc => { gc.trophywon[3] = gc.trophyshown[3] = true; });
            Assert.True(Until(() => !GC.Instance.blockUI));
            s.suitcase.OnClickedTrophy(3);
            // The index is written with two digits in the localisation term: trophy 3 gives
            // "Trophy03".
            Assert.Equal("Trophy/Trophy03", s.suitcase.lizeTitle.Term);
            Assert.Equal("Trophy/TrophyDesc03", s.suitcase.lizeDesc.Term);
            Click(GC.Instance.BtnTRExit);
            Assert.True(Until(() => SceneName == "Map"));
            // The exit button is hidden again once the map has loaded.
            Assert.False(GC.Instance.BtnTRExit.activeSelf);
            MapWaitsForInput(s.map);
            NoErrors();
        }

        // J94: photos won and not yet shown fade in with their outline trail, saved as shown.
        [Fact]
        public void J94_NewPhotosAreRevealedAndSaved()
        {
            // As in J106: photos 0 and 2 are pending, photo 4 is already shown, and photo 1 is not
            // won.
            MetaScenes s = EnterMeta("BtnPhotoAlbum", "PhotoAlbum", gc => {
                gc.photowon[0] = gc.photowon[2] = true;
                gc.photowon[4] = gc.photoshown[4] = true;
            });
            Fader[] ph = s.album.fP0Photos;
            Assert.True(ph[4].gameObject.activeSelf);
            Assert.False(ph[0].gameObject.activeSelf || ph[2].gameObject.activeSelf);
            // Both pending photos must be active by the time blockUI clears.
            Assert.True(Until(() => ph[0].gameObject.activeSelf && ph[2].gameObject.activeSelf && !GC.Instance.blockUI));
            Assert.False(ph[1].gameObject.activeSelf);
            // The outline trail of the last revealed photo is still playing after the UI unblocks.
            Assert.True(s.album.fxpsP0Photos[2].psTrailTop.isPlaying);
            NoErrors();
            GC gc2 = Restart();
            Assert.True(gc2.photoshown[0] && gc2.photoshown[2]);
            Assert.False(gc2.photoshown[1]);
        }

        // J95, J96: a photo enlarges over the dimmed album and a tap closes it; the arrow turns to
        // the page of Facebook marks and back.
        [Fact]
        public void J95_J96_EnlargePhotoAndTurnPage()
        {
            MetaScenes s = EnterMeta("BtnPhotoAlbum", "PhotoAlbum", gc => { gc.photowon[1] = gc.photoshown[1] = true; });
            PhotoAlbum pa = s.album;
            GC gc = GC.Instance;
            Assert.True(Until(() => !gc.blockUI));
            pa.OnClickedPhoto(1);
            // Half a second lets the enlarge animation bring up the big photo and the dimming
            // layer.
            Seconds(0.5f);
            Assert.True(pa.fP0BigPhotos[1].gameObject.activeSelf);
            Assert.True(gc.goDimLoc.activeSelf);
            // The exit button is hidden while the big photo is open and comes back after it
            // closes.
            Assert.False(gc.BtnTRExit.activeSelf);
            TapScreen();
            Assert.True(Until(() => !gc.blockUI));
            // Closing turns off the big photo's SpriteRenderer instead of deactivating its object,
            // so the check is on the renderer.
            Assert.False(pa.fP0BigPhotos[1].GetComponent<SpriteRenderer>().enabled);
            Assert.False(gc.goDimLoc.activeSelf);
            Assert.True(gc.BtnTRExit.activeSelf);

            // Arrow 0 turns to page 1 and arrow 1 turns back; each arrow is hidden on the page
            // where it cannot be used.
            pa.OnClickedArrow(0);
            Assert.True(Until(() => !gc.blockUI));
            Assert.False(pa.fP0Photos[1].gameObject.activeSelf);
            Assert.True(pa.fP1FBMarks[0].gameObject.activeSelf);
            // The page 1 photos stay hidden because fbalbumrevealed was never set, so the Facebook
            // marks show in their place.
            Assert.False(pa.fP1Photos[0].gameObject.activeSelf);
            Assert.False(pa.fArrows[0].gameObject.activeSelf);
            Assert.True(pa.fArrows[1].gameObject.activeSelf);
            pa.OnClickedArrow(1);
            Assert.True(Until(() => !gc.blockUI));
            Assert.True(pa.fP0Photos[1].gameObject.activeSelf);
            Assert.False(pa.fP1FBMarks[0].gameObject.activeSelf);
            Assert.True(pa.fArrows[0].gameObject.activeSelf);
            NoErrors();
        }

        // J97, J98: logging in from a Facebook mark's bubble reveals the six Facebook photos,
        // saved; the exit button leaves for the map.
        [Fact]
        public void J97_J98_LoginRevealsFacebookPhotosThenLeave()
        {
            // An empty setup leaves the Facebook album unrevealed, so page 1 shows the marks that
            // open the login bubble.
            MetaScenes s = EnterMeta("BtnPhotoAlbum", "PhotoAlbum", gc => { });
            PhotoAlbum pa = s.album;
            GC gc = GC.Instance;
            Assert.True(Until(() => !gc.blockUI));
            pa.OnClickedArrow(0);
            Assert.True(Until(() => !gc.blockUI));
            pa.OnClickedFBMark();
            Assert.True(s.bubble.gameObject.activeSelf);
            Assert.True(s.bubble.goBtnFBLogin.activeSelf);
            // The pause lets the bubble finish opening before its Facebook button is pressed.
            Seconds(0.5f);
            s.bubble.OnClickBtnFB();
            // The login is allowed up to 15 seconds, more than the default wait.
            Assert.True(Until(() => gc.fbalbumrevealed, 15f));
            foreach (Fader f in pa.fP1Photos) Assert.True(f.gameObject.activeSelf);
            // After the photos appear, every Facebook mark fades out; System.Array.Exists confirms
            // that no mark is still active.
            Assert.True(Until(() => !gc.blockUI && !System.Array.Exists(pa.fP1FBMarks, f => f.gameObject.activeSelf)));
            Click(gc.BtnTRExit);
            Assert.True(Until(() => SceneName == "Map"));
            MapWaitsForInput(s.map);
            NoErrors();
            Assert.True(Restart().fbalbumrevealed);
        }

        // J99: on the first visit the auction button's tutorial waits for a tap; then the artifacts
        // bought and the Facebook one are revealed one by one and saved, and the screen pulses while
        // an unbought artifact is affordable.
        [Fact]
        public void J99_CollectionRevealsBoughtArtifacts()
        {
            // Artifact 0 is bought and shown, so it is visible at once. Artifacts 2 and 5 and the
            // Facebook artifact are bought but not shown, so they are pending. Five diamonds let
            // the player afford an unbought artifact. The tutorial stage is left undone.
            MetaScenes s = EnterMeta("BtnPrivateCollection", "PrivateCollection", gc => {
                gc.artifactbought[0] = gc.artifactshown[0] = true;
                gc.artifactbought[2] = gc.artifactbought[5] = true;
                gc.fbartifactbought = true;
                gc.diamondsowned = 5;
            });
            PrivateCollection pc = s.collection;
            TutorialController tc = TutorialController.Instance;
            // Two frames let the scene set its initial visibility before it is checked.
            Frames(2);
            Assert.True(pc.srArtifacts[0].gameObject.activeSelf);
            Assert.False(pc.srArtifacts[2].gameObject.activeSelf || pc.srArtifacts[1].gameObject.activeSelf);
            Assert.True(pc.fa.GetComponent<SpriteRenderer>().enabled);
            Assert.True(Until(() => tc.goMsg.activeSelf));
            Assert.Equal("Tutorial/TS_AUCTIONBUTTON", tc.locMsg.Term);
            // A second later artifact 2 is still hidden: the reveals wait until the tutorial
            // message is tapped away.
            Seconds(1f);
            Assert.False(pc.srArtifacts[2].gameObject.activeSelf);
            TapScreen();
            Assert.True(Until(() => pc.srArtifacts[2].gameObject.activeSelf));
            // Pending artifacts are revealed one at a time in index order, 2 before 5.
            Assert.False(pc.srArtifacts[5].gameObject.activeSelf);
            Assert.True(Until(() => !GC.Instance.blockUI));
            Assert.True(pc.srArtifacts[5].gameObject.activeSelf);
            Assert.False(pc.srArtifacts[1].gameObject.activeSelf);
            Assert.True(GC.Instance.fbartifactshown);
            NoErrors();
            GC gc2 = Restart();
            Assert.True(gc2.artifactshown[2] && gc2.artifactshown[5] && gc2.fbartifactshown);
            Assert.False(gc2.artifactshown[1]);
            // Tapping the tutorial message saves its stage as done.
            Assert.True(TutorialController.Instance.IsStageDone(TutorialController.TUTSTAGE.TS_AUCTIONBUTTON));
        }

        // J100, J102: an artifact's story opens over the dimmed screen and closes with a tap; the
        // unrevealed Facebook slot asks for a login instead, which reveals that artifact; the exit
        // button leaves for the map.
        [Fact]
        public void J100_J102_ArtifactStoryAndFacebookSlotThenLeave()
        {
            MetaScenes s = EnterMeta("BtnPrivateCollection", "PrivateCollection", gc => {
                gc.artifactbought[3] = gc.artifactshown[3] = true;
                AuctionTutorialDone();
            });
            PrivateCollection pc = s.collection;
            GC gc = GC.Instance;
            Assert.True(Until(() => !gc.blockUI));
            pc.OnClickedArtifact(3);
            Assert.True(Until(() => !gc.blockUI));
            Assert.True(pc.goPurchaseInfo.activeSelf);
            // Artifact 3's story uses the two-digit term "PurchaseInfo03".
            Assert.Equal("Auction/PurchaseInfo03", pc.locPurchaseInfo.Term);
            Assert.True(gc.goDimLoc.activeSelf);
            // The auction button is hidden while a story is open and returns after the story
            // closes.
            Assert.False(pc.fBtnAuction.gameObject.activeSelf);
            pc.OnClickedPurchaseInfo();
            Assert.True(Until(() => !gc.blockUI));
            Assert.False(pc.goPurchaseInfo.activeSelf);
            Assert.True(pc.fBtnAuction.gameObject.activeSelf);

            // Slot 12 is the Facebook slot; while it is unrevealed, clicking it opens the login
            // bubble instead of a story.
            pc.OnClickedArtifact(12);
            Assert.True(s.bubble.gameObject.activeSelf);
            Assert.False(pc.goPurchaseInfo.activeSelf);
            Seconds(0.5f);
            s.bubble.OnClickBtnFB();
            Assert.True(Until(() => gc.fbartifactshown && !gc.blockUI, 15f));
            Assert.False(gc.goDimLoc.activeSelf);

            Click(gc.BtnTRExit);
            Assert.True(Until(() => SceneName == "Map"));
            MapWaitsForInput(s.map);
            NoErrors();
            Assert.True(Restart().fbartifactshown);
        }

        // J101, J103, J104, J105: at the auction an affordable artifact is bought with diamonds
        // (sold, then its story), one too dear is not; a bought one shows its story again; the exit
        // returns to the collection, which reveals the new artifact.
        [Fact]
        public void J103_BuyArtifactWithDiamondsAtAuction()
        {
            MetaScenes s = EnterMeta("BtnPrivateCollection", "PrivateCollection", gc => {
                // Twelve diamonds are enough for artifact 6 but leave too few for the next
                // purchase tried.
                gc.diamondsowned = 12;
                AuctionTutorialDone();
            });
            GC gc = GC.Instance;
            Assert.True(Until(() => !gc.blockUI));
            s.collection.OnClickedAuction();
            Assert.True(Until(() => SceneName == "Auction"));
            Auction au = s.auction;
            Assert.True(Until(() => !gc.blockUI));
            Assert.Equal("12", au.tmptDiamonds.text);

            // Buying artifact 6 takes 10 diamonds (12 becomes 2), updates the counter text and
            // sets artifactbought[6], all within two frames and before the sold sign goes.
            au.OnClickedArtifact(6);
            Frames(2);
            Assert.True(au.goSold.activeSelf);
            Assert.Equal(2, gc.diamondsowned);
            Assert.Equal("2", au.tmptDiamonds.text);
            Assert.True(gc.artifactbought[6]);
            Assert.True(Until(() => !gc.blockUI));
            Assert.False(au.goSold.activeSelf);
            // Once sold, artifact 6's box is hidden and its story opens automatically.
            Assert.False(au.srArtifactBoxes[6].gameObject.activeSelf);
            Assert.True(au.goPurchaseInfo.activeSelf);
            Assert.Equal("Auction/PurchaseInfo06", au.locPurchaseInfo.Term);
            au.OnClickedPurchaseInfo();
            Assert.True(Until(() => !gc.blockUI && !au.goPurchaseInfo.activeSelf));

            // With 2 diamonds, artifact 0 is not bought. The one-second wait gives time for any
            // sale or story to appear, and the checks confirm none did.
            au.OnClickedArtifact(0);
            Seconds(1f);
            Assert.False(gc.artifactbought[0]);
            Assert.Equal(2, gc.diamondsowned);
            Assert.False(au.goSold.activeSelf || au.goPurchaseInfo.activeSelf);

            // Clicking an artifact that is already bought shows its story again and takes no
            // diamonds.
            au.OnClickedArtifact(6);
            Assert.True(Until(() => !gc.blockUI));
            Assert.True(au.goPurchaseInfo.activeSelf);
            Assert.Equal(2, gc.diamondsowned);
            au.OnClickedPurchaseInfo();
            Assert.True(Until(() => !gc.blockUI && !au.goPurchaseInfo.activeSelf));

            Click(gc.BtnTRExit);
            // Exit returns to the collection rather than the map; artifact 6 is bought but not
            // shown there, so it is revealed on arrival.
            Assert.True(Until(() => SceneName == "PrivateCollection"));
            Assert.True(Until(() => s.collection.srArtifacts[6].gameObject.activeSelf && !gc.blockUI));
            NoErrors();
            // After a restart, artifact 6 is saved as bought and shown, and 2 diamonds remain.
            gc = Restart();
            Assert.True(gc.artifactbought[6] && gc.artifactshown[6]);
            Assert.Equal(2, gc.diamondsowned);
        }
    }
}
