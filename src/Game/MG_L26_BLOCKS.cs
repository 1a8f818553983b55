/*
 * Runs a sliding-block puzzle on a grid of 100-unit cells whose top-left corner is ORG; the puzzle
 * is solved when block 0 is dragged out through the right edge. OMDown and OMUp set the grabbed
 * block index, Update records the grab offset and starts DragObject, and DragObject moves the
 * block along its one free axis each frame. Each step is checked by CheckForCollision, and the
 * block snaps to the grid on release. Blocks one cell wide move only vertically and all others
 * only horizontally. SkipMG replays a fixed move list with Mover components.
 */
using System;
using System.Collections;
using System.Xml;
using UnityEngine;

namespace Game
{
	public class MG_L26_BLOCKS : MiniGame
	{
		#region constants

		private const int NUMBLOCKS = 10;
		private const int BLOCKSIZE = 100;
		private const float ONEBLOCKMOVEDUR = 0.4f;

		#endregion

		#region vars

		public Transform ABLOCKS;
		public GameObject[] goBlocks;
		public bool attachToCenterOfMass;

		/// <summary>
		/// Top-left corner of each block in local space, a whole number of cells from ORG.
		/// </summary>
		private static Vector3[] BLOCKSTARTPOS = {	new Vector3(193, -298),
													new Vector3(193, -98),
													new Vector3(293, -98),
													new Vector3(693, -98),
													new Vector3(293, -198),
													new Vector3(293, -398),
													new Vector3(493, -398),
													new Vector3(393, -498),
													new Vector3(593, -498),
													new Vector3(193, -598)
		};

		/// <summary>
		/// Block size in cells: x is the width and y is the negated height, since rows grow
		/// downward.
		/// </summary>
		private static Vector3[] BLOCKSHAPE = { new Vector3(2, -1), new Vector3(1, -2), new Vector3(3, -1), new Vector3(1, -3), new Vector3(3, -1), new Vector3(2, -1),	new Vector3(1, -3),	new Vector3(1, -2),	new Vector3(2, -1),	new Vector3(2, -1) };
		private static Vector3 ORG = new Vector3(193, -98);
		private struct IntTrio
		{
			public int i;
			public int j;
			public int k;
			public IntTrio(int i, int j, int k) { this.i = i; this.j = j; this.k = k;}
		}
		/// <summary>
		/// Skip moves in order: block index, DIROFFSET index and number of cells.
		/// </summary>
		private IntTrio[] sol = {	new IntTrio(0, 1, 1), new IntTrio(1, 2, 3), new IntTrio(2, 3, 1), new IntTrio(4, 3, 1), new IntTrio(6, 0, 3),
									new IntTrio(5, 1, 3), new IntTrio(0, 3, 1), new IntTrio(7, 0, 2), new IntTrio(9, 1, 4), new IntTrio(1, 2, 1),
									new IntTrio(7, 2, 2), new IntTrio(5, 3, 4), new IntTrio(7, 0, 2), new IntTrio(8, 3, 3), new IntTrio(9, 3, 3),
									new IntTrio(6, 2, 3), new IntTrio(3, 2, 3), new IntTrio(2, 1, 3), new IntTrio(4, 1, 3), new IntTrio(7, 0, 2) };
		/// <summary>
		/// One cell up, right, down and left, in that order.
		/// </summary>
		private Vector3[] DIROFFSET = { new Vector3(0, 100), new Vector3(100, 0), new Vector3(0, -100), new Vector3(-100, 0) };
		
		private Mover[] mBlocks = new Mover[NUMBLOCKS];

		private GameObject goActive;

		public float DRAGDIV = 5000f;
		public float DAMPDIV = 0.1f;

		/// <summary>
		/// The board spans 600 units (six cells) in each direction from ORG.
		/// </summary>
		float MINX = ORG.x;
		float MAXX = ORG.x + 600f;
		float MINY = ORG.y - 600f;
		float MAXY = ORG.y;
		int actblk = -1;
		
		public Vector3 offset;
		private bool freezex;

		float gptimer;
		#endregion

		#region monos

