/*
 * Runs a paper-folding puzzle on a 4x4 grid of tiles, where each cell holds a stack of tile
 * objects: front and back quads are built in Start, and the axis buttons call FoldHorizontal or
 * FoldVertical. A fold pops every tile from the cells on one side of the axis and pushes it onto
 * the mirrored cell, then rotates those tiles 180° about the FoldAxis transform. The DoFold
 * coroutine animates that turn, reorders drawing by stack position, and tests whether the tiles
 * listed in sol are all on top. Each fold is recorded as a Fold so Undo can reverse the last one,
 * SaveData can write the list, and LoadData can replay it instantly.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Game {
public class MG_L37_PAPER : MiniGame
{
	/// <summary>
	/// Grid coordinates (row, column) of the four front tiles that must each end up on top of some
	/// stack for the level to count as solved.
	/// </summary>
	private IntPair[] sol = { new IntPair(0,2), new IntPair(1,0), new IntPair(2,0), new IntPair(3,2) };

	private const int DIM = 4;    
	private const float PAPERW = 640f;
	/// <summary>
	/// 640 / 4 = 160 units per tile; UVW is the quarter of the texture that one tile samples on
	/// each axis.
	/// </summary>
	private const float TILEW = PAPERW/DIM;
	private const float UVW = 1f/4f;


	public Camera mgcam;
	public Transform APAPER;
	public Material matBack;
	public Material matFront;
	public Clickable refAxisButtonH0;
	public Clickable refAxisButtonH1;
	public Clickable refAxisButtonV0;
	public Clickable refAxisButtonV1;

	public Transform FoldAxis;
	private const float anchorX = 0f;
	private const float anchorY = -1f;
	private Vector3 pivot;
	private Vector3 TopLeft;
	private GameObject[,] goTilesBack = new GameObject[4,4];
	private GameObject[,] goTilesFront = new GameObject[4,4];
	/// <summary>
	/// One stack per cell, top first; the top tile is the one drawn above the others in that cell.
	/// </summary>
	private Stack<GameObject>[,] sTiles = new Stack<GameObject>[4,4];
	/// <summary>
	/// Three buttons per direction, one per inner grid line; index k is the line between rows (or
	/// columns) k and k+1.
	/// </summary>
	private Clickable[] hAxesBtn = new Clickable[3];
	private Clickable[] vAxesBtn = new Clickable[3];
	/// <summary>
	/// Tiles moved by the current fold or unfold; they are parented to FoldAxis while it turns.
	/// </summary>
	private List<GameObject> foldList = new List<GameObject>();

	private const float FOLDDUR = 1f;
	/// <summary>
	/// start, end and time are set by the fold methods just before DoFold or FoldInstant reads
	/// them, so only one fold can run at a time.
	/// </summary>
	private Vector3 start;
	private Vector3 end;
	private float time;
	private float gptimer;

	public GameObject goBtnUndo;

	/// <summary>
	/// Recorded folds in order; Undo removes from the end, so they are reversed last-first.
	/// </summary>
	private List<Fold> moves = new List<Fold>();

	/// <summary>
	/// Used as a Dictionary key; a struct with no custom equality compares by its field values, so
	/// equal coordinates find the same entry.
	/// </summary>
	private struct IntPair {
		public int i;
		public int j;
		public IntPair(int i, int j) { this.i=i; this.j=j;}
	}

	/// <summary>
	/// axis is "h" or "v" followed by the axis index, folds maps each source cell to how many tiles
	/// left it, and axesoff lists the buttons this fold hid.
	/// </summary>
	private struct Fold {
		public string axis;
		public Dictionary<IntPair, int> folds;
		public List<int> axesoff;
		public Fold(string ax, Dictionary<IntPair, int> f, List<int> ao) {
			axis = ax; folds = f; axesoff = ao;
		}
	}


	/// <summary>
	/// Hooks save and load, builds all 32 tile quads and their stacks, and creates the six axis
	/// buttons.
	/// </summary>
	void Start() {
		Level.Instance.CB_SaveLevel += SaveData;
		Level.Instance.CB_LoadLevel += LoadData;

		// The minigame camera copies the main camera's size, aspect and viewport rect so both
		// frame the scene the same way.
		Camera cam = GC.Instance.camMain;
		mgcam.orthographicSize = cam.orthographicSize;
		mgcam.aspect = cam.aspect;
		mgcam.rect = cam.rect;

		pivot = new Vector3(0f,-TILEW);
		TopLeft = new Vector3(-PAPERW/2f, PAPERW/2f);

		for (int i=0; i<DIM; i++) {
			for (int j=0; j<DIM; j++) {
				sTiles[i,j] = new Stack<GameObject>();
				goTilesBack[i,j] = CreateTileBack(i,j);
				goTilesBack[i,j].transform.SetParent(APAPER, false);
				goTilesBack[i,j].transform.localPosition = TopLeft+new Vector3(TILEW*j, -i*TILEW);
				goTilesFront[i,j] = CreateTileFront(i,j);
				goTilesFront[i,j].transform.SetParent(APAPER, false);
				goTilesFront[i,j].transform.localPosition = TopLeft+new Vector3(j*TILEW, -i*TILEW);
				// Front is pushed first and back second, so every stack starts with the back tile
				// on top.
				sTiles[i,j].Push(goTilesFront[i,j]);
				sTiles[i,j].Push(goTilesBack[i,j]);
			}
		}
		SetSortingOrder();

		for (int i=0; i<vAxesBtn.Length; i++) {
			if (i<2)
				vAxesBtn[i] = Instantiate(refAxisButtonV0, APAPER);
			else
				vAxesBtn[i] = Instantiate(refAxisButtonV1, APAPER);
			// Vertical buttons sit under the paper at x = -160, 0 and 160, the inner grid lines;
			// the horizontal ones go to the right at y = 160, 0 and -160.
			vAxesBtn[i].transform.localPosition = new Vector3(-PAPERW/2f+(i+1)*TILEW, -PAPERW/2f-191f);
			// A C# for loop shares one variable across iterations, so each lambda gets its own
			// copy; otherwise every button would see the final value 3.
			int j=i;
			vAxesBtn[i].Click.AddListener(() => FoldVertical(j));

			if (i<2)
				hAxesBtn[i] = Instantiate(refAxisButtonH0, APAPER);
			else
				hAxesBtn[i] = Instantiate(refAxisButtonH1, APAPER);
			hAxesBtn[i].transform.localPosition = new Vector3(PAPERW/2f+286f, PAPERW/2f-(i+1)*TILEW);
			hAxesBtn[i].Click.AddListener(() => FoldHorizontal(j));
		}

		phase = -1;
	}

	void Update() {
		if (phase == 0) {
		}
	}

	/// <summary>
	/// Builds one back-face quad for row yi, column xi, sampling its quarter of the texture with
	/// row 0 at the top.
	/// </summary>
	GameObject CreateTileBack(int yi, int xi) {
		float uvX = xi*UVW;
		// Example: tile [0,1] gets uvX = 0.25 and uvY = 0.75, so it samples u 0.25 to 0.5 and v
		// 0.75 to 1.
		float uvY = (3-yi)*UVW;

		GameObject go = new GameObject();
		go.layer = LayerMask.NameToLayer("MG");
		MeshFilter mf = go.AddComponent<MeshFilter>();
		MeshRenderer mr = go.AddComponent<MeshRenderer>();
		Mesh mesh = new Mesh();
		mf.mesh = mesh;
		mr.material = matBack;
		mr.sortingLayerName = "ZOOM";
		mr.sortingOrder = 100;

		// Adding pivot (0, -160) makes the quad span y from -160 to 0, so the tile's local origin
		// is its top-left corner, which matches the positions set in Start.
		Vector3[] vertices = new Vector3[] 
		{
			new Vector3(0f, 0f, 0f)+pivot,
			new Vector3(0f, TILEW, 0f)+pivot,
			new Vector3(TILEW, TILEW, 0f)+pivot,
			new Vector3(TILEW, 0f, 0f)+pivot
		};
		mesh.vertices = vertices;
		Vector2[] uv = new Vector2[] 
		{
			new Vector2(uvX,uvY),
			new Vector2(uvX,uvY+UVW),
			new Vector2(uvX+UVW,uvY+UVW),
			new Vector2(uvX+UVW,uvY)
		};
		mesh.uv = uv;
		mesh.triangles = new int[] { 0, 1, 2, 2, 3, 0 };
		// The name is seven characters, such as "B[1,2] ", which SetName depends on.
		go.name = string.Format("B[{0},{1}] ", yi, xi);
		SetName(go);

		return go;
	}

	/// <summary>
	/// Builds the front-face quad, with u mirrored and the opposite triangle winding from the back
	/// quad.
	/// </summary>
	GameObject CreateTileFront(float yi, float xi) {
		// Example: column 0 gives uvX = 1, and the vertices use uvX - UVW, so it samples u from 1
		// down to 0.75, a left-right mirror of the back's mapping.
		float uvX = (DIM-xi)*UVW;
		float uvY = (DIM-1-yi)*UVW;

		GameObject go = new GameObject();
		go.layer = LayerMask.NameToLayer("MG");
		MeshFilter mf = go.AddComponent<MeshFilter>();
		MeshRenderer mr = go.AddComponent<MeshRenderer>();
		Mesh mesh = new Mesh();
		mf.mesh = mesh;
		mr.material = matFront;
		mr.sortingLayerName = "ZOOM";
		mr.sortingOrder = 100;

		Vector3[] vertices = new Vector3[] 
		{
			new Vector3(0, 0, 0)+pivot,
			new Vector3(0, TILEW, 0)+pivot,
			new Vector3(TILEW, TILEW, 0)+pivot,
			new Vector3(TILEW, 0, 0)+pivot
		};
		mesh.vertices = vertices;
		Vector2[] uv = new Vector2[] 
		{
			new Vector2(uvX,uvY),
			new Vector2(uvX,uvY+UVW),
			new Vector2(uvX-UVW,uvY+UVW),
			new Vector2(uvX-UVW,uvY)
		};
		mesh.uv = uv;
		// The reversed index order flips which way the quad faces compared with the back quad.
		mesh.triangles = new int[] { 2, 1, 0, 0, 3, 2 };
		go.name = string.Format("F[{0},{1}] ", (int)yi, (int)xi);
		SetName(go);

		return go;
	}

	/// <summary>
	/// Folds the part of the paper above or below horizontal line haxis over onto the other side;
	/// with instant set, it jumps to the end pose and does not record a move.
	/// </summary>
	void FoldHorizontal(int haxis, bool instant=false) {
		Actions.BlockUI(true);
		foldList.Clear();
		// FoldAxis is reset before tiles are parented to it, so the new fold starts from an
		// unturned pivot.
		FoldAxis.localEulerAngles = Vector3.zero;

		Dictionary<IntPair, int> cntDic = new Dictionary<IntPair, int>();
		List<int> axesoffS = new List<int>();
		int n;
		// Axes 0 and 1 fold the top rows down, and axis 2 folds the bottom row up, so the smaller
		// part always moves: axis 0 moves 1 row, axis 1 moves 2 rows, axis 2 moves 1 row.
		if (haxis<DIM/2f) {
			// Hides this axis and every axis above it, since those rows will be empty; only
			// buttons that were still shown are recorded, so undo brings back exactly these.
			for (int i=haxis; i>=0; i--) {
				if (hAxesBtn[i].gameObject.activeSelf) {
					hAxesBtn[i].gameObject.SetActive(false);
					axesoffS.Add(i);
				}
			}

			for (int i=0; i<=haxis; i++) {
				for (int j=0; j<DIM; j++) {
					n = 0;
					float zind = -0.1f;
					while (sTiles[i,j].Count>0) {
						var item = sTiles[i,j].Pop();
						foldList.Add(item);
						// Moved tiles get a +100 boost so they draw above the still paper while
						// turning, until SetSortingOrder resets the orders.
						item.GetComponent<Renderer>().sortingOrder += 100;
						SetName(item);
						// Row i lands on row 2*haxis+1-i; for haxis = 1, row 0 goes to 3 and row 1
						// to 2. Popping and pushing reverses the stack order, which is the flip.
						sTiles[(haxis+(haxis+1-i)),j].Push(item);
						item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, zind);
						zind += 0.01f;
						++n;
					}
					// The count per source cell lets the unfold pop exactly this many tiles back
					// off the target cell.
					cntDic[new IntPair(i,j)] = n;
				}
			}

			// If every source cell was empty, nothing turns and no move is recorded; only input is
			// released.
			if (foldList.Count>0) {
				// The pivot is placed on the axis button's line; with world positions kept, the
				// tiles turn about that line.
				FoldAxis.position = hAxesBtn[haxis].transform.position+new Vector3(0f,0f,-0.1f);
				foreach (var go in foldList) {
					go.transform.SetParent(FoldAxis, true);
				}
				time = 0f;
				start = Vector3.zero;
				end = new Vector3(-180f, 0f);
				if (instant)
					FoldInstant();
				else {
					Level.Instance.StartCoroutine(DoFold());
					moves.Add(new Fold("h"+haxis, cntDic, axesoffS));
				}
			}
			else
				Actions.BlockUI(false);
		}
		else {
			for (int i=haxis; i<hAxesBtn.Length; i++) {
				if (hAxesBtn[i].gameObject.activeSelf) {
					hAxesBtn[i].gameObject.SetActive(false);
					axesoffS.Add(i);
				}
			}

			// Rows 3 down to haxis+1 are moved; row i goes to 2*haxis+1-i, so for haxis = 2, row 3
			// goes to 2.
			for (int i=DIM-1; i>haxis; i--) {
				for (int j=0; j<DIM; j++) {
					n = 0;
					float zind = -1f;
					while (sTiles[i,j].Count>0) {
						var item = sTiles[i,j].Pop();
						foldList.Add(item);
						item.GetComponent<Renderer>().sortingOrder += 100;
						SetName(item);
						sTiles[haxis-(i-(haxis+1)),j].Push(item);
						item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, zind);
						zind += 0.1f;
						++n;
					}
					cntDic[new IntPair(i,j)] = n;
				}
			}

			if (foldList.Count>0) {
				FoldAxis.position = hAxesBtn[haxis].transform.position+new Vector3(0f,0f,-1f);
				foreach (var go in foldList) {
					go.transform.SetParent(FoldAxis, true);
				}
				time = 0f;
				start = Vector3.zero;
				end = new Vector3(180f, 0f);
				if (instant)
					FoldInstant();
				else {
					Level.Instance.StartCoroutine(DoFold());
					moves.Add(new Fold("h"+haxis, cntDic, axesoffS));
				}
			}
			else
				Actions.BlockUI(false);
		}
	}

	/// <summary>
	/// Vertical version of FoldHorizontal: the same steps with columns and a turn about y, so
	/// sTiles is indexed [row, column] as sTiles[j,i].
	/// </summary>
	void FoldVertical(int vaxis, bool instant=false) {
		Actions.BlockUI(true);
		foldList.Clear();
		FoldAxis.localEulerAngles = Vector3.zero;

		Dictionary<IntPair, int> cntDic = new Dictionary<IntPair, int>();
		List<int> axesoffS = new List<int>();
		int n;
		if (vaxis<DIM/2f) {
			for (int i=vaxis; i>=0; i--) {
				if (vAxesBtn[i].gameObject.activeSelf) {
					vAxesBtn[i].gameObject.SetActive(false);
					axesoffS.Add(i);
				}
			}

			for (int i=0; i<=vaxis; i++) {
				for (int j=0; j<DIM; j++) {
					n = 0;
					float zind = -0.1f;
					while (sTiles[j,i].Count>0) {
						var item = sTiles[j,i].Pop();
						foldList.Add(item);
						item.GetComponent<Renderer>().sortingOrder += 100;
						SetName(item);
						// Column i lands on column 2*vaxis+1-i; for vaxis = 0, column 0 goes to
						// column 1.
						sTiles[j,(vaxis+(vaxis+1-i))].Push(item);
						item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, zind);
						zind += 0.01f;
						++n;
					}
					cntDic[new IntPair(j,i)] = n;
				}
			}

			if (foldList.Count>0) {
				FoldAxis.position = vAxesBtn[vaxis].transform.position+new Vector3(0f,0f,-0.1f);
				foreach (var go in foldList) {
					go.transform.SetParent(FoldAxis, true);
				}
				time = 0f;
				start = Vector3.zero;
				end = new Vector3(0f, -180f);
				if (instant)
					FoldInstant();
				else {
					Level.Instance.StartCoroutine(DoFold());
					moves.Add(new Fold("v"+vaxis, cntDic, axesoffS));
				}
			}
			else
				Actions.BlockUI(false);
		}
		else {
			for (int i=vaxis; i<vAxesBtn.Length; i++) {
				if (vAxesBtn[i].gameObject.activeSelf) {
					vAxesBtn[i].gameObject.SetActive(false);
					axesoffS.Add(i);
				}
			}

			for (int i=DIM-1; i>vaxis; i--) {
				for (int j=0; j<DIM; j++) {
					n = 0;
					float zind = -1f;
					while (sTiles[j,i].Count>0) {
						var item = sTiles[j,i].Pop();
						foldList.Add(item);
						item.GetComponent<Renderer>().sortingOrder += 100;
						SetName(item);
						sTiles[j,vaxis-(i-(vaxis+1))].Push(item);
						item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, zind);
						zind += 0.1f;
						++n;
					}
					cntDic[new IntPair(j,i)] = n;
				}
			}

			if (foldList.Count>0) {
				FoldAxis.position = vAxesBtn[vaxis].transform.position+new Vector3(0f,0f,-1f);
				foreach (var go in foldList) {
					go.transform.SetParent(FoldAxis, true);
				}
				time = 0f;
				start = Vector3.zero;
				end = new Vector3(0f, 180f);
				if (instant)
					FoldInstant();
				else {
					Level.Instance.StartCoroutine(DoFold());
					moves.Add(new Fold("v"+vaxis, cntDic, axesoffS));
				}
			}
			else
				Actions.BlockUI(false);
		}
	}

	/// <summary>
	/// Reverses a recorded horizontal fold: shows its hidden buttons again, moves the counted tiles
	/// back to their source cells, and animates the turn from ±180° back to 0.
	/// </summary>
	void UnFoldHorizontal(Fold move) {
		Actions.BlockUI(true);
		foldList.Clear();
		FoldAxis.localEulerAngles = Vector3.zero;

		int n;

		// The axis index is the text after the leading "h".
		int haxis = int.Parse(move.axis.Substring(1));
		if (haxis<DIM/2f) {
			foreach (var axisi in move.axesoff)
				hAxesBtn[axisi].gameObject.SetActive(true);

			// Works only for the most recent fold: its tiles are the top n of each target stack.
			// Popping them and pushing again reverses them a second time, which restores the
			// source stack's first order.
			foreach (var k in move.folds) {
				int i = k.Key.i;
				int j = k.Key.j;
				n = k.Value;
				float zind = -0.01f;
				while (n>0) {
					var item = sTiles[(haxis+(haxis+1-i)),j].Pop();
					foldList.Add(item);
					item.GetComponent<Renderer>().sortingOrder += 100;
					SetName(item);
					sTiles[i,j].Push(item);
					item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, zind);
					zind -= 0.01f;
					--n;
				}
			}

			if (foldList.Count>0) {
				end = Vector3.zero;
				// The pivot is set to the folded angle before the tiles are parented, so they
				// attach as they lie now and DoFold turns them back to flat.
				start = new Vector3(-180f, 0f); FoldAxis.localEulerAngles = start;
				FoldAxis.position = hAxesBtn[haxis].transform.position+new Vector3(0f,0f,-0.1f);
				foreach (var go in foldList) {
					go.transform.SetParent(FoldAxis, true);
				}
				time = 0f;
				Level.Instance.StartCoroutine(DoFold());
			}
			else
				Actions.BlockUI(false);
		}
		else {
			foreach (var axisi in move.axesoff)
				hAxesBtn[axisi].gameObject.SetActive(true);
			
			foreach (var k in move.folds) {
				int i = k.Key.i;
				int j = k.Key.j;
				n = k.Value;
				float zind = -0.01f;
				while (n>0) {
					var item = sTiles[haxis-(i-(haxis+1)),j].Pop();
					foldList.Add(item);
					item.GetComponent<Renderer>().sortingOrder += 100;
					SetName(item);
					sTiles[i,j].Push(item);
					item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, zind);
					zind -= 0.1f;
					--n;
				}
			}

			if (foldList.Count>0) {
				end = Vector3.zero;
				start = new Vector3(180f, 0f); FoldAxis.localEulerAngles = start;
				FoldAxis.position = hAxesBtn[haxis].transform.position+new Vector3(0f,0f,-1f);
				foreach (var go in foldList) {
					go.transform.SetParent(FoldAxis, true);
				}
				time = 0f;
				Level.Instance.StartCoroutine(DoFold());
			}
			else
				Actions.BlockUI(false);
		}
	}

	/// <summary>
	/// Vertical version of UnFoldHorizontal; keys in move.folds are [row, column], and the target
	/// column is 2*vaxis+1-j.
	/// </summary>
	void UnFoldVertical(Fold move) {
		Actions.BlockUI(true);
		foldList.Clear();
		FoldAxis.localEulerAngles = Vector3.zero;

		int n;

		int vaxis = int.Parse(move.axis.Substring(1));
		if (vaxis<DIM/2f) {
			foreach (var axisi in move.axesoff)
				vAxesBtn[axisi].gameObject.SetActive(true);
			
			foreach (var k in move.folds) {
				int i = k.Key.i;
				int j = k.Key.j;
				n = k.Value;
				float zind = -0.1f;
				while (n>0) {
					var item = sTiles[i,(vaxis+(vaxis+1-j))].Pop();
					foldList.Add(item);
					item.GetComponent<Renderer>().sortingOrder += 100;
					sTiles[i,j].Push(item);
					item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, zind);
					zind += 0.01f;
					--n;
				}
			}

			if (foldList.Count>0) {
				end = Vector3.zero;
				start = new Vector3(0f, -180f); FoldAxis.localEulerAngles = start;
				FoldAxis.position = vAxesBtn[vaxis].transform.position+new Vector3(0f,0f,-0.1f);
				foreach (var go in foldList) {
					go.transform.SetParent(FoldAxis, true);
				}
				time = 0f;
				Level.Instance.StartCoroutine(DoFold());
			}
			else
				Actions.BlockUI(false);
		}
		else {
			foreach (var axisi in move.axesoff)
				vAxesBtn[axisi].gameObject.SetActive(true);
			
			foreach (var k in move.folds) {
				int i = k.Key.i;
				int j = k.Key.j;
				n = k.Value;
				float zind = -1f;
				while (n>0) {
					var item = sTiles[i,vaxis-(j-(vaxis+1))].Pop();
					foldList.Add(item);
					item.GetComponent<Renderer>().sortingOrder += 100;
					sTiles[i,j].Push(item);
					item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, zind);
					zind += 0.1f;
					--n;
				}
			}

			if (foldList.Count>0) {
				end = Vector3.zero;
				start = new Vector3(0f, 180f); FoldAxis.localEulerAngles = start;
				FoldAxis.position = vAxesBtn[vaxis].transform.position+new Vector3(0f,0f,-1f);
				foreach (var go in foldList) {
					go.transform.SetParent(FoldAxis, true);
				}
				time = 0f;
				Level.Instance.StartCoroutine(DoFold());
			}
			else
				Actions.BlockUI(false);
		}
	}

	/// <summary>
	/// Animates FoldAxis from start to end over FOLDDUR seconds, then puts the tiles back under
	/// APAPER, saves, and checks for a win; input stays blocked until it ends.
	/// </summary>
	IEnumerator DoFold() {
		GC.Instance.SfxPlay(SND.SFX_L37_MG_FOLDINGPAPER, false, 1f, true);

		bool sorted = false;
		while (time<FOLDDUR) {
			yield return null;
			time += GC.dt;
			if (time>FOLDDUR) time=FOLDDUR;
			// At the halfway point the paper is edge-on, so the new stack order can be applied
			// there without a visible jump in drawing order.
			if ((time/FOLDDUR)>=0.5f && !sorted) {
				SetSortingOrder();
				sorted = true;
			}
			FoldAxis.localEulerAngles = Vector3.Lerp(start, end, time/FOLDDUR);
		}

		// World positions are kept, so the tiles hold their turned pose after leaving the pivot.
		foreach (var go in foldList)
			go.transform.SetParent(APAPER, true);
		SetSortingOrder();

		Level.Instance.dosave = true;
		goBtnUndo.SetActive(moves.Count>0);

		// Counts sol tiles that are on top of any stack; each tile object sits in one stack, so
		// each one adds at most 1 and a count of 4 means all of them show.
		int cnt = 0;
		for (int i=0; i<DIM; i++) {
			for (int j=0; j<DIM; j++) {
				for (int k=0; k<sol.Length; k++)
					if (sTiles[i,j].Count>0 && sTiles[i,j].Peek()==goTilesFront[sol[k].i,sol[k].j])
						++cnt;
			}
		}
		// On a win, input stays blocked through the delay and LevelCompleted; otherwise it is
		// released for the next move.
		if (cnt==sol.Length) {
			yield return new WaitForSeconds (1.5f);
			Level.Instance.LevelCompleted (true);
		}
		else
			Actions.BlockUI(false);
	}

	/// <summary>
	/// Used when replaying loaded moves: applies the end rotation at once with no sound, no save,
	/// no win check and no input release.
	/// </summary>
	void FoldInstant() {
		FoldAxis.localEulerAngles = end;
		foreach (var go in foldList)
			go.transform.SetParent(APAPER, true);
		SetSortingOrder();
	}

	/// <summary>
	/// Renumbers every stack from its top: the top tile gets sorting order 100 and z = -0.09, and
	/// each tile below gets one less in order and 0.01 more in z.
	/// </summary>
	void SetSortingOrder() {
		for (int i=0; i<DIM; i++) {
			for (int j=0; j<DIM; j++) {
				int n = sTiles[i,j].Count;
				if (n>0) {
					int ord = 100;
					float zind = -0.09f;
					// Enumerating a Stack yields items from the top down, the same order as Pop.
					foreach (var go in sTiles[i,j]) {
						go.GetComponent<Renderer>().sortingOrder = ord--;
						SetName(go);
						go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, zind);
						zind += 0.01f;
					}
				}
			}
		}
	}

	/// <summary>
	/// Keeps the first seven characters (such as "F[2,3] ") and appends the sorting order as three
	/// digits, for example "F[2,3] 100".
	/// </summary>
	void SetName(GameObject go) {
		go.name = go.name.Substring(0,7)+go.GetComponent<Renderer>().sortingOrder.ToString("d3");
	}

	/// <summary>
	/// Removes and reverses the last recorded fold; expects at least one move, since with none
	/// moves[-1] throws.
	/// </summary>
	public void Undo() {
		int i = moves.Count-1;
		Fold move = moves[i];
		moves.RemoveAt(i);
		if (moves.Count==0)
			goBtnUndo.SetActive(false);

		if (move.axis[0]=='h')
			UnFoldHorizontal(move);
		else if (move.axis[0]=='v')
			UnFoldVertical(move);
	}

	/// <summary>
	/// Replays loaded moves instantly. The axis index is read as one digit, which covers axes 0 to
	/// 2.
	/// </summary>
	void PlayMoves() {
		goBtnUndo.SetActive(false);
		if (moves.Count>0) {
			// Instant folds never add to moves, so this loop does not change the list it iterates
			// over.
			foreach (var move in moves) {
				if (move.axis[0]=='h')
					FoldHorizontal(int.Parse(move.axis.Substring(1,1)), true);
				else if (move.axis[0]=='v')
					FoldVertical(int.Parse(move.axis.Substring(1,1)), true);
			}
			goBtnUndo.SetActive(true);
		}
	}

	public override void SkipMG() {
		Actions.BlockUI(true);
		StartCoroutine(MGSkip());
	}

	/// <summary>
	/// Undoes every move, waiting for each unfold to release input, then plays the folds H0, H2 and
	/// V0, the last of which triggers the win check in DoFold.
	/// </summary>
	IEnumerator MGSkip() {
		while(goBtnUndo.activeSelf) {
			Undo();
			while(GC.Instance.blockUI)
				yield return null;
		}

		// Input is blocked again before each pause because DoFold releases it after a fold that
		// does not solve the puzzle.
		Actions.BlockUI(true);
		yield return new WaitForSeconds(0.7f);
		FoldHorizontal(0);
		while(GC.Instance.blockUI)
			yield return null;

		Actions.BlockUI(true);
		yield return new WaitForSeconds(0.5f);
		FoldHorizontal(2);
		while(GC.Instance.blockUI)
			yield return null;

		Actions.BlockUI(true);
		yield return new WaitForSeconds(0.5f);
		FoldVertical(0);
		while(GC.Instance.blockUI)
			yield return null;
	}

	/// <summary>
	/// Appends an MGPaperData element with one "fold" element per move, holding the axis attribute,
	/// a "nums" child per source cell (i, j, cnt) and an "axisoff" child per hidden button index.
	/// </summary>
	public void SaveData(XmlDocument xmldoc) {
		SaveMGData(xmldoc);

		string[] attrtag = new string[]{"axis"};
		string[] attrval = new string[1]{string.Empty};
		string[] ftag = new string[]{"i", "j", "cnt"};
		string[] fval = new string[3]{string.Empty,string.Empty,string.Empty};

		XmlElement root = xmldoc.DocumentElement;
		XmlElement eleMGData = fileManager.createXMLElement(xmldoc, "MGPaperData", string.Empty, null, null);
		for (int n=0; n<moves.Count; n++) {
			attrval[0] = moves[n].axis;
			XmlElement eleMove = fileManager.createXMLElement(xmldoc, "fold", string.Empty, attrtag, attrval);
			foreach (var k in moves[n].folds) {
				fval[0] = k.Key.i.ToString();
				fval[1] = k.Key.j.ToString();
				fval[2] = k.Value.ToString();
				XmlElement eleMoveFold = fileManager.createXMLElement(xmldoc, "nums", string.Empty, ftag, fval);
				eleMove.AppendChild(eleMoveFold);
			}
			foreach (var axisi in moves[n].axesoff) {
				XmlElement eleAxisOff = fileManager.createXMLElement(xmldoc, "axisoff", axisi.ToString(), null, null);
				eleMove.AppendChild(eleAxisOff);
			}
			eleMGData.AppendChild(eleMove);
		}
		root.AppendChild(eleMGData);
	}

	/// <summary>
	/// Rebuilds moves from saved "fold" elements and replays them instantly; does nothing when
	/// valid is false.
	/// </summary>
	public void LoadData(XmlDocument xmldoc, bool valid) {
		if (valid) {
			LoadMGData(xmldoc);
			moves.Clear();
			// Searches the whole document by tag name, not only under MGPaperData.
			XmlNodeList MovesList = xmldoc.GetElementsByTagName("fold");
			foreach (XmlNode move in MovesList) {
				XmlNodeList cl = move.ChildNodes;
				Dictionary<IntPair, int> cntDic = new Dictionary<IntPair, int>();
				List<int> axesoffS = new List<int>();
				foreach (XmlNode node in cl) {
					if (node.Name == "nums")
						cntDic[new IntPair(int.Parse(node.Attributes["i"].Value), int.Parse(node.Attributes["j"].Value))] = int.Parse(node.Attributes["cnt"].Value);
					else if(node.Name == "axisoff")
						axesoffS.Add(int.Parse(node.InnerText));
				}
				moves.Add(new Fold(move.Attributes["axis"].Value, cntDic, axesoffS));
			}
			// The replayed folds leave input blocked, so it is released here once all of them are
			// applied.
			PlayMoves();
			Actions.BlockUI(false);
		}
	}
}
}
