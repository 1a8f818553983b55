/*
 * Scripts what happens when items are used on targets in several early scenes, as Unity coroutines
 * on a shared static partial class. Action_ iterators play out one item used on one target.
 * SpecialAction_ methods are IEnumerator coroutines, and some of them are started from the actions
 * through Level.Instance.StartCoroutine. Most bracket their work with IncSaveBlockCnt and
 * BlockUI(true), then lower and unblock again at the end, with yields on timers, fades, movers or
 * rollers in between. Progress lives in Level state: which LD and LI entries are active, what the
 * inventory holds, and the CarPos integer parameter. Later actions read that state to choose their
 * branch.
 */
using UnityEngine;
using System.Collections;

namespace Game {
    public static partial class Actions {
        /// <summary>
        /// Attaches the rope to the ladder piece in the WINDOW zoom. The ladder PCH piece is hidden
        /// and marked found, the zoom closes, and the WINDOW target is retired once the item or the
        /// temporary image is done.
        /// </summary>
        private static IEnumerable Action_C1_L06_ROPE_ZWINDOW_LADDERPIECE() {
            // The save block count is raised first and lowered only as the last step, so every
            // wait below stays inside it.
            Level.Instance.IncSaveBlockCnt();
            BlockUI(true);
            RemoveIO("ROPE");
            Zoom z = Level.Instance.Zooms["WINDOW"];
            // FindPCH is given the name and 3. Its renderer is switched off at once, and
            // PieceFound is called on it only after the rope image starts fading.
            PieceHidden pch = z.FindPCH("LADDER",3);
            pch.GetComponent<Renderer>().enabled = false;
            z.ActivateLI("LADDERPIECEWITHROPE");
            z.DeactivateLD("LADDERPIECE");
            PlaySfx(SND.SFX_L06_USEROPE);
            yield return new WaitForSeconds(1);
            z.FadeOutLI("LADDERPIECEWITHROPE");
            pch.PieceFound();
            Level.Instance.HideActiveZoom();
            // The loop keeps waiting only while both the ROPE item and the zoom's rope image are
            // active, so it ends as soon as either one goes inactive.
            while(Level.Instance.IsActiveIO("ROPE") && 
                  z.IsActiveLI("LADDERPIECEWITHROPE")) {
                yield return null;
            }
            // This uses the class-level DeactivateLD, unlike the zoom-level LI calls above.
            DeactivateLD("WINDOW");
            BlockUI(false);
            Level.Instance.DecSaveBlockCnt();
        }
        /// <summary>
        /// Places the ladder and completes the level after one second. Unlike the rope action, it
        /// does not touch the save block count.
        /// </summary>
        private static IEnumerable Action_C1_L06_LADDER_LADDERPLACE() {
            BlockUI(true);
            RemoveIO("LADDER");
            FadeInLI("LADDER");
            DeactivateLD("LADDERPLACE");
            PlaySfx(SND.SFX_L06_USELADDER);
            yield return new WaitForSeconds(1);
            BlockUI(false);
            // LevelCompleted runs after the UI has been unblocked.
            Level.Instance.LevelCompleted();
        }
        /// <summary>
        /// The nine SHEETn_TARGET wrappers differ only in which sheet item they remove and which
        /// coroutine they start. The target alone decides the result, so any sheet can be placed at
        /// any stage. Each wrapper raises the save block count and blocks the UI, and the coroutine
        /// it starts lowers and unblocks them.
        /// </summary>
        private static IEnumerable Action_C1_L07_SHEET0_COLUMN() {
            Level.Instance.IncSaveBlockCnt();
            BlockUI(true);
            RemoveIO("SHEET0");
            // The sequence is started on Level.Instance so it runs as its own Unity coroutine.
            // Unity runs it up to its first yield before StartCoroutine returns.
            Level.Instance.StartCoroutine(Action_C1_L07_SHEET_COLUMN());
            // The single yield only makes this method an iterator; all the timed work is in the
            // started coroutine.
            yield return null;
        }

        private static IEnumerable Action_C1_L07_SHEET0_SHEET0() {
            Level.Instance.IncSaveBlockCnt();
            BlockUI(true);
            RemoveIO("SHEET0");
            Level.Instance.StartCoroutine(Action_C1_L07_SHEET_SHEET0());
            yield return null;
        }

        private static IEnumerable Action_C1_L07_SHEET0_SHEET1() {
            Level.Instance.IncSaveBlockCnt();
            BlockUI(true);
            RemoveIO("SHEET0");
            Level.Instance.StartCoroutine(Action_C1_L07_SHEET_SHEET1());
            yield return null;
        }

