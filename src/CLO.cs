/*
 * Drives one clickable hidden object in a level. When it is clicked and CLevel has an unfound
 * target slot (CLOToFind) with the same ID, it moves onto the UI layer and flies on a ballistic
 * arc to that slot's silhouette while spinning. It then reports itself found to CLevel and
 * destroys itself. Other clicks count as random clicks. LoadMask and SaveMask read and write the
 * collider outline as an XML point list keyed by the object's name.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;
using Game;

public class CLO : MonoBehaviour
{
    /// <summary>
    /// The name from index 4 on. FindCLOTF matches it against slot IDs.
    /// </summary>
    public string ID;                                               // ID number
    public Transform AIMAGE;                                        // Container for srImage
    public SpriteRenderer srImage;                                  // actual hidden object image
    public Fader fader;
    public PolygonCollider2D pc2d;

    private DKBallistic dkb;
    private ParticleSystem ps;
    private CLOToFind clotf;
    /// <summary>
    /// Spin in degrees per second about Z. CLOFound flips its sign depending on flight direction.
    /// </summary>
    private Vector3 rotation = new Vector3(0, 0, 360);

    private int phase = -1;                                         // -1 deactivated

    public void SetupID() 
    {
        // Throws if the name is shorter than four characters.
        ID = name.Substring(4);
    }
    void Awake()
    {
        fader = srImage.gameObject.GetComponent<Fader>();
        pc2d = GetComponent<PolygonCollider2D>();
        // The image's visible position is unchanged, but AIMAGE's pivot moves to a corner. For
        // example, extents (50, 30) put AIMAGE at (50, -30) and the image at (-50, 30).
        Vector3 ext = new Vector3(srImage.sprite.bounds.extents.x, -srImage.sprite.bounds.extents.y);
        AIMAGE.transform.localPosition = ext;                       // to make the rotations occur from the correct point (corner)
        srImage.transform.localPosition = -ext;
    }

    // Update is called once per frame
    void Update()
    {
        if (phase == 0)
        {
            // Particles start on the first frame after CLOFound sets phase 0.
            ps.Play();
            phase = 1;
        }
        else if (phase == 1)
        {
            // Spins until the ballistic flight reports completion. At 360°/s and dt 1/60, that is
            // 6° per frame.
            if (dkb.completed)
            {
                phase = 2;
            }
            else
            {
                AIMAGE.Rotate(rotation * GC.dt);
            }
        }
        else if (phase == 2)			//   clofound
        {
            srImage.enabled = false;
            CLevel.Instance.CLOTFFound(ID);
            var emission = ps.emission;
            // Emission stops but the object lives 2 more seconds, so particles already emitted can
            // play out.
            emission.enabled = false;
            GameObject.Destroy(gameObject, 2);
            // Phase 3 has no branch, so the object idles until the delayed Destroy.
            phase = 3;
        }
    }

    private void OnMouseUpAsButton()
    {
        // Clicks are ignored while the UI is blocked or CLevel reports panned.
        if (GC.Instance.blockUI == false && CLevel.Instance.panned == false)
        {
            clotf = CLevel.Instance.FindCLOTF(ID);
            // A missing slot or one already filled counts as a random click.
            if (clotf != null && clotf.found == false)
            {
                CLOFound();
                CLevel.Instance.ResetRNDClickTimer();
            }
            else
            {
                CLevel.Instance.RandomClick();
            }
        }
    }

    public void CLOFound()
    {
        // turn off sprite mask
        SpriteMask sm = GetComponent<SpriteMask>();
        // The mask is disabled so the image is not clipped while it flies over the interface.
        if (sm != null) sm.enabled = false;
        srImage.gameObject.layer = LayerMask.NameToLayer("UI");
        srImage.sortingLayerName = "Interface";
        srImage.sortingOrder = 3;
        // Converts the position through screen space, so the object keeps its screen spot when
        // rendering switches from the main camera to the UI camera.
        transform.position = GC.Instance.camUI.ScreenToWorldPoint(GC.Instance.camMain.WorldToScreenPoint(transform.position));
        GC.Instance.SfxPlay(SND.SFX_PIECECOLLECTED);
        ps = GetComponentInChildren<ParticleSystem>();
        ps.GetComponent<Renderer>().sharedMaterial = GC.Instance.psCLOFlying.GetComponent<Renderer>().sharedMaterial;
        // An object starting left of its slot gets the opposite spin direction.
        if (transform.position.x < clotf.transform.position.x) rotation = -rotation;
        Vector3 ini = transform.position;
        // Target is the silhouette's sprite centre, shifted by (-extent.x, +extent.y) of this
        // image to match the corner offset set in Awake.
        Vector3 fin = clotf.srSilh.transform.position + clotf.srSilh.sprite.bounds.center +
                new Vector3(-srImage.sprite.bounds.extents.x, srImage.sprite.bounds.extents.y);
        float hextra = 50;
        // The arc peaks 50 units above the higher endpoint; for example, start y 100 and end y 300
        // give a peak of 350.
        float peakhy = Mathf.Max(ini.y, fin.y) + hextra;
        dkb = GC.Instance.CreateBallistic(gameObject, ini, fin, 1200, peakhy, false);
        dkb.Begin();
        phase = 0;
        // When the last object is clicked, the level timer and music stop at the click, before its
        // flight ends.
        CLevel.Instance.clotfleft--;
        if (CLevel.Instance.clotfleft == 0)
        {
            GC.Instance.HG.StopTime();
            GC.Instance.MusicStop();                                                    // stops music AND ambience
        }
    }

    public Vector3 GetCenter() { return transform.position + srImage.sprite.bounds.center; }

    // Mask Coordinates
    public void LoadMask()
    {
        XmlDocument xmlDoc = new XmlDocument();
        // Without a resolver, no external resources are fetched while parsing.
        xmlDoc.XmlResolver = null;
        XmlAttributeCollection attributes;
        TextAsset ta = Resources.Load<TextAsset>("gamedata/CLOmasks/clomask" + name.Substring(4));
        // A missing resource leaves ta null, so reading ta.text throws inside the try and the
        // method returns.
        try { xmlDoc.LoadXml(ta.text); }
        catch { Debug.Log("Failed to load xmldoc!"); return; }
        if (xmlDoc.ChildNodes.Count == 0) { Debug.Log("ERROR! Empty xml doc!"); return; }
        List<Vector2> points = new List<Vector2>();
        XmlNodeList pointsnl = xmlDoc.GetElementsByTagName("Point");
        foreach (XmlNode childnp in pointsnl)
        {
            attributes = childnp.Attributes;
            // Invariant culture parses decimal points the same way in every locale. Every Point
            // needs both x and y attributes.
            float x = float.Parse(attributes["x"].Value, CultureInfo.InvariantCulture);
            float y = float.Parse(attributes["y"].Value, CultureInfo.InvariantCulture);
            points.Add(new Vector2(x, y));
        }
        // Replaces only the collider's first path.
        pc2d.SetPath(0, points.ToArray());
    }
    public void SaveMask()
    {
        string[] atn = new string[] { "x", "y" };
        string[] atv = new string[] { "0", "0" };
        XmlDocument doc = new XmlDocument();
        XmlElement barElement = fileManager.createXMLElement(doc, "Points", string.Empty, null, null);
        doc.AppendChild(barElement);
        Vector2[] points = pc2d.points;
        foreach (Vector2 point in points)
        {
            atv[0] = point.x.ToString(CultureInfo.InvariantCulture);
            atv[1] = point.y.ToString(CultureInfo.InvariantCulture);
            XmlElement child = fileManager.createXMLElement(doc, "Point", string.Empty, atn, atv);
            barElement.AppendChild(child);
        }
        // Writes into the Resources folder under Application.dataPath, the same location LoadMask
        // reads from via Resources.Load.
        doc.Save(Application.dataPath + "/Resources/gamedata/CLOmasks/clomask" + name.Substring(4) + ".xml");
    }

}//class
