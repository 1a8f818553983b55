/*
 * Runs a steering minigame in which the balloon and its shadow stay put while the map scrolls
 * beneath them. curpos is the map point under the shadow, and SetMapPos shifts AMAP to match it.
 * Pressing the wheel enters phase 10, where the direction follows the pointer while the button is
 * held and curpos advances at a fixed speed inside limits corrected for the balloon-to-shadow
 * offset. The first time a limit is hit, a dust storm bubble appears. Reaching the goal circle
 * starts a landing animation and then completes the level. Position and the storm flag are saved
 * every few seconds, and Pause parks phase 10 in phase 1000 until closing the main menu resumes
 * it.
 */
using System.Xml;
using UnityEngine;


namespace Game
{
  public class MG_L43_BALLOON : MiniGame
  {
    private const float MAPW = 8192f;
    private const float MAPH = 8192f;
    private const float SPEED = 100f;
    private const float LANDINGDUR = 3f;
    private const float BALLOONLANDEDSCALE = 0.6f;
    private const float SHADOWLANDEDSCALE = 1.3f;
    private const float SAVEINTERVAL = 5f;

    public Transform AMAP;
    public Transform ABALLOON;
    public Transform ASHADOW;
    public Transform AWHEEL;
    public Transform AARROW;
    public Transform ALANDING;
    public CircleCollider2D cc2dGoal;
    public SpeechBubble sbDustStorm;
    public SpriteRenderer srMarker;

    /// <summary>
    /// Balloon minus shadow local position, computed in Start.
    /// </summary>
    Vector3 shadowoffset;

    /// <summary>
    /// Start shifts these limits by shadowoffset, so these initial values hold only until then.
    /// </summary>
    float MINX = 939f;
    float MAXX = 7253f;
    float MINY = -7616f;
    float MAXY = -576f;

    public Vector3 START = new Vector3 (2100f, -6155f);

    Mover mBalloon;
    Scaler sBalloon;
    Scaler sShadow;

    Vector3 curpos;
    Vector3 oldpos;
    Vector3 dir = new Vector3 (0f, 1f);

    float gptimer;
    float savetimer = SAVEINTERVAL;
    int oldphase = 1000;

    bool steering;

    bool stormseen;
    bool sbshowing;
    float sbtimer;

    void Start ()
    {
      mBalloon = ABALLOON.GetComponent<Mover> ();
      sBalloon = ABALLOON.GetComponent<Scaler> ();
      sShadow = ASHADOW.GetComponent<Scaler> ();

      shadowoffset = ABALLOON.localPosition - ASHADOW.localPosition;

      // adjust limits
      MINX = 939f - shadowoffset.x;
      MAXX = 7253f - shadowoffset.x;
      MINY = -7616f - shadowoffset.y;
      MAXY = -576f - shadowoffset.y;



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
        // Steering lasts only while the button stays down after WheelPressed; once it is released,
        // the balloon keeps its last direction.
        if (!GC.Instance.lmbisdown)
        {
          steering = false;
        }

        if (steering)
        {
          GetDir ();

          // Subtracting 90 degrees turns an upward direction into angle 0, since Atan2(1,0) is 90
          // degrees.
          AARROW.localEulerAngles = new Vector3 (0f, 0f, Mathf.Atan2 (dir.y, dir.x) * Mathf.Rad2Deg - 90f);
        }


        if (sbshowing)
        {
          sbtimer -= GC.dt;
          if (sbtimer <= 0f)
          {
            sbDustStorm.Hide ();
            sbshowing = false;
          }
        }

        oldpos = curpos;

        // SPEED is in units per second, so a frame time of 0.02 moves the balloon 2 units.
        curpos += dir * SPEED * GC.dt;

        float curx, cury;

        curx = curpos.x;
        cury = curpos.y;

        // The bounds are strict and are tested before clamping. A step that would leave them is
        // discarded on both axes, so the balloon stops at an edge instead of sliding along it.
        if (curx > MINX && curx < MAXX && cury > MINY && cury < MAXY)
        {
          SetMapPos ();
        }
        else
        {
          curpos = oldpos;

          if (!stormseen)
          {
            stormseen = true;
            sbDustStorm.Show (false, false);
            sbshowing = true;
            // A zero save timer makes the next frame request a save, recording that the storm was
            // seen.
            savetimer = 0f;
            sbtimer = 4f;
          }
        }

        // The goal test compares curpos with the goal transform's local position and the
        // collider's radius field, without any physics query.
        if ((curpos - cc2dGoal.transform.localPosition).magnitude < cc2dGoal.radius)
        {
          Actions.BlockUI (true);
                  
          phase = 20;
        }
        else
        {
          savetimer -= GC.dt;
          if (savetimer <= 0f)
          {
            Level.Instance.dosave = true;
            savetimer = SAVEINTERVAL;
          }
        }
      }
      else if (phase == 20)
      {
        srMarker.enabled = false;

        if (ALANDING != null)
        {
          // dir becomes a velocity that covers the shadow-to-landing distance in LANDINGDUR
          // seconds; phase 21 uses it without SPEED.
          dir = (ALANDING.position - ASHADOW.position) / LANDINGDUR;

          // Over the same three seconds the balloon descends onto the shadow and shrinks to 0.6,
          // while the shadow grows to 1.3.
          mBalloon.MoveTo (ASHADOW.localPosition, LANDINGDUR, Mover.MoveMode.MM_SMOOTHSTEP);
          sBalloon.Scale (CONSTS.SCALEONE * 1f, CONSTS.SCALEONE * BALLOONLANDEDSCALE, LANDINGDUR);
          sShadow.Scale (CONSTS.SCALEONE * 1f, CONSTS.SCALEONE * SHADOWLANDEDSCALE, LANDINGDUR);

          ++phase;
        }
        else
        {
          // Without a landing point the level completes at once, and phase -1 has no branch in
          // Update.
          Level.Instance.LevelCompleted (true);
          phase = -1;
        }
      }
      else if (phase == 21)
      {
        // Because AMAP sits at the shadow minus curpos, this drift moves the map by the
        // landing-to-shadow offset over the landing time.
        curpos += dir * GC.dt;

        SetMapPos ();


        // The landing ends when the balloon's Mover finishes, not when the map drift does.
        if (!mBalloon.moving)
        {
          gptimer = 1f;

          ++phase;
        }
      }
      else if (phase == 22)
      {
        gptimer -= GC.dt;
        if (gptimer <= 0f)
        {
          Level.Instance.LevelCompleted (true);

          ++phase;
        }
      }