        /// <summary>
        /// Removes SHEET1 instead of SHEET0. The effect still comes only from the coroutine chosen
        /// by the target.
        /// </summary>
        private static IEnumerable Action_C1_L07_SHEET1_COLUMN() {
            Level.Instance.IncSaveBlockCnt();
            BlockUI(true);
            RemoveIO("SHEET1");
            Level.Instance.StartCoroutine(Action_C1_L07_SHEET_COLUMN());
            yield return null;
        }

        private static IEnumerable Action_C1_L07_SHEET1_SHEET0() {
            Level.Instance.IncSaveBlockCnt();
            BlockUI(true);
            RemoveIO("SHEET1");
            Level.Instance.StartCoroutine(Action_C1_L07_SHEET_SHEET0());
            yield return null;
        }

        private static IEnumerable Action_C1_L07_SHEET1_SHEET1() {
            Level.Instance.IncSaveBlockCnt();
            BlockUI(true);
            RemoveIO("SHEET1");
            Level.Instance.StartCoroutine(Action_C1_L07_SHEET_SHEET1());
            yield return null;
        }

        private static IEnumerable Action_C1_L07_SHEET2_COLUMN() {
            Level.Instance.IncSaveBlockCnt();
            BlockUI(true);
            RemoveIO("SHEET2");
            Level.Instance.StartCoroutine(Action_C1_L07_SHEET_COLUMN());
            yield return null;
        }

        private static IEnumerable Action_C1_L07_SHEET2_SHEET0() {
            Level.Instance.IncSaveBlockCnt();
            BlockUI(true);
            RemoveIO("SHEET2");
            Level.Instance.StartCoroutine(Action_C1_L07_SHEET_SHEET0());
            yield return null;
        }

        private static IEnumerable Action_C1_L07_SHEET2_SHEET1() {
            Level.Instance.IncSaveBlockCnt();
            BlockUI(true);
            RemoveIO("SHEET2");
            Level.Instance.StartCoroutine(Action_C1_L07_SHEET_SHEET1());
            yield return null;
        }

        /// <summary>
        /// First stage: COLUMN is retired and SHEET0 becomes the next target while its image fades
        /// in.
        /// </summary>
        private static IEnumerator Action_C1_L07_SHEET_COLUMN() {
            DeactivateLD("COLUMN");
            ActivateLD("SHEET0");
            FadeInLI("SHEET0");
            PlaySfx(SND.SFX_L07_USESHEET);
            yield return new WaitForSeconds(0.5f);
            // These two calls pair with the BlockUI(true) and IncSaveBlockCnt in whichever wrapper
            // started this coroutine.
            BlockUI(false);
            Level.Instance.DecSaveBlockCnt();
        }
        /// <summary>
        /// Second stage: the SHEET0 target gives way to SHEET1.
        /// </summary>
        private static IEnumerator Action_C1_L07_SHEET_SHEET0() {
            DeactivateLD("SHEET0");
            ActivateLD("SHEET1");
            FadeInLI("SHEET1");
            PlaySfx(SND.SFX_L07_USESHEET);
            yield return new WaitForSeconds(0.5f);
            BlockUI(false);
            Level.Instance.DecSaveBlockCnt();
        }
        /// <summary>
        /// Third stage: no new target is opened, and the level completes after the counts are
        /// lowered. Placing sheets on COLUMN, then SHEET0, then SHEET1 therefore finishes the
        /// scene.
        /// </summary>
        private static IEnumerator Action_C1_L07_SHEET_SHEET1() {
            DeactivateLD("SHEET1");
            FadeInLI("SHEET2");
            PlaySfx(SND.SFX_L07_USESHEET);
            yield return new WaitForSeconds(0.5f);
            BlockUI(false);
            Level.Instance.DecSaveBlockCnt();
            Level.Instance.LevelCompleted();
        }
        /// <summary>
        /// Lights the fireplace, then picks the follow-up from what is already set up. With the
        /// hose and the boat images active, the boat inflates. With the hose but no boat, the hose
        /// steams. With the PIPE target active but no hose, the pipe steams and STEAM opens.
        /// Otherwise it only waits for the matches to leave.
        /// </summary>
        private static IEnumerable Action_C1_L08_MATCHES_FIREPLACE() {
            Level.Instance.IncSaveBlockCnt();
            BlockUI(true);
            RemoveIO("MATCHES");
            // Retiring FIREPLACE is what the hose and boat actions test with
            // !IsActiveLD("FIREPLACE") to learn that the fire is lit.
            DeactivateLD("FIREPLACE");
            PlaySfx(SND.SFX_L08_USEMATCH);
            yield return new WaitForSeconds(0.5f);
            PlayLA("FIRE",0.5f);
            yield return new WaitForSeconds(0.5f);
            if(Level.Instance.IsActiveLI("HOSE")) {
                if(Level.Instance.IsActiveLI("INFLATABLEBOAT")) {
                    yield return new WaitForSeconds(0.5f);
                    // This branch does not call BlockUI(false) or DecSaveBlockCnt;
                    // SpecialAction_C1_L08_InflateBoat does both when the inflation ends.
                    Level.Instance.StartCoroutine(SpecialAction_C1_L08_InflateBoat());
                    
                } else {
                    yield return new WaitForSeconds(0.5f);
                    PlayLA("STEAMHOSE",0.3f);
                    BlockUI(false);
                    Level.Instance.DecSaveBlockCnt();
                }
            } else if(Level.Instance.IsActiveLD("PIPE")) {
                // PIPE is retired and STEAM becomes the target that Action_C1_L08_HOSE_STEAM
                // handles.
                DeactivateLD("PIPE");
                yield return new WaitForSeconds(0.5f);
                PlayLA("STEAMPIPE",0.3f);
                ActivateLD("STEAM");
                BlockUI(false);
                Level.Instance.DecSaveBlockCnt();
            } else {
                // Neither the hose nor the pipe is ready yet, so only the item's removal is
                // awaited.
                while(Level.Instance.IsActiveIO("MATCHES")) {
                    yield return null;
                }
                BlockUI(false);
                Level.Instance.DecSaveBlockCnt();
            }
        }

