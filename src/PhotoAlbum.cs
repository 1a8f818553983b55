/*
 * Runs the photo album screen: two pages of six photos, with page 0 holding photos won in play and
 * page 1 holding the FB photos. Start wires callbacks and fills the per-page arrays indexed
 * [page][photo]. Once the screen has undimmed, it sets phase 0. Update is a state machine on
 * phase: 0 reveals newly won photos one at a time through 10 to 12 and then idles at -1; 20 to 22
 * and 30 to 32 open an enlarged photo on page 0 or 1 and close it on a press; 40 waits out a page
 * turn. Click handlers start those phases and block UI input, which the closing phase releases.
 * WaitAndShowFBPhotos waits for phase -1 before revealing page 1 in random order.
 */
using UnityEngine;
using Game;

public class PhotoAlbum : MonoBehaviour
{
    private const int       NUMPHOTOS = 6;
    private const float     BIGPHOTOSHOWDUR = 0.3f;
    private const float     BIGPHOTOHIDEDUR = 0.3f;
    /// <summary>
    /// Factors applied to CONSTS.SCALEONE: an enlarged photo grows from 0.5 to 1.5 when opened and
    /// shrinks back when closed.
    /// </summary>
    private const float     BIGPHOTOSMALLSCALE = 0.5f;
    private const float     BIGPHOTOLARGESCALE = 1.5f;
    private const float     FLIPPAGEDUR = 0.5f;

    public Fader[] fP0Photos, fP1Photos;
    public Fader[] fP0BigPhotos, fP1BigPhotos;
    public Fader[] fP1FBMarks;
    public FX_PhotoSilhouette[] fxpsP0Photos, fxpsP1Photos;

    /// <summary>
    /// Target position of an enlarged photo when opening; it starts from the thumbnail's position
    /// plus its sprite centre.
    /// </summary>
    Vector3   dst = new Vector3(1024f, -576f);

    Fader[][]   fPhotos = new Fader[2][];
    public Fader[]   fArrows = new Fader[2];
    Fader[][]   fBigPhotos = new Fader[2][];
    Mover[][]   mBigPhotos = new Mover[2][];
    Scaler[][]   sBigPhotos = new Scaler[2][];
    /// <summary>
    /// Whether each photo is available on its page. Page 0 follows GC.Instance.photoshown and page
    /// 1 GC.Instance.fbalbumrevealed, and page turns fade in only enabled photos.
    /// </summary>
    bool[][]   photoenabled = new bool[2][];

    public Game.FBBubble fbbubble;

    /// <summary>
    /// -2 until Start finishes and -1 when idle; Update has no branch for either, and
    /// WaitAndShowFBPhotos waits for -1.
    /// </summary>
    int       phase = -2;
    /// <summary>
    /// Countdown for phase 40, reduced by GC.dt each frame.
    /// </summary>
    float     gptimer;

    int       photoind;

    /// <summary>
    /// The fader the current phase waits on: a thumbnail in 11 and 12, an enlarged photo in 20 to
    /// 22 and 30 to 32.
    /// </summary>
    Fader     curfader;

    int       curpage;
    int       curbigphoto;

    bool      showingfbbubble;

