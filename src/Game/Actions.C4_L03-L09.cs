/*
 * Runs the scripted responses for chapter 4 puzzles, as Action_ iterators tied to an item and a
 * spot, and SpecialAction_ coroutines for events such as combining or collecting. Most of them
 * wrap their work in BlockUI(true/false) and a matching IncSaveBlockCnt/DecSaveBlockCnt pair. They
 * start fades, movers, rotators and sounds, then poll each frame until the objects reach their end
 * state. Branches that finish a level call LevelCompleted without releasing input. Other branches
 * must release both, or the player stays locked. All state is reached through Level.Instance by
 * string name, so every name must match a scene object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Game {
  public static partial class Actions {
    #region Chapter 4

    /// <summary>
    /// Puts the earphones on the radio. The loop waits until the EARPHONES inventory object is gone
    /// and EARPHONESINPLACE is active. Then it checks all four in-place images, so the radio is
    /// complete only when cable, earphones, microphone and switch are all shown, whichever of the
    /// radio actions runs last.
    /// </summary>
    static IEnumerable Action_C4_L03_EARPHONES_VHFRADIO() {
      Level.Instance.IncSaveBlockCnt();

      BlockUI(true);
      RemoveIO("EARPHONES");
      FadeInLI("EARPHONESINPLACE");
      PlaySfx(SND.SFX_L33_USESEARPHONES);

      while (Level.Instance.IsActiveIO("EARPHONES") == true || Level.Instance.IsActiveLI("EARPHONESINPLACE") == false) {
        yield return null;
      }

      if (Level.Instance.IsActiveLI("CABLEINPLACE") == true
          && Level.Instance.IsActiveLI("EARPHONESINPLACE") == true
          && Level.Instance.IsActiveLI("MICROPHONEINPLACE") == true
          && Level.Instance.IsActiveLI("SWITCHINPLACE") == true) {
        // On this branch the save-block counter is left raised and input stays blocked while
        // LevelCompleted takes over.
        yield return new WaitForSeconds(1.0f);
        Level.Instance.LevelCompleted(true);
      } else {
        // Parts are still missing, so the save block and input taken on entry are released;
        // skipping either leaves the player locked.
        Level.Instance.DecSaveBlockCnt();
        BlockUI(false);
      }
    }

    /// <summary>
    /// Same flow as the earphones action, for the microphone and with no sound effect. The
    /// four-part check is repeated word for word, so a change to the required parts must be made in
    /// every radio action.
    /// </summary>
    static IEnumerable Action_C4_L03_MICROPHONE_VHFRADIO() {
      Level.Instance.IncSaveBlockCnt();

      BlockUI(true);
      RemoveIO("MICROPHONE");
      FadeInLI("MICROPHONEINPLACE");

      while (Level.Instance.IsActiveIO("MICROPHONE") == true || Level.Instance.IsActiveLI("MICROPHONEINPLACE") == false) {
        yield return null;
      }

      if (Level.Instance.IsActiveLI("CABLEINPLACE") == true
          && Level.Instance.IsActiveLI("EARPHONESINPLACE") == true
          && Level.Instance.IsActiveLI("MICROPHONEINPLACE") == true
          && Level.Instance.IsActiveLI("SWITCHINPLACE") == true) {
        yield return new WaitForSeconds(1.0f);
        Level.Instance.LevelCompleted(true);
      } else {
        Level.Instance.DecSaveBlockCnt();
        BlockUI(false);
      }
    }

    /// <summary>
    /// Same flow for the switch, with its own sound effect.
    /// </summary>
    static IEnumerable Action_C4_L03_SWITCH_VHFRADIO() {
      Level.Instance.IncSaveBlockCnt();

      BlockUI(true);
      RemoveIO("SWITCH");
      FadeInLI("SWITCHINPLACE");
      PlaySfx(SND.SFX_L33_USESWITCH);

      while (Level.Instance.IsActiveIO("SWITCH") == true || Level.Instance.IsActiveLI("SWITCHINPLACE") == false) {
        yield return null;
      }

      if (Level.Instance.IsActiveLI("CABLEINPLACE") == true
          && Level.Instance.IsActiveLI("EARPHONESINPLACE") == true
          && Level.Instance.IsActiveLI("MICROPHONEINPLACE") == true
          && Level.Instance.IsActiveLI("SWITCHINPLACE") == true) {
        yield return new WaitForSeconds(1.0f);
        Level.Instance.LevelCompleted(true);
      } else {
        Level.Instance.DecSaveBlockCnt();
        BlockUI(false);
      }
    }

    /// <summary>
    /// Opens the jammed drawer. The screwdriver leaves the inventory and the drawer image fades
    /// out, while a newly added Fader on the CABLE piece (index 1) fades it in over 0.5 s with a
    /// linear curve.
    /// </summary>
    static IEnumerable Action_C4_L03_SCREWDRIVER_JAMMEDDRAWER() {
      Level.Instance.IncSaveBlockCnt();

      BlockUI(true);
      RemoveIO("SCREWDRIVER");
      FadeOutLI("JAMMEDDRAWER");
      Fader f = Level.Instance.FindPCH("CABLE", 1).gameObject.AddComponent<Fader>();
      f.FadeIn(0.5f, Fader.FadeMode.FM_LINEAR);
      PlaySfx(SND.SFX_L33_METALDRAWEROPEN);

      // Both conditions must clear: the screwdriver is no longer an active inventory object and
      // JAMMEDDRAWER is no longer an active image. Only then is the drawer LD turned off.
      while (Level.Instance.IsActiveIO("SCREWDRIVER") == true || Level.Instance.IsActiveLI("JAMMEDDRAWER") == true) {
        yield return null;
      }

      DeactivateLD("JAMMEDDRAWER");

      // Input is unblocked before the save counter drops, the reverse of the radio actions; both
      // happen in the same frame.
      BlockUI(false);
      Level.Instance.DecSaveBlockCnt();
    }

    /// <summary>
    /// Hangs the hook by removing it and fading out HOOKONCRATEMASK; the LD turned off afterwards
    /// is HOOKPLACE, not the mask name.
    /// </summary>
    static IEnumerable Action_C4_L04_HOOK_HOOKPLACE() {
      Level.Instance.IncSaveBlockCnt();

      BlockUI(true);
      RemoveIO("HOOK");
      FadeOutLI("HOOKONCRATEMASK");

      while (Level.Instance.IsActiveIO("HOOK") == true || Level.Instance.IsActiveLI("HOOKONCRATEMASK") == true) {
        yield return null;
      }

      DeactivateLD("HOOKPLACE");
      Level.Instance.DecSaveBlockCnt();
      BlockUI(false);
    }

    /// <summary>
    /// The item and the image share the name HANDLE. IsActiveIO checks the inventory side and
    /// IsActiveLI the scene side, so the loop ends once the item is gone and the scene handle is
    /// shown.
    /// </summary>
    static IEnumerable Action_C4_L04_HANDLE_HANDLEPLACE() {
      Level.Instance.IncSaveBlockCnt();

      BlockUI(true);
      RemoveIO("HANDLE");
      FadeInLI("HANDLE");

      while (Level.Instance.IsActiveIO("HANDLE") == true || Level.Instance.IsActiveLI("HANDLE") == false) {
        yield return null;
      }

      Level.Instance.DecSaveBlockCnt();
      BlockUI(false);
    }

    /// <summary>
    /// Closing sequence for level 4: wait 0.8 s, hide the open zoom, wait 1 s, then remove the
    /// paper and fade the box. LevelCompleted runs 1.5 s after the box image is no longer active.
    /// The routine neither blocks input nor touches the save counter itself.
    /// </summary>
    public static IEnumerator SpecialAction_C4_L04_Completed() {
      yield return new WaitForSeconds(0.8f);

      Level.Instance.HideActiveZoom();

      yield return new WaitForSeconds(1.0f);

      DeactivateLI("PAPERONBOX");
      FadeOutLI("CLOSEDBOX");
      while (Level.Instance.IsActiveLI("CLOSEDBOX") == true) {
        yield return null;
      }

      yield return new WaitForSeconds(1.5f);

      Level.Instance.LevelCompleted(true);
    }

    /// <summary>
    /// Pries the crate open, shaped like the drawer action. The crowbar is removed, CLOSEDCRATE
    /// fades out and the LIGHTER piece fades in through a fresh Fader. The CRATE LD is turned off
    /// once both are done.
    /// </summary>
    static IEnumerable Action_C4_L05_CROWBAR_CRATE() {
      Level.Instance.IncSaveBlockCnt();

      BlockUI(true);
      RemoveIO("CROWBAR");
      FadeOutLI("CLOSEDCRATE");
      Fader f = Level.Instance.FindPCH("LIGHTER", 1).gameObject.AddComponent<Fader>();
      f.FadeIn(0.5f, Fader.FadeMode.FM_LINEAR);
      PlaySfx(SND.SFX_L35_USECROWBAR);

      while (Level.Instance.IsActiveIO("CROWBAR") == true || Level.Instance.IsActiveLI("CLOSEDCRATE") == true) {
        yield return null;
      }

      DeactivateLD("CRATE");
      Level.Instance.DecSaveBlockCnt();
      BlockUI(false);
    }

    /// <summary>
    /// Unscrews nut n in the SHIPWINDOW zoom, but only for n of 0, 1 and 2. For 3 or more the
    /// wrench goes home and the STUCKNUT message shows for 3 s, with no input or save block, and
    /// that nut is left to the blowtorch action.
    /// </summary>
    static IEnumerable Action_C4_L05_WRENCH_NUT(int n) {
      if (n < 3) {
        Level.Instance.IncSaveBlockCnt();

        BlockUI(true);
        InvObj ioWrench = Level.Instance.Inv["WRENCH"];
        // The inventory copy of the wrench is hidden while an in-zoom WRENCH image does the
        // turning; the copy is shown again after the roller finishes.
        ioWrench.APCI.gameObject.SetActive(false);
        Zoom z = Level.Instance.Zooms["SHIPWINDOW"];
        LocImg liWrench = z.FindLI("WRENCH");
        z.ActivateLI("WRENCH");
        Roller roller = GameObject.Find("ROLLER_WRENCH").GetComponent<Roller>();
        roller.SetCCW();
        LocImg liNut = z.FindLI("NUT" + n.ToString());
        // The wrench image is placed at the nut, offset by -0.1 on z, and the roller takes the
        // same position.
        liWrench.transform.position = liNut.transform.position + new Vector3(0.0f, 0.0f, -0.1f);
        roller.transform.position = liWrench.transform.position;
        roller.Activate();
        // After each frame the nut copies the wrench's local Euler angles, so both turn together
        // until the roller reports completed.
        while (roller.completed == false) {
          yield return null;
          liNut.transform.localEulerAngles = liWrench.transform.localEulerAngles;
        }
        roller.Deactivate();
        z.DeactivateLI("WRENCH");
        // The nut image fades out while its LD is turned off at once; after a 0.5 s pause the
        // image is polled until the fade ends.
        z.FadeOutLI("NUT" + n.ToString());
        z.DeactivateLD("NUT" + n.ToString());
        ioWrench.APCI.gameObject.SetActive(true);
        AIOGoHome(0.2f);

        yield return new WaitForSeconds(0.5f);

        while (z.IsActiveLI("NUT" + n.ToString()) == true) {
          yield return null;
        }

        // Completion needs all four nut LDs inactive, including NUT3, which only the blowtorch
        // action turns off. For example, once nuts 0, 1 and 2 are unscrewed but before the
        // blowtorch is used, NUT3 is still active, so the else branch hands control back.
        if (z.IsActiveLD("NUT0") == false && z.IsActiveLD("NUT1") == false && z.IsActiveLD("NUT2") == false && z.IsActiveLD("NUT3") == false) {
          ActivateLI("WINDOWDOWN");
          Level.Instance.HideActiveZoom();

          yield return new WaitForSeconds(1.5f);

          Level.Instance.LevelCompleted(true);
        } else {
          BlockUI(false);
          Level.Instance.DecSaveBlockCnt();
        }
      } else {
        AIOGoHome(0.2f);
        Level.Instance.ShowMsg("STUCKNUT", "Mortimer", MSGEXP.MSGE_SAD, string.Empty, 3.0f);
      }
    }

    /// <summary>
    /// Frees the stuck nut on a fixed timeline. The flame animation and torch sound start and
    /// HEATNUT0 fades in at 0.8 s. At 2.0 s NUT3 gives way to HEATNUT1 and HOTMETAL, and at 3.2 s
    /// torch, flame and sound stop. At 4.0 s the heated nut drops 250 units over 0.3 s.
    /// </summary>
    static IEnumerable Action_C4_L05_LITBLOWTORCH_NUT3() {
      Level.Instance.IncSaveBlockCnt();

      BlockUI(true);
      RemoveIO("LITBLOWTORCH");
      Zoom z = Level.Instance.Zooms["SHIPWINDOW"];
      z.ActivateLI("BLOWTORCH");
      PlayLA("BTFlame", 0.0f, z);
      PlaySfx(SND.SFX_L35_USEBLOWTORCH, true);

      yield return new WaitForSeconds(0.8f);

      z.FadeInLI("HEATNUT0");

      yield return new WaitForSeconds(1.2f);

      z.DeactivateLI("NUT3");
      z.FadeInLI("HEATNUT1");
      z.FadeInLI("HOTMETAL");

      yield return new WaitForSeconds(1.2f);

      z.DeactivateLI("HEATNUT0");
      z.DeactivateLI("BLOWTORCH");
      DisableLA("BTFlame", 0.0f, z);
      GC.Instance.SfxStop(SND.SFX_L35_USEBLOWTORCH);

      yield return new WaitForSeconds(0.8f);

      Mover m = z.FindLI("HEATNUT1").GetComponent<Mover>();
      m.MoveBy(new Vector3(0.0f, -250.0f), 0.3f, Mover.MoveMode.MM_INVCOS, SAEB.SAEB_STOP);
      while (m.moving == true) {
        yield return null;
      }
      z.DeactivateLI("HEATNUT1");
      z.DeactivateLD("NUT3");
      // The save counter is released before the completion check. Unlike the other completing
      // paths, this one reaches LevelCompleted with the counter already lowered, while input stays
      // blocked.
      Level.Instance.DecSaveBlockCnt();

      // The check looks at the NUT0 to NUT2 images (a runs 0, 1, 2), not their LDs. The wrench
      // action fades those images out, so done is true only when all three were already unscrewed.
      bool done = true;
      for (int a = 0; a < 3; a++) {
        if (z.IsActiveLI("NUT" + a.ToString()) == true) {
          done = false;
          break;
        }
      }
      if (done == true) {
        ActivateLI("WINDOWDOWN");
        Level.Instance.HideActiveZoom();

        yield return new WaitForSeconds(1.5f);

        Level.Instance.LevelCompleted(true);
      } else {
        BlockUI(false);
      }
    }

    /// <summary>
    /// Pauses 1 s, then runs CombineInvObjs as a nested coroutine on Level.Instance and waits for
    /// it. Input and saving are therefore released only after LITBLOWTORCH is built from BLOWTORCH
    /// and LIGHTER, and collectioninprogress is cleared last.
    /// </summary>
    public static IEnumerator SpecialAction_C4_L05_LIGHTBLOWTORCH() {
      Level.Instance.IncSaveBlockCnt();

      BlockUI(true);
      yield return new WaitForSeconds(1.0f);

      yield return Level.Instance.StartCoroutine(CombineInvObjs("LITBLOWTORCH", new string[] { "BLOWTORCH", "LIGHTER" }));

      BlockUI(false);
      Level.Instance.DecSaveBlockCnt();
      Level.Instance.collectioninprogress = false;
    }

    /// <summary>
    /// Knocks the chock out: three hammer strikes, then the chock slides away and fades. The barrel
    /// moves as the BARREL image, then as the Barrel animation, and settles as BARREL2, which the
    /// ladder action checks.
    /// </summary>
    static IEnumerable Action_C4_L06_HAMMER_CHOCK() {
      float SWINGDUR = 0.20f;

      BlockUI(true);
      Level.Instance.IncSaveBlockCnt();

      InvObj ioHammer = Level.Instance.Inv["HAMMER"];
      Mover mh = ioHammer.APCI.GetComponent<Mover>();
      Rotator r = ioHammer.APCI.gameObject.AddComponent<Rotator>();
      Mover mc = Level.Instance.FindLI("CHOCK").GetComponent<Mover>();

      // Swing endpoints in the local space of ALBG, to which the hammer is reparented next; each
      // strike goes from hpstart and hrstart to hpend and hrend.
      Vector3 hpstart = new Vector3(1747.0f, -999.0f);
      Vector3 hpend = new Vector3(1699.0f, -1027.0f);
      float hrstart = 185.6f;
      float hrend = 144.5f;

      ioHammer.APCI.SetParent(Level.Instance.ALBG.transform);
      ioHammer.APCI.localPosition = hpstart;
      r.SetRotation(hrstart);
      yield return new WaitForSeconds(1.0f);

      PlaySfx(SND.SFX_L36_USEHAMMER);
      // Each strike moves and rotates linearly over SWINGDUR (0.2 s) and returns on an exponential
      // curve over 1.5 times that (0.3 s), then pauses 0.2 s. The third strike has no return
      // because the hammer is removed right after.
      mh.MoveTo(hpend, SWINGDUR, Mover.MoveMode.MM_LINEAR, SAEB.SAEB_STOP, 0.0f);
      r.RotateTo(hrend, SWINGDUR, Rotator.RotMode.RM_LINEAR, SAEB.SAEB_STOP);
      while (mh.moving == true || r.rotating == true) {
        yield return null;
      }
      mh.MoveTo(hpstart, SWINGDUR * 1.5f, Mover.MoveMode.MM_EXP, SAEB.SAEB_STOP, 0.0f);
      r.RotateTo(hrstart, SWINGDUR * 1.5f, Rotator.RotMode.RM_EXP, SAEB.SAEB_STOP);
      while (mh.moving == true || r.rotating == true) {
        yield return null;
      }
      yield return new WaitForSeconds(0.2f);

      mh.MoveTo(hpend, SWINGDUR, Mover.MoveMode.MM_LINEAR, SAEB.SAEB_STOP, 0.0f);
      r.RotateTo(hrend, SWINGDUR, Rotator.RotMode.RM_LINEAR, SAEB.SAEB_STOP);
      while (mh.moving == true || r.rotating == true) {
        yield return null;
      }
      mh.MoveTo(hpstart, SWINGDUR * 1.5f, Mover.MoveMode.MM_EXP, SAEB.SAEB_STOP, 0.0f);
      r.RotateTo(hrstart, SWINGDUR * 1.5f, Rotator.RotMode.RM_EXP, SAEB.SAEB_STOP);
      while (mh.moving == true || r.rotating == true) {
        yield return null;
      }
      yield return new WaitForSeconds(0.2f);

      mh.MoveTo(hpend, SWINGDUR, Mover.MoveMode.MM_LINEAR, SAEB.SAEB_STOP, 0.0f);
      r.RotateTo(hrend, SWINGDUR, Rotator.RotMode.RM_LINEAR, SAEB.SAEB_STOP);
      while (mh.moving == true || r.rotating == true) {
        yield return null;
      }
      // The APCI goes back under its own inventory object at CONSTS.APCIORG before RemoveIO runs.
      ioHammer.APCI.SetParent(ioHammer.transform);
      ioHammer.APCI.localPosition = CONSTS.APCIORG;
      RemoveIO("HAMMER");

      // The chock slides 300 units left. At 0.3 s, while it is still moving, a 0.2 s fade starts,
      // and 1.2 s after that the barrel starts.
      mc.MoveBy(new Vector3(-300.0f, 0.0f), 0.5f, Mover.MoveMode.MM_EXP, SAEB.SAEB_STOP, 0.0f);
      yield return new WaitForSeconds(0.3f);

      FadeOutLI("CHOCK", 0.2f);
      yield return new WaitForSeconds(1.2f);

      Mover mb = Level.Instance.FindLI("BARREL").GetComponent<Mover>();
      Rotator rb = Level.Instance.FindLI("BARREL").GetComponent<Rotator>();

      mb.MoveTo(new Vector3(1405.0f, -956.0f), 0.5f, Mover.MoveMode.MM_EXP, SAEB.SAEB_STOP, 0.0f);
      rb.RotateTo(50.0f, 0.5f, Rotator.RotMode.RM_EXP, SAEB.SAEB_STOP);
      PlaySfx(SND.SFX_L36_BARRELROLLING);
      while (mb.moving == true || rb.rotating == true) {
        yield return null;
      }
      // The BARREL image is swapped for the Barrel animation, which travels linearly for 3 s and
      // is then disabled in favour of BARREL2.
      DeactivateLI("BARREL");

      LocAnim laBarrel = Level.Instance.LAs["Barrel"];
      mb = laBarrel.GetComponent<Mover>();
      laBarrel.Play();
      mb.MoveTo(new Vector3(474.0f, -888.0f), 3.0f, Mover.MoveMode.MM_LINEAR, SAEB.SAEB_STOP, 0.0f);
      while (mb.moving == true) {
        yield return null;
      }
      laBarrel.Disable();
      mb = Level.Instance.FindLI("BARREL2").GetComponent<Mover>();
      rb = Level.Instance.FindLI("BARREL2").GetComponent<Rotator>();
      ActivateLI("BARREL2");
      // BARREL2 moves between two points and rotates from -51 to 0 over 0.5 s on smoothstep
      // curves; the chock LD is turned off only after a further 1.1 s.
      mb.Move(new Vector3(512.0f, -826.0f), new Vector3(307.0f, -865.0f), 0.5f, Mover.MoveMode.MM_SMOOTHSTEP, SAEB.SAEB_STOP, 0.0f);
      rb.Rotate(-51.0f, 0.0f, 0.5f, Rotator.RotMode.RM_SMOOTHSTEP, SAEB.SAEB_STOP, 0.0f);
      while (mb.moving == true || rb.rotating == true) {
        yield return null;
      }
      yield return new WaitForSeconds(1.1f);

      DeactivateLD("CHOCK");
      Level.Instance.DecSaveBlockCnt();
      BlockUI(false);
    }

    /// <summary>
    /// Outcome depends on whether BARREL2 is active, and the hammer action activates it. On success
    /// the ladder goes up as LADDER2 and the level completes. This branch never raises the save
    /// counter.
    /// </summary>
    static IEnumerable Action_C4_L06_LADDER_WALL() {
      BlockUI(true);
      PlaySfx(SND.SFX_L36_USELADDER);
      Fader f;
      if (Level.Instance.IsActiveLI("BARREL2") == true) {
        RemoveIO("LADDER", 0.1f);
        FadeInLI("LADDER2", 0.1f);
        f = Level.Instance.FindLI("LADDER2").fader;
        // Waits on LADDER2's own Fader, since that image is being faded in.
        while (Level.Instance.IsActiveIO("LADDER") == true || f.fading == true) {
          yield return null;
        }

        yield return new WaitForSeconds(1.5f);
        Level.Instance.LevelCompleted(true);
      } else {
        // Without the barrel, the LADDER item is disabled, LADDER1 is shown, and the LOWLADDER
        // message plays. After the message closes the item is enabled again and sent home, and
        // LADDER1 fades out.
        Level.Instance.IncSaveBlockCnt();
        Level.Instance.Inv["LADDER"].Disable();
        FadeInLI("LADDER1", 0.1f);
        yield return new WaitForSeconds(1.0f);

        Level.Instance.ShowMsg("LOWLADDER", "Mortimer", MSGEXP.MSGE_SAD);
        // One frame passes before msg.showing is polled, so the first check runs after the frame
        // in which ShowMsg was called.
        yield return null;
        while (Level.Instance.msg.showing == true) {
          yield return null;
        }
        Level.Instance.Inv["LADDER"].Enable();

        AIOGoHome(0.2f);
        FadeOutLI("LADDER1", 0.1f);
        while (Level.Instance.IsActiveLI("LADDER1") == true) {
          yield return null;
        }
        Level.Instance.DecSaveBlockCnt();
        BlockUI(false);
      }
    }

    /// <summary>
    /// Same flow as the torch combination, producing LADDER from ROPE and WOOD.
    /// </summary>
    public static IEnumerator SpecialAction_C4_L06_ASSEMBLELADDER() {
      Level.Instance.IncSaveBlockCnt();

      BlockUI(true);
      yield return new WaitForSeconds(1.0f);

      yield return Level.Instance.StartCoroutine(CombineInvObjs("LADDER", new string[] { "ROPE", "WOOD" }));

      BlockUI(false);
      Level.Instance.DecSaveBlockCnt();
      Level.Instance.collectioninprogress = false;
    }

    /// <summary>
    /// After the DRAWING message closes, the item's APCI is reparented to ALBG, keeping its world
    /// position, and reset to unit scale. It moves for 1.5 s, then goes back to its own inventory
    /// object before being removed.
    /// </summary>
    public static IEnumerator SpecialAction_C4_L07_DRAWINGCOLLECTED() {
      Level.Instance.IncSaveBlockCnt();

      BlockUI(true);
      yield return new WaitForSeconds(1.0f);
      Level.Instance.ShowMsg("DRAWING", "Mortimer", MSGEXP.MSGE_THINK, "OldDrawing");
      while (Level.Instance.msg.showing == true) {
        yield return null;
      }
      yield return new WaitForSeconds(0.5f);

      InvObj ioDrawing = Level.Instance.Inv["DRAWING"];
      ioDrawing.APCI.SetParent(Level.Instance.ALBG.transform, true);
      ioDrawing.APCI.localScale = CONSTS.SCALEONE;
      Mover m = ioDrawing.APCI.GetComponent<Mover>();
      LocImg liPaperOnBarrel = Level.Instance.FindLI("PAPERONBARREL");

      // The target is the PAPERONBARREL image's local position plus the centre of its sprite
      // bounds, so the drawing aims at the sprite's middle rather than its pivot.
      m.MoveTo(liPaperOnBarrel.transform.localPosition + liPaperOnBarrel.sr.sprite.bounds.center, 1.5f, Mover.MoveMode.MM_SMOOTHSTEP, SAEB.SAEB_STOP);
      while (m.moving == true) {
        yield return null;
      }
      ioDrawing.APCI.SetParent(ioDrawing.transform, true);

      RemoveIO("DRAWING");
      FadeInLI("PAPERONBARREL");
      // After the paper image fades in, the ZPAPER LD is switched on; 1 s later the PAPER zoom
      // opens and ActivateSP runs before input is released.
      ActivateLD("ZPAPER");

      yield return new WaitForSeconds(1.0f);

      Level.Instance.ShowZoom("PAPER");
      Level.Instance.ActivateSP();
      BlockUI(false);
      Level.Instance.DecSaveBlockCnt();
      Level.Instance.collectioninprogress = false;
    }

    /// <summary>
    /// Ends level 8 after zooming out. Input stays blocked and the save counter is never touched.
    /// </summary>
    public static IEnumerator SpecialAction_C4_L08_ITEMSCOLLECTED() {
      BlockUI(true);
      Level.Instance.ZoomOut();

      yield return new WaitForSeconds(1.5f);

      Level.Instance.LevelCompleted(true);
    }

    /// <summary>
    /// Clears the bushes in the BUSHES zoom with three machete swings. The SHOVEL piece is
    /// activated but set transparent first, and each swing lowers the bush mask by a third while
    /// raising the piece by the same step.
    /// </summary>
    static IEnumerable Action_C4_L09_MACHETE_BUSHES() {
      BlockUI(true);
      Level.Instance.IncSaveBlockCnt();

      Zoom z = Level.Instance.Zooms["BUSHES"];
      Vector3 scale = CONSTS.SCALEONE * 1.0f;
      Vector3 pos0 = new Vector3(735.0f, -568.0f);
      Vector3 pos1 = new Vector3(556.0f, -555.0f);
      Transform apciMachete = Level.Instance.Inv["MACHETE"].APCI;
      Mover mMachete = apciMachete.GetComponent<Mover>();
      Rotator rMachete = apciMachete.gameObject.AddComponent<Rotator>();

      Fader fLI = z.FindLI("BUSHESMASK").fader;

      float rot0 = -105;
      float rot1 = 20;

      apciMachete.SetParent(z.transform);
      apciMachete.transform.localScale = scale;
      apciMachete.localPosition = pos0;
      rMachete.SetRotation(rot0);
      ParticleSystem psLeaves = GameObject.Find("PS_Leaves").GetComponent<ParticleSystem>();

      PieceHidden pch = z.FindPCH("SHOVEL", 0);
      pch.gameObject.SetActive(true);
      Fader fPCH = pch.gameObject.AddComponent<Fader>();
      fPCH.SetTransparent();

      yield return new WaitForSeconds(0.5f);
      for (int i = 0; i < 3; i++) {
        apciMachete.localPosition = pos0;
        rMachete.SetRotation(rot0);
        yield return new WaitForSeconds(0.7f);
        PlaySfx(SND.SFX_L39_USEMACHETE);
        mMachete.MoveTo(pos1, 0.3f, Mover.MoveMode.MM_SIN, SAEB.SAEB_STOP);
        rMachete.Rotate(rot0, rot1, 0.2f, Rotator.RotMode.RM_EXP, SAEB.SAEB_STOP);
        yield return new WaitForSeconds(0.1f);
        psLeaves.Play();
        // Example: for i = 0 the mask goes from 1 to 2/3 and the piece from 0 to 1/3. For i = 2
        // the mask goes from 1/3 to 0 and the piece from 2/3 to 1, so after three swings the piece
        // is fully shown.
        float fs = (3 - i) * (1.0f / 3.0f);
        float fd = (3 - i - 1) * (1.0f / 3.0f);
        fLI.Fade(fs, fd, 0.2f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP);
        fPCH.Fade(1.0f - fs, 1.0f - fd, 0.2f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP);

        // Only the mover is awaited. The 0.2 s rotation ends before it, and the fades, started 0.1
        // s in, end with it.
        while (mMachete.moving == true) {
          yield return null;
        }
        yield return new WaitForSeconds(0.3f);
      }

      // After the last swing the machete leaves the inventory and the mask is switched off; the
      // BUSHES LD is turned off once the item is gone.
      RemoveIO("MACHETE");
      z.DeactivateLI("BUSHESMASK");

      while (Level.Instance.IsActiveIO("MACHETE") == true) {
        yield return null;
      }

      z.DeactivateLD("BUSHES");
      Level.Instance.DecSaveBlockCnt();
      BlockUI(false);
    }

    /// <summary>
    /// Digs up the treasure with three strokes. Each is a 0.4 s push to pos1 and a 0.2 s flick to
    /// pos2 while turning to 52, with a sand burst and a one-third fade of SANDHOLEMASK, the same
    /// arithmetic as the machete. The level completes 2 s after the TREASURE LD is turned off, with
    /// no save block at any point.
    /// </summary>
    static IEnumerable Action_C4_L09_SHOVEL_TREASURE() {
      BlockUI(true);

      Vector3 scale = CONSTS.SCALEONE * 0.7f;
      Vector3 pos0 = new Vector3(1059.0f, -975.0f);
      Vector3 pos1 = new Vector3(1082.0f, -1005.0f);
      Vector3 pos2 = new Vector3(1162.0f, -997.0f);
      Transform apciShovel = Level.Instance.Inv["SHOVEL"].APCI;
      Mover mShovel = apciShovel.GetComponent<Mover>();
      Rotator rShovel = apciShovel.gameObject.AddComponent<Rotator>();
      Fader fLI = Level.Instance.FindLI("SANDHOLEMASK").fader;

      float rot = 52;

      apciShovel.SetParent(Level.Instance.ALBG.transform);
      apciShovel.transform.localScale = scale;
      apciShovel.localPosition = pos0;
      ParticleSystem psSandCloud = GameObject.Find("PS_SANDCLOUD").GetComponent<ParticleSystem>();
      // The sand cloud is reparented onto the shovel at a fixed local offset, so each burst starts
      // at the same spot relative to the moving shovel.
      psSandCloud.transform.SetParent(apciShovel, false);
      psSandCloud.transform.localPosition = new Vector3(65.0f, -80.0f);

      yield return new WaitForSeconds(0.2f);

      // The flag makes the shovel sound start on the first stroke only, not on each of the three.
      bool sfxplaying = false;
      for (int i = 0; i < 3; i++) {
        apciShovel.localPosition = pos0;
        // Each stroke resets the position and clears the rotation left by the previous flick.
        apciShovel.localEulerAngles = Vector3.zero;
        yield return new WaitForSeconds(0.7f);
        if (sfxplaying == false) {
          PlaySfx(SND.SFX_L39_USESHOVEL);
          sfxplaying = true;
        }
        mShovel.MoveTo(pos1, 0.4f, Mover.MoveMode.MM_SIN, SAEB.SAEB_STOP);
        while (mShovel.moving == true) {
          yield return null;
        }
        mShovel.MoveTo(pos2, 0.2f, Mover.MoveMode.MM_EXP, SAEB.SAEB_STOP);
        rShovel.RotateTo(rot, 0.2f, Rotator.RotMode.RM_EXP, SAEB.SAEB_STOP);
        psSandCloud.Play();
        fLI.Fade((3 - i) * (1.0f / 3.0f), (3 - i - 1) * (1.0f / 3.0f), 0.2f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP);

        while (mShovel.moving == true) {
          yield return null;
        }
        yield return new WaitForSeconds(0.3f);
      }

      RemoveIO("SHOVEL");
      DeactivateLI("SANDHOLEMASK");

      while (Level.Instance.IsActiveIO("SHOVEL") == true) {
        yield return null;
      }

      DeactivateLD("TREASURE");

      yield return new WaitForSeconds(2.0f);

      Level.Instance.LevelCompleted(true);
    }

    /// <summary>
    /// Places mirror m in the LIGHTHOUSE zoom. place is a name prefix, so "LEFT" gives
    /// LEFTMIRRORPOSITION_0 to _2, the names the optics check tests.
    /// </summary>
    static IEnumerable Action_C4_L09_MIRROR_MIRRORPLACE(int m, string place) {
      BlockUI(true);
      Zoom z = Level.Instance.Zooms["LIGHTHOUSE"];
      string ioname = "MIRROR" + m.ToString();
      string liname = place + "MIRRORPOSITION_0";
      string libase = place + "MIRRORPOSITION_";

      bool oktoplace = true;
      // If any of the place's three position images is already active, the place is taken. The
      // item then goes home and input is released, with no save block taken.
      for (int a = 0; a <= 2; a++) {
        if (z.IsActiveLI(libase + a.ToString()) == true) {
          oktoplace = false;
          break;
        }
      }
      if (oktoplace == false) {
        AIOGoHome(0.2f);
        BlockUI(false);
      } else {
        Level.Instance.IncSaveBlockCnt();
        // The fader is fetched before the fade starts so the loop can wait on it; a new mirror
        // always enters at position 0.
        Fader f = z.FindLI(liname).fader;
        PlaySfx(SND.SFX_L39_MG_USEGLASSOBJECTS);
        RemoveIO(ioname);
        z.FadeOutLI(place + "MIRROREMPTY");
        z.FadeInLI(liname);
        while (Level.Instance.IsActiveIO(ioname) == true || f.fading == true) {
          yield return null;
        }

        Level.Instance.DecSaveBlockCnt();
        BlockUI(false);
      }
    }

    /// <summary>
    /// Same as placing a mirror, for the single lens slot and without the occupancy check.
    /// </summary>
    static IEnumerable Action_C4_L09_LENS_LENSPLACE() {
      BlockUI(true);
      Level.Instance.IncSaveBlockCnt();
      Zoom z = Level.Instance.Zooms["LIGHTHOUSE"];
      Fader f = z.FindLI("LENSPOSITION_0").fader;
      PlaySfx(SND.SFX_L39_MG_USEGLASSOBJECTS);
      RemoveIO("LENS");
      z.FadeOutLI("LENSEMPTY");
      z.FadeInLI("LENSPOSITION_0");
      while (Level.Instance.IsActiveIO("LENS") == true || f.fading == true) {
        yield return null;
      }

      Level.Instance.DecSaveBlockCnt();
      BlockUI(false);
    }

    /// <summary>
    /// Steps optic oname through its three positions (0 to 1, 1 to 2, 2 back to 0) by fading in the
    /// next image and fading out the current one. The code expects exactly one of the three to be
    /// active, and it polls until the old image is gone.
    /// </summary>
    public static IEnumerator SpecialAction_C4_L09_MoveOptics(string oname) {
      BlockUI(true);
      Level.Instance.IncSaveBlockCnt();
      Zoom z = Level.Instance.Zooms["LIGHTHOUSE"];
      int curind = -1;
      PlaySfx(SND.SFX_L39_MG_ROTATINGFRAMES);
      if (z.IsActiveLI(oname + "POSITION_0") == true) {
        curind = 0;
        z.FadeInLI(oname + "POSITION_1");
      } else if (z.IsActiveLI(oname + "POSITION_1") == true) {
        curind = 1;
        z.FadeInLI(oname + "POSITION_2");
      } else if (z.IsActiveLI(oname + "POSITION_2") == true) {
        curind = 2;
        z.FadeInLI(oname + "POSITION_0");
      }
      string curname = oname + "POSITION_" + curind.ToString();
      z.FadeOutLI(curname);
      while (z.IsActiveLI(curname) == true) {
        yield return null;
      }

      // The solved state is left mirror at 2, lens at 1 and right mirror at 2. For example, with
      // the lens at 0 and both mirrors already at 2, one call for the lens solves it. The beam
      // then fades in both in the zoom and in the scene, the zoom closes, ZLIGHTHOUSE is turned
      // off and TREASURE switched on.
      if (z.IsActiveLI("LEFTMIRRORPOSITION_2") && z.IsActiveLI("LENSPOSITION_1") && z.IsActiveLI("RIGHTMIRRORPOSITION_2")) {
        yield return new WaitForSeconds(1.0f);

        z.FadeInLI("BEAMMAIN");
        FadeInLI("BEAM");

        yield return new WaitForSeconds(1.5f);

        Level.Instance.HideActiveZoom();

        DeactivateLD("ZLIGHTHOUSE");
        ActivateLD("TREASURE");
      }

      // Both paths release the save block and input, the solved one only after the beam sequence.
      Level.Instance.DecSaveBlockCnt();
      BlockUI(false);
    }

    #endregion
  }
}
