/*
 * Runs a 5 by 5 pipe-rotation puzzle. Each tile has a fixed type, straight (0) or corner (1), and
 * a rotation step from 0 to 3 in pipesPos that starts random. PipeClicked advances a tile's step
 * and animates a -90 degree turn. Once no tile is still turning, Update traces the pipe from
 * START: a connected path ends the level through a steam sound and a 1.5 second delay, and
 * anything else requests a save and returns to phase 0. CONNECTIONS and DIRCORDELTA define which
 * neighbours each type and step joins, and sol lists the wanted steps along the path for SkipMG.
 * Save and load keep the steps plus a marker for whether the board has been shown.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Game
{
  public class MG_L42_PIPES : MiniGame
  {
    /// <summary>
    /// Grid coordinate with i as the row, growing downward, and j as the column; == compares both
    /// fields and + adds them field by field.
    /// </summary>
    private struct IntPair
    {
      public int i;
      public int j;

      public IntPair (int i, int j)
      {
        this.i = i; this.j = j;
      }

      public IntPair (IntPair ip)
      {
        i = ip.i; j = ip.j;
      }

      public static bool operator == (IntPair ip1, IntPair ip2)
      {
        return (ip1.i == ip2.i && ip1.j == ip2.j);
      }
      public static bool operator != (IntPair ip1, IntPair ip2)
      {
        return (ip1.i != ip2.i || ip1.j != ip2.j);
      }

      public override bool Equals (object obj)
      {
        return base.Equals (obj);
      }
      public override int GetHashCode ()
      {
        return base.GetHashCode ();
      }

      public static IntPair operator + (IntPair ip1, IntPair ip2)
      {
        return new IntPair (ip1.i + ip2.i, ip1.j + ip2.j);
      }
    }

    /// <summary>
    /// Row, column and wanted rotation step of one tile in sol.
    /// </summary>
    private struct IntTrio
    {
      public int i;
      public int j;
      public int k;

      public IntTrio (int i, int j, int k)
      {
        this.i = i; this.j = j; this.k = k;
      }
    }

    private const int DIM = 5;
    private const float TILEW = 140f;
    private const float ROTDUR = 0.5f;

    public Sprite[] refspPipe;
    public GameObject APIPES;
    public Clickable[] PipeRefs;
    public Clickable[,] Pipes = new Clickable[DIM,DIM];

    /// <summary>
    /// Tile types by row and column; each value is both the sprite index in refspPipe and the row
    /// used in CONNECTIONS.
    /// </summary>
    int[,] pipesType = new int[,]
    {
      {1, 0, 1, 1, 0},
      {1, 1, 1, 1, 1},
      {0, 0, 1, 1, 0},
      {1, 0, 1, 1, 0},
      {1, 1, 1, 0, 1}
    };

    int[,] pipesPos = new int[DIM,DIM];

    Rotator[,] rotPipes = new Rotator[DIM,DIM];

    List<Clickable> rotatingpipes = new List<Clickable>();

    bool active;

    float gptimer;

    /// <summary>
    /// FT is a virtual tile left of START that feeds the pipe, and GOAL lies right of (0,4) outside
    /// the grid.
    /// </summary>
    IntPair FT = new IntPair (3, -1);
    IntPair START = new IntPair (3, 0);
    IntPair GOAL = new IntPair (0, 5);

    /// <summary>
    /// CONNECTIONS[type, step] gives the two DIRCORDELTA indices a tile opens to. Straight steps 0
    /// and 2 both join up and down, and 1 and 3 join left and right. A corner opens up-left,
    /// up-right, right-down and down-left for steps 0 to 3.
    /// </summary>
    IntPair[,] CONNECTIONS = new IntPair[,]
    {
      { new IntPair(0,2), new IntPair(1,3), new IntPair(0,2), new IntPair(1,3) },
      { new IntPair(0,3), new IntPair(0,1), new IntPair(1,2), new IntPair(2,3) }
    };

    /// <summary>
    /// Direction deltas in the order up, right, down, left, with rows growing downward.
    /// </summary>
    IntPair[] DIRCORDELTA = new IntPair[]
    {
      new IntPair(-1, 0),
      new IntPair(0, 1),
      new IntPair(1, 0),
      new IntPair(0, -1)
    };

    /// <summary>
    /// Path from START to (0,4) with the step each tile needs; straight tiles are given as 0 or 1
    /// because MGSkip compares them modulo 2.
    /// </summary>
    IntTrio[] sol = new IntTrio[]
    {
      new IntTrio(3,0,0),
      new IntTrio(2,0,0),
      new IntTrio(1,0,2),
      new IntTrio(1,1,3),
      new IntTrio(2,1,0),
      new IntTrio(3,1,0),
      new IntTrio(4,1,1),

      new IntTrio(4,2,0),
      new IntTrio(3,2,2),
      new IntTrio(3,3,0),
      new IntTrio(2,3,3),
      new IntTrio(2,2,1),
      new IntTrio(1,2,2),
      new IntTrio(1,3,0),
      new IntTrio(0,3,2),
      new IntTrio(0,4,1)
    };

    void Start ()
    {
      Level.Instance.CB_SaveLevel += SaveData;
      Level.Instance.CB_LoadLevel += LoadData;

      // Phase -1 keeps Update idle until the first click or SkipMG sets another phase.
      phase = -1;
    }

    public override void ResetMG (int arg = -1)
    {
      Vector3 pos = Vector3.zero;

      int i = 0;
      for (int ii = 0; ii < DIM; ++ii)
      {
        for (int jj = 0; jj < DIM; ++jj)
        {
          // PipeRefs is laid out row by row, so tile (ii, jj) takes entry ii * DIM + jj, the index
          // PipeClicked decodes.
          Pipes[ii,jj] = PipeRefs[i];
          // Tiles sit TILEW apart, moving right along a row and down for each new row from the
          // local origin.
          Pipes[ii,jj].transform.localPosition = pos;
          
          Pipes[ii,jj].GetComponent<SpriteRenderer> ().sprite = refspPipe [pipesType[ii,jj]];

          rotPipes[ii,jj] = Pipes[ii,jj].GetComponent<Rotator> ();

          // The int overload of Random.Range excludes 4, giving a step from 0 to 3.
          pipesPos[ii,jj] = UnityEngine.Random.Range (0, 4);

          Pipes [ii, jj].gameObject.SetActive (false);

          ++i;

          pos.x += TILEW;
        }

        pos.x = 0f;
        pos.y -= TILEW;
      }

      if (active)
      {
        SetPipesRotation ();
      }
    }

    void Update ()
    {
      if (phase == 0)
      {
      }
      else if (phase == 10)
      {
        if (rotatingpipes.Count == 0)
        { // we are done
          // pipesPos changes at click time, so the path is checked only after every turn has ended
          // and the screen matches it.
          if (CheckForCompletion ())
          {
            Actions.BlockUI (true);
            phase = 20;
          }
          else
          {
            Level.Instance.dosave = true;
            phase = 0;
          }
        }
      }
      else if (phase == 20)
      {// play completion sound
        // Phase 20 lasts a single frame, so the sound plays once.
        GC.Instance.SfxPlay (SND.SFX_L41_MG_STEAM);

        gptimer = 1.5f;

        ++phase;
      }
      else if (phase == 21)
      {
        gptimer -= GC.dt;
        if (gptimer <= 0f)
        {
          Level.Instance.LevelCompleted (true);

          ++phase;
        }
      }
    }


    public void Activate ()
    {
      active = true;
    
      for (int i = 0; i < DIM; ++i)
      {
        for (int j = 0; j < DIM; ++j)
        {
          Pipes [i, j].gameObject.SetActive (true);
        }
      }

      SetPipesRotation ();
    }

    void SetPipesRotation ()
    {
      for (int i = 0; i < DIM; ++i)
      {
        for (int j = 0; j < DIM; ++j)
        {
          // Each step is a quarter turn clockwise; step 2 gives -180 degrees.
          rotPipes [i, j].SetRotation (pipesPos [i, j] * -90f);
        }
      }
    }

    public void PipeClicked (int pind)
    {
      int pi, pj;

      // Row-major index: pind 13 is row 2, column 3.
      pi = pind / DIM;
      pj = pind % DIM;

      // A tile that is still turning ignores clicks, so its step never gets ahead of its
      // animation.
      if (!rotatingpipes.Contains (Pipes [pi, pj]))
      {
        int pos = pipesPos [pi, pj];
        pos = (pos+1) % 4;
        pipesPos [pi, pj] = pos;

        // Phase 10 makes Update wait for rotatingpipes to empty before checking the path.
        phase = 10;

        rotatingpipes.Add (Pipes [pi, pj]);

        Level.Instance.StartCoroutine (RotatePipe (pi, pj));
      }
    }

    IEnumerator RotatePipe (int pi, int pj)
    {
      GC.Instance.SfxPlay (SND.SFX_L41_MG_ROTATINGPIPES);

      rotPipes[pi, pj].RotateBy (-90f, ROTDUR, Rotator.RotMode.RM_SMOOTHSTEP);

      while (rotPipes[pi, pj].rotating)
      {
        yield return null;
      }

      rotatingpipes.Remove (Pipes [pi, pj]);
    }

    bool CheckForCompletion ()
    {
      // curpipe is the tile the pipe came from, starting at FT, and currentpos is the tile being
      // entered.
      IntPair curpipe = new IntPair (FT);
      IntPair newpipe, curpipeinnewpipe, outnewpipe;

      int dto, dout;

      IntPair currentpos = new IntPair (START);

      while (true)
      {
        int type = pipesType [currentpos.i, currentpos.j];

        dto = CONNECTIONS [type, pipesPos[currentpos.i, currentpos.j]].i;
        dout = CONNECTIONS [type, pipesPos[currentpos.i, currentpos.j]].j;

        curpipeinnewpipe = currentpos + DIRCORDELTA [dto];
        outnewpipe = currentpos + DIRCORDELTA [dout];

        // The tile joins the path only if one end faces the previous tile, and the pipe then
        // leaves through the other end. For example, START (3,0) is a corner, and at step 0 its
        // ends are up (2,0) and left (3,-1). The left end equals FT, so the trace moves on to
        // (2,0).
        if (curpipe == curpipeinnewpipe)
        {
          newpipe = outnewpipe;
        }
        else if (curpipe == outnewpipe)
        {
          newpipe = curpipeinnewpipe;
        }
        else
        {
          break;
        }

        // GOAL is tested before the bounds check because it lies outside the grid.
        if (newpipe == GOAL)
        {
          return true;
        }

        // Leaving the grid elsewhere fails. A neighbour that does not open back toward this tile
        // is caught by the end test on the next pass.
        if (newpipe.i < 0 || newpipe.i >= DIM || newpipe.j < 0 || newpipe.j >= DIM)
        {
          break;
        }

        curpipe = currentpos;
        currentpos = newpipe;
      }

      return false;
    }



    public override void SkipMG ()
    {
      Actions.BlockUI (true);

      // With nothing turning, the phase may still be -1 from Start, and MGSkip acts only in phase
      // 0; while tiles turn, Update moves to 0 or 20 by itself.
      if (rotatingpipes.Count == 0)
      {
        phase = 0;
      }


      StartCoroutine (MGSkip());
    }

    IEnumerator MGSkip ()
    {
      yield return new WaitForSeconds (0.5f);

      int i = 0;
      while (i < sol.Length)
      {

        while (rotatingpipes.Count > 0)
        {
          yield return null;
        }

        while (phase == 10)
        {
          yield return null;
        }

        // Phase 20 or later means the path is complete, so the loop stops.
        if (phase == 0)
        {
          int pi = sol [i].i;
          int pj = sol [i].j;
          int dpos = sol [i].k;

          // CONNECTIONS gives straight tiles the same ends at steps s and s + 2.
          if (pipesType [pi, pj] == 0)
          {
            if (pipesPos [pi, pj] % 2 == dpos)
            {// dont click if the curr position is 0 and needed position is 2 or curr position is 1 and needed position is 3
              ++i;
              continue;
            }
          }
          else
          {
            if (pipesPos [pi, pj] == dpos)
            {
              ++i;
              continue;
            }
          }

          // i is not advanced after a click, so the same tile is clicked again one second apart
          // until it reaches its step; 5 here equals DIM.
          PipeClicked (pi * 5 + pj);

          yield return new WaitForSeconds (1f);
        }
        else
        {
          break;
        }
      }
    }


    public void SaveData (XmlDocument xmldoc)
    {
      SaveMGData (xmldoc);

      string[] attrid = { "i" , "j", "pos" };
      string[] valType = { string.Empty, string.Empty, string.Empty };

      XmlElement root = xmldoc.DocumentElement;

      XmlElement metadata = fileManager.createXMLElement (xmldoc, "MGPipesData", string.Empty, null, null);

      for (int i = 0; i < DIM; ++i)
      {
        for (int j = 0; j < DIM; ++j)
        {
          // A board that has not been shown saves every row as -1, while its random steps are
          // still written.
          if (active)
          {
            valType [0] = i.ToString ();
          }
          else
          {
            valType [0] = "-1";
          }
          valType [1] = j.ToString ();
          valType[2] = pipesPos[i,j].ToString();

          XmlElement e = fileManager.createXMLElement (xmldoc, "pipe", string.Empty, attrid, valType);

          metadata.AppendChild (e);
        }
      }

      root.AppendChild (metadata);
    }

    public void LoadData (XmlDocument xmldoc, bool valid)
    {
      ResetMG ();

      if (valid)
      {
        LoadMGData (xmldoc);
        active = true;

        XmlNodeList list = xmldoc.GetElementsByTagName ("pipe");

        // A save with no pipe elements leaves the board hidden.
        if (list.Count == 0)
        {
          active = false;
        }
        else
        {
          foreach (XmlNode node in list)
          {
            int i, j;

            i = int.Parse (node.Attributes ["i"].Value);

            // A -1 row marks a board that was never shown; the loop stops at the first element and
            // the random steps from ResetMG stay.
            if (i < 0)
            {
              active = false;
              break;
            }

            j = int.Parse (node.Attributes ["j"].Value);
            pipesPos[i,j] = int.Parse(node.Attributes["pos"].Value);
          }
        }

        if (active)
        {
          Activate ();
        }
      }
    }
  }
}
