/*
 * Runs one CLevel scene. Start builds the play set from the CLO children, fills the CLOToFind
 * slots, shows tutorials, zooms the camera in, and then starts the hourglass and music. Update
 * drives a phase counter: 0 is playing, 1 waits for a zoom-out, and 2 loads the Map scene. It also
 * handles one-finger panning and advances the shared zoom tween, which ClampCameraZoomPos keeps
 * inside fixed bounds every frame. Leaving through OnClickedGoToMap or CLevelCompleted ends in
 * CleanUp. CleanUp re-parents the level's roots and removes the callbacks Start added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game
{
    public class CLevel : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so it refers to the most recently woken CLevel.
        /// </summary>
        public static CLevel Instance;

        public GameObject ALBG;
        public GameObject ACLOs;
        public GameObject ACLOTF;
        public CLMsg clmsg;

        /// <summary>
        /// After Start, CLOs holds the kept objects that are not required, RCLOs is the pool still
        /// waiting for a slot, and CLOTFs holds the slot objects.
        /// </summary>
        public List<CLO> CLOs = new();
        public List<CLO> RCLOs = new();
        public List<CLOToFind> CLOTFs = new();

        public bool zoomedout = true;
        Camera camMain;
        Camera camUI;
        bool exitrequested;
        public int clotfleft;

        /// <summary>
        /// True while the menu opened by OnClickedMenu is up. It decides whether closing the menu
        /// removes the dim and whether CLevelCompleted must close the menu itself.
        /// </summary>
        bool paused;

        public bool panning;
        public bool zooming;
        public bool zoomedin;

        /// <summary>
        /// This is the tween state shared by ZoomIn, ZoomOut and HandleZoom: the size and position
        /// to blend between, and the elapsed time.
        /// </summary>
        float startzoom;
        float targetzoom = CONSTS.CAMORTSIZEZOOMOUT;
        float zoomtimer;
        Vector3 startpos;
        Vector3 targetpos = Vector3.zero;

        /// <summary>
        /// panlastpos is the last touch point in UI world space. panstartcampos is the camera
        /// position when the drag began and is the reference for the panned threshold.
        /// </summary>
        Vector3 panlastpos;
        Vector3 panstartcampos;
        public bool panned;

        /// <summary>
        /// These are the half width and height of a slot background, scaled by its local scale.
        /// They are measured from the first slot and used for layout and silhouette scaling.
        /// </summary>
        float CLOTFBGHALFW;
        float CLOTFBGHALFH;

        int phase = -1;

        /// <summary>
        /// Below zero means no random click is pending. Otherwise it holds the seconds left in
        /// which a second random click shows clmsg.
        /// </summary>
        float rndclicktimer = -1;

        void Awake()
        {
            Instance = this;
            camMain = GC.Instance.camMain;
            camUI = GC.Instance.camUI;

            // Gives targetpos a real camera position before any zoom sets it.
            targetpos = camMain.transform.localPosition;
        }

        IEnumerator Start()
        {
            // The UI stays blocked for all of setup and the intro and is released just before play
            // begins.
            Actions.BlockUI(true);

            GC.Instance.SetupScreenLevel();

            GC.Instance.MusicFadeOutCurrent();
            yield return null;

            GC.Instance.HG.transform.SetParent(GC.Instance.MF.AHourglass, false);

            GC.Instance.CheckForTransparentSpriteRenderersInCurrentScene();

            GC.Instance.ChildToIndestructibleTransform(ACLOTF, GC.Instance.MF.ACLOTF);
            GC.Instance.MF.PrepForCLT1();
            GC.Instance.MF.Enable();

            GC.Instance.ChildToIndestructibleTransform(ALBG, GC.Instance.AnchorTLG);

            // Inactive children are included.
            CLOs = new List<CLO>(ACLOs.GetComponentsInChildren<CLO>(true));
            foreach (var clo in CLOs)
                clo.SetupID();

            // Trims the list to CLONUMVISIBLE by deactivating and dropping one entry per pass, at
            // an index from MT.Next. For example, 55 children give 15 passes and leave 40. With 40
            // or fewer children the loop does not run.
            int maxind = CLOs.Count - CONSTS.CLONUMVISIBLE;
            for (int i = 0; i < maxind; i++)
            {
                int ind = GC.Instance.MT.Next(CLOs.Count - 1);
                CLOs[ind].gameObject.SetActive(false);
                CLOs.RemoveAt(ind);
            }

            // Moves CLONUMREQUIRED (20) entries into RCLOs, leaving the rest of the kept objects
            // in CLOs.
            for (int i = 0; i < CONSTS.CLONUMREQUIRED; i++)
            {
                int ind = GC.Instance.MT.Next(CLOs.Count - 1);
                RCLOs.Add(CLOs[ind]);
                CLOs.RemoveAt(ind);
            }

            // Entries outside the required pool get LoadMask and have pc2d turned off. RCLOs
            // entries are left as they were.
            foreach (var clo in CLOs)
            {
                clo.LoadMask();
                clo.pc2d.enabled = false;
            }

            // Creates CLOTFNUMACTIVE (5) slots from the same prefab and gives each one the next
            // entry from RCLOs, so a pool of 20 drops to 15.
            for (int i = 0; i < CONSTS.CLOTFNUMACTIVE; i++)
            {
                CLOToFind clotf = Instantiate(GC.Instance.refCLOTF, ACLOTF.transform, false);
                // The background size is read only from the first slot. SetupCLOTF needs
                // CLOTFBGHALFW, so it must be set before the first call below.
                if (i == 0)
                {
                    CLOTFBGHALFW = clotf.faderBG.GetComponent<SpriteRenderer>().sprite.bounds.extents.x * clotf.faderBG.transform.localScale.x;
                    CLOTFBGHALFH = clotf.faderBG.GetComponent<SpriteRenderer>().sprite.bounds.extents.y * clotf.faderBG.transform.localScale.y;
                }

                CLOTFs.Add(clotf);
                SetupCLOTF(clotf, GetNextCLO());

                GC.Instance.SetExtAlphaMPBOnSR(clotf.srBG);
                GC.Instance.SetExtAlphaMPBOnSR(clotf.srSilh, GC.Instance.matSilhouetteExtAlpha);
            }
            // Lays out the slots, then snaps each one to its target instead of letting it travel
            // there.
            RecalcPositionsCLOTF();

            foreach (var clotf in CLOTFs)
                clotf.transform.localPosition = clotf.targetPos;

            yield return null;

            // For a non-negative curclevel, stores curclevel plus 1000 as the last played level
            // and saves.
            if (GC.Instance.curclevel >= 0)
            {
                GC.Instance.lastplayedlevel = GC.Instance.curclevel + 1000;
                GC.Instance.SaveGame();
            }
            clotfleft = CONSTS.CLOTFNUMACTIVE * 4;
            GC.Instance.HG.Init();
            yield return new WaitForSeconds(0.3f);

            GC.Instance.cvsmgrMainMenu.SetupForInGame();
            // CleanUp removes both handlers again.
            GC.Instance.cvsmgrMainMenu.CB_OnCloseMainMenu += OnCloseMainMenu;
            GC.Instance.cvsmgrMainMenu.CB_OnGoToMap += OnClickedGoToMap;
            GC.Instance.UnDimGame(0.3f);

            // Tutorials wait until the undim fade has finished.
            while (GC.Instance.faderDimGame.fading)
                yield return null;

            yield return new WaitForSeconds(0.1f);

            if (!TutorialController.Instance.IsStageDone(TutorialController.TUTSTAGE.TS_CLT1))
            {
                TutorialController.Instance.Show(TutorialController.TUTSTAGE.TS_CLT1, 0.5f);
                // Waits for lmbpressed before marking the tutorial stage done.
                while (!GC.Instance.lmbpressed)
                    yield return null;
                TutorialController.Instance.StageCompleted();
            }

            // The out-of-time tutorial hook is added only when that tutorial is not done and this
            // level's hourglass has not been won. CleanUp removes it either way.
            if (!TutorialController.Instance.IsStageDone(TutorialController.TUTSTAGE.TS_HOURGLASS) &&
                !GC.Instance.hourglasswon[GC.Instance.curclevel])
                GC.Instance.HG.CB_OnTimeRanOut += TutHGRanOut;

            // Targets x = 0, y = 0 at the camera's own z. HandleZoom carries out the move over the
            // following frames.
            ZoomIn(new Vector3(0.0f, 0.0f, camMain.transform.position.z));

            GC.Instance.HG.StartTime(CONSTS.CLTIME);
            Actions.BlockUI(false);
            GC.Instance.MusicFadeIn(SND.MUS_CL, false, 0.5f, true);
            // Phase 0 turns on input handling and exit checks in Update.
            phase = 0;
        }

        void Update()
        {
            if (phase == 0)
            {
                // An exit request stops the music, hides clmsg and zooms out. If a zoom is
                // running, the UI is blocked and phase 1 waits for it; otherwise phase jumps
                // straight to 2.
                if (exitrequested)
                {
                    GC.Instance.MusicFadeOutCurrent();
                    clmsg.Hide();
                    ZoomOut();
                    if (zooming)
                    {
                        Actions.BlockUI(true);
                        phase++;
                    }
                    else
                        phase += 2;
                }
                HandleInput();
            }
            else if (phase == 1)
            {
                if (!zooming)
                {
                    Actions.BlockUI(false);
                    phase++;
                }
            }
            else if (phase == 2)
            {
                CleanUp();
                // The third argument works out to 0.8.
                GC.Instance.LoadScene("Map", false, Mathf.Max(0.3f, 0.3f) + 0.5f);
                phase = -1;
                // Returning skips the timer and zoom work after CleanUp.
                return;
            }

            // Once it drops below zero, RandomClick treats the window as closed.
            if (rndclicktimer >= 0.0f)
                rndclicktimer -= GC.dt;

            // This runs in every phase, so the camera is clamped even when no zoom is running.
            HandleZoom();
        }

        void HandleInput()
        {
            // Panning needs exactly one touch, a finished zoom-in and an unblocked UI. Any other
            // touch count, or a blocked UI, ends the pan.
            if (!GC.Instance.blockUI)
            {
                if (Input.touchCount == 1)
                {
                    if (zoomedin && !zooming)
                    {
                        Touch t = Input.GetTouch(0);
                        // Refreshes GC.mposwui, the pointer position in UI world space that the
                        // drag reads.
                        GC.Instance.UpdateMPosW();

                        if (panning)
                        {
                            // The camera moves opposite to the finger, and the UI-space delta is
                            // scaled by the ratio of the camera sizes. For example, with camMain
                            // at 288 and camUI at 576, a 100-unit drag moves the camera 50 units.
                            Vector3 dpos = panlastpos - GC.mposwui;
                            dpos.z = 0.0f;
                            camMain.transform.localPosition += dpos * (camMain.orthographicSize / camUI.orthographicSize);
                            panlastpos = GC.mposwui;
                            // Once the camera is 20 units from where the drag began, panned is
                            // set. Comparing squared distance to 400 avoids a square root.
                            if ((camMain.transform.position - panstartcampos).sqrMagnitude >= 20.0f * 20.0f)
                                panned = true;
                        }
                        else
                        {
                            // The first touching frame only records the start, and the camera
                            // begins moving on the next frame.
                            panning = true;
                            panlastpos = GC.mposwui;
                            panstartcampos = camMain.transform.localPosition;
                        }
                    }
                }
                else
                {
                    panning = false;
                    // ClearPanned waits a frame before clearing panned, so anything else that runs
                    // in the release frame still sees it set.
                    StartCoroutine(ClearPanned());
                }
            }
            else
            {
                panning = false;
                StartCoroutine(ClearPanned());
            }
        }

        public void ZoomIn(Vector3 tpos)
        {
            startzoom = CONSTS.CAMORTSIZEZOOMOUT;
            targetzoom = CONSTS.CAMORTSIZEZOOMIN;
            startpos = camMain.transform.localPosition;
            targetpos = tpos;
            zooming = true;
            zoomedin = zoomedout = false;
            // The timer starts part-way when the camera is already between the two sizes, so only
            // the remaining share of CAMZOOMDUR is spent. From 576 toward 288 it starts at 1 -
            // 288/288 = 0, a full 0.3 s. From 288 it starts at 0.3, so HandleZoom finishes on its
            // next call.
            zoomtimer = (1.0f - Mathf.Abs(camMain.orthographicSize - targetzoom) / (CONSTS.CAMORTSIZEZOOMOUT - CONSTS.CAMORTSIZEZOOMIN)) * CONSTS.CAMZOOMDUR;
        }

        public void ZoomOut()
        {
            startzoom = CONSTS.CAMORTSIZEZOOMIN;
            targetzoom = CONSTS.CAMORTSIZEZOOMOUT;
            startpos = camMain.transform.localPosition;
            // The target is camUI's position. Unlike ZoomIn, this leaves zoomedin and zoomedout as
            // they are until HandleZoom finishes.
            targetpos = camUI.transform.localPosition;
            zooming = true;
            zoomtimer = (1.0f - Mathf.Abs(camMain.orthographicSize - targetzoom) / (CONSTS.CAMORTSIZEZOOMOUT - CONSTS.CAMORTSIZEZOOMIN)) * CONSTS.CAMZOOMDUR;
        }

        void HandleZoom()
        {
            if (zooming)
            {
                zoomtimer += GC.dt;
                // The last step snaps exactly to the target size and position, then sets zoomedin
                // or zoomedout by comparing the size reached with the two constants.
                if (zoomtimer >= CONSTS.CAMZOOMDUR)
                {
                    camMain.orthographicSize = targetzoom;
                    camMain.transform.position = targetpos;
                    zooming = false;
                    zoomedin = targetzoom == CONSTS.CAMORTSIZEZOOMIN;
                    zoomedout = targetzoom == CONSTS.CAMORTSIZEZOOMOUT;
                }
                else
                {
                    // r runs from 0 to 1 over CAMZOOMDUR, and SmoothStep eases both ends. z is
                    // left at the camera's own value.
                    float r = zoomtimer / CONSTS.CAMZOOMDUR;
                    camMain.orthographicSize = Mathf.SmoothStep(startzoom, targetzoom, r);
                    Vector3 pos = camMain.transform.position;
                    pos.x = Mathf.SmoothStep(startpos.x, targetpos.x, r);
                    pos.y = Mathf.SmoothStep(startpos.y, targetpos.y, r);
                    camMain.transform.position = pos;
                }
            }
            ClampCameraZoomPos();
        }

        void ClampCameraZoomPos()
        {
            float minx, maxx, miny, maxy;
            // Bounds depend on layout and zoom, and the MFHH or MFWH term shrinks with the zoom
            // ratio. Horizontally, y ranges from -110 to 110 at size 576 and from -288 to 398 at
            // size 288. Vertically, y ranges from 0 to 0 at size 576 and from -288 to 288 at size
            // 288.
            if (GC.Instance.Horizontal)
            {
                minx = -Mathf.Abs(964.0f - Mathf.Floor(camMain.orthographicSize * GC.Instance.curaspect));
                maxx = -minx;
                miny = (CONSTS.MFHH - CONSTS.BGH) * 0.5f - CONSTS.MFHH * (camMain.orthographicSize / CONSTS.CAMORTSIZEZOOMOUT) + camMain.orthographicSize;
                maxy = (CONSTS.BGH + CONSTS.MFHH) * 0.5f - camMain.orthographicSize;
            }
            else
            {
                minx = (CONSTS.MFWH - CONSTS.LBGW) * 0.5f - CONSTS.MFWH * (camMain.orthographicSize / CONSTS.CAMORTSIZEZOOMOUT) + camMain.orthographicSize * GC.Instance.curaspect;
                maxx = CONSTS.BGW * 0.5f - camMain.orthographicSize * GC.Instance.curaspect;
                miny = -CONSTS.BGH * 0.5f + camMain.orthographicSize;
                maxy = -miny;
            }
            Vector3 pos = camMain.transform.position;
            pos.x = Mathf.Clamp(pos.x, minx, maxx);
            pos.y = Mathf.Clamp(pos.y, miny, maxy);
            camMain.transform.position = pos;
        }

        public void OnClickedMenu()
        {
            if (!GC.Instance.blockUI)
            {
                GC.Instance.goDimGame.SetActive(true);
                GC.Instance.faderDimGame.SetOpaque();
                GC.Instance.HG.PauseTime(true);

                GC.Instance.MusicPause(SND.MUS_CL, true, true, false);
                GC.Instance.cvsmgrMainMenu.Open();
                paused = true;
            }
        }

        public void OnCloseMainMenu()
        {
            // The dim is removed only when OnClickedMenu opened the menu, but the hourglass and
            // music resume either way.
            if (paused)
            {
                GC.Instance.faderDimGame.SetTransparent();
                GC.Instance.goDimGame.SetActive(false);
            }
            GC.Instance.HG.PauseTime(false);
            GC.Instance.MusicPause(SND.MUS_CL, false, true, true);
            paused = false;
        }

        public void OnClickedGoToMap()
        {
            GC.Instance.Track_clevel_quit((GC.Instance.curclevel + 1).ToString());
            // The exit itself happens in Update on the next phase-0 frame.
            exitrequested = true;
            paused = false;
        }

        public void SetupCLOTF(CLOToFind clotf, CLO clo)
        {
            // Attaches a psCLOFlying instance under the object, offset by +x and -y of its image's
            // bounds extents.
            var ps = Instantiate(GC.Instance.psCLOFlying);
            ps.transform.SetParent(clo.transform, false);
            ps.transform.localPosition = new Vector3(clo.srImage.bounds.extents.x, -clo.srImage.bounds.extents.y, 0.0f);

            clotf.name = "CLOTF_" + clo.ID;

            clotf.SetupID();

            clotf.srSilh.sprite = clo.srImage.sprite;
            // Scales the silhouette so its larger half-extent is 80% of the slot half-width. For
            // example, a half-width of 80 with sprite extents of 50 by 100 gives 80 * 0.8 / 100 =
            // 0.64.
            clotf.silhscale = CLOTFBGHALFW * 0.8f / Mathf.Max(clotf.srSilh.sprite.bounds.extents.x, clotf.srSilh.sprite.bounds.extents.y);
            clotf.srSilh.transform.localScale = CONSTS.SCALEONE * clotf.silhscale;
            // Then offsets it by the negative scaled half-width and the positive scaled
            // half-height.
            clotf.srSilh.transform.localPosition = new Vector3(-clotf.srSilh.sprite.bounds.extents.x * clotf.srSilh.transform.localScale.x, clotf.srSilh.sprite.bounds.extents.y * clotf.srSilh.transform.localScale.y);
        }

        public CLO GetNextCLO()
        {
            // Removes and returns the entry at an index from MT.Next. Once the pool is empty it
            // returns null, and callers must handle that.
            if (RCLOs.Count > 0)
            {
                int ind = GC.Instance.MT.Next(RCLOs.Count - 1);
                CLO clo = RCLOs[ind];
                RCLOs.RemoveAt(ind);
                return clo;
            }
            return null;
        }

        public void RecalcPositionsCLOTF()
        {
            // Only slots that are active and not found take a place in the row or column.
            int activecount = 0;
            foreach (var clotf in CLOTFs)
                if (clotf.gameObject.activeSelf && !clotf.found)
                    activecount++;

            if (GC.Instance.Horizontal)
            {
                // The row is centred on zero with CLODIST between slots. For example, 5 slots with
                // half-width 80 give 5 * 160 + 4 * 40 = 960, placing slots at x = -480, -280, -80,
                // 120 and 320.
                float totalw = activecount * (CLOTFBGHALFW * 2.0f) + (activecount - 1) * (CONSTS.CLODIST - CLOTFBGHALFW * 2.0f);
                Vector3 tpos = -new Vector3(totalw / 2.0f, 0.0f);
                foreach (var clotf in CLOTFs)
                {
                    if (clotf.gameObject.activeSelf && !clotf.found)
                    {
                        clotf.targetPos = tpos;
                        clotf.phase = 0;
                        tpos.x += CONSTS.CLODIST;
                    }
                }
            }
            else
            {
                // Same layout as a column, running from the top down.
                float totalh = activecount * (CLOTFBGHALFH * 2.0f) + (activecount - 1) * (CONSTS.CLODIST - CLOTFBGHALFH * 2.0f);
                Vector3 tpos = new Vector3(0.0f, totalh / 2.0f);
                foreach (var clotf in CLOTFs)
                {
                    if (clotf.gameObject.activeSelf && !clotf.found)
                    {
                        clotf.targetPos = tpos;
                        clotf.phase = 0;
                        tpos.y -= CONSTS.CLODIST;
                    }
                }
            }
        }

        public void CLOTFFound(string id)
        {
            // An ID with no active slot makes FindCLOTF return null, and then setting found
            // throws. A found slot drops out of the next RecalcPositionsCLOTF layout.
            FindCLOTF(id).found = true;
        }

        public CLOToFind FindCLOTF(string id)
        {
            // Inactive slots are skipped, and the first active match is returned.
            foreach (var clotf in CLOTFs)
                if (clotf.gameObject.activeSelf && clotf.ID == id)
                    return clotf;
            return null;
        }

        public IEnumerator ClearPanned()
        {
            yield return null;
            // Waits one frame, then clears panned only if no new pan has begun.
            if (!panning)
                panned = false;
        }

        public IEnumerator CLevelCompleted()
        {
            // Setting phase to -1 stops Update from handling input or exit requests.
            Actions.BlockUI(true);
            GC.Instance.HG.StopTime();
            GC.Instance.MusicStop();
            phase = -1;

            bool hgwon = false;
            // Any time left on the hourglass counts as winning it for this level.
            if (GC.Instance.HG.timer > 0.0f)
            {
                hgwon = true;
                GC.Instance.lastwonhourglass = GC.Instance.curclevel;
            }

            ZoomOut();
            GC.Instance.MusicFadeOutCurrent();
            // Reports the hourglass as won if it was won now or earlier.
            GC.Instance.Track_clevel_played((GC.Instance.curclevel + 1).ToString(), (GC.Instance.hourglasswon[GC.Instance.curclevel] || hgwon) ? "true" : "false");

            yield return new WaitForSeconds(0.5f);

            // Tells GC what to do once the Map scene loads, and records this level as
            // lastwondiamond before saving.
            GC.Instance.nextgs = GS.GS_PLAYING;
            GC.Instance.nextphase = 0;
            GC.Instance.lastwondiamond = GC.Instance.curclevel;
            GC.Instance.SaveGame();

            // With the menu open the game is already dimmed, so the dim fade is skipped and the
            // menu is closed after CleanUp instead.
            if (!paused)
            {
                GC.Instance.DimGame(0.3f);
                while (GC.Instance.faderDimGame.fading)
                    yield return null;
            }

            CleanUp();
            if (paused)
                GC.Instance.cvsmgrMainMenu.Close();
            GC.Instance.LoadScene("Map", false, Mathf.Max(0.3f, 0.3f) + 0.5f);
        }

        void CleanUp()
        {
            // Removing a handler that was never added, such as TutHGRanOut, has no effect on a C#
            // event.
            GC.Instance.HG.CB_OnTimeRanOut -= TutHGRanOut;
            GC.Instance.cvsmgrMainMenu.CB_OnCloseMainMenu -= OnCloseMainMenu;
            GC.Instance.cvsmgrMainMenu.CB_OnGoToMap -= OnClickedGoToMap;

            // Moves the two roots that Start placed under persistent anchors to the transform from
            // GetADestroy.
            ALBG.transform.SetParent(GC.Instance.GetADestroy());
            ACLOTF.transform.SetParent(GC.Instance.GetADestroy());

            GC.Instance.MF.PrepForLevel();
            GC.Instance.MF.Disable();
            GC.Instance.sfx.Purge();
        }

        void StartRNDClickTimer()
        {
            rndclicktimer = CONSTS.CLRNDCLICKTOLERANCE;
        }

        public void ResetRNDClickTimer()
        {
            rndclicktimer = -1.0f;
        }

        public void RandomClick()
        {
            // Clicks count only while HG.phase is non-negative. The first click opens a
            // CLRNDCLICKTOLERANCE-second window, and a second click inside it shows clmsg and
            // closes the window. For example, clicks 1.5 s apart show the message, while clicks
            // 2.5 s apart just open a new window.
            if (GC.Instance.HG.phase >= 0)
            {
                if (rndclicktimer < 0.0f)
                    StartRNDClickTimer();
                else
                {
                    clmsg.Show();
                    ResetRNDClickTimer();
                }
            }
        }


        public void TutHGRanOut()
        {
            // Blocks the UI, then shows the hourglass tutorial with no delay.
            Actions.BlockUI(true);
            TutorialController.Instance.Show(TutorialController.TUTSTAGE.TS_HOURGLASS, 0.0f);
        }
    }
}
