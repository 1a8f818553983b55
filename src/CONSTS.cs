/*
 * Holds the game's shared tuning numbers as static members of one class: screen and panel sizes,
 * fade and move durations, speeds, counts and fixed positions. Most are const. The Vector3 values
 * and a few numbers such as NUMLEVELS and the camera sizes are plain static fields, because C#
 * const cannot hold a Vector3; they can therefore be reassigned at run time. Derived entries such
 * as LBGASPECT, the breathing scales and the camera sizes are computed from the others when the
 * class loads.
 */
using UnityEngine;

public class CONSTS : MonoBehaviour
{
    public static int NUMLEVELS = 60;

    public const float BGW = 2048.0f;
    public const float BGH = 1152.0f;
    public const float LBGW = 1878.0f;
    public const float LBGH = 1152.0f;
    /// <summary>
    /// 1878 / 1152, about 1.63.
    /// </summary>
    public const float LBGASPECT = LBGW / LBGH;

    public const float MUSICVOLUME = 0.35f;
    public const float MUSFADEDUR = 0.5f;
    public const float THEFADEDUR = 0.5f;

    public const float MFWH = 1828.0f;
    public const float MFHH = 220.0f;
    public const float MFWV = 170.0f;
    public const float MFHV = 1152.0f;

    public const float MAPBGW = 1022.0f;
    public const float MAPBGH = 768.0f;
    public const float MAPARROWSCROLLSPEED = 1500.0f;

    public static Vector3 SCALEONE = new(1.0f, 1.0f, 1.0f);
    /// <summary>
    /// The breathing scales are 0.99 and 1.01 of unit scale, a 1% swing either side of SCALEONE.
    /// </summary>
    public static Vector3 BREATHINGSMALLSCALE = SCALEONE * 0.99f;
    public static Vector3 BREATHINGBIGSCALE = SCALEONE * 1.01f;
    public const float BREATHINGDUR = 0.6f;

    public static Vector3 IOOFFSET = Vector3.zero;
    public const float IODELTACORH = 205.0f;
    public const float IODELTACORV = 201.0f;
    public const float IOTFMOVESPEED = 300.0f;
    public const float IOMOVESPEED = 300.0f;
    public const float IOTRANSFERSPEED = 1000.0f;
    public const float IOFADEDUR = 0.5f;
    public const float IOAPCITRAVELBACKDUR = 0.2f;

    public const float LINKSHOWTIME = 0.9f;

    public static Vector3 ZOOMPOS = new(531.0f, -100.0f);
    public const float ZOOMW = 985.0f;
    public const float ZOOMH = 800.0f;
    public const float ZOOMSHOWDUR = 0.3f;

    public static Vector3 APCIORG = new(100.0f, -100.0f);

    public const float DIMLOCALPHA = 0.7f;
    public const float DIMFADEDUR = 0.3f;
    public const float DIMDUR = 0.3f;
    public const float TR = 0.3f;

    public const int MSGNUMEXPRESSIONS = 3;
    public const float MSGDUR = 3.0f;

    public const int NUMCLEVELS = 18;

    /// <summary>
    /// CLevel keeps this many CLO children and deactivates the rest.
    /// </summary>
    public const int CLONUMVISIBLE = 40;
    /// <summary>
    /// This many of the kept objects go into CLevel's required pool.
    /// </summary>
    public const int CLONUMREQUIRED = 20;
    /// <summary>
    /// This is the number of CLOToFind slots shown at once. CLevel also starts clotfleft at four
    /// times this, which is 20.
    /// </summary>
    public const int CLOTFNUMACTIVE = 5;
    /// <summary>
    /// CLevel passes this to HG.StartTime when play begins.
    /// </summary>
    public const float CLTIME = 93f; // 1:33
    public const float CLT2TIME = 75.0f;
    /// <summary>
    /// This is the number of seconds after one random click in which a second one makes CLevel show
    /// clmsg.
    /// </summary>
    public const float CLRNDCLICKTOLERANCE = 2.0f;
    public const float CLPENALTYTIME = 5.0f;
    public static Vector3 CLOOFFSET = Vector3.zero;
    /// <summary>
    /// This is the centre-to-centre spacing of CLOToFind slots in CLevel.RecalcPositionsCLOTF.
    /// </summary>
    public const float CLODIST = 200.0f;
    public const float CLOTFMOVESPEED = 300.0f;
    public const float CLOTFFADEDUR = 0.3f;
    public const int DIAMONDSPERCL = 5;
    public static Vector3 MOUSEHIDDENPOS = new(0.0f, -20.0f);
    /// <summary>
    /// CLT3_MouseFlying puts its image at this local offset.
    /// </summary>
    public static Vector3 MOUSESHOWNPOS = new(0.0f, 32.0f);
    public static Vector3 MOUSEHIDDENPOSCL = new(0.0f, -26.0f);
    public const float MOUSEMOVEDUR = 60.0f;
    public const float MOUSESHOWDUR = 0.0f;
    public const float MOUSEMAXALPHA = 0.5f;

    public const int NUMARTIFACTS = 12;
    public const int NUMTROPHIES = 14;
    public const int NUMPHOTOS = 6;

    public const float PANMINMOVECLICKTHRESHOLD = 10.0f;
    public const float PANMINDISTMAPCLICK = 5.0f;

    /// <summary>
    /// These are orthographic half-heights: zoomed out shows the full LBGH (576) and zoomed in
    /// shows half of it (288). CLevel blends between them over CAMZOOMDUR seconds.
    /// </summary>
    public static float CAMORTSIZEZOOMOUT = LBGH * 0.5f;
    public static float CAMORTSIZEZOOMIN = LBGH * 0.25f;
    public static float CAMZOOMDUR = 0.3f;

    public const float HINTTRAVELSPEED = 1000.0f;
    public const float HINTFILLSPEED = 1.0f / 60.0f;

    public const float SKIPPUZZLEFILLSPEED = 1.0f / 120.0f;

    public const float TWINKLEDUR = 1.0f;
    public const float TWINKLEROT = -180.0f;
    public const float TWINKLEDELAY = 1.0f;
    public const float TWINKLEPERIOD = 5.0f;

    public const float L09CARMOVEDELTA = 30.0f;
    public static Vector3 L09CARPOS = new(0.0f, 0.0f);

    /// <summary>
    /// A quarter of 1152, which is 288.
    /// </summary>
    public const float MGL50_FLOORDELTAY = 1152.0f / 4.0f;
}
