/*
 * Runs the auction screen, where the player spends diamonds on artifacts, as a phase-driven state
 * machine that Update advances. Start hides artifacts already bought, hooks up the shared exit
 * button and fades the music in, then unlocks the UI and enters idle phase 0. Click handlers only
 * set the phase. A purchase goes through phases 10 to 12 (gavel, price deducted, save, box fade,
 * "sold" pause) and then 20, which shows the info bubble. Phase 25 closes the bubble, and phase 50
 * fades the audio out and loads the next scene. Each transition blocks the UI on entry and
 * unblocks it when the animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Auction : MonoBehaviour
{
    public SpriteRenderer[] srArtifactBoxes;
    public SpriteRenderer[] srArtifacts;
    public AudioSource AS;

    public SpriteRenderer srAuctioneer;
    public GameObject goSold;
    public Game.SpeechBubble sbSold;
    public TextMeshPro tmptDiamonds;
    public GameObject goPurchaseInfo;
    public I2.Loc.Localize locPurchaseInfo;

    /// <summary>
    /// -1 keeps Update inert until Start has finished its fade-in and set phase 0.
    /// </summary>
    private int phase = -1;
    private float gptimer;										// general purpose timer
    /// <summary>
    /// Index of the artifact being bought or shown. Click handlers set it, and the later phases and
    /// HidePurchaseInfo read it.
    /// </summary>
    private int artind;
    private Fader curfader;
    private float fadedur;
    private float volume;
    /// <summary>
    /// Local position the info bubble travels to, starting from the clicked artifact's centre.
    /// </summary>
    private Vector3 PurchaseInfoPos = new Vector3(1024.0f, -560.0f, -0.5f);
    private float pimovedur = 0.3f;
    private float piscaledur = 0.33f;

    private Mover mPurchaseInfo;									// used to move artifact info bubble onto the screen
    private Fader fPurchaseInfo;									// used to fade artifact info bubble onto the screen
    private Scaler sPurchaseInfo;									// used to scale artifact info bubble onto the screen

    /// <summary>
    /// Set by ShowPurchaseInfo and cleared by HidePurchaseInfo. While it is true, OnClickedArtifact
    /// ignores clicks.
    /// </summary>
    private bool showingpurchaseinfo;

    // Use this for initialization
    void Awake()
    {
        // The UI is blocked from Awake so nothing responds to clicks before Start's setup and
        // fade-in finish.
        Game.Actions.BlockUI(true);
    }
    IEnumerator Start()
    {
        tmptDiamonds.text = Game.GC.Instance.diamondsowned.ToString();					// diamonds owned

        sbSold.Show(false, false);

        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;																	// ingame folder artifact visual repair

        goSold.SetActive(false);

        Game.GC.Instance.BtnTRExit.SetActive(true);
        // OnClickedExit removes this listener again, so the shared button does not keep calling
        // into this scene after leaving it.
        Game.GC.Instance.BtnTRExit.GetComponent<Game.Clickable>().Click.AddListener(OnClickedExit);

        // Bounded by srArtifacts.Length, so artifactbought and srArtifactBoxes need at least that
        // many entries. Bought artifacts are deactivated and the rest have their renderers
        // switched on.
        for (int a = 0; a < srArtifacts.Length; a++)
        {
            if (Game.GC.Instance.artifactbought[a])
            {
                srArtifacts[a].gameObject.SetActive(false);
                srArtifactBoxes[a].gameObject.SetActive(false);
            }
            else
            {
                srArtifacts[a].enabled = true;
                srArtifactBoxes[a].enabled = true;
            }
        }

        mPurchaseInfo = goPurchaseInfo.GetComponent<Mover>();							// the component for moving the purchase info onto the screen
        fPurchaseInfo = goPurchaseInfo.GetComponent<Fader>();							// the component for fading the purchase info onto the screen
        sPurchaseInfo = goPurchaseInfo.GetComponent<Scaler>();							// the component for scaling the purchase info onto the screen
        // The bubble stays inactive until ShowPurchaseInfo activates it.
        goPurchaseInfo.SetActive(false);

        fadedur = 0.8f;
        volume = 0;
        Game.GC.Instance.UnDimGame(fadedur);
        // Linear volume ramp over fadedur. For example, at dt 0.016 with 0.8 s it adds 0.02 per
        // frame, about 50 frames. The clamp keeps AS.volume at 1 or below.
        while (volume < 1.0f)
        {
            yield return null;
            volume += Game.GC.dt / fadedur;
            if (volume > 1.0f) volume = 1.0f;
            AS.volume = volume;
        }

        // Clicks become possible only after the music has reached full volume.
        Game.Actions.BlockUI(false);
        phase = 0;
    }

    // Update is called once per frame
    void Update()
    {

        // Idle state: every sequence starts from a click handler setting a different phase.
        if (phase == 0)
        {
        }
        else if (phase == 10)						// artifact selected to buy, bought
        {
            // Phase 10 runs for exactly one frame per purchase and then advances to 11.
            AS.Stop();
            Game.GC.Instance.SfxPlay(Game.SND.SFX_AUCTION_GAVEL, false, 1.0f, true);
            // OnClickedArtifact sets phase 10 only when diamondsowned is at least this price, so
            // the deduction follows that check.
            Game.GC.Instance.diamondsowned -= Game.GC.Instance.ARTIFACTPRICE[artind];
            tmptDiamonds.text = Game.GC.Instance.diamondsowned.ToString();					// diamonds owned
            Game.GC.Instance.artifactbought[artind] = true;
            // Saved after both the deduction and the bought flag change, so the two are stored
            // together.
            Game.GC.Instance.SaveGame();
            Game.GC.Instance.Track_metagame_purchase(Game.GC.Instance.ARTIFACTNAME[artind]);
            bool bought12 = true;
            // Checks exactly the first 12 flags for the achievement, independent of
            // srArtifacts.Length.
            for (int a = 0; a < 12; a++) if (Game.GC.Instance.artifactbought[a] == false) { bought12 = false; break; }
            if (bought12)
            {
                Game.GC.Instance.UnlockAchievement(Game.TROPHIES.TR_PURCHASEALLARTIFACTS);
            }
            srAuctioneer.enabled = false;
            goSold.SetActive(true);
            // The box's Fader is kept so phase 11 can wait for its 0.5 s fade to end.
            curfader = srArtifactBoxes[artind].GetComponent<Fader>();
            curfader.FadeOut(0.5f, Fader.FadeMode.FM_LINEAR, Game.SAEB.SAEB_DEACTIVATE);
            phase++;
        }
        else if (phase == 11)
        {
            if (curfader.fading == false)
            {
                // After the fade, the "sold" graphic stays up for 1 s before the info bubble
                // appears.
                gptimer = 1.0f;
                phase++;
            }
        }
        else if (phase == 12)
        {
            gptimer -= Game.GC.dt;
            if (gptimer <= 0)
            {
                goSold.SetActive(false);
                srAuctioneer.enabled = true;
                AS.Play();
                // The UI stays blocked here; phase 20 unblocks it once the bubble's scale-in ends.
                ShowPurchaseInfo(artind);
                phase = 20;
            }
        }
        else if (phase == 20)
        {
            // Phase 21 has no branch, so after the UI unlocks the bubble stays up until
            // OnClickedPurchaseInfo sets phase 25.
            if (sPurchaseInfo.scaling == false)
            {
                Game.Actions.BlockUI(false);
                phase++;
            }
        }
        else if (phase == 25)		// exit artifact info
        {
            // The bubble is deactivated only after its scale-out completes, so the shrink
            // animation stays visible.
            if (sPurchaseInfo.scaling == false)
            {
                goPurchaseInfo.SetActive(false);
                Game.Actions.BlockUI(false);
                phase = 0;
            }
        }
        else if (phase == 50)
        {
            // Mirrors Start's ramp, falling from the current volume to 0 over fadedur. The clamp
            // makes the exact equality check below reachable.
            volume -= Game.GC.dt / fadedur;
            if (volume < 0.0f) volume = 0.0f;
            AS.volume = volume;
            if (volume == 0.0f)
            {
                Game.GC.Instance.BtnTRExit.SetActive(false);
                Game.GC.Instance.LoadScene("PrivateCollection");
                // -1 stops Update from requesting the scene load again on later frames.
                phase = -1;
            }
        }
    }

    /// <summary>
    /// Builds the localization term from a two-digit index (art 3 gives "Auction/PurchaseInfo03").
    /// It then flies the bubble from the artifact's sprite centre to PurchaseInfoPos, fading and
    /// scaling it in, dims the scene and fades the exit button out.
    /// </summary>
    private void ShowPurchaseInfo(int art)
    {
        goPurchaseInfo.SetActive(true);
        artind = art;
        locPurchaseInfo.Term = "Auction/PurchaseInfo" + artind.ToString("d2");
        Vector3 artiini = srArtifacts[artind].transform.localPosition + srArtifacts[artind].sprite.bounds.center;
        Game.GC.Instance.DimLoc(pimovedur);
        mPurchaseInfo.Move(artiini, PurchaseInfoPos, pimovedur, Mover.MoveMode.MM_LINEAR, Game.SAEB.SAEB_STOP);
        fPurchaseInfo.FadeIn(pimovedur);
        sPurchaseInfo.ScaleIn(piscaledur, Scaler.ScaleMode.SM_LINEAR, Game.SAEB.SAEB_STOP, 0f, 0.1f);
        Game.GC.Instance.BtnTRExit.GetComponent<Fader>().FadeOut(pimovedur, Fader.FadeMode.FM_LINEAR, Game.SAEB.SAEB_DEACTIVATE);
        showingpurchaseinfo = true;
    }
    /// <summary>
    /// Reverses ShowPurchaseInfo, moving the bubble from wherever it is back to the same artifact
    /// centre. It does not deactivate the bubble; phase 25 does that when scaling ends.
    /// </summary>
    private void HidePurchaseInfo()
    {
        Vector3 artiini = srArtifacts[artind].transform.localPosition + srArtifacts[artind].sprite.bounds.center;
        Game.GC.Instance.UnDimLoc(pimovedur);
        mPurchaseInfo.MoveTo(artiini, pimovedur, Mover.MoveMode.MM_LINEAR, Game.SAEB.SAEB_STOP);
        fPurchaseInfo.FadeOut(pimovedur, Fader.FadeMode.FM_LINEAR, Game.SAEB.SAEB_STOP);
        sPurchaseInfo.ScaleOut(piscaledur, Scaler.ScaleMode.SM_LINEAR, Game.SAEB.SAEB_STOP, 0f, 0.1f);
        Game.GC.Instance.BtnTRExit.GetComponent<Fader>().FadeIn(pimovedur);
        showingpurchaseinfo = false;
    }

    public void OnClickedArtifact(int art)
    {
        // Clicks are ignored while the UI is blocked or a bubble is open.
        if (Game.GC.Instance.blockUI == false && showingpurchaseinfo == false)
        {
            if (Game.GC.Instance.artifactbought[art] == false)				// OFFER TO BUY
            {
                // If an unbought artifact is unaffordable, the click does nothing.
                if (Game.GC.Instance.diamondsowned >= Game.GC.Instance.ARTIFACTPRICE[art])		// can purchase
                {
                    Game.Actions.BlockUI(true);
                    artind = art;
                    phase = 10;
                }
            }
            else															// SHOW INFO
            {
                // An artifact that is already bought skips the purchase phases and opens its info
                // bubble directly.
                Game.Actions.BlockUI(true);
                ShowPurchaseInfo(art);
                phase = 20;
            }
        }
    }
    public void OnClickedPurchaseInfo()
    {
        if (Game.GC.Instance.blockUI == false)
        {
            Game.Actions.BlockUI(true);
            HidePurchaseInfo();
            phase = 25;
        }
    }
    public void OnClickedExit()
    {
        if (Game.GC.Instance.blockUI == false)
        {
            Game.Actions.BlockUI(true);
            Game.GC.Instance.BtnTRExit.GetComponent<Game.Clickable>().Click.RemoveListener(OnClickedExit);
            // Reset because phase 50 divides by fadedur for the fade-out.
            fadedur = 0.8f;
            Game.GC.Instance.DimGame(fadedur);
            phase = 50;
        }
    }

}//class