        /// <summary>
        /// Fits the hose on the pipe. If the fire is already lit (FIREPLACE inactive) and the boat
        /// image is active, inflation starts. Otherwise the action ends once the hose item is gone.
        /// </summary>
        private static IEnumerable Action_C1_L08_HOSE_PIPE() {
            Level.Instance.IncSaveBlockCnt();
            BlockUI(true);
            RemoveIO("HOSE");
            FadeInLI("HOSE",0.1f);
            DeactivateLD("PIPE");
            PlaySfx(SND.SFX_L08_USEHOSE);
            yield return new WaitForSeconds(0.5f);
            if(!Level.Instance.IsActiveLD("FIREPLACE") &&
                Level.Instance.IsActiveLI("INFLATABLEBOAT")) {
                yield return new WaitForSeconds(0.5f);
                Level.Instance.StartCoroutine(SpecialAction_C1_L08_InflateBoat());
            } else {
                while(Level.Instance.IsActiveIO("HOSE")) {
                    yield return null;
                }
                BlockUI(false);
                Level.Instance.DecSaveBlockCnt();
            }
        }

        /// <summary>
        /// Hose used on the STEAM target, which is opened only in the branches where the fire and
        /// the bolt are both done. The steam moves from the pipe to the hose, and the boat inflates
        /// if it is already laid out.
        /// </summary>
        private static IEnumerable Action_C1_L08_HOSE_STEAM() {
            Level.Instance.IncSaveBlockCnt();
            BlockUI(true);
            RemoveIO("HOSE");
            FadeInLI("HOSE",0.1f);
            DeactivateLD("STEAM");
            // Switches the steam animation from the pipe to the hose.
            Level.Instance.LAs["STEAMPIPE"].Disable(0);
            Level.Instance.LAs["STEAMHOSE"].Play(0);
            PlaySfx(SND.SFX_L08_USEHOSE);
            yield return new WaitForSeconds(0.5f);
            if (Level.Instance.IsActiveLI("INFLATABLEBOAT")) {
                yield return new WaitForSeconds(0.5f);
                Level.Instance.StartCoroutine(SpecialAction_C1_L08_InflateBoat());
            } else {
                while(Level.Instance.IsActiveIO("HOSE")) {
                    yield return null;
                }
                BlockUI(false);
                Level.Instance.DecSaveBlockCnt();
            }
        }

        /// <summary>
        /// Lays out the boat, which inflates right away only if the hose is in place and the fire
        /// is lit. Matches, hose and boat can therefore come in any order; whichever one completes
        /// the set starts the inflation.
        /// </summary>
        private static IEnumerable Action_C1_L08_INFLATABLEBOAT_FLOOR() {
            Level.Instance.IncSaveBlockCnt();
            BlockUI(true);
            RemoveIO("INFLATABLEBOAT");
            FadeInLI("INFLATABLEBOAT",0.1f);
            DeactivateLD("FLOOR");
            PlaySfx(SND.SFX_L08_USEINFLATABLEBOAT);
            yield return new WaitForSeconds(0.5f);
            if(Level.Instance.IsActiveLI("HOSE") &&
                !Level.Instance.IsActiveLD("FIREPLACE")) {
                yield return new WaitForSeconds(0.5f);
                Level.Instance.StartCoroutine(SpecialAction_C1_L08_InflateBoat());
            } else {
                while(Level.Instance.IsActiveIO("INFLATABLEBOAT")) {
                    yield return null;
                }
                BlockUI(false);
                Level.Instance.DecSaveBlockCnt();
            }
        }

