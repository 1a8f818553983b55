using System.IO;
using UnityEngine;
using Xunit;
using static Game.Tests.Fixture;

namespace Game.Tests
{
    // The mini-games of J52–J80: each solved by its rule, a wrong move, and its saved state.
    public class MiniGameTests
    {
        static void Keys(System.Action<int> press, string code)
        {
            foreach (char c in code) { press(c - '0'); Frames(1); }
        }

        // J52: keys count only once a painting shows the BLACKLIGHT code; a wrong code lights red
        // and clears; 817340 lights green, opens the office door and completes the level.
        [Fact]
        public void J52_KeypadCode()
        {
            MG_L02_KEYPAD mg = null;
            Boot();
            Level l = StartLevel(2, ls => mg = Keypad(ls));
            Zoom keypad = l.Zooms["KEYPAD"];
            mg.KeyClicked(8);
            Assert.EndsWith("_NOCLUE", MsgTerm());
            Assert.Equal("", mg.tmptDisplay.text);

            l.Zooms["PAINTING3"].ActivateLI("BLACKLIGHT");
            Keys(mg.KeyClicked, "817341");
            Assert.True(Until(() => keypad.IsActiveLI("REDLIGHT")));
            Assert.True(Until(() => !keypad.IsActiveLI("REDLIGHT") && mg.tmptDisplay.text == "" && !GC.Instance.blockUI));

            Keys(mg.KeyClicked, "817340");
            Assert.True(Until(() => keypad.IsActiveLI("GREENLIGHT")));
            Assert.True(Until(() => !l.IsActiveLI("OFFICEDOOR")));
            LevelDone(2);
        }

        // J53: the buttons refuse presses while the close-up is dark; once the drapes open, pressing
        // buttons 2, 11, 13 and 15 (bitmask 43012) opens the trapdoor (the pad slides away, the KEY
        // piece shows); the pressed buttons and the drapes are saved and restored.
        [Fact]
        public void J53_TrapdoorButtons()
        {
            MG_L03_TRAPDOOR mg = null;
            Boot();
            Level l = StartLevel(3, ls => mg = Trapdoor(ls));
            l.ShowZoom("TRAPDOOR");
            Seconds(0.5f);
            Click(GameObject.Find("Button02"));
            Assert.EndsWith("_DARK", MsgTerm());
            Seconds(3.5f);
            Assert.True(GameObject.Find("Button02").GetComponent<SpriteRenderer>().enabled);

            mg.SwitchDrapes();
            Seconds(1f);
            foreach (string b in new[] { "Button02", "Button11", "Button13" }) Click(GameObject.Find(b));
            Assert.False(GameObject.Find("Button11").GetComponent<SpriteRenderer>().enabled);

            l = Reenter(3, ls => mg = Trapdoor(ls));
            Zoom z = l.Zooms["TRAPDOOR"];
            Assert.False(z.IsActiveLI("DARK"));
            Assert.True(z.IsActiveLI("SHADOW0"));
            l.ShowZoom("TRAPDOOR");
            Seconds(0.5f);
            foreach (string b in new[] { "Button02", "Button11", "Button13" })
                Assert.False(GameObject.Find(b).GetComponent<SpriteRenderer>().enabled);
            Click(GameObject.Find("Button00"));
            Click(GameObject.Find("Button00"));
            Click(GameObject.Find("Button15"));
            Assert.True(Until(() => z.FindLI("PAD").transform.localPosition.x == -505f));
            Assert.True(z.FindPCH("KEY", 0).gameObject.activeSelf);
            Assert.True(Until(() => MsgTerm().EndsWith("_BOOKNOTHERE")));
            Assert.True(GameObject.Find("Button15").GetComponent<SpriteRenderer>().enabled);
            NoErrors();
        }

