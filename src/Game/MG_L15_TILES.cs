/*
 * A 15-tile jigsaw. Tiles start scattered over 15 side slots around a 5x3 board, and the player
 * drags each tile onto its own grid cell. Start lays out the slots and grid cells. Activate
 * shuffles which side slot each tile starts in, and UpdateTiles applies the tOrgInd and tileplaced
 * arrays to the scene. The mouse handlers then move a tile and snap it to the board or send it
 * back. Save and load persist those same two arrays, so a reload rebuilds the exact layout and
 * progress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Game
{
	public class MG_L15_TILES : MiniGame 
	{
		private const float TILEW = 160.0f;
		private const float TILEH = 160.0f;
		private const int TPR = 5;
		private const int ROWS = 3;
		private const int NUMTILES = 15;
		private const float TILEMOVEDUR = 0.3f;
		/// <summary>
		/// Board-local distance within which a released tile snaps to its grid cell.
		/// </summary>
		private const float TOLERANCE = 70.0f;
		public Clickable[] clTiles = new Clickable[NUMTILES];
		public Transform ATiles;
		public Transform ABoard;
		/// <summary>
		/// Side slot positions, indexed by slot number rather than by tile.
		/// </summary>
		private Vector3[] tOrgPos = new Vector3[NUMTILES];
		private Vector3[] tBoardPos = new Vector3[NUMTILES];
		/// <summary>
		/// For each tile, the side slot it starts in and returns to.
		/// </summary>
		private int[] tOrgInd = new int[NUMTILES];
		private int draggingtile = -1;
		private Vector3 dragoffset = Vector3.zero;
		private SpriteRenderer[] srTiles = new SpriteRenderer[NUMTILES];
		private Fader[] fTiles = new Fader[NUMTILES];
		private Mover[] mTiles = new Mover[NUMTILES];
		private bool[] tileplaced = new bool[NUMTILES];
		private int fixedtile = -1;

		private void Start()
		{
			for (int t=0; t<NUMTILES; t++){
				srTiles[t] = clTiles[t].GetComponent<SpriteRenderer>();
				fTiles[t] = clTiles[t].GetComponent<Fader>();
				mTiles[t] = clTiles[t].GetComponent<Mover>();
				clTiles[t].gameObject.SetActive(false);
			}

			// Initialize original positions of tiles 
			Vector3 pos = new Vector3(-180.0f, -640.0f, 0.0f);
			// Slots 0–3 form a column at x -180 rising from y -640 in steps of 180, ending at
			// -100.
			for (int i=0; i<4; i++){
				tOrgPos[i] = pos;
				pos = pos + new Vector3(0.0f, 180.0f, 0.0f);
			}
			pos = new Vector3(0.0f, -820.0f, 0.0f);
			// Slots 4–9 run along the bottom at y -820, from x 0 in steps of 164, ending at 820.
			for (int i=4; i<10; i++){
				tOrgPos[i] = pos;
				pos = pos + new Vector3(164.0f, 0.0f, 0.0f);
			}
			pos = new Vector3(1005.0f, -640.0f, 0.0f);
			// Slots 10–14 form a column at x 1005, rising from y -640 to 80.
			for (int i=10; i<NUMTILES; i++){
				tOrgPos[i] = pos;
				pos = pos + new Vector3(0.0f, 180.0f, 0.0f);
			}

			// Settle the board position of each tile
			for (int i=0; i<NUMTILES; i++){
				// Tile i belongs in column i%5 and row i/5, so tile 7 sits at (320, -160) relative
				// to ABoard.
				int x = i%5;
				int y = i/5;
				tBoardPos[i] = new Vector3(x*TILEW, -y*TILEH, 0.0f);
			}

			Level.Instance.CB_SaveLevel += SaveData;
			Level.Instance.CB_LoadLevel += LoadData;
		}		

		private void Update()
		{
			
		}

		public void Activate()
		{
			List<int> arr = new List<int>();
			for (int i=0; i<NUMTILES; i++){
				arr.Add(i);
			}
			int r = 0;
			for (int i=0; i<NUMTILES; i++){
				// Drawing without replacement gives each of the 15 slots to exactly one tile.
				r = arr[Random.Range(0,arr.Count)];
				tOrgInd[i] = r;
				arr.Remove(r);
				// Find the fixed tile
				if (r == 14){
					fixedtile = i;
				}
			}
			// The tile drawn into slot 14 counts as already placed, so the player places only the
			// other 14.
			tileplaced[fixedtile] = true;

			UpdateTiles();
			// Adjust the Fader for the tiles
			for (int t=0; t<NUMTILES; t++){
				fTiles[t].gameObject.SetActive(true);
				fTiles[t].FadeIn(0.2f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP);
			}
		}

		private void PlaceTile(int t)
		{
			// Place the tile
			clTiles[t].transform.SetParent(ABoard);
			// Grid positions are local to ABoard, so the tile must be reparented before it is
			// positioned.
			clTiles[t].transform.localPosition = tBoardPos[t];
			// Order 1 keeps placed tiles beneath tiles that are being dragged (1100+t) or returned
			// (1000+t).
			clTiles[t].GetComponent<SpriteRenderer>().sortingOrder = 1;
			tileplaced[t] = true;
			Level.Instance.dosave = true;

			GC.Instance.SfxPlay(SND.SFX_L15_MG_PLACETILE, false, 1.0f, true);
		}
		private void UpdateTiles()
		{
			// Place tiles to their initial random position 
			for (int t=0; t<NUMTILES; t++){
				fTiles[t].gameObject.SetActive(true);
				clTiles[t].transform.localPosition = tOrgPos[tOrgInd[t]];
			}

			// Check those that are already placed
			for (int t=0; t<NUMTILES; t++){
				if (tileplaced[t]){
					// PlaceTile also sets dosave and plays the placing sound for each tile
					// restored here.
					PlaceTile(t);
				}
			}
		}
		public void OnTileMouseDown(int t)
		{
			// A placed tile cannot be picked up again, and -1 turns the drag and release handlers
			// into no-ops.
			if (tileplaced[t]){
				draggingtile = -1;
				return;
			}
			draggingtile = t;
			clTiles[t].GetComponent<SpriteRenderer>().sortingOrder = 1100+t;
			// The offset keeps the grabbed point of the tile under the cursor instead of snapping
			// its centre there.
			dragoffset = clTiles[t].transform.position - GC.Instance.UpdateMPosW();
		}
		public void OnTileMouseUp(int t)
		{
			if (draggingtile < 0)
				return;
			// Compares the tile's released position, converted to board space, with its own cell.
			// For tile 7 released at local (380, -120), the distance is about 72.1, which exceeds
			// 70, so the tile goes back.
			Vector3 mposw = ABoard.InverseTransformPoint(GC.mposw+dragoffset);
			if ((mposw-tBoardPos[draggingtile]).magnitude <= TOLERANCE){
				// Place the tile at board
				PlaceTile(draggingtile);
				// Check for completion if all tiles are already placed on the board
				if (CheckForCompletion()){
					Actions.BlockUI(true);
					// The solved action runs as a coroutine on the Level instance rather than on
					// this component.
					Level.Instance.StartCoroutine(Actions.SpecialAction_C2_L05_MGSOLVED());
				}
			}
			// Return to original position
			else{
				clTiles[t].GetComponent<SpriteRenderer>().sortingOrder = 1000+t;
				// The tile glides back to its own side slot over TILEMOVEDUR seconds.
				mTiles[draggingtile].MoveTo(tOrgPos[tOrgInd[draggingtile]], TILEMOVEDUR, Mover.MoveMode.MM_SMOOTHSTEP, SAEB.SAEB_STOP);
			}
			draggingtile = -1;
		}
		public void OnTileMouseDrag()
		{
			if (draggingtile < 0)
				return;
			clTiles[draggingtile].transform.position = GC.Instance.UpdateMPosW()+dragoffset;
		}
		private bool CheckForCompletion()
		{
			bool alltilesplaced = true;
			for (int t=0; t<NUMTILES; t++){
				if (!tileplaced[t]){
					alltilesplaced = false;
					break;
				}
			}
			return alltilesplaced;
		}
		////////////////////////////////////
		public override void SkipMG()
		{
			Actions.BlockUI(true);
			StartCoroutine(MGSkip());
		}
		/// <summary>
		/// Moves each unplaced tile one at a time, waiting for its Mover to finish before placing
		/// it and starting the next.
		/// </summary>
		IEnumerator MGSkip()
		{
			yield return new WaitForSeconds(0.5f);
			for (int i=0; i<NUMTILES; i++){
				if (!tileplaced[i]){
					// Move the tile from the position to board
					mTiles[i].transform.SetParent(ABoard, true);
					mTiles[i].MoveTo(tBoardPos[i], 0.9f, Mover.MoveMode.MM_SMOOTHSTEPDOUBLE, SAEB.SAEB_STOP);
					while (mTiles[i].moving)
						yield return null;
					PlaceTile(i);
				}
			}

			Actions.BlockUI(true);
			Level.Instance.StartCoroutine(Actions.SpecialAction_C2_L05_MGSOLVED());
		}
		////////////////////////////////////
		public void SaveData(XmlDocument xmldoc)
		{
			SaveMGData(xmldoc);

			// Writes one tile element per tile under MGTilesData, holding its index, its side slot
			// and its placed flag.
			string[] attnames = {"ind","orgind","placed"};
			string[] attvalues = {string.Empty,string.Empty,string.Empty};
			XmlElement xmlabsroot = xmldoc.DocumentElement;
			XmlElement xmlmgroot = fileManager.createXMLElement(xmldoc, "MGTilesData");
			for (int t=0; t<NUMTILES; t++){
				// Two-digit padding, for example 7 becomes "07", still reads back as 7 with
				// int.Parse.
				attvalues[0] = t.ToString("d2");
				attvalues[1] = tOrgInd[t].ToString();
				// bool.ToString writes "True" or "False", which bool.Parse accepts on load.
				attvalues[2] = tileplaced[t].ToString();
				XmlElement xmltile = fileManager.createXMLElement(xmldoc, "tile", string.Empty, attnames, attvalues);
				xmlmgroot.AppendChild(xmltile);
			}
			xmlabsroot.AppendChild(xmlmgroot);
		}
		public void LoadData(XmlDocument xmldoc, bool valid)
		{
			if (valid){
				LoadMGData(xmldoc);

				// Tile data is restored only when spactive is set after LoadMGData has run.
				if (spactive){
					// GetElementsByTagName searches the whole save document, not only MGTilesData.
					XmlNodeList tiles = xmldoc.GetElementsByTagName("tile");
					foreach(XmlNode node in tiles){
						int ind = int.Parse(node.Attributes["ind"].Value);
						tOrgInd[ind] = int.Parse(node.Attributes["orgind"].Value);
						tileplaced[ind] = bool.Parse(node.Attributes["placed"].Value);
					}
					UpdateTiles();
				}			
		  	}
		}
	}
}
