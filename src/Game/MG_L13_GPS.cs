/*
 * Drives a maze puzzle in which the player steers through a 252x252 passability grid loaded from a
 * bit file, while the maze sprite is moved and rotated under a fixed view. Update is a phase
 * machine. Phase 0 finds the next intersection ahead; if only one way is open it moves or turns
 * automatically, otherwise it lights the arrow buttons and waits in phase 20 for OnClickedDir.
 * Moves (7 then 10) and turns (8 or 9, then 15) start Mover or Rotator animations and poll them
 * before returning to phase 0. curX, curY and curD are shared by every step, coordinates wrap
 * around the map edges, and reaching the goal cell completes the level once.
 */
using System.Collections;
using System.Xml;
using UnityEngine;

namespace Game
{
	public class MG_L13_GPS : MiniGame
	{
		// map is size 252x252 (the file is written from bottom to top)
		// start position is at (131, 102) (using corners as origin)
		// goal is at (214, 194)

		// scale: a unit in units is 25 in city units
		private float scale = 25;
		private const float citytotaxibasescale = 25;

		public GameObject goMaze = null;
		public GameObject goAMarker = null;
		public SpriteRenderer srMarker = null;
		public SpriteRenderer srLeft = null;
		public SpriteRenderer srForward = null;
		public SpriteRenderer srRight = null;

		private Mover mMaze;
		public Rotator rMaze = null;
		private GameObject goParent;

		/// <summary>
		/// UpdateMarker points the arrow at whichever of these is nearest.
		/// </summary>
		public GameObject[] goGoal = new GameObject[5];

		private const int MAPWF = 252;
		private const int MAPHWF = 126;

		private const int STARTX = 131;
		private const int STARTY = 102;

		private const int GOALX = 214;
		private const int GOALY = 194;

		private const float SPEED = 10.0f;
		private const float ROTDUR = 0.8f;

		private BitArray baMaze;

		/// <summary>
		/// Heading 0..3; turning right adds 1 and turning left adds 3, both modulo 4.
		/// </summary>
		private int curD;
		public int curX = STARTX;
		public int curY = STARTY;

		private int tarX;
		private int tarY;

		private bool cangof;
		private bool cangor;
		private bool cangol;
		private int numavaildirs;

		/// <summary>
		/// Rows are indexed by heading and columns by relative direction (0 forward, 1 right, 2
		/// back, 3 left). Heading 0 moves forward to Y-1 and right to X+1; heading 1 moves forward
		/// to X+1 and right to Y+1.
		/// </summary>
		private int[][] DIRDX = new int[][]
		{
			new int[]{ 0, 1, 0, -1},
			new int[]{ 1, 0, -1, 0},
			new int[]{ 0,-1, 0, 1},
			new int[]{-1, 0, 1, 0}
		};

		private int[][] DIRDY = new int[][]
		{
			new int[]{-1, 0, 1, 0},
			new int[]{ 0, 1, 0,-1},
			new int[]{ 1, 0,-1, 0},
			new int[]{ 0,-1, 0, 1}
		};


		void Start()
		{
			Level.Instance.CB_SaveLevel += SaveData;
			Level.Instance.CB_LoadLevel += LoadData;
			// -1 has no branch in Update, so nothing moves until phase becomes 0.
			phase = -1;

			var t = (TextAsset)Resources.Load("gamedata/Maze");
			// A set bit marks a passable cell; BitArray reads each byte starting from its least
			// significant bit.
			baMaze = new BitArray(t.bytes);

			// flip the array to match with map
			for (int j = 0; j < MAPHWF; j++)
			{
				for (int i = 0; i < MAPWF; i++)
				{
					// Swaps row j with row 251 - j. Only the first 126 rows are visited, so each
					// pair is swapped exactly once.
					bool b = baMaze[j * MAPWF + i];
					baMaze[j * MAPWF + i] = baMaze[(MAPHWF * 2 - 1 - j) * MAPWF + i];
					baMaze[(MAPHWF * 2 - 1 - j) * MAPWF + i] = b;
				}
			}

			for (int i = 1; i < 5; i++) // move the other goals onto the first one
			{
				goGoal[i].transform.localPosition = goGoal[0].transform.localPosition;
			}

			mMaze = goMaze.GetComponent<Mover>();
			goParent = goMaze.transform.parent.gameObject;

			SetCurMapPos();
			// curD has not been set before this point, so the heading starts at 0.
			goParent.transform.localEulerAngles = new Vector3(0, 0, curD * 90);

			srLeft.enabled = false;
			srForward.enabled = false;
			srRight.enabled = false;
		}

