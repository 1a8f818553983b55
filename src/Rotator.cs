// Rotates its object about z (localEulerAngles.z, degrees) from a start to an end angle over a
// duration, like Mover and Scaler: a curve, an SAEB end behaviour (STOP, or PINGPONG1: back once,
// then hidden) and a delay, advanced by GC.dt.
// RotateInf turns at a constant speed until StopRotating.
using UnityEngine;

public class Rotator : MonoBehaviour
{
    public enum RotMode { RM_LINEAR, RM_SMOOTHSTEP, RM_EXP }

    public bool rotating = false;
    private int phase = -1; // 0: rotating, 1: infinite rotation, 10: delaying
    private int afterdelay;
    private float sAngle, eAngle;
    private float curAngle;
    private float speed;
    private float duration, time;
    private float gptimer;
    private RotMode mode;
    private Game.SAEB saeb;

    private void LateUpdate()
    {
        if (phase == -1)
            return;
        else if (phase == 0)
        {
            time += Game.GC.dt;
            if (time >= duration)
            {
                SetAngle(eAngle);

                if (saeb == Game.SAEB.SAEB_DISABLE)
                {
                    GetComponent<Renderer>().enabled = false;
                    Stop();
                }
                else if (saeb == Game.SAEB.SAEB_PINGPONG1)
                    Rotate(eAngle, sAngle, duration, mode, Game.SAEB.SAEB_DISABLE);
                else
                    Stop();
            }
            else
            {
                float t = time / duration;
                if (mode == RotMode.RM_SMOOTHSTEP)
                    SetAngle(Mathf.SmoothStep(sAngle, eAngle, t));
                else if (mode == RotMode.RM_EXP)
                    SetAngle(Mathf.Lerp(sAngle, eAngle, t * t));
                else
                    SetAngle(Mathf.Lerp(sAngle, eAngle, t));
            }
        }
        else if (phase == 1)
        {
            SetAngle(curAngle + speed * Game.GC.dt);
        }
        else if (phase == 10)
        {
            gptimer -= Game.GC.dt;
            if (gptimer <= 0f)
                phase = afterdelay;
        }
    }

    public void Rotate(float start, float end, float dur, RotMode rm = RotMode.RM_LINEAR, Game.SAEB saeb = Game.SAEB.SAEB_STOP, float delay = 0f)
    {
        sAngle = start;
        eAngle = end;
        duration = dur;
        mode = rm;
        this.saeb = saeb;
        time = 0f;

        SetAngle(start);
        Begin(0, delay);
    }

    public void RotateTo(float end, float dur, RotMode rm, Game.SAEB saeb = Game.SAEB.SAEB_STOP, float delay = 0f)
    {
        Rotate(GetAngle(), end, dur, rm, saeb, delay);
    }

    public void RotateBy(float delta, float dur, RotMode rm, Game.SAEB saeb = Game.SAEB.SAEB_STOP, float delay = 0f)
    {
        float a = GetAngle();
        Rotate(a, a + delta, dur, rm, saeb, delay);
    }

    // degrees per second, until StopRotating
    public void RotateInf(float speed, float delay)
    {
        this.speed = speed;
        saeb = Game.SAEB.SAEB_INF;
        curAngle = GetAngle();
        Begin(1, delay);
    }

    public void SetRotation(float angle)
    {
        Stop();
        SetAngle(angle);
    }

    // a timed rotation lands on its end angle, an infinite one stays where it is
    public void StopRotating()
    {
        if (phase != -1 && saeb != Game.SAEB.SAEB_INF)
            SetAngle(eAngle);
        Stop();
    }

    void Begin(int ph, float delay)
    {
        if (delay > 0f)
        {
            gptimer = delay;
            afterdelay = ph;
            phase = 10;
        }
        else
            phase = ph;
        rotating = true;
    }

    void Stop()
    {
        rotating = false;
        phase = -1;
    }

    void SetAngle(float a)
    {
        curAngle = a;
        Vector3 e = transform.localEulerAngles;
        transform.localEulerAngles = new Vector3(e.x, e.y, a);
    }

    // The transform gives z in 0..360; the angle last set is kept unwrapped (e.g. -135) so that
    // RotateTo/RotateBy turn the way the caller means. If something else turned the object since,
    // its angle is taken, written as near to the last angle as possible.
    float GetAngle()
    {
        float z = transform.localEulerAngles.z;
        return curAngle + Mathf.DeltaAngle(curAngle, z);
    }
}
