/*
 * Drives one displayed sprite. It wraps position, scale, colour and rotation setters, and runs
 * five timed channels that Update advances each frame by GC.dt: frame animation, movement,
 * scaling, fading and rotation. Each channel's start method stores start, end, duration and a
 * per-unit-time rate, then raises its flag. Update steps the value and, once elapsed time reaches
 * the duration, snaps to the end and applies the channel's SAEB end mode. Move, scale and fade can
 * instead run a queue of MSFWP legs, each leg starting from the current value. Sprite changes go
 * through SetSprite, which moves the SM.SprRefCnt count from the old name to the new one.
 */
using Game;
using UnityEngine;
using System.Collections.Generic;

public class DKSprite : MonoBehaviour
{

    /// <summary>
    /// Set by SetSprite from the chosen definition's rcFrame width; m_Height below is set the same
    /// way from its height.
    /// </summary>
    public float m_Width;
    public float m_Height;
    /// <summary>
    /// Multiplied per axis with m_Scale in UpdateScale, so either one can change without losing the
    /// other.
    /// </summary>
    public Vector3 m_MasterScale;
    /// <summary>
    /// Channel-controlled scale. The scale tween writes here, and the rendered scale is this times
    /// m_MasterScale.
    /// </summary>
    public Vector3 m_Scale;
    public Color m_Color;
    public float m_Rotation;
    /// <summary>
    /// These five flags are polled by Update; each channel runs only while its flag is true, and
    /// the Stop methods and end modes clear them.
    /// </summary>
    public bool m_Animating;
    public bool m_Moving;
    public bool m_Fading;
    public bool m_Scaling;
    public bool m_Rotating;
    public SpriteRenderer m_SR;
    public Album m_Album;
    public string m_SpriteName;
    public string m_TexName;
    public Vector2 m_Pivot;
    /// <summary>
    /// Key into SM.SprRefCnt and SM.Sprites. SetSprite rewrites its name, so the key always follows
    /// m_SpriteName.
    /// </summary>
    public SM.SpriteID SID;

    public int AnimCurFrame
    {
        get
        {
            return m_AnimCurFrame;
        }
    }
    public Vector3 MoveStart
    {
        get
        {
            return m_MoveStart;
        }
    }
    public Vector3 MoveEnd
    {
        get
        {
            return m_MoveEnd;
        }
    }
    public float MoveCurTime
    {
        get
        {
            return m_MoveCurTime;
        }
    }
    public float MoveDuration
    {
        get
        {
            return m_MoveDuration;
        }
    }
    public float MoveDX
    {
        get
        {
            return m_MoveDX;
        }
    }
    public float MoveDY
    {
        get
        {
            return m_MoveDY;
        }
    }
    public Vector3 ScaleStart
    {
        get
        {
            return m_ScaleStart;
        }
    }
    public Vector3 ScaleEnd
    {
        get
        {
            return m_ScaleEnd;
        }
    }
    /// <summary>
    /// The only tween timer with a public setter, so outside code can shift the scale step's
    /// elapsed time directly.
    /// </summary>
    public float ScaleCurTime
    {
        get
        {
            return m_ScaleCurTime;
        }
        set
        {
            m_ScaleCurTime = value;
        }
    }
    public float ScaleDuration
    {
        get
        {
            return m_ScaleDuration;
        }
    }
    public Vector3 ScaleDS
    {
        get
        {
            return m_ScaleDS;
        }
    }
    public float Rotation { get { return m_Rotation; } }

    private string m_AnimBaseName;
    private int m_AnimNumDigits;
    private int m_AnimStart;
    private int m_AnimEnd;
    /// <summary>
    /// Number of frames in one pass, counting both ends, so start 3 and end 7 give 5.
    /// </summary>
    private int m_AnimTotalFrames;
    private float m_AnimDuration;
    private float m_AnimCurTime;
    private int m_AnimCurFrame;
    /// <summary>
    /// +1 when frames count up, -1 when they count down. Ping-pong end modes flip it along with
    /// swapping m_AnimStart and m_AnimEnd.
    /// </summary>
    private int m_AnimDeltaFrame;
    private SAEB m_AnimSAEB;
    /// <summary>
    /// Indexed directly by frame number, from 0 up to the larger of start and end, so
    /// AnimSetFrame(n) can read entry n with no offset.
    /// </summary>
    private string[] m_AnimFrameNames;

    private Vector3 m_MoveStart;
    private Vector3 m_MoveEnd;
    private float m_MoveDuration;
    /// <summary>
    /// Per-unit-time x change. Update adds it times dt to the position each step, rather than
    /// interpolating from the start.
    /// </summary>
    private float m_MoveDX;
    private float m_MoveDY;
    private float m_MoveCurTime;
    /// <summary>
    /// True while a MoveList queue is playing. Update then advances m_movelistcurind after each leg
    /// instead of applying ping-pong handling.
    /// </summary>
    private bool m_movinglist;
    private int m_movelistcurind;
    private List<MSFWP> m_MoveList = new List<MSFWP>();
    private SAEB m_MoveSAEB;

