/*
 * Plays scripted cutscenes for levels 4 and 5 as coroutines on the Cinematics component. Each one
 * sets up the Person objects it uses with a pose and a termBase, un-dims the game, and then steps
 * through dialogue. Every line follows the same beat: set poses, Say or Think, wait for
 * GC.Instance.lmbpressed, ShutUp, and a short pause. LevelIntro04 first runs a car sequence of
 * animator states, sprite swaps, particle effects and ambient audio. Each coroutine ends by
 * setting phase, to 99 for the intros and 199 for the outro.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public partial class Cinematics: MonoBehaviour
    {
        private IEnumerator LevelIntro04()
        {
            GC.Instance.mapimgon[1] = true;

            // Fades out the current music here; it comes back later in the intro only if curmusic
            // is set.
            GC.Instance.MusicFadeOutCurrent(0.5f);
            yield return new WaitForSeconds(0.3f);

            Person chMorty = Persons["CH_MORTY"];
            Person chKate = Persons["CH_KATE"];

            chMorty.SetPose(1);
            chMorty.termBase = "SB_C1L04I";
            chMorty.Hide();
            chKate.SetPose(4);
            chKate.termBase = "SB_C1L04I";
            chKate.Hide();

            SpriteRenderer srKate0 = GameObject.Find("KATE0").GetComponent<SpriteRenderer>();
            SpriteRenderer srKate1 = GameObject.Find("KATE1").GetComponent<SpriteRenderer>();

            // AS0 is active only while the lookups below run; GameObject.Find skips inactive
            // objects.
            AS0.SetActive(true);

            SpriteRenderer srBrokenGlass = GameObject.Find("LI_BROKENGLASS").GetComponent<SpriteRenderer>();
            SpriteRenderer srCar = GameObject.Find("LI_CAR").GetComponent<SpriteRenderer>();
            SpriteRenderer srCarFlatTire = GameObject.Find("LI_CARFLATTIRE").GetComponent<SpriteRenderer>();
            SpriteRenderer srCarWindow = GameObject.Find("LI_CARWINDOW").GetComponent<SpriteRenderer>();
            SpriteRenderer srRadkapna = GameObject.Find("LI_RADKAPNA").GetComponent<SpriteRenderer>();
            SpriteRenderer srSlantedHydrant = GameObject.Find("LI_SLANTEDHYDRANT").GetComponent<SpriteRenderer>();
            SpriteRenderer srFlyingGlass = GameObject.Find("LI_FLYINGGLASS").GetComponent<SpriteRenderer>();

            Animator ator = srCar.GetComponent<Animator>();
            // The car's Animator and AudioSource live on the LI_CAR sprite object.
            AudioSource AS = srCar.GetComponent<AudioSource>();

            Mover mRadkapna = srRadkapna.gameObject.GetComponent<Mover>();

            Mover mFlyingGlass = srFlyingGlass.GetComponent<Mover>();

            ParticleSystem psHydrant = GameObject.Find("PS_L04_HYDRANT").GetComponent<ParticleSystem>();
            ParticleSystem psHydrant1 = GameObject.Find("PS_L04_HYDRANT (1)").GetComponent<ParticleSystem>();

            AS0.SetActive(false);

            AmbientAudio aaMuseum = GameObject.Find("AmbientMuseum").GetComponent<AmbientAudio>();
            AmbientAudio aaStreetNight = GameObject.Find("AmbientStreetNight").GetComponent<AmbientAudio>();

            AudioSource asHydrant = GameObject.Find("HydrantAudio").GetComponent<AudioSource>();

            // These sprites start hidden and are switched on in order as the car sequence plays.
            srBrokenGlass.enabled = false;
            srCarFlatTire.enabled = false;
            srSlantedHydrant.enabled = false;
            srFlyingGlass.enabled = false;

            yield return new WaitForSeconds(0.5f);
            GC.Instance.SfxPlay(SND.SFX_L04_KATESCAR, true, 0.25f);
                            
            yield return new WaitForSeconds(0.5f);
            
            // Waits for the dim fade to finish before Kate's first bubble.
            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading) yield return null;

            yield return new WaitForSeconds(0.9f);

            // Kate's first two lines are thought bubbles, anchored left and drawn at 1.5x scale;
            // both settings are put back after the second one.
            chKate.sbBubble.sbanchor = SpeechBubble.SBANCHOR.SBA_LEFT;
            chKate.ABubble.transform.localScale = CONSTS.SCALEONE * 1.5f;            
            chKate.Think();

            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.8f);
            srKate0.enabled = false;
            srKate1.enabled = true;

            yield return new WaitForSeconds(0.5f);
            chKate.Think();

            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.ABubble.transform.localScale = CONSTS.SCALEONE * 1f;            
            chKate.sbBubble.sbanchor = SpeechBubble.SBANCHOR.SBA_BOTTOM;
            chKate.Teleport();

            yield return new WaitForSeconds(0.7f);
            // Switches from AS2 to AS0 before the car part begins.
            AS2.SetActive(false);
            AS0.SetActive(true);

            // The car sound is raised to full volume, then closed just before the car's own
            // AudioSource plays.
            GC.Instance.sfx.SetVolume(SND.SFX_L04_KATESCAR, 1);

            yield return new WaitForSeconds(0.8f);
            GC.Instance.sfx.Close(SND.SFX_L04_KATESCAR);
            AS.Play();
            yield return new WaitForSeconds(0.1f);

            // Sets start until the animator leaves Idle, then clears it so the transition fires
            // once; the code then waits for the Stopped state.
            ator.SetBool("start", true);
            while (ator.GetCurrentAnimatorStateInfo(0).IsName("Idle")) yield return null;
            ator.SetBool("start", false);
            while (!ator.GetCurrentAnimatorStateInfo(0).IsName("Stopped")) yield return null;

            srCarFlatTire.enabled = true;

            // Flat tire, the LI_RADKAPNA move, the window swap and the falling glass all start in
            // the same frame. The hydrant effects wait for the 0.1 second glass drop to end.
            mRadkapna.MoveTo(new Vector3(1163, -121), 1.5f, Mover.MoveMode.MM_LINEAR, SAEB.SAEB_STOP);

            GC.Instance.SfxPlay(SND.SFX_L04_WHEELCOVERROLLING, false, 1f);

            srCarWindow.enabled = false;
            srFlyingGlass.enabled = true;

            mFlyingGlass.MoveBy(new Vector3(0, -133), 0.1f, Mover.MoveMode.MM_LINEAR, SAEB.SAEB_STOP);

            srSlantedHydrant.enabled = true;
            while (mFlyingGlass.moving) yield return null;

            psHydrant.Play();
            psHydrant1.Play();
            asHydrant.Play();

            srFlyingGlass.enabled = false;
            srBrokenGlass.enabled = true;

            // Street ambience starts once the broken glass is shown.
            aaStreetNight.Activate();

            yield return new WaitForSeconds(3.0f);
            // Kate reappears three seconds later and finishes fading in before she speaks.
            chKate.Show();
            chKate.fader.FadeIn(0.2f);
            while (chKate.fader.fading) yield return null;
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(7);
            chKate.Say();

            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(1);

            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(4);

            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(1);

            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.6f);
            chKate.SetPose(32);
            yield return new WaitForSeconds(0.8f);

            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.5f);
            chKate.SetPose(32);

            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            yield return new WaitForSeconds(0.2f);

            // Move returns its duration; the fade-out begins 0.1 seconds before the end so that it
            // finishes with the walk.
            float dur = chKate.Move(1.0f);
            yield return new WaitForSeconds(dur - 0.1f);
            chKate.fader.FadeOut(0.1f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP);
            while (chKate.mover.moving) yield return null;

            yield return new WaitForSeconds(1f);
            chKate.Teleport();
            chKate.fader.SetOpaque();

            // Kate is put on the PCH sorting layer, order 1, for the rest of the scene.
            chKate.dka.SetSortingLayerName("PCH");
            chKate.dka.SetSortingOrder(1);
            
            // Turns off AS0 and the hydrant audio, starts the museum ambience and AS1, and shows
            // Morty.
            AS0.SetActive(false);
            asHydrant.Stop();
            
            aaMuseum.Activate();

            AS1.SetActive(true);

            chMorty.Show();

            // Music comes back only if a current track is set.
            if (GC.Instance.curmusic != SND.MUS_NONE)
            {
                GC.Instance.MusicFadeIn(GC.Instance.curmusic, true, 0.5f, false);
            }

            yield return new WaitForSeconds(1f);
            chKate.Move(1.0f);
            while (chKate.mover.moving) yield return null;

            chKate.SetPose(1);
            chMorty.SetPose(1);

            chMorty.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(4);
            chKate.SetPose(2);
            
            yield return new WaitForSeconds(0.2f);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(2);
            chMorty.SetPose(15);
            chMorty.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(7);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(2);
            chMorty.SetPose(14);
            chMorty.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(6);
            chKate.SetPose(1);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(3);
            chKate.SetPose(6);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(1);
            chMorty.SetPose(3);
            chMorty.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
            chMorty.SetPose(1);

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(2);
            yield return new WaitForSeconds(0.2f);

            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(2);
            chMorty.SetPose(7);

            chMorty.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(7);
            chKate.SetPose(7);
            yield return new WaitForSeconds(0.2f);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(1);
            chMorty.SetPose(6);

            yield return new WaitForSeconds(0.2f);
            chMorty.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            yield return new WaitForSeconds(0.5f);
            
            // Sets phase to 99 as the intro's last step.
            phase = 99;
        }

        private IEnumerator LevelOutro04()
        {
            yield return new WaitForSeconds(0.3f);

            // The outro disables GC.Instance.MF before showing both characters.
            GC.Instance.MF.Disable();

            Person chMorty = Persons["CH_MORTY"];
            Person chKate = Persons["CH_KATE"];

            chMorty.SetPose(1);
            chMorty.termBase = "SB_C1L04O";
            chMorty.Show();
            chKate.SetPose(3);
            chKate.termBase = "SB_C1L04O";
            chKate.Show();

            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading) yield return null;
            yield return new WaitForSeconds(0.5f);

            chMorty.SetPose(8);
            chMorty.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chMorty.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
            
            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(1);
            yield return new WaitForSeconds(0.2f);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(2);
            chMorty.SetPose(15);
            chMorty.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();
            
            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(2);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(3);
            chMorty.SetPose(9);
            yield return new WaitForSeconds(0.2f);
            chMorty.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(7);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(1);
            chMorty.SetPose(8);
            chMorty.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(5);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(6);
            chMorty.SetPose(8);
            chMorty.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chKate.SetPose(2);
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chKate.SetPose(3);
            chMorty.SetPose(8);
            chMorty.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(15);
            chKate.SetPose(2);            
            chKate.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chKate.ShutUp();

            // Morty leaves with the same timed fade that Kate uses in the intro.
            float dur = chMorty.Move(1.0f);
            yield return new WaitForSeconds(dur - 0.1f);
            chMorty.fader.FadeOut(0.1f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP);
            while (chMorty.mover.moving) yield return null;
            
            yield return new WaitForSeconds(0.5f);

            // Sets phase to 199 as the outro's last step.
            phase = 199;
        }

        private IEnumerator LevelIntro05()
        {
            // Morty alone walks in, speaks five lines with pose changes, then walks again before
            // phase is set.
            yield return new WaitForSeconds(0.3f);

            Person chMorty = Persons["CH_MORTY"];

            chMorty.SetPose(1);
            chMorty.termBase = "SB_C1L05I";
            chMorty.Show();

            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading) yield return null;
            yield return new WaitForSeconds(0.5f);

            chMorty.Move(1.0f);
            while (chMorty.mover.moving) yield return null;
            chMorty.SetPose(15);
            yield return new WaitForSeconds(0.5f);

            chMorty.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(14);

            yield return new WaitForSeconds(0.2f);
            chMorty.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(9);
            chMorty.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(7);
            chMorty.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(3);
            chMorty.Say();
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);

            yield return new WaitForSeconds(0.3f);
            chMorty.Move(1.0f);
            while (chMorty.mover.moving) yield return null;

            yield return new WaitForSeconds(0.5f);

            phase = 99;
        }
    }
}
