/*
 * Flies a diamond sprite from a map token's diamond to the private-collection button along a
 * curved three-point spline, spinning, growing and fading it on the way. Init must run first: it
 * maps both ends into UI-camera space, builds the path and arms the delay. Update then waits out
 * the delay, starts every animation at once, and when the spline reports completion hides the
 * sprite and removes the object.
 */
using UnityEngine;

public class MapFlyingDiamond : MonoBehaviour
{
    public SpriteRenderer sr;
    public Fader fader;
    public Rotator rotator;
    public Scaler scaler;
    public ParticleSystem ps;

    const float DMDTRAVELSPEED = 700f;

    Vector3 DmdStartPos;
    Vector3 DmdEndPos;
    float DmdTravelTotalTime;

    DKSpline dsplDmdPath;

    /// <summary>
    /// -1 is idle, 0 counts down the delay and 1 is flying; returning to -1 at the end keeps
    /// Destroy from being requested on every later frame.
    /// </summary>
    int phase = -1;

    float gptimer;

    public void Init(int clind, float delay = 0f)
    {
        sr.enabled = false;
        // The token lives in main-camera space, so its position goes to screen coordinates and
        // back out through the UI camera to share a space with the button.
        DmdStartPos = Game.GC.Instance.camUI.ScreenToWorldPoint(Game.GC.Instance.camMain.WorldToScreenPoint(Game.GC.Instance.MapInstance.mtclMapTokensCL[clind].srDiamond.transform.position));
        DmdEndPos = Game.GC.Instance.camUI.ScreenToWorldPoint(Game.GC.Instance.camUI.WorldToScreenPoint(Game.GC.Instance.BtnPrivateCollection.transform.position));
        // Time is distance over a fixed speed, measured before z is cleared; a 1400-unit gap gives
        // 2 s.
        DmdTravelTotalTime = (DmdEndPos - DmdStartPos).magnitude / DMDTRAVELSPEED;
        DmdStartPos.z = 0f;
        DmdEndPos.z = 0f;

        Vector3 v = DmdEndPos - DmdStartPos;
        Vector3 ascpt = DmdStartPos + v * 0.5f;
        Vector3 orth;
        // The control point sits off the midpoint by a tenth of the distance; shallow paths bend
        // left of travel and steep or vertical ones bend right, e.g. v = (1000, 0) puts it 100
        // units above the midpoint.
        bool x = true;
        if (v.x != 0f && (v.y / v.x) < (1 / Game.GC.Instance.camUI.aspect))
            x = false;
        if (x)
            orth = new Vector3(v.y, -v.x).normalized;
        else
            orth = new Vector3(-v.y, v.x).normalized;
        orth *= (v.magnitude * 0.1f);
        ascpt += orth;
        dsplDmdPath = Game.GC.Instance.CreateSpline(transform, new System.Collections.Generic.List<Vector3>(new Vector3[] { DmdStartPos, ascpt, DmdEndPos }), DmdTravelTotalTime, false, false, false);

        gptimer = delay;
        phase = 0;
    }

    void Update()
    {
        if (phase == 0)
        {
            gptimer -= Game.GC.dt;
            if (gptimer <= 0)
            {
                sr.enabled = true;
                ps.Play();

                dsplDmdPath.Animate();
                rotator.Rotate(0f, 360f, DmdTravelTotalTime, Rotator.RotMode.RM_LINEAR, Game.SAEB.SAEB_STOP);
                scaler.Scale(CONSTS.SCALEONE * 1f, CONSTS.SCALEONE * 2f, DmdTravelTotalTime, Scaler.ScaleMode.SM_LINEAR, Game.SAEB.SAEB_STOP);
                // The fade lasts 0.2 s and its last argument is the travel time less that 0.2 s,
                // e.g. 1.8 for a 2 s flight; trips shorter than 0.2 s make it negative.
                fader.FadeOut(0.2f, Fader.FadeMode.FM_LINEAR, Game.SAEB.SAEB_STOP, DmdTravelTotalTime - 0.2f);
                phase++;
            }
        }
        else if (phase == 1 && dsplDmdPath.completed)
        {
            sr.enabled = false;
            ps.Stop();
            // The particle system is stopped, not cleared, and the object lingers one more second
            // before it is destroyed.
            Destroy(gameObject, 1f);
            phase = -1;
        }
    }
}
