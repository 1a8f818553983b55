/*
 * Scripted intro and outro cutscenes for levels 52 to 56, each a coroutine on the partial
 * Cinematics MonoBehaviour. Every coroutine follows the same path: a short wait, then it looks up
 * its characters in the Persons dictionary, gives each a termBase prefix and shows it, and calls
 * UnDimGame and polls faderDimGame.fading until the fade ends. It then steps through pose changes,
 * Say or Think lines that each wait for GC.Instance.lmbpressed, and Move calls that wait on
 * mover.moving. Its last step writes the shared phase field: 99 after each intro and 199 after
 * each outro, so a coroutine stopped early never sets it.
 */
using System;
using System.Collections;
using UnityEngine;
using Game;

namespace Game {

  public partial class Cinematics : MonoBehaviour {

    /// <summary>
    /// Mortimer's outro for level 52: the water animation and a drinking sound play, he walks two
    /// legs and speaks, then walks off while the donkey's speech bubble appears during the walk.
    /// </summary>
    private IEnumerator LevelOutro52() {

      // Every coroutine here begins with this same 0.3 s wait before it touches any scene object
      // or character.
      yield return new WaitForSeconds(0.3f);

      Person chMortimer = Persons["CH_MORTY"];
      chMortimer.SetPose(30);
      chMortimer.termBase = "SB_C6L02O";
      // Characters are shown while the game is still dimmed, so they are already in place when the
      // fade below lifts.
      chMortimer.Show();

      // GameObject.Find returns null when no active object has this name, and the chained
      // GetComponent call would then throw NullReferenceException, so the scene for this level
      // must contain LA_Water.
      LocAnim laWater = GameObject.Find("LA_Water").GetComponent<LocAnim>();
      laWater.Play(0f, "Default");

      // The bubble is fetched here but stays hidden until Mortimer's last walk has been under way
      // for one second.
      SpeechBubble sbDonkey = GameObject.Find("SB_DONKEY").GetComponent<SpeechBubble>();

      // UnDimGame only starts the fade. The loop below yields one frame at a time until
      // faderDimGame.fading clears, so no line of dialogue starts under the dimmed screen.
      GC.Instance.UnDimGame(0.3f);
      while (GC.Instance.faderDimGame.fading) yield return null;

      // The drinking sound is started and not awaited. The 1.5 s wait after it is the only gap
      // before the first line.
      GC.Instance.SfxPlay(SND.SFX_L52_DRINKINGWATER, false, 1f, true);

      yield return new WaitForSeconds(1.5f);

      chMortimer.SetPose(1);
      // Each line waits for lmbpressed. The while condition is checked before the first yield, so
      // if lmbpressed is already true the line closes in the same frame. The 0.5 s pause after
      // each ShutUp separates one click from the next.
      chMortimer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMortimer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMortimer.SetPose(4);
      chMortimer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMortimer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      // Two Move calls in sequence. Each one is awaited until mover.moving clears, so the second
      // leg starts only after the first one ends.
      chMortimer.Move(1f, Mover.MoveMode.MM_LINEAR);
      while (chMortimer.mover.moving) yield return null;
      chMortimer.Move(1.0f, Mover.MoveMode.MM_LINEAR);
      while (chMortimer.mover.moving) yield return null;

      chMortimer.SetPose(1);

      yield return new WaitForSeconds(1f);

      chMortimer.SetPose(1);
      chMortimer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMortimer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMortimer.SetPose(15);
      chMortimer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMortimer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMortimer.SetPose(15);
      chMortimer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMortimer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMortimer.SetPose(14);
      chMortimer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMortimer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMortimer.SetPose(1);
      chMortimer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMortimer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      // This move is not awaited at once. After 1 s the donkey bubble is shown while Mortimer may
      // still be walking, and the loop below then waits for him to stop. If the walk lasts less
      // than 1 s, the bubble appears after he has stopped.
      chMortimer.Move(1f, Mover.MoveMode.MM_LINEAR);

      yield return new WaitForSeconds(1f);
      sbDonkey.Show();
      while (chMortimer.mover.moving) yield return null;

      yield return new WaitForSeconds(0.5f);

      // 199 is the value every outro in this file writes when it ends.
      phase = 199;
    }

