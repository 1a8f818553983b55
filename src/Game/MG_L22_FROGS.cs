/*
 * A frog-swap puzzle on seven pads. Frogs 0–2 start on the left and move only right, frogs 3–5
 * start on the right and move only left, and the middle pad starts empty. Clicking a pad moves its
 * frog one step into an empty pad, or jumps it over one pad into an empty pad two away. field
 * records the new layout at once, and MoveFrog animates the arc and then checks whether the two
 * sides have fully swapped. The skip replays a fixed click sequence.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

namespace Game
{
	public class MG_L22_FROGS : MiniGame 
	{
		private const float JUMPDUR = 0.5f;
		private const float JUMPHEIGHTSINGLE = 50.0f;
		private const float JUMPHEIGHTDOUBLE = 80.0f;
		private const float ARCANGLE = 0.0f;
		private float gptimer;
		/// <summary>
		/// The frog index on each pad, where -1 marks the empty pad.
		/// </summary>
		private int[] field = new int[7];
		public Animator[] atorFrog;
		public Transform[] Frogs0Pos;
		public Transform[] Frogs1Pos;
		/// <summary>
		/// Pad indices to click in order from the start layout, 15 moves in all.
		/// </summary>
		private int[] sol = {2,4,5,3,1,0,2,4,6,5,3,1,2,4,3};

		private void Start()
		{
			ResetMG();
			Level.Instance.CB_SaveLevel += SaveData;
			Level.Instance.CB_LoadLevel += LoadData;
		}
		
		private void Update()
		{
		}		
		// Reset MG on reentering the level
		public override void ResetMG(int b = -1)
		{
			field[0] = 0;
			field[1] = 1;
			field[2] = 2;
			field[3] = -1;
			// The right-side frogs are mirrored, so frog 3 sits on the far right pad.
			field[4] = 5;
			field[5] = 4;
			field[6] = 3;

			for (int p=0; p<=6; p++){
				int frog = field[p];
				if (frog >= 0){
					if (frog < 3){
						// Each frog takes its position from the pad array for its direction:
						// Frogs0Pos for frogs 0–2 and Frogs1Pos for frogs 3–5.
						atorFrog[frog].transform.localPosition = Frogs0Pos[p].localPosition;
					}
					else{
						atorFrog[frog].transform.localPosition = Frogs1Pos[p].localPosition;
					}
				}
			}
		}
		public void TileClicked(int tind)
		{
			if (!GC.Instance.blockUI){
				int dsttile = -1;
				float dstposx = 0.0f;
				// Type 0: from left right
				int type = field[tind];
				float JUMPHEIGHT = JUMPHEIGHTSINGLE;
				if (type >= 0){
					// Hop one
					if (type < 3){
						if (tind < 6){
							// From the start, clicking pad 2 moves frog 2 into empty pad 3.
							// Clicking pad 1 jumps frog 1 over pad 2 into pad 3, at double height.
							if (field[tind+1] < 0){
								dsttile = tind+1;
								dstposx = Frogs0Pos[dsttile].localPosition.x;
							}
							else if (tind < 5){
								if (field[tind+2] < 0){
									dsttile = tind+2;
									dstposx = Frogs0Pos[dsttile].localPosition.x;
									JUMPHEIGHT = JUMPHEIGHTDOUBLE;
								}
							}
						}
					}
					else{
						if (tind > 0){
							if (field[tind-1] < 0){
								dsttile = tind-1;
								dstposx = Frogs1Pos[dsttile].localPosition.x;
							}
							else if (tind > 1){
								if (field[tind-2] < 0){
									dsttile = tind-2;
									dstposx = Frogs1Pos[dsttile].localPosition.x;
									JUMPHEIGHT = JUMPHEIGHTDOUBLE;
								}
							}
						}
					}
					if (dsttile >= 0){
						// The field is updated before the animation starts, so MoveFrog's
						// completion check sees the new layout.
						field[tind] = -1;
						field[dsttile] = type;

						Level.Instance.StartCoroutine(MoveFrog(type, dstposx, JUMPHEIGHT));
					}
				}
			}
		}
		// This function will be used to move from starting to final position, 
		// modify elevation with Mathf.Sin(t)
		private IEnumerator MoveFrog(int f, float dstx, float JUMPHEIGHT)
		{
			Actions.BlockUI(true);
			Vector3 spos = atorFrog[f].transform.localPosition;
			// Horizontal speed per second. x moves linearly while y follows a sine arc, reaching
			// full height at t=0.25 and dropping back to the start height at t=0.5.
			float dx = (dstx-spos.x)/JUMPDUR;
			Animator ator = atorFrog[f];
			ator.speed = 2.0f;
			ator.SetTrigger("Jump");
			float t = 0.0f;
			// Yields one frame after setting the trigger before moving the frog.
			yield return null;

			while (t < JUMPDUR){
				t += GC.dt;
				// Clamping t makes the last frame land exactly on dstx.
				if (t > JUMPDUR){ t = JUMPDUR; }
				float cx = spos.x+dx*t;
				float cy = spos.y+ Mathf.Sin(Mathf.PI*(t/JUMPDUR))*JUMPHEIGHT;
				atorFrog[f].transform.localPosition = new Vector3(cx, cy);
				yield return null;
			}

			bool done = true;
			// The puzzle is done only when pads 0–2 hold frogs 3–5 and pads 4–6 hold frogs 0–2.
			for (int p=0; p<=2; p++){
				int frog = field[p];
				if (frog < 0 || frog < 3){
					done = false;
				}
			}
			for (int p=4; p<=6; p++){
				int frog = field[p];
				if (frog < 0 || frog > 2){
					done = false;
				}
			}
			if (done){
				yield return new WaitForSeconds(1.0f);
				Level.Instance.HideActiveZoom();
				yield return new WaitForSeconds(2.0f);
				Level.Instance.LevelCompleted(true);
			}
			else{
				// Input is released only when the puzzle is unsolved. On a solved puzzle it stays
				// blocked through completion.
				Actions.BlockUI(false);
			}
		}
		////////////////////////////////////
		public override void SkipMG()
		{
			Actions.BlockUI(true);
			StartCoroutine(MGSkip());
		}
		IEnumerator MGSkip()
		{
			float dur = 1.0f;
			int curind = 0;
			ResetMG();
			// Hides the zoom's close button during the replay.
			Level.Instance.Zooms["FROGS"].goBtnClose.SetActive(false);
			yield return new WaitForSeconds(0.1f);
			while (curind < sol.Length){
				yield return new WaitForSeconds(dur);
				// TileClicked ignores clicks while the UI is blocked, so input is unblocked just
				// for the call. MoveFrog then blocks it, and the loop waits until MoveFrog
				// releases it.
				Actions.BlockUI(false);
				TileClicked(sol[curind++]);
				Actions.BlockUI(true);
				while (GC.Instance.blockUI)
					yield return null;
				Actions.BlockUI(true);
			}
		}
		////////////////////////////////////
		public void SaveData(XmlDocument xmldoc)
		{
			SaveMGData(xmldoc);
		}
		public void LoadData(XmlDocument xmldoc, bool valid)
		{
			if (valid){
				LoadMGData(xmldoc);
		  	}
		}
	}
}