        /// <summary>
        /// Places the stool on the crate. The STOOL image made active here is the precondition that
        /// Action_C1_L08_WRENCH_BOLT checks.
        /// </summary>
        private static IEnumerable Action_C1_L08_STOOL_CRATE() {
            Level.Instance.IncSaveBlockCnt();
            BlockUI(true);
            RemoveIO("STOOL");
            FadeInLI("STOOL",0.1f);
            DeactivateLD("CRATE");
            PlaySfx(SND.SFX_L08_USESTOOLONCRATE);
            while(Level.Instance.IsActiveIO("STOOL")) {
                yield return null;
            }
            BlockUI(false);
            Level.Instance.DecSaveBlockCnt();
        }

        /// <summary>
        /// Unscrews the bolt, but only while the STOOL image is active. Otherwise the wrench goes
        /// home and BOLTTOOHIGH is shown, with neither count raised.
        /// </summary>
        private static IEnumerable Action_C1_L08_WRENCH_BOLT() {
            if(Level.Instance.IsActiveLI("STOOL")) {
                Level.Instance.IncSaveBlockCnt();
                BlockUI(true);
                RemoveIO("WRENCH");

                // The wrench's APCI object is switched off while the scene's WRENCH image does the
                // turning.
                InvObj ioWrench = Level.Instance.Inv["WRENCH"];
                ioWrench.APCI.gameObject.SetActive(false);
                LocImg liWrench = Level.Instance.FindLI("WRENCH");
                ActivateLI("WRENCH");

                // ROLLER_WRENCH is found by name each time. It is set counter-clockwise here,
                // while fitting the spare wheel later uses SetCW.
                Roller roller = GameObject.Find("ROLLER_WRENCH").GetComponent<Roller>();
                roller.SetCCW();
                LocImg liBolt = Level.Instance.FindLI("BOLT");
                // The wrench image is placed on the bolt, and the roller on the wrench.
                liWrench.transform.position = liBolt.transform.position;
                roller.transform.position = liWrench.transform.position;
                roller.Activate();
                // After each frame's yield, the bolt's local rotation is copied from the wrench,
                // so both turn together until the roller reports completed.
                while(!roller.completed) {
                    yield return null;
                    liBolt.transform.localEulerAngles = liWrench.transform.localEulerAngles;
                }
                roller.Deactivate();
		
                FadeOutLI("WRENCH",0.5f);
                FadeOutLI("BOLT",0.5f);
                DeactivateLD("BOLT");
                // If FIREPLACE is still active the fire is not lit, so the PIPE target opens for
                // the hose. With the fire lit, the pipe steams and STEAM becomes the target
                // instead.
                if(Level.Instance.IsActiveLD("FIREPLACE")) {
                    ActivateLD("PIPE");
                } else {
                    PlayLA("STEAMPIPE",0.3f);
                    ActivateLD("STEAM");
                }
                yield return new WaitForSeconds(0.5f);
                // Waits for the WRENCH fade-out started above to finish.
                while(Level.Instance.IsActiveLI("WRENCH")) {
                    yield return null;
                }
                BlockUI(false);
                Level.Instance.DecSaveBlockCnt();
            } else {
                // Wrong-order branch: nothing was blocked or counted, so nothing needs releasing.
                AIOGoHome();
                Level.Instance.ShowMsg("BOLTTOOHIGH","Kate",MSGEXP.MSGE_SAD,"",3);
            }
        }