    private Vector3 m_ScaleStart;
    private Vector3 m_ScaleEnd;
    /// <summary>
    /// Per-unit-time scale change. Only its x and y are computed by the start methods.
    /// </summary>
    private Vector3 m_ScaleDS;
    private float m_ScaleDuration;
    private float m_ScaleCurTime;
    private bool m_scalinglist;
    private int m_scalelistcurind;
    private List<MSFWP> m_ScaleList = new List<MSFWP>();
    private SAEB m_ScaleSAEB;

    private float m_FadeStart;
    private float m_FadeEnd;
    private float m_FadeDuration;
    private float m_FadeDA;
    private float m_FadeCurTime;
    /// <summary>
    /// Running alpha. Update adds m_FadeDA times dt to it and pushes the result with SetAlpha, so
    /// the live alpha is kept here rather than read back from m_Color.
    /// </summary>
    private float m_FadeCurAlpha;
    private bool m_fadinglist;
    private int m_fadelistcurind;
    private List<MSFWP> m_FadeList = new List<MSFWP>();
    private SAEB m_FadeSAEB;

    private float m_RotStart;
    private float m_RotEnd;
    private float m_RotDuration;
    /// <summary>
    /// Degrees per unit time. The SAEB_INF mode applies it forever, without reading m_RotDuration.
    /// </summary>
    private float m_RotDR;
    private float m_RotCurTime;
    private SAEB m_RotSAEB;

    /// <summary>
    /// These four methods act on the Renderer found by GetComponent, not through m_SR, and only
    /// hide or show the sprite; the channels keep running while it is hidden.
    /// </summary>
    public void Enable()
    {
        GetComponent<Renderer>().enabled = true;
    }
    public void Disable()
    {
        GetComponent<Renderer>().enabled = false;
    }
    public void Toggle()
    {
        GetComponent<Renderer>().enabled = !GetComponent<Renderer>().enabled;
    }
    public bool isEnabled()
    {
        return GetComponent<Renderer>().enabled;
    }
    public void SetPos(float x, float y, float z = 0)
    {
        SetPosVec(new Vector3(x, y, z));
    }
    public void SetPosVec(Vector3 pos)
    {
        transform.localPosition = pos;
    }
    /// <summary>
    /// Combines the two scales per axis: m_Scale (2,2,1) with m_MasterScale (0.5,0.5,1) gives a
    /// localScale of (1,1,1).
    /// </summary>
    public void UpdateScale()
    {
        Vector3 s;
        s.x = m_Scale.x * m_MasterScale.x;
        s.y = m_Scale.y * m_MasterScale.y;
        s.z = m_Scale.z * m_MasterScale.z;
        transform.localScale = s;
    }
    public void SetMasterScale(Vector3 scale)
    {
        m_MasterScale = scale;
        UpdateScale();
    }
    public void SetScale(Vector3 scale)
    {
        m_Scale = scale;
        UpdateScale();
    }
    public void SetMaterial(Material mat)
    {
        m_SR.material = mat;
    }
    public void SetColor(Color color)
    {
        m_Color = color;
        m_SR.color = color;
    }
    /// <summary>
    /// Changes only the alpha of the cached m_Color, then pushes the whole colour, so RGB set
    /// earlier is kept.
    /// </summary>
    public void SetAlpha(float alpha)
    {
        m_Color.a = alpha;
        SetColor(m_Color);
    }
    public void ResetAlpha()
    {
        m_Color.a = 1;
        SetColor(m_Color);
    }
    public float GetAlpha()
    {
        return m_Color.a;
    }
    public void SetRotation(float rotation)
    {
        m_Rotation = rotation;
        // Only the z angle is used; any x or y tilt on the transform is overwritten with 0.
        transform.localEulerAngles = new Vector3(0, 0, rotation);
    }
    /// <summary>
    /// Switches the displayed sprite by name and returns false, leaving everything unchanged, when
    /// the name is not a key of SM.SpriteDefs.
    /// </summary>
    public bool SetSprite(string sname)
    {
        if (!SM.SpriteDefs.ContainsKey(sname))
        {
            Debug.Log("DKSprite.SetSprite called with false parameter " + sname);
            return false;
        }
        // Releases the count held under the old name before SID is renamed, because SID is the key
        // into SM.SprRefCnt.
        SM.SprRefCnt[SID]--;
        m_SpriteName = sname;
        SID.name = sname;
        try
        {
            // If incrementing under the new name throws, the catch asks SM.LoadSpriteFromAtlas to
            // load the sprite before SM.Sprites is read below.
            SM.SprRefCnt[SID]++;
        }
        catch
        {
            if (!SM.SpriteDefs.ContainsKey(sname))
            {
                Debug.Log("DKSprite.SetSprite called with false parameter " + sname);
                return false;
            }
            SM.LoadSpriteFromAtlas(this, SM.SpriteDefs[sname]);
        }
        m_SR.sprite = SM.Sprites[SID];
        SM.SpriteDef sd = SM.SpriteDefs[sname];
        // Width and height come from the definition's rcFrame, not from the loaded Sprite.
        m_Width = sd.rcFrame.width;
        m_Height = sd.rcFrame.height;
        return true;
    }

