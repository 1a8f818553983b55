/*
 * Tweens a transform's position from a start to an end point over a duration, using one of several
 * easing curves, in local or world space. Move records the path, snaps to the start and enters the
 * delay phase or the moving phase. MoveTo, MoveFrom and MoveBy fill in the missing point from the
 * current position. LateUpdate advances time by the game's delta time and applies the curve; at
 * the end it snaps to the end point and applies the SAEB end behavior: disable the renderer,
 * deactivate, loop, play back once, or stop. Pause freezes the current phase until it is resumed.
 */
using UnityEngine;

public class Mover : MonoBehaviour
{
    public enum MoveMode { MM_LINEAR, MM_SMOOTHSTEP, MM_SMOOTHSTEPDOUBLE, MM_EXP, MM_SIN, MM_INVCOS }

    public bool moving = false;
    private int phase = -1; // 0: moving, 10: delaying, 20: paused
    /// <summary>
    /// The phase to restore when Pause(false) is called.
    /// </summary>
    private int prePausePhase = -1;
    private Vector3 sPos, ePos;
    private float duration, time;
    private float gptimer;
    private MoveMode mode;
    private Game.SAEB saeb;
    private bool local = true;

    private void LateUpdate()
    {
        if (phase == -1)
            return;
        else if (phase == 0)
        {
            time += Game.GC.dt;
            // The last frame snaps exactly to ePos, so the end point is reached even when time
            // overshoots the duration. A zero duration finishes on the first frame.
            if (time >= duration)
            {
                if (local)
                    transform.localPosition = ePos;
                else
                    transform.position = ePos;

                if (saeb == Game.SAEB.SAEB_DISABLE)
                {
                    GetComponent<Renderer>().enabled = false;
                    moving = false;
                    phase = -1;
                }
                else if (saeb == Game.SAEB.SAEB_DEACTIVATE)
                {
                    gameObject.SetActive(false);
                    moving = false;
                    phase = -1;
                }
                else if (saeb == Game.SAEB.SAEB_LOOP)
                {
                    // Restarting through Move snaps back to sPos, so a loop jumps back to the
                    // start instead of travelling there; moving stays true.
                    Move(sPos, ePos, duration, mode, saeb, 0f, local);
                }
                else if (saeb == Game.SAEB.SAEB_PINGPONG1)
                {
                    // Plays back once to sPos with SAEB_DISABLE, so the renderer is disabled after
                    // the return trip.
                    Move(ePos, sPos, duration, mode, Game.SAEB.SAEB_DISABLE, 0f, local);
                }
                else
                {
                    moving = false;
                    phase = -1;
                }
            }
            else if (mode == MoveMode.MM_LINEAR)
            {
                // Linear progress is time/duration; after 0.25 s of a 1 s move, the object is a
                // quarter of the way.
                if (local)
                    transform.localPosition = Vector3.Lerp(sPos, ePos, time / duration);
                else
                    transform.position = Vector3.Lerp(sPos, ePos, time / duration);
            }
            else if (mode == MoveMode.MM_SMOOTHSTEP)
            {
                // The smoothstep modes set only x and y and keep the current z; the other modes
                // also interpolate z.
                if (local)
                    transform.localPosition = new Vector3(Mathf.SmoothStep(sPos.x, ePos.x, time / duration), Mathf.SmoothStep(sPos.y, ePos.y, time / duration), transform.localPosition.z);
                else
                    transform.position = new Vector3 (Mathf.SmoothStep(sPos.x, ePos.x, time / duration), Mathf.SmoothStep(sPos.y, ePos.y, time / duration), transform.position.z);
            }
            else if (mode == MoveMode.MM_SMOOTHSTEPDOUBLE)
            {
                // Progress passes through SmoothStep twice, which flattens both ends more than a
                // single pass.
                if (local)
                    transform.localPosition = new Vector3(Mathf.SmoothStep(sPos.x, ePos.x, Mathf.SmoothStep(0, 1f, time / duration)), Mathf.SmoothStep(sPos.y, ePos.y, Mathf.SmoothStep(0, 1f, time / duration)), transform.localPosition.z);
                else
                    transform.position = new Vector3(Mathf.SmoothStep(sPos.x, ePos.x, Mathf.SmoothStep(0, 1f, time / duration)), Mathf.SmoothStep(sPos.y, ePos.y, Mathf.SmoothStep(0, 1f, time / duration)), transform.position.z);
            }
            else if (mode == MoveMode.MM_EXP)
            {
                // Quadratic ease-in: halfway through the time, the object has covered a quarter of
                // the distance.
                float a = time / duration;
                a *= a;
                if (local)
                    transform.localPosition = Vector3.Lerp(sPos, ePos, a);
                else
                    transform.position = Vector3.Lerp(sPos, ePos, a);
            }
            else if (mode == MoveMode.MM_SIN)
            {
                float a = time / duration;
                // Ease-out: halfway through the time, sin(π/4) ≈ 0.707 of the distance is covered.
                a = Mathf.Sin(a * Mathf.PI * 0.5f);
                if (local)
                    transform.localPosition = Vector3.Lerp(sPos, ePos, a);
                else
                    transform.position = Vector3.Lerp(sPos, ePos, a);
            }
            else if (mode == MoveMode.MM_INVCOS)
            {
                float a = time / duration;
                // Ease-in: halfway through the time, 1 − cos(π/4) ≈ 0.293 of the distance is
                // covered.
                a = 1f - Mathf.Cos(a * Mathf.PI * 0.5f);
                if (local)
                    transform.localPosition = Vector3.Lerp(sPos, ePos, a);
                else
                    transform.position = Vector3.Lerp(sPos, ePos, a);
            }
        }
        else if (phase == 10)
        {
            // After the delay, movement starts with time still at 0, because Move reset it.
            gptimer -= Game.GC.dt;
            if (gptimer <= 0f)
            {
                phase = 0;
            }
        }
        else if (phase == 20)
            return;
    }