    /// <summary>
    /// Intro for level 53: Kate and the bellydancer walk in together. Then the dancer speaks most
    /// of the lines, each with a matching listening pose for Kate. The dancer walks away and the
    /// scene closes on one thought from Kate.
    /// </summary>
    private IEnumerator LevelIntro53() {

      yield return new WaitForSeconds(0.3f);

      Person chKate = Persons["CH_KATE"];
      chKate.SetPose(1);
      chKate.termBase = "SB_C6L03I";
      chKate.Show();

      Person chBellydancer = Persons["CH_BELLYDANCER"];
      chBellydancer.SetPose(1);
      chBellydancer.termBase = "SB_C6L03I";
      chBellydancer.Show();

      GC.Instance.UnDimGame(0.3f);
      while (GC.Instance.faderDimGame.fading) yield return null;

      yield return new WaitForSeconds(0.5f);

      // Both moves start in the same frame, so the two characters walk at the same time.
      chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
      chBellydancer.Move(1f, Mover.MoveMode.MM_LINEAR);
      // Whoever arrives first gets a resting pose at once while the other keeps walking. If both
      // stop in the same frame, the body sets both poses before the condition ends the loop.
      while (chKate.mover.moving || chBellydancer.mover.moving) {
        yield return null;
        if (!chKate.mover.moving) chKate.SetPose(3);
        if (!chBellydancer.mover.moving) chBellydancer.SetPose(1);
      }
      // These repeat the resting poses for the case where the loop body never runs because neither
      // mover reports moving right after Move returns.
      chKate.SetPose(3);
      chBellydancer.SetPose(1);

      yield return new WaitForSeconds(0.5f);

      // In each exchange the listener's pose is set before the speaker's Say, so both poses change
      // together as the line opens.
      chKate.SetPose(1);
      chBellydancer.SetPose(5);
      chBellydancer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chBellydancer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chBellydancer.SetPose(1);
      chKate.SetPose(18);
      chKate.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chKate.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chKate.SetPose(4);
      chBellydancer.SetPose(3);
      chBellydancer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chBellydancer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chKate.SetPose(18);
      chBellydancer.SetPose(1);
      chBellydancer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chBellydancer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chKate.SetPose(1);
      chBellydancer.SetPose(2);
      chBellydancer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chBellydancer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chKate.SetPose(4);
      chBellydancer.SetPose(1);
      chBellydancer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chBellydancer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chKate.SetPose(3);
      chBellydancer.SetPose(3);
      chBellydancer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chBellydancer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chBellydancer.SetPose(1);
      chKate.SetPose(18);
      chKate.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chKate.ShutUp();

      yield return new WaitForSeconds(0.5f);

      // Move returns the walk's duration. Waiting movedur minus 1 s first leaves only about the
      // last second to the frame-by-frame poll below. For example, a 3 s walk gives a 2 s fixed
      // wait and then about 1 s of polling. The poll alone decides when the walk has ended.
      float movedur = chBellydancer.Move(1f, Mover.MoveMode.MM_LINEAR);

      yield return new WaitForSeconds(movedur-1f);

      while (chBellydancer.mover.moving) yield return null;
      chBellydancer.SetPose(1);

      chKate.SetPose(4);
      // Think is gated by the same click as Say and is closed with ShutUp in the same way.
      chKate.Think();
      while (!GC.Instance.lmbpressed) yield return null;
      chKate.ShutUp();

      yield return new WaitForSeconds(0.5f);

      // The two consecutive 0.5 s waits add up to a 1 s pause before phase is set.
      yield return new WaitForSeconds(0.5f);

      // 99 is the value every intro in this file writes when it ends.
      phase = 99;
    }