    /// <summary>
    /// Sets up a frame sequence and starts it at once. AnimInit can be used alone to prepare frames
    /// and show the first one without playing.
    /// </summary>
    public void Animate(string basename, int numdigits, int startframe, int endframe, float duration, SAEB saeb)
    {
        AnimInit(basename, numdigits, startframe, endframe, duration, saeb);
        AnimPlay();
    }
    /// <summary>
    /// Builds the name of every frame up front. With basename "run", 2 digits, start 3 and end 7,
    /// entries 0 to 7 become "run00" to "run07", delta is +1 and the total is 5. With start 7 and
    /// end 3, the names are the same, delta is -1 and the total is still 5.
    /// </summary>
    public void AnimInit(string basename, int numdigits, int startframe, int endframe, float duration, SAEB saeb)
    {
        m_AnimBaseName = basename;
        m_AnimNumDigits = numdigits;
        m_AnimStart = startframe;
        m_AnimEnd = endframe;
        m_AnimDuration = duration;
        m_AnimSAEB = saeb;
        m_AnimFrameNames = new string[Mathf.Max(startframe, endframe) + 1];
        if (endframe >= startframe)
        {
            m_AnimDeltaFrame = 1;
            m_AnimTotalFrames = m_AnimEnd - m_AnimStart + 1;
        }
        else
        {
            m_AnimDeltaFrame = -1;
            m_AnimTotalFrames = m_AnimStart - m_AnimEnd + 1;
        }
        for (int i = 0; i < m_AnimFrameNames.Length; i++)
        {
            // The "d" format pads with leading zeros to m_AnimNumDigits, so 5 with 3 digits gives
            // "005"; wider numbers are not cut.
            m_AnimFrameNames[i] = m_AnimBaseName + i.ToString("d" + m_AnimNumDigits);
        }
        AnimSetFrame(m_AnimStart);
    }
    public void AnimPlay()
    {
        // Restarts from m_AnimStart without resetting the displayed sprite. After a ping-pong
        // pass, start and end may already be swapped.
        m_AnimCurFrame = m_AnimStart;
        m_AnimCurTime = 0;
        m_Animating = true;
    }
    public void AnimSetFrame(int frame)
    {
        m_AnimCurFrame = frame;
        // The frame must lie between 0 and the larger of the AnimInit start and end frames, or the
        // array index fails.
        SetSprite(m_AnimFrameNames[frame]);
    }
    public void StopAnim()
    {
        // Returns to m_AnimStart. After a ping-pong swap this is the former end frame.
        if (m_Animating)
        {
            m_Animating = false;
            AnimSetFrame(m_AnimStart);
        }
    }