		// Use this for initialization
		new void Start()
		{
			Level.Instance.CB_SaveLevel += new Level.DelegateSaveLevel(SaveData);
			Level.Instance.CB_LoadLevel += new Level.DelegateLoadLevel(LoadData);
		}

		// Update is called once per frame
		void Update ()
		{
			switch (phase)
			{
				case 0:
					break;
				// The grab-wait phase reuses the value of NUMBLOCKS (10).
				case NUMBLOCKS: // wait till user grabs one
					if (GC.Instance.blockUI)
						break;
					if (actblk >= 0)
					{
						goActive = goBlocks[actblk];
						freezex = BLOCKSHAPE[actblk].x == 1;

						// Keeps the offset only along the axis the block can move on, so the block
						// does not jump to the cursor when grabbed.
						offset = goActive.transform.position - GC.mposw;
						if (freezex)
							offset.x = 0;
						else
							offset.y = 0;

						phase++;
						// phase++ above leaves phase at 11, so this drag is not started again
						// while it runs.
						Level.Instance.StartCoroutine(DragObject());
					}
					break;
				case 20: // wait till block 0 is out
					Actions.BlockUI(true);
					gptimer = 1f;
					phase++;
					break;
				case 21:
					gptimer -= GC.dt;
					if (gptimer <= 0f)
						Level.Instance.LevelCompleted(true);
					break;
			}
		}

		IEnumerator DragObject()
		{
			yield return null;
			while (actblk >= 0)
			{
				Vector3 newpos;
				if (freezex)
					newpos = new Vector3(goActive.transform.position.x, GC.mposw.y + offset.y);
				else
					newpos = new Vector3(GC.mposw.x + offset.x, goActive.transform.position.y);

				Vector3 nptarget = ABLOCKS.InverseTransformPoint(newpos);

				if (nptarget.x < MINX)
					nptarget.x = MINX;
				if (actblk == 0)
				{
					// Block 0 alone may go two cells past the right edge, which lets it leave the
					// board.
					if (nptarget.x > (MAXX + 200f) - (BLOCKSHAPE[actblk].x * BLOCKSIZE))
						nptarget.x = (MAXX + 200f) - (BLOCKSHAPE[actblk].x * BLOCKSIZE);
				}
				else
				{
					if (nptarget.x > (MAXX) - (BLOCKSHAPE[actblk].x * BLOCKSIZE))
						nptarget.x = (MAXX) - (BLOCKSHAPE[actblk].x * BLOCKSIZE);
				}
				// Because shape.y is negative this raises the lowest top edge, e.g. a block two
				// cells high cannot go below a top of MINY + 200.
				if (nptarget.y < MINY - (BLOCKSHAPE[actblk].y * BLOCKSIZE))
					nptarget.y = MINY - (BLOCKSHAPE[actblk].y * BLOCKSIZE);
				if (nptarget.y > MAXY)
					nptarget.y = MAXY;
				
				Vector3 oldpos = goActive.transform.localPosition;
				Vector3 curpos = oldpos;
				float deltacor = freezex ? nptarget.y - oldpos.y : nptarget.x - oldpos.x;
				// Rounded distance to the target, walked below in steps along one axis.
				float disttogo = Mathf.Floor((nptarget - oldpos).magnitude + 0.5f);
				Vector3 dir = freezex ? new Vector3(0, 1) * Mathf.Sign(deltacor) : new Vector3(1, 0) * Mathf.Sign(deltacor);
				while (disttogo != 0)
				{
					// While more than a cell remains it moves a whole cell and undoes that step on
					// a collision; the last 100 units or less are walked one unit at a time,
					// stopping at the first collision.
					if (disttogo > BLOCKSIZE)
					{
						goActive.transform.localPosition += (dir * BLOCKSIZE);
						disttogo -= BLOCKSIZE;
						if (CheckForCollision())
							goActive.transform.localPosition = curpos;
						else
							curpos = goActive.transform.localPosition;
					}
					else
					{
						goActive.transform.localPosition += dir;
						disttogo -= 1;
						if (CheckForCollision())
						{
							goActive.transform.localPosition = curpos;
							break;
						}
						curpos = goActive.transform.localPosition;
					}
				}

				yield return null;
			}

			// snap to next upper left corner
			phase = NUMBLOCKS; 
			float px = goActive.transform.localPosition.x - ORG.x;
			float py = goActive.transform.localPosition.y - ORG.y;
			// Rounds to the nearest cell, e.g. an offset of 149 gives floor(1.49 + 0.5) × 100 =
			// 100.
			px = Mathf.Floor(px / BLOCKSIZE + 0.5f) * BLOCKSIZE;
			py = Mathf.Floor(py / BLOCKSIZE + 0.5f) * BLOCKSIZE;
			goActive.transform.localPosition = ORG + new Vector3(px, py);

			// check if the solution was found
			if (goActive.transform.localPosition.x >= MAXX)
			{
				Deactivate();
				phase = 20;
			}
		}
		#endregion