        // J54: the detector's lamp blinks slowly far from the painting and stays lit on it; stopped
        // there, the detector is used up and the PAINTING detail appears; the painting taken down
        // is restored on re-entry; the phone refuses while the wall is broken, a wrong number shows
        // a message, 444321 completes the level.
        [Fact]
        public void J54_PhoneDetectorAndDial()
        {
            MG_L10_PHONE mg = null;
            Boot();
            Level l = StartLevel(10, ls => mg = Phone(ls));
            mg.DetectorStart();
            SpecialImg lamp = l.FindSI("DETECTORLAMP");
            Transform apci = l.Inv["DETECTOR"].APCI;
            Vector3 target = l.FindLD("PAINTING").Twinkle.transform.position;
            apci.position = target + new Vector3(-1500, 0);
            int lit = 0;
            for (int f = 0; f < 90; f++) { Frames(1); if (lamp.sr.enabled) lit++; }
            Assert.InRange(lit, 1, 20);
            apci.position += target - lamp.transform.position;
            Seconds(0.5f);
            lit = 0;
            for (int f = 0; f < 30; f++) { Frames(1); if (lamp.sr.enabled) lit++; }
            Assert.Equal(30, lit);
            mg.DetectorStop();
            Assert.True(Until(() => !l.IsActiveIO("DETECTOR") && !GC.Instance.blockUI));
            Assert.True(l.IsActiveLD("PAINTING"));

            Click(GameObject.Find("LD_PAINTING"));
            Assert.True(Until(() => l.IsActiveLD("MARKEDWALL") && !GC.Instance.blockUI));
            l = Reenter(10, ls => mg = Phone(ls));
            Assert.Equal(new Vector3(807, -249), l.FindLI("PAINTING").transform.localPosition);

            l.ShowZoom("PHONE");
            Seconds(0.5f);
            l.FindLI("BROKENWALL").gameObject.SetActive(true);
            mg.NumClicked(4);
            Assert.EndsWith("_PHONEBROKEN", MsgTerm());
            Assert.False(GC.Instance.blockUI);
            l.FindLI("BROKENWALL").gameObject.SetActive(false);
            void Dial(string number)
            {
                foreach (char c in number) { Assert.True(Until(() => !GC.Instance.blockUI)); mg.NumClicked(c - '0'); Frames(1); }
            }
            Dial("444322");
            Assert.True(Until(() => MsgTerm().EndsWith("_PHONEWRONGNUMBER")));
            Dial("444321");
            LevelDone(10);
        }

        // J56: the identikit: three right parts show "almost" and reset, fewer show "wrong";
        // face 1, hair 2, colour 0, eyes 3 complete the level; the choices made are restored.
        [Fact]
        public void J56_PortraitIdentikit()
        {
            MG_L14_PORTRAIT mg = null;
            Boot();
            StartLevel(14, ls => mg = Portrait(ls));
            void Draw(int f, int h, int c, int e)
            {
                mg.OnClickedFace(f); mg.OnClickedHair(h); mg.OnClickedHairColor(c); mg.OnClickedEyes(e);
            }
            Draw(1, 2, 0, 2);
            Assert.True(Until(() => MsgTerm() != null && MsgTerm().EndsWith("_PORTRAITALMOSTCORRECT")));
            Assert.True(Until(() => mg.goFaceSelection.activeSelf && !mg.goFace[1].activeSelf && !mg.goEyes[2].activeSelf));
            Draw(0, 0, 1, 3);
            Assert.True(Until(() => MsgTerm().EndsWith("_PORTRAITWRONG")));
            Assert.True(Until(() => mg.goFaceSelection.activeSelf && !mg.goHair[1].activeSelf && mg.phase == -1));

            mg.OnClickedFace(1);
            mg.OnClickedHair(2);
            Reenter(14, ls => mg = Portrait(ls));
            Assert.True(mg.goFace[1].activeSelf);
            Assert.False(mg.goFaceSelection.activeSelf);
            Assert.False(mg.goHairSelection.activeSelf);
            Assert.True(mg.goHairColorSelection.activeSelf);
            mg.OnClickedHairColor(0);
            Assert.True(mg.goHair[8].activeSelf);
            mg.OnClickedEyes(3);
            LevelDone(14);
        }

