/*
 * Keeps a catalog of atlas frames read from XML resources and builds DKSprite objects from either
 * a named frame or a whole texture. Each sprite goes into an Album, which sets its sorting layer
 * and order. Atlas sprites are shared through a cache keyed by name and pivot with a reference
 * count, while whole-texture sprites hold a reference in TexturesContainer instead. Init must run
 * before CreateSpriteFromAtlas can find any frame, and GC must be set before any sprite is
 * created, because its DefaultMaterial is applied to each one. DestroySprite only lowers counts;
 * Purge later drops cached sprites at zero and then asks TexturesContainer to unload unused
 * textures.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using Game;


// new sprite management routines

public class SM {
	/// <summary>
	/// Every CreateSprite overload and CreateSpriteFromAtlas reads DefaultMaterial from it, so it
	/// must be assigned before the first sprite is made.
	/// </summary>
	public static GC GC; // use it to set refs to default assets

	/// <summary>
	/// The two-argument constructor leaves z at 0; the value serves as both master scale and
	/// current scale for every new sprite.
	/// </summary>
	private static Vector3 SCALEONE = new Vector3(1, 1);

	// an sprite definition
	public struct SpriteDef {
		/// <summary>
		/// Atlas image path without its last four characters, as trimmed in LoadSpriteDefs;
		/// LoadSpriteFromAtlas builds the texture path from it.
		/// </summary>
		public string AtlasName;
		/// <summary>
		/// Frame in atlas pixels, with y already flipped by LoadSpriteDefs to measure from the
		/// atlas bottom.
		/// </summary>
		public Rect rcFrame;

		public SpriteDef(string atlasname, Rect rc) {
			AtlasName = atlasname;
			rcFrame = rc;
		}

	}

	// atlas sprites catalog
	public static Dictionary<string, SpriteDef> SpriteDefs = new Dictionary<string, SpriteDef>();

	// a sprite id: name + pivot = id
	public struct SpriteID {
		/// <summary>
		/// Struct equality compares name and pivot, so the same frame used with two pivots yields
		/// two separate cache entries and counts.
		/// </summary>
		public string name;
		public Vector2 pivot;

		public SpriteID(string name, Vector2 pivot) {
			this.name = name;
			this.pivot = pivot;
		}
	}

	// sprites container to avoid loading multiple instances of the same image
	public static Dictionary<SpriteID, Sprite> Sprites = new Dictionary<SpriteID, Sprite>();
	/// <summary>
	/// Counts the DKSprites using each cached Sprite. Entries at zero or below stay until Purge
	/// removes them together with the matching Sprites entry.
	/// </summary>
	public static Dictionary<SpriteID, int> SprRefCnt = new Dictionary<SpriteID, int>();

	// albums list
	public static List<Album> Albums = new List<Album>();
	/// <summary>
	/// Last queue base handed out per priority; CreateAlbum advances it so albums sharing a
	/// priority get separate sorting-order ranges.
	/// </summary>
	public static Dictionary<int, int> AlbumQueueBase = new Dictionary<int, int>();
	/// <summary>
	/// Scratch list for Purge, needed because SprRefCnt cannot be changed while it is being
	/// enumerated; it is emptied after each use.
	/// </summary>
	public static List<SpriteID> killlist = new List<SpriteID>();

	// initialize
	public static void Init() {
		LoadSpriteDefs();
	}

	// load sprite atlas definition
	public static void LoadSpriteDefs() {
		// Every TextAsset in this Resources folder is parsed. If there are none, SpriteDefs is
		// left untouched.
		TextAsset[] texts = Resources.LoadAll<TextAsset>("gamedata/SpriteDefs");
		if (texts.Length == 0) {
			Debug.Log("No spritedefs found!");
			return;
		}

		// go thru texts
		for (int j = 0; j < texts.Length; j++) {
			TextAsset ta = texts[j];

			XmlDocument doc = new XmlDocument();

			doc.LoadXml(ta.text);

			if (doc.ChildNodes.Count > 0) {
				XmlNodeList list = doc.GetElementsByTagName("TextureAtlas");
				foreach (XmlNode node in list) {
					// The last four characters are dropped as an extension: "a.png" becomes "a".
					string AtlasName = node.Attributes.GetNamedItem("imagePath").Value;
					// remove extension
					AtlasName = AtlasName.Substring(0, AtlasName.Length - 4);
					// The atlas height is needed to flip each frame's y into Unity's bottom-up
					// texture coordinates.
					float th = float.Parse(node.Attributes.GetNamedItem("height").Value);
					// get sprites
					XmlNodeList ChildList = node.ChildNodes;
					foreach (XmlNode snode in ChildList) {
						string SpriteName = snode.Attributes.GetNamedItem("n").Value;
						// The first definition wins. A name repeated in any later atlas or file is
						// logged and ignored.
						if (!SpriteDefs.ContainsKey(SpriteName)) {
							float x = float.Parse(snode.Attributes.GetNamedItem("x").Value);
							float y = float.Parse(snode.Attributes.GetNamedItem("y").Value);
							float w = float.Parse(snode.Attributes.GetNamedItem("w").Value);
							float h = float.Parse(snode.Attributes.GetNamedItem("h").Value);
							// unity inverts y axis
							y = th - (y + h);
							// add sprite
							SpriteDef ds = new SpriteDef(AtlasName, new Rect(x, y, w, h));
							// Example: atlas height 1024, frame y 100 and h 50 give y = 1024 - 150
							// = 874, the frame's bottom edge measured from the atlas bottom.
							SpriteDefs[SpriteName] = ds;
						} else {
							Debug.Log(string.Format("Sprite {0} already defined!", SpriteName));
						}
					}
				}
			}
		}
	}

	// ---------------------------------

	// creates an album with given priority
	public static Album CreateAlbum(int priority) {
		// calc queue base for given priority
		if (AlbumQueueBase.ContainsKey(priority)) {
			// The first album at a priority gets base 0, the next 200, then 400. AddSprite counts
			// up from the base, so an album holds 200 sprites before its orders reach the next
			// album's range.
			AlbumQueueBase[priority] += 200;
		} else {
			AlbumQueueBase[priority] = 0;
		}
		int qbase = AlbumQueueBase[priority];

		// create album
		Album album = new Album(priority, qbase);
		// Registered so that ClearAlbums and Clear can reach it.
		Albums.Add(album);

		return album;
	}

	// removes album
	public static void RemoveAlbum(Album album) {
		// The sprites are destroyed first, so their atlas or texture counts are lowered before the
		// album is dropped.
		album.Clear();
		Albums.Remove(album);
	}

	// clear albulms ---
	public static void ClearAlbums() {
		foreach (Album a in Albums) {
			// Albums flagged dontdestroy keep their sprites; every album stays registered either
			// way.
			if (!a.dontdestroy) a.Clear();
		}
	}

	// clear --------
	public static void Clear() {
		foreach (Album a in Albums) {
			a.Clear();
		}
		Albums.Clear();
		// Resetting the bases lets the next albums start again at 0 for each priority.
		AlbumQueueBase = new Dictionary<int, int>();
	}

	// purge textures
	public static void Purge() {
		// remove no refs sprites

		// obtain list of entries with 0 ref count
		foreach (KeyValuePair<SpriteID, int> kv in SprRefCnt) {
			// A count of zero or below counts as unused. Keys are collected first and removed
			// afterwards, because the dictionary cannot change during enumeration.
			if (kv.Value <= 0)
				killlist.Add(kv.Key);
		}

		foreach (SpriteID spid in killlist) {
			// This forgets the cached Sprite and releases its atlas reference; atlas textures are
			// unloaded by TexturesContainer.Purge, and only when their own count is at zero.
			TexturesContainer.Release(Sprites[spid].texture);
			Sprites.Remove(spid);
			SprRefCnt.Remove(spid);
		}
		killlist.Clear();

		// remove no refs textures

		TexturesContainer.Purge();
	}

	// create sprite given the atlas sprite name
	public static DKSprite CreateSprite(string sprname, Album album, Transform parent, float width, float height, int pivottype = 0, float pivotx = 0, float pivoty = 0) {
		// Takes a reference on the whole texture at gfx/ plus sprname. If it is missing, this
		// returns null before any GameObject is created.
		Texture2D tex = TexturesContainer.Get(sprname);
		if (tex == null) {
			Debug.Log(string.Format("CreateSprite() FAILED! Texture '{0}' could not be loaded", sprname));
			return null;
		}
		// Only the part after the last '/' is kept in the object name, e.g. "ui/btn" gives
		// "spbtn".
		GameObject gob = new GameObject("sp" + sprname.Substring(sprname.LastIndexOf('/') + 1));
		SpriteRenderer sr = gob.AddComponent<SpriteRenderer>();
		DKSprite sprite = gob.AddComponent<DKSprite>();
		sprite.m_SR = sr;
        sprite.SetMaterial( GC.DefaultMaterial);
        sprite.m_Width = width;
		sprite.m_Height = height;

		// pivot
		Vector2 pivot;
		// Pivot type 0 is top-left (0,1), type 1 is the centre, and any other value uses pivotx
		// and pivoty.
		if (pivottype == 0) {
			pivot = new Vector2(0, 1);
		} else if (pivottype == 1) {
			pivot = new Vector2(0.5f, 0.5f);
		} else {
			pivot = new Vector2(pivotx, pivoty);
		}

		// frame rect
		Rect rc = new Rect(0, 0, width, height);

		// sprite
		Sprite spr = Sprite.Create(tex, rc, pivot, 1);
		// The frame starts at the texture's bottom-left corner with the given size. At one pixel
		// per unit, the sprite is width by height world units.
		sprite.m_SR.sprite = spr;
		sprite.m_Color = sr.color;

		// parent
		if (parent != null) {
			sprite.transform.SetParent(parent, false);
		}

		// defaults
		sprite.m_MasterScale = SCALEONE;
		sprite.SetScale(SCALEONE);
		sprite.SetPosVec(Vector3.zero);
		sprite.SetRotation(0);

		sprite.m_SpriteName = string.Empty;
		// Setting m_TexName while m_SpriteName stays empty makes DestroySprite release this
		// texture reference.
		sprite.m_TexName = sprname;

		sprite.m_Moving = false;
		sprite.m_Animating = false;
		sprite.m_Scaling = false;
		sprite.m_Fading = false;
		sprite.m_Rotating = false;

		// AddSprite assigns the sorting layer and order; m_Album is needed later by DestroySprite.
		album.AddSprite(sprite);
		sprite.m_Album = album;

		sprite.SetPosVec(Vector3.zero);

		return sprite;
	}

    // Create sprite from tex (xxxFromTex)
    public static DKSprite CreateSprite(Texture2D tex, Album album, Transform parent, float width, float height, int pivottype = 0, float pivotx = 0, float pivoty = 0)
    {
        // Same setup as the name-based overload, except the texture comes from the caller and no
        // reference is taken on it.
        GameObject gob = new GameObject();
        SpriteRenderer sr = gob.AddComponent<SpriteRenderer>();
        DKSprite sprite = gob.AddComponent<DKSprite>();
        sprite.m_SR = sr;
        sprite.SetMaterial(GC.DefaultMaterial);
        sprite.m_Width = width;
        sprite.m_Height = height;

        // pivot
        Vector2 pivot;
        if (pivottype == 0)
        {
            pivot = new Vector2(0, 1);
        }
        else if (pivottype == 1)
        {
            pivot = new Vector2(0.5f, 0.5f);
        }
        else
        {
            pivot = new Vector2(pivotx, pivoty);
        }

        // frame rect
        Rect rc = new Rect(0, 0, width, height);

        // sprite
        Sprite spr = Sprite.Create(tex, rc, pivot, 1);
        sprite.m_SR.sprite = spr;
        sprite.m_Color = sr.color;

        // parent
        if (parent != null)
        {
            sprite.transform.SetParent(parent, false);
        }

        // defaults
        sprite.m_MasterScale = SCALEONE;
        sprite.SetScale(SCALEONE);
        sprite.SetPosVec(Vector3.zero);
        sprite.SetRotation(0);

        sprite.m_SpriteName = string.Empty;
        // With both names empty, DestroySprite changes no count, so releasing the texture stays
        // the caller's job.
        sprite.m_TexName = string.Empty;

        sprite.m_Moving = false;
        sprite.m_Animating = false;
        sprite.m_Scaling = false;
        sprite.m_Fading = false;
        sprite.m_Rotating = false;

        album.AddSprite(sprite);
        sprite.m_Album = album;

        sprite.SetPosVec(Vector3.zero);

        return sprite;
    }

    // create sprite given the atlas sprite name
    public static DKSprite CreateSpriteFromAtlas(string sprname, Album album, Transform parent, int pivottype = 0, float pivotx = 0, float pivoty = 0) {
		// An unknown name is logged and returns null, so LoadSpriteDefs must have run first.
		if (SpriteDefs.ContainsKey(sprname)) {
			SpriteDef sdef = SpriteDefs[sprname];

			GameObject gob = new GameObject("sp" + sprname);
			SpriteRenderer sr = gob.AddComponent<SpriteRenderer>();
			DKSprite sprite = gob.AddComponent<DKSprite>();
			sprite.m_SR = sr;
            sprite.SetMaterial( GC.DefaultMaterial);

            // The size comes from the atlas frame rather than from parameters.
            sprite.m_Width = sdef.rcFrame.width;
			sprite.m_Height = sdef.rcFrame.height;

			// pivot
			if (pivottype == 0) {
				// The pivot is stored on the sprite because DestroySprite rebuilds the SpriteID
				// from m_SpriteName and m_Pivot.
				sprite.m_Pivot = new Vector2(0, 1);
			} else if (pivottype == 1) {
				sprite.m_Pivot = new Vector2(0.5f, 0.5f);
			} else {
				sprite.m_Pivot = new Vector2(pivotx, pivoty);
			}

			// sprite id
			sprite.SID = new SpriteID(sprname, sprite.m_Pivot);

			// sprite
			sprite.m_Color = sr.color;

			// parent
			if (parent != null) {
				sprite.transform.SetParent(parent, false);
			}

			// defaults
			sprite.m_MasterScale = SCALEONE;
			sprite.SetScale(SCALEONE);
			sprite.SetPosVec(Vector3.zero);
			sprite.SetRotation(0);

			// A non-empty m_SpriteName routes DestroySprite to the SprRefCnt path.
			sprite.m_SpriteName = sprname;
			sprite.m_TexName = string.Empty;

			sprite.m_Moving = false;
			sprite.m_Animating = false;
			sprite.m_Scaling = false;
			sprite.m_Fading = false;
			sprite.m_Rotating = false;

			album.AddSprite(sprite);
			sprite.m_Album = album;

			// load sprite from atlas
			if (Sprites.ContainsKey(sprite.SID)) {
				// A cached Sprite with the same name and pivot is reused and its count raised;
				// otherwise LoadSpriteFromAtlas creates one with count 1.
				sprite.m_SR.sprite = Sprites[sprite.SID];
				SprRefCnt[sprite.SID]++;
			} else {
				LoadSpriteFromAtlas(sprite, sdef);
			}

			return sprite;

		} else {
			Debug.Log(string.Format("CreateSprite() FAILED! Sprite {0} not found", sprname));
			return null;
		}
	}

	// load sprite (texture creation)
	public static bool LoadSpriteFromAtlas(DKSprite sprite, SpriteDef sdef) {
		// A name containing "_T_" is loaded from Atlases/Transparent/ and any other from
		// Atlases/Opaque/; TexturesContainer adds the gfx/ prefix.
		string texname = "Atlases/" + (sdef.AtlasName.Contains("_T_") ? "Transparent/" : "Opaque/") + sdef.AtlasName;

		// load sprite
		Texture2D tex = TexturesContainer.Get(texname);

		// fail
		if (tex == null) {
			// On failure nothing is cached and the renderer keeps no sprite.
			Debug.Log(string.Format("CreateSprite() FAILED! Texture {0} could not be loaded", sdef.AtlasName));
			return false;
		}

		// sprite created
		Sprite sp = Sprite.Create(tex, sdef.rcFrame, sprite.SID.pivot, 1);

		// SID's pivot is normalised 0..1, as Sprite.Create expects, and the frame rect is in atlas
		// pixels.
		sprite.m_SR.sprite = sp;
		// add new sprite entry with ref count 1
		Sprites[sprite.SID] = sp;
		SprRefCnt[sprite.SID] = 1;

		return true;
	}

	// destroy a sprite from album
	public static void DestroySprite(DKSprite sprite) {
		// A null sprite is ignored.
		if (sprite != null) {
			if (!string.IsNullOrEmpty(sprite.m_SpriteName)) {
				SpriteID id = new SpriteID(sprite.m_SpriteName, sprite.m_Pivot);
				// This only lowers the count. The cached Sprite survives at zero until Purge, so a
				// later create with the same name and pivot reuses it.
				if (SprRefCnt.ContainsKey(id)) SprRefCnt[id]--;
			} else if (!string.IsNullOrEmpty(sprite.m_TexName)) {
				TexturesContainer.Release(sprite.m_TexName);
			}
			// Removal from the album and destruction of the GameObject happen in every case,
			// including sprites built from a caller's Texture2D.
			sprite.m_Album.DestroySprite(sprite);
		}
	}

	static void OnDestroy() {
		Clear();
	}
}

/// <summary>
/// A group of sprites sharing one sorting layer (Priority) and a sorting-order range starting at
/// QueueBase. List position matches draw order, with later sprites drawn on top.
/// </summary>
public class Album {
	public int Priority;
	public int QueueBase;
	public bool m_Enabled;
	public bool dontdestroy;

	/// <summary>
	/// Kept in ascending sortingOrder while sprites are only appended or moved through SendToBack
	/// and BringToFront.
	/// </summary>
	public List<DKSprite> Sprites = new List<DKSprite>();

	/// <summary>
	/// Scratch copy used by Clear, because destroying a sprite removes it from Sprites during the
	/// loop.
	/// </summary>
	private List<DKSprite> killlist = new List<DKSprite>();

	/// <summary>
	/// Sprites hidden by TempDisable, so TempEnable brings back only those and leaves
	/// already-hidden sprites hidden.
	/// </summary>
	private List<DKSprite> tempdisabled = new List<DKSprite>();

	// Methods -----------------
	public Album(int pri, int qbase) {
		m_Enabled = true;
		Priority = pri;
		QueueBase = qbase;
		dontdestroy = false;
	}

	public void Enable() {
		m_Enabled = true;
		foreach (DKSprite sprite in Sprites) {
			sprite.Enable();
		}
	}

	public void Disable() {
		m_Enabled = false;
		foreach (DKSprite sprite in Sprites) {
			sprite.Disable();
		}
	}

	public void TempDisable(DKSprite sprite) {
        // Only a sprite whose renderer is currently on is recorded. This single-sprite form leaves
        // m_Enabled unchanged.
        if (sprite.GetComponent<Renderer>().enabled ==true)
        {
            tempdisabled.Add(sprite);
            sprite.Disable();
        }
    }

    // disables temporarily
    public void TempDisable() {
		m_Enabled = false;
		// list enabled only
		foreach (DKSprite sprite in Sprites) {
			if (sprite.GetComponent<Renderer>().enabled) {
				tempdisabled.Add(sprite);
                sprite.Disable();
			}
		}
	}

	// reenable after temp stuff
	public void TempEnable() {
		foreach (DKSprite sprite in tempdisabled) {
            sprite.Enable();
        }
		tempdisabled.Clear();
		m_Enabled = true;
	}

	public void AddSprite(DKSprite sprite) {
		// Priority is used directly as the sorting layer ID.
		sprite.m_SR.sortingLayerID = Priority;
		int order = QueueBase;
		// Example: QueueBase 200 and a last sprite at 205 give 206, while an empty album starts at
		// QueueBase. Gaps left by removals stay until RecalcSorting.
		if (Sprites.Count > 0) {
			order = (Sprites[Sprites.Count - 1].m_SR.sortingOrder + 1);
		}
		sprite.m_SR.sortingOrder = order;
		Sprites.Add(sprite);
	}

	public void RemoveSprite(DKSprite sprite) {
		Sprites.Remove(sprite);
	}

	public void DestroySprite(DKSprite sprite) {
		// A missing sprite is only logged; its GameObject is still destroyed.
		if (!Sprites.Contains(sprite)) {
			Debug.Log("Trying to destroy a sprite which is already destroyed: " + sprite.name);
		}

		RemoveSprite(sprite);
		Object.Destroy(sprite.gameObject);
	}

	public void RecalcSorting() {
		// Renumbers contiguously from QueueBase in list order: three sprites get QueueBase,
		// QueueBase+1 and QueueBase+2.
		int order = 0;
		foreach (DKSprite sprite in Sprites) {
			sprite.m_SR.sortingLayerID = Priority;
			sprite.m_SR.sortingOrder = QueueBase + order;
			order += 1;
		}
	}

	public void SendToBack(DKSprite sprite) {
		// Sprites not in this album are ignored; after renumbering, the moved sprite has the
		// lowest order.
		if (Sprites.Contains(sprite)) {
			Sprites.Remove(sprite);
			Sprites.Insert(0, sprite);
			RecalcSorting();
		}
	}

	public void BringToFront(DKSprite sprite) {
		if (Sprites.Contains(sprite)) {
			Sprites.Remove(sprite);
			Sprites.Add(sprite);
			RecalcSorting();
		}
	}

	public void SetPriority(int pri) {
		Priority = pri;
		RecalcSorting();
	}

	public void Fade(float start, float end, float duration, SAEB saeb) {
		// Only sprites enabled at call time fade; disabled ones keep their alpha.
		foreach (DKSprite sp in Sprites) {
			if (sp.isEnabled()) {
				sp.Fade(start, end, duration, saeb);
			}
		}
	}

	// animation state
	public bool HasMovingSprites() {
		foreach (DKSprite sp in Sprites) {
			if (sp.m_Moving) {
				return true;
			}
		}
		return false;
	}
	public bool HasAnimatingSprites() {
		foreach (DKSprite sp in Sprites) {
			if (sp.m_Animating) {
				return true;
			}
		}
		return false;
	}
	public bool HasFadingSprites() {
		foreach (DKSprite sp in Sprites) {
			if (sp.m_Fading) {
				return true;
			}
		}
		return false;
	}
	public bool HasScalingSprites() {
		foreach (DKSprite sp in Sprites) {
			if (sp.m_Scaling) {
				return true;
			}
		}
		return false;
	}

	// destroy all sprites etc
	public void Clear() {
		// The list is copied first because SM.DestroySprite reaches Album.DestroySprite, which
		// removes from Sprites. Going through SM also lowers each sprite's atlas or texture count.
		foreach (DKSprite sp in Sprites) {
			killlist.Add(sp);
		}
		foreach (DKSprite sp in killlist) {
			SM.DestroySprite(sp);
		}
		killlist.Clear();
		Sprites.Clear();
	}
}
