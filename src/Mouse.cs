/*
 * Animates a collected mouse flying from the scene into the UI mouse hole. Collect turns off
 * clicking, moves the object from main-camera space to the matching UI-camera spot under the mouse
 * hole and attaches a trail particle. It then launches a ballistic arc and a spin lasting the
 * arc's duration. Update plays the particles, waits for the arc to finish, then hides the sprite,
 * fades and scales in the hole's mouse, stops emission and destroys the object two seconds later;
 * in level 0 it notifies the tutorial. Phase 0 is a separate path that waits for a move to end,
 * then deactivates the mouse and clears the level's active mouse.
 */
using UnityEngine;

public class Mouse : MonoBehaviour
{
    public int phase = -1;
    public SpriteRenderer srImage;

    public Fader fader;
    public Mover mover;
    DKBallistic dkb;
    public Game.Clickable clickable;
    public Collider2D c2d;

    float rotation;
    ParticleSystem ps;

    /// <summary>
    /// Shifts the z angle by one turn toward the range -180..180; for example, 270 becomes -90.
    /// </summary>
    public void NormalizeRotation()
    {
        if (transform.localEulerAngles.z > 180f)
            transform.localEulerAngles -= new Vector3(0f, 0f, 360f);
        if (transform.localEulerAngles.z < -180f)
            transform.localEulerAngles += new Vector3(0f, 0f, 360f);
    }

    public void Collect()
    {
        c2d.enabled = false;

        srImage.sortingLayerName = "Interface";
        srImage.sortingOrder = 300;

        fader.SetOpaque();
        mover.StopMove();

        srImage.transform.localPosition = CONSTS.MOUSESHOWNPOS;
        Transform parent = Game.GC.Instance.MF.goMouseHole.transform;

        // Goes from world to screen through the main camera, then from screen to world through the
        // UI camera, so the mouse keeps its on-screen spot when it is reparented into the UI.
        Vector3 worldpos = Game.GC.Instance.camUI.ScreenToWorldPoint(Game.GC.Instance.camMain.WorldToScreenPoint(transform.position));
        transform.position = worldpos;
        transform.SetParent(parent, true);

        // createparticle
        ps = Instantiate(Game.GC.Instance.psHintTravel, srImage.transform.position, Quaternion.Euler(new Vector3(0f, 0f, 0f)));
        ps.gameObject.layer = srImage.gameObject.layer = gameObject.layer = LayerMask.NameToLayer("UI");
        ps.transform.SetParent(transform, true);
        ps.GetComponent<Renderer>().sortingLayerName = "Text";

        Vector3 stpos = transform.localPosition;
        Vector3 edpos = Game.GC.Instance.MF.srMouse.transform.localPosition + srImage.transform.localPosition; // relative

        // rotation is -180 or 540 minus the current z. For example, a z of 30 with the target to
        // the right gives -210, and the sprite's Rotator spins through that over dkb.T.
        if (stpos.x < edpos.x)
            rotation = -180;
        else
            rotation = 540;

        rotation -= transform.localEulerAngles.z;

        // The arc rises at least 50 units, or 400 per 1878 of horizontal distance; a 939-unit gap
        // gives 200. The peak is then capped at the top-left anchor's y in mouse-hole space.
        float a = Mathf.Max(50f, Mathf.Abs(stpos.x - edpos.x) / 1878f * 400f);
        Vector3 max = Game.GC.Instance.MF.goMouseHole.transform.InverseTransformPoint(Game.GC.Instance.AnchorTLG.position);
        float extray = Mathf.Min(Mathf.Max(stpos.y, edpos.y) + a, max.y);

        dkb = Game.GC.Instance.CreateBallistic(gameObject, stpos, edpos, 1000f, extray);
        srImage.GetComponent<Rotator>().Rotate(0f, rotation, dkb.T, Rotator.RotMode.RM_LINEAR, Game.SAEB.SAEB_STOP, 0f);
        dkb.Begin();
        phase = 10;
    }

    void Update()
    {
        if (phase == 0)
        {
            if (!mover.moving)
            {
                fader.StopFade();
                fader.SetTransparent();
                Game.Level.Instance.activemouse = -1;
                gameObject.SetActive(false);
                phase = -1;
            }
        }
        else if (phase == 10)
        {
            ps.Play();
            phase++;
        }
        else if (phase == 11)
        {
            if (dkb.completed)
            {
                phase++;
            }
        }
        else if (phase == 12)
        {
            srImage.enabled = false;
            float dur = 0.3f;

            Game.GC.Instance.MF.srMouse.enabled = true;
            Game.GC.Instance.MF.srMouse.GetComponent<Fader>().FadeIn(dur, Fader.FadeMode.FM_LINEAR, Game.SAEB.SAEB_STOP, 0f);
            Game.GC.Instance.MF.srMouse.GetComponent<Scaler>().ScaleIn(dur, Scaler.ScaleMode.SM_LINEAR, Game.SAEB.SAEB_STOP, 0f);

            ParticleSystem.EmissionModule em = ps.emission;
            em.enabled = false; // since we wont be destroying the particlesystem instantly

            // The two-second delay lets the particles already emitted fade out before the object
            // is removed.
            Destroy(gameObject, 2f);
            phase = -1;

            if (Game.GC.Instance.curlevel == 0)
                Game.TutorialController.Instance.StartCoroutine(Game.TutorialController.Instance.TutorialLevelCompleted());
        }
    }
}