        // J58: while the travel card is not used the terminal asks for a swipe and ignores keys;
        // the card in the slot brings up the PIN; a wrong PIN shows ERROR and resets; 1984 shows
        // the data and completes the level.
        [Fact]
        public void J58_TerminalPin()
        {
            MG_L17_TERMINAL mg = null;
            Boot();
            Level l = StartLevel(17, ls => mg = Terminal(ls, true));
            l.ShowZoom("TERMINAL");
            Seconds(0.5f);
            Assert.True(mg.tmptSwipe.gameObject.activeSelf);
            mg.KeyClicked(1);
            Assert.Equal("", mg.tmptPIN.text);

            Assert.True(Actions.CheckForAction(new Actions.ActionPair(17, "TRAVELCARD", "CARDSLOT")));
            Assert.True(Until(() => mg.tmptEnterPIN.gameObject.activeSelf && !GC.Instance.blockUI));
            Assert.False(mg.tmptSwipe.gameObject.activeSelf);
            Keys(k => { Until(() => !GC.Instance.blockUI); mg.KeyClicked(k); }, "1985");
            Assert.True(Until(() => mg.tmptERROR.gameObject.activeSelf));
            Assert.True(Until(() => !mg.tmptERROR.gameObject.activeSelf && mg.phase == 0));
            Assert.Equal("", mg.tmptPIN.text);

            Keys(k => { Until(() => !GC.Instance.blockUI); mg.KeyClicked(k); }, "1984");
            Assert.True(Until(() => mg.tmptData.gameObject.activeSelf));
            LevelDone(17);
        }

        // J60: each hand choice walks the binary tree (stage = 2 stage + 1 + hand); a wrong leaf
        // shows a message, resets and makes the puzzle skippable (saved with the level); leaf 13
        // places balloon 0 and closes the close-up while balloon 1 remains, leaf 9 places balloon 1
        // and completes the level.
        [Fact]
        public void J60_BalloonsTree()
        {
            MG_L20_BALLOONS mg = null;
            Boot();
            Level l = StartLevel(20, ls => mg = Balloons(ls));
            void Hands(params int[] hands)
            {
                foreach (int h in hands) { Assert.True(Until(() => !GC.Instance.blockUI)); mg.BalloonClicked(h); Frames(1); }
            }
            Assert.True(Actions.CheckForAction(new Actions.ActionPair(20, "BALLOON0", "BALLOONSPOT")));
            Assert.True(Until(() => l.Zooms["BALLOON"].IsActiveLI("MG_L20_Balloon0_00") && l.activezoom != null));
            Hands(0, 0, 0);
            Assert.True(Until(() => MsgTerm().EndsWith("_WRONGBALLOON")));
            Assert.True(Until(() => l.Zooms["BALLOON"].IsActiveLI("MG_L20_Balloon0_00") && !GC.Instance.blockUI));
            Assert.True(mg.spactive);

            l = Reenter(20, ls => mg = Balloons(ls));
            Assert.True(mg.spactive);
            Assert.True(Actions.CheckForAction(new Actions.ActionPair(20, "BALLOON0", "BALLOONSPOT")));
            Assert.True(Until(() => GC.Instance.MF.BtnSkipPuzzle.gameObject.activeSelf));
            Hands(1, 1, 0);
            Assert.True(Until(() => l.Zooms["BALLOON"].IsActiveLI("MG_L20_Balloon0_13")));
            Assert.True(Until(() => l.IsActiveLI("BALLOON0") && l.activezoom == null && !GC.Instance.blockUI));
            Assert.False(l.IsActiveIO("BALLOON0"));
            Assert.Equal("Level20", SceneName);

            Assert.True(Actions.CheckForAction(new Actions.ActionPair(20, "BALLOON1", "BALLOONSPOT")));
            Assert.True(Until(() => l.activezoom != null));
            Hands(0, 1, 0);
            Assert.True(Until(() => l.IsActiveLI("BALLOON1")));
            LevelDone(20);
        }

        // J61: a frog that can neither step nor jump stays; playing the code's move list swaps the
        // three left and three right frogs and completes the level.
        [Fact]
        public void J61_FrogsSwap()
        {
            MG_L22_FROGS mg = null;
            Boot();
            Level l = StartLevel(22, ls => mg = Frogs(ls));
            l.ShowZoom("FROGS");
            Seconds(0.5f);
            Vector3 frog0 = mg.atorFrog[0].transform.localPosition;
            mg.TileClicked(0);
            mg.TileClicked(3);
            Seconds(1f);
            Assert.Equal(frog0, mg.atorFrog[0].transform.localPosition);
            Assert.False(GC.Instance.blockUI);
            foreach (int t in new[] { 2, 4, 5, 3, 1, 0, 2, 4, 6, 5, 3, 1, 2, 4, 3 })
            {
                Assert.True(Until(() => !GC.Instance.blockUI));
                mg.TileClicked(t);
                Frames(1);
            }
            Seconds(1f);
            for (int f = 0; f < 3; f++)
            {
                Assert.True(mg.atorFrog[f].transform.localPosition.x >= 400);
                Assert.True(mg.atorFrog[f + 3].transform.localPosition.x <= 200);
            }
            LevelDone(22);
        }

