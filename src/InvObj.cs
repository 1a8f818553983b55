/*
 * An inventory object in the frame (GC.MF.AIO), built by Level.CreateIO from GC.refIO when an object
 * to find is complete. It keeps its place in the inventory bar (targetPos). The player drags its
 * piece container APCI (UI camera space) onto the scene; released over a location detail it asks
 * Actions.CheckForAction for (level, ID, detail), otherwise the container travels back home.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using Game;

public class InvObj : MonoBehaviour
{
    public string ID;
    public List<PieceInv> PCIs = new List<PieceInv>();

    public Transform APCI;              // draggable container, home at CONSTS.APCIORG; carries a Mover
    public Transform APCIUL;            // parent of the piece images
    public Fader faderBG;               // on this object: fades the slot background (RemoveIO deactivates through it)
    public SpriteRenderer sr;           // slot background
    public ParticleSystem ps;           // trail while flying into the inventory
    public Localize locNameTag;

    [HideInInspector]
    public Mover mover;                 // moves the whole object along the bar

    public Vector3 targetPos;
    public bool transferring;

    // 0 just created, -1 at its slot, 1 moving to its slot, 10-11 flying in from the objects to find,
    // 20 dragged, -2 held by an action (Actions.CombineInvObjs)
    public int phase = 0;

    private Mover apcimover;
    private Collider2D c2d;

    void Awake()
    {
        mover = GetComponent<Mover>();
        apcimover = APCI.GetComponent<Mover>();
        c2d = GetComponent<Collider2D>();
    }

    void Update()
    {
        if (phase == 0)                 // new: the container starts at home
        {
            APCIResetPos();
            phase = -1;
        }
        else if (phase == -1)           // at the slot: follow the bar when it changes
        {
            if (transform.localPosition != targetPos)
            {
                mover.MoveTo(targetPos, (targetPos - transform.localPosition).magnitude / CONSTS.IOMOVESPEED, Mover.MoveMode.MM_SMOOTHSTEP);
                phase = 1;
            }
        }
        else if (phase == 1)
        {
            if (!mover.moving)
                phase = -1;
        }
        else if (phase == 10)           // found: fly from the objects to find into the inventory
        {
            Level.Instance.RecalcPositionsIO();
            mover.MoveTo(targetPos, (targetPos - transform.localPosition).magnitude / CONSTS.IOTRANSFERSPEED, Mover.MoveMode.MM_SMOOTHSTEP);
            faderBG.FadeIn(CONSTS.IOFADEDUR);
            FadeInPCIs(CONSTS.IOFADEDUR);
            ps.Play();
            phase++;
        }
        else if (phase == 11)
        {
            if (!mover.moving && !faderBG.fading)
            {
                ps.Stop();
                transferring = false;
                phase = -1;
            }
        }
        else if (phase == 20)           // dragged: the container follows the pointer
        {
            GC.Instance.UpdateMPosW();
            Vector3 p = GC.mposwui;
            p.z = APCI.position.z;
            APCI.position = p;
        }
    }

    void OnMouseDown()
    {
        if (!GC.Instance.blockUI && (phase == -1 || phase == 1))
        {
            if (apcimover.moving)
                apcimover.StopMove();
            Level.Instance.msdownlist.Add(gameObject);      // no panning while dragging
            phase = 20;
        }
    }

    void OnMouseUp()
    {
        if (phase == 20)
        {
            Level.Instance.msdownlist.Remove(gameObject);
            phase = -1;
            string ld = Level.Instance.msovld;
            if (GC.Instance.blockUI || ld == null ||
                !Actions.CheckForAction(new Actions.ActionPair(GC.Instance.curlevel, ID, ld)))
                APCIGoHome();
        }
    }

    public void APCIGoHome(float dur = CONSTS.IOAPCITRAVELBACKDUR)
    {
        apcimover.MoveTo(CONSTS.APCIORG, dur, Mover.MoveMode.MM_SMOOTHSTEP);
    }

    public void APCIResetPos()
    {
        apcimover.StopMove();
        APCI.localPosition = CONSTS.APCIORG;
    }

    public void Enable()
    {
        c2d.enabled = true;
        EnablePCIs();
    }

    public void Disable()
    {
        c2d.enabled = false;
        DisablePCIs();
    }

    public void EnablePCIs()
    {
        foreach (PieceInv pci in PCIs)
            pci.sr.enabled = true;
    }

    public void DisablePCIs()
    {
        foreach (PieceInv pci in PCIs)
            pci.sr.enabled = false;
    }

    public void FadeInPCIs(float dur)
    {
        foreach (PieceInv pci in PCIs)
            pci.fader.FadeIn(dur);
    }

    public void FadeOutPCIs(float dur)
    {
        foreach (PieceInv pci in PCIs)
            pci.fader.FadeOut(dur);
    }

    // nametag is an I2 term under Level.iobase (IO/IO_C{c}L{ll}_{ID})
    public void SetNameTag(string nametag)
    {
        locNameTag.Term = nametag;
    }
}