    System.Collections.IEnumerator Start()
    {   
        // Input stays blocked until phase 0 finds nothing more to reveal, or until the reveal it
        // may start ends.
        Actions.BlockUI(true);

        fbbubble.CB_OnHide += OnFBBubbleHide;
        fbbubble.gameObject.SetActive(false);

        GC.Instance.CB_FBLoggedIn += OnFBLoggedIn;

        GC.Instance.BtnTRExit.SetActive(true);
        GC.Instance.BtnTRExit.GetComponent<Clickable>().Click.AddListener(OnClickedExit);

        // Inner arrays are allocated before filling; each Inspector array needs at least NUMPHOTOS
        // entries, or the loops below throw.
        for (int i = 0; i < 2; i++)
        {
            fPhotos[i] = new Fader[NUMPHOTOS];
            fBigPhotos[i] = new Fader[NUMPHOTOS];
            mBigPhotos[i] = new Mover[NUMPHOTOS];
            sBigPhotos[i] = new Scaler[NUMPHOTOS];
            photoenabled[i] = new bool[NUMPHOTOS];
        }

        for (int i = 0; i < NUMPHOTOS; i++)
        {
            fPhotos[0][i] = fP0Photos[i];
            fBigPhotos[0][i] = fP0BigPhotos[i];
            mBigPhotos[0][i] = fBigPhotos[0][i].GetComponent<Mover>();
            sBigPhotos[0][i] = fBigPhotos[0][i].GetComponent<Scaler>();

            // Only photos shown on an earlier visit start visible; a photo that is won but unshown
            // stays inactive so phase 0 can fade it in.
            if (GC.Instance.photoshown[i] == true)
            {
                photoenabled[0][i] = true;
                fPhotos[0][i].gameObject.SetActive(true);
            }
            else
            {
                photoenabled[0][i] = false;
                fPhotos[0][i].gameObject.SetActive(false);
            }

            fBigPhotos[0][i].gameObject.SetActive(false);
        }

        for (int i = 0; i < NUMPHOTOS; i++)
        {
            fPhotos[1][i] = fP1Photos[i];
            fBigPhotos[1][i] = fP1BigPhotos[i];
            mBigPhotos[1][i] = fBigPhotos[1][i].GetComponent<Mover>();
            sBigPhotos[1][i] = fBigPhotos[1][i].GetComponent<Scaler>();

            // All page 1 objects start inactive because the album opens on page 0; OnClickedArrow
            // later fades in either each photo or its FB mark.
            photoenabled[1][i] = GC.Instance.fbalbumrevealed;
            fPhotos[1][i].gameObject.SetActive(false);
            fBigPhotos[1][i].gameObject.SetActive(false);
            fP1FBMarks[i].gameObject.SetActive(false);
        }

        // Arrow 0 turns to page 1 and arrow 1 turns back, so only arrow 0 is shown at first.
        fArrows[1].gameObject.SetActive(false);

        GC.Instance.CheckForTransparentSpriteRenderersInCurrentScene();

        GC.Instance.UnDimGame(BIGPHOTOSHOWDUR);
        // Waits for the undim fade, then one page-turn duration, before any reveal begins.
        while (GC.Instance.faderDimGame.fading == true)
            yield return null;

        yield return new WaitForSeconds(FLIPPAGEDUR);

        phase = 0;

        yield return null;
    }