        // J61: frogs tapped while the skip plays its moves make no move of their own; the skip
        // completes the level.
        [Fact]
        public void J61_SkipNotDisturbedByTaps()
        {
            MG_L22_FROGS mg = null;
            Boot();
            Level l = StartLevel(22, ls => mg = Frogs(ls));
            l.ShowZoom("FROGS");
            Seconds(0.5f);
            mg.SkipMG();
            Seconds(1.66f);	// just after the first jump
            for (int t = 0; t < 7; t++) mg.TileClicked(t);
            LevelDone(22);
        }

        // J62: each tap moves a lever one of three positions; other positions leave the puzzle
        // open; the positions are saved and restored; 2, 2, 1, 1, 2, 1 opens the secret door and
        // completes the level.
        [Fact]
        public void J62_EyeLevers()
        {
            MG_L23_LEVERS mg = null;
            Boot();
            Level l = StartLevel(23, ls => mg = Levers(ls));
            l.ShowZoom("RIGHTEYE");
            void Tap(int lever, int n)
            {
                for (int i = 0; i < n; i++) { Assert.True(Until(() => !GC.Instance.blockUI)); mg.LeverClicked(lever); Frames(1); }
            }
            Tap(0, 2);
            Tap(1, 1);
            Assert.True(Until(() => !GC.Instance.blockUI && mg.phase == 0));
            Assert.Equal(-271f, mg.clLevers[0].transform.localPosition.y);

            l = Reenter(23, ls => mg = Levers(ls));
            Assert.Equal(-271f, mg.clLevers[0].transform.localPosition.y);
            Assert.Equal(-460f, mg.clLevers[1].transform.localPosition.y);
            l.ShowZoom("RIGHTEYE");
            Tap(1, 1); Tap(2, 1);
            Assert.True(Until(() => !GC.Instance.blockUI));
            l.HideActiveZoom();
            Seconds(0.5f);
            l.ShowZoom("LEFTEYE");
            Tap(3, 1); Tap(4, 2); Tap(5, 1);
            Assert.True(Until(() => !Game.Level.Instance.IsActiveLI("KEYHOLELIDCLOSED")));
            LevelDone(23);
        }

        // J65: the levers work once all four are placed (the last by its action); each flips its
        // bars; the bars are saved and restored; levers 0, 1, 2, 1, 3 bring every bar to 0 and
        // open the door: the level is complete.
        [Fact]
        public void J65_DoorLevers()
        {
            MG_L32_DOOR mg = null;
            Boot();
            Level l = StartLevel(32, ls => mg = Door(ls));
            Assert.False(mg.c2dLever[0].enabled);
            l.ShowZoom("DOOR");
            Seconds(0.5f);
            Assert.True(Actions.CheckForAction(new Actions.ActionPair(32, "LEVER3", "DOOR")));
            Assert.True(Until(() => mg.c2dLever[3].enabled && !GC.Instance.blockUI));
            Assert.False(l.IsActiveLI("LEVER3COVER"));
            void Lever(int i) { Assert.True(Until(() => !GC.Instance.blockUI)); mg.OnClickLever(i); Frames(1); }
            Lever(0);
            Assert.True(Until(() => !GC.Instance.blockUI));
            Vector3 bar1 = mg.mBar[1].transform.localPosition, bar0 = mg.mBar[0].transform.localPosition;
            Assert.NotEqual(bar1, bar0 + new Vector3(0, 0));

            l = Reenter(32, ls => mg = Door(ls));
            Assert.True(mg.c2dLever[0].enabled);
            Assert.Equal(bar0, mg.mBar[0].transform.localPosition);
            Assert.Equal(bar1, mg.mBar[1].transform.localPosition);
            l.ShowZoom("DOOR");
            foreach (int i in new[] { 1, 2, 1 }) Lever(i);
            Assert.True(Until(() => !GC.Instance.blockUI));
            Assert.True(l.IsActiveLI("CLOSEDSHIPDOOR"));
            Lever(3);
            Assert.True(Until(() => !l.IsActiveLI("CLOSEDSHIPDOOR")));
            LevelDone(32);
        }

