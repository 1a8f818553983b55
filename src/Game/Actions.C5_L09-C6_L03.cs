/*
 * Runs the item-use actions and tap minigames for the tea party level and the chapter 6 levels
 * that follow, each written as a coroutine iterator. Action_ methods handle one inventory item
 * dropped on one scene target. SpecialAction_ methods are started from outside, for example once
 * per tap by a tapper. Most interactive paths raise BlockUI and the save-block counter at the
 * start and lower both on the way out. Used items are taken away with RemoveIO, and the code waits
 * on IsActiveIO before it cleans up; new items are made with CreateIO and flown to the inventory
 * with NewIOGoHome. Shared state lives in Level.Instance (zooms, inventory, scene images and
 * targets, int params) and on tapper components, whose TapsRemaining and busy fields pace each
 * minigame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Facebook.Unity;

namespace Game {
  public static partial class Actions {

    ////////////////////////////////////////////////////////////////////////////
    // CHAPTER 5: THE TEA PARTY

    private static IEnumerable Action_C5_L09_TEASTRAINER_STRAINERPLACE() {
      // Puts the strainer on the teapot: the inventory strainer fades out while the TEAPOTSTRAINER
      // image fades in. The STRAINERPLACE target is removed only after RemoveIO has finished, so
      // the counter and the UI block cover the whole swap.
      Level.Instance.IncSaveBlockCnt();
      BlockUI(true);
      RemoveIO("TEASTRAINER", 0.1f);
      Zoom z = Level.Instance.Zooms["TEAPARTY"];
      z.FadeInLI("TEAPOTSTRAINER", 0.1f);
      while (Level.Instance.IsActiveIO("TEASTRAINER")) yield return null;
      z.DeactivateLD("STRAINERPLACE");
      Level.Instance.DecSaveBlockCnt();
      BlockUI(false);
    }

    private static IEnumerable Action_C5_L09_KNIFE_BOARD() {
      Zoom z = Level.Instance.Zooms["TEAPARTY"];
      // Knife on board only works once TEALEAVES_0 is showing; otherwise the dragged knife goes
      // back to the inventory.
      if (!z.IsActiveLI("TEALEAVES_0")) {
        AIOGoHome(0.2f);
        yield return null;
      }
      else {
        // Hands control to the chop minigame. The inventory knife returns home with its pickup
        // disabled, and the ChopperTap's scene knife appears at this position, which matches
        // KNIFEBEGIN in SpecialAction_C5_L09_DoChop.
        Vector3 KNIFEPLACEPOS = new Vector3(438f, -488f);
        InvObj ioKnife = Level.Instance.Inv["KNIFE"];
        ioKnife.APCIGoHome(0.2f);
        ioKnife.DisablePCIs();
        ChopperTap ct = z.GetComponent<ChopperTap>();
        Mover mKnife = ct.mKnife;
        mKnife.gameObject.SetActive(true);
        mKnife.transform.localPosition = KNIFEPLACEPOS;
        Tapper t = ct.tapper;
        t.Enable();
        // Clearing busy readies the tapper for its first tap; DoChop clears it again after each
        // chop that is not the last.
        t.busy = false;
      }
    }
    
    public static IEnumerator SpecialAction_C5_L09_DoChop(Tapper t) {
      // Handles one chop per call: the knife strikes down and back, TapsRemaining drops by one,
      // and the three leaf layers cross-fade according to how many taps are left.
      Vector3 KNIFEBEGIN = new Vector3(438f, -488f);
      Vector3 KNIFEEND = new Vector3(438f, -580f);
      float MOVEDUR = 0.1f;
      BlockUI(true);
      Zoom z = Level.Instance.Zooms["TEAPARTY"];
      Fader ftl0 = z.FindLI("TEALEAVES_0").fader;
      Fader ftl1 = z.FindLI("TEALEAVES_1").fader;
      Fader ftl2 = z.FindLI("TEALEAVES_2").fader;
      Mover mKnife = z.GetComponent<ChopperTap>().mKnife;
      Tapper tp = z.GetComponent<ChopperTap>().tapper;
      PlaySfx(SND.SFX_L49_MG_USEKNIFE);
      mKnife.MoveTo(KNIFEEND, MOVEDUR, Mover.MoveMode.MM_LINEAR);
      while (mKnife.moving) yield return null;
      tp.TapsRemaining--;
      // Splits the taps into thirds. With TapsRequired 6, third is 2. TEALEAVES_0 fades over the
      // first third: (5-4)/2 = 0.5 after one tap, and 0 from three left on. TEALEAVES_1 peaks at
      // the midpoint: 1 - |3-5|/3 = 1/3 after one tap, 1 at three left, 0 at none. TEALEAVES_2
      // rises over the last third: 1 - 1/2 = 0.5 at one left, 1 at none.
      float third = (float)tp.TapsRequired/3f;
      float opc = (tp.TapsRemaining-2f*third)/third;
      // Clamping holds each linear ramp at 0 or 1 outside its own third.
      opc = Mathf.Clamp01(opc);
      ftl0.SetAlphas(opc);
      opc = 1f - Mathf.Abs((float)tp.TapsRequired/2f-tp.TapsRemaining)/((float)tp.TapsRequired/2f);
      opc = Mathf.Clamp01(opc);
      ftl1.gameObject.SetActive(true);
      ftl1.SetAlphas(opc);
      opc = 1f - (float)tp.TapsRemaining/third;
      opc = Mathf.Clamp01(opc);
      ftl2.gameObject.SetActive(true);
      ftl2.SetAlphas(opc);
      mKnife.MoveTo(KNIFEBEGIN, MOVEDUR, Mover.MoveMode.MM_LINEAR);
      while (mKnife.moving) yield return null;
      if (tp.TapsRemaining == 0) {  // chop done
        // Final chop. The tapper is disabled and both knives are removed. After 1.5 seconds the
        // three leaf layers give way to a new CHOPPEDLEAVES inventory item that starts on the
        // board.
        tp.Disable();
        RemoveIO("KNIFE", 0.5f);
        mKnife.gameObject.SetActive(false);
        yield return new WaitForSeconds(1.5f);
        z.DeactivateLI("TEALEAVES_0");
        z.DeactivateLI("TEALEAVES_1");
        z.DeactivateLI("TEALEAVES_2"); 
        DeactivateLI("LEAVES");
        Vector3 tpos = z.FindLD("BOARD").transform.position;
        IOToFind iotfChoppedLeaves = Level.Instance.InvTF["CHOPPEDLEAVES"];
        // The IOToFind object is switched on only around CreateIO and switched off again.
        // RecalcPositionsIO runs before targetPos is read for the new item.
        iotfChoppedLeaves.gameObject.SetActive(true);
        Level.Instance.CreateIO(iotfChoppedLeaves);
        iotfChoppedLeaves.gameObject.SetActive(false);
        Level.Instance.RecalcPositionsIO();
        InvObj ioChoppedLeaves = Level.Instance.Inv["CHOPPEDLEAVES"];
        ioChoppedLeaves.transform.localPosition = ioChoppedLeaves.targetPos;
        ioChoppedLeaves.faderBG.SetTransparent();
        // The pickup image is set back onto the board position on every frame until the item's
        // phase drops to -1 or below, so it stays over the board while those phases run. Only then
        // does NewIOGoHome fly it to the inventory.
        ioChoppedLeaves.APCI.transform.position = tpos;
        yield return null;
        ioChoppedLeaves.APCI.transform.position = tpos;
        while (ioChoppedLeaves.phase > -1) {
          yield return null;
          ioChoppedLeaves.APCI.transform.position = tpos;
        }
        Mover mover = ioChoppedLeaves.APCI.gameObject.GetComponent<Mover>();
        NewIOGoHome(ioChoppedLeaves);
        while (mover.moving) yield return null;
        // The board target is removed only after the new item has landed.
        z.DeactivateLD("BOARD");
        Level.Instance.IncSaveBlockCnt();
        Level.Instance.DecSaveBlockCnt();
      }
      else {
        // More taps are needed, so the tapper is freed for the next one.
        tp.busy = false;
      }
      BlockUI(false);
    }

    public static IEnumerator SpecialAction_C5_L09_PourTeaFromKettle() {
      // Pours from the kettle. The MUG image is shown tilted and scaled at a fixed pose beside the
      // pouring stream. After the pour, the mug and the strainer fade out, and MUGDONE gives way
      // to TEAPOT as the active target.
      BlockUI(true);
      Level.Instance.IncSaveBlockCnt();
      Zoom z = Level.Instance.Zooms["TEAPARTY"];
      z.DeactivateLI("MUGTEA");
      z.FadeInLI("MUG", 0.3f);
      z.FadeInLI("MUGPOURINGTEA", 0.8f);
      PlaySfx(SND.SFX_L49_MG_MUGFULL);
      LocImg liKettle = z.FindLI("MUG");
      liKettle.transform.localPosition = new Vector3(775f, 160f);
      liKettle.transform.localEulerAngles = new Vector3(0f, 0f, -71f);
      liKettle.transform.localScale = CONSTS.SCALEONE * 0.8f;
      yield return new WaitForSeconds(1.8f);
      z.FadeOutLI("MUGPOURINGTEA", 0.3f);
      yield return new WaitForSeconds(0.8f);
      z.FadeOutLI("MUG", 0.3f);
      z.FadeOutLI("TEAPOTSTRAINER", 0.3f);
      yield return new WaitForSeconds(0.5f);
      z.DeactivateLD("MUGDONE");
      z.ActivateLD("TEAPOT");
      DeactivateLI("MUG");
      Level.Instance.DecSaveBlockCnt();
      BlockUI(false);
    }

    public static IEnumerator SpecialAction_C5_L09_PourTeaFromTeaPot() {
      // Final pour of the level. The teapot is tilted over the right cup, slid to the left cup for
      // a second pour, then faded out; the level completes 2.5 seconds later.
      BlockUI(true);
      Zoom z = Level.Instance.Zooms["TEAPARTY"];
      z.FadeOutLI("TEAPOTSHADOW", 0.2f);
      z.FadeInLI("TEAPOTPOURINGTEA", 0.8f);
      PlaySfx(SND.SFX_L49_MG_MUGFULL);
      LocImg liTeaPot = z.FindLI("TEAPOT");
      liTeaPot.transform.localPosition = new Vector3(494f, -105f);
      liTeaPot.transform.localEulerAngles = new Vector3(0f, 0f, 60.5f);
      liTeaPot.transform.localScale = CONSTS.SCALEONE * 0.9f;
      yield return new WaitForSeconds(1f);
      z.FadeInLI("RIGHTCUPTEA", 0.8f);
      yield return new WaitForSeconds(0.8f);
      z.FadeOutLI("TEAPOTPOURINGTEA", 0.3f);
      yield return new WaitForSeconds(0.8f);
      Mover m = liTeaPot.GetComponent<Mover>();
      // Moves the tilted pot to the second pour spot; the stream fades in again only once the move
      // has stopped.
      m.MoveTo(new Vector3(269f, -112f), 0.8f, Mover.MoveMode.MM_SMOOTHSTEP);
      while (m.moving) yield return null;
      z.FadeInLI("TEAPOTPOURINGTEA", 0.8f);
      yield return new WaitForSeconds(1f);
      z.FadeInLI("LEFTCUPTEA", 0.8f);
      yield return new WaitForSeconds(0.8f);
      z.FadeOutLI("TEAPOTPOURINGTEA", 0.3f);
      yield return new WaitForSeconds(0.5f);
      z.FadeOutLI("TEAPOT", 0.5f);
      yield return new WaitForSeconds(2.5f);
      Level.Instance.LevelCompleted(true);
    }

    ////////////////////////////////////////////////////////////////////////////
    // CHAPTER 6: THE BROOMSTICK

    private static IEnumerable Action_C6_L01_BLUNTSHEARS_BUSHES() {
      // Blunt shears on the bushes only send the item home and show the BLUNTSHEARSBUSHES line for
      // 3 seconds; the other refusals below follow the same pattern.
      AIOGoHome(0.2f);
      Level.Instance.ShowMsg("BLUNTSHEARSBUSHES", "Kate", MSGEXP.MSGE_SAD, string.Empty, 3f);
      yield return null;
    }

    private static IEnumerable Action_C6_L01_BLUNTSHEARS_DRYSTONEWHEEL() {
      AIOGoHome(0.2f);
      Level.Instance.ShowMsg("BLUNTSHEARSDRYSTONEWHEEL", "Kate", MSGEXP.MSGE_SAD, string.Empty, 3f);
      yield return null;
    }

    private static IEnumerable Action_C6_L01_EMPTYBUCKET_STUCKWATERPUMP() {
      AIOGoHome(0.2f);
      Level.Instance.ShowMsg("STUCKWATERPUMPINFO", "Kate", MSGEXP.MSGE_SAD, string.Empty, 3f);
      yield return null;
    }

    private static IEnumerable Action_C6_L01_ROCK_OILLAMP() {
      // Throws the rock at the oil lamp. The rock's pickup image arcs to the lamp while shrinking
      // and spinning, then drops a little further before it is removed.
      BlockUI(true);
      Level.Instance.IncSaveBlockCnt();
      LocImg liOilLamp = Level.Instance.FindLI("OILLAMP");
      InvObj ioRock = Level.Instance.Inv["ROCK"];
      Mover mRock = ioRock.APCI.GetComponent<Mover>();
      // A Scaler and a Rotator are added on each run, while the Mover is taken from the components
      // already on the pickup.
      Scaler sRock = ioRock.APCI.gameObject.AddComponent<Scaler>();
      Rotator rRock = ioRock.APCI.gameObject.AddComponent<Rotator>();
      // SetParent with true keeps the rock where it is on screen while it moves under ALBG.
      ioRock.APCI.SetParent(Level.Instance.ALBG.transform, true);
      mRock.Move(new Vector3(848f, -1474f), new Vector3(1290f, -29f), 1f, Mover.MoveMode.MM_SIN);
      sRock.Scale(CONSTS.SCALEONE * 1f, CONSTS.SCALEONE * 0.3f, 1.3f);
      rRock.RotateBy(-270f, 1.3f, Rotator.RotMode.RM_LINEAR);
      PlaySfx(SND.SFX_L51_USEROCK);
      while (mRock.moving) yield return null;
      mRock.MoveBy(new Vector3(16f, -82f), 0.3f, Mover.MoveMode.MM_INVCOS);
      while (mRock.moving) yield return null;
      // Returns the pickup to its inventory object before RemoveIO handles it.
      ioRock.APCI.SetParent(ioRock.transform);
      RemoveIO("ROCK", 0.05f);
      yield return new WaitForSeconds(0.1f);
      Mover m = liOilLamp.GetComponent<Mover>();
      // The lamp falls 268 units with an exponential ease, and the broken-lamp swap happens the
      // moment the fall ends.
      m.MoveBy(new Vector3(0, -268f), 0.7f, Mover.MoveMode.MM_EXP);
      while (m.moving) yield return null;
      ActivateLI("OILLAMPBROKEN");  // Important - spawn immediately
      DeactivateLI("OILLAMP");  // Important - despawn immediately
      yield return new WaitForSeconds(1.2f);
      DeactivateLI("OILLAMPBROKEN");
      // The lamp turns into an inventory item that starts at the lamp's centre and flies home; the
      // OILLAMP target is removed after it lands.
      IOToFind iotfOilLamp = Level.Instance.InvTF["OILLAMP"];
      Level.Instance.CreateIO(iotfOilLamp);
      Level.Instance.RecalcPositionsIO();
      InvObj ioOilLamp = Level.Instance.Inv["OILLAMP"];
      ioOilLamp.transform.localPosition = ioOilLamp.targetPos;
      ioOilLamp.APCI.transform.position = liOilLamp.GetCenter();
      Mover mover = ioOilLamp.APCI.gameObject.GetComponent<Mover>();
      NewIOGoHome(ioOilLamp);
      while (mover.moving) yield return null;
      DeactivateLD("OILLAMP");
      Level.Instance.DecSaveBlockCnt();
      BlockUI(false);
    }

    private static IEnumerable Action_C6_L01_OILLAMP_STUCKWATERPUMP() {
      // Oil on the stuck pump. The oil is removed, and one second later the Water animation plays
      // and fades in. STUCKWATERPUMP is replaced by the WATER target, and the action ends once the
      // oil item is gone.
      Level.Instance.IncSaveBlockCnt();
      BlockUI(true);
      RemoveIO("OILLAMP", 0.5f);
      PlaySfx(SND.SFX_L51_USEOILLAMP);
      yield return new WaitForSeconds(1f);
      LocAnim laWater = Level.Instance.LAs["Water"];
      laWater.Play(0f);
      laWater.fader.FadeIn(0.7f);
      DeactivateLD("STUCKWATERPUMP");
      ActivateLD("WATER");
      while (Level.Instance.IsActiveIO("OILLAMP")) yield return null;
      BlockUI(false);
      Level.Instance.DecSaveBlockCnt();
    }

    private static IEnumerable Action_C6_L01_EMPTYBUCKET_WATER() {
      // Fills the bucket. The empty bucket's pickup sits 88 units below the WATER target, and
      // after a second it is swapped for a new FULLBUCKET item that flies home from the same spot.
      BlockUI(true);
      Level.Instance.IncSaveBlockCnt();
      yield return null;
      InvObj ioEmptyBucket = Level.Instance.Inv["EMPTYBUCKET"];
      Vector3 tpos = Level.Instance.FindLD("WATER").transform.position + new Vector3(0f, -88f);
      ioEmptyBucket.APCI.position = tpos;
      PlaySfx(SND.SFX_L51_USEEMPTYBUCKET);
      yield return new WaitForSeconds(1f);
      IOToFind iotfFullBucket = Level.Instance.InvTF["FULLBUCKET"];
      Level.Instance.CreateIO(iotfFullBucket);
      // EMPTYBUCKET is removed right after FULLBUCKET is created, with no yield in between.
      RemoveIO("EMPTYBUCKET", 0.01f);
      InvObj ioFullBucket = Level.Instance.Inv["FULLBUCKET"];
      ioFullBucket.transform.localPosition = ioFullBucket.targetPos;
      ioFullBucket.APCI.transform.position = tpos;
      Mover mover = ioFullBucket.APCI.gameObject.GetComponent<Mover>();
      NewIOGoHome(ioFullBucket);
      while (mover.moving) yield return null;
      DeactivateLD("WATER");
      Level.Instance.DecSaveBlockCnt();
      BlockUI(false);
    }

    private static IEnumerable Action_C6_L01_FULLBUCKET_DRYSTONEWHEEL() {
      // Water on the dry stone wheel. This mirrors the pump action: the StoneWheel animation fades
      // in, and STONEWHEEL replaces DRYSTONEWHEEL.
      Level.Instance.IncSaveBlockCnt();
      BlockUI(true);
      RemoveIO("FULLBUCKET", 0.5f);
      PlaySfx(SND.SFX_L51_USEFULLBUCKET);
      yield return new WaitForSeconds(1f);
      LocAnim laStoneWheel = Level.Instance.LAs["StoneWheel"];
      laStoneWheel.Play(0f);
      laStoneWheel.fader.FadeIn(0.5f);
      DeactivateLD("DRYSTONEWHEEL");
      ActivateLD("STONEWHEEL");
      while (Level.Instance.IsActiveIO("FULLBUCKET")) yield return null;
      BlockUI(false);
      Level.Instance.DecSaveBlockCnt();
    }

    private static IEnumerable Action_C6_L01_BLUNTSHEARS_STONEWHEEL() {
      // Sharpens the shears on the wet wheel. The blunt shears sit at an offset on the wheel, and
      // the wheel animation fades out with SAEB_DEACTIVATE. A new SHEARS item then takes the place
      // of BLUNTSHEARS.
      BlockUI(true);
      Level.Instance.IncSaveBlockCnt();
      InvObj ioBluntShears = Level.Instance.Inv["BLUNTSHEARS"];
      Vector3 tpos = Level.Instance.FindLD("STONEWHEEL").transform.position + new Vector3(48f, -25f);
      ioBluntShears.APCI.position = tpos;
      PlaySfx(SND.SFX_L51_USEBLUNTSHEARS);
      yield return new WaitForSeconds(1f);
      LocAnim laStoneWheel = Level.Instance.LAs["StoneWheel"];
      laStoneWheel.fader.FadeOut(0.4f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_DEACTIVATE);
      IOToFind iotfShears = Level.Instance.InvTF["SHEARS"];
      Level.Instance.CreateIO(iotfShears);
      RemoveIO("BLUNTSHEARS", 0.01f);
      InvObj ioShears = Level.Instance.Inv["SHEARS"];
      ioShears.transform.localPosition = ioShears.targetPos;
      ioShears.APCI.transform.position = tpos;
      Mover mover = ioShears.APCI.gameObject.GetComponent<Mover>();
      NewIOGoHome(ioShears);
      while (mover.moving) yield return null;
      // The wheel animation and its target are cleared only after the new shears land.
      laStoneWheel.Disable();
      DeactivateLD("STONEWHEEL");
      Level.Instance.DecSaveBlockCnt();
      BlockUI(false);
    }

    private static IEnumerable Action_C6_L01_SHEARS_BUSHES(int bush) {
      // Starts trimming bush number bush. The Trimmer's TrimTap records the index; the shears
      // animation and the tapper move to that bush's ShearsPos and TapperPos slots; the tap count
      // is reset. The matching DecSaveBlockCnt comes from DoTrim's zero-tap branches, except the
      // one that completes the level.
      Level.Instance.IncSaveBlockCnt();
      TrimTap tt = GameObject.Find("Trimmer").GetComponent<TrimTap>();
      tt.ind = bush;
      InvObj ioShears = Level.Instance.Inv["SHEARS"];
      // The inventory shears lose their pickup until DoTrim re-enables it on the bush's last tap.
      ioShears.DisablePCIs();
      LocAnim laShears = Level.Instance.LAs["Shears"];
      laShears.gameObject.SetActive(true);
      laShears.sr.enabled = true;
      laShears.transform.position = tt.ShearsPos[bush].position;
      Tapper t = tt.tapper;
      t.sr.enabled = true;
      t.c2d.enabled = true;
      t.transform.position = tt.TapperPos[bush].position;
      t.TapsRemaining = t.TapsRequired;
      // Only the bush's drop target goes now; its image stays until DoTrim's last tap.
      DeactivateLD("BUSHES" + tt.ind.ToString());
      yield return null;
    }

    private static IEnumerable Action_C6_L01_BROOM_LEAVES(int ind) {
      // Sweeps leaf pile ind with two broom strokes while the pile image fades over 1.6 seconds,
      // then checks whether all sweeping is finished.
      Level.Instance.IncSaveBlockCnt();
      BlockUI(true);
      InvObj ioBroom = Level.Instance.Inv["BROOM"];
      ioBroom.APCI.position = Level.Instance.FindLD("LEAVES" + ind.ToString()).transform.position + new Vector3(0f, 70f);
      Rotator r = ioBroom.APCI.gameObject.AddComponent<Rotator>();
      FadeOutLI("LEAVES" + ind.ToString(), 1.6f);
      PlaySfx(SND.SFX_L51_USEBROOM);
      r.Rotate(0f, -90f, 0.4f, Rotator.RotMode.RM_LINEAR);
      while (r.rotating) yield return null;
      r.Rotate(-90f, 20f, 0.4f, Rotator.RotMode.RM_LINEAR);
      while (r.rotating) yield return null;
      PlaySfx(SND.SFX_L51_USEBROOM);
      r.Rotate(0f, -90f, 0.4f, Rotator.RotMode.RM_LINEAR);
      while (r.rotating) yield return null;
      r.Rotate(-90f, 20f, 0.4f, Rotator.RotMode.RM_LINEAR);
      while (r.rotating) yield return null;
      DeactivateLD("LEAVES" + ind.ToString());
      bool done = true;
      // Sweeping counts as done only when no LEAVES0..3 target is active and none of BUSHES1..3 is
      // still shown as an image. Bush 0 is not checked, because DoTrim gives bush 0 no leaves of
      // its own; bush 3 spawns both LEAVES0 and LEAVES3. For example, with BUSHES2 still on screen
      // the loop stops at a = 2 and the broom goes home.
      for (int a = 0; a < 4; a++) {
        string lname = "LEAVES" + a.ToString();
        if (a > 0) {
          if (Level.Instance.IsActiveLD(lname) || Level.Instance.IsActiveLI("BUSHES" + a.ToString())) {
            done = false;
            break;
          }
        }
        else {
          if (Level.Instance.IsActiveLD(lname)) {
            done = false;
            break;
          }
        }
      }
      // With sweeping done, the broom is removed; the level completes only if the shears are gone
      // as well.
      if (done) {
        RemoveIO("BROOM", 0.1f);
        while (Level.Instance.IsActiveIO("BROOM")) yield return null;
        if (!Level.Instance.IsActiveIO("SHEARS")) {
          yield return new WaitForSeconds(1.2f);
          Level.Instance.LevelCompleted(true);
        }
        else {
          Level.Instance.DecSaveBlockCnt();
          BlockUI(false);
        }
      }
      else {
        ioBroom.APCIGoHome(0.2f);
        Level.Instance.DecSaveBlockCnt();
        BlockUI(false);
      }
    }

    public static IEnumerator SpecialAction_C6_L01_DoTrim(TrimTap tt) {
      // Runs once per tap on a bush. The shears animation plays, TapsRemaining drops by one, and
      // the bush alpha follows remaining/required. With 3 taps required, the bush goes to 2/3,
      // then 1/3, then is hidden.
      BlockUI(true);
      Tapper t = tt.tapper;
      tt.laShears.Play(0f);
      PlaySfx(SND.SFX_L51_USESHEARS);
      yield return new WaitForSeconds(0.3f);
      t.TapsRemaining--;
      Fader fliBush = Level.Instance.FindLI("BUSHES" + tt.ind.ToString()).GetComponent<Fader>();
      Fader fliLeaves = Level.Instance.FindLI("LEAVES" + tt.ind.ToString()).GetComponent<Fader>();
      float opc = (float)t.TapsRemaining / (float)t.TapsRequired;
      fliBush.SetAlphas(opc);
      // At two and one taps left, the leaves appear at alpha 0.3 and 0.6. Bush 3 also brings up
      // LEAVES0, and bush 0 shows no leaves.
      if (t.TapsRemaining == 2) {
        if (tt.ind == 3) {
          ActivateLI("LEAVES0");
          Level.Instance.FindLI("LEAVES0").fader.SetAlphas(0.3f);
          ActivateLI("LEAVES3");
          fliLeaves.SetAlphas(0.3f);
        }
        else if (tt.ind != 0) {
          ActivateLI("LEAVES" + tt.ind.ToString());
          fliLeaves.SetAlphas(0.3f);
        }
        BlockUI(false); 
        t.busy = false;
      }
      else if (t.TapsRemaining == 1) {
        if (tt.ind == 3) {
          ActivateLI("LEAVES0");
          Level.Instance.FindLI("LEAVES0").fader.SetAlphas(0.6f);
          ActivateLI("LEAVES3");
          fliLeaves.SetAlphas(0.6f);
        }
        else if (tt.ind != 0) {
          ActivateLI("LEAVES" + tt.ind.ToString());
          fliLeaves.SetAlphas(0.6f);
        }
        BlockUI(false);
        t.busy = false;
      }
      else if (t.TapsRemaining == 0) {
        // Last tap: the bush image is hidden, the leaf piles become broom targets, the tapper is
        // hidden, and the shears become draggable again.
        DeactivateLI("BUSHES" + tt.ind.ToString());
        if (tt.ind == 3) {
          ActivateLD("LEAVES0");
          ActivateLD("LEAVES3");
        }
        else if (tt.ind != 0) {
          ActivateLD("LEAVES" + tt.ind.ToString());
        }
        t.sr.enabled = false;
        t.c2d.enabled = false;
        fliLeaves.SetOpaque();
        InvObj ioShears = Level.Instance.Inv["SHEARS"];
        ioShears.EnablePCIs();
        LocAnim laShears = Level.Instance.LAs["Shears"];
        laShears.Disable();
        bool done = true;
        // Trimming is over when no BUSHES0..3 target is left, since each bush's target is removed
        // when its trimming starts.
        for (int a = 0; a < 4; a++) {
          string bname = "BUSHES" + a.ToString();
          if (Level.Instance.IsActiveLD(bname)) {
            done = false;
            break;
          }
        }
        if (done) {
          RemoveIO("SHEARS", 0.1f);
          while (Level.Instance.IsActiveIO("SHEARS")) yield return null;
          // The level ends only if neither IsActiveIO nor IsActiveIOTF reports BROOM; otherwise
          // play continues with the broom.
          if (!Level.Instance.IsActiveIO("BROOM") && !Level.Instance.IsActiveIOTF("BROOM")) {
            yield return new WaitForSeconds(1.2f);
            Level.Instance.LevelCompleted(true);
          }
          else {
            BlockUI(false);
            t.busy = false;
            Level.Instance.DecSaveBlockCnt();
          }
        }
        else {
          ioShears.APCIGoHome(0.2f);
          Mover m = ioShears.APCI.GetComponent<Mover>();
          while (m.moving) yield return null;
          Level.Instance.DecSaveBlockCnt();
          BlockUI(false);
          t.busy = false; 
        }
      }
      else {
        // Any other tap count just releases the tapper.
        BlockUI(false);
        t.busy = false;
      }
    }

    ////////////////////////////////////////////////////////////////////////////
    // CHAPTER 6 LEVEL 2

    private static IEnumerable Action_C6_L02_HOSE_DEVICE() {
      // The hose leaves the inventory and its image fades in on the device; the DEVICE target goes
      // once the item is gone.
      Level.Instance.IncSaveBlockCnt();
      BlockUI(true);
      RemoveIO("HOSE", 0.5f);
      FadeInLI("HOSE", 0.5f);
      while (Level.Instance.IsActiveIO("HOSE")) yield return null;
      DeactivateLD("DEVICE");
      BlockUI(false);
      Level.Instance.DecSaveBlockCnt();
    }

    private static IEnumerable Action_C6_L02_ROPE_DONKEY() {
      BlockUI(true);
      Level.Instance.IncSaveBlockCnt();
      RemoveIO("ROPE", 0.2f);
      FadeInLI("DEVICE", 0.5f);
      PlaySfx(SND.SFX_L52_USEROPE);
      GameObject goR = GameObject.Find("Rope");
      goR.GetComponent<Fader>().FadeIn(0.5f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP);
      // Sets ropestate to 1, the flag Action_C6_L02_CARROTS_DONKEY checks before the donkey can
      // walk.
      Level.Instance.SetIntParam("ropestate", 1);
      while (Level.Instance.IsActiveIO("ROPE")) yield return null;
      Level.Instance.DecSaveBlockCnt();
      BlockUI(false);
    }

    private static IEnumerable Action_C6_L02_CARROTS_DONKEY() {
      // Carrots start the donkey only when the HOSE image is shown and ropestate is above zero;
      // each missing step sends the carrots home with its own Mortimer line.
      if (!Level.Instance.IsActiveLI("HOSE")) {
        AIOGoHome(0.2f);
        Level.Instance.ShowMsg("HOSEMISSING", "Mortimer", MSGEXP.MSGE_SAD, string.Empty, 3f);
      }
      else if (Level.Instance.GetIntParam("ropestate", -1) <= 0) {
        AIOGoHome(0.2f);
        Level.Instance.ShowMsg("ROPEMISSING", "Mortimer", MSGEXP.MSGE_SAD, string.Empty, 3f);
      }
      else {
        BlockUI(true);
        RemoveIO("CARROTS", 0.5f);
        FadeInLI("CARROTS", 0.2f);
        yield return new WaitForSeconds(1f);
        LocAnim laDonkey = Level.Instance.LAs["Donkey"];
        LocAnim laDevice = Level.Instance.LAs["Device"];
        LocAnim laWater = Level.Instance.LAs["Water"];
        Mover mDonkey = laDonkey.GetComponent<Mover>();
        laDonkey.Play(0f);
        // The donkey walks 400 units left over 4 seconds while the device animation plays. Water
        // starts one second in, both animations stop when the walk ends, and the level completes a
        // second later.
        mDonkey.MoveBy(new Vector3(-400f, 0f), 4f, Mover.MoveMode.MM_SMOOTHSTEP);
        laDevice.Play(0f);
        yield return new WaitForSeconds(1f);
        laWater.Play(0f);
        laWater.fader.FadeIn(0.8f);
        PlaySfx(SND.SFX_L52_DONKEYHEEHAW);
        while (mDonkey.moving) yield return null;
        laDonkey.Stop();
        laDevice.Stop();
        yield return new WaitForSeconds(1f);
        Level.Instance.LevelCompleted(true);
      }
    }

    ////////////////////////////////////////////////////////////////////////////
    // CHAPTER 6 LEVEL 3: THE CLEANING

    private static IEnumerable Action_C6_L03_CLOTH_DIRT(int dind) {
      // After one frame, the cloth is placed on the dirt, and the CleanerSwipe is set up with the
      // cloth item and the matching dirt image, so the swipe component takes over from here.
      yield return null;
      Level.Instance.Inv["CLOTH"].APCI.transform.position = Level.Instance.FindLD("DIRT" + dind.ToString()).transform.position;
      CleanerSwipe cs = GameObject.Find("CleanerSwiper").GetComponent<CleanerSwipe>() as CleanerSwipe;
      cs.ldTarget = Level.Instance.FindLD("DIRT" + dind.ToString());
      cs.Init(Level.Instance.Inv["CLOTH"], Level.Instance.FindLI("DIRT" + dind.ToString()));
    }

    private static IEnumerable Action_C6_L03_DUSTBEATER_DIRT(int dind) {
      // The dust beater is placed on the dirt the same way, and the CleanerTap is started with the
      // dirt index.
      yield return null;
      Level.Instance.Inv["DUSTBEATER"].APCI.transform.position = Level.Instance.FindLD("DIRT" + dind.ToString()).transform.position;
      CleanerTap ct = GameObject.Find("Tapper").GetComponent<CleanerTap>() as CleanerTap;
      ct.Init(dind);
    }

    ////////////////////////////////////////////////////////////////////////////

    private static IEnumerable Action_C6_L03_WRONGTOOL() {
      // Any tool that does not fit on this level goes home with the WRONGTOOL message.
      AIOGoHome(0.2f);
      Level.Instance.ShowMsg("WRONGTOOL", "Kate", MSGEXP.MSGE_SAD, string.Empty, 3f);
      yield return null;
    }

  }

}
