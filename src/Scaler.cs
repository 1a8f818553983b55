/*
 * Animates a transform's local scale from a start value to an end value in LateUpdate, using
 * Game.GC.dt as the clock. Scale records the targets and sets the phase: 10 waits out a delay, 1
 * runs an optional overshoot leg, 0 runs the main leg and -1 is idle. When the main leg ends, the
 * saeb value decides whether to stop, disable the renderer, deactivate the object or call Scale
 * again toward the original start for a ping-pong. ScaleIn, ScaleOut, StopScale and Reset are
 * shortcuts over the same state.
 */
using UnityEngine;

public class Scaler : MonoBehaviour
{
    public enum ScaleMode
    {
        SM_LINEAR,
        SM_SMOOTHSTEP,
        SM_EXP
    }


    /// <summary>
    /// -1 is idle, 0 the main leg, 1 the overshoot leg and 10 the delay countdown.
    /// </summary>
    private int phase = -1;

    private Vector3 eScale = CONSTS.SCALEONE;
    private Vector3 sScale;
    /// <summary>
    /// The original start and full duration, kept so that a ping-pong leg returns to where the
    /// first leg began, even after overshoot has changed sScale and duration.
    /// </summary>
    private Vector3 ppScale;
    private float ppDuration;

    private Vector3 curScale;

    private Vector3 osScale;

    private float duration;
    private float time;

    private float gptimer;

    private float osduration;

    /// <summary>
    /// True from Scale until a final leg ends or StopScale runs; ping-pong modes keep it set.
    /// </summary>
    public bool scaling = false;

    private ScaleMode mode;

    private Game.SAEB saeb;


    void LateUpdate()
    {
        if (phase != -1)
        {
            // Scaling
            if (phase == 0)
            {
                // get delta time
                time += Game.GC.dt;
                // time's up
                if (time >= duration)
                {
                    // assign final scale
                    curScale = eScale;

                    // disable renderer
                    if (saeb == Game.SAEB.SAEB_DISABLE)
                    {
                        GetComponent<Renderer>().enabled = false;
                        scaling = false;
                        phase = -1;
                    }
                        // deactivte object
                    else if (saeb == Game.SAEB.SAEB_DEACTIVATE)
                    {
                        gameObject.SetActive(false);
                        scaling = false;
                        phase = -1;
                    }
                    else if (saeb == Game.SAEB.SAEB_PINGPONG1)
                    {
                        // Reverses toward ppScale with the full original duration but no delay or
                        // overshoot, then disables the renderer.
                        Scale(eScale, ppScale, ppDuration, mode, Game.SAEB.SAEB_DISABLE);
                    }
                    else if (saeb == Game.SAEB.SAEB_PINGPONG1STAY)
                    {
                        // Same reversal, but the object stops at ppScale and stays visible.
                        Scale(eScale, ppScale, ppDuration, mode, Game.SAEB.SAEB_STOP);
                    }
                    else if (saeb == Game.SAEB.SAEB_PINGPONG)
                    {
                        // Each reversal passes SAEB_PINGPONG again, so the object bounces between
                        // the two scales until it is stopped.
                        Scale(eScale, ppScale, ppDuration, mode, Game.SAEB.SAEB_PINGPONG);
                    }
                    else
                    {
                        scaling = false;
                        phase = -1;
                    }
                }
                else
                {
                    // proceed scaling
                    // linear
                    if (mode == ScaleMode.SM_LINEAR)
                    {
                        curScale = Vector3.Lerp(sScale, eScale, time / duration);
                    }
                    // smoothstep
                    else if (mode == ScaleMode.SM_SMOOTHSTEP)
                    {
                        curScale = new Vector3(Mathf.SmoothStep(sScale.x, eScale.x, time / duration), Mathf.SmoothStep(sScale.y, eScale.y, time / duration), Mathf.SmoothStep(sScale.z, eScale.z, time / duration));
                    }
                    // exponential
                    else if (mode == ScaleMode.SM_EXP)
                    {
                        // Quadratic ease-in: halfway through, t = 0.25, so the scale has covered a
                        // quarter of the change.
                        float t = time / duration;
                        t *= t;
                        curScale = Vector3.Lerp(sScale, eScale, t);
                    }
                }

                // assign object scale to current
                transform.localScale = curScale;
            }
            // Overshooting
            else if (phase == 1)
            {
                // get delta time
                time += Game.GC.dt;
                // time's up
                if (time >= osduration)
                {
                    // assign start of main scaling
                    curScale = osScale;
                    // The main leg then starts from the overshoot scale and returns to eScale.
                    sScale = osScale;
                    time = 0f;
                    phase = 0;
                }
                else
                {
                    curScale = Vector3.Lerp(sScale, osScale, time / osduration);
                }

                // assign object scale to current
                transform.localScale = curScale;
            }
            else if (phase == 10)
            {
                gptimer -= Game.GC.dt;
                if (gptimer <= 0f)
                {
                    if (osduration > 0f)
                    {
                        // After the delay, the overshoot leg runs first if Scale set one up.
                        phase = 1;
                    }
                    else
                    {
                        phase = 0;
                    }
                }
            }
        }
    }