    /// <summary>
    /// Outro for level 53: the dancer walks up first. The two then trade lines, and the scene ends
    /// once Kate has walked off.
    /// </summary>
    private IEnumerator LevelOutro53() {

      yield return new WaitForSeconds(0.3f);

      Person chKate = Persons["CH_KATE"];
      chKate.SetPose(3);
      chKate.termBase = "SB_C6L03O";
      chKate.Show();

      Person chBellydancer = Persons["CH_BELLYDANCER"];
      chBellydancer.SetPose(1);
      chBellydancer.termBase = "SB_C6L03O";
      chBellydancer.Show();

      GC.Instance.UnDimGame(0.3f);
      while (GC.Instance.faderDimGame.fading) yield return null;

      yield return new WaitForSeconds(0.5f);

      // Only the dancer moves here. Kate holds her starting pose 3 until the dialogue begins.
      chBellydancer.Move(1f, Mover.MoveMode.MM_LINEAR);
      while (chBellydancer.mover.moving) yield return null;
      chBellydancer.SetPose(1);

      yield return new WaitForSeconds(0.5f);

      chKate.SetPose(18);
      chBellydancer.SetPose(5);
      chBellydancer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chBellydancer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chKate.SetPose(4);
      chBellydancer.SetPose(1);
      chBellydancer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chBellydancer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chKate.SetPose(4);
      chBellydancer.SetPose(5);
      chBellydancer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chBellydancer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chKate.SetPose(18);
      chBellydancer.SetPose(4);
      chBellydancer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chBellydancer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chBellydancer.SetPose(1);
      chKate.SetPose(23);
      chKate.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chKate.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chKate.SetPose(4);
      chBellydancer.SetPose(1);
      chBellydancer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chBellydancer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chKate.SetPose(18);
      chBellydancer.SetPose(2);
      chBellydancer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chBellydancer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      // The int argument 1 converts to float, the same as the 1f used elsewhere. The coroutine
      // waits for Kate to stop before writing phase and sets no pose after the walk.
      chKate.Move(1, Mover.MoveMode.MM_LINEAR);
      while (chKate.mover.moving) yield return null;

      phase = 199;
    }

    /// <summary>
    /// Intro for level 54: Mortimer walks in alone and speaks five lines.
    /// </summary>
    private IEnumerator LevelIntro54() {

      yield return new WaitForSeconds(0.3f);

      Person chMortimer = Persons["CH_MORTY"];
      chMortimer.SetPose(1);
      chMortimer.termBase = "SB_C6L04I";
      chMortimer.Show();

      GC.Instance.UnDimGame(0.3f);
      while (GC.Instance.faderDimGame.fading) yield return null;

      yield return new WaitForSeconds(0.5f);

      // The walk is awaited before anything else runs, and pose 1 is restored once he stops.
      chMortimer.Move(1f, Mover.MoveMode.MM_LINEAR);
      while (chMortimer.mover.moving) yield return null;
      chMortimer.SetPose(1);

      yield return new WaitForSeconds(0.5f);

      chMortimer.SetPose(1);
      chMortimer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMortimer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMortimer.SetPose(14);
      chMortimer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMortimer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMortimer.SetPose(6);
      chMortimer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMortimer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMortimer.SetPose(1);
      chMortimer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMortimer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMortimer.SetPose(2);
      chMortimer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMortimer.ShutUp();

      // This final pause is 0.9 s rather than the 0.5 s used between lines.
      yield return new WaitForSeconds(0.9f);

      phase = 99;
    }