      // This runs in every phase, so the marker keeps pointing at the goal even while paused.
      UpdateMarker ();
    }



    public override void ResetMG (int arg = -1)
    {
    }


    void SetMapPos ()
    {
      ConstrainPos ();

      // Moving curpos forward moves the map backward, so the shadow appears to travel across it.
      AMAP.position = ASHADOW.position - curpos;
    }
  
    void ConstrainPos ()
    {
      curpos.x = Mathf.Clamp (curpos.x, MINX, MAXX);
      curpos.y = Mathf.Clamp (curpos.y, MINY, MAXY);
    }

    public void WheelPressed ()
    {
      // point in the direction pressed
      GetDir ();
      steering = true;

      phase = 10;
    }

    void GetDir ()
      // point in the direction pressed
    {
      Vector3 lastdir = dir;

      dir = (GC.mposw - AWHEEL.position).normalized;

      // normalized yields zero when the pointer is exactly on the wheel centre, and the previous
      // direction is kept then.
      if (dir.sqrMagnitude == 0f)
      {
        dir = lastdir;
      }
    }

    void UpdateMarker ()
    {
      Vector2 v2dir = (cc2dGoal.transform.localPosition - curpos).normalized;
      float ang = Mathf.Atan2 (v2dir.y, v2dir.x) * Mathf.Rad2Deg - 90f;

      srMarker.transform.localEulerAngles = new Vector3 (0f, 0f, ang);
    }

    public void OnClickedHint ()
    {
      srMarker.enabled = true;
    }

    /// <summary>
    /// Pausing is accepted in phase 0 without changes, parks phase 10 in 1000 with the game dimmed
    /// and MF hidden, and is refused in any other phase. Resuming always returns true but restores
    /// only a parked phase 10.
    /// </summary>
    public bool Pause (bool pause)
    {
      if (pause)
      {
        if (phase == 0)
        {
          return true;
        }
        else if (phase == 10)
        { // pause
          oldphase = phase;
          phase = 1000;
          GC.Instance.faderDimGame.gameObject.SetActive (true);
          GC.Instance.faderDimGame.SetOpaque ();
          GC.Instance.MF.gameObject.SetActive (false);

          return true;
        }

        return false;
      }
      else
      {
        if (oldphase == 10)
        { // unpause
          phase = oldphase;
          // Resetting oldphase makes a second resume do nothing.
          oldphase = 1000;

          GC.Instance.MF.gameObject.SetActive (true);
          GC.Instance.faderDimGame.gameObject.SetActive (false);
        }

        return true;
      }
    }

    void OnMMClosed ()
    {
      if (phase == 1000)
      {
        Pause (false);
      }
    }

    void OnEnable ()
    {
      GC.Instance.cvsmgrMainMenu.CB_OnCloseMainMenu += OnMMClosed;
    }

    void OnDisable ()
    {
      GC.Instance.cvsmgrMainMenu.CB_OnCloseMainMenu -= OnMMClosed;
    }

    public void SaveData (XmlDocument xmldoc)
    {
      SaveMGData (xmldoc);

      string[] attrid = { "x" , "y", "stormseen" };
      string[] valType = { string.Empty, string.Empty, string.Empty };

      XmlElement root = xmldoc.DocumentElement;
        
      // Default float ToString and float.Parse both use the current culture's number format.
      valType[0] = curpos.x.ToString ();
      valType[1] = curpos.y.ToString ();
      valType[2] = stormseen.ToString ();

      XmlElement metadata = fileManager.createXMLElement (xmldoc, "MGBalloonData", string.Empty, attrid, valType);
      
      root.AppendChild (metadata);
    }

    public void LoadData (XmlDocument xmldoc, bool valid)
    {
      // START applies when the save is invalid or has no MGBalloonData element.
      curpos = START;

      if (valid)
      {
        LoadMGData (xmldoc);

        // The XmlNodeList indexer gives null when no element exists, and the check below handles
        // that.
        XmlNode node = xmldoc.GetElementsByTagName ("MGBalloonData") [0];

        if (node != null)
        {
          curpos = new Vector3 (float.Parse (node.Attributes ["x"].Value), float.Parse (node.Attributes ["y"].Value));
          stormseen = bool.Parse (node.Attributes ["stormseen"].Value);
        }
      }

      // This runs in every case, so the map matches curpos after it is clamped to the limits.
      SetMapPos ();
    }
  }
}
