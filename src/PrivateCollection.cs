/// <summary>
/// Runs the artifact collection screen through an integer phase that Update checks every frame. The
/// Start coroutine does the setup: it makes the dim overlay pulse when the diamonds owned cover the
/// cheapest unbought artifact, shows already revealed artifacts, subscribes to the bubble and login
/// callbacks, waits for the undim and an optional tutorial step, then enters phase 59. Phases 59–62
/// reveal newly bought artifacts one at a time; 20/25 track the purchase info panel opening and
/// closing; 30–31 and 50–51 leave for the Auction and Map scenes. Click handlers and the login
/// callback only set flags and phase, and the UI block opened in Awake is released once animations
/// settle.
/// </summary>
public class PrivateCollection : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened screen.
    /// </summary>
    public static PrivateCollection Instance;
    /// <summary>
    /// Reparented under the indestructible anchor in Start and handed to GetADestroy before either
    /// scene change.
    /// </summary>
    public UnityEngine.Transform ASCREEN;                               // this is to toggle dynamically instantiated scripts
    /// <summary>
    /// Index i lines up with ARTIFACTPRICE, artifactbought, artifactshown and fxtsTrails. Index 12
    /// in clicks and trails belongs to fFBArtifact instead.
    /// </summary>
    public UnityEngine.SpriteRenderer[] srArtifacts;                    // colld artifact sprite renderers
    public Fader fFBArtifact;                                           
    public UnityEngine.GameObject goPurchaseInfo;                       // abundancepurchaseinfo
    public I2.Loc.Localize locPurchaseInfo;
    public Fader fBtnAuction;
    /// <summary>
    /// Pulses with a ping-pong fade only when the diamonds owned reach the cheapest unbought price;
    /// otherwise its renderer stays off.
    /// </summary>
    public Fader fa;                                                    // fader on dim shader

    public Game.FBBubble fbbubble;                                      // fb bubble

    public FX_TrailSpline[] fxtsTrails;                                 

    public PrivateCollection()
    {
    }

    /// <summary>
    /// The UI stays blocked from here until the reveal loop finds nothing left to show.
    /// </summary>
    void Awake()
    {
        Instance = this;
        Game.Actions.BlockUI( true );
    }

    private float gptimer;                                          // general purpose timer
    /// <summary>
    /// -1 and 21 match no branch in Update, so they act as rest states, as does 0.
    /// </summary>
    private int phase = -1;

    /// <summary>
    /// Set by ShowPurchaseInfo and read by HidePurchaseInfo, so the panel returns to the artifact
    /// it came from.
    /// </summary>
    private int artind;                                             // artifact index


    /// <summary>
    /// Fader of the artifact being revealed; phase 61 polls it to know when the fade has ended.
    /// </summary>
    private Fader curfader;                                         // current fader to delay calling and enabling UI


    private UnityEngine.Vector3 PurchaseInfoPos = new UnityEngine.Vector3( 1024f, -560f, -0.5f );
    private Mover mPurchaseInfo;
    private Fader fPurchaseInfo;
    private Scaler sPurchaseInfo;
    /// <summary>
    /// The move and fade run over pimovedur, the scale over piscaledur; phases 20 and 25 wait on
    /// the scale.
    /// </summary>
    private float pimovedur = 0.3f;
    private float piscaledur = 0.33f;


    /// <summary>
    /// These two flags keep artifact clicks and the exit and auction buttons out while the bubble
    /// or panel is showing.
    /// </summary>
    private bool showingfbbubble;
    private bool showingpurchaseinfo;

    private System.Collections.IEnumerator Start()
    {

        Game.GC.Instance.CheckForTransparentSpriteRenderersInCurrentScene();

        Game.GC.Instance.ChildToIndestructibleTransform( ASCREEN.gameObject, Game.GC.Instance.AnchorTLS, false );

        fa.StopFade();
        UnityEngine.SpriteRenderer sr_fa = fa.GetComponent<UnityEngine.SpriteRenderer>();
        sr_fa.enabled = false;


        // earn artifacts that can be purchased
        int minprice = UnityEngine.Mathf.RoundToInt( 100 );
        for( int i = 0; i < Game.GC.Instance.ARTIFACTPRICE.Count; i++ )
        {
            if( Game.GC.Instance.ARTIFACTPRICE[i] < minprice && !Game.GC.Instance.artifactbought[i] )
            {
                minprice = Game.GC.Instance.ARTIFACTPRICE[i];
            }
        }

        if( Game.GC.Instance.diamondsowned >= minprice )
        {
            sr_fa.enabled = true;
            fa.Fade( 0f, 1f, 0.5f, Fader.FadeMode.FM_LINEAR, Game.SAEB.SAEB_PINGPONG, 0f );
        }

        // The remaining setup runs on the next frame.
        yield return null;


        Game.GC.Instance.BtnTRExit.SetActive( true );
        // This listener is removed only in OnClickedExit.
        Game.GC.Instance.BtnTRExit.GetComponent<Game.Clickable>().Click.AddListener( OnClickedExit );



        // Visibility follows artifactshown, not artifactbought, so bought but unrevealed artifacts
        // stay hidden for phase 60 to reveal.
        for( int i = 0; i < srArtifacts.Length; i++ )
        {
            if( Game.GC.Instance.artifactshown[i] )
            {
                srArtifacts[i].gameObject.SetActive( true );
            }
            else
            {
                srArtifacts[i].gameObject.SetActive( false );
            }
        }


        // The bubble artifact is always active but transparent until it has been revealed.
        fFBArtifact.gameObject.SetActive( true );
        fFBArtifact.SetTransparent();
        if( Game.GC.Instance.fbartifactshown == true )
        {
            fFBArtifact.SetOpaque();
        }

        // Components are cached before the panel is deactivated; ShowPurchaseInfo reactivates it.
        mPurchaseInfo = goPurchaseInfo.GetComponent<Mover>();
        fPurchaseInfo = goPurchaseInfo.GetComponent<Fader>();
        sPurchaseInfo = goPurchaseInfo.GetComponent<Scaler>();
        goPurchaseInfo.SetActive( false );

        fbbubble.CB_OnHide += OnFBBubbleHide;
        fbbubble.gameObject.SetActive( false );

        // Removed again only in phase 51.
        Game.GC.Instance.CB_FBLoggedIn += OnFBLoggedIn;

        Game.GC.Instance.UnDimGame( 0.3f );
        // Tutorial and reveal wait until the scene has finished undimming.
        while( Game.GC.Instance.faderDimGame.fading )
        {
            yield return null;
        }

        if( Game.TutorialController.Instance.IsStageDone( Game.TutorialController.TUTSTAGE.TS_AUCTIONBUTTON ) == false )
        {
            yield return new UnityEngine.WaitForSeconds( 0.5f );
            Game.TutorialController.Instance.Show( Game.TutorialController.TUTSTAGE.TS_AUCTIONBUTTON );
            // The tutorial stage is completed on the first press after it appears.
            while( Game.GC.Instance.lmbpressed == false )
            {
                yield return null;
            }
            Game.TutorialController.Instance.StageCompleted();
        }

        // Hands control to Update: a 0.2 s pause, then the reveal loop.
        gptimer = 0.2f;
        phase = 59;
    }

    void Update()
    {
        if( phase == 0 )
        {
        }
        else if( phase == 10 )
        {
            ShowPurchaseInfo( artind );
            phase = 20;
        }
        else if( phase == 20 )
        {
            // Once scale-in ends, the UI is released and phase becomes 21, which rests until the
            // panel is clicked.
            if( sPurchaseInfo.scaling == false )
            {
                Game.Actions.BlockUI( false );
                ++phase;
            }
        }
        else if( phase == 25 )
        {
            // Once scale-out ends, the panel is hidden, the flag is cleared and the screen returns
            // to idle.
            if( sPurchaseInfo.scaling == false )
            {
                goPurchaseInfo.SetActive( false );
                Game.Actions.BlockUI( false );
                showingpurchaseinfo = false;
                phase = 0;
            }
        }
        else if( phase == 30 )
        {
            if( Game.GC.Instance.faderDimGame.fading == false )
            {
                ++phase;
            }
        }
        else if( phase == 31 )
        {
            // ASCREEN is moved off the indestructible anchor before the scene load, and phase -1
            // stops further steps.
            ASCREEN.SetParent( Game.GC.Instance.GetADestroy() );
            Game.GC.Instance.BtnTRExit.SetActive( false );
            Game.GC.Instance.LoadScene( "Auction" );
            phase = -1;
        }
        else if( phase == 50 )
        {
            if( Game.GC.Instance.faderDimGame.fading == false )
            {
                ++phase;
            }
        }
        else if( phase == 51 )
        {
            Game.GC.Instance.CB_FBLoggedIn -= OnFBLoggedIn;

            ASCREEN.SetParent( Game.GC.Instance.GetADestroy() );
            Game.Actions.BlockUI( false );
            Game.GC.Instance.BtnTRExit.SetActive( false );
            Game.GC.Instance.LoadScene( "Map" );
            phase = -1;
        }
        else if( phase == 59 )
        {
            // Counts down with Game.GC.dt; gptimer is shared by phases 59 and 62.
            gptimer -= Game.GC.dt;
            if( gptimer <= 0f )
            {
                ++phase;
            }
        }
        else if( phase == 60 ) // try to unlock artifacts
        {

            // Reveals at most one artifact per pass, the lowest bought index not yet shown. Phases
            // 61 and 62 wait for its fade plus 0.1 s before coming back here, so artifacts 2 and 5
            // would appear in that order, one after the other.
            for( int i = 0; i < srArtifacts.Length; i++ )
            {
                if( Game.GC.Instance.artifactbought[i] == true )
                {
                    if( Game.GC.Instance.artifactshown[i] == false )
                    {
                        curfader = srArtifacts[i].GetComponent<Fader>();
                        srArtifacts[i].gameObject.SetActive( true );
                        curfader.SetTransparent();
                        curfader.FadeIn( 0.7f, Fader.FadeMode.FM_LINEAR, Game.SAEB.SAEB_STOP, 0.2f );
                        UnityEngine.ParticleSystem.EmissionModule emission = fxtsTrails[i].psTrail.emission;
                        // A high emission rate while the trail runs, on a copy of the module
                        // struct that writes through to the particle system.
                        emission.rateOverTime = 1000f;
                        fxtsTrails[i].Go();
                        Game.GC.Instance.artifactshown[i] = true;
                        // Saved right after each reveal, so a revealed artifact is not revealed
                        // again on the next visit.
                        Game.GC.Instance.SaveGame();
                        Game.GC.Instance.SfxPlay( Game.SND.SFX_CHIME );
                        ++phase;
                        return;
                    }
                }
            }

            if( Game.GC.Instance.fbartifactbought == true && Game.GC.Instance.fbartifactshown == false )
            {
                curfader = fFBArtifact;
                curfader.SetTransparent();
                curfader.FadeIn( 0.7f, Fader.FadeMode.FM_LINEAR, Game.SAEB.SAEB_STOP, 0.2f );
                // Trail slot 12 belongs to the bubble artifact.
                UnityEngine.ParticleSystem.EmissionModule fbemission = fxtsTrails[12].psTrail.emission;
                fbemission.rateOverTime = 1000f;
                fxtsTrails[12].Go();
                Game.GC.Instance.fbartifactshown = true;
                Game.GC.Instance.SaveGame();
                Game.GC.Instance.SfxPlay( Game.SND.SFX_CHIME );
                ++phase;
                return;
            }

            // Reached only when nothing is left to reveal; this ends the block started in Awake or
            // by OnFBLoggedIn.
            Game.Actions.BlockUI( false );
            phase = 0;
        }
        else if( phase == 61 )
        {
            if( curfader.fading == false )
            {
                gptimer = 0.1f;
                ++phase;
            }
        }
        else if( phase == 62 )
        {
            gptimer -= Game.GC.dt;
            if( gptimer <= 0f )
            {
                phase = 60;
            }
        }
        else if( phase == 70 )
        {
            // Waits until phase 25 clears the panel flag, then resumes the reveal path after 0.5
            // s.
            if( showingpurchaseinfo == false )
            {
                gptimer = 0.5f;
                phase = 59;
            }
        }
    }

    // PURCHASE INFO ------------------------------------------------------------------

    void ShowPurchaseInfo( int art )
    {
        // Term example: art 3 gives "Auction/PurchaseInfo03" and art 12 gives
        // "Auction/PurchaseInfo12".
        Game.GC.Instance.Track_metagame_read( Game.GC.Instance.ARTIFACTNAME[art] );

        goPurchaseInfo.SetActive( true );
        artind = art;
        locPurchaseInfo.Term = "Auction/PurchaseInfo" + artind.ToString( "d2" );
        UnityEngine.Vector3 pos = UnityEngine.Vector3.zero;


        // The panel starts at the sprite's visual center so that it appears to grow out of the
        // clicked artifact.
        if( art == 12 ) // fb artifact
        {
            pos = ( fFBArtifact.transform.localPosition
                + fFBArtifact.GetComponent<UnityEngine.SpriteRenderer>().sprite.bounds.center );
        }
        else
        {
            pos = ( srArtifacts[artind].transform.localPosition
            + srArtifacts[artind].sprite.bounds.center );
        }

        Game.GC.Instance.DimLoc( pimovedur );

        // Moves from the artifact to PurchaseInfoPos while fading and scaling in.
        mPurchaseInfo.Move( pos, PurchaseInfoPos, pimovedur, Mover.MoveMode.MM_LINEAR, Game.SAEB.SAEB_STOP, 0f, true );
        fPurchaseInfo.FadeIn( pimovedur, Fader.FadeMode.FM_LINEAR, Game.SAEB.SAEB_STOP, 0f );
        sPurchaseInfo.ScaleIn( piscaledur, Scaler.ScaleMode.SM_LINEAR, Game.SAEB.SAEB_STOP, 0f, 0.1f );
        // SAEB_DEACTIVATE removes both buttons once they fade, so they cannot be pressed under the
        // panel.
        Game.GC.Instance.BtnTRExit.GetComponent<Fader>().FadeOut( pimovedur, Fader.FadeMode.FM_LINEAR, Game.SAEB.SAEB_DEACTIVATE, 0f );
        fBtnAuction.FadeOut( pimovedur, Fader.FadeMode.FM_LINEAR, Game.SAEB.SAEB_DEACTIVATE, 0f );
        // Cleared only in phase 25, after the scale-out has finished.
        showingpurchaseinfo = true;
    }
    void HidePurchaseInfo()
    {
        UnityEngine.Vector3 pos = UnityEngine.Vector3.zero;

        // Uses the stored artind so the panel shrinks back into the same artifact it opened from.
        if( artind == 12 ) // fb artifact
        {
            pos = ( fFBArtifact.transform.localPosition
                + fFBArtifact.GetComponent<UnityEngine.SpriteRenderer>().sprite.bounds.center );
        }
        else
        {
            pos = ( srArtifacts[artind].transform.localPosition
            + srArtifacts[artind].sprite.bounds.center );
        }

        Game.GC.Instance.UnDimLoc( pimovedur );
        mPurchaseInfo.MoveTo( pos, pimovedur, Mover.MoveMode.MM_LINEAR, Game.SAEB.SAEB_STOP, 0f, true );
        fPurchaseInfo.FadeOut( pimovedur, Fader.FadeMode.FM_LINEAR, Game.SAEB.SAEB_STOP, 0f );
        sPurchaseInfo.ScaleOut( piscaledur, Scaler.ScaleMode.SM_LINEAR, Game.SAEB.SAEB_STOP, 0f, 0.1f );
        // Buttons are faded back in with SAEB_STOP, so they stay active.
        Game.GC.Instance.BtnTRExit.GetComponent<Fader>().FadeIn( pimovedur, Fader.FadeMode.FM_LINEAR, Game.SAEB.SAEB_STOP, 0f );
        fBtnAuction.FadeIn( pimovedur, Fader.FadeMode.FM_LINEAR, Game.SAEB.SAEB_STOP, 0f );
    }

    // ON CLICKS ------------------------------------------------------------------------

    public void OnClickedArtifact( int art )
    {

        // Ignored while the panel or the bubble is open.
        if( showingpurchaseinfo == false && showingfbbubble == false )
        {
            Game.GC.Instance.SfxPlay( Game.SND.SFX_CLICK );

            if( art == 12 )
            {
                // An unrevealed bubble artifact opens the login bubble instead of purchase info.
                // Phase -1 parks Update until the login callback or another click sets a new
                // phase.
                if( Game.GC.Instance.fbartifactshown == false )
                {
                    Game.GC.Instance.DimLoc( 0.3f );
                    Game.GC.Instance.BtnTRExit.GetComponent<Fader>().FadeOut( 0.5f, Fader.FadeMode.FM_LINEAR, Game.SAEB.SAEB_DEACTIVATE, 0f );
                    fBtnAuction.FadeOut( 0.5f, Fader.FadeMode.FM_LINEAR, Game.SAEB.SAEB_DEACTIVATE, 0f );
                    fbbubble.gameObject.SetActive( true );
                    fbbubble.Show( "privatecollection" );
                    showingfbbubble = true;
                    phase = -1;
                    return;
                }
            }

            Game.Actions.BlockUI( true );
            // ShowPurchaseInfo starts the animations, and phase 20 waits for them before
            // unblocking.
            ShowPurchaseInfo( art );
            phase = 20;
        }
    }

    public void OnClickedPurchaseInfo()
    {
        // Ignored while blockUI is set, so a panel still animating cannot be closed.
        if( Game.GC.Instance.blockUI == false )
        {
            Game.GC.Instance.SfxPlay( Game.SND.SFX_CLICK );
            Game.Actions.BlockUI( true );
            HidePurchaseInfo();
            phase = 25;
        }
    }

    public void OnClickedAuction()
    {
        if( showingfbbubble == false )
        {
            Game.GC.Instance.SfxPlay( Game.SND.SFX_CLICK );
            Game.Actions.BlockUI( true );
            Game.GC.Instance.DimGame( 0.3f );
            // Phase 30 waits for the dim, then 31 loads Auction.
            phase = 30;
        }
    }

    public void OnClickedExit()
    {
        if( showingfbbubble == false )
        {
            Game.GC.Instance.SfxPlay( Game.SND.SFX_CLICK );
            Game.Actions.BlockUI( true );
            // Removed so that repeated presses cannot start the exit again.
            Game.GC.Instance.BtnTRExit.GetComponent<Game.Clickable>().Click.RemoveListener( OnClickedExit );
            Game.GC.Instance.DimGame( 0.3f );
            phase = 50;
        }
    }

    /// <summary>
    /// Restores the dimmed screen and buttons but leaves phase as it is.
    /// </summary>
    public void OnFBBubbleHide()
    {
        Game.GC.Instance.UnDimLoc( 0.3f );
        Game.GC.Instance.BtnTRExit.GetComponent<Fader>().FadeIn( 0.5f, Fader.FadeMode.FM_LINEAR, Game.SAEB.SAEB_STOP, 0f );
        fBtnAuction.FadeIn( 0.5f, Fader.FadeMode.FM_LINEAR, Game.SAEB.SAEB_STOP, 0f );
        showingfbbubble = false;
    }

    public void OnFBLoggedIn()
    {
        // Acts only while the bubble artifact is still unrevealed; phase 60 reveals it only if
        // fbartifactbought is set by then.
        if( Game.GC.Instance.fbartifactshown == false )
        {
            if( showingfbbubble == true )
            {
                fbbubble.Hide();

            }
            else
            if( showingpurchaseinfo == true )
            {
                // With the panel open, phase 70 defers the reveal until the panel closes.
                phase = 70;
                return;
            }
            Game.Actions.BlockUI( true );
            // Starts the reveal loop after a 1 s pause, with the UI blocked until it finishes.
            gptimer = 1.0f;
            phase = 59;
        }
    }
}