    public void Scale(Vector3 ss, Vector3 es, float dur, ScaleMode sm = ScaleMode.SM_LINEAR, Game.SAEB saeb = Game.SAEB.SAEB_STOP, float delay = 0f, float overshoot = 0f)
    {
        sScale = ss;
        // Saved before overshoot shortens the duration.
        ppScale = ss;
        eScale = es;
        duration = dur;
        ppDuration = dur;
        osduration = 0f;
        this.saeb = saeb;

        mode = sm;

        // Reactivates the object and re-enables its renderer, undoing an earlier SAEB_DEACTIVATE
        // or SAEB_DISABLE.
        gameObject.SetActive(true);
        Renderer r = GetComponent<Renderer>();
        if (r != null)
        {
            r.enabled = true;
        }

        time = 0f;
        transform.localScale = ss;

        // Overshoot splits dur into two legs, and squared magnitudes decide which way the scale
        // grows. Growing from 0 to 1 over 1 s with overshoot 0.2 reaches 1.2 in 0.8 s, then
        // returns to 1 in 0.2 s. Shrinking from 1 to 0 first grows to 1.2 in 0.2 s, then shrinks
        // to 0 in the remaining 0.8 s.
        if (overshoot > 0f)
        {
            float ddur = overshoot * duration;
            if (es.sqrMagnitude > ss.sqrMagnitude)
            {
                osScale = es * (1f + overshoot);
                osduration = duration - ddur;
            }
            else
            {
                osScale = ss * (1f + overshoot);
                osduration = ddur;
            }
            duration -= osduration;
        }

        if (delay > 0f)
        {
            gptimer = delay;
            phase = 10;
        }
        else
        {
            if (osduration > 0f)
            {
                phase = 1;
            }
            else
            {
                phase = 0;
            }
        }

        scaling = true;
    }

    public void ScaleIn(float dur, ScaleMode sm = ScaleMode.SM_LINEAR, Game.SAEB saeb = Game.SAEB.SAEB_STOP, float delay = 0f, float overshoot = 0f)
    {
        Scale(Vector3.zero, CONSTS.SCALEONE, dur, sm, saeb, delay, overshoot);
    }

    public void ScaleOut(float dur, ScaleMode sm = ScaleMode.SM_LINEAR, Game.SAEB saeb = Game.SAEB.SAEB_STOP, float delay = 0f, float overshoot = 0f)
    {
        Scale(CONSTS.SCALEONE, Vector3.zero, dur, sm, saeb, delay, overshoot);
    }

    public void StopScale()
    {
        // Snaps to the target of the current leg.
        transform.localScale = eScale;
        scaling = false;
        phase = -1;
    }

    public void Reset()
    {
        StopScale();
        // Ends at scale one whatever the last target was.
        transform.localScale = CONSTS.SCALEONE;
    }
}