        /// <summary>
        /// Inflation sequence shared by the three boat triggers. Over dur = 5 s the flat boat grows
        /// from 1.0 to 1.95 of SCALEONE and fades out in 4 s (dur*0.8). The inflated boat grows
        /// from 0.56 to 1.0 and fades in over 2.5 s (dur*0.5), with a further argument of 0.5
        /// (dur*0.1). At the end it lowers the counts the triggering action left raised.
        /// </summary>
        private static IEnumerator SpecialAction_C1_L08_InflateBoat() {
            float dur = 5;
            LocImg liInflatable = Level.Instance.FindLI("INFLATABLEBOAT");
            LocImg liInflated = Level.Instance.FindLI("INFLATEDBOAT");
            PlaySfx(SND.SFX_L08_INFLATEBOAT);
            // The hose steam animation is disabled before the boats swap.
            DisableLA("STEAMHOSE");
            yield return new WaitForSeconds(0.8f);
            liInflatable.GetComponent<Scaler>().Scale(CONSTS.SCALEONE * 1.0f,CONSTS.SCALEONE * 1.95f,dur,Scaler.ScaleMode.SM_LINEAR,SAEB.SAEB_DEACTIVATE);
            liInflatable.fader.FadeOut(dur * 0.8f,Fader.FadeMode.FM_LINEAR,SAEB.SAEB_DEACTIVATE);
            ActivateLI("INFLATEDBOAT");
            liInflated.GetComponent<Scaler>().Scale(CONSTS.SCALEONE * 0.56f, CONSTS.SCALEONE * 1.0f, dur, Scaler.ScaleMode.SM_LINEAR, SAEB.SAEB_STOP);
            liInflated.fader.FadeIn(dur * 0.5f,Fader.FadeMode.FM_LINEAR,SAEB.SAEB_STOP,dur * 0.1f);
            // dur + 0.2 = 5.2 s outlasts the longest tween, the 5 s scales, before the UI is
            // released.
            yield return new WaitForSeconds(dur + 0.2f);
            Level.Instance.DecSaveBlockCnt();
            BlockUI(false);
        }

        /// <summary>
        /// Opens the tap, starts the water flow sound and the TAPWATER animation, and completes the
        /// level 3 s later. It blocks the UI but does not change the save block count.
        /// </summary>
        public static IEnumerator SpecialAction_C1_L08_ReleaseWater() {
            BlockUI(true);
            PlaySfx(SND.SFX_L08_OPENFAUCET);
            yield return new WaitForSeconds(0.5f);
            PlaySfx(SND.SFX_L08_WATERFLOW,true,1f,false);
            Level.Instance.LAs["TAPWATER"].Play(0.1f);
            yield return new WaitForSeconds(2.5f);
            BlockUI(false);
            Level.Instance.LevelCompleted();
        }

        /// <summary>
        /// Removes the cover board in the active zoom after 1.2 s of the screwdriver sound and
        /// opens the SPAREWHEEL target beneath it.
        /// </summary>
        private static IEnumerable Action_C1_L09_SCREWDRIVER_COVERBOARD() {
            Level.Instance.IncSaveBlockCnt();
            BlockUI(true);
            RemoveIO("SCREWDRIVER");
            PlaySfx(SND.SFX_L09_USESCREWDRIVER);
            yield return new WaitForSeconds(1.2f);
            // The zoom is read after the wait, so it is whichever zoom is active at that moment.
            Zoom z = Level.Instance.activezoom;
            z.FadeOutLI("COVERBOARD",0.5f);
            DeactivateLD("COVERBOARD",z);
            ActivateLD("SPAREWHEEL",z);
            // The loop exits as soon as either the screwdriver item or the zoom's cover board
            // image stops being active.
            while(Level.Instance.IsActiveIO("SCREWDRIVER") &&
                  z.IsActiveLI("COVERBOARD")) {
                yield return null;
            }
            BlockUI(false);
            Level.Instance.DecSaveBlockCnt();
        }

        /// <summary>
        /// Shows the jack both in the active zoom (CARJACK) and at scene level (CAR_JACK).
        /// </summary>
        private static IEnumerable Action_C1_L09_CARJACK_CARJACKPLACE() {
            Level.Instance.IncSaveBlockCnt();
            BlockUI(true);
            RemoveIO("CARJACK");
            Zoom z = Level.Instance.activezoom;
            z.FadeInLI("CARJACK",0.1f);
            FadeInLI("CAR_JACK",0.1f);
            PlaySfx(SND.SFX_L09_PLACECARJACK);
            while(Level.Instance.IsActiveIO("CARJACK")) {
                yield return null;
            }
            BlockUI(false);
            Level.Instance.DecSaveBlockCnt();
        }

