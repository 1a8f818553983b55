/*
 * Fades the alpha of a set of GameObjects. SetupArrays classes each object once as TextMeshPro
 * text, DKSlicedSprite, particle system, mesh or sprite, checked in that order on the object
 * itself. A Fade call records the start and end alpha, duration, curve and an SAEB end behaviour,
 * and it reactivates every listed object. LateUpdate then advances time by GC.dt and writes the
 * interpolated alpha each frame. At the end, the SAEB value decides whether to stop, disable a
 * renderer, deactivate this GameObject, or fade back. Callers that replace objs must call
 * SetupArrays before the next fade.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using Game;

public class Fader : MonoBehaviour
{
  public enum FadeMode
  {
    FM_LINEAR,
    FM_SMOOTHSTEP
  };

  /// <summary>
  /// Objects to fade. If this is empty at Awake or at the first Fade, Setup uses this GameObject
  /// alone.
  /// </summary>
  public GameObject[] objs;

  FCMODE[] FCMODEs;
  SpriteRenderer[] SRs;
  DKSlicedSprite[] SSs;
  TMPro.TextMeshPro[] TMPTs;
  ParticleSystem[] PSs;
  MeshRenderer[] MRs;

  /// <summary>
  /// Owners poll this to see whether a fade has finished. It is cleared when a fade ends without
  /// chaining another.
  /// </summary>
  public bool fading;
  float sAlpha;
  float eAlpha = 1f;
  float duration;
  float time;
  /// <summary>
  /// Time left before a delayed fade starts, counted down while phase is 10.
  /// </summary>
  float gptimer;

  Color[] curColors;
  float curAlpha;

  FadeMode mode;
  Game.SAEB saeb;

  /// <summary>
  /// -1 means idle, 0 means fading, and 10 means waiting out a delay.
  /// </summary>
  int phase = -1;

  int numobjs;
  bool setup;

  void Awake()
  {
    Setup();
  }

  void LateUpdate()
  {
    if (phase == -1)
      return;

    if (phase == 0) {
      time += GC.dt;
      if (time >= duration) {
        SetAlphas(eAlpha);
        // SAEB_DISABLE turns off the Renderer on this component's own GameObject, not those of the
        // listed objects.
        if (saeb == SAEB.SAEB_DISABLE) {
          GetComponent<Renderer>().enabled = false;
          fading = false;
          phase = -1;
        } else if (saeb == SAEB.SAEB_DEACTIVATE) {
          gameObject.SetActive(false);
          fading = false;
          phase = -1;
        } else if (saeb == SAEB.SAEB_PINGPONG) {
          // PINGPONG swaps the start and end alpha and restarts with the same SAEB, so it loops
          // until stopped. PINGPONG1 makes one return trip and then disables the renderer.
          // PINGPONG1STAY makes one return trip and then stops.
          Fade(eAlpha, sAlpha, duration, mode, SAEB.SAEB_PINGPONG);
        } else if (saeb == SAEB.SAEB_PINGPONG1) {
          Fade(eAlpha, sAlpha, duration, mode, SAEB.SAEB_DISABLE);
        } else if (saeb == SAEB.SAEB_PINGPONG1STAY) {
          Fade(eAlpha, sAlpha, duration, mode, SAEB.SAEB_STOP);
        } else {
          fading = false;
          phase = -1;
        }
      } else {
        // Example: a fade from 0 to 1 over 0.2, with time at 0.05, gives t = 0.25. Linear alpha is
        // then 0.25, and smoothstep gives 3t² − 2t³ = 0.15625.
        if (mode == FadeMode.FM_LINEAR)
          curAlpha = Mathf.Lerp(sAlpha, eAlpha, (time/duration));
        else if (mode == FadeMode.FM_SMOOTHSTEP)
          curAlpha = Mathf.SmoothStep(sAlpha, eAlpha, (time/duration));

        SetAlphas(curAlpha);
      }
    } else if (phase == 10) {
      gptimer -= GC.dt;
      if (gptimer <= 0f) {
        phase = 0;
      }
    }
  }

  public void Fade(float sa, float ea, float dur, FadeMode fm, SAEB saeb, float delay = 0f)
  {
    // Lazy setup covers a Fade that is called before Awake has run, for example while this object
    // is still inactive.
    if (!setup)
      Setup();

    sAlpha = sa;
    eAlpha = ea;
    duration = dur;
    mode = fm;
    this.saeb = saeb;
    time = 0f;

    for (int i = 0; i < numobjs; i++) {
      // Every listed object is activated and its Renderer is enabled, so a new fade restores
      // anything an earlier fade deactivated or disabled. Each listed object therefore needs a
      // Renderer.
      objs[i].SetActive(true);
      objs[i].GetComponent<Renderer>().enabled = true;
    }
    // The start alpha is applied at once, even during a delay, so the objects do not show their
    // old alpha while waiting.
    SetAlphas(sa);

    if (delay > 0f) {
      gptimer = delay;
      phase = 10;
    } else {
      phase = 0;
    }

    fading = true;
  }

  /// <summary>
  /// Snaps every object to the current fade's end alpha, so stopping mid-fade lands on the target
  /// value.
  /// </summary>
  public void StopFade()
  {
    SetAlphas(eAlpha);
    fading = false;
    phase = -1;
  }

  public void FadeIn(float dur = CONSTS.THEFADEDUR, FadeMode fm = FadeMode.FM_LINEAR, SAEB saeb = SAEB.SAEB_STOP, float delay = 0f)
  {
    Fade(0f, 1f, dur, fm, saeb, delay);
  }

  public void FadeInFromCurrent(float dur, FadeMode fm, SAEB saeb, float delay = 0f)
  {
    // curAlpha holds the last alpha written to all objects, including the end alpha written on a
    // fade's final frame.
    Fade(curAlpha, 1f, dur, fm, saeb, delay);
  }

  public void FadeOut(float dur, FadeMode fm = FadeMode.FM_LINEAR, SAEB saeb = SAEB.SAEB_STOP, float delay = 0f)
  {
    Fade(1f, 0f, dur, fm, saeb, delay);
  }

  public void FadeOutFromCurrent(float dur, FadeMode fm, SAEB saeb, float delay = 0f)
  {
    Fade(curAlpha, 0f, dur, fm, saeb, delay);
  }

  public void FadeTo(float ea, float dur, FadeMode fm = FadeMode.FM_LINEAR, SAEB saeb = SAEB.SAEB_STOP, float delay = 0f)
  {
    // Starts from the alpha of the first object and applies it to all of them.
    Fade(GetColor(0).a, ea, dur, fm, saeb, delay);
  }

  public Color GetColor(int ind)
  {
    // Renderer.material gives that renderer its own material instance, so tinting _TintColor does
    // not change other objects that share the material.
    if (FCMODEs[ind] == FCMODE.FCMODE_SLICEDSPRITE)
      return objs[ind].GetComponent<Renderer>().material.GetColor("_TintColor");
    else if (FCMODEs[ind] == FCMODE.FCMODE_TMPT)
      return TMPTs[ind].color;
    else if (FCMODEs[ind] == FCMODE.FCMODE_PS)
      return PSs[ind].main.startColor.color;
    else if (FCMODEs[ind] == FCMODE.FCMODE_MESH)
      return MRs[ind].material.color;
    else
      return SRs[ind].color;
  }

  void SetColor(int ind, Color col)
  {
    if (FCMODEs[ind] == FCMODE.FCMODE_SLICEDSPRITE)
      objs[ind].GetComponent<Renderer>().material.SetColor("_TintColor", col);
    else if (FCMODEs[ind] == FCMODE.FCMODE_TMPT)
      TMPTs[ind].color = col;
    else if (FCMODEs[ind] == FCMODE.FCMODE_PS) {
      // MainModule is a struct handle, yet assigning through the copy still writes to the particle
      // system. Only particles emitted afterwards take the new colour.
      ParticleSystem.MainModule main = PSs[ind].main;
      main.startColor = col;
    } else if (FCMODEs[ind] == FCMODE.FCMODE_MESH)
      MRs[ind].material.color = col;
    else
      SRs[ind].color = col;
  }

  public void SetColors(Color col)
  {
    for (int i = 0; i < numobjs; i++) {
      SetColor(i, col);
    }
  }

  void SetAlpha(int ind, float alpha)
  {
    // Reading and then writing the whole colour keeps each object's RGB and changes only its
    // alpha.
    Color col = GetColor(ind);
    col.a = alpha;
    SetColor(ind, col);
  }

  public void SetAlphas(float alpha)
  {
    curAlpha = alpha;
    for (int i = 0; i < numobjs; i++) {
      SetAlpha(i, alpha);
    }
  }

  public void SetTransparent()
  {
    StopFade();
    SetAlphas(0f);
  }

  public void SetOpaque()
  {
    StopFade();
    SetAlphas(1f);
  }

  /// <summary>
  /// Unity also calls a method named Reset in the editor when the component is added or reset from
  /// the Inspector.
  /// </summary>
  public void Reset()
  {
    StopFade();
    SetOpaque();
  }

  TextMeshPro GetTMPT(GameObject go)
  {
    // GetComponentsInChildren also returns components on inactive children. The loop keeps only
    // the component on go itself, so children never count.
    TextMeshPro[] TMPTs = go.GetComponentsInChildren<TextMeshPro>(true);
    for (int i = 0; i < TMPTs.Length; i++) {
      if (TMPTs[i].gameObject == go)
        return TMPTs[i];
    }
    return null;
  }

  DKSlicedSprite GetSS(GameObject go)
  {
    DKSlicedSprite[] SS = go.GetComponentsInChildren<DKSlicedSprite>(true);
    for (int i = 0; i < SS.Length; i++) {
      if (SS[i].gameObject == go)
        return SS[i];
    }
    return null;
  }

  ParticleSystem GetPS(GameObject go)
  {
    ParticleSystem[] PS = go.GetComponentsInChildren<ParticleSystem>(true);
    for (int i = 0; i < PS.Length; i++) {
      if (PS[i].gameObject == go)
        return PS[i];
    }
    return null;
  }

  MeshRenderer GetMR(GameObject go)
  {
    MeshRenderer[] MR = go.GetComponentsInChildren<MeshRenderer>(true);
    for (int i = 0; i < MR.Length; i++) {
      if (MR[i].gameObject == go)
        return MR[i];
    }
    return null;
  }

  SpriteRenderer GetSR(GameObject go)
  {
    SpriteRenderer[] SR = go.GetComponentsInChildren<SpriteRenderer>(true);
    for (int i = 0; i < SR.Length; i++) {
      if (SR[i].gameObject == go)
        return SR[i];
    }
    return null;
  }

  void Setup()
  {
    if (objs == null || objs.Length == 0) {
      objs = new GameObject[1];
      objs[0] = gameObject;
    }
    SetupArrays();
  }

  public void SetupArrays()
  {
    // Every array is rebuilt here, and numobjs bounds all the loops, so a changed objs takes
    // effect only after this runs.
    numobjs = objs.Length;
    FCMODEs = new FCMODE[numobjs];
    curColors = new Color[numobjs];
    SRs = new SpriteRenderer[numobjs];
    SSs = new DKSlicedSprite[numobjs];
    TMPTs = new TMPro.TextMeshPro[numobjs];
    PSs = new ParticleSystem[numobjs];
    MRs = new MeshRenderer[numobjs];

    // TextMeshPro is tested before MeshRenderer because a TextMeshPro object also carries a
    // MeshRenderer and would otherwise be faded as a plain mesh.
    for (int i = 0; i < numobjs; i++) {
      TextMeshPro TMPT = GetTMPT(objs[i]);
      if (TMPT != null) {
        FCMODEs[i] = FCMODE.FCMODE_TMPT;
        TMPTs[i] = TMPT;
        curColors[i] = GetColor(i);
      } else {
        DKSlicedSprite dSS = GetSS(objs[i]);
        if (dSS != null) {
          FCMODEs[i] = FCMODE.FCMODE_SLICEDSPRITE;
          SSs[i] = dSS;
          curColors[i] = GetColor(i);
        } else {
          ParticleSystem dPS = GetPS(objs[i]);
          if (dPS != null) {
            FCMODEs[i] = FCMODE.FCMODE_PS;
            PSs[i] = dPS;
            curColors[i] = GetColor(i);
          } else {
            MeshRenderer dMR = GetMR(objs[i]);
            if (dMR != null) {
              FCMODEs[i] = FCMODE.FCMODE_MESH;
              MRs[i] = dMR;
              curColors[i] = GetColor(i);
            } else {
              SpriteRenderer dSR = GetSR(objs[i]);
              if (dSR != null) {
                FCMODEs[i] = FCMODE.FCMODE_SPRITERENDERER;
                SRs[i] = GetSR(objs[i]);
                curColors[i] = GetColor(i);
              }
            }
          }
        }
      }
    }

    setup = true;
  }
}