        // J65: a lever tapped while the skip plays its levers flips nothing; the skip opens the door.
        [Fact]
        public void J65_SkipNotDisturbedByTaps()
        {
            MG_L32_DOOR mg = null;
            Boot();
            Level l = StartLevel(32, ls => mg = Door(ls));
            l.ShowZoom("DOOR");
            Seconds(0.5f);
            Assert.True(Actions.CheckForAction(new Actions.ActionPair(32, "LEVER3", "DOOR")));
            Assert.True(Until(() => mg.c2dLever[3].enabled && !GC.Instance.blockUI));
            mg.SkipMG();
            Assert.True(Until(() => mg.phase == 20));
            Assert.True(Until(() => mg.phase == 0));
            Frames(2);
            mg.OnClickLever(2);
            Assert.True(Until(() => !l.IsActiveLI("CLOSEDSHIPDOOR"), 15f));
            LevelDone(32);
        }

        // J66: the keypad needs the paper clue: the handle at HANDLEPLACE turned two times lifts
        // the crate and brings the paper onto the box (the lifted chains are restored on re-entry);
        // a wrong code shows the error and makes the puzzle skippable; 042 opens the box and
        // completes the level.
        [Fact]
        public void J66_RedBoxCode()
        {
            MG_L34_REDBOX mg = null;
            Boot();
            Level l = StartLevel(34, ls => mg = RedBox(ls));
            float chainY = l.FindSI("CHAIN_LEFT0").transform.localPosition.y;
            mg.KeyClicked(0);
            Assert.EndsWith("_NOCLUE", MsgTerm());
            Assert.Equal("", mg.tmptDisplay.text);
            Assert.True(Until(() => !l.msg.showing));
            Click(GameObject.Find("LD_HANDLEPLACE"));
            Assert.True(GC.Instance.blockUI);
            Wind(GameObject.Find("ROLLER_HANDLE").GetComponent<Roller>(), 2.2f, true);
            Assert.True(Until(() => l.IsActiveLI("PAPERONBOX") && !l.IsActiveLI("PAPERUNDERCRATE") && !GC.Instance.blockUI));
            Assert.True(l.Zooms["REDBOX"].IsActiveLI("MG_L34_PAPER"));

            l = Reenter(34, ls => mg = RedBox(ls));
            Assert.Equal(chainY + 100f, l.FindSI("CHAIN_LEFT0").transform.localPosition.y);
            Assert.False(l.IsActiveLD("HANDLEPLACE"));
            Keys(mg.KeyClicked, "041");
            Assert.True(Until(() => mg.tmptError.gameObject.activeSelf));
            Assert.True(mg.spactive);
            Assert.True(Until(() => !mg.tmptError.gameObject.activeSelf && !GC.Instance.blockUI));
            Keys(mg.KeyClicked, "042");
            Assert.True(Until(() => !l.IsActiveLI("CLOSEDBOX")));
            LevelDone(34);
        }

        // J68: the two paintings found start the puzzle (montage shown, background hidden,
        // skippable); each difference tapped marks both pictures; the found ones are restored; all
        // found complete the level.
        [Fact]
        public void J68_Differences()
        {
            MG_L41_DIFFERENCES mg = null;
            Boot();
            Level l = StartLevel(41, ls => mg = Differences(ls));
            Click(GameObject.Find("PCH_PAINTING0_0"));
            Click(GameObject.Find("PCH_PAINTING1_0"));
            Assert.True(Until(() => l.FindSI("MGL41_BG").gameObject.activeSelf && GameObject.Find("LBG") == null && !GC.Instance.blockUI));
            Assert.True(mg.spactive && mg.mgvisible);
            mg.OnClickDiff(1);
            Assert.False(mg.Diffs[5].gameObject.activeSelf);
            Assert.True(Until(() => mg.srMarks[1].enabled && mg.phase == 10));

            l = Reenter(41, ls => mg = Differences(ls));
            Assert.True(l.FindSI("MGL41_BG").gameObject.activeSelf);
            Assert.True(mg.srMarks[1].enabled);
            Assert.False(mg.srMarks[0].enabled);
            Assert.False(mg.Diffs[1].gameObject.activeSelf);
            Assert.True(mg.Diffs[4].gameObject.activeSelf);
            foreach (int d in new[] { 0, 2, 3 }) { mg.OnClickDiff(d); Frames(2); }
            LevelDone(41);
        }

