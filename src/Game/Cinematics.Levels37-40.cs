/*
 * Plays five dialogue scenes as Unity coroutines, each running one fixed script over three Person
 * objects looked up by key in Persons. Each scene pauses briefly, puts every character in pose 1,
 * gives all three the same scene-specific termBase and shows them. It then asks GC.Instance to
 * undim and waits until faderDimGame stops fading. After that, each line of dialogue is one step:
 * set poses, call Say on the speaker, poll GC.Instance.lmbpressed once per frame until it is true,
 * call ShutUp and pause. Outros finish by setting phase to 199 and intros by setting it to 99, and
 * that field is the only result a scene hands back to the rest of the class.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Game
{
    public partial class Cinematics: MonoBehaviour
    {
        /// <summary>
        /// Outro of fourteen lines. Sarita speaks the third to fifth lines in a row, and each of
        /// those still needs its own click, because every Say is followed by its own wait loop.
        /// </summary>
        IEnumerator LevelOutro37()
        {
            // Short pause before any character is touched. WaitForSeconds counts scaled time, so
            // with Time.timeScale at 0 this pause and every later timed pause would never end.
            yield return new WaitForSeconds(0.3f);

            var chKate = Persons["CH_KATE"];
            // The pose is set before Show, so the character is already in pose 1 when it appears
            // rather than in any pose it held before.
            chKate.SetPose(1);
            // All three characters get the same termBase, which is the only per-scene value handed
            // to them. Say and ShutUp take no arguments, so what a later Say shows is decided
            // inside Person from its own state.
            chKate.termBase = "SB_C4L07O";
            chKate.Show();
            var chMorty = Persons["CH_MORTY"];
            chMorty.SetPose(1);
            chMorty.termBase = "SB_C4L07O";
            chMorty.Show();
            var chSarita = Persons["CH_SARITA"];
            chSarita.SetPose(1);
            chSarita.termBase = "SB_C4L07O";
            chSarita.Show();
            // The characters are shown before the undim starts, so they are already in place as
            // the view brightens.
            GC.Instance.UnDimGame();
            // Polled once per frame. If the fader is not fading at the first check, the loop body
            // never runs and the scene goes straight on.
            while (GC.Instance.faderDimGame.fading)
                yield return null;
            // An extra 0.9 s after the fade ends before the first line. LevelIntro39 and
            // LevelIntro40 use 0.5 s here instead.
            yield return new WaitForSeconds(0.9f);

            // Each step sets poses for the listeners as well as the speaker, so a character's pose
            // in this step does not depend on what the step before left behind.
            chKate.SetPose(6);
            chSarita.SetPose(6);
            chMorty.SetPose(5);
            // Say is called only after all three poses are set, so the line starts with this
            // step's poses already in place.
            chMorty.Say();
            // Holds the coroutine until a click is registered, checking lmbpressed once per frame.
            // There is no timeout, so the scene stays here for as long as no click comes.
            while (!GC.Instance.lmbpressed)
                yield return null;
            // ShutUp closes this line before the pause and the next step, so in this script two
            // lines are never open at the same time.
            chMorty.ShutUp();
            // The 0.2 s gap separates the click that closed this line from the check that waits
            // for the next one. If lmbpressed were still true when the next loop starts, the next
            // line would end in the same frame it began.
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chSarita.SetPose(6);
            chKate.SetPose(1);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(22);
            chSarita.SetPose(5);
            // First of Sarita's three consecutive lines. Only the poses change between them, and
            // each is a separate Say with its own click.
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chKate.SetPose(23);
            chSarita.SetPose(1);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(5);
            chKate.SetPose(1);
            chSarita.SetPose(7);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chSarita.SetPose(1);
            chKate.SetPose(1);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(18);
            chSarita.SetPose(1);
            chMorty.SetPose(14);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chKate.SetPose(18);
            chSarita.SetPose(5);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(1);
            chSarita.SetPose(1);
            chMorty.SetPose(14);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chKate.SetPose(22);
            chSarita.SetPose(7);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(23);
            chSarita.SetPose(1);
            chMorty.SetPose(5);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(3);
            chSarita.SetPose(5);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(2);
            chSarita.SetPose(2);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chKate.SetPose(3);
            chSarita.SetPose(7);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();

            // Final pause after the last ShutUp, so phase changes 0.2 s after the closing click.
            yield return new WaitForSeconds(0.2f);
            // Assigned as the coroutine's last statement, so phase reads 199 only once every line
            // of this outro has been closed.
            phase = 199;
        }

        /// <summary>
        /// Intro of fifteen lines. Kate and Sarita alternate for most of it, Kate then speaks twice
        /// running, and Morty says only the closing line.
        /// </summary>
        IEnumerator LevelIntro38()
        {
            // "Level 38 intro"

            yield return new WaitForSeconds(0.3f);

            var chKate = Persons["CH_KATE"];
            chKate.SetPose(1);
            // termBase is assigned afresh at the start of every scene shown here and before any
            // Say, so no line in this scene is spoken with the termBase left by the previous
            // scene.
            chKate.termBase = "SB_C4L08I";
            chKate.Show();
            var chMorty = Persons["CH_MORTY"];
            chMorty.SetPose(1);
            chMorty.termBase = "SB_C4L08I";
            chMorty.Show();
            var chSarita = Persons["CH_SARITA"];
            chSarita.SetPose(1);
            chSarita.termBase = "SB_C4L08I";
            chSarita.Show();

            GC.Instance.UnDimGame();
            while (GC.Instance.faderDimGame.fading)
                yield return null;

            // As in the outros, 0.9 s passes after the fade before the first line.
            yield return new WaitForSeconds(0.9f);
            chMorty.SetPose(1);
            chSarita.SetPose(1);
            chKate.SetPose(22);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(3);
            chKate.SetPose(3);
            chSarita.SetPose(7);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chSarita.SetPose(1);
            chKate.SetPose(2);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(2);
            chSarita.SetPose(5);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chSarita.SetPose(1);
            chKate.SetPose(7);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(5);
            chKate.SetPose(3);
            chSarita.SetPose(7);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(5);
            chSarita.SetPose(1);
            chKate.SetPose(22);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chKate.SetPose(23);
            chSarita.SetPose(6);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chSarita.SetPose(1);
            chKate.SetPose(1);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(5);
            chKate.SetPose(1);
            chSarita.SetPose(8);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(5);
            chSarita.SetPose(1);
            chKate.SetPose(3);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(3);
            chKate.SetPose(18);
            chSarita.SetPose(5);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(5);
            chSarita.SetPose(1);
            chKate.SetPose(7);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chSarita.SetPose(6);
            chKate.SetPose(2);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(6);
            chSarita.SetPose(1);
            chMorty.SetPose(1);
            // Morty's only line in this scene. Kate and Sarita are set to listening poses in the
            // same step.
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            // Trailing 0.2 s after Morty's closing click before the phase change.
            yield return new WaitForSeconds(0.2f);

            // Intros set 99 where outros set 199, so the two kinds of scene finish with different
            // phase values.
            phase = 99;
        }

        /// <summary>
        /// Shorter outro of eight lines, opened by Morty and closed by Kate.
        /// </summary>
        IEnumerator LevelOutro38()
        {
            yield return new WaitForSeconds(0.3f);

            var chKate = Persons["CH_KATE"];
            chKate.SetPose(1);
            chKate.termBase = "SB_C4L08O";
            chKate.Show();
            var chMorty = Persons["CH_MORTY"];
            chMorty.SetPose(1);
            chMorty.termBase = "SB_C4L08O";
            chMorty.Show();
            var chSarita = Persons["CH_SARITA"];
            chSarita.SetPose(1);
            chSarita.termBase = "SB_C4L08O";
            chSarita.Show();
            GC.Instance.UnDimGame();
            while (GC.Instance.faderDimGame.fading)
                yield return null;
            yield return new WaitForSeconds(0.9f);

            chKate.SetPose(6);
            chSarita.SetPose(1);
            chMorty.SetPose(14);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(3);
            chSarita.SetPose(5);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chSarita.SetPose(1);
            chKate.SetPose(5);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            // SetPose receives bare integers, and nothing in these scenes checks them, so every
            // number used, such as 15 here, must be one that Person accepts.
            chMorty.SetPose(15);
            chKate.SetPose(3);
            chSarita.SetPose(2);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chSarita.SetPose(1);
            chKate.SetPose(2);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(3);
            chKate.SetPose(6);
            chSarita.SetPose(6);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(5);
            chSarita.SetPose(1);
            chMorty.SetPose(14);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chSarita.SetPose(1);
            chKate.SetPose(2);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            // The same closing pattern as the other outros: 0.2 s after the last click, then phase
            // becomes 199.
            yield return new WaitForSeconds(0.2f);
            phase = 199;
        }

        /// <summary>
        /// The only intro here that moves characters. Kate and Sarita move first and talk between
        /// themselves, then Morty moves last and speaks once.
        /// </summary>
        IEnumerator LevelIntro39()
        {
            yield return new WaitForSeconds(0.3f);

            var chKate = Persons["CH_KATE"];
            chKate.SetPose(1);
            chKate.termBase = "SB_C4L09I";
            chKate.Show();
            var chMorty = Persons["CH_MORTY"];
            chMorty.SetPose(1);
            chMorty.termBase = "SB_C4L09I";
            chMorty.Show();
            var chSarita = Persons["CH_SARITA"];
            chSarita.SetPose(1);
            chSarita.termBase = "SB_C4L09I";
            chSarita.Show();

            GC.Instance.UnDimGame();
            while (GC.Instance.faderDimGame.fading)
                yield return null;

            // A shorter 0.5 s pause here, since the movement that follows adds its own time before
            // the first line.
            yield return new WaitForSeconds(0.5f);
            // Move is given only a mode, so the path each character takes comes from the Person
            // and its mover. Kate and Sarita start in the same frame and move at the same time.
            chKate.Move(mode: Mover.MoveMode.MM_LINEAR);
            chSarita.Move(mode: Mover.MoveMode.MM_LINEAR);
            // Waits until both movers have stopped. Whichever stops first gets its standing pose
            // while the other is still moving; for example, if Kate stops first she shows pose 3
            // while Sarita is still under way.
            while (chKate.mover.moving || chSarita.mover.moving)
            {
                yield return null;
                // Checked after the yield, so a character's pose is set one frame after its mover
                // reports it has stopped. It is then set again on every later frame until both are
                // done.
                if (!chKate.mover.moving)
                    chKate.SetPose(3);
                if (!chSarita.mover.moving)
                    chSarita.SetPose(1);
            }

            // Sets the same poses again after the loop. This covers the case where neither mover
            // was moving at the first check, because then the loop body and its SetPose calls
            // never run.
            chKate.SetPose(3);
            chSarita.SetPose(1);
            // A 0.8 s pause before the talk. Morty is already shown but says nothing until the end
            // of the scene.
            yield return new WaitForSeconds(0.8f);
            chSarita.SetPose(6);
            chKate.SetPose(6);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(5);
            chSarita.SetPose(7);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chSarita.SetPose(1);
            chKate.SetPose(1);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(22);
            chSarita.SetPose(5);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chSarita.SetPose(1);
            chKate.SetPose(23);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chSarita.SetPose(1);
            chKate.SetPose(22);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(1);
            chSarita.SetPose(8);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();
            // A longer 0.5 s pause after Sarita's last line before Morty starts moving.
            yield return new WaitForSeconds(0.5f);
            // Morty moves alone, and no SetPose reaches him during the move. His next pose is set
            // only after his mover reports it has stopped.
            chMorty.Move(mode: Mover.MoveMode.MM_LINEAR);
            while (chMorty.mover.moving)
                yield return null;
            chMorty.SetPose(1);
            // Half a second after Morty stops before Kate and Sarita change pose and he speaks in
            // the pose 1 set just above.
            yield return new WaitForSeconds(0.5f);
            chKate.SetPose(2);
            chSarita.SetPose(1);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            // Two waits in a row, 0.2 s then 0.8 s, put one full second between Morty's click and
            // the phase change.
            yield return new WaitForSeconds(0.2f);
            yield return new WaitForSeconds(0.8f);

            phase = 99;
        }

        /// <summary>
        /// The longest scene here at twenty-seven lines. All three talk for eleven lines, Sarita
        /// then moves, and Kate and Morty carry the last sixteen, with a teleport and shifted
        /// bubbles before the final five.
        /// </summary>
        IEnumerator LevelOutro39()
        {
            yield return new WaitForSeconds(0.3f);

            var chKate = Persons["CH_KATE"];
            chKate.SetPose(1);
            chKate.termBase = "SB_C4L09O";
            chKate.Show();
            var chMorty = Persons["CH_MORTY"];
            chMorty.SetPose(1);
            chMorty.termBase = "SB_C4L09O";
            chMorty.Show();
            var chSarita = Persons["CH_SARITA"];
            chSarita.SetPose(1);
            chSarita.termBase = "SB_C4L09O";
            chSarita.Show();
            GC.Instance.UnDimGame();
            while (GC.Instance.faderDimGame.fading)
                yield return null;
            yield return new WaitForSeconds(0.9f);

            chKate.SetPose(1);
            chSarita.SetPose(1);
            chMorty.SetPose(2);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chSarita.SetPose(6);
            chKate.SetPose(22);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(3);
            chSarita.SetPose(8);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chSarita.SetPose(1);
            chKate.SetPose(22);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(15);
            chKate.SetPose(2);
            chSarita.SetPose(4);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(3);
            chSarita.SetPose(1);
            chMorty.SetPose(1);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chKate.SetPose(2);
            chSarita.SetPose(6);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(6);
            chSarita.SetPose(1);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(3);
            chSarita.SetPose(6);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(15);
            chKate.SetPose(5);
            chSarita.SetPose(8);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(3);
            chSarita.SetPose(7);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();
            yield return new WaitForSeconds(0.2f);

            // Sarita moves after her last line. The next step waits until her mover stops, so
            // Kate's next line never starts while Sarita is still moving.
            chSarita.Move(mode: Mover.MoveMode.MM_LINEAR);
            while (chSarita.mover.moving)
                yield return null;
            // From here on only Kate and Morty speak. Sarita is set to pose 1 once and is not
            // touched again.
            chSarita.SetPose(1);
            chMorty.SetPose(2);
            chKate.SetPose(22);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(23);
            chMorty.SetPose(14);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chKate.SetPose(18);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(11);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(6);
            chMorty.SetPose(15);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chKate.SetPose(2);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(3);
            chMorty.SetPose(15);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(15);
            chKate.SetPose(18);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(6);
            chMorty.SetPose(6);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chKate.SetPose(2);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(2);
            chMorty.SetPose(1);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            // A longer 0.7 s pause after this exchange before the changes below.
            yield return new WaitForSeconds(0.7f);

            // Kate's new pose, Morty's teleport and his new pose all happen in the same frame with
            // no yield between them, so they appear together.
            chKate.SetPose(29);
            // Teleport takes no arguments, so where Morty ends up is decided inside Person. His
            // pose is set right after it.
            chMorty.Teleport();
            chMorty.SetPose(27);
            // Both bubbles move 85 units down in local space. The shift is added to the current
            // position rather than assigned, so it stacks on any offset the bubble already has,
            // and the Vector3 built from two values adds nothing on z.
            chKate.ABubble.localPosition += new Vector3(0f, -85f);
            chMorty.ABubble.localPosition += new Vector3(0f, -85f);
            // A 1.5 s hold on the new arrangement before Morty speaks again.
            yield return new WaitForSeconds(1.5f);

            // These closing lines set no poses, so Kate stays in pose 29 and Morty in pose 27
            // until Kate switches to pose 30 below.
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            // A 0.6 s gap here instead of the usual 0.2 s between Morty's line and Kate's.
            yield return new WaitForSeconds(0.6f);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.5f);
            // Kate switches to pose 30 half a second after the previous click and holds it for 1.2
            // s before her closing line.
            chKate.SetPose(30);
            yield return new WaitForSeconds(1.2f);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            // Of the scenes shown, only this one sets dimgameDur. It is set before phase, so it
            // already holds 3 when phase becomes 199, and the scene leaves it at that value.
            GC.Instance.dimgameDur = 3;
            phase = 199;
        }

        /// <summary>
        /// Intro of twelve lines. Sarita opens it, and Kate speaks the last two lines in a row.
        /// </summary>
        IEnumerator LevelIntro40()
        {
            yield return new WaitForSeconds(0.3f);

            var chKate = Persons["CH_KATE"];
            chKate.SetPose(1);
            chKate.termBase = "SB_C4L10I";
            chKate.Show();
            var chMorty = Persons["CH_MORTY"];
            chMorty.SetPose(1);
            chMorty.termBase = "SB_C4L10I";
            chMorty.Show();
            var chSarita = Persons["CH_SARITA"];
            chSarita.SetPose(1);
            chSarita.termBase = "SB_C4L10I";
            chSarita.Show();

            GC.Instance.UnDimGame();
            while (GC.Instance.faderDimGame.fading)
                yield return null;

            // Waits 0.5 s after the fade rather than 0.9 s, even though this scene moves no one.
            yield return new WaitForSeconds(0.5f);

            chMorty.SetPose(1);
            chKate.SetPose(2);
            chSarita.SetPose(6);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(1);
            chSarita.SetPose(7);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(3);
            chSarita.SetPose(1);
            chMorty.SetPose(8);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chSarita.SetPose(1);
            chKate.SetPose(5);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(15);
            chKate.SetPose(3);
            chSarita.SetPose(6);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chSarita.SetPose(1);
            chKate.SetPose(2);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chKate.SetPose(3);
            chSarita.SetPose(6);
            chSarita.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chSarita.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chSarita.SetPose(1);
            chKate.SetPose(2);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(5);
            chSarita.SetPose(1);
            chMorty.SetPose(14);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chSarita.SetPose(5);
            chKate.SetPose(6);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chSarita.SetPose(1);
            chKate.SetPose(18);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(7);
            chSarita.SetPose(1);
            chKate.SetPose(5);
            // Kate's second line in a row. Only Morty's pose and hers change, and Sarita stays in
            // pose 1.
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            // The last pause after the closing click, followed by the same phase value of 99 that
            // the other intros set.
            yield return new WaitForSeconds(0.2f);

            phase = 99;
        }
    }
}