        /// <summary>
        /// Takes off the flat wheel. The wrench is not removed from inventory; its scene image
        /// turns NUT0 to NUT3 in turn, and each nut is deactivated after its turn. The wheel images
        /// then fade and the WHEELPLACE target opens.
        /// </summary>
        private static IEnumerable Action_C1_L09_WRENCH_BROKENWHEEL() {
            Level.Instance.IncSaveBlockCnt();
            BlockUI(true);
            Zoom z = Level.Instance.activezoom;

            InvObj ioWrench = Level.Instance.Inv["WRENCH"];
            ioWrench.APCI.gameObject.SetActive(false);
            LocImg liWrench = z.FindLI("WRENCH");
            // Only z differs: the wrench sits 0.5 units toward -z from each nut, with x and y
            // aligned to it.
            Vector3 WrenchZOffset = new Vector3(0,0,-0.5f);

            z.ActivateLI("WRENCH");
            Mover mWrench = liWrench.gameObject.GetComponent<Mover>();

            Roller roller = GameObject.Find("ROLLER_WRENCH").GetComponent<Roller>();
            roller.SetCCW();

            // nextbolt picks the nut by name: "NUT" + 0 gives "NUT0". It reaches 3 over the four
            // unrolled steps below.
            int nextbolt = 0;
            LocImg liBolt = z.FindLI("NUT" + nextbolt);
            liWrench.transform.position = liBolt.transform.position + WrenchZOffset;
            roller.transform.position = liWrench.transform.position;
            roller.Activate();
            while(!roller.completed) {
                yield return null;
                liBolt.transform.localEulerAngles = liWrench.transform.localEulerAngles;
            }
            z.DeactivateLI("NUT" + nextbolt);
            roller.Deactivate();
            nextbolt++;

            liBolt = z.FindLI("NUT" + nextbolt);
            // Moves the wrench to the next nut over 0.5 s with smoothstep easing. The roller is
            // placed on the wrench only after the move ends.
            mWrench.MoveTo(liBolt.transform.localPosition + WrenchZOffset ,0.5f,Mover.MoveMode.MM_SMOOTHSTEP,SAEB.SAEB_STOP,0,true);
            while(mWrench.moving) {
                yield return null;
            }
            roller.transform.position = liWrench.transform.position;
            roller.Activate();
            while(!roller.completed) {
                yield return null;
                liBolt.transform.localEulerAngles = liWrench.transform.localEulerAngles;
            }
            z.DeactivateLI("NUT" + nextbolt);
            roller.Deactivate();
            nextbolt++;

            liBolt = z.FindLI("NUT" + nextbolt);
            mWrench.MoveTo(liBolt.transform.localPosition + WrenchZOffset,0.5f,Mover.MoveMode.MM_SMOOTHSTEP,SAEB.SAEB_STOP,0,true);
            while(mWrench.moving) {
                yield return null;
            }
            roller.transform.position = liWrench.transform.position;
            roller.Activate();
            while(!roller.completed) {
                yield return null;
                liBolt.transform.localEulerAngles = liWrench.transform.localEulerAngles;
            }
            z.DeactivateLI("NUT" + nextbolt);
            roller.Deactivate();
            nextbolt++;

            liBolt = z.FindLI("NUT" + nextbolt);
            mWrench.MoveTo(liBolt.transform.localPosition + WrenchZOffset,0.5f,Mover.MoveMode.MM_SMOOTHSTEP,SAEB.SAEB_STOP,0,true);
            while(mWrench.moving) {
                yield return null;
            }
            roller.transform.position = liWrench.transform.position;
            roller.Activate();
            while(!roller.completed) {
                yield return null;
                liBolt.transform.localEulerAngles = liWrench.transform.localEulerAngles;
            }
            z.DeactivateLI("NUT" + nextbolt);
            roller.Deactivate();
            // After NUT3 the wrench image is dropped, and its APCI is re-enabled and sent home.
            // The wrench stays in inventory for Action_C1_L09_WRENCH_SPAREWHEEL.
            yield return new WaitForSeconds(0.1f);
            z.DeactivateLI("WRENCH");
            ioWrench.APCI.gameObject.SetActive(true);
            ioWrench.APCIGoHome();
            z.FadeOutLI("FLATTIRE",0.5f);
            FadeOutLI("CARFLATTIRE");
            FadeInLI("NOWHEEL");
            // Waits only on the zoom's FLATTIRE fade; the scene-level fades started with it are
            // not awaited.
            while(z.IsActiveLI("FLATTIRE")) {
                yield return null;
            }
            z.DeactivateLD("BROKENWHEEL");
            z.ActivateLD("WHEELPLACE");
            BlockUI(false);
            Level.Instance.DecSaveBlockCnt();
        }

        /// <summary>
        /// Fits the spare: the new tire and the four nuts NUT0 to NUT3 fade in, and SPAREWHEEL is
        /// activated again in the zoom as the wrench's next target.
        /// </summary>
        private static IEnumerable Action_C1_L09_SPAREWHEEL_WHEELPLACE() {
            Level.Instance.IncSaveBlockCnt();
            BlockUI(true);
            RemoveIO("SPAREWHEEL");
            Zoom z = Level.Instance.activezoom;
            z.DeactivateLD("WHEELPLACE");
            z.FadeInLI("NEWTIRE",0.1f);
            for(int a = 0; a < 4; a++) {
                z.FadeInLI("NUT" + a,0.1f);
            }
            FadeOutLI("NOWHEEL");
            z.ActivateLD("SPAREWHEEL");
            PlaySfx(SND.SFX_L09_PLACEWHEEL);
            // Waits on the scene-level NOWHEEL image fading out.
            while(Level.Instance.IsActiveLI("NOWHEEL")) {
                yield return null;
            }
            BlockUI(false);
            Level.Instance.DecSaveBlockCnt();

        }