    void Update()
    {
        if (phase == 0)
        {
            bool   res = false;

            for (int i = 0; i < NUMPHOTOS; i++)
            {
                // Takes the first photo that is won but not yet shown. It is marked shown and
                // saved before the animation so a later visit does not replay it, and phase 12
                // returns here to pick up the next one.
                if (GC.Instance.photowon[i] == true && GC.Instance.photoshown[i] == false)
                {
                    Actions.BlockUI(true);

                    res = true;
                   
                    GC.Instance.photoshown[i] = true;
                    GC.Instance.SaveGame();
                    photoenabled[0][i] = true;
                    photoind = i;

                    phase = 10;
                    break;
                }
            }

            // With nothing left to reveal, the album idles. If the player is logged in but page 1
            // was never revealed, the reveal starts after 1 s and input stays blocked until it
            // ends.
            if (res == false)
            {
                phase = -1;

                if (GC.Instance.FB_IsLoggedIn() == true && GC.Instance.fbalbumrevealed == false)
                    StartCoroutine(WaitAndShowFBPhotos(1f));
                
                else
                    Actions.BlockUI(false);
            }
        }

        
        else if (phase == 10)
        {
            phase++;
        }

        else if (phase == 11)
        {
            curfader = fPhotos[0][photoind];

            curfader.gameObject.SetActive(true);
            // The thumbnail is activated and made transparent first, so the fade starts from
            // invisible.
            curfader.SetTransparent();
            curfader.FadeIn(BIGPHOTOSHOWDUR, Fader.FadeMode.FM_SMOOTHSTEP, SAEB.SAEB_STOP, 0.1f);

            fxpsP0Photos[photoind].Go();

            GC.Instance.SfxPlay(SND.SFX_CHIME, false, 1f, false);

            phase++;
        }

        else if (phase == 12)
        {
            if (curfader.fading == false)
                phase = 0; 
        }

        else if (phase == 20)
        {
            if (curfader.fading == false)
                phase++;
        }

        else if (phase == 21)
        {
            // Any press closes the enlarged photo: it moves back to the thumbnail centre while
            // fading out and shrinking from 1.5 to 0.5 of SCALEONE over 0.4 s, slightly longer
            // than the 0.3 s fade.
            if (GC.Instance.lmbpressed == true)
            {
                Vector3    v = fPhotos[0][curbigphoto].transform.localPosition + fPhotos[0][curbigphoto].GetComponent<SpriteRenderer>().sprite.bounds.center;

                GC.Instance.UnDimLoc(BIGPHOTOSHOWDUR);
                mBigPhotos[0][curbigphoto].MoveTo(v, BIGPHOTOSHOWDUR, Mover.MoveMode.MM_LINEAR, SAEB.SAEB_DISABLE, 0.1f);
                curfader.FadeOut(BIGPHOTOSHOWDUR, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, 0.1f);
                sBigPhotos[0][curbigphoto].Scale(CONSTS.SCALEONE*BIGPHOTOLARGESCALE,
                                                 CONSTS.SCALEONE*BIGPHOTOSMALLSCALE,
                                                 0.4f, 
                                                 Scaler.ScaleMode.SM_LINEAR,
                                                 SAEB.SAEB_STOP, 
                                                 0f, 
                                                 0.1f);

                GC.Instance.BtnTRExit.GetComponent<Fader>().FadeIn(BIGPHOTOSHOWDUR);

                phase++;
            }
        }

        else if (phase == 22)
        {
            // Waits only on the fade-out, then releases input and returns to idle.
            if (curfader.fading == false)
            {
                Actions.BlockUI(false);
                phase = -1;
            }
        }

        else if (phase == 30)
        {
            if (curfader.fading == false)
                phase++;
        }

        else if (phase == 31)
        {
            // Same closing steps as phase 21, for an enlarged page 1 photo.
            if (GC.Instance.lmbpressed == true)
            {
                Vector3    v = fPhotos[1][curbigphoto].transform.localPosition + fPhotos[1][curbigphoto].GetComponent<SpriteRenderer>().sprite.bounds.center;

                GC.Instance.UnDimLoc(BIGPHOTOSHOWDUR);
                mBigPhotos[1][curbigphoto].MoveTo(v, BIGPHOTOSHOWDUR, Mover.MoveMode.MM_LINEAR, SAEB.SAEB_DISABLE, 0.1f);
                curfader.FadeOut(BIGPHOTOSHOWDUR, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, 0.1f);
                sBigPhotos[1][curbigphoto].Scale(CONSTS.SCALEONE*BIGPHOTOLARGESCALE,
                                                 CONSTS.SCALEONE*BIGPHOTOSMALLSCALE,
                                                 0.4f, 
                                                 Scaler.ScaleMode.SM_LINEAR,
                                                 SAEB.SAEB_STOP, 
                                                 0f, 
                                                 0.1f);

                GC.Instance.BtnTRExit.GetComponent<Fader>().FadeIn(BIGPHOTOSHOWDUR);

                phase++;
            }
        }

        else if (phase == 32)
        {
            if (curfader.fading == false)
            {
                Actions.BlockUI(false);
                phase = -1;
            }
        }

        else if (phase == 40)
        {
            // Releases input once the page-turn time set in OnClickedArrow has passed.
            gptimer -= GC.dt;
            if (gptimer <= 0f)
            {
                Actions.BlockUI(false);
                phase = -1;
            }
        }
    }
                
    public void OnClickedExit()
    {
        // Every click handler ignores input while the FB bubble is open; OnFBBubbleHide clears
        // showingfbbubble again.
        if (showingfbbubble == false)
        {
            GC.Instance.SfxPlay(SND.SFX_CLICK, false);

            // Unsubscribing here means GC.Instance and the exit button no longer call into this
            // album after leaving for the Map scene.
            GC.Instance.CB_FBLoggedIn -= OnFBLoggedIn;
            GC.Instance.BtnTRExit.GetComponent<Clickable>().Click.RemoveListener(OnClickedExit);
            GC.Instance.BtnTRExit.SetActive(false);

            GC.Instance.LoadScene("Map");
        }
    }

