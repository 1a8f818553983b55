/*
 * Flies the srImage sprite along an arc from where it appears on screen in the main-camera scene
 * to a set spot under the mouse hole in UI space. It spins the sprite on the way and reports the
 * landing to the CLT3 that started it. Fly converts the position, picks the spin direction and arc
 * height, then starts a ballistic mover and a rotator that share the mover's duration. Update then
 * polls the mover through a phase counter. Fly must run first, because phase starts at -1 and
 * Update ignores that value.
 */
using Game;
using UnityEngine;

public class CLT3_MouseFlying : MonoBehaviour
{
    public SpriteRenderer srImage;
    public Fader fader;
    public Rotator rotator;

    private CLT3 clt3;
    private DKBallistic dkb;
    private float rotation;
    /// <summary>
    /// -1 is idle. Fly sets 10, and Update steps it through 11 and 12 and back to -1.
    /// </summary>
    private int phase = -1;

    public void Fly(Transform tMouse, CLT3 _clt3)
    {
        clt3 = _clt3;
        srImage.sortingLayerName = "Interface";
        srImage.sortingOrder = 300;
        fader.SetOpaque();
        srImage.transform.localPosition = CONSTS.MOUSESHOWNPOS;

        Transform tp = GC.Instance.MF.goMouseHole.transform;
        // Goes main-camera world point to screen point to UI-camera world point, so the object
        // keeps its on-screen place when it moves into the UI hierarchy.
        Vector3 w = GC.Instance.camUI.ScreenToWorldPoint(GC.Instance.camMain.WorldToScreenPoint(transform.position));
        transform.position = w;
        // worldPositionStays is true, so the converted position survives the change of parent.
        transform.SetParent(tp, true);
        GameObject go = srImage.gameObject;
        int ID = LayerMask.NameToLayer("UI");
        gameObject.layer = ID;
        go.layer = ID;

        // After the reparenting, spos and epos are both compared as local coordinates under
        // goMouseHole.
        Vector3 spos = transform.localPosition;
        Vector3 epos = GC.Instance.MF.srMouse.transform.localPosition + srImage.transform.localPosition;
        if (spos.x < epos.x)
            rotation = -180.0f;
        else
            rotation = 540.0f;

        rotation -= transform.localEulerAngles.z;

        // Arc lift is 400 units per LBGW of horizontal gap (2 * 0.5 cancels), with a floor of 50.
        // For example, a 939-unit gap gives 939 / 1878 * 400 = 200.
        float extray = Mathf.Max(50.0f, Mathf.Abs(spos.x - epos.x) / (2.0f * CONSTS.LBGW * 0.5f) * 400.0f);
        Vector3 tlTl = GC.Instance.MF.goMouseHole.transform.InverseTransformPoint(GC.Instance.AnchorTLG.position);
        // The apex sits that far above the higher endpoint but never above AnchorTLG's y in
        // mouse-hole space.
        float midy = Mathf.Min(Mathf.Max(spos.y, epos.y) + extray, tlTl.y);

        dkb = GC.Instance.CreateBallistic(gameObject, spos, epos, 1000.0f, midy, true);
        // The rotator reuses dkb.T as its duration, so the spin ends as the flight does.
        rotator.Rotate(0.0f, rotation, dkb.T, Rotator.RotMode.RM_LINEAR, SAEB.SAEB_STOP, 0.0f);

        dkb.Begin();
        phase = 10;
    }

    void Update()
    {
        if (phase == 0)
        {

        }
        else if (phase == 10)
        {
            // Phase 10 only advances, so completion is first checked on the frame after Fly.
            phase++;
        }
        else if (phase == 11)
        {
            if (dkb.completed)
                phase++;
        }
        else if (phase == 12)
        {
            srImage.enabled = false;
            clt3.MouseLanded(this);
            // Returning to idle makes MouseLanded fire once per flight.
            phase = -1;
        }
    }
}
