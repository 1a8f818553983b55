/*
 * Handles collecting hidden pieces and animating them into the inventory. A click on a PieceHidden
 * that is not a camera drag calls PieceFound, which marks it found, spawns a PieceFlying, runs any
 * level-specific follow-up and then deactivates the hidden piece. PieceFlying copies the matching
 * PieceInv sprite and places itself at the hidden piece's screen spot in UI space. It then flies
 * along a ballistic arc to the inventory slot while spinning. When the arc completes, it reports
 * the piece to Level.PieceFound, stops its particle emission and destroys itself. PieceHidden and
 * PieceInv derive ID and Ord from their object names the same way.
 */
using UnityEngine;
using Game;

public class PieceFlying : MonoBehaviour
{
    SpriteRenderer       sr;
    PieceHidden          pch;
    DKBallistic          dkb;
    ParticleSystem       ps;
    Vector3              pos;
    /// <summary>
    /// -1 keeps Update idle until Init sets 0. The phases then run 0 (start particles), 1 (spin
    /// until the arc completes) and 2 (hand over and clean up).
    /// </summary>
    int                  phase = -1;
    /// <summary>
    /// Spin in degrees per second about z, scaled by GC.dt in Update; Init may negate it depending
    /// on flight direction.
    /// </summary>
    Vector3              rotation = new Vector3(0f, 0f, 360f);

    public void Init(PieceHidden pch)
    {
        this.pch = pch;

        sr = GetComponentInChildren<SpriteRenderer>();

        // The inventory slot is looked up by the hidden piece's ID and Ord, so both objects must
        // follow the same naming.
        PieceInv    pci = Level.Instance.InvTF[pch.ID].PCIs[pch.Ord];
        sr.sprite = pci.sr.sprite;

        GC.Instance.SetExtAlphaMPBOnSR(sr, GC.Instance.matExtAlpha);

        // v is the sprite's bottom-right corner relative to its centre. The root is placed at that
        // corner and the sprite shifted back by -v, so the sprite first appears over the hidden
        // piece while spinning about that corner.
        Vector3     v = new Vector3(sr.sprite.bounds.extents.x, -sr.sprite.bounds.extents.y);
        // Going through screen space maps the point seen by the main camera to the same screen
        // spot under the UI camera.
        pos = GC.Instance.camUI.ScreenToWorldPoint(GC.Instance.camMain.WorldToScreenPoint(pch.transform.position + v));
        transform.position = pos;
        sr.transform.localPosition = -v;

        // worldPositionStays keeps the position while switching into the slot's parent space,
        // where src and dst are then compared.
        transform.SetParent(pci.transform.parent, true);

        ps = GetComponentInChildren<ParticleSystem>();
        ps.GetComponent<Renderer>().sortingLayerName = "Text";

        // Negating the spin when starting left of the slot makes a piece travelling right turn
        // clockwise and one travelling left turn counterclockwise.
        if (transform.localPosition.x < pci.transform.localPosition.x)
            rotation = -rotation;

        Vector3    src = transform.localPosition;

        // Adding the same v offset to the slot's position makes the sprite land at the slot
        // itself.
        Vector3    dst = pci.transform.localPosition + v;

        const float    MINREQH = 50f;

        // Arc height above the higher endpoint grows with horizontal distance: 1878 apart gives
        // 400 and 939 gives 200, while anything under about 235 falls back to the minimum of 50.
        float         reqh = Mathf.Max(MINREQH, (Mathf.Abs(src.x - dst.x)) / 1878f * 400f);

        Vector3     ulw = pci.transform.parent.InverseTransformPoint(GC.Instance.AnchorTLG.position);

        // The apex is capped at AnchorTLG's height in the same space, so the arc never rises past
        // that anchor.
        float     maxh = Mathf.Min(Mathf.Max(src.y, dst.y) + reqh, ulw.y);

        dkb = GC.Instance.CreateBallistic(gameObject, src, dst, 1800f, maxh);
        
        dkb.Begin();

        phase = 0;
    }

    void Update()
    {
        if (phase == 0)
        {
            ps.Play();
            phase++;
        }

        else if (phase == 1)
        {
            if (dkb.completed == true)
                phase++;

            else
                transform.Rotate(rotation * GC.dt);
        }

        else if (phase == 2)
        {
            // Clearing the sprite but keeping the object lets already emitted particles finish
            // during the 2 s before Destroy.
            sr.sprite = null;

            Level.Instance.PieceFound(pch);
            
            ParticleSystem.EmissionModule     psem = ps.emission;
            psem.enabled = false;
            
            Destroy(gameObject, 2f);

            // Resetting to -1 makes this cleanup run only once.
            phase = -1;
        }
    }
}

public class PieceHidden : MonoBehaviour
{
    public string    ID;
    public int       Ord;
    public bool      found;

    public Collider2D    c2d;

    [HideInInspector]
    string    Name;
    Vector3   camOrg;