    public void OnClickedPhoto(int p)
    {
        if (showingfbbubble == false)
        {
            GC.Instance.SfxPlay(SND.SFX_CLICK, false);

            Actions.BlockUI(true);

            // The enlarged photo starts at the thumbnail's position plus its sprite bounds centre
            // and moves to dst while fading in and growing from 0.5 to 1.5 of SCALEONE; the exit
            // button fades out meanwhile.
            Vector3    v = fPhotos[0][p].transform.localPosition + fPhotos[0][p].GetComponent<SpriteRenderer>().sprite.bounds.center;

            GC.Instance.DimLoc(BIGPHOTOSHOWDUR);
            curfader = fBigPhotos[0][p];
            mBigPhotos[0][p].Move(v, dst, BIGPHOTOSHOWDUR, Mover.MoveMode.MM_LINEAR);
            curfader.FadeIn(BIGPHOTOSHOWDUR);
            sBigPhotos[0][p].Scale(CONSTS.SCALEONE*BIGPHOTOSMALLSCALE,
                                   CONSTS.SCALEONE*BIGPHOTOLARGESCALE,
                                   BIGPHOTOSHOWDUR,
                                   Scaler.ScaleMode.SM_LINEAR,
                                   SAEB.SAEB_STOP,
                                   0f, 
                                   0.1f);
        
            GC.Instance.BtnTRExit.GetComponent<Fader>().FadeOut(BIGPHOTOSHOWDUR, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_DEACTIVATE);

            curbigphoto = p;
            // Phase 20 waits for the fade-in, then phase 21 waits for a press to close it.
            phase = 20;
        }
    }

    public void OnClickedFBPhoto(int fbp)
    {   
        if (showingfbbubble == false)
        {
            GC.Instance.SfxPlay(SND.SFX_CLICK, false);

            Actions.BlockUI(true);

            Vector3    v = fPhotos[1][fbp].transform.localPosition + fPhotos[1][fbp].GetComponent<SpriteRenderer>().sprite.bounds.center;

            GC.Instance.DimLoc(BIGPHOTOSHOWDUR);
            curfader = fBigPhotos[1][fbp];
            mBigPhotos[1][fbp].Move(v, dst, BIGPHOTOSHOWDUR, Mover.MoveMode.MM_LINEAR);
            curfader.FadeIn(BIGPHOTOSHOWDUR);
            sBigPhotos[1][fbp].Scale(CONSTS.SCALEONE*BIGPHOTOSMALLSCALE,
                                       CONSTS.SCALEONE*BIGPHOTOLARGESCALE,
                                       BIGPHOTOSHOWDUR, 
                                       Scaler.ScaleMode.SM_LINEAR,
                                       SAEB.SAEB_STOP,
                                       0f, 
                                       0.1f);
        
            GC.Instance.BtnTRExit.GetComponent<Fader>().FadeOut(BIGPHOTOSHOWDUR, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_DEACTIVATE);

            curbigphoto = fbp;
            // Same flow as OnClickedPhoto for page 1, handled by phases 30 to 32.
            phase = 30;
        }
    }

    public void OnClickedFBMark()
    {
        if (showingfbbubble == false)
        {
            GC.Instance.SfxPlay(SND.SFX_CLICK, false);

            GC.Instance.DimLoc(BIGPHOTOSHOWDUR);
            GC.Instance.BtnTRExit.GetComponent<Fader>().FadeOut(FLIPPAGEDUR, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_DEACTIVATE);

            // Start deactivated the bubble object, so it is activated before Show.
            fbbubble.gameObject.SetActive(true);

            fbbubble.Show("photoalbum");
            showingfbbubble = true;
        }
    }

    public void OnClickedArrow(int a)
    {
        if (showingfbbubble == false)
        {
            GC.Instance.SfxPlay(SND.SFX_CLICK, false);

            Actions.BlockUI(true);

            // a is the clicked arrow: 0 turns from page 0 to page 1, and any other value turns
            // back. A page 1 photo that is not enabled shows its FB mark in its place.
            if (a == 0)
            {
                for (int i = 0; i < NUMPHOTOS; i++)
                {
                    if (photoenabled[0][i] == true)
                        fPhotos[0][i].FadeOut(FLIPPAGEDUR, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_DEACTIVATE);
                }

                for (int i = 0; i < NUMPHOTOS; i++)
                {
                    if (photoenabled[1][i] == true)
                        fPhotos[1][i].FadeIn(FLIPPAGEDUR);
                    else
                        fP1FBMarks[i].FadeIn(FLIPPAGEDUR);
                }

                curpage = 1;
            }
            else
            {
                for (int i = 0; i < NUMPHOTOS; i++)
                {
                    if (photoenabled[0][i] == true)
                        fPhotos[0][i].FadeIn(FLIPPAGEDUR);
                }

                for (int i = 0; i < NUMPHOTOS; i++)
                {
                    if (photoenabled[1][i] == true)
                        fPhotos[1][i].FadeOut(FLIPPAGEDUR, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_DEACTIVATE);
                    else
                        fP1FBMarks[i].FadeOut(FLIPPAGEDUR, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_DEACTIVATE);
                }

                curpage = 0;
            }

            fArrows[a].FadeOut(FLIPPAGEDUR, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_DEACTIVATE);
            // Swaps the arrows; e.g. a = 0 fades out arrow 0 and fades in arrow (0+1)%2 = 1.
            fArrows[(a+1)%2].FadeIn(FLIPPAGEDUR);

            GC.Instance.SfxPlay(SND.SFX_PHOTOALBUMPAGETURN, false, 1f, true);

            gptimer = FLIPPAGEDUR;
            // Input stays blocked until phase 40 counts FLIPPAGEDUR down.
            phase = 40;
        }
    }

