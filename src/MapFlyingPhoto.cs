/*
 * Flies a photo sprite, picked from the token index, from a map token's diamond position to the
 * photo-album button along a curved spline while it spins, doubles in scale and fades out. Init
 * sets the sprite, converts both ends into UI-camera space, builds the path and arms a delay.
 * Update starts all animations once that delay runs out and destroys the object a second after the
 * spline completes.
 */
using UnityEngine;

public class MapFlyingPhoto : MonoBehaviour
{
    public SpriteRenderer sr;
    public Fader fader;
    public Rotator rotator;
    public Scaler scaler;
    public ParticleSystem ps;
    public Sprite[] MapFlyingPhotoSprites;

    const float DMDTRAVELSPEED = 700f;

    Vector3 DmdStartPos;
    Vector3 DmdEndPos;
    float DmdTravelTotalTime;

    DKSpline dsplDmdPath;

    /// <summary>
    /// Stays -1 until Init sets it to 0; the delay countdown then moves it to 1, and spline
    /// completion resets it to -1.
    /// </summary>
    int phase = -1;

    float gptimer;

    public void Init(int clind, float delay = 0f)
    {
        // Three consecutive indices share one sprite: indices 0 to 2 use sprite 0 and index 5 uses
        // sprite 1, so the array needs at least clind / 3 + 1 entries.
        sr.sprite = MapFlyingPhotoSprites[clind / 3];
        sr.enabled = false;
        DmdStartPos = Game.GC.Instance.camUI.ScreenToWorldPoint(Game.GC.Instance.camMain.WorldToScreenPoint(Game.GC.Instance.MapInstance.mtclMapTokensCL[clind].srDiamond.transform.position));
        DmdEndPos = Game.GC.Instance.camUI.ScreenToWorldPoint(Game.GC.Instance.camUI.WorldToScreenPoint(Game.GC.Instance.BtnPhotoAlbum.transform.position));
        // A fixed speed makes the trip time follow distance; 700 units take 1 s.
        DmdTravelTotalTime = (DmdEndPos - DmdStartPos).magnitude / DMDTRAVELSPEED;
        DmdStartPos.z = 0f;
        DmdEndPos.z = 0f;

        Vector3 v = DmdEndPos - DmdStartPos;
        Vector3 ascpt = DmdStartPos + v * 0.5f;
        Vector3 orth;
        // With a slope below the inverse aspect the bend goes left of travel; otherwise, and
        // whenever v.x is zero, it goes right, always offset by 10% of the distance.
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
                // Fade length plus the last argument equals the travel time, e.g. 0.2 and 1.3 for
                // a 1.5 s trip.
                fader.FadeOut(0.2f, Fader.FadeMode.FM_LINEAR, Game.SAEB.SAEB_STOP, DmdTravelTotalTime - 0.2f);
                phase++;
            }
        }
        else if (phase == 1 && dsplDmdPath.completed)
        {
            sr.enabled = false;
            ps.Stop();
            Destroy(gameObject, 1f);
            phase = -1;
        }
    }
}