		void Update()
		{
			if (phase == 0) // change direction, compute target
			{
				if (curX == GOALX && curY == GOALY)
				{
					phase = 100;
					return;
				}
				else
				{
					FindNextIntersection();

					// no choice, auto turn
					if (numavaildirs == 1)
					{
						// With a single exit, the matching phase carries out that move or turn
						// without input.
						if (cangof)
						{
							phase = 7;
						}
						else if (cangor)
						{
							phase = 8;
						}
						else if (cangol)
						{
							phase = 9;
						}
					}
					else // give user the choice
					{
						srLeft.enabled = false;
						srForward.enabled = false;
						srRight.enabled = false;

						if (cangof)
						{
							// Forward is offered only when the search found a cell other than the
							// current one.
							if (tarX != curX || tarY != curY)
							{
								srForward.enabled = true;
							}
						}
						if (cangor)
						{
							srRight.enabled = true;
						}
						if (cangol)
						{
							srLeft.enabled = true;
						}
						phase = 20; // pause and wait for user
					}
				}
			}
			else if (phase == 7) // move position
			{
				int distx = Mathf.Abs(curX - tarX);
				int disty = Mathf.Abs(curY - tarY);
				// Duration is cells travelled divided by SPEED; for example, 20 cells takes 2 s.
				float dur = Mathf.Max(distx, disty) / SPEED;

				mMaze.Move(GetMapPos(curX, curY), GetMapPos(tarX, tarY), dur, Mover.MoveMode.MM_SMOOTHSTEP, SAEB.SAEB_STOP, 0);
				// The logical position jumps to the target at once while the sprite catches up
				// over dur. The target may lie past the edge, since the search loop does not wrap.
				curX = tarX;
				curY = tarY;
				phase = 10;
			}
			else if (phase == 8) // turn right
			{
				curD = (curD + 1) % 4;
				rMaze.RotateBy(90, ROTDUR, Rotator.RotMode.RM_SMOOTHSTEP, SAEB.SAEB_STOP, 0);
				phase = 15;
			}
			else if (phase == 9) // turn left
			{
				curD = (curD + 3) % 4;
				rMaze.RotateBy(-90, ROTDUR, Rotator.RotMode.RM_SMOOTHSTEP, SAEB.SAEB_STOP, 0);
				phase = 15;
			}
			else if (phase == 10) // moving check
			{
				if (!mMaze.moving)
				{
					// Wraps the target into 0..251 and snaps the sprite to it, which also settles
					// a move that crossed the edge.
					curX = ClampCor(tarX);
					curY = ClampCor(tarY);
					SetCurMapPos(); // force more accurate position
					phase = 0;
				}
			}
			else if (phase == 15) // turned check
			{
				if (!rMaze.rotating)
				{
					goParent.transform.localEulerAngles = new Vector3(0, 0, curD * 90);
					// Steps one cell along the new heading so the search is based on the cell
					// ahead, then restores the real position for the move in phase 7.
					int ox = curX;
					int oy = curY;
					curX += DIRDX[curD][0];
					curY += DIRDY[curD][0];
					FindNextIntersection(); // adjusts tarX/tarY
					curX = ox;
					curY = oy;
					phase = 7;
				}
			}
			else if (phase == 20) // paused / wait for user's finger to click a button
			{
				;
			}
			else if (phase == 100) // rezultat
			{
				// phase++ leaves 100, so completion fires only once.
				Level.Instance.LevelCompleted(true);
				phase++;
			}

			UpdateMarker();
		}

		private Vector3 GetMapPos(int X, int Y)
		{
			// Example: the start (131, 102) gives dx = 6 and dy = -23, placing the maze at (-150,
			// -575); X is negated, Y is not.
			float fx = X + 1;
			float fy = Y + 1;

			float dx = fx - MAPHWF;
			float dy = fy - MAPHWF;

			return new Vector3(-dx, dy) * scale;
		}

		private void SetCurMapPos()
		{
			goMaze.transform.localPosition = GetMapPos(curX, curY);
		}

		private void SetMapPos(Vector3 p)
		{
			goMaze.transform.localPosition = p;
		}