    /// <summary>
    /// Called through fbbubble.CB_OnHide, subscribed in Start; undoes the dim and exit-button fade
    /// from OnClickedFBMark.
    /// </summary>
    public void OnFBBubbleHide()
    {
        GC.Instance.UnDimLoc(BIGPHOTOSHOWDUR);
        GC.Instance.BtnTRExit.GetComponent<Fader>().FadeIn(FLIPPAGEDUR);

        showingfbbubble = false;
    }

    public void OnFBLoggedIn()
    {
        if (GC.Instance.fbalbumrevealed == false)
        {
            // An open bubble is hidden before the reveal; the reveal itself waits for the album to
            // be idle and blocks input again.
            if (showingfbbubble == true)
                fbbubble.Hide();

            StartCoroutine(WaitAndShowFBPhotos());
            Actions.BlockUI(false);
        }
    }

    System.Collections.IEnumerator WaitAndShowFBPhotos(float wtime = 0f)
    {
        yield return new WaitForSeconds(wtime);

        bool     waited = false;

        // waited records whether another phase was running, so a 0.7 s pause follows its end.
        if (phase != -1)
            waited = true;

        while (phase != -1)
            yield return null;

        Actions.BlockUI(true);

        if (waited == true)
            yield return new WaitForSeconds(0.7f);

        // While still on page 0, the page is turned as if arrow 0 were clicked, and the coroutine
        // waits for phase 40 to end; that phase releases input, so input is blocked again here.
        if (curpage == 0)
        {
            OnClickedArrow(0);

            while (phase != -1)
                yield return null;

            Actions.BlockUI(true);
        }

        const float    APPEARGAP = 0.5f;
        const float    REVEALDUR = 1.2f;

        yield return new WaitForSeconds(0.9f);

        // Drawing from a shrinking pool picks each photo exactly once in random order; the int
        // overload of Random.Range excludes its upper bound, so the index always lies inside the
        // pool.
        System.Collections.Generic.List<int>    pool = new System.Collections.Generic.List<int>();

        for (int i = 0; i < NUMPHOTOS; i++)
            pool.Add(i);

        GC.Instance.SfxPlay(SND.SFX_CHIME);

        for (int i = 0; i < NUMPHOTOS; i++)
        {
            int    ind = pool[Random.Range(0, pool.Count)];

            pool.Remove(ind);
            
            // Each photo replaces its FB mark with a 1.2 s cross-fade, and a new one starts every
            // 0.5 s, so the reveals overlap.
            fP1FBMarks[ind].FadeOut(REVEALDUR, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_DEACTIVATE);

            fPhotos[1][ind].gameObject.SetActive(true);
            fPhotos[1][ind].SetTransparent();
            fPhotos[1][ind].FadeIn(REVEALDUR, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, 0.1f);

            fxpsP1Photos[ind].Go();

            photoenabled[1][ind] = true;
            yield return new WaitForSeconds(APPEARGAP);
        }

        // Every fade must finish before saving, so fbalbumrevealed is stored only once all six
        // photos are shown.
        for (int i = 0; i < NUMPHOTOS; i++)
            while (fPhotos[1][i].fading == true)
                yield return null;

        GC.Instance.fbalbumrevealed = true;
        GC.Instance.SaveGame();

        Actions.BlockUI(false);
    }
}