    /// <summary>
    /// Outro for level 54: the propeller is switched to continuous animation and Mortimer speaks
    /// eight lines. Then the engine sound is faded out if it is playing.
    /// </summary>
    private IEnumerator LevelOutro54() {

      yield return new WaitForSeconds(0.3f);

      Person chMortimer = Persons["CH_MORTY"];
      chMortimer.SetPose(1);
      chMortimer.termBase = "SB_C6L04O";
      chMortimer.Show();

      // LI_PROPELLER must carry an Animator with a bool parameter named Continuous. It is set
      // before the fade so the propeller is already turning when the scene appears.
      Animator atorPropeller = GameObject.Find("LI_PROPELLER").GetComponent<Animator>();
      atorPropeller.SetBool("Continuous", true);

      GC.Instance.UnDimGame(0.3f);
      while (GC.Instance.faderDimGame.fading) yield return null;

      yield return new WaitForSeconds(1f);

      chMortimer.SetPose(1);
      chMortimer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMortimer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMortimer.SetPose(8);
      chMortimer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMortimer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMortimer.SetPose(2);
      chMortimer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMortimer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMortimer.SetPose(15);
      chMortimer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMortimer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMortimer.SetPose(14);
      chMortimer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMortimer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMortimer.SetPose(2);
      chMortimer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMortimer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMortimer.SetPose(1);
      chMortimer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMortimer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMortimer.SetPose(4);
      chMortimer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMortimer.ShutUp();

      yield return new WaitForSeconds(0.9f);

      // Both calls are skipped when the engine sound is not playing. When it is, it is marked with
      // SetDestroy first and then faded out over 0.5 s.
      if (GC.Instance.sfx.isPlaying(SND.SFX_L54_PLANEENGINERUNNING)) {
        GC.Instance.sfx.SetDestroy(SND.SFX_L54_PLANEENGINERUNNING, true);
        GC.Instance.SfxFadeOut(SND.SFX_L54_PLANEENGINERUNNING, 0.5f, true);
      }

      phase = 199;
    }

    /// <summary>
    /// Intro for level 55: the water animation runs while Kate walks, speaks five lines and walks
    /// again. A dog growl follows, then five more lines.
    /// </summary>
    private IEnumerator LevelIntro55() {

      yield return new WaitForSeconds(0.3f);

      Person chKate = Persons["CH_KATE"];
      chKate.SetPose(1);
      chKate.termBase = "SB_C6L05I";
      chKate.Show();

      // The same LA_Water lookup as in the level 52 outro. The animation is started from time 0 on
      // its Default state.
      LocAnim laWater = GameObject.Find("LA_Water").GetComponent<LocAnim>();
      laWater.Play(0f, "Default");

      GC.Instance.UnDimGame(0.3f);
      while (GC.Instance.faderDimGame.fading) yield return null;

      yield return new WaitForSeconds(0.5f);

      chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
      while (chKate.mover.moving) yield return null;

      chKate.SetPose(3);

      yield return new WaitForSeconds(0.5f);

      chKate.SetPose(18);
      chKate.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chKate.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chKate.SetPose(1);
      chKate.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chKate.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chKate.SetPose(4);
      chKate.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chKate.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chKate.SetPose(18);
      chKate.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chKate.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chKate.SetPose(22);
      chKate.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chKate.ShutUp();

      yield return new WaitForSeconds(0.5f);

      // The second walk is awaited before the growl sound starts, so the sound follows her
      // arrival.
      chKate.Move(1, Mover.MoveMode.MM_LINEAR);
      while (chKate.mover.moving) yield return null;

      chKate.SetPose(3);

      // The growl is started and not awaited. Dialogue goes on 0.5 s later while the sound may
      // still be playing.
      GC.Instance.SfxPlay(SND.SFX_L55_DOGGROWLING, false, 1f, true);

      yield return new WaitForSeconds(0.5f);

      chKate.SetPose(23);
      chKate.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chKate.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chKate.SetPose(1);
      chKate.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chKate.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chKate.SetPose(6);
      chKate.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chKate.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chKate.SetPose(5);
      chKate.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chKate.ShutUp();

      yield return new WaitForSeconds(0.5f);

      // Pose 32 is used only here in this file.
      chKate.SetPose(32);
      chKate.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chKate.ShutUp();

      yield return new WaitForSeconds(0.5f);

      yield return new WaitForSeconds(0.5f);

      phase = 99;
    }