		private int GetBAInd(int X, int Y)
		{
			return (Y * MAPWF + X);
		}

		/// <summary>
		/// Sets cangof, cangor, cangol and numavaildirs for the current cell. If forward is open,
		/// it walks ahead until it reaches a cell with more than one of forward, right and left
		/// open, or with forward blocked; that cell becomes tarX/tarY.
		/// </summary>
		private void FindNextIntersection()
		{
			// search for our next target

			int X = curX;
			int Y = curY;

			tarX = X;
			tarY = Y;

			cangof = CanGo(X, Y, 0);
			cangor = CanGo(X, Y, 1);
			cangol = CanGo(X, Y, 3);

			numavaildirs = 0;
			if (cangof) numavaildirs++;
			if (cangor) numavaildirs++;
			if (cangol) numavaildirs++;

			// cannot go forward, nothing to search
			if (!cangof) return;

			// search in forward direction
			X += DIRDX[curD][0];
			Y += DIRDY[curD][0];
			while (true)
			{
				bool forward = CanGo(X, Y, 0);
				bool right = CanGo(X, Y, 1);
				bool left = CanGo(X, Y, 3);
				int dirs = 0;
				if (forward) dirs++;
				if (right) dirs++;
				if (left) dirs++;

				if (dirs > 1 || !forward)
				{
					break;
				}

				// X and Y are not wrapped here; CanGo wraps its own lookups, and phase 10 wraps
				// the final target.
				X += DIRDX[curD][0];
				Y += DIRDY[curD][0];
			}

			tarX = X;
			tarY = Y;
		}

		private bool CanGo(int X, int Y, int dir)
		{
			// dir is relative to the current heading curD.
			X = X + DIRDX[curD][dir];
			Y = Y + DIRDY[curD][dir];

			X = ClampCor(X);
			Y = ClampCor(Y);

			return baMaze[GetBAInd(X, Y)];
		}

		/// <summary>
		/// Wraps by one map width in either direction, so it handles inputs from -252 to 503.
		/// </summary>
		private int ClampCor(int c)
		{
			if (c < 0)
			{
				c = c + MAPWF;
			}
			else if (c >= MAPWF)
			{
				c = c - MAPWF;
			}
			return c;
		}

		void UpdateMarker()
		{
			int ind = 0;
			float mindist = 1000000;
			for (int i = 0; i < goGoal.Length; ++i)
			{
				float d = (goGoal[i].transform.position - goAMarker.transform.position).magnitude;
				if (d < mindist)
				{
					mindist = d;
					ind = i;
				}
			}

			Vector2 v = (goGoal[ind].transform.position - goAMarker.transform.position).normalized;
			// Atan2 measures from +X, so subtracting 90 makes zero rotation point along +Y.
			float a = Mathf.Atan2(v.y, v.x) * 180 / Mathf.PI - 90f;
			goAMarker.transform.localEulerAngles = new Vector3(0, 0, a);
		}

		public void OnClickedDir(int dir)
		{
			if (phase == 20)
			{
				GC.Instance.SfxPlay(SND.SFX_L13_GPSBUTTON, false, 1.0f, true);

				srLeft.enabled = false;
				srForward.enabled = false;
				srRight.enabled = false;

				// Each button is acted on only if that way was found open; a click on a closed way
				// leaves phase at 20.
				if (dir == 0 && cangof)
				{
					if (tarX != curX || tarY != curY) // do not go when position is same
					{
						phase = 7;
					}
				}
				else if (dir == 1 && cangor)
				{
					phase = 8;
				}
				else if (dir == 3 && cangol)
				{
					phase = 9;
				}
			}
		}

		public void OnClickedHint()
		{
			srMarker.enabled = true;
		}

		public override void SkipMG()
		{
			// Puts the player on a fixed cell facing heading 0 and starts a right turn, after
			// which phase 15 searches along the new heading and moves.
			curX = 198;
			curY = 189;
			curD = 0;
			rMaze.SetRotation(0);
			SetCurMapPos();
			srMarker.enabled = true;
			UpdateMarker();
			phase = 8;

			Actions.BlockUI(false);
		}

		public void SaveData(XmlDocument xmldoc)
		{
			SaveMGData(xmldoc);
		}

		public void LoadData(XmlDocument xmldoc, bool valid)
		{
			if (valid)
			{
				LoadMGData(xmldoc);
			}
		}
	}

}
