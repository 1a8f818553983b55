/*
 * Coroutines in the partial Cinematics class script the intro and outro cutscenes for levels 25 to
 * 29. Each takes its persons from Persons by key and sets their pose, termBase and visibility. It
 * then calls GC.Instance.UnDimGame and waits on faderDimGame.fading until the scene is revealed.
 * The scene then runs as a fixed sequence of timed waits, click-gated lines (Say, wait for
 * GC.Instance.lmbpressed, ShutUp), and moves awaited on mover.moving. Each intro ends by setting
 * the shared phase field to 99 and each outro by setting it to 199. Two coroutines also switch the
 * AS0 and AS1 objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Game
{
  public partial class Cinematics : MonoBehaviour 
  {
    // LEVEL INTROS AND OUTROS

    IEnumerator LevelIntro25()
    {
      // LevelIntro25 runs in two settings: a first exchange, then a dim and a swap from AS0 to AS1
      // that reveals the witchdoctor, more dialogue, and Morty's closing lines. mapimgon[6] is set
      // before the first yield, so the flag is already set when the coroutine starts, even if it
      // is stopped during the 0.3 s wait.
      GC.Instance.mapimgon[6] = true;
      yield return new WaitForSeconds(0.3f);

      // Every person in a scene gets the same termBase value. Poses and visibility are set before
      // UnDimGame below, so the fade-in reveals the finished layout. Each key must exist in
      // Persons.
      Person chMorty = Persons["CH_MORTY"];
      chMorty.SetPose(22);
      chMorty.termBase = "SB_C3L05I";
      chMorty.Show();
      
      Person chMayanGuard = Persons["CH_MAYANGUARD"];
      chMayanGuard.SetPose(1);
      chMayanGuard.termBase = "SB_C3L05I";
      chMayanGuard.Show();
      
      // The witchdoctor is configured now but kept hidden; it becomes visible only after the
      // switch to AS1.
      Person chWitchdoctor = Persons["CH_WITCHDOCTOR"];
      chWitchdoctor.SetPose(1);
      chWitchdoctor.termBase = "SB_C3L05I";
      chWitchdoctor.Hide();
      
      AmbientAudio aaJungle = GameObject.Find("AmbientJungle").GetComponent<AmbientAudio>();
      AmbientAudio aaJungle2 = GameObject.Find("AmbientJungle2").GetComponent<AmbientAudio>();

      // UnDimGame starts a 0.3 s fade, and the loop polls faderDimGame.fading each frame, so the
      // next step waits for the fade itself to end rather than for a fixed time.
      GC.Instance.UnDimGame(0.3f);
      while (GC.Instance.faderDimGame.fading)
        yield return null;
      yield return new WaitForSeconds(0.8f);
      
      // Each dialogue beat follows one pattern: set the pose, Say, wait for lmbpressed, ShutUp,
      // then pause. The pause puts at least 0.2 s between this click and the next lmbpressed
      // check, so a flag that stays true briefly does not skip the next line at once.
      chMayanGuard.SetPose(3);
      chMayanGuard.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chMayanGuard.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chMayanGuard.SetPose(4);
      chMayanGuard.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chMayanGuard.ShutUp();
      yield return new WaitForSeconds(0.2f);
      

      // The scene change happens behind a full dim. Because the fading loop is awaited first, AS0
      // is switched off and AS1 on only once the screen is dark, and the swap is never seen.
      GC.Instance.DimGame(0.3f);
      while (GC.Instance.faderDimGame.fading)
        yield return null;
      AS0.SetActive(false);
      aaJungle2.Activate();
      AS1.SetActive(true);
      
      // GameObject.Find returns only active objects, and null when none matches, in which case
      // GetComponent throws. These lookups run after AS1 has been switched on, and both animations
      // start while the screen is still dark.
      LocAnim laWaterfall = GameObject.Find("LA_Waterfall").GetComponent<LocAnim>();
      laWaterfall.Play(0, "Default");
      LocAnim laCauldron = GameObject.Find("LA_Cauldron").GetComponent<LocAnim>();
      laCauldron.Play(0, "Default");
      
      // Both persons are teleported while the screen is dark, so their jump into the new layout is
      // hidden.
      chMorty.Teleport();
      chMayanGuard.Teleport();
      chMayanGuard.SetPose(1);
      chWitchdoctor.Show();
      chWitchdoctor.SetPose(1);
      
      yield return new WaitForSeconds(0.5f);

      GC.Instance.UnDimGame(0.3f);
      while (GC.Instance.faderDimGame.fading)
        yield return null;
      yield return new WaitForSeconds(1f);

      chMayanGuard.SetPose(3);
      chMayanGuard.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chMayanGuard.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chMayanGuard.SetPose(1);
      chWitchdoctor.SetPose(2);
      chWitchdoctor.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chWitchdoctor.ShutUp();
      yield return new WaitForSeconds(0.2f);

      chMayanGuard.SetPose(4);
      chWitchdoctor.SetPose(3);
      chWitchdoctor.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chWitchdoctor.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      // The guard's move and the witchdoctor's 1 s fade-out start in the same frame. Only
      // mover.moving is awaited, so the fade runs in parallel and may still be in progress when
      // the loop ends.
      chMayanGuard.Move(1f, Mover.MoveMode.MM_LINEAR);
      chWitchdoctor.SetPose(4);
      chWitchdoctor.fader.FadeOut(1f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, 0f);
      
      while (chMayanGuard.mover.moving)
        yield return null;
        
      // The fade started with the move, so it has finished by the end of this 0.8 s hold whenever
      // the move lasts at least 0.2 s (0.2 + 0.8 = 1 s).
      yield return new WaitForSeconds(0.8f);
      
      // Morty is teleported again here, outside any dim, before his four closing lines.
      chMorty.Teleport();
      chMorty.SetPose(23);
      chMorty.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chMorty.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chMorty.SetPose(24);
      chMorty.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chMorty.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chMorty.SetPose(25);
      chMorty.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chMorty.ShutUp();
      yield return new WaitForSeconds(0.5f);
      
      chMorty.SetPose(23);
      chMorty.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chMorty.ShutUp();
      yield return new WaitForSeconds(0.5f);
      

      // Each intro in this file ends by setting phase to 99, and each outro by setting it to 199;
      // this is the last thing the coroutine does.
      phase = 99;
    }
    
    /// <summary>
    /// LevelOutro25 has a single person: Morty walks four legs, speaks three lines, then changes
    /// pose, teleports and holds for 2 s before phase is set.
    /// </summary>
    IEnumerator LevelOutro25()
    {
      yield return new WaitForSeconds(0.3f);

      Person chMorty = Persons["CH_MORTY"];
      chMorty.SetPose(1);
      chMorty.termBase = "SB_C3L05O";
      chMorty.Show();
      
      GC.Instance.UnDimGame(0.3f);
      while (GC.Instance.faderDimGame.fading)
        yield return null;
      yield return new WaitForSeconds(0.8f);
      
      // SPEEDMULT fills the first-argument slot that the other scenes fill with 1f when calling
      // Move. All four MoveSick calls share it, and each is awaited on mover.moving, so the legs
      // run one after another.
      float SPEEDMULT = 0.7f;
      
      chMorty.MoveSick(SPEEDMULT, Mover.MoveMode.MM_LINEAR);
      while (chMorty.mover.moving)
        yield return null;
      
      chMorty.MoveSick(SPEEDMULT, Mover.MoveMode.MM_LINEAR);
      while (chMorty.mover.moving)
        yield return null;
      
      chMorty.MoveSick(SPEEDMULT, Mover.MoveMode.MM_LINEAR);
      while (chMorty.mover.moving)
        yield return null;
      
      chMorty.MoveSick(SPEEDMULT, Mover.MoveMode.MM_LINEAR);
      while (chMorty.mover.moving)
        yield return null;

      chMorty.SetPose(23);
      chMorty.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chMorty.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chMorty.SetPose(24);
      chMorty.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chMorty.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chMorty.SetPose(25);
      chMorty.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chMorty.ShutUp();
      yield return new WaitForSeconds(0.5f);
      
      // Pose 21 is held for 0.9 s. Teleport and pose 22 are then applied in the same frame, and a
      // 2 s hold keeps that final frame on screen before phase changes.
      chMorty.SetPose(21);
      
      yield return new WaitForSeconds(0.9f);
      chMorty.Teleport();
      chMorty.SetPose(22);
      yield return new WaitForSeconds(2f);

      phase = 199;
    }

    /// <summary>
    /// LevelIntro26 is a dialogue-only exchange between Kate and the chief: there is no movement,
    /// and every step is a pose change or a click-gated line.
    /// </summary>
    IEnumerator LevelIntro26()
    {
      yield return new WaitForSeconds(0.3f);
      
      Person chKate = Persons["CH_KATE"];
      chKate.SetPose(18);
      chKate.termBase = "SB_C3L06I";
      chKate.Show();
      
      Person chChief = Persons["CH_CHIEF"];
      chChief.SetPose(1);
      chChief.termBase = "SB_C3L06I";
      chChief.Show();
      
      GC.Instance.UnDimGame(0.3f);
      while (GC.Instance.faderDimGame.fading)
        yield return null;
      
      yield return new WaitForSeconds(0.5f);
      
      // The listener's pose is set together with the speaker's before each Say, so both characters
      // change in the same frame the line starts.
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
      
      chChief.SetPose(4);
      chKate.SetPose(4);
      chKate.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chKate.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chChief.SetPose(1);
      chKate.SetPose(18);
      chKate.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chKate.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chKate.SetPose(4);
      chChief.SetPose(4);
      chChief.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chChief.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      phase = 99;
    }

    /// <summary>
    /// LevelOutro26 has the same structure as intro 26, with its own termBase value and a longer
    /// 0.9 s hold after the fade-in. It has six click-gated lines.
    /// </summary>
    IEnumerator LevelOutro26()
    {
      yield return new WaitForSeconds(0.3f);
      
      Person chKate = Persons["CH_KATE"];
      chKate.SetPose(18);
      chKate.termBase = "SB_C3L06O";
      chKate.Show();
      
      Person chChief = Persons["CH_CHIEF"];
      chChief.SetPose(1);
      chChief.termBase = "SB_C3L06O";
      chChief.Show();
      
      GC.Instance.UnDimGame(0.3f);
      while (GC.Instance.faderDimGame.fading)
        yield return null;
      
      yield return new WaitForSeconds(0.9f);
      
      chChief.SetPose(1);
      chKate.SetPose(18);
      chKate.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chKate.ShutUp();
      yield return new WaitForSeconds(0.2f);

      chKate.SetPose(4);
      chChief.SetPose(3);
      chChief.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chChief.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chKate.SetPose(1);
      chChief.SetPose(2);
      chChief.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chChief.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chChief.SetPose(1);
      chKate.SetPose(2);
      chKate.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chKate.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chKate.SetPose(5);
      chChief.SetPose(3);
      chChief.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chChief.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chKate.SetPose(7);
      chChief.SetPose(4);
      chChief.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chChief.ShutUp();
      yield return new WaitForSeconds(0.2f);
      phase = 199;
    }

    /// <summary>
    /// Seven click-gated lines alternate strictly between the chief and Kate, starting and ending
    /// with the chief.
    /// </summary>
    IEnumerator LevelIntro27()
    {
      yield return new WaitForSeconds(0.3f);
      
      Person chKate = Persons["CH_KATE"];
      chKate.SetPose(1);
      chKate.termBase = "SB_C3L07I";
      chKate.Show();
      
      Person chChief = Persons["CH_CHIEF"];
      chChief.SetPose(1);
      chChief.termBase = "SB_C3L07I";
      chChief.Show();
      
      GC.Instance.UnDimGame(0.3f);
      while (GC.Instance.faderDimGame.fading)
        yield return null;
      
      yield return new WaitForSeconds(0.5f);
      
      chKate.SetPose(4);
      chChief.SetPose(2);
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

      chKate.SetPose(18);
      chChief.SetPose(3);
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
      
      chChief.SetPose(1);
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
      
      phase = 99;
    }

    /// <summary>
    /// Five lines of dialogue come first. Kate then walks three legs, changes pose twice on fixed
    /// timers, says one line and walks two more legs, and the chief has the last line.
    /// </summary>
    IEnumerator LevelOutro27()
    {
      yield return new WaitForSeconds(0.3f);
      
      Person chKate = Persons["CH_KATE"];
      chKate.SetPose(3);
      chKate.termBase = "SB_C3L07O";
      chKate.Show();
      
      Person chChief = Persons["CH_CHIEF"];
      chChief.SetPose(1);
      chChief.termBase = "SB_C3L07O";
      chChief.Show();
      
      GC.Instance.UnDimGame(0.3f);
      while (GC.Instance.faderDimGame.fading)
        yield return null;
      
      yield return new WaitForSeconds(0.9f);
 
      chKate.SetPose(5);
      chChief.SetPose(2);
      chChief.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chChief.ShutUp();
      yield return new WaitForSeconds(0.2f);

      chKate.SetPose(2);
      chChief.SetPose(3);
      chChief.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chChief.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chChief.SetPose(1);
      chKate.SetPose(6);
      chKate.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chKate.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chChief.SetPose(1);
      chKate.SetPose(2);
      chKate.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chKate.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chKate.SetPose(17);
      chChief.SetPose(2);
      chChief.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chChief.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      // Each Move is awaited on mover.moving before the next one is issued, so the legs play in
      // sequence rather than overlapping.
      chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
      while (chKate.mover.moving)
        yield return null;
      
      chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
      while (chKate.mover.moving)
        yield return null;
      
      chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
      while (chKate.mover.moving)
        yield return null;
      
      chKate.SetPose(21);
      yield return new WaitForSeconds(0.7f);
      
      chKate.SetPose(13);
      yield return new WaitForSeconds(0.2f);
      
      // The chief's pose is set while Kate speaks, matching the listener-pose pattern used
      // elsewhere.
      chChief.SetPose(2);
      chKate.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chKate.ShutUp();
      yield return new WaitForSeconds(0.2f);

      chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
      while (chKate.mover.moving)
        yield return null;
      
      chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
      while (chKate.mover.moving)
        yield return null;
      
      // The chief's final line starts only after Kate's last two moves have finished.
      chChief.SetPose(4);
      chChief.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chChief.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      phase = 199;
    }

    /// <summary>
    /// Kate walks one leg and speaks three lines alone; then the witchdoctor fades in and the two
    /// trade ten lines, not strictly alternating.
    /// </summary>
    IEnumerator LevelIntro28()
    {
      yield return new WaitForSeconds(0.3f);
      
      Person chKate = Persons["CH_KATE"];
      chKate.SetPose(1);
      chKate.termBase = "SB_C3L08I";
      chKate.Show();
      
      Person chWitchdoctor = Persons["CH_WITCHDOCTOR"];
      chWitchdoctor.SetPose(1);
      chWitchdoctor.termBase = "SB_C3L08I";
      chWitchdoctor.Hide();

      // The waterfall and cauldron animations start before UnDimGame, so they are already running
      // when the scene appears.
      LocAnim laWaterfall = GameObject.Find("LA_Waterfall").GetComponent<LocAnim>();
      laWaterfall.Play(0, "Default");
      
      LocAnim laCauldron = GameObject.Find("LA_Cauldron").GetComponent<LocAnim>();
      laCauldron.Play(0, "Default");
      
      GC.Instance.UnDimGame(0.3f);
      while (GC.Instance.faderDimGame.fading)
        yield return null;

      yield return new WaitForSeconds(0.5f);
      chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
      while (chKate.mover.moving)
        yield return null;
      chKate.SetPose(1);
      
      yield return new WaitForSeconds(0.5f);
      chKate.SetPose(22);
      chKate.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chKate.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chKate.SetPose(4);
      // Between Kate's first two lines she holds pose 4 for 0.9 s, with no click needed.
      yield return new WaitForSeconds(0.9f);
      
      chKate.SetPose(22);
      chKate.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chKate.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chKate.SetPose(4);
      chKate.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chKate.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chKate.SetPose(18);
      // Show and FadeIn are called in the same frame. The 0.8 s wait that follows is 0.1 s longer
      // than the 0.7 s fade, so the witchdoctor has fully faded in before speaking, without
      // polling the fader.
      chWitchdoctor.Show();
      chWitchdoctor.fader.FadeIn(0.7f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, 0f);
      yield return new WaitForSeconds(0.8f);
      
      chKate.SetPose(3);
      chWitchdoctor.SetPose(3);
      chWitchdoctor.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chWitchdoctor.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chWitchdoctor.SetPose(1);
      chKate.SetPose(4);
      chKate.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chKate.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chKate.SetPose(18);
      chWitchdoctor.SetPose(2);
      chWitchdoctor.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chWitchdoctor.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chWitchdoctor.SetPose(1);
      chKate.SetPose(23);
      chKate.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chKate.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      // The witchdoctor speaks three lines in a row here, each with its own pose, while Kate
      // changes pose between them.
      chKate.SetPose(1);
      chWitchdoctor.SetPose(1);
      chWitchdoctor.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chWitchdoctor.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chKate.SetPose(4);
      chWitchdoctor.SetPose(3);
      chWitchdoctor.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chWitchdoctor.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chKate.SetPose(1);
      chWitchdoctor.SetPose(2);
      chWitchdoctor.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chWitchdoctor.ShutUp();
      yield return new WaitForSeconds(0.2f);

      chWitchdoctor.SetPose(1);
      chKate.SetPose(7);
      chKate.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chKate.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chKate.SetPose(18);
      chWitchdoctor.SetPose(3);
      chWitchdoctor.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chWitchdoctor.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chWitchdoctor.SetPose(1);
      chKate.SetPose(17);
      chKate.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chKate.ShutUp();
      yield return new WaitForSeconds(0.2f);
      phase = 99;
    }

    /// <summary>
    /// Kate speaks two lines and then walks three legs, each awaited. The waterfall and cauldron
    /// animations are started here as in the intro, before UnDimGame.
    /// </summary>
    IEnumerator LevelOutro28()
    {
      yield return new WaitForSeconds(0.3f);
      
      Person chKate = Persons["CH_KATE"];
      chKate.SetPose(24);
      chKate.termBase = "SB_C3L08O";
      chKate.Show();

      LocAnim laWaterfall = GameObject.Find("LA_Waterfall").GetComponent<LocAnim>();
      laWaterfall.Play(0, "Default");
      
      LocAnim laCauldron = GameObject.Find("LA_Cauldron").GetComponent<LocAnim>();
      laCauldron.Play(0, "Default");
      
      GC.Instance.UnDimGame(0.3f);
      while (GC.Instance.faderDimGame.fading)
        yield return null;
      
      yield return new WaitForSeconds(0.9f);
      
      chKate.SetPose(24);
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
      
      chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
      while (chKate.mover.moving)
        yield return null;
      
      chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
      while (chKate.mover.moving)
        yield return null;
      
      chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
      while (chKate.mover.moving)
        yield return null;
      
      phase = 199;
    }      
    
    /// <summary>
    /// Morty is shown but never speaks or moves. Kate walks, speaks twice, walks again, a sound
    /// effect plays, and two more lines follow.
    /// </summary>
    IEnumerator LevelIntro29()
    {
      yield return new WaitForSeconds(0.3f);
      
      Person chKate = Persons["CH_KATE"];
      chKate.SetPose(24);
      chKate.termBase = "SB_C3L09I";
      chKate.Show();
      
      Person chMorty = Persons["CH_MORTY"];
      chMorty.SetPose(22);
      chMorty.termBase = "SB_C3L09I";
      chMorty.Show();

      GC.Instance.UnDimGame(0.3f);
      while (GC.Instance.faderDimGame.fading)
        yield return null;
      
      yield return new WaitForSeconds(0.9f);
      
      chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
      while (chKate.mover.moving)
        yield return null;
      
      chKate.SetPose(7);
      chKate.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chKate.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chKate.SetPose(24);
      chKate.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chKate.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
      while (chKate.mover.moving)
        yield return null;
      
      chKate.SetPose(23);
      // SfxPlay is not awaited. The fixed 0.7 s hold comes before Kate's next line whatever the
      // sound's length.
      GC.Instance.SfxPlay(SND.SFX_L29_SNAKE, false, 1f, true);
      yield return new WaitForSeconds(0.7f);
      
      chKate.SetPose(22);
      chKate.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chKate.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chKate.SetPose(23);
      chKate.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chKate.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      phase = 99;
    }
    
    /// <summary>
    /// LevelOutro29 runs dialogue, then a snake animation that replaces the SNAKE object, then
    /// Kate's walk and disappearance and more lines. It ends with a switch from AS0 to AS1 and
    /// music. mapimgon[8] is set before the first yield, like mapimgon[6] in the level 25 intro.
    /// </summary>
    IEnumerator LevelOutro29()
    {
      GC.Instance.mapimgon[8] = true;
      yield return new WaitForSeconds(0.3f);
      Person chKate = Persons["CH_KATE"];
      chKate.SetPose(25);
      chKate.termBase = "SB_C3L09O";
      chKate.Show();
      
      Person chMorty = Persons["CH_MORTY"];
      chMorty.SetPose(22);
      chMorty.termBase = "SB_C3L09O";
      chMorty.Show();
      
      // SNAKE has to be looked up while still active, because GameObject.Find ignores inactive
      // objects. It is deactivated later in this coroutine, so a later run would not find it
      // unless it had been reactivated.
      GameObject goSnake = GameObject.Find("SNAKE");
      
      LocAnim laSnake = GameObject.Find("LA_SNAKE").GetComponent<LocAnim>();
      
      // The fire animation starts before UnDimGame, so it is running when the scene appears.
      LocAnim laFire = GameObject.Find("LA_FIRE").GetComponent<LocAnim>();
      laFire.Play(0, "Default");
      GC.Instance.UnDimGame(0.3f);
      while (GC.Instance.faderDimGame.fading)
        yield return null;
      yield return new WaitForSeconds(0.9f);
      
      chKate.SetPose(26);
      chKate.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chKate.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      // Poses 25 and 26 alternate every 0.5 s for three timed switches, 1.5 s in all, with no
      // click needed.
      chKate.SetPose(25);
      yield return new WaitForSeconds(0.5f);
      chKate.SetPose(26);
      yield return new WaitForSeconds(0.5f);
      chKate.SetPose(25);
      yield return new WaitForSeconds(0.5f);
      chKate.SetPose(26);
      
      // The static SNAKE object is switched off in the same frame the LA_SNAKE animation starts,
      // so the animation takes its place without a visible gap.
      goSnake.SetActive(false);
      laSnake.Play(0, "Default");
      // One frame is yielded before polling IsPlaying, so the check does not run in the same frame
      // as Play; the loop then waits for the animation to end.
      yield return null;
      while (laSnake.IsPlaying())
        yield return null;
      
      // Disabling the SpriteRenderer after the animation hides its last frame while LA_SNAKE's
      // GameObject stays active.
      laSnake.GetComponent<SpriteRenderer>().enabled = false;
      
      chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
      while (chKate.mover.moving)
        yield return null;
      
      // Kate teleports, holds pose 27 for 0.7 s and is then hidden. Her next line is spoken while
      // she is hidden, with Morty in pose 26.
      chKate.SetPose(27);
      chKate.Teleport();
      yield return new WaitForSeconds(0.7f);
      chKate.Hide();
      
      chMorty.SetPose(26);
      chKate.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chKate.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      // Kate is shown again in pose 28 and Morty returns to pose 22 for her last three lines.
      chKate.Show();
      chKate.SetPose(28);
      chMorty.SetPose(22);
      chKate.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chKate.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chKate.SetPose(28);
      chKate.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chKate.ShutUp();
      yield return new WaitForSeconds(0.2f);
      
      chKate.SetPose(28);
      chKate.Say();
      while (!GC.Instance.lmbpressed)
        yield return null;
      chKate.ShutUp();
      yield return new WaitForSeconds(0.5f);
      // AAM.Instance.Deactivate runs 0.5 s before the AS0 to AS1 switch, and both persons are
      // hidden in the same frame as that switch.
      AAM.Instance.Deactivate();
      yield return new WaitForSeconds(0.5f);
      AS0.gameObject.SetActive(false);
      chMorty.Hide();
      chKate.Hide();
      AS1.gameObject.SetActive(true);
      
      // The 6 s hold lets the new track play. MusicFadeOutCurrent is not awaited, so phase changes
      // right after the fade-out call, not after the music stops.
      GC.Instance.MusicFadeIn(SND.MUS_GAMEINTRO2, false, 0.2f, true);
      
      yield return new WaitForSeconds(6f);
      GC.Instance.MusicFadeOutCurrent(1f, true);

      phase = 199;
    }
  }
}