        // J69: the four pipes placed start the 5 x 5 board; a tap turns a tile 90 degrees, its
        // position is saved and restored; the code's path from the inlet (3, 0) to the goal
        // (0, 5) lets the steam through and completes the level.
        [Fact]
        public void J69_Pipes()
        {
            MG_L42_PIPES mg = null;
            Boot();
            Level l = StartLevel(42, ls => mg = Pipes(ls));
            l.ShowZoom("BALLOONBASKET");
            Seconds(0.5f);
            Assert.True(Actions.CheckForAction(new Actions.ActionPair(42, "PIPES0", "PIPESPLACE")));
            Assert.True(Until(() => mg.PipeRefs[24].gameObject.activeSelf && !GC.Instance.blockUI));
            int Pos(int i, int j)
            {
                float z = mg.PipeRefs[i * 5 + j].transform.localEulerAngles.z;
                return ((-(int)Mathf.Round(z / 90f)) % 4 + 4) % 4;
            }
            int before = Pos(0, 0);
            mg.PipeClicked(0);
            Assert.True(Until(() => mg.phase == 0));
            Assert.Equal((before + 1) % 4, Pos(0, 0));
            int[] all = new int[25];
            for (int k = 0; k < 25; k++) all[k] = Pos(k / 5, k % 5);

            l = Reenter(42, ls => mg = Pipes(ls));
            for (int k = 0; k < 25; k++) Assert.Equal(all[k], Pos(k / 5, k % 5));
            Assert.True(mg.PipeRefs[0].gameObject.activeSelf);
            l.ShowZoom("BALLOONBASKET");
            Seconds(0.5f);
            bool straight(int i, int j) => (i, j) is (0, 1) or (0, 4) or (2, 0) or (2, 1) or (2, 4) or (3, 1) or (3, 4) or (4, 3);
            var sol = new (int i, int j, int k)[] { (3,0,0), (2,0,0), (1,0,2), (1,1,3), (2,1,0), (3,1,0), (4,1,1), (4,2,0),
                (3,2,2), (3,3,0), (2,3,3), (2,2,1), (1,2,2), (1,3,0), (0,3,2), (0,4,1) };
            foreach (var (i, j, k) in sol)
            {
                while (mg.phase < 20 && (straight(i, j) ? Pos(i, j) % 2 != k % 2 : Pos(i, j) != k))
                {
                    mg.PipeClicked(i * 5 + j);
                    Frames(1);
                    Assert.True(Until(() => mg.phase != 10));
                }
            }
            LevelDone(42);
        }

        // J73: the switches do nothing but hint while the manual's first page is unread; the
        // switch states are saved and restored; switches 2, 4, 6 and 7 alone (212) close the
        // engine close-up and turn off its details; the level goes on.
        [Fact]
        public void J73_EngineSwitches()
        {
            MG_L54_ENGINE mg = null;
            Boot();
            Level l = StartLevel(54, ls => mg = Engine(ls));
            mg.SwitchClicked(2);
            Assert.EndsWith("_MGENGINE", MsgTerm());
            Assert.False(mg.srLights[2].enabled);
            l.Zooms["PLANE"].DeactivateLI("PAGE1");
            mg.SwitchClicked(0);
            Assert.Equal("On", mg.clSwitches[0].GetComponent<SpriteRenderer>().sprite.name);

            l = Reenter(54, ls => mg = Engine(ls));
            Assert.Equal("On", mg.clSwitches[0].GetComponent<SpriteRenderer>().sprite.name);
            Assert.True(mg.srLights[0].enabled);
            l.ShowZoom("ENGINE");
            Seconds(0.5f);
            foreach (int sw in new[] { 2, 4, 6 }) mg.SwitchClicked(sw);
            mg.SwitchClicked(7);
            Assert.True(l.activezoom != null && !GC.Instance.blockUI);
            mg.SwitchClicked(0);
            Assert.True(GC.Instance.blockUI);
            Assert.True(Until(() => !GC.Instance.blockUI));
            Assert.Null(l.activezoom);
            Assert.False(l.IsActiveLD("ZENGINE"));
            Assert.False(l.IsActiveLD("ZPLANE"));
            Assert.Equal(0, l.saveblockcnt);
            Assert.Equal("Level54", SceneName);
            NoErrors();
        }

