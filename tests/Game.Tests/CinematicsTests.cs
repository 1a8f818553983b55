using System.IO;
using UnityEngine;
using Xunit;
using static Game.Tests.Fixture;

namespace Game.Tests
{
    public class CinematicsTests
    {
        static readonly string[] Morty = { "CH_MORTY" };

        // J88: an intro sets up its persons, resets the meters, parks the scene, runs its story
        // line by line and loads its level.
        [Fact]
        public void J88_StoryPlaysAndLoadsItsLevel()
        {
            GC gc = Boot();
            gc.hintmeter = gc.skippuzzlemeter = 0.5f;
            StoryScene("LevelIntro02", Morty);
            using var log = new LogCapture();
            EnterStory(2);
            Assert.True(Until(() => Story?.cin.phase == 1));
            Assert.Equal(0f, gc.hintmeter);
            Assert.Equal(0f, gc.skippuzzlemeter);
            Assert.True(gc.goSkip.activeSelf);
            Assert.Same(gc.AnchorTLG, Story.root.transform.parent);
            Person m = Story.persons["CH_MORTY"];
            Assert.Equal(new Vector3(600f, -800f), m.transform.localPosition);	// its first waypoint
            for (int i = 1; i <= 5; i++)
            {
                Assert.Equal("Bubble/SB_C1L02I_Morty_" + i.ToString("d2"), NextLine("CH_MORTY"));
                Assert.True(m.Enabled);
                Assert.False(gc.goDimGame.activeSelf);
                TapScreen();
            }
            Assert.True(Until(() => SceneName == "Level02"));
            Assert.True(log.Has("Track story_completed: level=2, when=before"));
            Assert.False(gc.goSkip.activeSelf);
            NoErrors();
        }

        // J89: each line waits for a tap, with the tap-to-continue prompt; the tap closes the bubble
        // and the prompt; an outro ends on the Map.
        [Fact]
        public void J89_StoryGoesOnAtATap()
        {
            GC gc = Boot();
            StoryScene("LevelOutro02", Morty);
            using var log = new LogCapture();
            EnterStory(2, false);
            Assert.Equal("Bubble/SB_C1L02O_Morty_01", NextLine("CH_MORTY"));
            SpeechBubble sb = Story.persons["CH_MORTY"].sbBubble;
            Seconds(3f);
            Assert.Equal(11, sb.phase);
            Assert.Equal("Bubble/SB_C1L02O_Morty_01", sb.loc.Term);
            Assert.True(gc.ctc.tmpt.gameObject.activeSelf);
            Assert.True(gc.ctc.tmpt.color.a > 0.4f);
            TapScreen();
            Assert.Equal(-1, sb.phase);
            Assert.True(Until(() => !gc.ctc.tmpt.gameObject.activeSelf, 1f));
            Assert.Equal("Bubble/SB_C1L02O_Morty_02", NextLine("CH_MORTY"));
            TapScreen();
            Assert.Equal("Bubble/SB_C1L02O_Morty_03", NextLine("CH_MORTY"));
            TapScreen();
            Assert.True(Until(() => SceneName == "Map"));
            Assert.True(log.Has("Track story_completed: level=2, when=after"));
            Assert.False(gc.MF.goBG.activeSelf);
            NoErrors();
        }

        // J90: the skip button stops an intro (the level loads) and an outro (the Map loads), with
        // the prompt and the button hidden.
        [Fact]
        public void J90_SkipStory()
        {
            GC gc = Boot();
            StoryScene("LevelIntro02", Morty);
            StoryScene("LevelOutro02", Morty);
            using var log = new LogCapture();
            EnterStory(2);
            NextLine("CH_MORTY");
            Seconds(1.5f);
            Assert.True(gc.ctc.tmpt.gameObject.activeSelf);
            Click(gc.goSkip);
            Assert.False(gc.ctc.tmpt.gameObject.activeSelf);
            Assert.False(gc.goSkip.activeSelf);
            Assert.True(Until(() => SceneName == "Level02"));
            Assert.True(log.Has("Track story_skipped: level=2, when=before"));
            Assert.False(log.Has("story_completed"));

            EnterStory(2, false);
            NextLine("CH_MORTY");
            Click(gc.goSkip);
            Assert.True(Until(() => SceneName == "Map"));
            Assert.True(log.Has("Track story_skipped: level=2, when=after"));
            Assert.False(log.Has("story_completed"));
            NoErrors();
        }

