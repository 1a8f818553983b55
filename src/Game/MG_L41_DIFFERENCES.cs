/*
 * Runs a spot-the-differences minigame in which each difference has two clickable regions, one at
 * index i and one at i plus half of Diffs, plus a mark sprite that fades in when either region is
 * clicked. OnClickDiff hides both regions and starts ShowMark, which switches to phase 20. Update
 * then waits until no mark is still fading. If every difference is found, it completes the level
 * after one second; otherwise it requests a save and returns to phase 10. Found flags go to and
 * from the level save through callbacks registered in Start, and SkipMG clicks each remaining
 * difference in turn.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Game
{
  public class MG_L41_DIFFERENCES : MiniGame
  {
    public Clickable[] Diffs;
    public SpriteRenderer[] srMarks;
    Fader[] fMarks;

    List<Fader> MarksShowing = new List<Fader>();

    int NUMDIFFS = 11;
    bool[] difffound;
    float gptimer;

    void Start ()
    {
      // Diffs holds two clickables per difference, so 22 entries give 11 differences; srMarks
      // needs at least that many entries.
      NUMDIFFS = Diffs.Length / 2;

      difffound = new bool[NUMDIFFS];

      fMarks = new Fader[NUMDIFFS];
      for (int ci = 0; ci < NUMDIFFS; ++ci)
      {
        fMarks[ci] = srMarks[ci].GetComponent<Fader>();
      }


      Level.Instance.CB_SaveLevel += SaveData;
      Level.Instance.CB_LoadLevel += LoadData;
    }

    
    void Update ()
    {
      if (phase == 0)
      {
      }
      else if (phase == 10)
      {
      }
      else if (phase == 20)
      {
        // ShowMark sets a found flag only after its fade ends, so completion is judged only once
        // every started fade has finished.
        if (MarksShowing.Count == 0)
        {
          bool complete = true;

          for (int i = 0; i < NUMDIFFS; ++i)
          {
            if (!difffound[i])
            {
              complete = false;
            }
          }

          if (complete)
          {
            Actions.BlockUI (true);

            gptimer = 1f;

            phase = 30;
          }
          else
          {
            Level.Instance.dosave = true;

            phase = 10;
          }
        }
      }
      else if (phase == 30)
      {
        gptimer -= GC.dt;
        // The one second delay lets the last mark show before completion; ++phase leaves phase 30
        // so LevelCompleted is called once.
        if (gptimer <= 0f)
        {
          ++phase;

          Level.Instance.LevelCompleted(true);
        }
      }
    }




    public override void ResetMG (int b = -1)
    {
      for (int i = 0; i < NUMDIFFS; ++i)
      {
        difffound[i] = false;
      }

      UpdateDiffs ();
    }


    public void ActivateMG ()
    {
      Level.Instance.FindSI ("MGL41_BG").gameObject.SetActive (true);
      GameObject l = GameObject.Find ("LBG");

      if (l != null)
      {
        l.SetActive (false);
      }

      // Found differences keep both regions hidden when the board is reopened.
      for (int i = 0; i < NUMDIFFS; ++i)
      {
        Diffs[i].gameObject.SetActive(!difffound[i]);
        Diffs[i + NUMDIFFS].gameObject.SetActive(!difffound[i]);
      }


      Level.Instance.AMICE.SetActive (false);

      SetVisible (true);

      Level.Instance.ZoomOut ();
    }


    public void UpdateDiffs ()
    {
      for (int dind = 0; dind < NUMDIFFS; ++dind)
      {
        srMarks[dind].enabled = difffound[dind];
      }
    }


    public void OnClickDiff (int dind)
    {
      // Clicks are ignored while the UI is blocked, which is why MGSkip lifts the block around its
      // own calls.
      if (!GC.Instance.blockUI)
      {
        Diffs[dind].gameObject.SetActive (false);
        Diffs[dind + NUMDIFFS].gameObject.SetActive (false);

        Level.Instance.StartCoroutine (ShowMark (dind));

        GC.Instance.SfxPlay (SND.SFX_CLICK);
      }
    }


    IEnumerator ShowMark (int mind)
    {
      fMarks[mind].FadeIn (0.2f, Fader.FadeMode.FM_LINEAR);

      MarksShowing.Add (fMarks[mind]);

      phase = 20;

      while (fMarks[mind].fading)
      {
        yield return null;
      }

      // The flag is set before the mark leaves MarksShowing, so Update never sees an empty list
      // with this flag still false.
      difffound[mind] = true;

      MarksShowing.Remove(fMarks[mind]);
    }

    public override void SkipMG ()
    {
      Actions.BlockUI (true);

      StartCoroutine (MGSkip());
    }

    IEnumerator MGSkip ()
    {
      yield return new WaitForSeconds (0.5f);

      // Any pending click must be resolved back to phase 10 before the first remaining difference
      // is clicked.
      while (phase != 10)
      {
        yield return null;
      }

      for (int dind = 0; dind < NUMDIFFS; ++dind)
      {
        if (!difffound[dind])
        {
          Actions.BlockUI (false);
          OnClickDiff (dind);
          Actions.BlockUI (true);

          // The next difference is clicked only after this mark has finished and Update has
          // returned to phase 10.
          while (phase != 10)
          {
            yield return null;
          }

          yield return new WaitForSeconds (0.5f);
        }
      }
    }


    public void SaveData (XmlDocument xmldoc)
    {
      SaveMGData (xmldoc);

      string[] attrid = { "ind", "state" };
      string[] valType = { string.Empty, string.Empty };

      XmlElement root = xmldoc.DocumentElement;

      // One diff element per difference, with its index and found flag, goes under a single
      // MGDifferencesData element on the root.
      XmlElement metadata = fileManager.createXMLElement (xmldoc, "MGDifferencesData", string.Empty, null, null);

      for (int i = 0; i < NUMDIFFS; ++i)
      {
        valType[0] = i.ToString ();
        valType[1] = difffound[i].ToString ();

        XmlElement e = fileManager.createXMLElement (xmldoc, "diff", string.Empty, attrid, valType);

        metadata.AppendChild (e);
      }

      root.AppendChild (metadata);
    }

    public void LoadData (XmlDocument xmldoc, bool valid)
    {

      ResetMG();

      if (valid)
      {
        LoadMGData (xmldoc);

        // GetElementsByTagName searches the whole document; an ind outside 0 to NUMDIFFS-1 throws.
        XmlNodeList list = xmldoc.GetElementsByTagName ("diff");

        foreach (XmlNode node in list)
        {
          int i = int.Parse (node.Attributes["ind"].Value);

          difffound [i] = bool.Parse (node.Attributes ["state"].Value);
        }

        UpdateDiffs ();

        // Otherwise the found flags are loaded but the board is not shown.
        if (!Level.Instance.Inv.ContainsKey ("PAINTING0") && !(Level.Instance.InvTF ["PAINTING0"].gameObject.activeSelf) &&
          !Level.Instance.Inv.ContainsKey ("PAINTING1") && !(Level.Instance.InvTF ["PAINTING1"].gameObject.activeSelf))
        {
          ActivateMG ();
        }
      }
    }
  }
}
