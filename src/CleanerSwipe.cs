/*
 * Runs a swipe-to-clean minigame. Init places a circular hit area on a target location, blocks the
 * UI and saving, and starts a phase machine that Update advances once per frame. A press on the
 * area starts tracking the pointer's horizontal offset from its centre. Each frame the tool image
 * follows that offset, and the horizontal distance covered wears down a remaining length whose
 * fraction sets the target's fader alpha. When that length reaches zero, the area is hidden and
 * level-specific cleanup runs. That cleanup either releases the UI at once, waits for the tool to
 * be removed, or completes the level after a one-second delay.
 */
using UnityEngine;

public class CleanerSwipe : MonoBehaviour
{
    /// <summary>
    /// Total horizontal offset travel that must be swiped before the target is fully faded out.
    /// </summary>
    public float SwipesLengthRequired = 1f;
    /// <summary>
    /// Counts down during phase 2, is reset by Init and is clamped at zero.
    /// </summary>
    private float swipeslengthremaining = 1f;
    private SpriteRenderer srSelf;
    private Fader fTarget;
    private CircleCollider2D cc2dSelf;
    public LocImg liTarget;
    public LocDet ldTarget;
    public AudioSource AS;
    /// <summary>
    /// Two clips that alternate on each audible swing; curclip indexes them modulo 2.
    /// </summary>
    public AudioClip[] AC = new AudioClip[2];
    /// <summary>
    /// Fraction of the collider radius the offset must reach on the opposite side before a swing
    /// sound plays; zero or less turns swing sounds off.
    /// </summary>
    public float SoundThresholdRadFrac;
    /// <summary>
    /// Side (+1 or -1) of the centre on which the last swing sound was triggered.
    /// </summary>
    private int sndcurside;
    private int curclip;
    /// <summary>
    /// -1 is idle, 0 is the one-frame delay after Init, 1 is armed and waiting for a press, 2 is
    /// swiping, 3 is teardown, 4 waits for the tool to be removed, and 10 is the delay before level
    /// completion.
    /// </summary>
    private int phase = -1;
    private InvObj ioTool;
    /// <summary>
    /// Seconds left in phase 10 before LevelCompleted is called.
    /// </summary>
    private float gptimer;
    /// <summary>
    /// Previous frame's clamped offset from the centre, not a world position; each frame's consumed
    /// length is the x difference to it.
    /// </summary>
    private Vector3 lastpos;
    /// <summary>
    /// Copied from the collider and used to clamp the offset, so the tool never strays more than
    /// this far left or right of the centre.
    /// </summary>
    private float radius;
    private Mover m;

    private void Start()
    {
        srSelf = GetComponent<SpriteRenderer>();
        cc2dSelf = GetComponent<CircleCollider2D>();
        radius = cc2dSelf.radius;
        // A target set in the inspector gets its fader here; Init can replace both later.
        if (liTarget != null) fTarget = liTarget.GetComponent<Fader>();
    }