        /// <summary>
        /// Tightens the four nuts clockwise, but only when the active zoom's ID is CARSIDE;
        /// anywhere else the wrench just goes home. The nut steps repeat the removal loop, without
        /// the z offset and without deactivating nuts. The wrench is then removed from inventory
        /// and the level completes.
        /// </summary>
        private static IEnumerable Action_C1_L09_WRENCH_SPAREWHEEL() {
            if(Level.Instance.activezoom.ID == "CARSIDE") {
                Level.Instance.IncSaveBlockCnt();
                BlockUI(true);
                Zoom z = Level.Instance.activezoom;

                z.ActivateLI("WRENCH");
                InvObj ioWrench = Level.Instance.Inv["WRENCH"];
                ioWrench.APCI.gameObject.SetActive(false);
                LocImg liWrench = z.FindLI("WRENCH");
                z.ActivateLI("WRENCH");

                Mover mWrench = liWrench.gameObject.GetComponent<Mover>();
                Roller roller = GameObject.Find("ROLLER_WRENCH").GetComponent<Roller>();
                roller.SetCW();

                int nextbolt = 0;
                LocImg liBolt = z.FindLI("NUT" + nextbolt);
                liWrench.transform.position = liBolt.transform.position;
                roller.transform.position = liWrench.transform.position;
                roller.Activate();
                while(!roller.completed) {
                    yield return null;
                    liBolt.transform.localEulerAngles = liWrench.transform.localEulerAngles;
                }
                roller.Deactivate();
                nextbolt++;

                liBolt = z.FindLI("NUT" + nextbolt);
                mWrench.MoveTo(liBolt.transform.localPosition ,0.5f,Mover.MoveMode.MM_SMOOTHSTEP,SAEB.SAEB_STOP,0,true);
                while(mWrench.moving) {
                    yield return null;
                }
                roller.transform.position = liWrench.transform.position;
                roller.Activate();
                while(!roller.completed) {
                    yield return null;
                    liBolt.transform.localEulerAngles = liWrench.transform.localEulerAngles;
                }
                roller.Deactivate();
                nextbolt++;

                liBolt = z.FindLI("NUT" + nextbolt);
                mWrench.MoveTo(liBolt.transform.localPosition,0.5f,Mover.MoveMode.MM_SMOOTHSTEP,SAEB.SAEB_STOP,0,true);
                while(mWrench.moving) {
                    yield return null;
                }
                roller.transform.position = liWrench.transform.position;
                roller.Activate();
                while(!roller.completed) {
                    yield return null;
                    liBolt.transform.localEulerAngles = liWrench.transform.localEulerAngles;
                }
                roller.Deactivate();
                nextbolt++;

                liBolt = z.FindLI("NUT" + nextbolt);
                mWrench.MoveTo(liBolt.transform.localPosition,0.5f,Mover.MoveMode.MM_SMOOTHSTEP,SAEB.SAEB_STOP,0,true);
                while(mWrench.moving) {
                    yield return null;
                }
                roller.transform.position = liWrench.transform.position;
                roller.Activate();
                while(!roller.completed) {
                    yield return null;
                    liBolt.transform.localEulerAngles = liWrench.transform.localEulerAngles;
                }
                roller.Deactivate();
                yield return new WaitForSeconds(0.5f);
                z.DeactivateLI("WRENCH");
                ioWrench.APCI.gameObject.SetActive(true);
                // The loop below waits until the WRENCH item is really gone before the zoom is
                // hidden.
                RemoveIO("WRENCH",0);
                while(Level.Instance.IsActiveIO("WRENCH")) {
                    yield return null;
                }
                Level.Instance.HideActiveZoom();
                yield return new WaitForSeconds(0.8f);
                BlockUI(false);
                Level.Instance.DecSaveBlockCnt();
                Level.Instance.LevelCompleted();
            } else {
                AIOGoHome();
            }
        }