    /// <summary>
    /// Outro for level 55: water and fire animations start before the fade. Kate then speaks six
    /// lines without moving.
    /// </summary>
    private IEnumerator LevelOutro55() {

      yield return new WaitForSeconds(0.3f);

      Person chKate = Persons["CH_KATE"];
      chKate.SetPose(1);
      chKate.termBase = "SB_C6L05O";
      chKate.Show();

      LocAnim laWater = GameObject.Find("LA_Water").GetComponent<LocAnim>();
      laWater.Play(0f, "Default");

      // LA_Fire must exist in this scene as well. Both animations are started at time 0 on their
      // Default state.
      LocAnim laFire = GameObject.Find("LA_Fire").GetComponent<LocAnim>();
      laFire.Play(0f, "Default");

      GC.Instance.UnDimGame(0.3f);
      while (GC.Instance.faderDimGame.fading) yield return null;

      yield return new WaitForSeconds(0.5f);

      chKate.SetPose(18);
      chKate.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chKate.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chKate.SetPose(2);
      chKate.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chKate.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chKate.SetPose(22);
      chKate.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chKate.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chKate.SetPose(5);
      chKate.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chKate.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chKate.SetPose(2);
      chKate.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chKate.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chKate.SetPose(3);
      chKate.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chKate.ShutUp();

      yield return new WaitForSeconds(0.5f);

      // As in the other scenes, two 0.5 s waits make a 1 s pause before phase is written.
      yield return new WaitForSeconds(0.5f);

      phase = 199;
    }

    /// <summary>
    /// Intro for level 56: Morty walks up to the officer and the two trade lines. One line from
    /// Morty is a thought.
    /// </summary>
    private IEnumerator LevelIntro56() {

      // This runs before the first yield. Unity's StartCoroutine runs a coroutine up to its first
      // yield in the same call, so the flag is set as soon as the cutscene is started, even if it
      // is stopped later.
      GC.Instance.mapimgon[14] = true;

      yield return new WaitForSeconds(0.3f);

      Person chMorty = Persons["CH_MORTY"];
      chMorty.SetPose(1);
      chMorty.termBase = "SB_C6L06I";
      chMorty.Show();

      Person chOfficer = Persons["CH_OFFICER"];
      chOfficer.SetPose(1);
      chOfficer.termBase = "SB_C6L06I";
      chOfficer.Show();

      GC.Instance.UnDimGame(0.3f);
      while (GC.Instance.faderDimGame.fading) yield return null;

      yield return new WaitForSeconds(0.5f);

      // Only Morty walks. The officer stays in place for the whole scene.
      chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
      while (chMorty.mover.moving) yield return null;

      chMorty.SetPose(1);

      yield return new WaitForSeconds(0.5f);

      // The listener's pose is set in the same frame the speaker starts talking, as in the level
      // 53 scenes.
      chMorty.SetPose(2);
      chOfficer.SetPose(1);
      chOfficer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chOfficer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chOfficer.SetPose(1);
      chMorty.SetPose(1);
      chMorty.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMorty.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMorty.SetPose(2);
      chOfficer.SetPose(3);
      chOfficer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chOfficer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chOfficer.SetPose(1);
      chMorty.SetPose(9);
      chMorty.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMorty.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMorty.SetPose(2);
      chOfficer.SetPose(2);
      chOfficer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chOfficer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMorty.SetPose(6);
      chOfficer.SetPose(1);
      chOfficer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chOfficer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chOfficer.SetPose(2);
      chMorty.SetPose(7);
      chMorty.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMorty.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMorty.SetPose(7);
      chOfficer.SetPose(3);
      chOfficer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chOfficer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chOfficer.SetPose(1);
      chMorty.SetPose(3);
      chMorty.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMorty.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMorty.SetPose(7);
      chOfficer.SetPose(1);
      chOfficer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chOfficer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMorty.SetPose(2);
      chOfficer.SetPose(2);
      chOfficer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chOfficer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chOfficer.SetPose(1);
      chMorty.SetPose(1);
      // Think uses the same lmbpressed gate and ShutUp as Say.
      chMorty.Think();
      while (!GC.Instance.lmbpressed) yield return null;
      chMorty.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chOfficer.SetPose(3);
      // Pose 37 appears only in the two level 56 scenes.
      chMorty.SetPose(37);
      chMorty.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMorty.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMorty.SetPose(1);
      chOfficer.SetPose(1);
      chOfficer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chOfficer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      yield return new WaitForSeconds(0.5f);

      phase = 99;
    }