    private void Update()
    {
        if (phase == 0)
        {   // timeout to initiate swipe(if tap comes rigt after door open)
            // Phase 1 is reached only on the next frame, so a press in the same frame as Init
            // finds phase 0 and OnMouseDown ignores it.
            phase++;
        } else
        if (phase == 1)
        {
            // do nothing
        } else
        if(phase == 2)
        {
            // Only the horizontal part is kept, clamped to ±radius; e.g. with radius 2 and the
            // pointer 3.5 to the right, the offset is 2.
            Vector3 lastmove = Game.GC.mposw - transform.position;
            lastmove.y = 0;
            if (lastmove.x > radius) lastmove.x = radius;
            if (lastmove.x < -radius) lastmove.x = -radius;

            if (Game.GC.Instance.curlevel == 56)
            {
                // Level 56 moves the sponge image inside the JEEP zoom instead of the tool's
                // pointer image.
                Game.Level.Instance.Zooms["JEEP"].FindLI("SPONGE").transform.position = transform.position + lastmove;
            } else
                ioTool.APCI.transform.position = transform.position + lastmove;

            // Horizontal movement in either direction counts; e.g. with SwipesLengthRequired 10,
            // moving the offset from -2 to 2 costs 4, leaving 6 and alpha 0.6.
            swipeslengthremaining -= Mathf.Abs(lastmove.x - lastpos.x);
            swipeslengthremaining = Mathf.Max(swipeslengthremaining, 0f);
            float frac = swipeslengthremaining / SwipesLengthRequired;
            fTarget.SetAlphas(frac);
            // if level1, create stagecompleted
            if (Game.GC.Instance.curlevel == 1 && frac != 1f)
            {
                // frac drops below 1 after the first movement, so the tutorial swiper stage
                // completes as soon as any progress is made.
                if (Game.TutorialController.Instance.curstage == Game.TutorialController.TUTSTAGE.TS_SWIPER) Game.TutorialController.Instance.StageCompleted();
            } else
            if (Game.GC.Instance.curlevel == 56)
            {
                // The foam fades in as the target fades out, because its alpha is the complement
                // of frac.
                Game.Level.Instance.Zooms["JEEP"].FindLI("FOAM").fader.SetAlphas(1f - frac);
            }
            if (SoundThresholdRadFrac > 0f)
            {
                bool play = false;
                // first time:
                if (sndcurside == 0)
                {
                    if (Mathf.Abs(lastmove.x) >= SoundThresholdRadFrac * radius)
                    {
                        play = true;
                        sndcurside = (int)Mathf.Sign(lastmove.x);
                    }
                } else
                {   //  sign change
                    // A sound is due only when the offset reaches the threshold on the side
                    // opposite the last trigger; e.g. with threshold 0.5 and radius 2, a swing
                    // from the left must reach 1 to the right.
                    if (Mathf.Abs(lastmove.x) >= SoundThresholdRadFrac * radius && Mathf.Sign(lastmove.x) != Mathf.Sign(sndcurside))
                    {
                        play = true;
                        sndcurside = (int)Mathf.Sign(lastmove.x);
                    }
                }
                // While a clip is still playing the swing stays silent, but sndcurside has already
                // flipped, so the next sound needs a swing back to the other side.
                if (play && AS.isPlaying == false)
                {
                    AS.clip = AC[curclip];
                    AS.Play();
                    curclip = (curclip + 1) % 2;
                }
            }
            lastpos = lastmove;
            // if target fully revealed
            if (swipeslengthremaining == 0)
            {
                // The Max clamp above makes the remaining length exactly zero, so the equality
                // test holds; teardown runs on the next frame.
                phase++;
            }
        } else
        if(phase == 3)
        {
            // Level 56 keeps its target location and image active and changes the JEEP zoom's
            // images in its branch below instead.
            if (Game.GC.Instance.curlevel != 56)
            {
                Game.Actions.DeactivateLD(ldTarget.ID);
                Game.Actions.DeactivateLI(liTarget.ID);
            }
            srSelf.enabled = false;
            cc2dSelf.enabled = false;
            Game.GC.Instance.zoomingallowed = true;
            phase = -1;
            if (Game.GC.Instance.curlevel == 1)
            {   // remove sponge and activate clean candle
                Game.Actions.RemoveIO("SPONGE", 0.1f);
                Game.Actions.DeactivateLD("PEDESTALFOAMED");
                Game.Actions.ActivateLD("PEDESTALCLEAN");
                // Releasing the UI and calling DecSaveBlockCnt are left to phase 4, which waits
                // until the sponge has been removed.
                phase = 4;
            } else
            if (Game.GC.Instance.curlevel == 53)
            {
                // CleanerTap checks the same two DIRT groups in the other order, so whichever
                // component clears the last location starts level completion.
                bool all = true;
                for (int i = 4; i <= 5; i++)
                    if (Game.Level.Instance.IsActiveLD("DIRT" + i))
                    {
                        all = false;
                        break;
                    }

                if (all)
                {
                    Game.Actions.RemoveIO(ioTool.ID, 0.5f);
                    all = true;
                    for (int i = 0; i <= 3; i++)
                        if (Game.Level.Instance.IsActiveLD("DIRT" + i))
                        {
                            all = false;
                            break;
                        }
                    if (all)
                    {
                        gptimer = 1f;
                        phase = 10;
                    } else
                        phase = 4;
                } else
                {
                    // Locations remain, so the tool goes back home and the UI and save block from
                    // Init are released at once.
                    ioTool.APCIGoHome(0.5f);
                    Game.Level.Instance.DecSaveBlockCnt();
                    Game.Actions.BlockUI(false);
                }
            }
            else
            if(Game.GC.Instance.curlevel == 56)
            {
                // activate clean thingie Location Image
                Game.Actions.ActivateLI("FOAM");
                Game.Zoom z = Game.Level.Instance.Zooms["JEEP"];
                z.DeactivateLI("DIRT");
                z.DeactivateLI("SPONGE");
                z.DeactivateLD("ZSPONGE");
                Game.Actions.BlockUI(false);
                Game.Level.Instance.DecSaveBlockCnt();
            }
            else
            if(Game.GC.Instance.curlevel == 59)
            {
                // Puts the tool's pointer image back at its origin before the checks.
                ioTool.APCI.transform.localPosition = CONSTS.APCIORG;
                bool all = true;
                for (int i = 0; i <= 2; i++)
                    if (Game.Level.Instance.IsActiveLD("DUST" + i))
                    {
                        all = false;
                        break;
                    }
                if (all)
                {
                    Game.Actions.RemoveIO(ioTool.ID, 0.5f);
                    // all is still true here, since the DUST loop found none active.
                    for (int i = 0; i <= 7; i++)
                        if (Game.Level.Instance.IsActiveLI("CLUTTER" + i))
                        {
                            all = false;
                            break;
                        }
                    if (all)
                    {
                        gptimer = 1f;
                        phase = 10;
                    } else
                        phase = 4;
                } else
                {
                    Game.Actions.BlockUI(false);
                    Game.Level.Instance.DecSaveBlockCnt();
                }
            }
        } else
        if(phase == 4)
        {
            // Polls each frame until the removal started with RemoveIO has finished, then releases
            // the UI and the save block.
            if (!Game.Level.Instance.IsActiveIO(ioTool.ID))
            {
                Game.Actions.BlockUI(false);
                Game.Level.Instance.DecSaveBlockCnt();
                phase = -1;
            }
        } else 
        if(phase == 10)
        {
            // Counts down by the game's frame delta; e.g. gptimer 1 gives about one second before
            // completion.
            gptimer -= Game.GC.dt;
            if (gptimer <= 0f)
            {
                Game.Actions.BlockUI(false);
                Game.Level.Instance.DecSaveBlockCnt();
                Game.Level.Instance.LevelCompleted(true);
                phase = -1;
            }
        }
    }