        // J74: the rings turn only once all three are placed (the last by its action); each tap
        // turns one ring a step; the positions are saved and restored; rings 1 and 2 at 5 and 3
        // steps from ring 0 open the door and complete the level.
        [Fact]
        public void J74_LockRings()
        {
            MG_L57_RINGS mg = null;
            Boot();
            Level l = StartLevel(57, ls => mg = Rings(ls));
            mg.OnClickRing(1);
            Assert.EndsWith("_LOCKINCOMPLETE", MsgTerm());
            l.ShowZoom("LOCK");
            Seconds(0.5f);
            Assert.True(Actions.CheckForAction(new Actions.ActionPair(57, "LOCK2", "RINGPLACE")));
            Assert.True(Until(() => l.IsActiveLI("RINGSINPLACE") && !GC.Instance.blockUI));
            void Turn(int r, int n)
            {
                for (int i = 0; i < n; i++) { Assert.True(Until(() => !GC.Instance.blockUI)); mg.OnClickRing(r); Frames(1); }
            }
            Turn(1, 2);
            Assert.True(Until(() => !GC.Instance.blockUI));
            Assert.Equal(270f, mg.srRings[1].transform.localEulerAngles.z, 1);

            l = Reenter(57, ls => mg = Rings(ls));
            Assert.Equal(270f, mg.srRings[1].transform.localEulerAngles.z, 1);
            l.ShowZoom("LOCK");
            Seconds(0.5f);
            Turn(1, 3);
            Turn(2, 3);
            Assert.True(Until(() => !l.IsActiveLI("CLOSEDDOOR")));
            LevelDone(57);
        }

        // J75: the dial (ZDIAL) steps the pitch 0-6 and is saved; winding the crank (ZCRANK, the
        // roller) plays the record: at a wrong pitch the music comes back and nothing breaks; at
        // pitch 5 the glass cracks and breaks, Kate is freed and the level is complete.
        [Fact]
        public void J75_Phonograph()
        {
            MG_L58_PHONOGRAPH mg = null;
            Boot();
            Level l = StartLevel(58, ls => mg = Phonograph(ls));
            void Dial(int n)
            {
                for (int i = 0; i < n; i++) { Assert.True(Until(() => !GC.Instance.blockUI)); Click(GameObject.Find("LD_ZDIAL")); }
                Assert.True(Until(() => !GC.Instance.blockUI));
            }
            void Crank()
            {
                Click(GameObject.Find("LD_ZCRANK"));
                Assert.True(GC.Instance.blockUI);
                Wind(GameObject.Find("ROLLER_CRANK").GetComponent<Roller>(), 2.2f, false);
            }
            l.ShowZoom("PHONOGRAPH");
            Seconds(0.5f);
            Dial(1);
            Crank();
            Assert.True(Until(() => mg.GetComponent<AudioSource>().isPlaying));
            Assert.True(Until(() => !GC.Instance.blockUI));
            Assert.True(l.IsActiveLI("FRONTGLASS"));
            Assert.False(l.IsActiveLI("KATEFREE"));

            l = Reenter(58, ls => mg = Phonograph(ls));
            Assert.Equal(40f, mg.liDial.transform.localEulerAngles.z, 1);
            l.ShowZoom("PHONOGRAPH");
            Seconds(0.5f);
            Dial(4);
            Crank();
            Assert.True(Until(() => l.IsActiveLI("BROKENGLASS") && l.IsActiveLI("KATEFREE")));
            LevelDone(58);
        }

        // J77: opening the POTIONTABLE close-up resets the potion mini-game and shows it (for the
        // skip button), closing hides it.
        [Fact]
        public void J77_PotionTableZoom()
        {
            MG_L28_POTION mg = null;
            Boot();
            Level l = StartLevel(28, ls =>
            {
                ls.Zoom("POTIONTABLE", ls.LocDet("POTIONTABLE", new Vector3(300, -300)));
                mg = ls.MiniGame<MG_L28_POTION>("POTION");
            });
            Click(GameObject.Find("LD_POTIONTABLE"));
            Assert.True(Until(() => l.activezoom != null && mg.mgvisible));
            Assert.False(GC.Instance.MF.BtnSkipPuzzle.gameObject.activeSelf);
            l.HideActiveZoom();
            Assert.False(mg.mgvisible);
            NoErrors();
        }