    /// <summary>
    /// Outro for level 56: Morty and the officer talk. Then the officer walks off while Morty has
    /// two thoughts, and the coroutine ends without waiting for the officer to stop.
    /// </summary>
    private IEnumerator LevelOutro56() {

      yield return new WaitForSeconds(0.3f);

      Person chMorty = Persons["CH_MORTY"];
      chMorty.SetPose(1);
      chMorty.termBase = "SB_C6L06O";
      chMorty.Show();

      Person chOfficer = Persons["CH_OFFICER"];
      chOfficer.SetPose(2);
      chOfficer.termBase = "SB_C6L06O";
      chOfficer.Show();

      GC.Instance.UnDimGame(0.3f);
      while (GC.Instance.faderDimGame.fading) yield return null;

      // The first line comes after 1 s here instead of the 0.5 s most scenes use.
      yield return new WaitForSeconds(1f);

      chOfficer.SetPose(2);
      chMorty.SetPose(37);
      chMorty.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMorty.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMorty.SetPose(1);
      chOfficer.SetPose(1);
      chOfficer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chOfficer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chOfficer.SetPose(1);
      chMorty.SetPose(2);
      chMorty.Think();
      while (!GC.Instance.lmbpressed) yield return null;
      chMorty.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chOfficer.SetPose(1);
      chMorty.SetPose(37);
      chMorty.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMorty.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMorty.SetPose(2);
      chOfficer.SetPose(3);
      chOfficer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chOfficer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chOfficer.SetPose(1);
      chMorty.SetPose(9);
      chMorty.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMorty.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMorty.SetPose(1);
      chOfficer.SetPose(2);
      chOfficer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chOfficer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMorty.SetPose(7);
      chOfficer.SetPose(1);
      chOfficer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chOfficer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chOfficer.SetPose(1);
      chMorty.SetPose(1);
      chMorty.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chMorty.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMorty.SetPose(2);
      chOfficer.SetPose(2);
      chOfficer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chOfficer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMorty.SetPose(1);
      chOfficer.SetPose(1);
      chOfficer.Say();
      while (!GC.Instance.lmbpressed) yield return null;
      chOfficer.ShutUp();

      yield return new WaitForSeconds(0.5f);

      // This walk is not awaited. Morty's two thoughts are shown while the officer may still be
      // moving, and phase can be set before the officer stops if his walk outlasts those clicks
      // and waits.
      chOfficer.Move(1, Mover.MoveMode.MM_LINEAR);

      yield return new WaitForSeconds(0.5f);

      chMorty.SetPose(2);
      chMorty.Think();
      while (!GC.Instance.lmbpressed) yield return null;
      chMorty.ShutUp();

      yield return new WaitForSeconds(0.5f);

      chMorty.SetPose(7);
      chMorty.Think();
      while (!GC.Instance.lmbpressed) yield return null;
      chMorty.ShutUp();

      yield return new WaitForSeconds(0.5f);

      // The extra 0.8 s makes a 1.3 s pause in total before phase is set.
      yield return new WaitForSeconds(0.8f);

      phase = 199;
    }

  } /* end of class Cinematics. */

} /* end of namespace Game. */