        /// <summary>
        /// First trunk step: TRUNKLID fades in the active zoom and NEWTIRELID becomes the next
        /// target. The wait watches the scene-level TRUNKLID image.
        /// </summary>
        public static IEnumerator SpecialAction_C1_L09_OpenTrunk() {
            Level.Instance.IncSaveBlockCnt();
            BlockUI(true);
            Zoom z = Level.Instance.activezoom;
            z.FadeOutLI("TRUNKLID",0.1f);
            DeactivateLD("TRUNKLID",z);
            ActivateLD("NEWTIRELID",z);
            PlaySfx(SND.SFX_L09_REMOVECOVERBOARD);
            while(Level.Instance.IsActiveLI("TRUNKLID")) {
                yield return null;
            }
            BlockUI(false);
            Level.Instance.DecSaveBlockCnt();
        }

        /// <summary>
        /// Second trunk step: NEWTIRELID gives way to the COVERBOARD target that the screwdriver
        /// action uses.
        /// </summary>
        public static IEnumerator SpecialAction_C1_L09_RemoveNewTireLid() {
            Level.Instance.IncSaveBlockCnt();
            BlockUI(true);
            Zoom z = Level.Instance.activezoom;
            z.FadeOutLI("NEWTIRELID",0.1f);
            DeactivateLD("NEWTIRELID",z);
            ActivateLD("COVERBOARD",z);
            PlaySfx(SND.SFX_L09_REMOVECOVERBOARD);
            while(Level.Instance.IsActiveLI("NEWTIRELID")) {
                yield return null;
            }
            BlockUI(false);
            Level.Instance.DecSaveBlockCnt();
        }

        /// <summary>
        /// Turns the SPAREWHEEL target into an inventory item. The item is created from its InvTF
        /// template and its slot is snapped to targetPos. Its APCI starts at the centre of the
        /// zoom's wheel image, and NewIOGoHome sends it into the inventory.
        /// </summary>
        public static IEnumerator SpecialAction_C1_L09_PickUpSpareWheel() {
            BlockUI(true);
            Level.Instance.IncSaveBlockCnt();
            Zoom z = Level.Instance.activezoom;
            DeactivateLD("SPAREWHEEL",z);
		
            IOToFind iotfSpareWheel = Level.Instance.InvTF["SPAREWHEEL"];
            Level.Instance.CreateIO(iotfSpareWheel);
            // targetPos is read only after RecalcPositionsIO has run, right after the item is
            // created.
            Level.Instance.RecalcPositionsIO();
            InvObj ioSpareWheel = Level.Instance.Inv["SPAREWHEEL"];
            ioSpareWheel.transform.localPosition = ioSpareWheel.targetPos;
            ioSpareWheel.APCI.transform.position = z.FindLI("SPAREWHEEL").GetCenter();
            // The Mover is taken here so the loop below can wait on the move that follows
            // NewIOGoHome.
            Mover mover = ioSpareWheel.APCI.gameObject.GetComponent<Mover>();
            NewIOGoHome(ioSpareWheel);
            DeactivateLI("SPAREWHEEL",z);
            PlaySfx(SND.SFX_L09_GETWHEEL);
            yield return new WaitForSeconds(0.5f);
            Level.Instance.HideActiveZoom();
            while(mover.moving) {
                yield return null;
            }
            // TRUNK is retired only after the wheel's mover has stopped.
            DeactivateLD("TRUNK");
            Level.Instance.DecSaveBlockCnt();
            BlockUI(false);
        }

        /// <summary>
        /// Raises the car by 30 units over 0.5 s on each use and counts the uses in the CarPos
        /// parameter.
        /// </summary>
        public static IEnumerator SpecialAction_C1_L09_LiftCar() {
            BlockUI(true);
            Level.Instance.IncSaveBlockCnt();
            LocImg liCar = Level.Instance.activezoom.FindLI("CAR");
            liCar.GetComponent<Mover>().MoveTo(liCar.transform.localPosition + new Vector3(0,30,0),0.5f,Mover.MoveMode.MM_SMOOTHSTEP,SAEB.SAEB_STOP,0,true);
            PlaySfx(SND.SFX_L09_USECARJACK);
            yield return new WaitForSeconds(1f);
            // CarPos defaults to 0, so the first use stores 1, the second 2 and the third 3.
            int cpos = Level.Instance.GetIntParam("CarPos",0);
            cpos++;
            Level.Instance.SetIntParam("CarPos",cpos);
            // Only an exact 3 retires CARJACKPLACE and opens BROKENWHEEL.
            if (cpos == 3) {
                DeactivateLD("CARJACKPLACE",Level.Instance.activezoom);
                ActivateLD("BROKENWHEEL",Level.Instance.activezoom);
            }
            Level.Instance.DecSaveBlockCnt();
            BlockUI(false);
        }
    }
}
