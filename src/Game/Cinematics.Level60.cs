/*
 * LevelOutro60 is a coroutine that plays an outro. Two persons appear, talk and leave, and then
 * the scene switches behind a dimmed screen to a second setting where a longer dialogue follows.
 * It ends by fading in and pulsing a message object found by name, waiting for a click-to-continue
 * press, fading the music and setting phase to 199.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Game
{
	public partial class Cinematics : MonoBehaviour
	{
        //------------------------------------------
        // Module Implementation
        //------------------------------------------
        private IEnumerator LevelOutro60()
        {
            yield return new WaitForSeconds(0.3f);
            // show Kate and Morty
            Person chKate = Persons["CH_KATE"];
            chKate.SetPose(1);
            chKate.termBase = "SB_C6L10O";
            chKate.Show();
            Person chMorty = Persons["CH_MORTY"];
            chMorty.SetPose(1);
            chMorty.termBase = "SB_C6L10O";
            chMorty.Show();
            // UnDimGame starts a 0.3 s fade, and the loop waits for faderDimGame to finish before
            // the scene goes on.
            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading)
            {
                yield return null;
            }
            yield return new WaitForSeconds(2.5f);
            // Kate exits(left)
            chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
            // Move returns at once, so the loop yields until the mover stops.
            while (chKate.mover.moving)
            {
                yield return null;
            }
            // Every line from here follows one pattern: set both poses, Say, yield until
            // GC.Instance.lmbpressed, ShutUp, then pause before the next line.
            chMorty.SetPose(2);
            chKate.SetPose(1);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chKate.ShutUp();
            yield return new WaitForSeconds(0.5f);

            chKate.SetPose(3);
            chMorty.SetPose(2);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.5f);

            // characters exit
            chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
            chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chKate.mover.moving || chMorty.mover.moving) yield return null;
            // AAM is deactivated only after both persons have stopped moving.
            AAM.Instance.Deactivate();

            // The scene switch happens behind the dimmed screen: AS0 is swapped for AS1 and both
            // persons are teleported and reposed before the undim.
            GC.Instance.DimGame(0.3f);
            while (GC.Instance.faderDimGame.fading) yield return null;

            AS0.SetActive(false);
            AS1.SetActive(true);

            chKate.Teleport();
            chMorty.Teleport();

            chKate.SetPose(1);
            chMorty.SetPose(1);

            yield return new WaitForSeconds(0.2f);

            // The music for the second part starts before the undim.
            GC.Instance.SfxPlay(SND.MUS_GAMEINTRO2, true, 1f, true);
            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading)
            {
                yield return null;
            }
            yield return new WaitForSeconds(0.8f);

            chMorty.SetPose(1);
            chKate.SetPose(1);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chKate.ShutUp();
            yield return new WaitForSeconds(0.5f);

            chKate.SetPose(1);
            chMorty.SetPose(3);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.5f);

            chMorty.SetPose(1);
            chKate.SetPose(4);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chKate.ShutUp();
            yield return new WaitForSeconds(0.5f);

            chKate.SetPose(3);
            chMorty.SetPose(2);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.5f);

            chMorty.SetPose(2);
            chKate.SetPose(1);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chKate.ShutUp();
            yield return new WaitForSeconds(0.5f);

            chKate.SetPose(22);
            chMorty.SetPose(6);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.5f);

            chMorty.SetPose(2);
            chKate.SetPose(7);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chKate.ShutUp();
            yield return new WaitForSeconds(0.5f);

            chMorty.SetPose(2);
            chKate.SetPose(7);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chKate.ShutUp();
            yield return new WaitForSeconds(0.5f);

            chKate.SetPose(1);
            chMorty.SetPose(9);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.5f);

            chMorty.SetPose(2);
            chKate.SetPose(1);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chKate.ShutUp();
            yield return new WaitForSeconds(0.5f);

            chMorty.SetPose(2);
            chKate.SetPose(7);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chKate.ShutUp();
            yield return new WaitForSeconds(0.5f);

            chMorty.SetPose(3);
            chKate.SetPose(1);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chKate.ShutUp();
            yield return new WaitForSeconds(0.5f);

            chKate.SetPose(2);
            chMorty.SetPose(2);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            // This pause is 0.9 s rather than the usual 0.5 s.
            yield return new WaitForSeconds(0.9f);

            chMorty.SetPose(6);
            chKate.SetPose(37);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chKate.ShutUp();
            yield return new WaitForSeconds(0.5f);
            
            chKate.SetPose(37);
            chMorty.SetPose(38);
            chMorty.Say();
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.5f);

            chMorty.SetPose(39);
            chKate.SetPose(18);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chKate.ShutUp();
            yield return new WaitForSeconds(0.5f);

            chMorty.SetPose(39);
            chKate.SetPose(3);
            chKate.Say();
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chKate.ShutUp();
            yield return new WaitForSeconds(0.5f);

            // Only CH_KATE moves off here, and the script waits a fixed 2.5 s instead of waiting
            // on her mover.
            chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
            yield return new WaitForSeconds(2.5f);

            // AS2 replaces AS1, and both persons are hidden for the closing message.
            AS1.SetActive(false);
            AS2.SetActive(true);
            chKate.Hide();
            chMorty.Hide();
            // GameObject.Find returns null unless an active object has exactly this name, so that
            // object must exist and be active at this point.
            Fader fMsg = GameObject.Find("tmpt BookMsg").GetComponent<Fader>();
            // Made transparent first so the FadeIn below starts from nothing.
            fMsg.SetTransparent();
            yield return new WaitForSeconds(0.7f);
            // Show message
            fMsg.FadeIn(1.5f, Fader.FadeMode.FM_SMOOTHSTEP, SAEB.SAEB_STOP, 0f);
            while (fMsg.fading)
            {
                yield return null;
            }
            // Three pulses, each awaited before the next one starts.
            for (int i = 0; i < 3; i++)
            {
                fMsg.Fade(1f, 0.7f, 0.3f, Fader.FadeMode.FM_SMOOTHSTEP, SAEB.SAEB_PINGPONG1STAY, 0f);
                while (fMsg.fading)
                {
                    yield return null;
                }
            }
            yield return new WaitForSeconds(2f);
            // Shows the click-to-continue prompt and waits for a press before closing down.
            GC.Instance.ctc.Activate(1f);
            while (!GC.Instance.lmbpressed) yield return null;
            GC.Instance.ctc.Disable();
            GC.Instance.SfxFadeOut(SND.MUS_GAMEINTRO2, 0.5f);
            phase = 199; // finalized
        }

        /// <summary>
        /// Static, so it is shared by every Cinematics instance; it starts false, and this method
        /// neither reads nor writes it.
        /// </summary>
        public static bool g_MGL47_WONRACE = false;
	}
}
