/*
 * Runs one zoom close-up panel. Awake records the panel's hidden position and builds a click
 * collider over the close button. Start waits one frame, collects the panel's hidden pieces,
 * images, details and animations from four container objects, and then hides the panel. Show and
 * Hide run a 0.3 second move, scale and fade together and set a phase; Update polls that phase
 * until all three animators stop, then runs the level hooks or deactivates the panel. The
 * special-case region adds per-level, per-ID minigame and item handling around showing and hiding.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    public class Zoom : MonoBehaviour
    {
        /// <summary>
        /// Matched against literal IDs by the special-case hooks, so a renamed GameObject stops its
        /// level behaviour from firing.
        /// </summary>
        public string ID;

        public LocDet parentLD;
        public Transform ClosePos;
        public GameObject goBtnClose, ALD, ALI, APCH, AANIM;
        public List<PieceHidden> PCHs = new List<PieceHidden>();
        public List<LocImg> LIs = new List<LocImg>();
        public List<LocDet> LDs = new List<LocDet>();
        public Dictionary<string, LocAnim> LAs = new Dictionary<string, LocAnim>();

        /// <summary>
        /// Local position the panel sits at while hidden. It is the start of the show move and the
        /// end of the hide move, and it is computed once in Awake.
        /// </summary>
        Vector3 closedpos;

        private Mover mover;
        public Scaler scaler;
        private Fader fader;
        /// <summary>
        /// Starts at -1, which no case handles. Show sets 20 and PerformHiding sets 10. On
        /// completion Update moves it to 21 or 11, which also match no case, so each completion
        /// hook runs once per Show or Hide.
        /// </summary>
        private int phase = -1;

        /// <summary>
        /// Drops the first two characters of the GameObject name, so a name "ABDOOR" gives ID
        /// "DOOR". A name shorter than two characters throws.
        /// </summary>
        public void SetupID() { ID = name.Substring(2); }
        void Awake()
        {
            // Uses the serialized local positions before Start moves the panel, so the offset is
            // applied to the authored position.
            closedpos = transform.localPosition + ClosePos.localPosition;
            // Must run before the collider offset below, which reads this local position.
            goBtnClose.transform.localPosition = new Vector3(988f, 2f);

            mover = GetComponent<Mover>();
            scaler = GetComponent<Scaler>();
            fader = GetComponent<Fader>();

            // On level 13 the close button is hidden and no click collider is added, so no
            // OnMouseDown click can come from the close button.
            if (GC.Instance.curlevel == 13)
            {
                goBtnClose.SetActive(false);
            }
            else
            {
                //populate btn zoom-close collider data
                CircleCollider2D cc = gameObject.AddComponent<CircleCollider2D>();
                CircleCollider2D btncc = goBtnClose.GetComponent<CircleCollider2D>();
                // Places the panel's collider where the button's collider was. For example, a
                // button collider offset of (5, 0) gives (993, 2).
                cc.offset = new Vector2(goBtnClose.transform.localPosition.x, goBtnClose.transform.localPosition.y) + btncc.offset;
                cc.radius = btncc.radius;
                // With the button's own collider off, clicks in that area reach this object's
                // collider and OnMouseDown.
                btncc.enabled = false;
            }
        }

        IEnumerator Start()
        {
            // Starts the panel at its hidden position, so the first Show moves from there.
            transform.localPosition = closedpos;

            //populate PCHs
            yield return null;
            // The lists are replaced only after the one-frame wait. Any Find call before then sees
            // the empty initial lists, and Single throws.
            PCHs = new List<PieceHidden>(APCH.GetComponentsInChildren<PieceHidden>(true));
            foreach (var l in PCHs) l.SetupID();

            //populate LDs
            LDs = new List<LocDet>(ALD.GetComponentsInChildren<LocDet>(true));
            foreach (var l in LDs) l.SetupID();

            //populate LIs
            LIs = new List<LocImg>(ALI.GetComponentsInChildren<LocImg>(true));
            foreach (var l in LIs) l.SetupID();

            //populate LocAnims
            var las = AANIM.GetComponentsInChildren<LocAnim>(true);
            foreach (var l in las)
            {
                l.SetupID();
                // Keyed by ID, so a later animation with a duplicate ID overwrites the earlier
                // one.
                LAs[l.ID] = l;
            }
            foreach (var kvp in LAs)
            {
                // Starts every enabled animation that is not already running, once, at load.
                if (kvp.Value.Enabled && !kvp.Value.playing)
                {
                    kvp.Value.Play();
                }
            }

            //deactivate gameobject
            gameObject.SetActive(false);
        }

        void Update()
        {
            switch (phase)
            {
                case 0:
                    break;

                // Hide is finished only when the move, the scale and the fade have all stopped.
                case 10:
                    if (!mover.moving && !scaler.scaling && !fader.fading)
                    {
                        phase++;

                        SpecialCaseAfterHide();
                        // Deactivating stops Update, so the phase stays at 11 until the next Show.
                        gameObject.SetActive(false);
                    }
                    break;

                // The show hooks wait until the panel is fully in place.
                case 20:
                    if (!mover.moving && !scaler.scaling && !fader.fading)
                    {
                        phase++;
                        SpecialCaseOnShow();
                    }
                    break;
            }
        }

        public void Show()
        {
            // Must come first, because Update and the animators' per-frame work do not run on an
            // inactive object.
            gameObject.SetActive(true);

            SpecialCaseBeforeShow();

            GC.Instance.SfxPlay(SND.SFX_ZOOMSHOW);

            mover.Move(closedpos, CONSTS.ZOOMPOS, 0.3f, Mover.MoveMode.MM_SMOOTHSTEP);
            scaler.ScaleIn(0.3f, Scaler.ScaleMode.SM_SMOOTHSTEP);
            fader.FadeIn(0.3f, Fader.FadeMode.FM_SMOOTHSTEP);
            // Set after starting the animators, so the next Update checks their flags.
            phase = 20;
        }

        public void Hide()
        {
            // A false result cancels the hide animation, leaving the hook to handle closing.
            if (SpecialCaseBeforeHide())
            {
                PerformHiding();
            }
        }

        /// <summary>
        /// Public entry that skips SpecialCaseBeforeHide and starts the hide animation directly.
        /// </summary>
        public void PerformHiding()
        {
            GC.Instance.SfxPlay(SND.SFX_ZOOMHIDE);

            mover.Move(CONSTS.ZOOMPOS, closedpos, 0.3f, Mover.MoveMode.MM_SMOOTHSTEP);
            scaler.ScaleOut(0.3f, Scaler.ScaleMode.SM_SMOOTHSTEP);
            fader.FadeOut(0.3f, Fader.FadeMode.FM_SMOOTHSTEP);
            phase = 10;
        }

        /// <summary>
        /// Single throws if no piece, or more than one piece, has this ID and Ord, so each pair
        /// must be unique. The Activate and Deactivate wrappers inherit this.
        /// </summary>
        public PieceHidden FindPCH(string pchid, int ord) { return PCHs.Single(pch => pch.ID == pchid && pch.Ord == ord); }
        public void ActivatePCH(string pchid, int ord) { FindPCH(pchid, ord).gameObject.SetActive(true); }
        public void DeactivatePCH(string pchid, int ord) { FindPCH(pchid, ord).gameObject.SetActive(false); }

        public LocImg FindLI(string liid) { return LIs.Single(l => l.ID == liid); }
        public void ActivateLI(string liid) { FindLI(liid).gameObject.SetActive(true); }
        public void DeactivateLI(string liid) { FindLI(liid).gameObject.SetActive(false); }
        /// <summary>
        /// Returns false for a missing ID instead of throwing. Duplicate IDs still pass ExistsLI
        /// and then throw in FindLI.
        /// </summary>
        public bool IsActiveLI(string id)
        {
            if (ExistsLI(id)) return FindLI(id).gameObject.activeSelf;
            return false;
        }
        public bool ExistsLI(string id) { return LIs.Any(li => li.ID == id); }
        public void FadeInLI(string liid, float dur = 0.5f) { FindLI(liid).fader.FadeIn(dur, Fader.FadeMode.FM_LINEAR); }
        /// <summary>
        /// Returns the duration so a caller can wait out the fade. The flag passed asks the fader
        /// to deactivate the image afterwards.
        /// </summary>
        public float FadeOutLI(string liid, float dur = 0.5f)
        {
            LocImg li = FindLI(liid);

            li.fader.FadeOut(dur, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_DEACTIVATE);

            return dur;
        }

        public LocDet FindLD(string ldid) { return LDs.Single(l => l.ID == ldid); }
        public void ActivateLD(string ldid) { FindLD(ldid).gameObject.SetActive(true); }
        public void DeactivateLD(string ldid) { FindLD(ldid).gameObject.SetActive(false); }
        /// <summary>
        /// Same missing-ID guard as IsActiveLI, applied to the detail list.
        /// </summary>
        public bool IsActiveLD(string id)
        {
            if (ExistsLD(id)) return FindLD(id).gameObject.activeSelf;
            return false;
        }
        public bool ExistsLD(string id) { return LDs.Any(ld => ld.ID == id); }

        /// <summary>
        /// The hide goes through Level rather than calling Hide, and it is ignored while the UI is
        /// blocked.
        /// </summary>
        void OnMouseDown()
        {
            if (!GC.Instance.blockUI)
            {
                GC.Instance.SfxPlay(SND.SFX_CLICK);

                Level.Instance.HideZoom(this);
            }
        }

        #region special cases
        /// <summary>
        /// Runs after the panel is activated but before the show animation, for setup that must be
        /// in place while the panel zooms in.
        /// </summary>
        private void SpecialCaseBeforeShow()
        {
            if (GC.Instance.curlevel == 3)
            {
                if (ID == "TRAPDOOR")
                {
                    DeactivatePCH("KEY", 0);
                }
            }
            else if (GC.Instance.curlevel == 9)
            {
                if (ID == "CARSIDE")
                {
                    LocImg carli = FindLI("CAR");
                    // Each step of the CarPos parameter raises the car 30 units. For example, a
                    // value of 2 gives a y offset of 60 from L09CARPOS.
                    carli.transform.localPosition = CONSTS.L09CARPOS + new Vector3(0f, Level.Instance.GetIntParam("CarPos", 0) * 30f);
                }
            }
            else if (GC.Instance.curlevel == 10)
            {
                if (ID == "PHONE")
                {
                    GC.Instance.SfxPlay(SND.SFX_L10_PHONE_PICKUP, false, 1f, true);
                }
            }
            else if (GC.Instance.curlevel == 17)
            {
                if (ID == "TERMINAL")
                {
                    // Resets the minigame each time the panel opens.
                    Level.Instance.FindMG("TERMINAL").ResetMG();
                }
            }
            else if (GC.Instance.curlevel == 22)
            {
                if (ID == "FROGS")
                {
                    Level.Instance.FindMG("FROGS").ResetMG();
                }
            }
            else if (GC.Instance.curlevel == 26)
            {
                if (ID == "BLOCKS")
                {
                    (Level.Instance.FindMG("BLOCKS") as MG_L26_BLOCKS).ResetMG();
                }
            }
            else if (GC.Instance.curlevel == 28)
            {
                if (ID == "POTIONTABLE")
                {
                    (Level.Instance.FindMG("POTION") as MG_L28_POTION).ResetMG();
                }
            }
            else if (GC.Instance.curlevel == 31)
            {
                if (ID == "UNDERWATER")
                {
                    GC.Instance.SfxPlay(SND.SFX_L31_GOUNDERWATER, false, 1f, true);
                    (Level.Instance.FindMG("DIVING") as MG_L31_DIVING).ResetMG();
                }
            }
            else if (GC.Instance.curlevel == 49)
            {
                if (ID == "TEAPARTY")
                {
                    // The indexer throws if no animation has the ID "Flame". The animation only
                    // replays when it is enabled.
                    LocAnim la = LAs["Flame"];
                    if (la.Enabled)
                    {
                        la.Play();
                    }
                }
            }
        }
        /// <summary>
        /// Called once from Update after the show animation finishes. For most listed IDs it
        /// reveals the level's minigame only when the panel is fully zoomed in.
        /// </summary>
        private void SpecialCaseOnShow()
        {
            if (GC.Instance.curlevel == 2)
            {
                if (ID == "KEYPAD")
                {
                    Level.Instance.SetMGVisible(true);

                    // The skip-puzzle tutorial is shown only when its button is visible.
                    if (GC.Instance.MF.BtnSkipPuzzle.gameObject.activeSelf)
                    {
                        TutorialController.Instance.Show(TutorialController.TUTSTAGE.TS_SKIPPUZZLE, 1f);
                    }
                }
            }
            else if (GC.Instance.curlevel == 3)
            {
                if (ID == "TRAPDOOR")
                {
                    Level.Instance.SetMGVisible(true);
                }
            }
            else if (GC.Instance.curlevel == 14)
            {
                if (ID == "PORTRAIT")
                {
                    Level.Instance.SetMGVisible(true);
                }
            }
            else if (GC.Instance.curlevel == 15)
            {
                if (ID == "TILES")
                {
                    Level.Instance.SetMGVisible(true);
                }
            }
            else if (GC.Instance.curlevel == 17)
            {
                if (ID == "PASSPORT")
                {
                    // IsActiveLI returns false for a missing flag image, so in that case the
                    // message also starts.
                    if (!IsActiveLI("FLAG_MSGSHOWN"))
                    {
                        // Running it on Level.Instance keeps it alive when this panel is
                        // deactivated.
                        Level.Instance.StartCoroutine(Actions.SpecialAction_C2_L07_PASSPORTMSG());
                    }
                }
                else if (ID == "TERMINAL")
                {
                    Level.Instance.SetMGVisible(true);
                }
            }
            else if (GC.Instance.curlevel == 20)
            {
                if (ID == "BALLOON")
                {
                    Level.Instance.SetMGVisible(true);
                }
            }
            else if (GC.Instance.curlevel == 22)
            {
                if (ID == "FROGS")
                {
                    Level.Instance.SetMGVisible(true);
                }
            }
            else if (GC.Instance.curlevel == 23)
            {
                if (ID == "LEFTEYE" || ID == "RIGHTEYE")
                {
                    Level.Instance.SetMGVisible(true);
                }
            }
            else if (GC.Instance.curlevel == 26)
            {
                if (ID == "BLOCKS")
                {
                    Level.Instance.SetMGVisible(true);
                    (Level.Instance.FindMG("BLOCKS") as MG_L26_BLOCKS).Activate();
                }
            }
            else if (GC.Instance.curlevel == 28)
            {
                if (ID == "POTIONTABLE")
                {
                    Level.Instance.SetMGVisible(true);
                }
            }
            else if (GC.Instance.curlevel == 31)
            {
                if (ID == "UNDERWATER")
                {
                    (Level.Instance.FindMG("DIVING") as MG_L31_DIVING).Activate();
                    Level.Instance.SetMGVisible(true);
                }
            }
            else if (GC.Instance.curlevel == 32)
            {
                if (ID == "DOOR")
                {
                    Level.Instance.SetMGVisible(true);
                }
            }
            else if (GC.Instance.curlevel == 34)
            {
                if (ID == "REDBOX")
                {
                    Level.Instance.SetMGVisible(true);
                }
            }
            else if (GC.Instance.curlevel == 37)
            {
                if (ID == "PAPER")
                {
                    Level.Instance.SetMGVisible(true);
                }
            }
            else if (GC.Instance.curlevel == 42)
            {
                if (ID == "BALLOONBASKET")
                {
                    Level.Instance.SetMGVisible(true);
                }
            }
            else if (GC.Instance.curlevel == 44)
            {
                if (ID == "DOORMECHANISM")
                {
                    Level.Instance.SetMGVisible(true);
                }
            }
            else if (GC.Instance.curlevel == 48)
            {
                if (ID == "WINDOW")
                {
                    Level.Instance.SetMGVisible(true);
                }

                // Sits outside the WINDOW check, so on level 48 any zoom can start the masonry
                // step. It needs all three bricks and an inactive SANDBUCKET image.
                if (Level.Instance.CheckIOsPresentActiveAndStill("BRICKS0", "BRICKS1", "BRICKS2"))
                {
                    if (!IsActiveLI("SANDBUCKET"))
                    {
                        Level.Instance.StartCoroutine((Level.Instance.FindMG("MASONRY") as MG_L48_MASONRY).Activate());
                    }
                }
            }
            else if (GC.Instance.curlevel == 54)
            {
                if (ID == "ENGINE")
                {
                    Level.Instance.SetMGVisible(true);
                }
            }
            else if (GC.Instance.curlevel == 57)
            {
                if (ID == "LOCK")
                {
                    Level.Instance.SetMGVisible(true);
                }
            }
            else if (GC.Instance.curlevel == 58)
            {
                if (ID == "PHONOGRAPH")
                {
                    Level.Instance.SetMGVisible(true);
                }
            }
        }

        /// <summary>
        /// Returns false only for level 3's TRAPDOOR with the pad moved; every other path falls
        /// through to true and the hide proceeds.
        /// </summary>
        private bool SpecialCaseBeforeHide()
        {
            if (GC.Instance.curlevel == 2)
            {
                if (ID == "KEYPAD")
                {
                    Level.Instance.SetMGVisible(false);
                }
                else
                {
                    //if blacklight is open, close it
                    SpecialImg img = Level.Instance.FindSI("BLACKLIGHT");
                    // If the blacklight image is still open, it is returned to inventory before
                    // the hide: the item icon is shown at the image's position, sent home over 0.2
                    // seconds, and made clickable again.
                    if (img.gameObject.activeSelf)
                    {
                        InvObj io = Level.Instance.Inv["BLACKLIGHT"];

                        io.APCI.position = img.transform.position;
                        io.APCI.gameObject.SetActive(true);
                        img.gameObject.SetActive(false);
                        io.APCIGoHome(0.2f);

                        io.gameObject.GetComponent<Collider2D>().enabled = true;
                    }
                }
            }
            else if (GC.Instance.curlevel == 3)
            {
                if (ID == "TRAPDOOR")
                {
                    Level.Instance.SetMGVisible(false);

                    LocImg pad = FindLI("PAD");
                    // Any nonzero x means the pad has been moved. A coroutine on Level.Instance
                    // then takes over closing, and the normal hide is skipped.
                    if (pad.transform.localPosition.x != 0f)
                    {
                        Level.Instance.StartCoroutine(Actions.SpecialAction_C1_L03_CloseTrapDoor());
                        return false;
                    }
                }
            }
            else if (GC.Instance.curlevel == 14)
            {
                if (ID == "PORTRAIT")
                {
                    Level.Instance.SetMGVisible(false);
                }
            }
            else if (GC.Instance.curlevel == 15)
            {
                if (ID == "TILES")
                {
                    Level.Instance.SetMGVisible(false);
                }
            }
            else if (GC.Instance.curlevel == 17)
            {
                if (ID == "TERMINAL")
                {
                    Level.Instance.SetMGVisible(false);
                }
            }
            else if (GC.Instance.curlevel == 20)
            {
                if (ID == "BALLOON")
                {
                    Level.Instance.SetMGVisible(false);
                }
            }
            else if (GC.Instance.curlevel == 22)
            {
                if (ID == "FROGS")
                {
                    Level.Instance.SetMGVisible(false);
                }
            }
            else if (GC.Instance.curlevel == 23)
            {
                if (ID == "LEFTEYE" || ID == "RIGHTEYE")
                {
                    Level.Instance.SetMGVisible(false);
                }
            }
            else if (GC.Instance.curlevel == 26)
            {
                if (ID == "BLOCKS")
                {
                    Level.Instance.SetMGVisible(false);
                    (Level.Instance.FindMG("BLOCKS") as MG_L26_BLOCKS).Deactivate();
                }
            }
            else if (GC.Instance.curlevel == 28)
            {
                if (ID == "POTIONTABLE")
                {
                    Level.Instance.SetMGVisible(false);
                }
            }
            else if (GC.Instance.curlevel == 31)
            {
                if (ID == "UNDERWATER")
                {
                    (Level.Instance.FindMG("DIVING") as MG_L31_DIVING).Deactivate();
                    Level.Instance.SetMGVisible(false);
                }
            }
            else if (GC.Instance.curlevel == 32)
            {
                if (ID == "DOOR")
                {
                    Level.Instance.SetMGVisible(false);
                }
            }
            else if (GC.Instance.curlevel == 34)
            {
                if (ID == "REDBOX")
                {
                    Level.Instance.SetMGVisible(false);
                }
            }
            else if (GC.Instance.curlevel == 37)
            {
                if (ID == "PAPER")
                {
                    Level.Instance.SetMGVisible(false);
                }
            }
            else if (GC.Instance.curlevel == 42)
            {
                if (ID == "BALLOONBASKET")
                {
                    Level.Instance.SetMGVisible(false);
                }
            }
            else if (GC.Instance.curlevel == 44)
            {
                if (ID == "DOORMECHANISM")
                {
                    Level.Instance.SetMGVisible(false);
                }
            }
            else if (GC.Instance.curlevel == 48)
            {
                if (ID == "WINDOW")
                {
                    Level.Instance.SetMGVisible(false);
                }
            }
            else if (GC.Instance.curlevel == 49)
            {
                if (ID == "TEAPARTY")
                {
                    // Looks the panel up through Level's dictionary rather than using this
                    // instance.
                    Zoom z = Level.Instance.Zooms["TEAPARTY"];
                    Mover mMover = z.GetComponent<ChopperTap>().mKnife;
                    Tapper tapper = z.GetComponent<ChopperTap>().tapper;
                    // The knife tool is put away only while the tapper's sprite is showing: the
                    // tapper is disabled, the knife's inventory items are re-enabled, and the
                    // knife is hidden.
                    if (tapper.sr.enabled)
                    {
                        tapper.Disable();
                        Level.Instance.Inv["KNIFE"].EnablePCIs();
                        mMover.gameObject.SetActive(false);
                    }
                }
            }
            else if (GC.Instance.curlevel == 54)
            {
                if (ID == "ENGINE")
                {
                    Level.Instance.SetMGVisible(false);
                }
            }
            else if (GC.Instance.curlevel == 57)
            {
                if (ID == "LOCK")
                {
                    Level.Instance.SetMGVisible(false);
                }
            }
            else if (GC.Instance.curlevel == 58)
            {
                if (ID == "PHONOGRAPH")
                {
                    Level.Instance.SetMGVisible(false);
                }
            }


            return true;
        }
        private void SpecialCaseAfterHide()
        {
        }

        #endregion
    }
}