    /// <summary>
    /// Relies on Start having cached the renderer and collider used here. It blocks the UI and
    /// increments the save block count, which the phase 3 level branches and phases 4 and 10 undo;
    /// null arguments keep the previous tool and target.
    /// </summary>
    public void Init(InvObj iotool = null, LocImg litarget = null)
    {
        Game.Actions.BlockUI(true);
        Game.Level.Instance.IncSaveBlockCnt();
        if(iotool != null)
        {
            ioTool = iotool;
        }
        if(litarget != null)
        {
            liTarget = litarget;
            fTarget = liTarget.GetComponent<Fader>();
        }
        // The hit area is centred on ldTarget, which must be set in the inspector, with z zeroed.
        Vector3 POS = ldTarget.transform.position;
        POS.z = 0f;

        transform.position = POS;

        srSelf.enabled = true;
        cc2dSelf.enabled = true;
        // zoom out and disable zooming
        Game.Level.Instance.ZoomOut();
        Game.GC.Instance.zoomingallowed = false;
        // set parameters
        swipeslengthremaining = SwipesLengthRequired;
        phase = 0;
    }

    private void OnMouseDown()
    {
        // Only an armed component starts a swipe; presses during the Init delay, an active swipe
        // or teardown are ignored.
        if (phase == 1)
        {
            lastpos = Game.GC.mposw;
            Vector3 lastmove = Game.GC.mposw - transform.position;
            lastmove.y = 0;
            if (lastmove.x > radius) lastmove.x = radius;
            if (lastmove.x < -radius) lastmove.x = -radius;
            // Mathf.Sign gives 1 for zero, so the side is always +1 or -1 and the first sound
            // needs a swing across the centre.
            sndcurside = (int)Mathf.Sign(lastmove.x);
            // Storing the press offset as lastpos means the jump from the tool's previous spot to
            // the press point consumes no length.
            lastpos = lastmove;
            phase = 2;
        }
    }

    private void OnMouseUp()
    {
        if(phase == 2)
        {
            // Releasing pauses the swipe; the remaining length is kept and the next press resumes
            // from it.
            phase = 1;
        }
    }
}