        // J78: the UNDERWATER close-up opens only with the scuba mask; opening it resets and
        // starts the diving game, the menu opens over it; closing the close-up stops it.
        [Fact]
        public void J78_DivingZoomAndMenu()
        {
            MG_L31_DIVING mg = null;
            Boot();
            Level l = StartLevel(31, ls =>
            {
                ls.Zoom("UNDERWATER", ls.LocDet("ZUNDERWATER", new Vector3(300, -300)));
                ls.Own("SCUBAMASK");
                mg = ls.MiniGame<MG_L31_DIVING>("DIVING");
            });
            l.Inv["SCUBAMASK"].gameObject.SetActive(false);
            Click(GameObject.Find("LD_ZUNDERWATER"));
            Assert.EndsWith("_NOMASK", MsgTerm());
            Assert.Null(l.activezoom);
            Assert.True(Until(() => !l.msg.showing));
            l.Inv["SCUBAMASK"].gameObject.SetActive(true);
            Click(GameObject.Find("LD_ZUNDERWATER"));
            Assert.True(Until(() => mg.phase == 10 && mg.mgvisible));

            Click(GC.Instance.MF.BtnMenu.gameObject);
            Assert.True(GC.Instance.cvsmgrMainMenu.pnlMain.gameObject.activeSelf);
            Seconds(1f);
            Click(GameObject.Find("btnClose"));
            Assert.True(Until(() => !GC.Instance.blockUI));

            l.HideActiveZoom();
            Assert.Equal(-1, mg.phase);
            Assert.False(mg.mgvisible);
            NoErrors();
        }

        // J79: the fourth head placed (LION) opens the mechanism door and resets the rotators,
        // which become skippable; the flag is kept with the level; in the close-up the skip button
        // opens the temple door.
        [Fact]
        public void J79_RotatorsAfterHeads()
        {
            MG_L44_ROTATORS mg = null;
            System.Action<LevelScene> build = ls =>
            {
                foreach (string h in new[] { "CAMEL", "FOX", "HORSE", "LION" }) ls.LImg(h + "HEADMASK", h == "LION");
                ls.LocDet("LIONHEADPLACE", new Vector3(300, -300));
                LocDet zd = ls.LocDet("ZDOORMECHANISM", new Vector3(-300, -300));
                zd.gameObject.SetActive(false);
                ls.Zoom("DOORMECHANISM", zd);
                ls.LImg("MECHANISMDOOR").gameObject.AddComponent<Mover>();
                ls.LImg("TEMPLEDOOR").gameObject.AddComponent<Mover>();
                ls.Own("LION");
                mg = ls.MiniGame<MG_L44_ROTATORS>("ROTATORS");
            };
            Boot();
            Level l = StartLevel(44, build);
            Assert.True(Actions.CheckForAction(new Actions.ActionPair(44, "LION", "LIONHEADPLACE")));
            Assert.True(Until(() => l.IsActiveLD("ZDOORMECHANISM") && !GC.Instance.blockUI));
            Assert.True(mg.spactive);
            l = Reenter(44, build);
            Assert.True(mg.spactive);
            Click(l.FindLD("ZDOORMECHANISM").gameObject);
            SkipPuzzleButton sp = GC.Instance.MF.BtnSkipPuzzle;
            Assert.True(Until(() => sp.gameObject.activeSelf));
            Assert.True(Until(() => GC.Instance.skippuzzlemeter >= 1f, 121f));
            Transform door = l.FindLI("TEMPLEDOOR").transform;
            float x = door.localPosition.x;
            Click(sp.gameObject);
            Assert.True(Until(() => door.localPosition.x == x + 144f));
            NoErrors();
        }

        // J80: the race needs the training first (NEEDTRAINING); the TRAINING detail starts the
        // training game, and the menu opens over it.
        [Fact]
        public void J80_CamelRaceNeedsTraining()
        {
            MG_L47_CAMELRACE mg = null;
            Boot();
            Level l = StartLevel(47, ls =>
            {
                ls.LocDet("TRAINING", new Vector3(300, -300));
                ls.LocDet("RACE", new Vector3(-300, -300));
                mg = ls.MiniGame<MG_L47_CAMELRACE>("CAMELRACE");
            });
            Click(GameObject.Find("LD_RACE"));
            Assert.EndsWith("_NEEDTRAINING", MsgTerm());
            Assert.Equal(-1, mg.phase);
            Assert.True(Until(() => !l.msg.showing));
            Click(GameObject.Find("LD_TRAINING"));
            Assert.Equal(10, mg.phase);
            Click(GC.Instance.MF.BtnMenu.gameObject);
            Assert.True(GC.Instance.cvsmgrMainMenu.pnlMain.gameObject.activeSelf);
            NoErrors();
        }
    }
}
