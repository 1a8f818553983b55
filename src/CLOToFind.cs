/*
 * Controls one slot in the list of objects to find, drawn as an outline (BG) and a silhouette. In
 * phase 0 it glides to targetPos whenever targetPos is changed from outside. When found is set, it
 * either swaps in the next CLO from CLevel, fading the silhouette out and back in, or, if none
 * remains, fades out and has CLevel reposition the slots. If it was the last active unfound slot,
 * it starts CLevel's completion coroutine after 0.5 s.
 */
using UnityEngine;
using Game;

public class CLOToFind : MonoBehaviour
{
    public string ID;
    public bool found;
    private Mover mover;

    // BG (outline of the object)
    public SpriteRenderer srBG;
    public Fader faderBG;
    public Scaler scalerBG;

    // SILHOUETTE
    public SpriteRenderer srSilh;
    public Fader faderSilh;
    public Scaler scalerSilh;

    // Positioning
    public Vector3 targetPos;
    private float duration;
    private float MOVESPEED;
    public float silhscale;
    private CLO nextCLO;
    private float gptimer;

    /// <summary>
    /// Public and settable via SetPhase, so CLevel can start or stop the slot.
    /// </summary>
    public int phase = -1;															// -1 deactivated

    public void SetupID()
    {
        // Throws if the name is shorter than six characters.
        ID = gameObject.name.Substring(6);
    }
    void Awake()
    {
        MOVESPEED = 300;
        mover = gameObject.GetComponent<Mover>();
        // Missing faders are found on the object or added, so they need not be assigned in the
        // inspector.
        if (faderBG == null)
        {
            faderBG = gameObject.GetComponent<Fader>();
            if (faderBG == null) { faderBG = gameObject.AddComponent<Fader>(); }
        }
        if (faderSilh == null)
        {
            faderSilh = srSilh.gameObject.GetComponent<Fader>();
            if (faderSilh == null) { faderSilh = srSilh.gameObject.AddComponent<Fader>(); }
        }
        // Same corner-pivot trick as CLO, but scaled by BG's localScale. The silhouette's parent
        // moves by the same offset.
        Vector3 ext = new Vector3(srBG.sprite.bounds.extents.x * srBG.transform.localScale.x, -srBG.sprite.bounds.extents.y * srBG.transform.localScale.y);
        srBG.transform.parent.localPosition = ext;                       // to make the rotations occur from the correct point (corner)
        srBG.transform.localPosition = -ext;

        srSilh.transform.parent.localPosition = ext;
    }

    // Update is called once per frame
    void Update()
    {
        if (phase == 0)										//  object idle
        {
            // With a next object, found is cleared at once. With none, found stays true, which
            // excludes this slot from the check in phase 20.
            if (found)				// found -change with another and fade in
            {
                nextCLO = CLevel.Instance.GetNextCLO();
                if (nextCLO != null)
                {
                    found = false;
                }
                phase = 10;
            }
            else
            {
                if (transform.localPosition != targetPos)
                {
                    // Constant speed of 300 units per second; for example, 150 units takes 0.5 s.
                    duration = (targetPos - transform.localPosition).magnitude / MOVESPEED;
                    mover.Move(transform.localPosition, targetPos, duration, Mover.MoveMode.MM_SMOOTHSTEP);
                    phase++;
                }
            }
        }
        else if (phase == 1)								//  moving
        {
            if (!mover.moving)
            {
                phase = 0;
            }
        }
        else if (phase == 10)									// found fade out silhouette
        {
            faderSilh.FadeOut(0.3f);
            scalerSilh.ScaleOut(0.3f);
            if (nextCLO == null)
            {
                faderBG.FadeOut(0.3f);
                scalerBG.ScaleOut(0.3f);
                CLevel.Instance.RecalcPositionsCLOTF();
                phase = 20;
            }
            else
            {
                phase++;
            }
        }
        else if (phase == 11)
        {
            if (faderSilh.fading == false)
            {
                // The swap happens only once the silhouette is fully transparent, so the change is
                // not seen.
                CLevel.Instance.SetupCLOTF(this, nextCLO);
                faderSilh.FadeIn(0.3f);
                // Scales the new silhouette from 0 to CONSTS.SCALEONE in step with the fade-in.
                scalerSilh.Scale(0 * CONSTS.SCALEONE, CONSTS.SCALEONE, 0.3f);
                phase++;
            }
        }
        else if (phase == 12)
        {
            if (faderSilh.fading == false)
            {
                found = false;
                phase = 0;
            }
        }
        else if (phase == 20)									// no more objects to find fade BG out
        {
            if (faderBG.fading == false)
            {
                // Deactivated first so the loop skips this slot. If another active unfound slot
                // exists, this one stays hidden with phase -1.
                gameObject.SetActive(false);
                foreach (CLOToFind c in CLevel.Instance.CLOTFs)
                {
                    if (c.gameObject.activeSelf && !c.found)
                    {
                        phase = -1;
                        return;
                    }
                }
                // Reactivated because Update does not run on an inactive object, and phase 21
                // still needs to count down.
                gameObject.SetActive(true);
                gptimer = 0.5f;
                phase++;
            }
        }
        else if (phase == 21)									// no more objects to find fade BG out
        {
            gptimer -= GC.dt;
            if (gptimer <= 0)
            {
                // The completion coroutine is started on CLevel's instance.
                CLevel.Instance.StartCoroutine(CLevel.Instance.CLevelCompleted());
                phase = -1;
            }
        }
    }

    public void SetPhase(int p) { phase = p; }

}//class