    public void SetupID()
    {
        Name = gameObject.name;

        // The ID drops the first 4 and last 2 characters, and Ord is the final character; e.g.
        // "PCH_KEY_2" gives ID "KEY" and Ord 2. Ord is therefore a single digit, and a name
        // shorter than 6 characters throws.
        ID = Name.Substring(4, Name.Length-6);
        Ord = int.Parse(Name.Substring(Name.Length-1));
    }

    void Awake()
    {
        found = false;
    }

    void OnMouseUpAsButton()
    {
        float     distMoved = (GC.Instance.camMain.transform.position - camOrg).magnitude;

        // A click counts only when UI input is not blocked and the main camera moved at most 10
        // units since OnMouseDown, so dragging the view across a piece does not collect it.
        bool    ok = (GC.Instance.blockUI == false && distMoved <= 10f);

        if (ok == true)
            PieceFound();
    }

    public void PieceFound()
    {
        Level.Instance.IncSaveBlockCnt();

        found = true;


        // The flying copy is created before this object is deactivated at the end, because Init
        // reads this transform's position.
        PieceFlying     pcf = Instantiate<PieceFlying>(GC.Instance.refPCF);

        pcf.Init(this);

        GC.Instance.SfxPlay(SND.SFX_PIECECOLLECTED, false);

        Level.Instance.UpdateHintAvailability();


        // Follow-ups depend on GC.Instance.curlevel; levels not listed get only the common steps
        // above.
        if (GC.Instance.curlevel == 0)
        {
            if (Ord == 0)
                TutorialController.Instance.StageCompleted();
            
            else if (Ord == 1)
            {
                // In level 0, collecting ordinal 1 disables the collider of KEY 2, and ordinal 2
                // disables KEY 1's, so only one of that pair can be clicked.
                Level.Instance.FindPCH("KEY", 2).c2d.enabled = false;
            }

            else if (Ord == 2)
            {
                Level.Instance.FindPCH("KEY", 1).c2d.enabled = false;
            }
        }

        else if (GC.Instance.curlevel == 3)
        {
            if (ID == "KEY" && Ord == 0)
            {
                Level.Instance.HideActiveZoom();
                Actions.DeactivateLD("TRAPDOOR");
            }
        }

        else if (GC.Instance.curlevel == 5)
        {
            if ((ID == "SCREWDRIVER" && Ord == 2) || (ID == "WRENCH" && Ord == 1))
            {
                // The zoom closes only once both pieces are found, whichever of the two is
                // collected second.
                if (Level.Instance.activezoom.FindPCH("SCREWDRIVER", 2).found &&
                    Level.Instance.activezoom.FindPCH("WRENCH", 1).found)
                {
                    Level.Instance.HideActiveZoom();
                    Actions.DeactivateLD("BOX");
                }
            }
        }

        else if (GC.Instance.curlevel == 17)
        {
            if (ID == "TRAVELCARD")
            {
                Level.Instance.HideActiveZoom();
                Actions.DeactivateLD("ZPASSPORT");
            }
        }

        else if (GC.Instance.curlevel == 31)
        {
            if (ID == "SCUBAMASK" && Ord == 2)
            {
                Level.Instance.HideActiveZoom();
                Actions.DeactivateLD("ZTRUCK");
            }
        }

        else if (GC.Instance.curlevel == 37)
        {
            if (ID == "DRAWING" && Ord == 2)
            {
                Level.Instance.HideActiveZoom();
                Actions.DeactivateLD("ZCITYSCAPE1");
            }
            else if (ID == "DRAWING" && Ord == 3)
            {
                Level.Instance.HideActiveZoom();
                Actions.DeactivateLD("ZCITYSCAPE2");
            }
        }

        else if (GC.Instance.curlevel == 39)
        {
            if (ID == "SHOVEL" && Ord == 0)
            {
                Level.Instance.HideActiveZoom();
                Actions.DeactivateLD("ZBUSHES");
            }
        }

        else if (GC.Instance.curlevel == 50)
        {
            if (ID == "KEY" && Ord == 0)
            {
                pcf.gameObject.layer = LayerMask.NameToLayer("UI");
            }
        }

        // Deactivating hides the piece and ends its mouse events; the PieceFlying keeps this
        // reference and hands it to Level.PieceFound when it lands.
        gameObject.SetActive(false);
    }

    public void DisableDetection()
    {
        c2d.enabled = false;
    }

    public void EnableDetection()
    {
        c2d.enabled = true;
    }

    void OnMouseDown()
    {
        // Records where the camera was at the press, for the drag check in OnMouseUpAsButton.
        camOrg = GC.Instance.camMain.transform.position;
    }

    void OnMouseUp()
    {
        
    }
}

public class PieceInv : MonoBehaviour
{
    public string    ID;
    public int       Ord;
    public bool      found;

    public SpriteRenderer sr;
    public Fader          fader;

    string    Name;

    public void SetupID()
    {
        Name = gameObject.name;

        ID = Name.Substring(4, Name.Length-6);
        Ord = int.Parse(Name.Substring(Name.Length-1));
    }

    void Awake()
    {
        found = false;

        // Caches the renderer that PieceFlying copies its sprite from.
        sr = GetComponent<SpriteRenderer>();
    }
}
