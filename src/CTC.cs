/*
 * Shows a TextMeshPro message after a delay, fades it in and holds it for MSGDUR seconds. It then
 * pulses the message until told to stop, fades it out and switches it off. Activate arms it,
 * Deactivate starts the fade-out from whatever alpha it has, and Disable cuts it off at once. All
 * three drive one phase counter that Update steps through, with -1 meaning idle.
 */
using UnityEngine;
using Game;
using TMPro;

public class CTC : MonoBehaviour
{
    public Fader fader;
    public TextMeshPro tmpt;

    /// <summary>
    /// This countdown in seconds is used first for the start delay and then for the hold time.
    /// </summary>
    float gptimer;

    int phase = -1;

    void Awake()
    {
    }

    void Update()
    {
        if (phase == 0)
        {
            // Disable sets phase to -1, so phase is rewritten here to carry on to 1.
            Disable();
            phase = 0;
            phase++;
        }
        else if (phase == 1)
        {
            gptimer -= GC.dt;
            if (gptimer <= 0)
            {
                fader.FadeIn(0.8f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP);
                phase++;
            }
        }
        else if (phase == 2)
        {
            if (!fader.fading)
            {
                gptimer = CONSTS.MSGDUR;
                phase++;
            }
        }
        else if (phase == 3)
        {
            gptimer -= GC.dt;
            if (gptimer <= 0)
            {
                // Starts a ping-pong fade with 1.0, 0.5 and 0.6. Phase 4 has no branch, so it runs
                // until Deactivate.
                fader.Fade(1.0f, 0.5f, 0.6f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_PINGPONG);
                phase++;
            }
        }
        else if (phase == 10)
        {
            // Fading from the current alpha lets Deactivate cut in mid-fade-in or mid-pulse
            // without a jump.
            fader.FadeOutFromCurrent(0.5f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP);
            phase++;
        }
        else if (phase == 11)
        {
            if (!fader.fading)
                Disable();
        }
    }

    /// <summary>
    /// delay is the number of seconds, 1 by default, that phase 1 counts down before the fade-in.
    /// </summary>
    public void Activate(float delay = 1.0f)
    {
        tmpt.gameObject.SetActive(true);
        fader.SetTransparent();
        gptimer = delay;
        phase = 0;
    }

    public void Deactivate()
    {
        phase = 10;
    }

    public void Disable()
    {
        fader.StopFade();
        fader.SetTransparent();
        tmpt.gameObject.SetActive(false);
        phase = -1;
    }
}
