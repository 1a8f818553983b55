/*
 * Runs the world-map scene. Start rebuilds the map from the progress kept on the GC singleton:
 * revealed map images, done and current level tokens, mouse and checkmark badges, and challenge
 * tokens with their diamonds and hourglasses. It then places the camera, wires the shared HUD
 * buttons and chooses a starting phase. Update is an integer state machine: phases 0–4 animate
 * travel to a newly unlocked level and may open a tutorial, paywall or rating request; phases 10,
 * 11 and 20 handle idle input and drag panning; phases 30–32 award a newly won diamond and
 * hourglass. Every handler that loads another scene first calls CleanUpButtons to undo Start's
 * button wiring.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;
using FluffyUnderware.Curvy;

namespace Game {
  public class Map : MonoBehaviour {
    /// <summary>
    /// Index of the last level token; when highestenabledlevel exceeds it, every level counts as
    /// done and no token is current.
    /// </summary>
    const int MAXLEVEL = 60;
    /// <summary>
    /// Seconds the travel particles take to run along one spline segment in phase 3.
    /// </summary>
    const float TRAVELDUR = 0.8f;
    public Transform AMAPBG;
    public Transform AMAPIMGS;
    public Transform ATOKEN;
    public Transform ATOKENCL;
    public Transform AMAPEND;
    public SpriteRenderer[] srMapImgs;
    public CurvySpline csPath;
    public ParticleSystem refpsMapTravel;
    public ParticleSystem refpsMapMark;
    public ParticleSystem refpsMapDiamondMark;
    public MapToken refMapToken;
    public MapFlyingDiamond refMapFlyingDiamond;
    public MapFlyingPhoto refMapFlyingPhoto;
    public Fader fMarker;
    /// <summary>
    /// One sprite per challenge type, read with CLTYPE-1, so CLTYPE values are expected to be 1 to
    /// 3.
    /// </summary>
    public Sprite[] spMapCLTokenAvailable = new Sprite[3];
    /// <summary>
    /// Indexed by level number: Start inserts a hidden placeholder at index 0, so levels
    /// 1..MAXLEVEL line up with their indices.
    /// </summary>
    public List<MapToken> mtMapTokens = new List<MapToken>();
    public List<MapTokenCL> mtclMapTokensCL = new List<MapTokenCL>();
    public GameObject goGameIntroDialogue;
    /// <summary>
    /// State of Update; -1 stops it entirely, including the arrow refresh at its end.
    /// </summary>
    public int phase = -1;
    /// <summary>
    /// Horizontal clamp for the camera centre, computed in Start from the map end marker.
    /// </summary>
    float CAMMINX, CAMMAXX;
    Camera camMain, camUI;
    float gptimer, traveltime;
    ParticleSystem psMapTravel, psMapTravelCL;
    /// <summary>
    /// Pointer x from the previous drag frame and the camera x when the drag began.
    /// </summary>
    float lastmposx, dragstartcamposx;
    public bool mapdrag;
    Vector3 camtargetpos;
    /// <summary>
    /// Challenge indices of a diamond or hourglass just won, read once in Start; -1 means none.
    /// </summary>
    int dind = -1, hgind = -1;
    /// <summary>
    /// Challenge token unlocked by the level just completed, found in phase 1; -1 means none.
    /// </summary>
    int newcl = -1;
    /// <summary>
    /// Total horizontal pointer travel of the current or last drag; the level click handlers ignore
    /// a tap once it exceeds 5.
    /// </summary>
    float pandistance;
    bool dialogueopen;
    private void Awake() {
      // Registers this map on GC; every scene-changing handler sets the reference back to null
      // before loading.
      GC.Instance.MapInstance = this;
    }
    /// <summary>
    /// Runs as a coroutine with the UI blocked; the block is lifted only when Update later enters
    /// phase 10.
    /// </summary>
    IEnumerator Start() {
      Actions.BlockUI(true);
      GC.Instance.SetupScreenStartScreen();
      camMain = GC.Instance.camMain;
      camUI = GC.Instance.camUI;
      bool dosavegame = false;
      AAM.Instance.Deactivate();
      // Half-height of 1022/curaspect/2 makes the view 1022 units wide at that aspect, which
      // matches the 1022-unit chapter pages used by the arrow handlers.
      camMain.orthographicSize = 1022f/GC.Instance.curaspect/2f;
      // Places the camera centre so the bottom edge of the view sits at y = -384.
      CamSetPos(new Vector3(0f,-384f+camMain.orthographicSize,camMain.transform.localPosition.z));
      GC.Instance.AnchorTLG.position = new Vector3(-camMain.orthographicSize*GC.Instance.curaspect,camMain.orthographicSize);
      // The camera centre may go no further right than half a view width before AMAPEND, so the
      // right edge stops at the map end.
      CAMMINX = 0f; CAMMAXX = AMAPEND.position.x-camMain.orthographicSize*camMain.aspect;
      srMapImgs = AMAPIMGS.GetComponentsInChildren<SpriteRenderer>();
      for(int l = 0; l < srMapImgs.Length; l++) {
        // An image is shown if it was already on, or if the level that makes it available is below
        // highestenabledlevel. Newly revealed images are flagged on permanently and trigger one
        // save.
        if(GC.Instance.mapimgon[l] || GC.Instance.MAPIMGAVAIL[l] < GC.Instance.highestenabledlevel) {
          if(!srMapImgs[l].enabled) dosavegame = true;
          srMapImgs[l].enabled = true; GC.Instance.mapimgon[l] = true;
        } else srMapImgs[l].enabled = false;
      }
      fMarker.Fade(0.2f,1f,0.4f,Fader.FadeMode.FM_LINEAR,SAEB.SAEB_PINGPONG);
      // Fills the list with all MapToken children, inactive ones included. The placeholder
      // inserted next shifts them so that entry l belongs to level l.
      ATOKEN.GetComponentsInChildren(true,mtMapTokens);
      mtMapTokens.Insert(0,GameObject.Instantiate(refMapToken));
      mtMapTokens[0].gameObject.SetActive(false);
      for(int l = 1; l < mtMapTokens.Count; l++) mtMapTokens[l].goMapTokenCurrentMarker = fMarker.gameObject;
      // Every level below the highest enabled one is shown as done.
      for(int l = 1; l < GC.Instance.highestenabledlevel; l++) mtMapTokens[l].SetDone();
      // Past MAXLEVEL there is no current token, so the blinking marker is hidden instead.
      if(GC.Instance.highestenabledlevel <= MAXLEVEL) {
        mtMapTokens[GC.Instance.highestenabledlevel].goMapTokenCurrentMarker = fMarker.gameObject;
        mtMapTokens[GC.Instance.highestenabledlevel].SetCurrent();
      } else
        fMarker.gameObject.SetActive(false);
      for(int l = 1; l <= MAXLEVEL; l++) {
        // The mouse just won is left hidden here so RevealMouse can animate it in after the fade.
        if(GC.Instance.mousewon[l] && l != GC.Instance.lastwonmouse)
          mtMapTokens[l].srMouse.enabled = true;
        else
          mtMapTokens[l].srMouse.enabled = false;
        if(GC.Instance.solvedwithouthint[l]) 
          mtMapTokens[l].srCheckmark.enabled = true;
        else
          mtMapTokens[l].srCheckmark.enabled = false;
      }
      UpdateLocks();
      // Challenge tokens take their index from list order; that index is used in the GC arrays and
      // in scene names.
      ATOKENCL.GetComponentsInChildren(true,mtclMapTokensCL);
      for(int l = 0; l < mtclMapTokensCL.Count; l++) {
        mtclMapTokensCL[l].ind = l;
        if(GC.Instance.diamondwon[l])
          mtclMapTokensCL[l].srDiamond.enabled = true;
        else
          mtclMapTokensCL[l].srDiamond.enabled = false;
      }
      while(!mtclMapTokensCL[0].csPath.IsInitialized) yield return null;
      for(int l = 0; l < mtclMapTokensCL.Count; l++) {
        if(GC.Instance.hourglasswon[l])
          mtclMapTokensCL[l].srHourglass.enabled = true;
        else
          mtclMapTokensCL[l].srHourglass.enabled = false;
        // A challenge opens once its unlocking level is below highestenabledlevel. It then gets
        // its type sprite and an enabled collider; otherwise the collider stays off.
        if(GC.Instance.CLAVAIL[l] < GC.Instance.highestenabledlevel) {
          mtclMapTokensCL[l].srToken.sprite = spMapCLTokenAvailable[GC.Instance.CLTYPE[l]-1];
          mtclMapTokensCL[l].cc2d.enabled = true;
        } else
          mtclMapTokensCL[l].cc2d.enabled = false;
      }
      int targetcltokenind = -1;
      // Each one-shot value is copied and then reset to -1 on GC, so it is handled only once.
      dind = GC.Instance.lastwondiamond; GC.Instance.lastwondiamond = -1;
      hgind = GC.Instance.lastwonhourglass; GC.Instance.lastwonhourglass = -1;
      if(dind >= 0)
        targetcltokenind = dind;
      else if(hgind >= 0)
        targetcltokenind = hgind;
      // Camera focus order: a new diamond, then a new hourglass, then the last played token.
      // lastplayedlevel of 1000 or more means challenge (value-1000), so 1003 focuses challenge 3.
      // Otherwise the fallbacks are the last completed level, then min(highestenabledlevel,
      // MAXLEVEL).
      if(targetcltokenind >= 0)
        CamSetPos(new Vector3(mtclMapTokensCL[targetcltokenind].transform.position.x,camMain.transform.localPosition.y,camMain.transform.localPosition.z));
      else {
        if(GC.Instance.lastplayedlevel >= 1000) {
          int l = GC.Instance.lastplayedlevel-1000;
          CamSetPos(new Vector3(mtclMapTokensCL[l].transform.position.x,camMain.transform.localPosition.y,camMain.transform.localPosition.z));
        } else {
          int l = GC.Instance.lastplayedlevel;
          if(GC.Instance.lastplayedlevel <= 0) {
            l = GC.Instance.lastcompletedlevel;
            if(GC.Instance.lastcompletedlevel <= 0)
              l = Mathf.Min(GC.Instance.highestenabledlevel,MAXLEVEL);
          }
          CamSetPos(new Vector3(mtMapTokens[l].transform.position.x,camMain.transform.localPosition.y,camMain.transform.localPosition.z));
        }
      }
      UpdateMapArrows();
      // Each button appears only past its level threshold, but its listener is always added,
      // because CleanUpButtons removes all of them unconditionally.
      if(GC.Instance.highestenabledlevel > 1) GC.Instance.BtnTrophy.SetActive(true);
      GC.Instance.BtnTrophy.GetComponent<Clickable>().Click.AddListener(OnClickedTrophy);
      if(GC.Instance.highestenabledlevel > 3) GC.Instance.BtnPrivateCollection.SetActive(true);
      GC.Instance.BtnPrivateCollection.GetComponent<Clickable>().Click.AddListener(OnClickedPrivateCollection);
      if(GC.Instance.highestenabledlevel > 8) GC.Instance.BtnPhotoAlbum.SetActive(true);
      GC.Instance.BtnPhotoAlbum.GetComponent<Clickable>().Click.AddListener(OnClickedPhotoAlbum);
      UpdateButtons();
      GC.Instance.BtnMapArrowLeft.GetComponent<Clickable>().Click.AddListener(OnClickedMapArrowLeft);
      GC.Instance.BtnMapArrowRight.GetComponent<Clickable>().Click.AddListener(OnClickedMapArrowRight);
      GC.Instance.BtnMapMenu.SetActive(true);
      GC.Instance.BtnMapMenu.GetComponent<Clickable>().Click.AddListener(OnClickedMapMenu);
      // Lets the main menu restart the state machine at phase 10 when it closes.
      GC.Instance.cvsmgrMainMenu.CB_OnCloseMainMenu += OnCloseMM;
      if(GC.Instance.curmusic != SND.MUS_GAME) GC.Instance.MusicFadeIn(SND.MUS_GAME,true,0.5f,false);
      GC.Instance.CheckForTransparentSpriteRenderersInCurrentScene();
      // Short pause, then the intro dialogue is hidden and the game undims; the reward steps below
      // wait for the undim fade to finish.
      yield return new WaitForSeconds(0.3f);
      GC.Instance.ctc.Disable();
      goGameIntroDialogue.SetActive(false);
      GC.Instance.UnDimGame(0.3f);
      while(GC.Instance.faderDimGame.fading) yield return null;
      // A mouse counts only if it was won in the level just played. The trophy checks levels
      // 1..NUMLEVELS and needs every one of them.
      if(GC.Instance.lastwonmouse > 0 && GC.Instance.lastwonmouse == GC.Instance.lastplayedlevel) {
        GC.Instance.mousewon[GC.Instance.lastwonmouse] = true;
        bool trophyallmice = true;
        for(int l = 1; l <= CONSTS.NUMLEVELS; l++)
          if(!GC.Instance.mousewon[l]) {
            trophyallmice = false; break;
          }
        if(trophyallmice) { GC.Instance.UnlockAchievement(TROPHIES.TR_FINDALLMICE); UpdateButtons(); } 
        StartCoroutine(RevealMouse(GC.Instance.lastwonmouse));
        GC.Instance.lastwonmouse = -1;
        dosavegame = true;
      }
      // A checkmark is awarded when the last completed level is the one solved without a hint and
      // was not already checked. The index is passed to the coroutine before the GC field is reset
      // to -1.
      if(GC.Instance.lastcompletedlevel == GC.Instance.lastsolvedwithouthint && GC.Instance.solvedwithouthint[GC.Instance.lastsolvedwithouthint] == false) {
        StartCoroutine(ActivateCheckmark(GC.Instance.lastsolvedwithouthint));
        GC.Instance.solvedwithouthint[GC.Instance.lastsolvedwithouthint] = true;
        GC.Instance.lastsolvedwithouthint = -1;
        bool trophyallcheckmarks = true;
        for(int l = 1; l <= CONSTS.NUMLEVELS; l++)
          if(!GC.Instance.solvedwithouthint[l]) {
            trophyallcheckmarks = false; break;
          }
        if(trophyallcheckmarks) { GC.Instance.UnlockAchievement(TROPHIES.TR_EARNALLCHECKMARKS); UpdateButtons(); } 
        dosavegame = true;
      }
      // Collects every change made above into one save.
      if(dosavegame) GC.Instance.SaveGame();
      // && binds tighter than ||. A pending diamond or hourglass goes to phase 30. Having just
      // completed the highest level, if it is still at most MAXLEVEL, goes to the unlock animation
      // in phase 0. Anything else goes straight to input in phase 10.
      if(dind >= 0 && !GC.Instance.diamondwon[dind] || hgind >= 0 && !GC.Instance.hourglasswon[hgind]) phase = 30;
      else if(GC.Instance.highestenabledlevel <= MAXLEVEL && GC.Instance.lastcompletedlevel == GC.Instance.highestenabledlevel) phase = 0;
      else phase = 10;
      GC.Instance.cvsmgrMainMenu.SetupForMap();
    }
    void Update() {
      if(phase == 0) {
        // At the last level there is no next token to travel to, so the travel phases are skipped.
        if(GC.Instance.highestenabledlevel == MAXLEVEL) {
          phase = 4;
        } else {
          gptimer = 0.5f;
          phase++;
        }
      } else if(phase == 1) {
        gptimer -= GC.dt;
        if(gptimer <= 0f) {
          // Segment index is highestenabledlevel-1; completing level 3 runs along segment 2.
          int pathind = GC.Instance.highestenabledlevel-1;
          psMapTravel = GameObject.Instantiate(refpsMapTravel,Vector3.zero,Quaternion.Euler(new Vector3(0f,0f,0f)));
          psMapTravel.transform.position = csPath.Segments[pathind].position;
          newcl = -1;
          // Takes the first challenge whose unlocking level equals the level just completed. Its
          // particles follow that token's own spline, from control point 0 offset by the token
          // position.
          for(int l = 0; l < GC.Instance.CLAVAIL.Length; l++) {
            if(GC.Instance.CLAVAIL[l] == GC.Instance.lastcompletedlevel) {
              newcl = l; break;
            }
          }
          if(newcl >= 0) {
            psMapTravelCL = GameObject.Instantiate(refpsMapTravel,Vector3.zero,Quaternion.Euler(new Vector3(0f,0f,0f)));
            psMapTravelCL.transform.position = mtclMapTokensCL[newcl].transform.position+mtclMapTokensCL[newcl].csPath[0].position;
          }
          phase++;
        }
      } else if(phase == 2) {
        // Pulses the completed token and starts both particle trails.
        mtMapTokens[GC.Instance.highestenabledlevel].sMapToken.Scale(CONSTS.SCALEONE*0.42f,CONSTS.SCALEONE*0.48f,0.2f,Scaler.ScaleMode.SM_LINEAR,SAEB.SAEB_PINGPONG1STAY);
        psMapTravel.Play();
        if(psMapTravelCL != null) psMapTravelCL.Play();
        traveltime = 0f; phase++;
      } else if(phase == 3) {
        // From 0.1 s on, the marker is hidden and the token is set done on every frame. Position
        // along the segment is traveltime/TRAVELDUR, so 0.4 s gives 0.5, the midpoint.
        traveltime += GC.dt;
        if(traveltime >= 0.1f) {
          fMarker.gameObject.SetActive(false);
          mtMapTokens[GC.Instance.highestenabledlevel].SetDone();
        }
        if(traveltime >= TRAVELDUR) {
          psMapTravel.Stop();
          if(psMapTravelCL != null) psMapTravelCL.Stop();
          phase++;
        } else {
          int pathind = GC.Instance.highestenabledlevel-1;
          psMapTravel.transform.position = csPath.transform.TransformPoint(csPath.Segments[pathind].Interpolate(traveltime/TRAVELDUR));
          if(psMapTravelCL != null) psMapTravelCL.transform.localPosition = mtclMapTokensCL[newcl].transform.position+mtclMapTokensCL[newcl].csPath.Interpolate(traveltime/TRAVELDUR);
        }
      } else if(phase == 4) {
        // gptimer is still at or below zero from phase 1, so this step runs on the next frame.
        gptimer -= GC.dt;
        if(gptimer <= 0f) {
          // Unlock and save happen before any visuals, so the progress is stored even if the scene
          // is left during the effects.
          GC.Instance.highestenabledlevel++; GC.Instance.SaveGame();
          // Makes the new token current and clickable, pulses it and plays a mark burst. A
          // challenge found in phase 1 also becomes available, with its burst at the end of its
          // spline.
          if(GC.Instance.highestenabledlevel <= MAXLEVEL) {
            mtMapTokens[GC.Instance.highestenabledlevel].SetCurrent();
            mtMapTokens[GC.Instance.highestenabledlevel].gameObject.GetComponent<CircleCollider2D>().enabled = true;
            mtMapTokens[GC.Instance.highestenabledlevel].sMapToken.Scale(CONSTS.SCALEONE*0.42f,CONSTS.SCALEONE*0.48f,0.2f,Scaler.ScaleMode.SM_LINEAR,SAEB.SAEB_PINGPONG1STAY);
            GC.Instance.SfxPlay(SND.SFX_NEWLEVELUNLOCKED);
            ParticleSystem psmapmark = GameObject.Instantiate(refpsMapMark,mtMapTokens[GC.Instance.highestenabledlevel].transform.position+mtMapTokens[GC.Instance.highestenabledlevel].srMapToken.sprite.bounds.center,Quaternion.Euler(new Vector3(0f,0f,0f)));
            psmapmark.GetComponent<Renderer>().sortingLayerName = "Interface";
            psmapmark.Play();
            Destroy(psmapmark.gameObject,2f);
            if(newcl >= 0) {
              psmapmark = GameObject.Instantiate(refpsMapMark,mtclMapTokensCL[newcl].transform.position+mtclMapTokensCL[newcl].csPath.Interpolate(1f),Quaternion.Euler(new Vector3(0f,0f,0f)));
              psmapmark.GetComponent<Renderer>().sortingLayerName = "Interface";
              psmapmark.Play();
              Destroy(psmapmark.gameObject,2f);
              mtclMapTokensCL[newcl].srToken.sprite = spMapCLTokenAvailable[GC.Instance.CLTYPE[newcl]-1];
              mtclMapTokensCL[newcl].cc2d.enabled = true;
              mtclMapTokensCL[newcl].gameObject.GetComponent<Scaler>().Scale(CONSTS.SCALEONE*0.5f,CONSTS.SCALEONE*0.55f,0.2f,Scaler.ScaleMode.SM_LINEAR,SAEB.SAEB_PINGPONG1STAY);
            }
          } else {
            // Beyond MAXLEVEL only the previous token is finalised as done.
            mtMapTokens[GC.Instance.highestenabledlevel-1].SetDone();
          }
          // Check for dialog boxes
          if(GC.Instance.highestenabledlevel == 2 && !TutorialController.Instance.IsStageDone(TutorialController.TUTSTAGE.TS_CHECKMARK)) {
            TutorialController.Instance.Show(TutorialController.TUTSTAGE.TS_CHECKMARK);
            mtMapTokens[1].srCheckmark.enabled = true;
            // Snaps the camera to the left end and syncs camtargetpos so phase 11 does not move it
            // back.
            camtargetpos.x = CAMMINX; camMain.transform.localPosition = camtargetpos;
            phase++;
          } else if(GC.Instance.highestenabledlevel == 4 && !TutorialController.Instance.IsStageDone(TutorialController.TUTSTAGE.TS_1stCLEVEL)) {
            TutorialController.Instance.Show(TutorialController.TUTSTAGE.TS_1stCLEVEL);
            camtargetpos.x = CAMMINX; camMain.transform.localPosition = camtargetpos;
            phase++;
          } else if(GC.Instance.highestenabledlevel == 9 && !TutorialController.Instance.IsStageDone(TutorialController.TUTSTAGE.TS_MAPBUTTONPHOTOALBUM)) {
            TutorialController.Instance.Show(TutorialController.TUTSTAGE.TS_MAPBUTTONPHOTOALBUM,1f);
            // Here the camera slides to the target by coroutine instead of snapping.
            camtargetpos.x = CAMMINX+100f;
            StartCoroutine(SlideCamToTarget());
            phase++;
          } else if(GC.Instance.highestenabledlevel == 6 && !GC.Instance.ChaptersUnlocked[2]) {
            GC.Instance.purchaser.ActivatePaywall(1,1f);
            phase++;
          } else if(GC.Instance.highestenabledlevel == 11 && !GC.Instance.ChaptersUnlocked[2]) {
            GC.Instance.purchaser.ActivatePaywall(2,1f);
            phase++;
          } else if(GC.Instance.highestenabledlevel == 21 && !GC.Instance.ChaptersUnlocked[3]) {
            GC.Instance.purchaser.ActivatePaywall(3,1f);
            phase++;
          } else if(GC.Instance.highestenabledlevel == 41 && !GC.Instance.ChaptersUnlocked[5]) {
            GC.Instance.purchaser.ActivatePaywall(4,1f);
            phase++;
          } else if(GC.Instance.highestenabledlevel == 5) {
            // The rating requests go straight to input.
            GC.Instance.RequestRatingLocalized();
            phase = 10;
          } else if(GC.Instance.highestenabledlevel == 36) {
            GC.Instance.RequestRatingLocalized();
            phase = 10;
          } else phase = 10;
        }
      } else if(phase == 10) { // Waiting for player input
        // Each entry to phase 10 lifts the UI block and clears the drag flag, then waits in phase
        // 11.
        Actions.BlockUI(false);
        mapdrag = false;
        phase++;
      } else if(phase == 11) {
        // Eases the camera toward camtargetpos at 1500 units per second; arrow clicks only set the
        // target, so arrow scrolling happens here. While moving, presses are ignored and the early
        // return skips the arrow refresh.
        if(camtargetpos != camMain.transform.localPosition) {
          camMain.transform.localPosition = Vector3.MoveTowards(camMain.transform.localPosition,camtargetpos,1500f*GC.dt);
          return;
        } else if(!GC.Instance.blockUI && GC.Instance.lmbisdown) {
          lastmposx = GC.mposwui.x; 
          dragstartcamposx = camMain.transform.localPosition.x;
          pandistance = 0f;
          phase = 20;
        }
      } else if(phase == 20) {
        // Releasing returns to phase 10. pandistance is kept, so click handlers run on this
        // release still see the drag length.
        if(!GC.Instance.lmbisdown) {
          phase = 10;
        } else {
          float newmposx = GC.mposwui.x;
          pandistance += Mathf.Abs(newmposx-lastmposx);
          // Moves the camera against the pointer, scaled from UI-camera units to main-camera
          // units. A 10-unit pointer move left with a size ratio of 2 moves the camera 20 right.
          // CamSetPos clamps the move and syncs the target.
          CamSetPos(camMain.transform.localPosition+new Vector3((lastmposx-newmposx),0f)*(camMain.orthographicSize/camUI.orthographicSize));
          // Scroll when distance between clicked position and scrolled position is high enough
          if(Mathf.Abs(camMain.transform.localPosition.x-dragstartcamposx) > 20f)
            mapdrag = true;
          lastmposx = newmposx;
        }
      } else if(phase == 30) {
        // Waits 0.5 s before the reward effects.
        gptimer = 0.5f;
        phase++;
      } else if(phase == 31) {
        gptimer -= GC.dt;
        if(gptimer <= 0f) {
          // Rewards are re-checked against the won flags, so an index already marked won gives
          // nothing.
          bool earneddiamond = false, earnedhourglass = false;
          if(dind >= 0 && !GC.Instance.diamondwon[dind]) earneddiamond = true;
          if(hgind >= 0 && !GC.Instance.hourglasswon[hgind]) earnedhourglass = true;
          if(earneddiamond) {
            mtclMapTokensCL[dind].srDiamond.enabled = true;
            ParticleSystem psmapmark = GameObject.Instantiate(refpsMapDiamondMark,mtclMapTokensCL[dind].srDiamond.transform.position+mtclMapTokensCL[dind].srDiamond.sprite.bounds.center,Quaternion.Euler(new Vector3(0f,0f,0f)));
            psmapmark.GetComponent<Renderer>().sortingLayerName = "Interface";
            var psmarkmain = psmapmark.main;
            psmapmark.Play();
            Destroy(psmapmark.gameObject,2f);
            mtclMapTokensCL[dind].srDiamond.gameObject.GetComponent<Scaler>().ScaleIn(0.5f);
            MapFlyingDiamond mfd = GameObject.Instantiate(refMapFlyingDiamond,mtclMapTokensCL[dind].srDiamond.transform.position,Quaternion.identity);
            mfd.Init(dind);
            // A type-2 challenge also awards photo dind/3; challenge 7 gives photo 2.
            if(GC.Instance.CLTYPE[dind] == 2) {
              MapFlyingPhoto mfp = GameObject.Instantiate(refMapFlyingPhoto,mtclMapTokensCL[dind].srDiamond.transform.position,Quaternion.identity);
              mfp.Init(dind);
              GC.Instance.photowon[dind/3] = true;
            }
            GC.Instance.diamondwon[dind] = true;
            bool trophyallchallenges = true;
            // The trophy needs diamonds on challenges 0 to 17.
            for(int l = 0; l < 18; l++)
              if(!GC.Instance.diamondwon[l]) {
                trophyallchallenges = false; break;
              }
            if(trophyallchallenges) { GC.Instance.UnlockAchievement(TROPHIES.TR_COMPLETEALLCHALLENGES); UpdateButtons(); } 
            GC.Instance.diamondsowned += 5;
            // With an hourglass also pending, phase 32 follows after 0.3 s and does the save;
            // otherwise the save happens here.
            if(earnedhourglass) { gptimer = 0.3f; phase++; } else { GC.Instance.SaveGame(); UpdateButtons(); phase = 10; }
          } else if(earnedhourglass) { gptimer = 0f; phase++; } else phase = 10;
        }
      } else if(phase == 32) {
        gptimer -= GC.dt;
        if(gptimer <= 0f) {
          mtclMapTokensCL[hgind].srHourglass.enabled = true;
          ParticleSystem psmapmark = GameObject.Instantiate(refpsMapDiamondMark,mtclMapTokensCL[hgind].srHourglass.transform.position+mtclMapTokensCL[hgind].srHourglass.sprite.bounds.center,Quaternion.Euler(new Vector3(0f,0f,0f)));
          psmapmark.GetComponent<Renderer>().sortingLayerName = "Interface";
          var psmarkmain = psmapmark.main;
          // Same burst as the diamond, with start speed cut to 70%.
          psmarkmain.startSpeedMultiplier *= 0.7f;
          psmapmark.Play();
          Destroy(psmapmark.gameObject,2f);
          mtclMapTokensCL[hgind].srHourglass.gameObject.GetComponent<Scaler>().ScaleIn(0.5f);
          GC.Instance.hourglasswon[hgind] = true;
          GC.Instance.SaveGame();
          bool trophyallchallenges = true;
          for(int l = 0; l < 18; l++) {
            if(!GC.Instance.hourglasswon[l]) {
              trophyallchallenges = false; break;
            }
          }
          if(trophyallchallenges) GC.Instance.UnlockAchievement(TROPHIES.TR_COLLECTALLHOURGLASSES);
          UpdateButtons();
          phase = 10;
        }
      }
      // The arrows track the camera each frame whenever Update is active.
      if(phase >= 0) UpdateMapArrows();
    }
    void ConstrainCamera() { camMain.transform.localPosition = ConstrainCamPos(camMain.transform.localPosition); }
    /// <summary>
    /// Clamps x only, leaving y and z as given. With CAMMAXX 3000, an x of 3200 becomes 3000.
    /// </summary>
    Vector3 ConstrainCamPos(Vector3 campos) {
      if(campos.x < CAMMINX) campos.x = CAMMINX;
      if(campos.x > CAMMAXX) campos.x = CAMMAXX;
      return campos;
    }
    /// <summary>
    /// Setting camtargetpos to the clamped position means phase 11 sees no pending move.
    /// </summary>
    void CamSetPos(Vector3 pos) {
      camMain.transform.localPosition = ConstrainCamPos(pos);
      camtargetpos = camMain.transform.localPosition;
    }
    /// <summary>
    /// For each of the three buttons, the shine is stopped and then restarted only if there is
    /// something new: an unseen trophy, an unbought artifact affordable with owned diamonds, or an
    /// unseen photo.
    /// </summary>
    void UpdateButtons() {
      Fader ftrophy = GC.Instance.BtnTrophy.GetComponentInChildren<Fader>(true);
      SpriteRenderer srtrophyshine = ftrophy.GetComponent<SpriteRenderer>();
      ftrophy.StopFade();
      srtrophyshine.enabled = false;
      for(int l = 0; l < GC.Instance.trophywon.Length; l++) {
        if(GC.Instance.trophywon[l] && !GC.Instance.trophyshown[l]) {
          srtrophyshine.enabled = true;
          ftrophy.Fade(0f,1f,0.5f,Fader.FadeMode.FM_LINEAR,SAEB.SAEB_PINGPONG);
          break;
        }
      }
      Fader fprivatecollection = GC.Instance.BtnPrivateCollection.GetComponentInChildren<Fader>(true);
      SpriteRenderer srprivatecollectionshine = fprivatecollection.GetComponent<SpriteRenderer>();
      fprivatecollection.StopFade();
      srprivatecollectionshine.enabled = false;
      // The cheapest unbought price starts at 100. If nothing unbought is cheaper, 100 diamonds
      // are needed for the shine.
      int minartifact = 100;
      for(int l = 0; l < GC.Instance.ARTIFACTPRICE.Count; l++)
        if(GC.Instance.ARTIFACTPRICE[l] < minartifact && !GC.Instance.artifactbought[l])
          minartifact = GC.Instance.ARTIFACTPRICE[l];
      if(GC.Instance.diamondsowned >= minartifact) {
        srprivatecollectionshine.enabled = true;
        fprivatecollection.Fade(0f,1f,0.5f,Fader.FadeMode.FM_LINEAR,SAEB.SAEB_PINGPONG);
      }
      Fader fphotoalbum = GC.Instance.BtnPhotoAlbum.GetComponentInChildren<Fader>(true);
      SpriteRenderer srphotoalbumshine = fphotoalbum.GetComponent<SpriteRenderer>();
      fphotoalbum.StopFade();
      srphotoalbumshine.enabled = false;
      for(int l = 0; l < GC.Instance.photowon.Length; l++) {
        if(GC.Instance.photowon[l] && !GC.Instance.photoshown[l]) {
          srphotoalbumshine.enabled = true;
          fphotoalbum.Fade(0f,1f,0.5f,Fader.FadeMode.FM_LINEAR,SAEB.SAEB_PINGPONG);
          break;
        }
      }
    }
    /// <summary>
    /// Mirrors Start's wiring. It removes each listener, stops the shines, hides the buttons,
    /// unsubscribes the menu callback and fades the music out over 0.5 s.
    /// </summary>
    public void CleanUpButtons() {
      GC.Instance.BtnPrivateCollection.GetComponent<Clickable>().Click.RemoveListener(OnClickedPrivateCollection);
      GC.Instance.BtnPrivateCollection.GetComponentInChildren<Fader>(true).StopFade();
      GC.Instance.BtnPrivateCollection.SetActive(false);
      GC.Instance.BtnTrophy.GetComponent<Clickable>().Click.RemoveListener(OnClickedTrophy);
      GC.Instance.BtnTrophy.GetComponentInChildren<Fader>(true).StopFade();
      GC.Instance.BtnTrophy.SetActive(false);
      GC.Instance.BtnPhotoAlbum.GetComponent<Clickable>().Click.RemoveListener(OnClickedPhotoAlbum);
      GC.Instance.BtnPhotoAlbum.GetComponentInChildren<Fader>(true).StopFade();
      GC.Instance.BtnPhotoAlbum.SetActive(false);
      GC.Instance.BtnMapArrowLeft.GetComponent<Clickable>().Click.RemoveListener(OnClickedMapArrowLeft);
      GC.Instance.BtnMapArrowLeft.SetActive(false);
      GC.Instance.BtnMapArrowRight.GetComponent<Clickable>().Click.RemoveListener(OnClickedMapArrowRight);
      GC.Instance.BtnMapArrowRight.SetActive(false);
      GC.Instance.BtnMapMenu.GetComponent<Clickable>().Click.RemoveListener(OnClickedMapMenu);
      GC.Instance.BtnMapMenu.SetActive(false);
      GC.Instance.cvsmgrMainMenu.CB_OnCloseMainMenu -= OnCloseMM;
      GC.Instance.MusicFadeOutCurrent(0.5f,true);
    }
    /// <summary>
    /// After 1 s the mouse badge fades in and grows from scale 0 to 0.5 over 0.3 s.
    /// </summary>
    IEnumerator RevealMouse(int ind) {
      yield return new WaitForSeconds(1f);
      float dur = 0.3f;
      mtMapTokens[ind].srMouse.enabled = true;
      mtMapTokens[ind].srMouse.GetComponent<Fader>().FadeIn(dur);
      mtMapTokens[ind].srMouse.GetComponent<Scaler>().Scale(0f*CONSTS.SCALEONE,0.5f*CONSTS.SCALEONE,dur,Scaler.ScaleMode.SM_LINEAR,SAEB.SAEB_STOP,0f,0.15f);
    }
    /// <summary>
    /// The exact comparison works because clamping writes CAMMINX or CAMMAXX itself into the
    /// position.
    /// </summary>
    void UpdateMapArrows() {
      GC.Instance.BtnMapArrowLeft.SetActive(true);
      if(camMain.transform.localPosition.x == CAMMINX) GC.Instance.BtnMapArrowLeft.SetActive(false);
      GC.Instance.BtnMapArrowRight.SetActive(true);
      if(camMain.transform.localPosition.x == CAMMAXX) GC.Instance.BtnMapArrowRight.SetActive(false);
    }
    /// <summary>
    /// After 0.5 s the checkmark is shown with a burst, a scale-in and a sound.
    /// </summary>
    IEnumerator ActivateCheckmark(int l) {
      yield return new WaitForSeconds(0.5f);
      mtMapTokens[l].srCheckmark.enabled = true;
      ParticleSystem psmark = GameObject.Instantiate(refpsMapDiamondMark,mtMapTokens[l].srCheckmark.transform.position,Quaternion.Euler(new Vector3(0f,0f,0f)));
      psmark.GetComponent<Renderer>().sortingLayerName = "Interface";
      var psmm = psmark.main;
      psmark.Play();
      Destroy(psmark.gameObject,2f);
      mtMapTokens[l].srCheckmark.gameObject.GetComponent<Scaler>().ScaleIn(0.5f);
      GC.Instance.SfxPlay(SND.SFX_WONCHECKMARK,false,1f,true);
    }
    /// <summary>
    /// A level shows a lock whenever its chapter, from GetChapter, is not unlocked.
    /// </summary>
    public void UpdateLocks() {
      for(int l = 1; l <= CONSTS.NUMLEVELS; l++) mtMapTokens[l].srLock.enabled = !GC.Instance.ChaptersUnlocked[GC.Instance.GetChapter(l)];
    }
    /// <summary>
    /// Halts the state machine; dialogueopen makes the other click handlers ignore input.
    /// </summary>
    public void OnClickedGameIntro() {
      goGameIntroDialogue.SetActive(true);
      phase = -1; dialogueopen = true;
    }
    /// <summary>
    /// Sets gameintrofrommap before loading so the intro scene can tell where it was opened from.
    /// </summary>
    public void OnClickedGameIntroYes() {
      GC.Instance.SfxPlay(SND.SFX_CLICK);
      GC.Instance.MusicFadeOutCurrent(0.5f,true);
      CleanUpButtons();
      phase = -1;
      GC.Instance.gameintrofrommap = true; GC.Instance.MapInstance = null;
      GC.Instance.LoadScene("GameIntro",true);
    }
    /// <summary>
    /// Resumes at phase 10, which also lifts the UI block.
    /// </summary>
    public void OnClickedGameIntroNo() {
      goGameIntroDialogue.SetActive(false);
      phase = 10; dialogueopen = false;
    }
    /// <summary>
    /// Ignored while the UI is blocked, a dialogue is open, or the press dragged more than 5 units.
    /// A locked token opens the first paywall that applies (chapter 2, then 3, then 5 for level 41
    /// only) and parks the state machine in phase 5.
    /// </summary>
    public void OnClickedLevel(int l) {
      if(!GC.Instance.blockUI && !dialogueopen && pandistance <= 5f) {
        Actions.BlockUI(true);
        if(mtMapTokens[l].srLock.enabled) {
          if(!GC.Instance.ChaptersUnlocked[2]) {
            phase = 5;
            GC.Instance.purchaser.ActivatePaywall(2,0f);
            return;
          }
          if(!GC.Instance.ChaptersUnlocked[3]) {
            phase = 5;
            GC.Instance.purchaser.ActivatePaywall(3,0f);
            return;
          }
          if(l == 41 && !GC.Instance.ChaptersUnlocked[5]) {
            phase = 5;
            GC.Instance.purchaser.ActivatePaywall(4,0f);
            return;
          }
        }
        // Levels above the highest enabled one are refused, and the block just set is lifted
        // again.
        if(GC.Instance.highestenabledlevel < l) { Actions.BlockUI(false); return;}
        GC.Instance.SfxPlay(SND.SFX_CLICK);
        GC.Instance.nextgs = GS.GS_PLAYING; GC.Instance.nextss = SS.SS_PLAYING_LEVELINIT; GC.Instance.nextphase = 0;
        GC.Instance.curlevel = l;
        GC.Instance.SaveGame();
        CleanUpButtons();
        phase = -1;
        GC.Instance.MapInstance = null;
        // The scene name uses a two-digit level, so level 7 loads LevelIntro07.
        GC.Instance.LoadScene("LevelIntro"+GC.Instance.curlevel.ToString("d2"),true);
      }
    }
    /// <summary>
    /// Has no lock or progress check; the token's collider is only enabled once the challenge is
    /// available.
    /// </summary>
    public void OnClickedCLevel(int cl) {
      if(!GC.Instance.blockUI && !dialogueopen && pandistance <= 5f) {
        Actions.BlockUI(true);
        GC.Instance.SfxPlay(SND.SFX_CLICK);
        GC.Instance.nextgs = GS.GS_PLAYING; GC.Instance.nextss = SS.SS_PLAYING_LEVELINIT; GC.Instance.nextphase = 0;
        GC.Instance.curclevel = cl;
        CleanUpButtons();
        phase = -1;
        int clchapter = GC.Instance.CLTYPE[cl];
        GC.Instance.Track_clevel_started((cl+1).ToString());
        GC.Instance.MapInstance = null;
        // Challenge 7 of type 2 is tracked as 8 and loads CLT2_C3.
        GC.Instance.LoadScene(string.Format("CLT{0}_C{1}",clchapter,(cl/3+1).ToString()),true);
      }
    }
    /// <summary>
    /// Leaves for the artifact scene with nextphase -1.
    /// </summary>
    public void OnClickedPrivateCollection() {
      if(!GC.Instance.blockUI && !dialogueopen) {
        phase = -1;
        GC.Instance.MusicFadeOutCurrent(0.3f,true);
        GC.Instance.SfxPlay(SND.SFX_CLICK);
        GC.Instance.nextgs = GS.GS_PLAYING; GC.Instance.nextss = SS.SS_PLAYING_LEVELINIT; GC.Instance.nextphase = -1;
        CleanUpButtons();
        phase = -1;
        GC.Instance.MapInstance = null;
        GC.Instance.LoadScene("PrivateCollection",true);
      }
    }
    /// <summary>
    /// Leaves for the trophy scene the same way.
    /// </summary>
    public void OnClickedTrophy() {
      if(!GC.Instance.blockUI && !dialogueopen) {
        phase = -1;
        GC.Instance.SfxPlay(SND.SFX_CLICK);
        GC.Instance.nextgs = GS.GS_PLAYING; GC.Instance.nextss = SS.SS_PLAYING_LEVELINIT; GC.Instance.nextphase = -1;
        CleanUpButtons();
        phase = -1;
        GC.Instance.MapInstance = null;
        GC.Instance.LoadScene("Suitcase",true);
      }
    }
    /// <summary>
    /// Tracks the album view, then leaves for the photo scene.
    /// </summary>
    public void OnClickedPhotoAlbum() {
      if(!GC.Instance.blockUI && !dialogueopen) {
        GC.Instance.Track_photobook_read("1");
        phase = -1;
        GC.Instance.SfxPlay(SND.SFX_CLICK);
        GC.Instance.nextgs = GS.GS_PLAYING; GC.Instance.nextss = SS.SS_PLAYING_LEVELINIT; GC.Instance.nextphase = -1;
        CleanUpButtons();
        phase = -1;
        GC.Instance.MapInstance = null;
        GC.Instance.LoadScene("PhotoAlbum",true);
      }
    }
    /// <summary>
    /// Pages are 1022 units wide, with page ch starting at ch*1022. From x=1500, floor gives 1, so
    /// the target is 1022. From x=2044 exactly, it steps back to page 1. Below page 0 nothing
    /// happens.
    /// </summary>
    public void OnClickedMapArrowLeft() {
      if(!GC.Instance.blockUI && !dialogueopen) {
        int ch = Mathf.FloorToInt(camtargetpos.x/1022f);
        if(camtargetpos.x == ch*1022f) ch--;
        if(ch < 0) return;
        camtargetpos.x = ch*1022f;
      }
    }
    /// <summary>
    /// Moves to the next page boundary, so x=1500 targets 2044; the last page is NUMCHAPTERS-1.
    /// </summary>
    public void OnClickedMapArrowRight() {
      if(!GC.Instance.blockUI && !dialogueopen) {
        int ch = Mathf.FloorToInt(camtargetpos.x/1022f)+1;
        if(ch >= GC.Instance.NUMCHAPTERS) return;
        camtargetpos.x = ch*1022f;
      }
    }
    /// <summary>
    /// Update stays halted until the menu's close callback, OnCloseMM, sets phase 10.
    /// </summary>
    public void OnClickedMapMenu() {
      if(!GC.Instance.blockUI && !dialogueopen) {
        phase = -1;
        GC.Instance.cvsmgrMainMenu.Open();
      }
    }
    public void OnCloseMM() {
      phase = 10;
    }
    /// <summary>
    /// Moves the camera at the same speed as phase 11, one step per frame, independent of phase,
    /// until it reaches camtargetpos.
    /// </summary>
    IEnumerator SlideCamToTarget() {
      while(camtargetpos != camMain.transform.localPosition) {
        camMain.transform.localPosition = Vector3.MoveTowards(camMain.transform.localPosition,camtargetpos,1500f*GC.dt);
        yield return null;
      }
    }
  }
}
