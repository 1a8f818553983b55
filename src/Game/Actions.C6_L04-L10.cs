/*
 * Coroutine bodies for inventory-item uses and scripted events across several levels, all driven
 * through the shared Level.Instance singleton. Most item actions follow one sequence:
 * IncSaveBlockCnt and BlockUI(true), remove the used inventory object or send it home, fade scene
 * LIs in or out, play a sound, wait on a timer or until IsActiveIO turns false, switch LDs on or
 * off, then BlockUI(false) and DecSaveBlockCnt. The LD switched on at the end of one action is the
 * target named in another action, so several form chains such as FIREPLACE, FIREWOOD, FIRE, BOWL.
 * Some methods end by calling LevelCompleted after their other cleanup calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;

namespace Game {

public static partial class Actions {

    /// <summary>
    /// Three identical digging strokes, each fading out one of SAND1, SAND1_1 and SAND1_2, then the
    /// shovel sprite is hidden and PLANEDOOR is activated. Save blocking and UI blocking are raised
    /// together here and lowered together on the single exit path.
    /// </summary>
    static IEnumerable Action_C6_L04_SHOVEL_SAND1() {
        Level.Instance.IncSaveBlockCnt();
        BlockUI(true);
        
        InvObj ioShovel = Level.Instance.Inv["SHOVEL"];
		// The shovel's PCIs stay disabled for the whole animation and are enabled again before the
		// shovel goes home or is removed.
		ioShovel.DisablePCIs();
        
        Vector3
        pos0            = new Vector3(1467, -474),
        posdelta1        = new Vector3(-35, -50);
        
		Transform
		tShovel				= GameObject.Find("SI_SHOVEL").transform; // this is a sibling, so not child of locitem!!!
		Mover
		mShovel				= tShovel.GetComponent<Mover>();
		Rotator
		rShovel				= tShovel.gameObject.GetComponent<Rotator>();
		
		// The SI_SHOVEL sprite is visible only while the strokes play; it is disabled again after
		// the third stroke.
		tShovel.GetComponent<SpriteRenderer>().enabled = true;
		
		
		float
        rot0            = -35,
		rot2			= -101;
		
        ParticleSystem
        psSandCloud     = GameObject.Find("PS_SANDCLOUD").GetComponent<ParticleSystem>();
        
		// Every stroke starts from the same pose, position (1467, -474) and rotation -35; the
		// first reset is followed by 0.5 s and the next by 0.7 s, so the first stroke starts 1.2 s
		// in.
		tShovel.localPosition = pos0;
        rShovel.SetRotation(rot0);
        yield return new WaitForSeconds(0.5f);
		
        tShovel.localPosition = pos0;
        rShovel.SetRotation(rot0);
		yield return new WaitForSeconds(0.7f);
        
        // The dig sound is played once, before the first stroke only.
        PlaySfx(SND.SFX_L54_USESHOVEL, false, 1f, true);

        // The shovel slides by (-35, -50) to (1432, -524) over 0.4 s, and only after that move
        // ends does it tip from -35 to -101 over 0.2 s.
        mShovel.MoveBy(posdelta1, 0.4f, Mover.MoveMode.MM_SIN, SAEB.SAEB_STOP);
        
        while(mShovel.moving)
            yield return null;
        
        rShovel.Rotate(rot0, rot2, 0.2f, Rotator.RotMode.RM_EXP, SAEB.SAEB_STOP);
        
        // The sand fade and the particle burst start while the tip is still running; the 0.05 s
        // gap puts the cloud just after the fade begins.
        Level.Instance.FindLI("SAND1").fader.FadeOut(0.2f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP);
        
        yield return new WaitForSeconds(0.05f);

        psSandCloud.Play();
        
        // Both the Mover and the Rotator must be idle before the 0.3 s pause and the next reset.
        while(mShovel.moving || rShovel.rotating)
            yield return null;

		yield return new WaitForSeconds(0.3f);

        tShovel.localPosition = pos0;
        rShovel.SetRotation(rot0);
		yield return new WaitForSeconds(0.7f);

        mShovel.MoveBy(posdelta1, 0.4f, Mover.MoveMode.MM_SIN, SAEB.SAEB_STOP);
        
        while(mShovel.moving)
            yield return null;
        
        rShovel.Rotate(rot0, rot2, 0.2f, Rotator.RotMode.RM_EXP, SAEB.SAEB_STOP);
        
        Level.Instance.FindLI("SAND1_1").fader.FadeOut(0.2f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP);
        
        yield return new WaitForSeconds(0.05f);

        psSandCloud.Play();
        
        while(mShovel.moving || rShovel.rotating)
            yield return null;

		yield return new WaitForSeconds(0.3f);

        tShovel.localPosition = pos0;
        rShovel.SetRotation(rot0);
		yield return new WaitForSeconds(0.7f);

        mShovel.MoveBy(posdelta1, 0.4f, Mover.MoveMode.MM_SIN, SAEB.SAEB_STOP);
        
        while(mShovel.moving)
            yield return null;
        
        rShovel.Rotate(rot0, rot2, 0.2f, Rotator.RotMode.RM_EXP, SAEB.SAEB_STOP);
        
        Level.Instance.FindLI("SAND1_2").fader.FadeOut(0.2f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP);
        
        yield return new WaitForSeconds(0.05f);

        psSandCloud.Play();
        
        while(mShovel.moving || rShovel.rotating)
            yield return null;

		yield return new WaitForSeconds(0.3f);
        
		tShovel.GetComponent<SpriteRenderer>().enabled = false;
        
		ioShovel.EnablePCIs();

        // SAND2 is deactivated by the SAND2 action; if it is already inactive both sand spots are
        // done and the shovel is removed, otherwise APCIGoHome sends it back for the remaining
        // spot.
        if (!Level.Instance.IsActiveLD("SAND2")) {
    		ioShovel.APCIResetPos();
            RemoveIO("SHOVEL", 0.5f);
        } else
		    ioShovel.APCIGoHome(0.5f);

        DeactivateLI("SAND1");
        DeactivateLD("SAND1");
        // Only this action opens PLANEDOOR; the SAND2 action does not.
        ActivateLD("PLANEDOOR");
        
        // The wait runs only on the removal branch, so the UI stays blocked until SHOVEL stops
        // reporting active; the go-home branch ends at once.
        if (!Level.Instance.IsActiveLD("SAND2")) {
            while (Level.Instance.IsActiveIO("SHOVEL"))
                yield return null;
        }
        
        BlockUI(false);
        Level.Instance.DecSaveBlockCnt();
    }

    /// <summary>
    /// Same stroke timing and poses as the SAND1 action but at (717, -795) and in a loop, and each
    /// stroke cross-fades the SAND2 LI against the KEY PCH instead of fading separate images.
    /// </summary>
    static IEnumerable Action_C6_L04_SHOVEL_SAND2() {
        Level.Instance.IncSaveBlockCnt();
        BlockUI(true);
        
        InvObj ioShovel = Level.Instance.Inv["SHOVEL"];
		ioShovel.DisablePCIs();
        
        Vector3
        pos0            = new Vector3(717, -795),
        posdelta1        = new Vector3(-35, -50);
        
		Transform
		tShovel				= GameObject.Find("SI_SHOVEL").transform; // this is a sibling, so not child of locitem!!!
		Mover
		mShovel				= tShovel.GetComponent<Mover>();
		Rotator
		rShovel				= tShovel.gameObject.GetComponent<Rotator>();
        
		Fader
		fLI					= Level.Instance.FindLI("SAND2").fader,
		fPCH				= Level.Instance.FindPCH("KEY").GetComponent<Fader>();
		// The KEY PCH is made active but fully transparent so the three fades below can raise it
		// from 0 in thirds.
		fPCH.gameObject.SetActive(true);
        fPCH.SetTransparent();
		
		tShovel.GetComponent<SpriteRenderer>().enabled = true;
		
		float
        rot0            = -35,
		rot2			= -101;
		
        ParticleSystem
        psSandCloud     = GameObject.Find("PS_SANDCLOUD").GetComponent<ParticleSystem>();
        
        tShovel.localPosition = pos0;
        rShovel.SetRotation(rot0);
        yield return new WaitForSeconds(0.5f);
		
		// sfxplayed limits the dig sound to the first pass of the loop.
		bool sfxplayed = false;
        for (int i = 0; i < 3; i++) {
            tShovel.localPosition = pos0;
            rShovel.SetRotation(rot0);
            yield return new WaitForSeconds(0.7f);
            
            if (!sfxplayed) {
                PlaySfx(SND.SFX_L54_USESHOVEL, false, 1f, true);
                sfxplayed = true;
            }

            mShovel.MoveBy(posdelta1, 0.4f, Mover.MoveMode.MM_SIN, SAEB.SAEB_STOP);
            
            while(mShovel.moving)
                yield return null;
            
            rShovel.Rotate(rot0, rot2, 0.2f, Rotator.RotMode.RM_EXP, SAEB.SAEB_STOP);
            
            // grow key
            fLI.Fade((3 - i) * (1f/3f), (3 - i - 1) * (1f/3f), 0.2f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP);
            // Each pass lowers the SAND2 LI by a third and raises the KEY PCH by the same third: i
            // = 0 gives 1 to 2/3 and 0 to 1/3, i = 1 gives 2/3 to 1/3 and 1/3 to 2/3, i = 2 gives
            // 1/3 to 0 and 2/3 to 1, so the key is fully shown as the sand vanishes.
            fPCH.Fade(1f - (3 - i) * (1f/3f), 1f - (3 - i - 1) * (1f/3f), 0.2f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP);
            
            yield return new WaitForSeconds(0.05f);

            psSandCloud.Play();
            
            while(mShovel.moving || rShovel.rotating)
                yield return null;

            yield return new WaitForSeconds(0.3f);
        }
		
		tShovel.GetComponent<SpriteRenderer>().enabled = false;
        
        ioShovel.EnablePCIs();
        // Mirror of the SAND1 check: the shovel is removed only once SAND1 is inactive too.
        if (!Level.Instance.IsActiveLD("SAND1")) {
    		ioShovel.APCIResetPos();
            RemoveIO("SHOVEL", 0.5f);
        } else
		    ioShovel.APCIGoHome(0.5f);

        // SAND2 only closes itself; PLANEDOOR is opened by the SAND1 action.
        DeactivateLI("SAND2");
        DeactivateLD("SAND2");

        if (!Level.Instance.IsActiveLD("SAND1")) {
            while (Level.Instance.IsActiveIO("SHOVEL"))
                yield return null;
        }
        
        BlockUI(false);
        Level.Instance.DecSaveBlockCnt();
    }
    
    /// <summary>
    /// Uses the key on PLANEDOOR, then after a 1 s sound wait activates ZPLANE and opens the PLANE
    /// zoom.
    /// </summary>
    static IEnumerable Action_C6_L04_KEY_PLANEDOOR() {
        Level.Instance.IncSaveBlockCnt();
        BlockUI(true);
        
        RemoveIO("KEY", 0.5f);
        FadeOutLI("PLANEDOOR", 0.5f);
        DeactivateLD("PLANEDOOR");
        
        PlaySfx(SND.SFX_L54_USEKEY, false, 1f, true);
        yield return new WaitForSeconds(1f);
        ActivateLD("ZPLANE");
        
        BlockUI(false);
        Level.Instance.DecSaveBlockCnt();
        // ShowZoom is called only after the save block and UI block are lifted.
        Level.Instance.ShowZoom(Level.Instance.Zooms["PLANE"]);
    }
    
    /// <summary>
    /// Runs without save blocking. When the ENGINE MG reports solved, the propeller animates
    /// continuously with the engine sound and the level is completed after 2 s; otherwise it turns
    /// once and a PROPELLERINFO message follows.
    /// </summary>
    public static IEnumerator SpecialAction_C6_L04_TurnPropeller() {
        bool done = false;
        BlockUI(true);

        LocImg liPropeller = Level.Instance.FindLI("PROPELLER");
        Animator atorPropeller = liPropeller.GetComponent<Animator>();
        
        MG_L54_ENGINE mg = Level.Instance.FindMG("ENGINE") as MG_L54_ENGINE;
        
        if (mg.Solved()) {
            
            // "Continuous" stays true; nothing in this method clears it.
            atorPropeller.SetBool("Continuous", true);
            PlaySfx(SND.SFX_L54_PLANEENGINERUNNING, true, 1f, false);
            
            yield return new WaitForSeconds(2f);
            done = true;

        } else {
            
            atorPropeller.SetTrigger("Once");
            PlaySfx(SND.SFX_L54_PLANEPROPELLER, false, 1f, true);
            
            // One frame lets the animator take the "Once" trigger; the loop below exits as soon as
            // the state is named Idle, so it depends on the animator having left Idle by then.
            yield return null;
            
            while(!atorPropeller.GetCurrentAnimatorStateInfo(0).IsName("Idle")) // takes while to change state
                yield return null;
            
            Level.Instance.ShowMsg("PROPELLERINFO", "Mortimer", MSGEXP.MSGE_THINK, "", 3.0f);
        }

        BlockUI(false);
        // LevelCompleted runs one frame after BlockUI(false) and only on the solved branch.
        yield return null;

        if (done)
            Level.Instance.LevelCompleted(true);
    }
    
    /// <summary>
    /// After a 1 s delay shows the TORNPAGE message, calls ActivateSP and raises the dosave flag.
    /// </summary>
    public static IEnumerator SpecialAction_C6_L04_SeeManual() {
        yield return new WaitForSeconds(1f);
        Level.Instance.ShowMsg("TORNPAGE", "Mortimer", MSGEXP.MSGE_SAD, "", 3.0f);
        Level.Instance.ActivateSP();
        Level.Instance.dosave = true;
    }
	
    /// <summary>
    /// Raises the same dosave flag after a delay in seconds chosen by the caller.
    /// </summary>
    public static IEnumerator SpecialAction_C6_L04_DelayedSave(float timer) {
        yield return new WaitForSeconds(timer);
        Level.Instance.dosave = true;
    }
    
    /// <summary>
    /// find is the FLOWER number, 1 to 4, being picked with the glove. The loop counts two things
    /// at once: hasflower becomes true if any other FLOWER IO is present, active and still, and
    /// flowersleft counts every FLOWER LI still active, including this one.
    /// </summary>
    static IEnumerable Action_C6_L05_GLOVE_FLOWER(int find) {
    	bool
    	hasflower 		= false;
    	
    	int
    	flowersleft		= 0;
    	
    	for (int a = 1; a <= 4; a++) {
    		if (a != find && Level.Instance.CheckIOsPresentActiveAndStill(new string[] { "FLOWER" + a }))
    			hasflower = true;
    		
    		if (Level.Instance.IsActiveLI("FLOWER" + a))
    			flowersleft++;
        }
        
        // check if there's a flower on the glove
        if (hasflower) {
            // Only one flower may be carried: the glove is sent home with a message, and nothing
            // is blocked or counted.
            AIOGoHome();
            Level.Instance.ShowMsg("ONEFLOWERATATIME", "Kate", MSGEXP.MSGE_THINK, "", 3.0f);
        } else {
            BlockUI(true);
            Level.Instance.IncSaveBlockCnt();
            
            // The glove's APCI position is read before AIOGoHome or RemoveIO can move it, because
            // the new flower appears at that spot.
            Vector3
            tpos = Level.Instance.Inv["GLOVE"].APCI.position;
            
            // This excludes the flower being picked: with FLOWER1 and FLOWER3 active and find = 3
            // the count goes from 2 to 1 and the glove goes home; with only find left it reaches 0
            // and the glove is removed.
            flowersleft--;
            
            if (flowersleft == 0)
                RemoveIO("GLOVE", 0.5f);
            else
                AIOGoHome();

            PlaySfx(SND.SFX_L55_USEGLOVE, false, 1f, true);

            string fname = "FLOWER" + find;
            
            DeactivateLD(fname);
            DeactivateLI(fname);
        	
        	// The FLOWER IO is created from its InvTF entry and then fetched from Inv under the
        	// same name.
        	IOToFind iotfFlower = Level.Instance.InvTF[fname];
        	Level.Instance.CreateIO(iotfFlower);
        	InvObj ioFlower = Level.Instance.Inv[fname];
        	
        	// Positions are recalculated before targetPos is read, so the new object sits at
        	// targetPos while its APCI starts at the glove point and NewIOGoHome moves it from
        	// there.
        	Level.Instance.RecalcPositionsIO();
			ioFlower.transform.localPosition = ioFlower.targetPos;
			ioFlower.APCI.transform.position = tpos;
			Mover mover = ioFlower.APCI.gameObject.GetComponent<Mover>();
			
			NewIOGoHome(ioFlower);
            
            // The UI stays blocked until the flower APCI's Mover stops; positions are then
            // recalculated again.
            while(mover.moving)
                yield return null;
	        
	        Level.Instance.RecalcPositionsIO();
	
	        Level.Instance.DecSaveBlockCnt();
	        BlockUI(false);
        }
		
        yield return null;
    }

    /// <summary>
    /// Moves the empty bowl's APCI 88 units below the WATERPUMP LD, waits 1 s, then swaps BOWLEMPTY
    /// for BOWLFULL at that same point.
    /// </summary>
    static IEnumerable Action_C6_L05_BOWLEMPTY_WATERPUMP() {
        BlockUI(true);
        Level.Instance.IncSaveBlockCnt();
        
        InvObj ioBowlEmpty = Level.Instance.Inv["BOWLEMPTY"];

        Vector3
        tpos = Level.Instance.FindLD("WATERPUMP").transform.position + new Vector3(0, -88);
        
        ioBowlEmpty.APCI.position = tpos;
                
        PlaySfx(SND.SFX_L55_USEBOWLEMPTY, false, 1f, true);
        yield return new WaitForSeconds(1f);
        
        // destroy empty bowl
        // move full bowl io inventory
        
    	IOToFind iotfFullBowl = Level.Instance.InvTF["BOWLFULL"];
    	// BOWLFULL is created before BOWLEMPTY is removed, and the removal takes only 0.01 s, so
    	// the swap looks instant.
    	Level.Instance.CreateIO(iotfFullBowl);
    	RemoveIO("BOWLEMPTY", 0.01f);
    	InvObj ioBowlFull = Level.Instance.Inv["BOWLFULL"];
    	
		ioBowlFull.transform.localPosition = ioBowlFull.targetPos;
		ioBowlFull.APCI.transform.position = tpos;
		Mover mover = ioBowlFull.APCI.gameObject.GetComponent<Mover>();
		
		NewIOGoHome(ioBowlFull);
        
        while(mover.moving)
            yield return null;
		
		// WATERPUMP is closed only after the full bowl has finished moving.
		DeactivateLD("WATERPUMP");
        
        Level.Instance.DecSaveBlockCnt();
        BlockUI(false);
    }

    /// <summary>
    /// Puts firewood in the fireplace; the FIREWOOD LD it activates is the target of the matches
    /// action.
    /// </summary>
    static IEnumerable Action_C6_L05_FIREWOOD_FIREPLACE() {
        Level.Instance.IncSaveBlockCnt();
        BlockUI(true);
        
        RemoveIO("FIREWOOD", 0.5f);
        FadeInLI("FIREWOOD", 0.2f);
        DeactivateLD("FIREPLACE");
        
        PlaySfx(SND.SFX_L55_USEFIREWOOD, false, 1f, true);
        // Waits on the IO, not a timer, so the FIREWOOD LD opens only after IsActiveIO reports
        // FIREWOOD inactive.
        while (Level.Instance.IsActiveIO("FIREWOOD"))
            yield return null;
        
        ActivateLD("FIREWOOD");
        
        BlockUI(false);
        Level.Instance.DecSaveBlockCnt();
    }
    
    /// <summary>
    /// Lights the fire: the Fire LocAnim starts playing and fades in over 0.3 s, 0.5 s after the
    /// matches sound.
    /// </summary>
    static IEnumerable Action_C6_L05_MATCHES_FIREWOOD() {
        Level.Instance.IncSaveBlockCnt();
        BlockUI(true);
        
        RemoveIO("MATCHES", 0.5f);
        
        PlaySfx(SND.SFX_L55_USEMATCHES, false, 1f, true);
        yield return new WaitForSeconds(0.5f);
        
        LocAnim laFire = Level.Instance.LAs["Fire"];
        laFire.Play();
        laFire.fader.FadeIn(0.3f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP);
        yield return new WaitForSeconds(0.5f);

        // FIREWOOD is closed 1 s into the action, before the wait on MATCHES; FIRE opens only
        // after that wait.
        DeactivateLD("FIREWOOD");
        
        while (Level.Instance.IsActiveIO("MATCHES"))
            yield return null;
        
        ActivateLD("FIRE");
        
        BlockUI(false);
        Level.Instance.DecSaveBlockCnt();
    }

    /// <summary>
    /// Places the full bowl over the fire and opens the BOWL LD, the target of the flower action.
    /// </summary>
    static IEnumerable Action_C6_L05_BOWLFULL_FIRE() {
        Level.Instance.IncSaveBlockCnt();
        BlockUI(true);
        
        RemoveIO("BOWLFULL", 0.2f);
        FadeInLI("BOWL", 0.2f);
        DeactivateLD("FIRE");
        
        PlaySfx(SND.SFX_L55_USEBOWLFULL, false, 1f, true);
        while (Level.Instance.IsActiveIO("BOWLFULL"))
            yield return null;
        
        ActivateLD("BOWL");
        
        BlockUI(false);
        Level.Instance.DecSaveBlockCnt();
    }

    /// <summary>
    /// flowersleft counts FLOWER LIs still active; the glove action deactivates a flower's LI when
    /// it is picked, so the count leaves out find and any other flower already picked.
    /// </summary>
    static IEnumerable Action_C6_L05_FLOWER_BOWL(int find) {
		int
		flowersleft		= 0;
		
		for (int a = 1; a <= 4; a++) {
			if (Level.Instance.IsActiveLI("FLOWER" + a))
				flowersleft++;
		}
        
        Level.Instance.IncSaveBlockCnt();
        BlockUI(true);
        
        RemoveIO("FLOWER" + find, 0.5f);
        
        PlaySfx(SND.SFX_L55_USEFLOWER, false, 1f, true);
        yield return new WaitForSeconds(0.2f);
        
        ParticleSystem
        ps          = Level.Instance.FindLI("BOWL").GetComponentInChildren<ParticleSystem>();
        
        ps.Play();
        // The particle wait is 2 s for the last flower and 1 s otherwise.
        yield return new WaitForSeconds(flowersleft == 0 ? 2f : 1f);
        
        LocAnim laDogSleepy = Level.Instance.LAs["DogSleepy"];
        laDogSleepy.Play();
        
        // Both the bowl particles and DogSleepy must finish before the ending is chosen.
        while(ps.isPlaying || laDogSleepy.IsPlaying())
            yield return null;
        
        // 3 means only this flower has been picked so far, giving the FUMES message; 0 means it
        // was the last, so the dog swaps to its sleeping image and the level completes after 2 s;
        // 1 or 2 just unblock. Each branch lowers BlockUI and the save count itself.
        if (flowersleft == 3) {
            // just this flower cured end
            Level.Instance.ShowMsg("FUMES", "Kate", MSGEXP.MSGE_HAPPY, "", 3.0f);
            BlockUI(false);
            Level.Instance.DecSaveBlockCnt();
        } else if (flowersleft == 0) {
            // last flower cured end
            FadeInLI("DOGASLEEP", 0.3f);
            FadeOutLI("DOG", 0.3f);
            
            yield return new WaitForSeconds(2f);
        
            BlockUI(false);
            Level.Instance.DecSaveBlockCnt();
            Level.Instance.LevelCompleted(true);
        } else {
            BlockUI(false);
            Level.Instance.DecSaveBlockCnt();
        }
    }
    
    /// <summary>
    /// The JEEP zoom holds its own LIs and LDs; soap turns ZBUCKET into ZBUCKETFOAM there, and the
    /// main-scene BUCKETFOAM LI is activated as well.
    /// </summary>
    static IEnumerable Action_C6_L06_SOAP_ZBUCKET() {
        Level.Instance.IncSaveBlockCnt();
        BlockUI(true);
        
        Zoom z = Level.Instance.Zooms["JEEP"];
        
        RemoveIO("SOAP", 0.5f);
        z.FadeInLI("BUCKETFOAM", 0.5f);
        z.DeactivateLD("ZBUCKET");
        
        PlaySfx(SND.SFX_L56_USESOAP, false, 1f, true);
        yield return new WaitForSeconds(1f);
        
        z.ActivateLD("ZBUCKETFOAM");
        ActivateLI("BUCKETFOAM");
        
        BlockUI(false);
        Level.Instance.DecSaveBlockCnt();
    }
    
    /// <summary>
    /// ZSPONGE opens only after SPONGE is no longer an active IO.
    /// </summary>
    static IEnumerable Action_C6_L06_SPONGE_ZBUCKETFOAM() {
        Level.Instance.IncSaveBlockCnt();
        BlockUI(true);
        
        Zoom z = Level.Instance.Zooms["JEEP"];
        
        RemoveIO("SPONGE", 0.5f);
        z.FadeInLI("SPONGE", 0.5f);
        z.DeactivateLD("ZBUCKETFOAM");
        
        while (Level.Instance.IsActiveIO("SPONGE"))
            yield return null;
        
        z.ActivateLD("ZSPONGE");
        
        BlockUI(false);
        Level.Instance.DecSaveBlockCnt();
    }
    
    /// <summary>
    /// Sponge on the bucket without foam is refused: the item goes home and a message shows, with
    /// no blocking.
    /// </summary>
    static IEnumerable Action_C6_L06_SPONGE_ZBUCKET() {
        AIOGoHome();
        Level.Instance.ShowMsg("BUCKETINFO", "Mortimer", MSGEXP.MSGE_SAD, "", 3.0f);
        
        yield return null;
    }

    /// <summary>
    /// Fits the hose; the HOSE LD opened here is the target of the duct tape action, which closes
    /// it again.
    /// </summary>
    static IEnumerable Action_C6_L06_HOSE_FAUCET() {
        Level.Instance.IncSaveBlockCnt();
        BlockUI(true);
        
        RemoveIO("HOSE", 0.5f);
        FadeInLI("HOSE", 0.5f);
        
        PlaySfx(SND.SFX_L56_USEHOSE, false, 1f, true);
        while (Level.Instance.IsActiveIO("HOSE"))
            yield return null;
        
        ActivateLD("HOSE");
        
        BlockUI(false);
        Level.Instance.DecSaveBlockCnt();
    }

    static IEnumerable Action_C6_L06_DUCTTAPE_HOSE() {
        Level.Instance.IncSaveBlockCnt();
        BlockUI(true);
        
        RemoveIO("DUCTTAPE", 0.5f);
        FadeInLI("DUCTTAPE", 0.5f);
        DeactivateLD("HOSE");
        
        PlaySfx(SND.SFX_L56_USEDUCTTAPE, false, 1f, true);
        while (Level.Instance.IsActiveIO("DUCTTAPE"))
            yield return null;
        
        BlockUI(false);
        Level.Instance.DecSaveBlockCnt();
    }
    
    /// <summary>
    /// Moves the zoom's SPONGE LI onto the ZJEEP LD, activates FOAM fully transparent and starts
    /// the CleanerSwiper with both arguments null.
    /// </summary>
    public static IEnumerable SpecialAction_C6_L06_Sponge() {
        Zoom z = Level.Instance.Zooms["JEEP"];
        z.FindLI("SPONGE").transform.position = z.FindLD("ZJEEP").transform.position;
        
        z.ActivateLI("FOAM");
        z.FindLI("FOAM").fader.SetTransparent();

        CleanerSwipe cs = GameObject.Find("CleanerSwiper").GetComponent<CleanerSwipe>();
        cs.Init(null, null);
        
        yield return null;
    }
    
    /// <summary>
    /// After the WATER fade, the JEEP zoom gets its HOSE and PUDDLE LIs and the ZHOSE LD, and the
    /// main-scene FAUCET LD is closed.
    /// </summary>
    public static IEnumerable SpecialAction_C6_L06_ReleaseWater() {
        Level.Instance.IncSaveBlockCnt();
        BlockUI(true);
        
        FadeInLI("WATER", 0.5f);
        
        yield return new WaitForSeconds(1f);
        
        Level.Instance.Zooms["JEEP"].ActivateLI("HOSE");
        Level.Instance.Zooms["JEEP"].ActivateLI("PUDDLE");
        Level.Instance.Zooms["JEEP"].ActivateLD("ZHOSE");
        DeactivateLD("FAUCET");
        
        BlockUI(false);
        Level.Instance.DecSaveBlockCnt();
    }
    
    /// <summary>
    /// Animates the zoom's HOSE LI along the DKSpline on ZHOSE; FOAM fades over the spline's
    /// TotalTime, so the fade ends when the path does.
    /// </summary>
    public static IEnumerable SpecialAction_C6_L06_Hose() {
        Level.Instance.IncSaveBlockCnt();
        BlockUI(true);
        
        Zoom z = Level.Instance.Zooms["JEEP"];
        
        DKSpline dsplSpongePath = z.FindLD("ZHOSE").GetComponent<DKSpline>();
        dsplSpongePath.SetupAndAnimate(z.FindLI("HOSE").transform);
        z.FadeOutLI("FOAM", dsplSpongePath.TotalTime);
        
        yield return null;
        
        ParticleSystem
        psWater = GameObject.Find("PS_WATER").GetComponent<ParticleSystem>();
        psWater.Play();
        
        PlaySfx(SND.SFX_L56_MG_USEHOSE, false, 1f, true);

        // completed is polled each frame; the main-scene FOAM and DIRT LIs are then deactivated
        // before the zoom closes and the level completes 2.5 s later.
        while (!dsplSpongePath.completed)
            yield return null;
            
        z.DeactivateLI("HOSE");
        z.DeactivateLD("ZHOSE");
        DeactivateLI("FOAM");
        DeactivateLI("DIRT");
        
        Level.Instance.HideActiveZoom();
        yield return new WaitForSeconds(2.5f);
        
        BlockUI(false);
        Level.Instance.DecSaveBlockCnt();
        Level.Instance.LevelCompleted(true);
    }

    /// <summary>
    /// rind picks which LOCK IO and RING LI, 0, 1 or 2, are used. After the one-frame yield all
    /// three RING LIs in the LOCK zoom are checked; when all are active the ring place closes,
    /// RINGSINPLACE shows and the RINGS MG is activated.
    /// </summary>
    static IEnumerable Action_C6_L07_LOCK_RINGPLACE(int rind) {
        Level.Instance.IncSaveBlockCnt();
        BlockUI(true);

        RemoveIO("LOCK" + rind, 0.2f);

        Zoom z = Level.Instance.Zooms["LOCK"];

        z.FadeInLI("RING" + rind, 0.2f);
        
        PlaySfx(SND.SFX_L57_USELOCKPIECES, false, 1f, true);
        yield return null;
        
        bool done = true;
        if (!z.IsActiveLI("RING0") || !z.IsActiveLI("RING1") || !z.IsActiveLI("RING2"))
            done = false;

        if (done) {
            ActivateLI("RINGSINPLACE");
            z.DeactivateLD("RINGPLACE");
            
            (Level.Instance.FindMG("RINGS") as MG_L57_RINGS).ActivateMG();
            
            Level.Instance.ActivateSP();
            
            // no wait
        }
        
        // The UI is unblocked only after the LOCK IO is gone, whether or not the rings were
        // completed.
        while (Level.Instance.IsActiveIO("LOCK" + rind))
            yield return null;
        
        BlockUI(false);
        Level.Instance.DecSaveBlockCnt();
    }
    
    /// <summary>
    /// Contains no IncSaveBlockCnt; only the success branch calls DecSaveBlockCnt, after hiding the
    /// zoom, and then completes the level. On failure the KEYPAD MG is reset with -1 after 1 s and
    /// only the UI is unblocked.
    /// </summary>
    public static IEnumerator SpecialAction_C6_L07_OpenDoor(bool success) {
        if (success) {
            yield return new WaitForSeconds(0.8f);
            Level.Instance.HideActiveZoom();
            yield return new WaitForSeconds(1f);

            Level.Instance.DecSaveBlockCnt();
            BlockUI(false);

            // end level
            Level.Instance.LevelCompleted(true);
        } else {
            yield return new WaitForSeconds(1f);
            Level.Instance.FindMG("KEYPAD").ResetMG(-1);
        
            BlockUI(false);
        }
    }

    /// <summary>
    /// One of three matching part actions for HORN, RECORD and CRANK. Each checks, after its own 1
    /// s wait, that the other two LIs are active, so whichever part comes last closes BOX, opens
    /// PHONOGRAPH, calls ActivateSP and shows the PHONOGRAPH zoom.
    /// </summary>
    static IEnumerable Action_C6_L08_HORN_BOX() {
        Level.Instance.IncSaveBlockCnt();
        BlockUI(true);

        RemoveIO("HORN", 0.5f);
        FadeInLI("HORN", 0.5f);
        PlaySfx(SND.SFX_L58_USEHORN, false, 1f, true);
        
        yield return new WaitForSeconds(1f);
        
        if (Level.Instance.IsActiveLI("RECORD") && Level.Instance.IsActiveLI("CRANK")) {
            // activate phonograph zoom spot
            DeactivateLD("BOX");
            ActivateLD("PHONOGRAPH");
            Level.Instance.ActivateSP();
            Level.Instance.ShowZoom(Level.Instance.Zooms["PHONOGRAPH"]);
        }
        
        while (Level.Instance.IsActiveIO("HORN"))
            yield return null;
        
        BlockUI(false);
        Level.Instance.DecSaveBlockCnt();
    }
    
    static IEnumerable Action_C6_L08_RECORD_BOX() {
        Level.Instance.IncSaveBlockCnt();
        BlockUI(true);

        RemoveIO("RECORD", 0.5f);
        FadeInLI("RECORD", 0.5f);
        PlaySfx(SND.SFX_L58_USERECORD, false, 1f, true);
        
        yield return new WaitForSeconds(1f);
        
        // Same test as the horn action, with HORN in place of RECORD.
        if (Level.Instance.IsActiveLI("HORN") && Level.Instance.IsActiveLI("CRANK")) {
            // activate phonograph zoom spot
            DeactivateLD("BOX");
            ActivateLD("PHONOGRAPH");
            Level.Instance.ActivateSP();
            Level.Instance.ShowZoom(Level.Instance.Zooms["PHONOGRAPH"]);
        }
        
        while (Level.Instance.IsActiveIO("RECORD"))
            yield return null;

        BlockUI(false);
        Level.Instance.DecSaveBlockCnt();
    }

    static IEnumerable Action_C6_L08_CRANK_BOX() {
        Level.Instance.IncSaveBlockCnt();
        BlockUI(true);

        RemoveIO("CRANK", 0.5f);
        FadeInLI("CRANK", 0.5f);
        PlaySfx(SND.SFX_L58_USECRANK, false, 1f, true);
        
        yield return new WaitForSeconds(1f);
        
        // With HORN and RECORD already placed, this test passes and the crank opens the phonograph
        // zoom.
        if (Level.Instance.IsActiveLI("RECORD") && Level.Instance.IsActiveLI("HORN")) {
            // activate phonograph zoom spot
            DeactivateLD("BOX");
            ActivateLD("PHONOGRAPH");
            Level.Instance.ActivateSP();
            Level.Instance.ShowZoom(Level.Instance.Zooms["PHONOGRAPH"]);
        }
        
        while (Level.Instance.IsActiveIO("CRANK"))
            yield return null;

        BlockUI(false);
        Level.Instance.DecSaveBlockCnt();
    }

    /// <summary>
    /// Waits one frame, puts the feather duster's APCI on the Twinkle of DUST d, and hands the
    /// duster to the CleanerSwipe named for d; there is no UI or save blocking here.
    /// </summary>
    static IEnumerable Action_C6_L09_FEATHERDUSTER_DUST(int d) {
        yield return null;
        Level.Instance.Inv["FEATHERDUSTER"].APCI.transform.position = Level.Instance.FindLD("DUST" + d).Twinkle.transform.position;

        CleanerSwipe cs = GameObject.Find("CleanerSwiper_Dust" + d).GetComponent<CleanerSwipe>();
        cs.Init(Level.Instance.Inv["FEATHERDUSTER"], null);
    }
    
    /// <summary>
    /// c is the CLUTTER index, 0 to 7. The dolly's APCI is moved to the clutter centre and its
    /// particles are cleared; after 0.7 s the clutter and the dolly PCIs fade out together, and 1 s
    /// later the PCIs fade back in at the reset position.
    /// </summary>
    static IEnumerable Action_C6_L09_DOLLYCART_CLUTTER(int c) {
        Level.Instance.IncSaveBlockCnt();
        BlockUI(true);

        string
        cname           = "CLUTTER" + c;
        
        LocImg
        liClutter       = Level.Instance.FindLI(cname);
        
        InvObj
        ioDolly         = Level.Instance.Inv["DOLLYCART"];
        
        ioDolly.APCI.position = liClutter.GetCenter();
        
        ioDolly.ps.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        
        yield return new WaitForSeconds(0.7f);

        FadeOutLI(cname, 0.5f);
        ioDolly.FadeOutPCIs(0.5f);
        DeactivateLD(cname);
        PlaySfx(SND.SFX_L59_USEDOLLYCART, false, 1f, true);
        
        yield return new WaitForSeconds(1f);
        
        ioDolly.APCIResetPos();
        ioDolly.FadeInPCIs(0.5f);
        
        bool
        cdone           = true,
        ddone           = true;
        
        // c is skipped because its LI is still fading and may still be active, as the wait on
        // cname below shows.
        for (int a = 0; a <= 7; a++) {
            if (a != c && Level.Instance.IsActiveLI("CLUTTER" + a)) {
                cdone = false;
                break;
            }
        }
        
        // With no clutter left the dolly is removed; after the removal and the fade end, the level
        // completes only if DUST0 to DUST2 are all inactive. With DUST1 still active, ddone is
        // false and the method just unblocks.
        if (cdone) {
            RemoveIO("DOLLYCART", 0.5f);
            
            while (Level.Instance.IsActiveIO("DOLLYCART") || Level.Instance.IsActiveLI(cname))
                yield return null;

            for (int d = 0; d <= 2; d++) {
                if (Level.Instance.IsActiveLI("DUST" + d)) {
                    ddone = false;
                    break;
                }
            }
            
            if (ddone) {
                yield return new WaitForSeconds(1f);
                
                BlockUI(false);
                Level.Instance.DecSaveBlockCnt();
                Level.Instance.LevelCompleted(true);
            } else {
                BlockUI(false);
                Level.Instance.DecSaveBlockCnt();
            }
            
        } else {
            // Other clutter remains, so only the clutter fade is awaited.
            while (Level.Instance.IsActiveLI(cname))
                yield return null;
            
            BlockUI(false);
            Level.Instance.DecSaveBlockCnt();
        }
    }
    
    /// <summary>
    /// Fades in the four ramp LIs, RAMP0 to RAMP3, and waits until RAMP is no longer an active IO.
    /// </summary>
    static IEnumerable Action_C6_L10_RAMP_RAMPPLACE() {
        Level.Instance.IncSaveBlockCnt();
        BlockUI(true);

        RemoveIO("RAMP", 0.5f);
        PlaySfx(SND.SFX_L60_USEPLANKS, false, 1f, true);
        
        for (int a = 0; a <= 3; a++)
            FadeInLI("RAMP" + a, 0.5f);
        
        while (Level.Instance.IsActiveIO("RAMP"))
            yield return null;
        
        BlockUI(false);
        Level.Instance.DecSaveBlockCnt();
    }
}
}
