/*
 * Moves its transform from a start point to an end point along a parabola that peaks at a given
 * height, taking the time that free fall under g would need. Init places the object at the start
 * and derives the flight time and launch velocity. Begin starts the motion, and each Update adds
 * GC.dt and evaluates the closed-form position until the object snaps to the end and sets
 * completed.
 */
using UnityEngine;

public class DKBallistic : MonoBehaviour
{

    Vector3 src, dst;
    Vector3 V0;
    float g, t;
    public float T;
    bool uselocal;
    public bool completed;

    int phase = -1;
    public void Init(Vector3 vs, Vector3 vd, float g, float apexy, bool uselocal)
    {
        src = vs;
        dst = vd;
        if (src.x == dst.x)
        {
            src.x += 1;
        }
        apexy = Mathf.Max(apexy, src.y, dst.y);
        this.g = g;
        this.uselocal = uselocal;

        if (uselocal)
        {
            this.transform.localPosition = src;
        }
        else
        {
            this.transform.position = src;
        }
        float h1 = apexy - src.y;
        float h = apexy - dst.y;
        // Example: start and end at y 0 with apex 2 and g 10 give t1 and t2 of about 0.632 each
        // and T of about 1.265; the vertical speed g*t1 falls to zero exactly at the apex.
        float t1 = Mathf.Sqrt(2 * h1 / g);
        float t2 = Mathf.Sqrt(2 * h / g);
        T = t1 + t2;
        V0 = new Vector3((dst.x - src.x) / T, g * t1);
        t = 0;
    }
    public void Begin()
    {
        phase = 0;
    }

    void Update()
    {
        if (phase == 0)
        {
            t += Game.GC.dt;
            if (uselocal)
            {
                if (t >= T)
                {
                    this.transform.localPosition = dst;
                    completed = true;
                    phase = -1;
                }
                else
                {
                    // The z component of V0 is zero, so z holds at src.z until the final snap to
                    // dst.
                    this.transform.localPosition = src + new Vector3(V0.x * t, V0.y * t - g / 2 * t * t);
                }
            }
            else
            {
                if (t >= T)
                {
                    this.transform.position = dst;
                    completed = true;
                    phase = -1;
                }
                else
                {
                    this.transform.position = src + new Vector3(V0.x * t, V0.y * t - g / 2 * t * t);
                }
            }
        }
    }
}