    /// <summary>
    /// Plain two-point move. Start (0,0) to end (10,4) over 2 gives rates DX 5 and DY 2. The z
    /// coordinate is never stepped, and the position snaps to end when time is up.
    /// </summary>
    public void Move(Vector3 start, Vector3 end, float duration, SAEB saeb)
    {
        m_MoveStart = start;
        m_MoveEnd = end;
        m_MoveDuration = duration;
        m_MoveSAEB = saeb;
        m_MoveDX = (end.x - start.x) / duration;
        m_MoveDY = (end.y - start.y) / duration;
        m_MoveCurTime = 0;
        m_Moving = true;
        SetPosVec(start);
        // Clears any queued legs and the list flag, so Update treats this as a single move with
        // the normal end modes.
        MoveListClear();
    }
    public void MoveListClear()
    {
        m_MoveList.Clear();
        m_movinglist = false;
    }
    /// <summary>
    /// Replaces the queue with a copy of the given list's entries; the caller's list is not kept.
    /// </summary>
    public void MoveListSet(List<MSFWP> list)
    {
        m_MoveList.Clear();
        if (list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                m_MoveList.Add(list[i]);
            }
        }
    }
    public void MoveListAdd(Vector3 pos, float dur)
    {
        m_MoveList.Add(new MSFWP(pos, dur));
    }
    /// <summary>
    /// Starts the queued legs from the current position. The queue needs at least one entry, and
    /// each leg's rates are its distance divided by its dur.
    /// </summary>
    public void MoveListExecute(SAEB saeb)
    {
        m_movinglist = true;
        m_movelistcurind = 0;
        m_MoveStart = transform.localPosition;
        m_MoveEnd = m_MoveList[m_movelistcurind].vvalue;
        m_MoveDuration = m_MoveList[m_movelistcurind].dur;
        m_MoveSAEB = saeb;
        m_MoveDX = (m_MoveEnd.x - m_MoveStart.x) / m_MoveDuration;
        m_MoveDY = (m_MoveEnd.y - m_MoveStart.y) / m_MoveDuration;
        m_MoveCurTime = 0;
        m_Moving = true;
        SetPosVec(m_MoveStart);
    }
    public void StopMove()
    {
        if (m_Moving)
        {
            m_Moving = false;
            // Puts the sprite back at the start of the current leg, not at the first queue entry.
            SetPosVec(m_MoveStart);
        }
    }

    public void Scale(Vector3 start, Vector3 end, float duration, SAEB saeb)
    {
        // Leaves m_ScaleList filled but no longer followed; only the flag is cleared, unlike Move.
        m_scalinglist = false;
        m_ScaleStart = start;
        m_ScaleEnd = end;
        m_ScaleDuration = duration;
        m_ScaleSAEB = saeb;
        m_ScaleDS.x = (end.x - start.x) / duration;
        m_ScaleDS.y = (end.y - start.y) / duration;
        m_ScaleCurTime = 0;
        m_Scaling = true;
        SetScale(start);
    }
    public void ScaleListClear()
    {
        m_ScaleList.Clear();
        m_scalinglist = false;
    }
    public void ScaleListSet(List<MSFWP> list)
    {
        m_ScaleList.Clear();
        if (list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                m_ScaleList.Add(list[i]);
            }
        }
    }
    public void ScaleListAdd(Vector3 scale, float dur)
    {
        m_ScaleList.Add(new MSFWP(scale, dur));
    }
    /// <summary>
    /// First scale leg starts from the current m_Scale. SetScale is not called here because the
    /// scale is already at the start value.
    /// </summary>
    public void ScaleListExecute(SAEB saeb)
    {
        m_scalinglist = true;
        m_scalelistcurind = 0;
        m_ScaleStart = m_Scale;
        m_ScaleEnd = m_ScaleList[m_scalelistcurind].vvalue;
        m_ScaleDuration = m_ScaleList[m_scalelistcurind].dur;
        m_ScaleSAEB = saeb;
        m_ScaleDS.x = (m_ScaleEnd.x - m_ScaleStart.x) / m_ScaleDuration;
        m_ScaleDS.y = (m_ScaleEnd.y - m_ScaleStart.y) / m_ScaleDuration;
        m_ScaleCurTime = 0;
        m_Scaling = true;
    }
    /// <summary>
    /// Restores the start scale of the current leg.
    /// </summary>
    public void StopScale()
    {
        if (m_Scaling)
        {
            m_Scaling = false;
            SetScale(m_ScaleStart);
        }
    }

    public void Fade(float start, float end, float duration, SAEB saeb)
    {
        m_fadinglist = false;
        m_FadeStart = start;
        m_FadeEnd = end;
        m_FadeDuration = duration;
        m_FadeSAEB = saeb;
        m_FadeDA = (end - start) / duration;
        m_FadeCurTime = 0;
        // The running alpha starts at start, and SetAlpha below shows it at once.
        m_FadeCurAlpha = start;
        m_Fading = true;
        SetAlpha(start);
    }
    public void FadeListClear()
    {
        m_FadeList.Clear();
        m_fadinglist = false;
    }
    public void FadeListSet(List<MSFWP> list)
    {
        m_FadeList.Clear();
        if (list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                m_FadeList.Add(list[i]);
            }
        }
    }
    public void FadeListAdd(float fade, float dur)
    {
        m_FadeList.Add(new MSFWP(fade, dur));
    }
    /// <summary>
    /// First fade leg starts from the current alpha. Legs use MSFWP.fvalue, so entries must have
    /// been added through the float constructor.
    /// </summary>
    public void FadeListExecute(SAEB saeb)
    {
        m_fadinglist = true;
        m_fadelistcurind = 0;
        m_FadeStart = GetAlpha();
        m_FadeEnd = m_FadeList[m_fadelistcurind].fvalue;
        m_FadeDuration = m_FadeList[m_fadelistcurind].dur;
        m_FadeSAEB = saeb;
        m_FadeDA = (m_FadeEnd - m_FadeStart) / m_FadeDuration;
        m_FadeCurTime = 0;
        m_FadeCurAlpha = m_FadeStart;
        m_Fading = true;
    }
    public void StopFade()
    {
        // Runs even when no fade is active, and always sets alpha to 1, not to the fade start.
        m_Fading = false;
        ResetAlpha();
    }

    public void Rotate(float start, float end, float duration, SAEB saeb)
    {
        m_RotStart = start;
        m_RotEnd = end;
        m_RotDuration = duration;
        m_RotSAEB = saeb;
        m_RotDR = (end - start) / duration;
        m_RotCurTime = 0;
        m_Rotating = true;
        SetRotation(start);
    }
    public void StopRotation()
    {
        if (m_Rotating)
        {
            m_Rotating = false;
            // Returns the angle to 0, not to m_RotStart.
            SetRotation(0);
        }
    }

    /// <summary>
    /// One queue leg: a target vector for move and scale or a target float for fade, plus the time
    /// the leg takes.
    /// </summary>
    public struct MSFWP
    {
        public Vector3 vvalue;
        public float fvalue;
        public float dur;

        /// <summary>
        /// Each constructor fills the field its kind of leg uses and gives the other a fixed value.
        /// </summary>
        public MSFWP(Vector3 v, float d)
        {
            this.vvalue = v;
            this.fvalue = -1;
            this.dur = d;
        }
        public MSFWP(float f, float d)
        {
            this.vvalue = Vector3.zero;
            this.fvalue = f;
            this.dur = d;
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // One shared step for all channels. Every elapsed counter grows by it, and incremental
        // steps multiply rates by it.
        float dt = GC.dt;
        bool fin;
        if (m_Animating)
        {
            fin = false;
            m_AnimCurTime += dt;
            // Once elapsed time reaches the duration, the end mode decides whether the sequence
            // restarts, reverses or stops.
            if (m_AnimCurTime >= m_AnimDuration)
            {
                fin = true;
                if (m_AnimSAEB == SAEB.SAEB_LOOP)
                {
                    AnimSetFrame(m_AnimStart);
                    // Keeps the overshoot, so duration 1 and time 1.02 restart at 0.02 rather than
                    // 0.
                    m_AnimCurTime = m_AnimCurTime - m_AnimDuration;
                    fin = false;
                }
                else if (m_AnimSAEB == SAEB.SAEB_PINGPONG)
                {
                    int temp;
                    temp = m_AnimStart;
                    // Swaps the ends and flips the direction, so the next pass plays back toward
                    // the old start. Time restarts at 0 here, unlike the loop case.
                    m_AnimStart = m_AnimEnd;
                    m_AnimEnd = temp;
                    m_AnimDeltaFrame = -m_AnimDeltaFrame;
                    AnimSetFrame(m_AnimStart);
                    m_AnimCurTime = 0;
                    fin = false;
                }
                else if (m_AnimSAEB == SAEB.SAEB_PINGPONG1)
                {
                    int temp;
                    temp = m_AnimStart;
                    m_AnimStart = m_AnimEnd;
                    m_AnimEnd = temp;
                    m_AnimDeltaFrame = -m_AnimDeltaFrame;
                    // After this one reverse pass the mode becomes SAEB_STOP, which matches no
                    // case below, so the animation just ends on its last frame.
                    m_AnimSAEB = SAEB.SAEB_STOP;
                    AnimSetFrame(m_AnimStart);
                    m_AnimCurTime = 0;
                    fin = false;
                }
                if (fin)
                {
                    switch (m_AnimSAEB)
                    {
                        case SAEB.SAEB_RESET:
                            AnimSetFrame(m_AnimStart);
                            break;
                        case SAEB.SAEB_DISABLE:
                            Disable();
                            break;
                        case SAEB.SAEB_DESTROY:
                            // Returns at once, so move, scale, fade and rotation are not stepped
                            // for this destroyed sprite.
                            SM.DestroySprite(this);
                            return;
                    }
                    m_Animating = false;
                }
            }
            else
            {
                // Maps elapsed time to a frame. With start 3, total 5, duration 1 and time 0.5,
                // floor(2.5) gives 2, so the frame is 5. At time 0.99, floor(4.95) gives 4, so the
                // frame is 7.
                int frame = m_AnimStart + m_AnimDeltaFrame * Mathf.FloorToInt(m_AnimCurTime / m_AnimDuration * m_AnimTotalFrames);
                // Clamps against m_AnimEnd in the current direction, so a rounding overshoot never
                // indexes past the sequence.
                if (m_AnimDeltaFrame >= 0)
                {
                    if (frame > m_AnimEnd)
                        frame = m_AnimEnd;
                }
                else
                {
                    if (frame < m_AnimEnd)
                        frame = m_AnimEnd;
                }
                // Calls SetSprite only when the frame changes, which avoids touching the reference
                // counts every step.
                if (frame != m_AnimCurFrame)
                {
                    m_AnimCurFrame = frame;
                    AnimSetFrame(m_AnimCurFrame);
                }
            }
        }

        if (m_Moving)
        {
            fin = false;
            m_MoveCurTime += dt;
            if (m_MoveCurTime >= m_MoveDuration)
            {
                fin = true;
                // Snaps to the exact end first, so errors from adding rate times dt do not build
                // up across legs.
                SetPosVec(m_MoveEnd);
                if (m_movinglist)
                {
                    m_movelistcurind++;
                    // Past the last leg of the queue. Only SAEB_LOOP restarts it, from wherever
                    // the last leg ended.
                    if (m_movelistcurind == m_MoveList.Count)
                    {
                        if (m_MoveSAEB == SAEB.SAEB_LOOP)
                        {
                            m_movelistcurind = 0;
                            m_MoveStart = transform.localPosition;
                            m_MoveEnd = m_MoveList[m_movelistcurind].vvalue;
                            m_MoveDuration = m_MoveList[m_movelistcurind].dur;
                            m_MoveDX = (m_MoveEnd.x - m_MoveStart.x) / m_MoveDuration;
                            m_MoveDY = (m_MoveEnd.y - m_MoveStart.y) / m_MoveDuration;
                            m_MoveCurTime = 0;
                            SetPosVec(m_MoveStart);
                            fin = false;
                        }
                        if (fin)
                        {
                            switch (m_MoveSAEB)
                            {
                                case SAEB.SAEB_RESET:
                                    // Reset puts the sprite on the first queue target, not on
                                    // where the queue began.
                                    SetPosVec(m_MoveList[0].vvalue);
                                    break;
                                case SAEB.SAEB_DISABLE:
                                    Disable();
                                    break;
                                case SAEB.SAEB_DESTROY:
                                    SM.DestroySprite(this);
                                    return;
                            }
                            m_Moving = false;
                            // The queue is emptied when it finishes, so running it again needs new
                            // legs.
                            m_MoveList.Clear();
                        }
                    }
                    else
                    {
                        // Next leg starts from the snapped position of the leg just ended.
                        m_MoveStart = transform.localPosition;
                        m_MoveEnd = m_MoveList[m_movelistcurind].vvalue;
                        m_MoveDuration = m_MoveList[m_movelistcurind].dur;
                        m_MoveDX = (m_MoveEnd.x - m_MoveStart.x) / m_MoveDuration;
                        m_MoveDY = (m_MoveEnd.y - m_MoveStart.y) / m_MoveDuration;
                        m_MoveCurTime = 0;
                    }
                }
                else
                {
                    // Swapping the ends and negating the rates sends the sprite back along the
                    // same line. The position is already at the old end from the snap above.
                    if (m_MoveSAEB == SAEB.SAEB_PINGPONG)
                    {
                        Vector3 temp = m_MoveEnd;
                        m_MoveEnd = m_MoveStart;
                        m_MoveStart = temp;
                        m_MoveCurTime = 0;
                        m_MoveDX = -m_MoveDX;
                        m_MoveDY = -m_MoveDY;
                        fin = false;
                    }
                    else if (m_MoveSAEB == SAEB.SAEB_PINGPONG1)
                    {
                        Vector3 temp = m_MoveEnd;
                        m_MoveEnd = m_MoveStart;
                        m_MoveStart = temp;
                        m_MoveCurTime = 0;
                        m_MoveDX = -m_MoveDX;
                        m_MoveDY = -m_MoveDY;
                        // One return leg, then SAEB_STOP, which no case below handles, so the move
                        // simply stops at the original start.
                        m_MoveSAEB = SAEB.SAEB_STOP;
                        fin = false;
                    }
                    else if (m_MoveSAEB == SAEB.SAEB_LOOP)
                    {
                        SetPosVec(m_MoveStart);
                        m_MoveCurTime = 0;
                        fin = false;
                    }
                    if (fin)
                    {
                        switch (m_MoveSAEB)
                        {
                            case SAEB.SAEB_RESET:
                                SetPosVec(m_MoveStart);
                                break;
                            case SAEB.SAEB_DISABLE:
                                Disable();
                                break;
                            case SAEB.SAEB_DESTROY:
                                SM.DestroySprite(this);
                                return;
                        }
                        m_Moving = false;
                    }
                }
            }
            else
            {
                // Adds rate times dt with z 0, so the z of the position is left unchanged during
                // the move.
                SetPosVec(transform.localPosition + new Vector3(m_MoveDX * dt, m_MoveDY * dt));
            }
        }

        if (m_Scaling)
        {
            fin = false;
            m_ScaleCurTime += dt;
            if (m_ScaleCurTime >= m_ScaleDuration)
            {
                fin = true;
                // Snaps to the exact end value before deciding what comes next.
                SetScale(m_ScaleEnd);
                if (m_scalinglist)
                {
                    m_scalelistcurind++;
                    if (m_scalelistcurind == m_ScaleList.Count)
                    {
                        if (m_ScaleSAEB == SAEB.SAEB_LOOP)
                        {
                            m_scalelistcurind = 0;
                            m_ScaleStart = m_Scale;
                            m_ScaleEnd = m_ScaleList[m_scalelistcurind].vvalue;
                            m_ScaleDuration = m_ScaleList[m_scalelistcurind].dur;
                            m_ScaleDS.x = (m_ScaleEnd.x - m_ScaleStart.x) / m_ScaleDuration;
                            m_ScaleDS.y = (m_ScaleEnd.y - m_ScaleStart.y) / m_ScaleDuration;
                            m_ScaleCurTime = 0;
                            fin = false;
                        }
                        if (fin)
                        {
                            switch (m_ScaleSAEB)
                            {
                                case SAEB.SAEB_RESET:
                                    // Reset restores the first queued scale, not the scale the
                                    // queue started from.
                                    SetScale(m_ScaleList[0].vvalue);
                                    break;
                                case SAEB.SAEB_DISABLE:
                                    Disable();
                                    break;
                                case SAEB.SAEB_DESTROY:
                                    SM.DestroySprite(this);
                                    return;
                            }
                            m_Scaling = false;
                            m_ScaleList.Clear();
                        }
                    }
                    else
                    {
                        // The next leg starts from m_Scale, which the snap above set to the last
                        // leg's end.
                        m_ScaleStart = m_Scale;
                        m_ScaleEnd = m_ScaleList[m_scalelistcurind].vvalue;
                        m_ScaleDuration = m_ScaleList[m_scalelistcurind].dur;
                        m_ScaleDS.x = (m_ScaleEnd.x - m_ScaleStart.x) / m_ScaleDuration;
                        m_ScaleDS.y = (m_ScaleEnd.y - m_ScaleStart.y) / m_ScaleDuration;
                        m_ScaleCurTime = 0;
                    }
                }
                else
                {
                    if (m_ScaleSAEB == SAEB.SAEB_LOOP)
                    {
                        // Loop jumps back to the start scale and replays the same rates.
                        SetScale(m_ScaleStart);
                        m_ScaleCurTime = 0;
                        fin = false;
                    }
                    else if (m_ScaleSAEB == SAEB.SAEB_PINGPONG)
                    {
                        Vector3 temp = m_ScaleStart;
                        m_ScaleStart = m_ScaleEnd;
                        m_ScaleEnd = temp;
                        // Negating the whole rate vector reverses x and y growth for the return
                        // pass.
                        m_ScaleDS = -m_ScaleDS;
                        m_ScaleCurTime = 0;
                        fin = false;
                    }
                    else if (m_ScaleSAEB == SAEB.SAEB_PINGPONG1)
                    {
                        Vector3 temp = m_ScaleStart;
                        m_ScaleStart = m_ScaleEnd;
                        m_ScaleEnd = temp;
                        m_ScaleDS = -m_ScaleDS;
                        m_ScaleCurTime = 0;
                        // One return pass, then stop at the original start scale.
                        m_ScaleSAEB = SAEB.SAEB_STOP;
                        fin = false;
                    }
                    if (fin)
                    {
                        switch (m_ScaleSAEB)
                        {
                            case SAEB.SAEB_RESET:
                                SetScale(m_ScaleStart);
                                break;
                            case SAEB.SAEB_DISABLE:
                                Disable();
                                break;
                            case SAEB.SAEB_DESTROY:
                                SM.DestroySprite(this);
                                return;
                        }
                        m_Scaling = false;
                    }
                }
            }
            else
            {
                // Steps m_Scale by the rate and reapplies it through SetScale, so m_MasterScale is
                // still multiplied in.
                m_Scale = m_Scale + m_ScaleDS * dt;
                SetScale(m_Scale);
            }
        }

        if (m_Fading)
        {
            fin = false;
            m_FadeCurTime += dt;
            if (m_FadeCurTime >= m_FadeDuration)
            {
                fin = true;
                // Snaps alpha to the target, so the running alpha's drift does not carry over.
                SetAlpha(m_FadeEnd);
                if (m_fadinglist)
                {
                    m_fadelistcurind++;
                    if (m_fadelistcurind == m_FadeList.Count)
                    {
                        if (m_FadeSAEB == SAEB.SAEB_LOOP)
                        {
                            m_fadelistcurind = 0;
                            m_FadeStart = GetAlpha();
                            m_FadeEnd = m_FadeList[m_fadelistcurind].fvalue;
                            m_FadeDuration = m_FadeList[m_fadelistcurind].dur;
                            m_FadeDA = (m_FadeEnd - m_FadeStart) / m_FadeDuration;
                            m_FadeCurTime = 0;
                            m_FadeCurAlpha = m_FadeStart;
                            fin = false;
                        }
                        if (fin)
                        {
                            switch (m_FadeSAEB)
                            {
                                case SAEB.SAEB_RESET:
                                    // Reset sets the first queued alpha, not the alpha the queue
                                    // began from.
                                    SetAlpha(m_FadeList[0].fvalue);
                                    break;
                                case SAEB.SAEB_DISABLE:
                                    Disable();
                                    break;
                                case SAEB.SAEB_DESTROY:
                                    SM.DestroySprite(this);
                                    return;
                            }
                            m_Fading = false;
                            m_FadeList.Clear();
                        }
                    }
                    else
                    {
                        // m_FadeCurAlpha is not reset here; it already holds about the snapped
                        // value because the next leg starts from GetAlpha.
                        m_FadeStart = GetAlpha();
                        m_FadeEnd = m_FadeList[m_fadelistcurind].fvalue;
                        m_FadeDuration = m_FadeList[m_fadelistcurind].dur;
                        m_FadeDA = (m_FadeEnd - m_FadeStart) / m_FadeDuration;
                        m_FadeCurTime = 0;
                    }
                }
                else
                {
                    if (m_FadeSAEB == SAEB.SAEB_LOOP)
                    {
                        // Loop resets the running alpha to the start. The visible alpha stays at
                        // the end value until the next step writes it.
                        m_FadeCurAlpha = m_FadeStart;
                        m_FadeCurTime = 0;
                        fin = false;
                    }
                    else if (m_FadeSAEB == SAEB.SAEB_PINGPONG)
                    {
                        float temp = m_FadeStart;
                        m_FadeStart = m_FadeEnd;
                        m_FadeEnd = temp;
                        m_FadeCurAlpha = m_FadeStart;
                        // The rate is recomputed from the swapped ends rather than negated, which
                        // gives the same magnitude with the opposite sign.
                        m_FadeDA = (m_FadeEnd - m_FadeStart) / m_FadeDuration;
                        m_FadeCurTime = 0;
                        fin = false;
                    }
                    else if (m_FadeSAEB == SAEB.SAEB_PINGPONG1)
                    {
                        float temp = m_FadeStart;
                        m_FadeStart = m_FadeEnd;
                        m_FadeEnd = temp;
                        m_FadeCurAlpha = m_FadeStart;
                        m_FadeCurTime = 0;
                        // After the return pass the mode becomes SAEB_DISABLE, so the renderer is
                        // turned off when it finishes.
                        m_FadeSAEB = SAEB.SAEB_DISABLE;
                        // If both ends are equal, the rate is set to 0 directly and the alpha
                        // holds still for the pass.
                        if (m_FadeStart == m_FadeEnd)
                            m_FadeDA = 0;
                        else
                            m_FadeDA = (m_FadeEnd - m_FadeStart) / m_FadeDuration;
                        fin = false;
                    }
                    else if (m_FadeSAEB == SAEB.SAEB_PINGPONG1STAY)
                    {
                        float temp = m_FadeStart;
                        m_FadeStart = m_FadeEnd;
                        m_FadeEnd = temp;
                        m_FadeCurAlpha = m_FadeStart;
                        m_FadeCurTime = 0;
                        // Same as the mode above, except it ends as SAEB_STOP, so the sprite stays
                        // visible.
                        m_FadeSAEB = SAEB.SAEB_STOP;
                        if (m_FadeStart == m_FadeEnd)
                            m_FadeDA = 0;
                        else
                            m_FadeDA = (m_FadeEnd - m_FadeStart) / m_FadeDuration;
                        fin = false;
                    }
                    if (fin)
                    {
                        switch (m_FadeSAEB)
                        {
                            case SAEB.SAEB_RESET:
                                // Reset here means full opacity, not the fade's start alpha.
                                SetAlpha(1);
                                break;
                            case SAEB.SAEB_DISABLE:
                                Disable();
                                break;
                            case SAEB.SAEB_DESTROY:
                                SM.DestroySprite(this);
                                return;
                        }
                        m_Fading = false;
                    }
                }
            }
            else
            {
                m_FadeCurAlpha += m_FadeDA * dt;
                // The running alpha is not clamped; it goes through SetAlpha as computed.
                SetAlpha(m_FadeCurAlpha);
            }
        }

        if (m_Rotating)
        {
            // Endless spin: elapsed time and duration are ignored, so this runs until StopRotation
            // or another Rotate call.
            if (m_RotSAEB == SAEB.SAEB_INF)
            {
                m_Rotation += m_RotDR * dt;
                SetRotation(m_Rotation);
                fin = false;
            }
            else
            {
                fin = false;
                m_RotCurTime += dt;
                if (m_RotCurTime >= m_RotDuration)
                {
                    fin = true;
                    // Snaps to the exact end angle before applying the end mode.
                    SetRotation(m_RotEnd);
                    if (m_RotSAEB == SAEB.SAEB_PINGPONG)
                    {
                        float temp = m_RotEnd;
                        m_RotEnd = m_RotStart;
                        m_RotStart = temp;
                        m_RotCurTime = 0;
                        m_RotDR = -m_RotDR;
                        fin = false;
                    }
                    else if (m_RotSAEB == SAEB.SAEB_PINGPONG1)
                    {
                        // Only the end is moved back to the start and the rate is negated, so the
                        // single return pass heads back to the original start angle.
                        m_RotEnd = m_RotStart;
                        m_RotCurTime = 0;
                        m_RotSAEB = SAEB.SAEB_STOP;
                        m_RotDR = -m_RotDR;
                        fin = false;
                    }
                    if (fin)
                    {
                        switch (m_RotSAEB)
                        {
                            case SAEB.SAEB_RESET:
                                // Reset goes to angle 0, not to m_RotStart.
                                SetRotation(0);
                                break;
                            case SAEB.SAEB_DISABLE:
                                Disable();
                                break;
                            case SAEB.SAEB_DESTROY:
                                SM.DestroySprite(this);
                                return;
                        }
                        m_Rotating = false;
                    }
                }
                else
                {
                    // The angle is stepped from m_Rotation, so it continues from whatever
                    // SetRotation last stored.
                    m_Rotation += m_RotDR * dt;
                    SetRotation(m_Rotation);
                }
            }
        }
    }

    private void OnDestroy()
    {
        // Removes itself from m_Album when the object is destroyed, so the album does not keep a
        // destroyed sprite.
        m_Album.RemoveSprite(this);
    }

}
