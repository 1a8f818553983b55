/*
 * Scripts the intro and outro cutscenes for levels 07 to 10 as coroutines of the partial
 * Cinematics class. Each one waits 0.3 s, takes its characters from the shared Persons dictionary
 * by key, sets their poses and termBase, and calls GC.Instance.UnDimGame, polling
 * faderDimGame.fading until the fade ends. Dialogue then runs as repeated blocks: set poses, Say,
 * wait for GC.Instance.lmbpressed, ShutUp, short pause. Props are found by name and driven through
 * their Fader, Mover, Scaler, LocAnim or Animator components, and the scene roots AS0, AS1 and AS2
 * are switched while the screen is dimmed. Each coroutine finishes by setting the shared phase
 * field, to 99 after an intro and 199 after an outro.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

namespace Game
{
    public partial class Cinematics : MonoBehaviour
    {

        /// <summary>
        /// Level 07 intro: Kate walks in talking, the two trade lines, then the floor breaks under
        /// Kate while Morty is mid-line, and three more lines follow.
        /// </summary>
        IEnumerator LevelIntro07()
        {
            yield return new WaitForSeconds(0.3f);
            Person chMorty = Persons["CH_MORTY"];
            Person chKate = Persons["CH_KATE"];
            chMorty.SetPose(3);
            chMorty.termBase = "SB_C1L07I";
            chMorty.Show();
            chKate.SetPose(6);
            chKate.termBase = "SB_C1L07I";
            chKate.Show();

            // Only the renderers of the hole props are disabled, not their GameObjects, so the
            // objects stay active and their Fader components can be driven later in this
            // coroutine.
            SpriteRenderer srHole = GameObject.Find("HOLE").GetComponent<SpriteRenderer>();
            SpriteRenderer srHolePlanks = GameObject.Find("HOLEPLANKS").GetComponent<SpriteRenderer>();
            SpriteRenderer srHolePlanks2 = GameObject.Find("HOLEPLANKS2").GetComponent<SpriteRenderer>();
            SpriteRenderer srHoleMask = GameObject.Find("HOLEMASK").GetComponent<SpriteRenderer>();
            var fHolePlanks = srHolePlanks.GetComponent<Fader>();
            var fHolePlanks2 = srHolePlanks2.GetComponent<Fader>();
            ParticleSystem psDust = GameObject.Find("psDust").GetComponent<ParticleSystem>();
            srHole.enabled = false;
            srHolePlanks.enabled = false;
            srHolePlanks2.enabled = false;
            srHoleMask.enabled = false;

            // Dialogue starts only once faderDimGame has stopped fading, so the first line never
            // appears over a darkened screen.
            GC.Instance.UnDimGame();
            while (GC.Instance.faderDimGame.fading)
                yield return null;
            yield return new WaitForSeconds(0.5f);
            // Move returns the walk's duration, and Kate's line starts 2 s before she arrives: a
            // 3.5 s walk gives a 1.5 s wait. If the walk lasts 2 s or less, that wait is
            // effectively skipped.
            float dur = chKate.Move(1.0f, Mover.MoveMode.MM_LINEAR);

            yield return new WaitForSeconds(dur - 2f);
            chKate.Say();
            // Kate keeps talking while she walks; poses are changed only after her mover stops.
            while (chKate.mover.moving)
                yield return null;

            chMorty.SetPose(1);
            chKate.SetPose(6);
            // Each line stays up until lmbpressed is seen true on a frame; the 0.2 s pause after
            // ShutUp keeps the next line from starting on the frame the click was read.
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

            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(23);
            chMorty.SetPose(14);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(7);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(7);
            chMorty.SetPose(14);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(1);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(23);
            chMorty.SetPose(1);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(1);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(3);
            chMorty.SetPose(14);
            // Morty's line is not closed by a click. It stays open through the floor break and is
            // closed by ShutUp only after Kate's recovery move finishes.
            chMorty.Say();

            // ctc is deactivated here because the next lines are timed rather than waiting for
            // input.
            GC.Instance.ctc.Deactivate();
            yield return new WaitForSeconds(0.2f);
            // Floor-break beat: the first plank frame and the mask are enabled, the break sound
            // plays, the planks fade in over 0.3 s and dust is emitted, all on the same frame.
            srHolePlanks.enabled = true;
            srHoleMask.enabled = true;
            GC.Instance.SfxPlay(SND.SFX_L07_FLOORBREAKS, false);
            fHolePlanks.FadeIn(0.3f);
            psDust.Play();
            chKate.SetPose(7);
            // Kate drops 20 units over 0.1 s. The loop below waits for that drop before she
            // springs back.
            chKate.mover.MoveBy(new Vector3(0.0f, -20.0f, 0.0f), 0.1f, Mover.MoveMode.MM_SMOOTHSTEP);
            while (chKate.mover.moving)
                yield return null;
            chKate.SetPose(10);
            // Kate eases back over 1 s with exponential easing to the localPosition of her
            // waypoint at index curWaypoint.
            chKate.mover.MoveTo(chKate.Waypoints[chKate.curWaypoint].localPosition, 1.0f, Mover.MoveMode.MM_EXP);

            // The plank frames swap while Kate's 1 s move is still running: frame one fades out as
            // frame two fades in, and 0.2 s later frame two fades out and the static hole is
            // shown. The two 0.2 s waits end before the move does.
            yield return new WaitForSeconds(0.2f);
            fHolePlanks.FadeOut(0.1f);
            srHolePlanks2.enabled = true;
            fHolePlanks2.FadeIn(0.1f);
            yield return new WaitForSeconds(0.2f);
            fHolePlanks2.FadeOut(0.1f);
            srHole.enabled = true;

            while (chKate.mover.moving)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.5f);
            chMorty.SetPose(10);
            // Bubble offsets add to the current localPosition. Morty's -50 here is cancelled by
            // the +50 before his last line, so his bubble ends where it began.
            chMorty.ABubble.localPosition += new Vector3(0.0f, -50.0f, 0.0f);
            chMorty.Say();

            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(10);
            // This +30 on Kate's bubble is not reversed within this coroutine.
            chKate.ABubble.localPosition += new Vector3(0.0f, 30.0f, 0.0f);
            chKate.Say();

            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(9);
            chMorty.ABubble.localPosition += new Vector3(0.0f, 50.0f, 0.0f);
            chMorty.Say();

            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            // The two waits give 0.7 s before phase is set.
            yield return new WaitForSeconds(0.2f);

            yield return new WaitForSeconds(0.5f);
            phase = 99;
        }

        /// <summary>
        /// Level 07 outro: with MF disabled, Morty and Kate exchange five spoken lines and Morty
        /// ends with a thought bubble.
        /// </summary>
        IEnumerator LevelOutro07()
        {
            yield return new WaitForSeconds(0.3f);
            // The outros for 07, 08 and 09 disable MF first; LevelOutro10 does not.
            GC.Instance.MF.Disable();
            Person chMorty = Persons["CH_MORTY"];
            Person chKate = Persons["CH_KATE"];
            chMorty.SetPose(1);
            chMorty.termBase = "SB_C1L07O";
            chMorty.Show();
            // Kate gets no SetPose call here, so she keeps whatever pose she already had.
            chKate.termBase = "SB_C1L07O";
            chKate.Show();

            GC.Instance.UnDimGame();
            while (GC.Instance.faderDimGame.fading)
                yield return null;
            yield return new WaitForSeconds(1);

            chMorty.SetPose(10);
            yield return new WaitForSeconds(0.2f);
            // Same bubble offsets as in the intro: Morty's -50 here is undone by the +50 before
            // his Think, while Kate's +30 stays.
            chMorty.ABubble.localPosition += new Vector3(0.0f, -50.0f, 0.0f);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.ABubble.localPosition += new Vector3(0.0f, 30.0f, 0.0f);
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

            yield return new WaitForSeconds(0.2f);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(15);
            yield return new WaitForSeconds(0.3f);
            chMorty.ABubble.localPosition += new Vector3(0.0f, 50.0f, 0.0f);
            // The last line uses Think instead of Say and is closed by a click like the others.
            chMorty.Think();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);

            yield return new WaitForSeconds(0.5f);
            phase = 199;
        }

        /// <summary>
        /// Level 08 intro: Kate alone speaks five lines, changing pose before each one.
        /// </summary>
        IEnumerator LevelIntro08()
        {
            yield return new WaitForSeconds(0.3f);
            Person chKate = Persons["CH_KATE"];
            chKate.SetPose(4);
            chKate.termBase = "SB_C1L08I";
            chKate.Show();

            GC.Instance.UnDimGame();
            while (GC.Instance.faderDimGame.fading)
                yield return null;
            yield return new WaitForSeconds(0.5f);

            chKate.SetPose(1);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(3);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(6);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(22);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(1);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);

            yield return new WaitForSeconds(0.5f);
            phase = 99;
        }

        /// <summary>
        /// Level 08 outro: water and fire animations run while two puddles fade in. The screen is
        /// then dimmed, the scene roots are swapped, props and Kate are cleared, and the new view
        /// is undimmed and held.
        /// </summary>
        IEnumerator LevelOutro08()
        {
            yield return new WaitForSeconds(0.3f);
            GC.Instance.MF.Disable();
            Person chKate = Persons["CH_KATE"];
            chKate.termBase = "SB_C1L08O";
            // The bubble position is set outright, not offset, so shifts made earlier do not build
            // up. The two-argument Vector3 has z = 0.
            chKate.ABubble.transform.localPosition = new Vector3(0.0f, 320.0f);
            chKate.SetPose(1);
            chKate.Show();

            SpriteRenderer srPuddle0 = GameObject.Find("PUDDLE0").GetComponent<SpriteRenderer>();
            var fPuddle0 = srPuddle0.GetComponent<Fader>();
            SpriteRenderer srPuddle1 = GameObject.Find("PUDDLE1").GetComponent<SpriteRenderer>();
            var fPuddle1 = srPuddle1.GetComponent<Fader>();
            SpriteRenderer srRaft = GameObject.Find("Boat").GetComponent<SpriteRenderer>();
            LocAnim laWater = GameObject.Find("LA_TAPWATER").GetComponent<LocAnim>();
            LocAnim laFire = GameObject.Find("LA_FIRE").GetComponent<LocAnim>();

            // Both LocAnims start before the undim, so they are already running when the picture
            // clears.
            laFire.Play(0.0f);
            laWater.Play(0.0f);
            GC.Instance.UnDimGame();
            while (GC.Instance.faderDimGame.fading)
                yield return null;
            yield return new WaitForSeconds(1);
            yield return new WaitForSeconds(0.1f);

            // The puddles fade in one after another: the first over 1 s, the second starting 1.2 s
            // later. The dim begins 1.5 s after that, when the second fade has already been done
            // for 0.5 s.
            fPuddle0.FadeIn(1.0f, Fader.FadeMode.FM_LINEAR);
            chKate.SetPose(2);
            yield return new WaitForSeconds(1.2f);

            fPuddle1.FadeIn(1.0f, Fader.FadeMode.FM_LINEAR);

            yield return new WaitForSeconds(1.5f);
            // Everything up to the undim below happens behind the dimmed screen, so the player
            // never sees the swap.
            GC.Instance.DimGame();
            while (GC.Instance.faderDimGame.fading)
                yield return null;
            yield return new WaitForSeconds(1);
            // The water-flow sound is marked with SetDestroy and faded out over 0.3 s while the
            // screen is dark.
            GC.Instance.sfx.SetDestroy(SND.SFX_L08_WATERFLOW, true);
            GC.Instance.SfxFadeOut(SND.SFX_L08_WATERFLOW, 0.3f, true);
            // Swap the scene roots: AS0 is turned off and AS1 on.
            AS0.SetActive(false);
            AS1.SetActive(true);

            // The animations are stopped, Kate is teleported and hidden, and the raft renderer is
            // disabled before the screen comes back.
            laFire.Disable();
            laWater.Disable();
            chKate.Teleport();
            chKate.Hide();
            srRaft.enabled = false;

            GC.Instance.UnDimGame();
            while (GC.Instance.faderDimGame.fading)
                yield return null;
            // The new view is held for 2.5 s before phase signals the end.
            yield return new WaitForSeconds(2.5f);

            phase = 199;

        }

        /// <summary>
        /// Level 09 intro: Kate and Morty trade five lines, then both walk off.
        /// </summary>
        IEnumerator LevelIntro09()
        {
            yield return new WaitForSeconds(0.3f);
            Person chMorty = Persons["CH_MORTY"];
            Person chKate = Persons["CH_KATE"];
            chMorty.SetPose(1);
            chMorty.termBase = "SB_C1L09I";
            chMorty.Show();
            chKate.SetPose(3);
            chKate.termBase = "SB_C1L09I";
            chKate.Show();

            GC.Instance.UnDimGame();
            while (GC.Instance.faderDimGame.fading)
                yield return null;
            yield return new WaitForSeconds(0.5f);

            chMorty.SetPose(1);
            chKate.SetPose(2);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(2);
            chMorty.SetPose(8);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(15);
            chKate.SetPose(5);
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
            chMorty.SetPose(1);
            chKate.SetPose(6);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.5f);
            // Kate starts walking and Morty follows 0.5 s later; the loop waits until neither
            // mover is moving.
            chKate.Move(1.0f, Mover.MoveMode.MM_LINEAR);
            yield return new WaitForSeconds(0.5f);
            chMorty.Move(1.0f, Mover.MoveMode.MM_LINEAR);
            while (chKate.mover.moving || chMorty.mover.moving)
                yield return null;

            yield return new WaitForSeconds(0.5f);
            phase = 99;
        }

        /// <summary>
        /// Level 09 outro: a long conversation and a kiss, Kate leaves, then a zoom on BG1 under
        /// AS1. Back in the AS0 view, a car animation plays while Morty yells and runs after it.
        /// </summary>
        IEnumerator LevelOutro09()
        {
            yield return new WaitForSeconds(0.3f);
            GC.Instance.MF.Disable();
            Person chMorty = Persons["CH_MORTY"];
            Person chKate = Persons["CH_KATE"];
            chMorty.SetPose(1);
            chMorty.termBase = "SB_C1L09O";
            chMorty.Show();
            chKate.SetPose(3);
            chKate.termBase = "SB_C1L09O";
            chKate.Show();

            // The renderer, Animator and AudioSource all come from the same LI_CAR object.
            SpriteRenderer srCar = GameObject.Find("LI_CAR").GetComponent<SpriteRenderer>();
            SpriteRenderer srFaceYell = GameObject.Find("FaceYell").GetComponent<SpriteRenderer>();
            Animator ator = srCar.GetComponent<Animator>();
            AudioSource AS = srCar.GetComponent<AudioSource>();

            // GameObject.Find returns only active objects, so AS1 is switched on just long enough
            // to fetch BG1's Mover and Scaler, then off again. The references are kept for the
            // zoom later.
            AS1.SetActive(true);
            Mover mBG1 = GameObject.Find("BG1").GetComponent<Mover>();
            Scaler sBG1 = GameObject.Find("BG1").GetComponent<Scaler>();
            AS1.SetActive(false);

            // The yelling face stays hidden until Morty reappears after the zoom.
            srFaceYell.enabled = false;

            GC.Instance.UnDimGame();
            while (GC.Instance.faderDimGame.fading)
                yield return null;
            yield return new WaitForSeconds(0.5f);


            chMorty.SetPose(1);
            chKate.SetPose(2);
            // Here the 0.2 s wait after setting poses lets Kate's new pose show before her bubble
            // opens.
            yield return new WaitForSeconds(0.2f);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(15);
            chKate.SetPose(11);
            yield return new WaitForSeconds(0.2f);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(2);
            chMorty.SetPose(14);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(1);
            yield return new WaitForSeconds(0.2f);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(6);
            chMorty.SetPose(8);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(1);
            chMorty.SetPose(6);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(3);
            chKate.SetPose(1);
            yield return new WaitForSeconds(0.2f);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(3);
            chKate.SetPose(7);
            yield return new WaitForSeconds(0.2f);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(2);
            yield return new WaitForSeconds(0.2f);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            // Kate is teleported, the kiss sound plays 0.4 s later, and after another 0.6 s she is
            // teleported again and given pose 5.
            chKate.Teleport();
            chKate.SetPose(9);
            chMorty.SetPose(15);
            yield return new WaitForSeconds(0.4f);
            GC.Instance.SfxPlay(SND.SFX_L09_KISS, false);
            yield return new WaitForSeconds(0.6f);
            chKate.Teleport();
            chKate.SetPose(5);
            yield return new WaitForSeconds(0.5f);
            chMorty.SetPose(15);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(6);
            // The scene switch waits until Kate's walk has finished.
            chKate.Move(1.0f, Mover.MoveMode.MM_LINEAR);
            while (chKate.mover.moving)
                yield return null;
            // AS1 replaces AS0 and both persons are hidden. AAM is deactivated and the drama sound
            // starts.
            AS0.SetActive(false);
            AS1.SetActive(true);
            chMorty.Hide();
            chKate.Hide();
            AAM.Instance.Deactivate();
            GC.Instance.SfxPlay(SND.SFX_L09_DRAMA, true);
            yield return new WaitForSeconds(1.0f);
            // The pan and the zoom both last 0.5 s and are linear. Scale goes from 1.834 to 3.5
            // times SCALEONE. Because the durations match, waiting on the scaler alone also covers
            // the move.
            mBG1.MoveTo(new Vector3(-1220.0f, 400.0f), 0.5f, Mover.MoveMode.MM_LINEAR);
            sBG1.Scale(CONSTS.SCALEONE * 1.834f, CONSTS.SCALEONE * 3.5f, 0.5f, Scaler.ScaleMode.SM_LINEAR, SAEB.SAEB_STOP, 0.0f);
            while (sBG1.scaling)
                yield return null;
            yield return new WaitForSeconds(0.7f);
            // Back to the AS0 view after a 0.7 s hold on the zoomed shot.
            AS0.SetActive(true);
            AS1.SetActive(false);

            chMorty.SetPose(1);
            srFaceYell.enabled = true;
            chMorty.Show();
            yield return new WaitForSeconds(0.5f);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            // Morty's line stays open with ctc deactivated; ShutUp closes it only after he has run
            // after the car.
            chMorty.Say();
            GC.Instance.ctc.Deactivate();
            yield return new WaitForSeconds(0.2f);

            AS.Play();
            yield return new WaitForSeconds(0.3f);

            // Setting "leave" and then waiting while layer 0 is still in the Idle state makes the
            // loop end once the animator has left Idle. The bool is then cleared.
            ator.SetBool("leave", true);
            while (ator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
                yield return null;
            ator.SetBool("leave", false);
            yield return new WaitForSeconds(0.3f);
            chMorty.Move(1.0f, Mover.MoveMode.MM_LINEAR);
            while (chMorty.mover.moving)
                yield return null;
            // On arrival Morty gets pose 16 and the yelling face is hidden; his open line closes
            // 0.3 s later.
            chMorty.SetPose(16);
            srFaceYell.enabled = false;
            yield return new WaitForSeconds(0.3f);
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.5f);

            chMorty.SetPose(16);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            // The drama sound fades over 0.5 s, and the 0.5 s wait lets that fade finish before
            // phase is set.
            GC.Instance.SfxFadeOut(SND.SFX_L09_DRAMA, 0.5f, true);
            yield return new WaitForSeconds(0.5f);
            phase = 199;
        }

        /// <summary>
        /// Level 10 intro: Morty walks in talking, pauses, then speaks three more lines.
        /// </summary>
        IEnumerator LevelIntro10()
        {
            yield return new WaitForSeconds(0.3f);
            Person chMorty = Persons["CH_MORTY"];
            chMorty.SetPose(3);
            chMorty.termBase = "SB_C1L10I";
            chMorty.Show();

            GC.Instance.UnDimGame();
            while (GC.Instance.faderDimGame.fading)
                yield return null;
            yield return new WaitForSeconds(0.5f);
            // Morty's line starts 1 s into his walk, and the loop then waits for the walk to end.
            chMorty.Move(1.0f, Mover.MoveMode.MM_LINEAR);
            yield return new WaitForSeconds(1.0f);
            chMorty.Say();
            while (chMorty.mover.moving)
                yield return null;

            // Pose 32 is set as the line closes, and held for 1.8 s before pose 6.
            chMorty.SetPose(32);
            chMorty.ShutUp();
            yield return new WaitForSeconds(1.8f);
            chMorty.SetPose(6);
            yield return new WaitForSeconds(0.5f);

            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(7);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();

            // This pause is 0.8 s instead of the usual 0.2 s.
            yield return new WaitForSeconds(0.8f);
            chMorty.SetPose(14);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);


            yield return new WaitForSeconds(0.5f);
            phase = 99;
        }

        /// <summary>
        /// Level 10 outro: Morty speaks, then behind a dim the view switches to AS1 with a car
        /// sound. Kate speaks, the city object breaks, the view switches to AS2 and Kate speaks
        /// again.
        /// </summary>
        IEnumerator LevelOutro10()
        {
            yield return new WaitForSeconds(0.3f);
            Person chMorty = Persons["CH_MORTY"];
            chMorty.SetPose(32);
            chMorty.termBase = "SB_C1L10O";
            chMorty.Show();
            Person chKate = Persons["CH_KATE"];
            chKate.SetPose(3);
            chKate.termBase = "SB_C1L10O";
            // Kate is hidden at the start, and Show is not called for her in this coroutine.
            chKate.Hide();

            // Same lookup as in LevelOutro09: AS1 is switched on briefly so GameObject.Find can
            // reach ACITY, and the component reference is used after AS1 is reactivated.
            AS1.SetActive(true);
            C1L04I_City city = GameObject.Find("ACITY").GetComponent<C1L04I_City>();
            AS1.SetActive(false);
            AmbientAudio aaMuseum = GameObject.Find("AmbientMuseum").GetComponent<AmbientAudio>();


            GC.Instance.UnDimGame();
            while (GC.Instance.faderDimGame.fading)
                yield return null;
            
            yield return new WaitForSeconds(0.5f);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            GC.Instance.DimGame();
            while (GC.Instance.faderDimGame.fading)
                yield return null;
            // The swap happens while the screen is dark: AS0 off, Morty hidden, AS1 on. The car
            // sound starts at 0.25 before the undim.
            AS0.SetActive(false);
            chMorty.Hide();
            AS1.SetActive(true);
            GC.Instance.SfxPlay(SND.SFX_L04_KATESCAR, true, 0.25f);
            yield return new WaitForSeconds(0.5f);
            GC.Instance.UnDimGame();
            while (GC.Instance.faderDimGame.fading)
                yield return null;


            yield return new WaitForSeconds(0.9f);
            // For the car view Kate's bubble is anchored left and scaled 1.5 times; the anchor
            // goes back to bottom later, but the scale is not reset in this coroutine.
            chKate.sbBubble.sbanchor = SpeechBubble.SBANCHOR.SBA_LEFT;
            chKate.ABubble.transform.localScale = CONSTS.SCALEONE * 1.5f;
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(1.5f);
            city.Break();
            // The first value matches the 0.25 the car sound was started at. The fourth argument
            // is DRIVESPEED / BREAKSPEED, for example 1.0 when the two speeds are equal.
            GC.Instance.sfx.Fade(SND.SFX_L04_KATESCAR, 0.25f, 0.15f, city.DRIVESPEED / city.BREAKSPEED, false);
            // Kate's next line waits until the city's breaking flag clears.
            while (city.breaking)
                yield return null;

            yield return new WaitForSeconds(0.3f);
            // AS2 replaces AS1 before Kate is teleported and speaks her closing line.
            AS1.SetActive(false);
            AS2.SetActive(true);
            chKate.Teleport();
            chKate.sbBubble.sbanchor = SpeechBubble.SBANCHOR.SBA_BOTTOM;
            yield return new WaitForSeconds(0.8f);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.5f);
            phase = 199;
        }
    }
}