    public void Move(Vector3 sp, Vector3 ep, float dur, MoveMode mm = MoveMode.MM_LINEAR, Game.SAEB saeb = Game.SAEB.SAEB_STOP, float delay = 0f, bool uselocal = true)
    {
        sPos = sp;
        ePos = ep;
        duration = dur;
        mode = mm;
        this.saeb = saeb;
        local = uselocal;
        time = 0f;

        // The snap to the start happens at once, even when a delay follows.
        if (local)
            transform.localPosition = sp;
        else
            transform.position = sp;

        if (delay > 0f)
        {
            gptimer = delay;
            phase = 10;
        }
        else
            phase = 0;
        moving = true;
    }

    public void MoveTo(Vector3 ep, float dur, MoveMode mm = MoveMode.MM_LINEAR, Game.SAEB saeb = Game.SAEB.SAEB_STOP, float delay = 0f, bool uselocal = true)
    {
        if (uselocal)
            Move(transform.localPosition, ep, dur, mm, saeb, delay, uselocal);
        else
            Move(transform.position, ep, dur, mm, saeb, delay, uselocal);
    }

    public void MoveFrom(Vector3 sp, float dur, MoveMode mm = MoveMode.MM_LINEAR, Game.SAEB saeb = Game.SAEB.SAEB_STOP, float delay = 0f, bool uselocal = true)
    {
        if (uselocal)
            Move(sp, transform.localPosition, dur, mm, saeb, delay, uselocal);
        else
            Move(sp, transform.position, dur, mm, saeb, delay, uselocal);
    }

    public void MoveBy(Vector3 d, float dur, MoveMode mm = MoveMode.MM_LINEAR, Game.SAEB saeb = Game.SAEB.SAEB_STOP, float delay = 0f, bool uselocal = true)
    {
        if (uselocal)
            Move(transform.localPosition, transform.localPosition + d, dur, mm, saeb, delay, uselocal);
        else
            Move(transform.position, transform.position + d, dur, mm, saeb, delay, uselocal);
    }

    /// <summary>
    /// Jumps straight to ePos rather than freezing in place, and skips the SAEB end action.
    /// </summary>
    public void StopMove()
    {
        if (local)
            transform.localPosition = ePos;
        else
            transform.position = ePos;

        moving = false;
        phase = -1;
    }

    public void Pause(bool pause)
    {
        if (pause)
        {
            // A repeated Pause(true) does not overwrite the saved phase with 20. Pausing leaves
            // moving unchanged.
            if (phase != 20)
                prePausePhase = phase;
            phase = 20;
        }
        else if (phase == 20)
            phase = prePausePhase;
    }
}