        // J91: a chapter's first intro shows the chapter card over the dimmed location until a tap;
        // the skip button shows only after it; then the story goes on (LevelIntro01: Morty walks to
        // the suitcase, opens it and speaks).
        [Fact]
        public void J91_ChapterCard()
        {
            GC gc = Boot();
            StoryScene("LevelIntro01", Morty, s => SpriteGo("SUITCASE", s.AS0.transform));
            EnterStory(1);
            Fader card = null;
            Assert.True(Until(() => { GameObject t = GameObject.Find("Chapter Title"); card = t?.transform.parent.GetComponent<Fader>(); return card != null && !card.fading && card.GetColor(0).a == 1f; }));
            Assert.Equal("Chapter 1", GameObject.Find("Chapter Title").GetComponent<TMPro.TextMeshPro>().text);
            Assert.Equal("Chapter/ChapterSubtitle1", GameObject.Find("Chapter Subtitle").GetComponent<I2.Loc.Localize>().Term);
            Assert.True(gc.goDimLoc.activeSelf);
            Assert.False(gc.goSkip.activeSelf);
            Assert.False(GameObject.Find("SUITCASE").GetComponent<SpriteRenderer>().enabled);
            Seconds(3f);
            Assert.NotNull(GameObject.Find("Chapter Title"));
            TapScreen();
            Assert.True(Until(() => card == null));
            Assert.True(Until(() => gc.goSkip.activeSelf));
            Assert.False(gc.goDimLoc.activeSelf);

            Person m = Story.persons["CH_MORTY"];
            Assert.Equal("Bubble/SB_C1L01I_Morty_01", NextLine("CH_MORTY"));
            Assert.Equal(new Vector3(800f, -800f), m.transform.localPosition);	// walked to the suitcase
            Assert.True(GameObject.Find("SUITCASE").GetComponent<SpriteRenderer>().enabled);
            for (int i = 2; i <= 10; i++)
            {
                TapScreen();
                if (i <= 9) Assert.Equal("Bubble/SB_C1L01I_Morty_" + i.ToString("d2"), NextLine("CH_MORTY"));
            }
            Assert.True(Until(() => SceneName == "Level01"));
            NoErrors();
        }

        // J89 (level 41 intro): the tap that ends Kate's reply does not also end Father's next
        // line; it shows and waits for its own tap.
        [Fact]
        public void J89_LineAfterKatesReplyWaitsForItsTap()
        {
            Boot();
            StoryScene("LevelIntro41", new[] { "CH_KATE", "CH_MORTY", "CH_FATHER" });
            EnterStory(41);
            Assert.True(Until(() => GameObject.Find("Chapter Title") != null));
            Seconds(1f);
            TapScreen();
            string[] lines = { "Morty_01", "Kate_01", "Father_01", "Father_02", "Father_03", "Morty_02", "Kate_02" };
            foreach (string line in lines)
            {
                string ch = "CH_" + line.Substring(0, line.IndexOf('_')).ToUpper();
                Assert.Equal("Bubble/SB_C5L01I_" + line, NextLine(ch));
                TapScreen();
            }
            Assert.Equal("Bubble/SB_C5L01I_Father_04", NextLine("CH_FATHER"));
            NoErrors();
        }

        // J92: an intro whose level has a saved state goes straight to the level, without the
        // story and without a dim; another level's save does not count.
        [Fact]
        public void J92_IntroGoesStraightToSavedLevel()
        {
            GC gc = Boot();
            StoryScene("LevelIntro02", Morty);
            string save = Path.Combine(DataDir, "gamedata", "levelsave.xml");
            File.WriteAllText(save, "<LevelSave><LevelData ID=\"3\" /></LevelSave>");
            EnterStory(2);
            Assert.Equal("Bubble/SB_C1L02I_Morty_01", NextLine("CH_MORTY"));
            Click(gc.goSkip);
            Assert.True(Until(() => SceneName == "Level02"));

            File.WriteAllText(save, "<LevelSave><LevelData ID=\"2\" /></LevelSave>");
            gc.hintmeter = 0.5f;
            EnterStory(2);
            Assert.True(Until(() => SceneName == "LevelIntro02"));
            Assert.True(Until(() => SceneName == "Level02", 0.2f));
            Assert.Equal(-1, Story.persons["CH_MORTY"].sbBubble.phase);
            Assert.Equal(0.5f, gc.hintmeter);
            Assert.False(gc.goSkip.activeSelf);
            NoErrors();
        }

        // J93: a story turns its map picture on (LevelIntro04: picture 1), even when skipped at once.
        [Fact]
        public void J93_StorySetsMapPicture()
        {
            GC gc = Boot();
            StoryScene("LevelIntro04", new[] { "CH_MORTY", "CH_KATE" });
            EnterStory(4);
            Assert.True(Until(() => Story?.cin.phase == 1));
            Assert.True(gc.mapimgon[1]);
            Click(gc.goSkip);
            Assert.True(Until(() => SceneName == "Level04"));
            Assert.True(gc.mapimgon[1]);
            NoErrors();
        }
    }
}