		#region custom

		public override void ResetMG(int b = -1)
		{
			for (int i = 0; i < NUMBLOCKS; i++)
				goBlocks[i].transform.localPosition = BLOCKSTARTPOS[i];
		}

		public void Activate()
		{
			phase = NUMBLOCKS;
		}

		public void Deactivate()
		{
			phase = 0;
		}

		public void OMDown(int blk)
		{
			actblk = blk;
		}

		public void OMUp()
		{
			actblk = -1;
		}

		bool CheckForCollision()
		{
			Rect[] myrect = new Rect[NUMBLOCKS];
			for (int i = 0; i < NUMBLOCKS; i++)
			{
				// shrink by 1 pixel to prevent overlapping rects
				float minx = goBlocks[i].transform.localPosition.x + 1;
				float maxx = goBlocks[i].transform.localPosition.x + BLOCKSHAPE[i].x * BLOCKSIZE;
				float miny = goBlocks[i].transform.localPosition.y + BLOCKSHAPE[i].y * BLOCKSIZE + 1;
				float maxy = goBlocks[i].transform.localPosition.y;
				myrect[i] = new Rect(minx, miny, Mathf.Abs(maxx - minx), Mathf.Abs(maxy - miny));
			}

			// Tests every pair (45 for ten blocks), so any overlap on the board counts, not only
			// one that involves the moving block.
			for (int i = 0; i < NUMBLOCKS - 1; i++)
			{
				for (int j = i + 1; j < NUMBLOCKS; j++)
				{
					if (myrect[i].Overlaps(myrect[j]))
						return true;
				}
			}

			return false;
		}
		#endregion

		#region actions

		public override void SkipMG()
		{
			Actions.BlockUI(true);
			// mBlocks is filled only here; manual play moves transforms directly.
			for (int i = 0; i < NUMBLOCKS; i++)
				mBlocks[i] = goBlocks[i].AddComponent<Mover>();
			StartCoroutine(MGSkip());
		}

		IEnumerator MGSkip()
		{
			ResetMG(-1);
			yield return new WaitForSeconds(1f);
			int ci = 0;
			while (ci < sol.Length)
			{
				IntTrio it = sol[ci++];
				// Time grows with distance, e.g. (4, 3, 1) moves block 4 one cell left in 0.4 s.
				float dur = it.k * ONEBLOCKMOVEDUR;
				mBlocks[it.i].MoveBy(DIROFFSET[it.j] * it.k, dur, Mover.MoveMode.MM_SMOOTHSTEP, SAEB.SAEB_STOP, 0, true);
				while(mBlocks[it.i].moving)
					yield return null;

				yield return new WaitForSeconds(0.3f);
			}

			mBlocks[0].MoveTo(new Vector3(MAXX, mBlocks[0].transform.localPosition.y), 1.5f, Mover.MoveMode.MM_SMOOTHSTEP, SAEB.SAEB_STOP, 0, true);
			while (mBlocks[0].moving)
				yield return null;
			yield return new WaitForSeconds(1f);

			Level.Instance.LevelCompleted(true);
		}

		#endregion

		#region save_load

		public void SaveData(XmlDocument xmldoc)
		{
			SaveMGData(xmldoc);
		}

		public void LoadData(XmlDocument xmldoc, bool valid)
		{
			if (valid)
				LoadMGData(xmldoc);
		}

		#endregion
	}
}
