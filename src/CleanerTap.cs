/*
 * Runs a tap-to-beat-dust minigame for one dirt location at a time. Init blocks the UI and saving,
 * positions a tap target, dust particles and a dust beater sprite for the given index, and arms
 * after a one-frame delay. Each accepted Tap starts a coroutine that swings the beater, plays the
 * particles and fades the dirt image one step, and later taps are ignored until it finishes. When
 * the taps run out, the location is hidden and the tool either goes home or is removed, which may
 * lead to level completion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CleanerTap : MonoBehaviour {
    public int TapsRequired = 1;
    private int tapsremaining = 1;
    public ParticleSystem psDust;
    public SpecialImg siDustbeater;
    public Transform[] tTapperPos;
    private Rotator rsiDustbeater;
    /// <summary>
    /// Beater rotation at rest and at the end of a swing, and the forward swing time in seconds.
    /// </summary>
    private const float DBSTARTROT = -25f;
    private const float DBENDROT = 40f;
    private const float ROTDUR = 0.1f;
    private SpriteRenderer srSelf;
    private CircleCollider2D cc2dSelf;
    private Fader fTarget;
    private LocImg liTarget;
    private LocDet ldTarget;
    private Mover m;
    private InvObj ioTool;
    private int phase = -1;
    private Game.Tapper tapper;
    
    private void Start()
    {
        srSelf = GetComponent<SpriteRenderer>();
        cc2dSelf = GetComponent<CircleCollider2D>();
        tapper = GetComponent<Game.Tapper>();
    }

    private void Update()
    {
        if (phase == 0)
        {   // timeout to initiate tap(if tap comes rigt after door open)
            phase++;
        } else
        if (phase == 1)
        {
            // do nothing
        } 
    }

    public void Init(int dirtind)
    {
        Game.Actions.BlockUI(true);
        Game.Level.Instance.IncSaveBlockCnt();

        ioTool = Game.Level.Instance.Inv["DUSTBEATER"];
        // Its pointer images stay disabled until BeatDust sends the tool home.
        ioTool.DisablePCIs();
        ldTarget = Game.Level.Instance.FindLD("DIRT" + dirtind);  // location: dust ball itself

        Vector3 POS = ldTarget.transform.position; ;
        POS.z = 0f;
        psDust.transform.position = POS;
        // tTapperPos needs an entry for each dirt index passed in.
        transform.position = tTapperPos[dirtind].position;
        siDustbeater.gameObject.SetActive(true);
        // The beater sprite sits at a fixed offset to the right of and below the dust location.
        siDustbeater.transform.position = ldTarget.transform.position + new Vector3(120f, -80f);
        rsiDustbeater = siDustbeater.GetComponent<Rotator>();
        rsiDustbeater.SetRotation(DBSTARTROT);
        // visible and tappable
        srSelf.enabled = true;
        cc2dSelf.enabled = true;
        // find the dust LI
        liTarget = Game.Level.Instance.FindLI("DIRT" + dirtind);
        fTarget = liTarget.GetComponent<Fader>();
        tapsremaining = TapsRequired;
        tapper.busy = false;
        phase = 0;
    }

    public void Tap()
    {

        // Phase -1 holds off further taps until BeatDust re-arms the component.
        if (phase == 1)
        {
            tapper.busy = true;
            Game.Level.Instance.StartCoroutine(BeatDust());
            phase = -1;
        }
    }

    IEnumerator BeatDust()
    {
        rsiDustbeater.Rotate(DBSTARTROT, DBENDROT, ROTDUR, Rotator.RotMode.RM_EXP);
        Game.GC.Instance.SfxPlay(Game.SND.SFX_L53_USEDUSTBEATER);
        while (rsiDustbeater.rotating) yield return null;
        psDust.Play();
        tapsremaining--;
        // Alpha steps down evenly; e.g. TapsRequired 3 fades to 2/3, 1/3 and 0, each over 0.5 s.
        fTarget.FadeTo((float)tapsremaining / (float)TapsRequired, 0.5f, Fader.FadeMode.FM_LINEAR);
        rsiDustbeater.Rotate(DBENDROT, DBSTARTROT, 0.2f, Rotator.RotMode.RM_EXP);
        while (rsiDustbeater.rotating) yield return null;
        if (tapsremaining == 0)
        {
            ldTarget.gameObject.SetActive(false);
            liTarget.gameObject.SetActive(false);
            srSelf.enabled = false;
            cc2dSelf.enabled = false;
            siDustbeater.gameObject.SetActive(false);

            bool done = true;
            // CleanerSwipe checks these groups too, in the other order, so whichever clears the
            // last location completes the level.
            for (int i = 0; i <= 3; i++)
                if (Game.Level.Instance.IsActiveLD("DIRT" + i)) { done = false; break; }
            // Places the tool's pointer image above the beater before it is removed or sent home.
            ioTool.APCI.transform.position = siDustbeater.transform.position + new Vector3(0, 80f);
            if (done)
            {
                Game.Actions.RemoveIO(ioTool.ID, 0.5f);
                while (Game.Level.Instance.IsActiveIO(ioTool.ID)) yield return null;
                // two balls left?
                done = true;
                for (int i = 4; i <= 5; i++)
                    if (Game.Level.Instance.IsActiveLD("DIRT" + i)) { done = false; break; }
                if (done)
                {
                    // LevelCompleted is called 1.5 s after the tool has gone.
                    phase = -1;
                    yield return new WaitForSeconds(1.5f);
                    Game.Level.Instance.LevelCompleted(true);
                } else
                {
                    Game.Level.Instance.DecSaveBlockCnt();
                    Game.Actions.BlockUI(false);
                }
            } else
            {
                ioTool.EnablePCIs();
                ioTool.APCIGoHome(0.5f);
                Mover m = ioTool.APCI.GetComponent<Mover>();
                while (m.moving) yield return null;

                Game.Level.Instance.DecSaveBlockCnt();
                Game.Actions.BlockUI(false);
            }
        } else
        {
            // More taps are needed, so the component re-arms for the next one.
            tapper.busy = false;
            phase = 1;
        }
    }
}
