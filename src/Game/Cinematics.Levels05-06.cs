/*
 * Three coroutines of the partial Cinematics class script the outro of level 5 and the intro and
 * outro of level 6. Each one takes its actors from the shared Persons table and sets their
 * starting pose, termBase and visibility. It then undims the screen through GC.Instance and waits
 * for that fade to finish before anything moves. Dialogue follows one fixed rhythm: set every
 * actor's pose, call Say or Think, poll GC.Instance.lmbpressed once per frame until a click, call
 * ShutUp, then pause 0.2 s. Walks and fades are awaited the same way, by polling flags such as
 * mover.moving and fader.fading, and each coroutine ends by writing the shared phase field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public partial class Cinematics : MonoBehaviour
    {

        /// <summary>
        /// Plays the level 5 outro across three settings, switched by toggling the AS0, AS2 and AS1
        /// objects. The first is a long exchange between Morty, Kate and Sheik with Thug present,
        /// the second has Sheik and Thug alone, and the third is a closing line from Sheik. Every
        /// scene object looked up by name must exist and be active when the coroutine starts,
        /// because GameObject.Find only returns active objects and GetComponent is called directly
        /// on its result.
        /// </summary>
        IEnumerator LevelOutro05()
        {
            GC.Instance.mapimgon[2] = true;
            yield return new WaitForSeconds(0.3f);

            GC.Instance.MF.Disable();

            
            
            // All four actors come from Persons by fixed keys, so each key must be present. They
            // all get the same termBase, always set before Show().
            Person chMorty = Persons["CH_MORTY"];
            Person chKate = Persons["CH_KATE"];
            Person chSheik = Persons["CH_SHEIK"];
            Person chThug = Persons["CH_THUG"];
            chMorty.termBase = "SB_C1L05O";
            chMorty.Show();
            chKate.SetPose(3);
            chKate.termBase = "SB_C1L05O";
            chKate.Show();
            chSheik.SetPose(1);
            chSheik.termBase = "SB_C1L05O";
            chSheik.Show();
            chThug.SetPose(1);
            chThug.termBase = "SB_C1L05O";
            chThug.Show();
            // The CH_Thug component is kept so that SetPhase can be called on it twice later: with
            // 0 once Thug has arrived, and with -1 just before he leaves.
            CH_Thug scrthug = chThug.GetComponent<CH_Thug>();
            // The toolbox sprite is hidden before the screen undims and is only enabled again
            // after Morty's walk and pose 13, so it appears during the action instead of being
            // visible from the start.
            SpriteRenderer srToolbox = GameObject.Find("TOOLBOX").GetComponent<SpriteRenderer>();
            srToolbox.enabled = false;
            
            AmbientAudio aaMuseum = GameObject.Find("AmbientMuseum").GetComponent<AmbientAudio>();
            AmbientAudio aaStreetNight = GameObject.Find("AmbientStreetNight").GetComponent<AmbientAudio>();
            
            // UnDimGame only starts the fade. The loop holds the coroutine until
            // faderDimGame.fading clears, so Morty's walk begins on a fully visible screen.
            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading) yield return null;
            
            yield return new WaitForSeconds(0.5f);

            
            // MoveT is given 1.0 s in linear mode, and the loop waits for the walk to end before
            // pose 13 is set.
            chMorty.MoveT(1.0f,Mover.MoveMode.MM_LINEAR);
            while (chMorty.mover.moving) yield return null;
            chMorty.SetPose(13);

            yield return new WaitForSeconds(0.5f);

            srToolbox.enabled = true;
            chMorty.SetPose(1);
            yield return new WaitForSeconds(0.4f);
            chKate.SetPose(3);
            chMorty.SetPose(9);
            // Every spoken line from here on uses the same steps. The click loop checks lmbpressed
            // once per frame, so a line stays up for as long as the player likes. The 0.2 s pause
            // after ShutUp means the next line's loop never starts in the frame where the previous
            // click was seen.
            chMorty.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(1);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(2);
            // Thug starts 0.5 s before Sheik, so the two walks overlap.
            chThug.Move();
            yield return new WaitForSeconds(0.5f);
            chSheik.Move();
            // Either walker can finish first. While Sheik is still moving, Thug's pose is set to 1
            // on every frame once his own mover has stopped. After Sheik stops, the next loop
            // waits for Thug if he is still walking.
            while (chSheik.mover.moving)
            {
                if (!chThug.mover.moving)
                    chThug.SetPose(1);
                yield return null;
            }
            chSheik.SetPose(1);
            while (chThug.mover.moving) yield return null;
            
            // This repeats the pose reset because, if Thug outlasted Sheik, the loop above never
            // reached it.
            chThug.SetPose(1);
            scrthug.SetPhase(0);
            
            
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(4);
            chMorty.SetPose(1);
            chSheik.SetPose(1);
            chSheik.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chSheik.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(4);
            chSheik.SetPose(1);
            chMorty.SetPose(2);
            chMorty.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(5);
            chMorty.SetPose(7);
            chSheik.SetPose(4);
            chSheik.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chSheik.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(2);
            chSheik.SetPose(1);
            chMorty.SetPose(7);
            chMorty.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(1);
            chMorty.SetPose(3);
            chSheik.SetPose(3);
            chSheik.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chSheik.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(3);
            chMorty.SetPose(7);
            chSheik.SetPose(1);
            chSheik.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chSheik.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(3);
            chSheik.SetPose(1);
            chMorty.SetPose(1);
            chMorty.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(3);
            chSheik.SetPose(1);
            chMorty.SetPose(2);
            chMorty.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(1);
            chMorty.SetPose(1);
            chSheik.SetPose(4);
            chSheik.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chSheik.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(3);
            chSheik.SetPose(1);
            chMorty.SetPose(9);
            chMorty.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(2);
            chMorty.SetPose(3);
            chSheik.SetPose(1);
            chSheik.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chSheik.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(2);
            chSheik.SetPose(1);
            chMorty.SetPose(2);
            chMorty.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chSheik.SetPose(1);
            chKate.SetPose(2);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(1);
            chMorty.SetPose(1);
            chSheik.SetPose(2);
            chSheik.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chSheik.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(6);
            chSheik.SetPose(1);
            chKate.SetPose(4);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(1);
            chMorty.SetPose(7);
            chSheik.SetPose(1);
            chSheik.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chSheik.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(7);
            chSheik.SetPose(1);
            chKate.SetPose(2);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(3);
            chMorty.SetPose(7);
            chSheik.SetPose(2);
            chSheik.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chSheik.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(6);
            chMorty.SetPose(7);
            chSheik.SetPose(5);
            chSheik.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chSheik.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(2);
            chMorty.SetPose(3);
            chSheik.SetPose(1);
            chSheik.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chSheik.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(5);
            chMorty.SetPose(7);
            chSheik.SetPose(1);
            chSheik.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chSheik.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(7);
            chSheik.SetPose(1);
            chKate.SetPose(2);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(2);
            chMorty.SetPose(6);
            chSheik.SetPose(2);
            chSheik.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chSheik.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(7);
            chSheik.SetPose(1);
            chKate.SetPose(2);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(18);
            chMorty.SetPose(7);
            chSheik.SetPose(1);
            chSheik.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chSheik.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(1);
            chMorty.SetPose(7);
            chSheik.SetPose(2);
            chSheik.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chSheik.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(5);
            chMorty.SetPose(6);
            chSheik.SetPose(1);
            chSheik.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chSheik.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(7);
            chSheik.SetPose(1);
            chKate.SetPose(2);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(5);
            chMorty.SetPose(7);
            chSheik.SetPose(1);
            chSheik.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chSheik.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(15);
            chSheik.SetPose(1);
            chKate.SetPose(2);
            // This line uses Think() instead of Say(), but it is ended by the same click and
            // ShutUp().
            chKate.Think();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(13);
            chSheik.SetPose(1);
            chKate.SetPose(1);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(6);
            chSheik.SetPose(2);
            chKate.SetPose(5);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            // Kate leaves in two legs. Sheik's pose changes 0.5 s into the first leg without
            // waiting for it to end, and the loop then holds until that leg is over before Move()
            // is called again.
            chKate.SetPose(6);
            chKate.Move();
            yield return new WaitForSeconds(0.5f);
            chSheik.SetPose(1);
            while (chKate.mover.moving) yield return null;
            
            
            
            chKate.Move();
            // During the second leg, Morty and Sheik change pose after 2 s whether or not Kate has
            // arrived. The loop after them then waits out the rest of her walk.
            yield return new WaitForSeconds(2.0f);
            chMorty.SetPose(7);
            chSheik.SetPose(3);
            while (chKate.mover.moving) yield return null;
            yield return new WaitForSeconds(0.5f);
            chMorty.SetPose(7);
            chSheik.SetPose(1);
            chSheik.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chSheik.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(9);
            chSheik.SetPose(4);
            chSheik.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chSheik.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chSheik.SetPose(1);
            chMorty.SetPose(3);
            chMorty.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            // Thug's phase goes to -1 0.8 s before Sheik moves, and Thug follows Sheik 0.5 s
            // later.
            scrthug.SetPhase(-1);
            yield return new WaitForSeconds(0.8f);
            chSheik.Move();
            yield return new WaitForSeconds(0.5f);
            chThug.Move();
            yield return new WaitForSeconds(1.5f);
            chMorty.SetPose(3);
            // Morty's thought waits for no click. It is ended by ShutUp() only once Thug's mover
            // stops.
            chMorty.Think();
            GC.Instance.ctc.Deactivate();
            while (chThug.mover.moving) yield return null;
            chMorty.ShutUp();
            // The screen is dimmed and the fade awaited before AS0 is turned off and Morty hidden,
            // so the switch to the next setting happens while the game is dimmed.
            GC.Instance.DimGame(0.3f);
            while (GC.Instance.faderDimGame.fading) yield return null;
            AS0.SetActive(false);
            chMorty.Hide();
            
            
            
            // Sheik and Thug are teleported and given pose 1 while the screen is still dimmed. The
            // 0.1 s wait comes before undimming.
            aaStreetNight.Activate();
            AS2.SetActive(true);
            chSheik.Teleport();
            chThug.Teleport();
            chSheik.SetPose(1);
            chThug.SetPose(1);
            yield return new WaitForSeconds(0.1f);
            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading) yield return null;
            
            yield return new WaitForSeconds(0.7f);
            chSheik.SetPose(4);
            chSheik.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chSheik.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chSheik.SetPose(1);
            chThug.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chThug.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chSheik.SetPose(3);
            chSheik.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chSheik.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chSheik.SetPose(4);
            chSheik.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chSheik.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chSheik.SetPose(1);
            chThug.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chThug.ShutUp();
            AAM.Instance.Deactivate();
            
            yield return new WaitForSeconds(0.2f);
            // The second switch uses no dim. AS2 is turned off and AS1 on in the same frame, Sheik
            // is teleported, both actors are hidden, and a sound effect plays.
            AS2.SetActive(false);
            chSheik.Teleport();
            chSheik.Hide();
            chThug.Hide();
            AS1.SetActive(true);
            GC.Instance.SfxPlay(SND.ASWL_DP_2);
            yield return new WaitForSeconds(0.5f);
            // Sheik's bubble is enlarged to twice CONSTS.SCALEONE and anchored right before his
            // last Say(), which comes after Hide(). Nothing in this coroutine restores the scale
            // or anchor, so both stay on Sheik's objects afterwards.
            chSheik.ABubble.transform.localScale = CONSTS.SCALEONE*2.0f;
            chSheik.sbBubble.sbanchor = SpeechBubble.SBANCHOR.SBA_RIGHT;
            yield return new WaitForSeconds(1.2f);
            chSheik.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chSheik.ShutUp();
            // The 0.2 s and 0.5 s waits add up to 0.7 s between the last click and the phase
            // change.
            yield return new WaitForSeconds(0.2f);
            
            yield return new WaitForSeconds(0.5f);

            // Setting phase to 199 is the coroutine's last act. The level 6 outro ends with the
            // same value, and the intro with 99.
            phase = 199;
        }
        
        /// <summary>
        /// Plays the level 6 intro with Kate alone. She walks in over two Move() legs, each awaited
        /// before the next starts, and then speaks eight clicked lines with a pose set before each.
        /// Unlike the two outros, it does not call MF.Disable().
        /// </summary>
        IEnumerator LevelIntro06()
        {
            yield return new WaitForSeconds(0.3f);

            Person chKate = Persons["CH_KATE"];
            chKate.SetPose(5);
            chKate.termBase = "SB_C1L06I";
            chKate.Show();
            
            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading) yield return null;
            
            yield return new WaitForSeconds(0.5f);
            
            chKate.Move();
            while (chKate.mover.moving) yield return null;
            chKate.Move();
            while (chKate.mover.moving) yield return null;
            
            // Pose 5 is set again after both legs, the same pose she was given before Show().
            chKate.SetPose(5);

            yield return new WaitForSeconds(0.2f);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(6);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(2);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(1);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(3);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(6);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(3);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(5);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            
            yield return new WaitForSeconds(0.5f);
            phase = 99;
        }

        /// <summary>
        /// Plays the level 6 outro. A clock slides, falls and breaks, drawn with separate sprites
        /// for its standing, moving and broken states. Kate then reappears behind a fade and reacts
        /// in five clicked lines around a two-pass book effect. The clock, book and effect objects
        /// are found by name, so each must exist and be active in the scene.
        /// </summary>
        IEnumerator LevelOutro06()
        {
            yield return new WaitForSeconds(0.3f);

            GC.Instance.MF.Disable();
            
            Person chKate = Persons["CH_KATE"];
            chKate.SetPose(12);
            chKate.termBase = "SB_C1L06O";
            chKate.Show();
            
            SpriteRenderer srClock = GameObject.Find("CLOCK").GetComponent<SpriteRenderer>();
            SpriteRenderer srClockMoving = GameObject.Find("CLOCKMOVING").GetComponent<SpriteRenderer>();
            SpriteRenderer srClockBroken = GameObject.Find("CLOCKBROKEN").GetComponent<SpriteRenderer>();
            SpriteRenderer srBookInClock = GameObject.Find("BOOKINCLOCK").GetComponent<SpriteRenderer>();
            Mover mClock = srClockMoving.GetComponent<Mover>();
            Rotator rClock = srClockMoving.GetComponent<Rotator>();
            
            // Only the standing CLOCK sprite stays visible at the start. The moving, broken and
            // book sprites and the book effect are switched off before the undim, so none of them
            // shows on the first frame.
            srClockMoving.enabled = false;
            srClockBroken.enabled = false;
            srBookInClock.enabled = false;
            
            LocAnim laBookFX = GameObject.Find("LA_BOOKFX").GetComponent<LocAnim>();
            laBookFX.Disable();

            
            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading) yield return null;
            
            yield return new WaitForSeconds(1.0f);
            
            // The standing sprite is swapped for the moving one in the same frame, so the clock
            // seems to start moving from where it stood.
            srClock.enabled = false;
            srClockMoving.enabled = true;
            // The slide to (1105, -130) lasts 1.0 s in linear mode, and its sound starts in the
            // same frame. The loop waits for the slide to end before the fall begins.
            mClock.MoveTo( new Vector3(1105.0f, -130.0f), 1.0f, Mover.MoveMode.MM_LINEAR, SAEB.SAEB_STOP, 0.0f, true);
            GC.Instance.SfxPlay(SND.SFX_L06_CLOCKSLIDE);
            while (mClock.moving) yield return null;
            // The fall to (1111, -489) and the -86 degree turn both last 0.5 s and start together,
            // so waiting on mClock alone also covers the rotation. A longer rotation would still
            // be running when the broken sprite replaces the moving one.
            mClock.MoveTo(new Vector3(1111.0f, -489.0f), 0.5f, Mover.MoveMode.MM_EXP, SAEB.SAEB_STOP, 0.0f, true);
            rClock.RotateBy(-86.0f, 0.5f, Rotator.RotMode.RM_SMOOTHSTEP, SAEB.SAEB_STOP, 0.0f);
            while (mClock.moving) yield return null;
            // When the fall ends, the moving sprite is swapped for the broken clock and the book,
            // and the break sound plays.
            srClockMoving.enabled = false;
            srClockBroken.enabled = true;
            srBookInClock.enabled = true;
            GC.Instance.SfxPlay(SND.SFX_L06_CLOCKBREAK);
            
            
            yield return new WaitForSeconds(1.0f);
            
            // Kate fades out, is teleported and set to pose 22 while invisible, then fades in.
            // Each fade is awaited, so the jump itself is never seen.
            chKate.fader.FadeOut(0.2f);
            while (chKate.fader.fading) yield return null;
            chKate.Teleport();
            chKate.SetPose(22);
            chKate.fader.FadeIn(0.2f);
            while (chKate.fader.fading) yield return null;

            yield return new WaitForSeconds(1.0f);
            
            chKate.SetPose(22);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(23);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(8);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(14);

            yield return new WaitForSeconds(0.3f);
            
            // The book sprite is hidden before Kate's next line.
            srBookInClock.enabled = false;
            chKate.SetPose(13);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            // The effect plays twice, with the sound only on the first pass. The single-frame
            // yield after each Play() means IsPlaying() is first tested one frame later, not in
            // the frame where Play() was called.
            laBookFX.Play();
            GC.Instance.SfxPlay(SND.SFX_L06_BOOKSHINE);
            yield return null;
            while (laBookFX.IsPlaying()) yield return null;
            laBookFX.Play();
            yield return null;
            while (laBookFX.IsPlaying()) yield return null;
            // Disable() after the second pass leaves the effect off, as it was at the start.
            laBookFX.Disable();
            
            chKate.SetPose(13);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            
            yield return new WaitForSeconds(0.5f);
            phase = 199;
        }
    }
}
