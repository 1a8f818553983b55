/*
 * An object to find, shown in the frame's bar (GC.MF.AIOTF) with one PieceInv per hidden piece
 * (PieceHidden.Ord). Level.PieceFound marks a landed piece found and calls UpdateNumPieces; the
 * last one hands the object to Level.IOTFFound (which builds the InvObj from these pieces), then the
 * object fades out of the bar. It breathes while it waits and glides to targetPos when the bar changes.
 */
using System.Collections.Generic;
using UnityEngine;
using Game;

public class IOToFind : MonoBehaviour
{
    public string ID;
    public bool found;                  // set in the scene for objects owned from the start
    public List<PieceInv> PCIs = new List<PieceInv>();
    public Vector3 targetPos;

    public string NameTag { get { return Level.Instance.iobase + ID; } }

    private Mover mover;
    private Fader fader;
    private Scaler scaler;

    // -1 idle in the bar, 1 moving to targetPos, 10-11 complete: handed over, fading out of the bar
    private int phase = -1;

    // Names are "IOTF_<ID>"
    public void SetupID()
    {
        ID = gameObject.name.Substring(5);
    }

    void Awake()
    {
        mover = GetComponent<Mover>();
        if (mover == null) { mover = gameObject.AddComponent<Mover>(); }
        fader = GetComponent<Fader>();
        if (fader == null) { fader = gameObject.AddComponent<Fader>(); }
        scaler = GetComponent<Scaler>();
        if (scaler == null) { scaler = gameObject.AddComponent<Scaler>(); }
    }

    void Start()
    {
        scaler.Scale(CONSTS.BREATHINGSMALLSCALE, CONSTS.BREATHINGBIGSCALE, CONSTS.BREATHINGDUR, Scaler.ScaleMode.SM_SMOOTHSTEP, SAEB.SAEB_PINGPONG);
    }

    void Update()
    {
        if (phase == -1)
        {
            if (transform.localPosition != targetPos)
            {
                mover.MoveTo(targetPos, (targetPos - transform.localPosition).magnitude / CONSTS.IOTFMOVESPEED, Mover.MoveMode.MM_SMOOTHSTEP);
                phase = 1;
            }
        }
        else if (phase == 1)
        {
            if (!mover.moving)
                phase = -1;
        }
        else if (phase == 10)           // complete: hand over to Level (builds the InvObj from PCIs), leave the bar
        {
            Level.Instance.IOTFFound(this);
            scaler.Reset();
            fader.FadeOut(CONSTS.IOFADEDUR);
            phase++;
        }
        else if (phase == 11)
        {
            if (!fader.fading)
            {
                gameObject.SetActive(false);
                Level.Instance.RecalcPositionsIOTF();
                phase = -1;
            }
        }
    }

    // the pieces in Ord order, so that PCIs[pch.Ord] is the piece's slot
    public void FillPCIs()
    {
        PCIs = new List<PieceInv>(GetComponentsInChildren<PieceInv>(true));
        foreach (PieceInv pci in PCIs)
            pci.SetupID();
        PCIs.Sort((a, b) => a.Ord.CompareTo(b.Ord));
    }

    public void SetPhase(int p) { phase = p; }

    public void UpdateNumPieces()
    {
        int numpiecesleft = 0;
        foreach (PieceInv pci in PCIs)
            if (!pci.found)
                numpiecesleft++;

        // Level.phase stays -1 until Level.Start has set up and loaded the level: no piece has landed then
        if (Level.Instance.phase < 0)
            return;

        // a piece has landed: it holds one save block (PieceHidden.PieceFound); IOTFFound releases the last.
        // IOTFFound follows in Update, after Level.PieceFound has done its own tutorial steps for this piece.
        if (numpiecesleft == 0 && !found)
        {
            found = true;
            phase = 10;
        }
        else
            Level.Instance.DecSaveBlockCnt();
    }
}
