/*
 * Runs scripted dialogue scenes as Unity coroutines on the Cinematics component: the outro for
 * level 20, and an intro and an outro for each of levels 21 to 24. Each scene waits 0.3 s and
 * takes its cast from Persons by key. It gives each cast member a starting pose and the scene's
 * single termBase and calls Show, then calls GC.Instance.UnDimGame and yields frame by frame until
 * faderDimGame.fading is false. The body is a chain of beats: set poses, call Say or Think, yield
 * until GC.Instance.lmbpressed is true, call ShutUp and pause briefly. Walks call Move (or
 * MoveSick) and then yield until that person's mover.moving is false. Every scene ends by writing
 * phase, 99 after an intro and 199 after an outro.
 */
namespace Game
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public partial class Cinematics : MonoBehaviour
    {
        /// <summary>
        /// Plays in two parts. First Kate and Morty talk, with Kate thinking after Morty walks off.
        /// Then a dim-out swaps the visible set from AS0 to AS1 and activates the museum ambience,
        /// and after the fade-in the thug walks in and speaks five lines. All five persons get Show
        /// before the first fade-in, including the thug and the two kids. The kids and Kate are
        /// hidden only later, while the screen is dimmed.
        /// </summary>
        private IEnumerator LevelOutro20()
        {
            // Everything in this scene, cast setup included, happens after this 0.3 s wait rather
            // than on the frame the coroutine is started.
            yield return new WaitForSeconds(0.3f);
            Person chMorty = Persons["CH_MORTY"];
            chMorty.SetPose(6);
            // Every person in a scene is given the same termBase string; each scene in this file
            // uses one such string for its whole cast.
            chMorty.termBase = "SB_C2L10O";
            chMorty.Show();
            Person chKate = Persons["CH_KATE"];
            chKate.SetPose(1);
            chKate.termBase = "SB_C2L10O";
            chKate.Show();
            Person chKidBoy = Persons["CH_KIDBOY"];
            chKidBoy.SetPose(1);
            chKidBoy.termBase = "SB_C2L10O";
            chKidBoy.Show();
            Person chKidGirl = Persons["CH_KIDGIRL"];
            chKidGirl.SetPose(1);
            chKidGirl.termBase = "SB_C2L10O";
            chKidGirl.Show();
            Person chThug = Persons["CH_THUG"];
            chThug.SetPose(1);
            chThug.termBase = "SB_C2L10O";
            chThug.Show();
            // GameObject.Find returns null when no active object has the given name, and calling
            // GetComponent on that null throws. Both named objects must therefore exist and be
            // active when this scene starts.
            AmbientAudio aaAirport = GameObject.Find("AmbientAirport").GetComponent<AmbientAudio>();
            AmbientAudio aaMuseum = GameObject.Find("AmbientMuseum").GetComponent<AmbientAudio>();
            // Show has already been called on the cast before this fade starts, so the whole cast
            // is in place when the loop below sees fading turn false.
            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading)
                yield return null;
            yield return new WaitForSeconds(0.2f);
            // Move only starts the walk, and the walk carries on over later frames. The loop
            // yields until mover.moving clears, so Kate has stopped before her pose is set and she
            // speaks.
            chKate.Move(1.0f);
            while (chKate.mover.moving)
                yield return null;
            chMorty.SetPose(6);
            chKate.SetPose(3);
            // Each line follows one pattern: Say, yield until lmbpressed, ShutUp, then a short
            // pause. The pause puts time between one line's wait and the next, so the next wait is
            // not ended at once by a flag still set from the same click.
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(3);
            chMorty.SetPose(3);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(6);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(3);
            chMorty.SetPose(9);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(2);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(23);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            // This pause is 0.5 s instead of the usual 0.2 s, giving a longer gap before Morty's
            // reply.
            yield return new WaitForSeconds(0.5f);
            chKate.SetPose(3);
            chMorty.SetPose(15);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.3f);
            // Morty's walk is not waited on. The one-second pause only gives him a head start, and
            // Kate's thoughts play while he may still be moving.
            chMorty.Move(1.0f);
            yield return new WaitForSeconds(1f);
            chKate.SetPose(22);
            // Think is used in place of Say, with the same click wait and ShutUp afterwards.
            chKate.Think();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.9f);
            chKate.SetPose(2);
            chKate.Think();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.8f);
            chMorty.SetPose(1);
            // The set swap happens only after the dim-out has finished. AS0 is turned off, the
            // kids and Kate are hidden, museum ambience is activated and AS1 is turned on, all
            // before the screen fades back in. Morty and the thug are not hidden, so they stay
            // shown across the swap.
            GC.Instance.DimGame(0.3f);
            while (GC.Instance.faderDimGame.fading)
                yield return null;
            AS0.SetActive(false);
            chKidBoy.Hide();
            chKidGirl.Hide();
            chKate.Hide();
            aaMuseum.Activate();
            AS1.SetActive(true);
            // Holds the dimmed screen for 0.8 s after the swap before fading back in.
            yield return new WaitForSeconds(0.8f);
            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading)
                yield return null;
            yield return new WaitForSeconds(0.2f);
            // The thug walks in two legs. The second Move is issued only after the first walk has
            // stopped, and both are waited out before he poses.
            chThug.Move(1.0f);
            while (chThug.mover.moving)
                yield return null;
            chThug.Move(1.0f);
            while (chThug.mover.moving)
                yield return null;
            chThug.SetPose(1);
            // A silent 0.8 s hold in pose 1, then pose 5 and another 0.2 s, so the pose change
            // shows before his first line.
            yield return new WaitForSeconds(0.8f);
            chThug.SetPose(5);
            yield return new WaitForSeconds(0.2f);
            chThug.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chThug.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chThug.SetPose(5);
            chThug.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chThug.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chThug.SetPose(1);
            chThug.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chThug.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chThug.SetPose(1);
            chThug.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chThug.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chThug.SetPose(1);
            chThug.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chThug.ShutUp();
            // The last pause is 0.5 s, longer than the 0.2 s between lines, before the scene
            // reports completion.
            yield return new WaitForSeconds(0.5f);
            // 199 is the value every outro in this file writes as its final step; intros write 99
            // instead.
            phase = 199;
        }

        /// <summary>
        /// Three-person intro with Kate, Morty and the guide. It is the only scene here that
        /// branches, on showca, and the only one that hands control to another coroutine before the
        /// dialogue starts.
        /// </summary>
        private IEnumerator LevelIntro21()
        {
            yield return new WaitForSeconds(0.3f);
            Person chKate = Persons["CH_KATE"];
            chKate.SetPose(1);
            chKate.termBase = "SB_C3L01I";
            chKate.Show();
            Person chMorty = Persons["CH_MORTY"];
            chMorty.SetPose(1);
            chMorty.termBase = "SB_C3L01I";
            chMorty.Show();
            Person chGuide = Persons["CH_GUIDE"];
            chGuide.SetPose(1);
            chGuide.termBase = "SB_C3L01I";
            chGuide.Show();
            // Both branches fade in the same way. With showca set, the fade completes first. Then
            // yield return StartCoroutine(DisplayCA()) suspends this scene until DisplayCA has
            // finished, and only then is goSkip activated. Without showca, goSkip is not touched
            // here.
            if (showca)
            {
                GC.Instance.UnDimGame(0.3f);
                while (GC.Instance.faderDimGame.fading)
                    yield return null;

                yield return StartCoroutine(DisplayCA());
                GC.Instance.goSkip.SetActive(true);
            }
            else
            {
                GC.Instance.UnDimGame(0.3f);
                while (GC.Instance.faderDimGame.fading)
                    yield return null;
            }

            // Kate starts walking and Morty starts 0.5 s later, so the two walks overlap.
            yield return new WaitForSeconds(0.5f);
            chKate.Move(1.0f);
            yield return new WaitForSeconds(0.5f);
            chMorty.Move(1.0f);
            // Each person's pose is set as soon as that person stops. If Morty stops before Kate,
            // his loop below finds moving already false and passes straight through.
            while (chKate.mover.moving)
                yield return null;
            chKate.SetPose(2);
            while (chMorty.mover.moving)
                yield return null;
            chMorty.SetPose(15);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(15);
            chKate.SetPose(17);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(3);
            chMorty.SetPose(14);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(2);
            chMorty.SetPose(16);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            // The same staggered pattern, with Morty first this time. Each waits out their own
            // walk before their pose is set.
            chMorty.Move(1.0f);
            yield return new WaitForSeconds(0.5f);
            chKate.Move(1.0f);
            while (chMorty.mover.moving)
                yield return null;
            chMorty.SetPose(1);
            while (chKate.mover.moving)
                yield return null;
            chKate.SetPose(3);
            chMorty.SetPose(1);
            // The guide speaks only after both walks have ended. From here Kate and Morty only
            // change pose between the guide's lines and their own.
            chGuide.SetPose(2);
            chGuide.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chGuide.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(3);
            chKate.SetPose(4);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chGuide.SetPose(1);
            chGuide.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chGuide.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(6);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(3);
            chMorty.SetPose(15);
            chGuide.SetPose(2);
            chGuide.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chGuide.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(5);
            chMorty.SetPose(7);
            chGuide.SetPose(1);
            chGuide.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chGuide.ShutUp();
            yield return new WaitForSeconds(0.2f);
            // 99 is written as the final step of every intro in this file.
            phase = 99;
        }

        /// <summary>
        /// Uses the same three persons as LevelIntro21 with its own termBase. After two short
        /// exchanges, Kate and Morty both walk off, and the scene ends only when both have stopped.
        /// </summary>
        private IEnumerator LevelOutro21()
        {
            yield return new WaitForSeconds(0.3f);
            Person chKate = Persons["CH_KATE"];
            chKate.SetPose(1);
            chKate.termBase = "SB_C3L01O";
            chKate.Show();
            Person chMorty = Persons["CH_MORTY"];
            chMorty.SetPose(1);
            chMorty.termBase = "SB_C3L01O";
            chMorty.Show();
            Person chGuide = Persons["CH_GUIDE"];
            chGuide.SetPose(1);
            chGuide.termBase = "SB_C3L01O";
            chGuide.Show();
            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading)
                yield return null;
            yield return new WaitForSeconds(0.5f);
            chKate.SetPose(5);
            chMorty.SetPose(1);
            chGuide.SetPose(3);
            chGuide.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chGuide.ShutUp();
            yield return new WaitForSeconds(0.1f);
            // After the guide's line, Morty changes pose and 1.2 s pass in silence before he
            // speaks.
            chGuide.SetPose(1);
            chMorty.SetPose(5);
            yield return new WaitForSeconds(1.2f);
            chKate.SetPose(5);
            chMorty.SetPose(16);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(16);
            chKate.SetPose(2);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            // Morty leaves first and Kate 0.8 s later. The combined condition keeps yielding until
            // neither mover reports moving, so phase is never set while either one is still
            // walking.
            chMorty.Move(1.0f);
            yield return new WaitForSeconds(0.8f);
            chKate.Move(1.0f);
            while (chKate.mover.moving || chMorty.mover.moving)
                yield return null;
            phase = 199;
        }

        /// <summary>
        /// Two-person intro. Kate and Morty walk in with a 0.2 s stagger and pause 0.8 s. They
        /// exchange nine lines, then Morty walks off and Kate has the last line.
        /// </summary>
        private IEnumerator LevelIntro22()
        {
            yield return new WaitForSeconds(0.3f);
            Person chKate = Persons["CH_KATE"];
            chKate.SetPose(1);
            chKate.termBase = "SB_C3L02I";
            chKate.Show();
            Person chMorty = Persons["CH_MORTY"];
            chMorty.SetPose(1);
            chMorty.termBase = "SB_C3L02I";
            chMorty.Show();
            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading)
                yield return null;
            yield return new WaitForSeconds(0.5f);
            // Kate's walk starts 0.2 s before Morty's. Each person's pose is set once that
            // person's own walk has ended, whichever finishes first.
            chKate.Move(1.0f);
            yield return new WaitForSeconds(0.2f);
            chMorty.Move(1.0f);
            while (chKate.mover.moving)
                yield return null;
            chKate.SetPose(3);
            while (chMorty.mover.moving)
                yield return null;
            chMorty.SetPose(1);
            yield return new WaitForSeconds(0.8f);
            chKate.SetPose(3);
            chMorty.SetPose(5);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(1);
            chMorty.SetPose(16);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(3);
            chKate.SetPose(6);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(18);
            chMorty.SetPose(3);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(4);
            chMorty.SetPose(14);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(15);
            chKate.SetPose(1);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(4);
            chMorty.SetPose(7);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(18);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(18);
            chMorty.SetPose(6);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            // Kate's final line waits until Morty's walk has fully ended, not just started.
            chMorty.Move(1.0f);
            while (chMorty.mover.moving)
                yield return null;
            chKate.SetPose(4);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            phase = 99;
        }

        /// <summary>
        /// Kate and the guard. Kate starts in pose 3 instead of 1, as in most scenes here. The
        /// guard has the first and last lines, and then both walk off.
        /// </summary>
        private IEnumerator LevelOutro22()
        {
            yield return new WaitForSeconds(0.3f);
            Person chKate = Persons["CH_KATE"];
            chKate.SetPose(3);
            chKate.termBase = "SB_C3L02O";
            chKate.Show();
            Person chMayanGuard = Persons["CH_MAYANGUARD"];
            chMayanGuard.SetPose(1);
            chMayanGuard.termBase = "SB_C3L02O";
            chMayanGuard.Show();
            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading)
                yield return null;
            // A 0.9 s hold after the fade-in, longer than the 0.5 s used in most scenes here,
            // before the first line.
            yield return new WaitForSeconds(0.9f);
            chKate.SetPose(1);
            chMayanGuard.SetPose(4);
            chMayanGuard.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMayanGuard.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMayanGuard.SetPose(1);
            chKate.SetPose(1);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(18);
            chMayanGuard.SetPose(2);
            chMayanGuard.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMayanGuard.ShutUp();
            yield return new WaitForSeconds(0.2f);
            // The guard leaves first and Kate follows 0.5 s later. The combined loop waits until
            // both walks have ended before phase is set.
            chMayanGuard.Move(1.0f);
            yield return new WaitForSeconds(0.5f);
            chKate.Move(1.0f);
            while (chKate.mover.moving || chMayanGuard.mover.moving)
                yield return null;
            phase = 199;
        }

        /// <summary>
        /// Morty alone: six consecutive lines with a pose set before each, no movement, and no
        /// other person shown.
        /// </summary>
        private IEnumerator LevelIntro23()
        {
            yield return new WaitForSeconds(0.3f);
            Person chMorty = Persons["CH_MORTY"];
            chMorty.SetPose(1);
            chMorty.termBase = "SB_C3L03I";
            chMorty.Show();
            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading)
                yield return null;
            // An 0.8 s hold after the fade-in before Morty's first line.
            yield return new WaitForSeconds(0.8f);
            chMorty.SetPose(14);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(15);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(9);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(6);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(9);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            phase = 99;
        }

        /// <summary>
        /// Morty-only outro with effects. He speaks, walks, and speaks again. Two Teleport calls
        /// bracket a sound effect, then come two lines, a MoveSick walk, two more lines, and a
        /// final sound with a long hold.
        /// </summary>
        private IEnumerator LevelOutro23()
        {
            yield return new WaitForSeconds(0.3f);
            Person chMorty = Persons["CH_MORTY"];
            chMorty.SetPose(1);
            chMorty.termBase = "SB_C3L03O";
            chMorty.Show();
            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading)
                yield return null;
            yield return new WaitForSeconds(0.8f);
            chMorty.SetPose(1);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.Move(1.0f);
            while (chMorty.mover.moving)
                yield return null;
            chMorty.SetPose(14);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            // Teleport is followed at once by a pose change, so the new pose and the jump land on
            // the same frame. The sound plays 1 s later, and the second Teleport comes 0.5 s after
            // that.
            chMorty.Teleport();
            chMorty.SetPose(20);
            yield return new WaitForSeconds(1f);
            GC.Instance.SfxPlay(SND.SFX_L23_SPIDERBITE);
            yield return new WaitForSeconds(0.5f);
            chMorty.Teleport();
            chMorty.SetPose(19);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(19);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            // MoveSick is passed 0.7f, where every Move call in this file passes 1.0f. It is still
            // waited out through mover.moving, like a normal walk.
            chMorty.MoveSick(0.7f);
            while (chMorty.mover.moving)
                yield return null;
            chMorty.SetPose(21);
            // The pose is set first and 0.2 s pass before Say, so the new pose shows before the
            // line appears.
            yield return new WaitForSeconds(0.2f);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(21);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.5f);
            // The last sound starts together with the pose change. The 2.5 s wait lets it play
            // before phase is set, and no ShutUp is needed because nothing is being said.
            chMorty.SetPose(22);
            GC.Instance.SfxPlay(SND.SFX_L23_MORTYFELLS);
            yield return new WaitForSeconds(2.5f);
            phase = 199;
        }

        /// <summary>
        /// Kate walks in over three legs and then talks with the chief for nine lines, seven of
        /// them the chief's. The map flag assignment runs before the first yield.
        /// </summary>
        private IEnumerator LevelIntro24()
        {
            // map
            GC.Instance.mapimgon[7] = true;
            // The map flag above is written before this first wait, so it is already set on the
            // frame the coroutine is started, even if the scene never reaches its end.
            yield return new WaitForSeconds(0.3f);
            Person chKate = Persons["CH_KATE"];
            chKate.SetPose(1);
            chKate.termBase = "SB_C3L04I";
            chKate.Show();
            Person chChief = Persons["CH_CHIEF"];
            chChief.SetPose(1);
            chChief.termBase = "SB_C3L04I";
            chChief.Show();
            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading)
                yield return null;
            yield return new WaitForSeconds(0.5f);
            // Each leg is Move, a fixed 0.2 s wait, then yielding until mover.moving clears.
            // Polling starts only after the fixed wait, so each leg takes at least 0.2 s even if
            // the walk itself is shorter.
            chKate.Move(1.0f);
            yield return new WaitForSeconds(0.2f);
            while (chKate.mover.moving)
                yield return null;
            chKate.Move(1.0f);
            yield return new WaitForSeconds(0.2f);
            while (chKate.mover.moving)
                yield return null;
            chKate.Move(1.0f);
            yield return new WaitForSeconds(0.2f);
            while (chKate.mover.moving)
                yield return null;
            // Kate's pose is set only after the third leg has ended, and the chief's first line
            // follows at once, with no extra pause.
            chKate.SetPose(4);
            chChief.SetPose(2);
            chChief.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chChief.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(1);
            chChief.SetPose(3);
            chChief.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chChief.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(18);
            chChief.SetPose(4);
            chChief.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chChief.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chChief.SetPose(1);
            chKate.SetPose(7);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(4);
            chChief.SetPose(2);
            chChief.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chChief.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chChief.SetPose(4);
            chKate.SetPose(1);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(18);
            chChief.SetPose(3);
            chChief.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chChief.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(18);
            chChief.SetPose(1);
            chChief.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chChief.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(4);
            chChief.SetPose(2);
            chChief.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chChief.ShutUp();
            yield return new WaitForSeconds(0.2f);
            phase = 99;
        }

        /// <summary>
        /// Short outro with the same two persons as LevelIntro24 and its own termBase. It has four
        /// lines, three of them the chief's, and no movement before phase is set to 199.
        /// </summary>
        private IEnumerator LevelOutro24()
        {
            yield return new WaitForSeconds(0.3f);
            Person chKate = Persons["CH_KATE"];
            chKate.SetPose(1);
            chKate.termBase = "SB_C3L04O";
            chKate.Show();
            Person chChief = Persons["CH_CHIEF"];
            chChief.SetPose(1);
            chChief.termBase = "SB_C3L04O";
            chChief.Show();
            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading)
                yield return null;
            // A 0.5 s hold after the fade-in, then the chief opens. Kate's pose is set in the same
            // frame as his, before he speaks.
            yield return new WaitForSeconds(0.5f);
            chKate.SetPose(4);
            chChief.SetPose(2);
            chChief.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chChief.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chChief.SetPose(1);
            chKate.SetPose(4);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(1);
            chChief.SetPose(3);
            chChief.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chChief.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(7);
            chChief.SetPose(1);
            chChief.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chChief.ShutUp();
            yield return new WaitForSeconds(0.2f);
            phase = 199;
        }
    }
}
