/*
 * Runs a speech bubble that asks the player to log in. Show fades in the prompt text and the login
 * button. OnClickBtnFB swaps them for a spinning busy indicator and starts the login through
 * GC.Instance. OnFBCancelLogin then replaces the spinner with a failure message. Each state
 * rebuilds the Fader's object list, so later fades touch only the pieces that are visible. Hide
 * fades the listed pieces out and sets phase 10, and Update waits for that fade to finish before
 * it calls CB_OnHide.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;


namespace Game
{
public class FBBubble : MonoBehaviour
{
  public delegate void OnHide();

  public enum TBANCHOR
  {
    TBA_LEFT,
    TBA_TOP,
    TBA_RIGHT,
    TBA_BOTTOM
  };

  public TMPro.TextMeshPro tmptText;
  public TextMeshPro tmptFBLoginFail;
  public GameObject goBubbleBG;
  public GameObject goBtnFBLogin;
  public GameObject goBtnFBLoginOutline;
  public GameObject goBtnFBLoginText;
  public GameObject goBtnClose;
  public Fader fader;
  public Scaler scaler;
  public Rotator rBusy;
  public OnHide CB_OnHide;
  string FBFrom;
  public float fadedur = 0.2f;

  /// <summary>
  /// -1 means idle. 10 means a hide fade is running and CB_OnHide has not been called yet.
  /// </summary>
  public int phase = -1;

  void Awake() { }

  // Start is called before the first frame update
  void Start()
  {
    tmptFBLoginFail.gameObject.SetActive(false);
  }

  // Update is called once per frame
  void Update()
  {
    // Phase is reset before the callback, so CB_OnHide fires once for each Hide.
    if (phase == 10 && !fader.fading) {
      phase = -1;
      if (CB_OnHide != null)
        CB_OnHide();
    }
  }

  public void Show(string fbfrom)
  {
    FBFrom = fbfrom;

    tmptFBLoginFail.gameObject.SetActive(false);
    rBusy.gameObject.SetActive(false);
    tmptText.gameObject.SetActive(true);
    goBtnFBLogin.gameObject.SetActive(true);

    List<GameObject> objs = new List<GameObject>();
    objs.Add(goBubbleBG);
    objs.Add(tmptText.gameObject);
    objs.Add(goBtnFBLogin);
    objs.Add(goBtnFBLoginOutline);
    objs.Add(goBtnFBLoginText);
    objs.Add(goBtnClose);
    fader.objs = objs.ToArray();
    fader.SetupArrays();

    fader.FadeIn(fadedur, Fader.FadeMode.FM_LINEAR, Game.SAEB.SAEB_STOP);
  }

  public void Hide()
  {
    // Unsubscribing here stops a later cancel signal from showing the failure state on a closed
    // bubble. Removing a delegate that was never added does nothing.
    GC.Instance.CB_FBCancelLogin -= OnFBCancelLogin;

    fader.StopFade();
    fader.FadeOut(fadedur, Fader.FadeMode.FM_LINEAR, Game.SAEB.SAEB_STOP);
    phase = 10;
  }

  public void OnClickBtnFB()
  {
    // Within this class, only OnFBCancelLogin releases this block.
    Actions.BlockUI(true);

    tmptText.gameObject.SetActive(false);
    goBtnFBLogin.gameObject.SetActive(false);

    rBusy.RotateInf(-200f, 0f);

    GC.Instance.CB_FBCancelLogin += OnFBCancelLogin;
    GC.Instance.logintoshare = false;
    GC.Instance.logintoinvite = false;
    GC.Instance.FB_TryLogin(FBFrom);

    // Hidden pieces are dropped from the fader list because Fader.Fade reactivates every listed
    // object, and Hide would otherwise bring back the text and the button.
    List<GameObject> objs = new List<GameObject>();
    objs.Add(goBubbleBG);
    objs.Add(goBtnClose);
    objs.Add(rBusy.gameObject);
    fader.objs = objs.ToArray();
    fader.SetupArrays();
  }

  public void OnFBCancelLogin()
  {
    rBusy.StopRotating();
    rBusy.gameObject.SetActive(false);

    // Alpha is forced to 1 because an earlier Hide may have faded this message to 0 while it was
    // in the fader list.
    tmptFBLoginFail.gameObject.SetActive(true);
    UnityEngine.Color col = tmptFBLoginFail.color;
    col.a = 1f;
    tmptFBLoginFail.color = col;

    List<GameObject> objs = new List<GameObject>();
    objs.Add(goBubbleBG);
    objs.Add(tmptFBLoginFail.gameObject);
    objs.Add(goBtnClose);
    fader.objs = objs.ToArray();
    fader.SetupArrays();

    GC.Instance.CB_FBCancelLogin -= OnFBCancelLogin;

    Actions.BlockUI(false);
  }

  public void OnClickBtnClose()
  {
    Hide();
  }
}
}
