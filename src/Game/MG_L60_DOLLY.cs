/*
 * Runs a level mini-game in two parts: dragging a table on a dolly up a ramp, and hammering four
 * nails. MouseDown picks the table object named by tableout, parents the dolly to it and starts
 * the drag state. Update then follows the pointer's y, clamped below at the ramp base, until it
 * passes TARGETY; after that the table glides to GOALY and the dolly goes back to the inventory. A
 * tableout of 2 completes the level after two seconds, and other values activate the van location
 * instead. tableout is saved and loaded through the level callbacks registered in Start, while
 * Tapper clicks drive a coroutine that swings the hammer and sinks the nails one by one.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

namespace Game
{
	public class MG_L60_DOLLY : MiniGame
	{

		/// <summary>
		/// Once the dragged local y rises above this value, the table stops following the pointer
		/// and travels on its own to GOALY.
		/// </summary>
		float TARGETY = -430f;
		float GOALY = -262f;
		float AUTOTRAVELDUR = 0.5f;

		public int tableout = -1; //-1: all on ramp; 1: to the right side; 2: to the left side;

		public LocImg liDolly;
		public LocImg liTable;

		Mover mTable;
		Mover mIODolly;

		/// <summary>
		/// The table's local x, fixed for the whole drag so the table only moves vertically along
		/// the ramp.
		/// </summary>
		float X;
		float gptimer;

		float miny; // minimum y cutoff to stop dragging
		float cury;
		float oldy;

		// hammering
		public Mover mHammer;
		public Rotator rHammer;
		public Fader fHammer;
		public Tapper tapper;
		public Transform[] tHammerPos; // hammer changes it's position after fully hammering a nail, so we keep track

		private void Awake()
		{
			
		}

		void Start()
		{
			phase = -1;

			Level.Instance.CB_SaveLevel += SaveData;
			Level.Instance.CB_LoadLevel += LoadData;
		}

		void Update()
		{
			if (phase == 0)
			{
				if (!GC.Instance.lmbisdown) // leave at once
				{
					// Releasing the button eases the table back to the ramp base over 0.2 s and
					// returns to phase -1, so a new MouseDown can start the drag again.
					mTable.MoveTo(new Vector3(X, miny), 0.2f, Mover.MoveMode.MM_SIN, SAEB.SAEB_STOP, 0f);
					phase = -1;
					return;
				}

				// The pointer is converted into the table's parent space so it can be compared
				// with miny and TARGETY. For example, with miny at -600 and the pointer at local
				// -700, cury is clamped to -600.
				cury = liTable.transform.parent.InverseTransformPoint(GC.mposw).y;
				if (cury < miny)
					cury = miny;
				
				if (cury > TARGETY)
				{
					// The move starts at TARGETY rather than the current y, so the table snaps to
					// the threshold and then eases to GOALY over AUTOTRAVELDUR seconds.
					mTable.Move(new Vector3(X, TARGETY), new Vector3(X, GOALY), AUTOTRAVELDUR, Mover.MoveMode.MM_SIN, SAEB.SAEB_STOP, 0f);
					GC.Instance.SfxPlay(SND.SFX_L60_BOXONDOLLYCART);
					phase = 10;
				}
				else
				{
					mTable.StopMove();
					liTable.transform.localPosition = new Vector3(X, cury);
				}
			}
			else if (phase == 10)
			{
				if (!mTable.moving)
				{
					// tableout still holds the chosen index here; it is reset to -1 only after
					// both branches below have used it.
					Actions.DeactivateLI("TABLE" + tableout); // deactivate box on cart

					Actions.DeactivateLI("DOLLYCART");
					InvObj dollyio = Level.Instance.Inv["DOLLYCART"];
					dollyio.EnablePCIs();
					// The inventory dolly is placed at the in-scene dolly's position before it
					// goes home, so it travels from where the cart stood.
					dollyio.APCI.position = liDolly.transform.position;
					dollyio.APCIGoHome();
					mIODolly = dollyio.APCI.GetComponent<Mover>();

					if (tableout == 2)
					{
						gptimer = 2f;
						phase++;
					}
					else
					{
						// Detaches the dolly from the table it was parented to in MouseDown,
						// keeping its world position. For tableout 2 it stays parented.
						liDolly.transform.SetParent(Level.Instance.ALI.transform, true);
						phase = 20;
					}
					tableout = -1;
				}
			}
			else if (phase == 11)
			{
				// Counts down the two seconds set in phase 10 before the level completes.
				gptimer -= GC.dt;
				if (gptimer <= 0f)
				{
					Actions.BlockUI(false);
					Level.Instance.DecSaveBlockCnt();
					Level.Instance.LevelCompleted(true);
					phase = -1;
				}
			}
			else if (phase == 20)
			{
				// Waits until the inventory dolly has finished returning home before switching
				// locations and unblocking the UI.
				if (!mIODolly.moving)
				{
					Actions.DeactivateLD("TABLE");
					Actions.ActivateLD("VAN");

					Actions.BlockUI(false);
					Level.Instance.DecSaveBlockCnt();
					phase = -1;
				}
			}
		}

		public override void ResetMG(int arg = -1)
		{
			phase = -1;
		}
		public void MouseDown()
		{
			if (phase == -1)
			{
				// The drag floor is the local y of the TABLE location, read fresh on each press.
				miny = Level.Instance.FindLD("TABLE").transform.localPosition.y;
				liTable = Level.Instance.FindLI("TABLE" + tableout);
				mTable = liTable.GetComponent<Mover>();

				X = liTable.transform.localPosition.x;
				liDolly.transform.SetParent(liTable.transform, true);

				phase = 0;
			}
		}

		public void SaveData(XmlDocument xmldoc)
		{
			XmlElement levelstateElement = xmldoc.DocumentElement;

			XmlElement TableOutElement = fileManager.createXMLElement(xmldoc, "tableout", tableout.ToString());
			levelstateElement.AppendChild(TableOutElement);
		}

		public void LoadData(XmlDocument xmldoc, bool valid)
		{
			if (valid)
			{
				XmlNodeList TableOutElement = xmldoc.GetElementsByTagName("tableout");
				if (TableOutElement.Count > 0)
				{
					tableout = int.Parse(TableOutElement[0].InnerText);

					if (tableout >= 0)
					{
						// Only a saved value of zero or more moves the matching table object onto
						// the TABLE location's position.
						liTable = Level.Instance.FindLI("TABLE" + tableout);
						liTable.transform.position = Level.Instance.FindLD("TABLE").transform.position;
					}
				}
			}
		}

		// HAMMERING:

		public void TapperClicked()
		{
			tapper.busy = true;
			Level.Instance.StartCoroutine(HammerHit());
		}

		IEnumerator HammerHit()
		{
			// Counts consecutive finished nails starting at NAIL_0, so curnail ends up as the
			// index of the nail being hammered. For example, if NAIL_0 and NAIL_1 are active and
			// NAIL_2 is not, curnail is 2.
			int curnail = 0;
			for (int cc = 0; cc < 4; cc++)
			{
				if (Level.Instance.IsActiveLI("NAIL_" + cc))
				{
					curnail++;
				}
				else
					break;
			}

			rHammer.Rotate(0f, -90f, 0.15f, Rotator.RotMode.RM_EXP, SAEB.SAEB_STOP, 0f);
			GC.Instance.SfxPlay(SND.SFX_L60_USEHAMMER);

			while (rHammer.rotating)
				yield return null;

			// This check runs before the decrement further down, so a value of 1 means this hit is
			// the last one for the current nail.
			if (tapper.TapsRemaining == 1)
			{
				// deactivate unfinished nail and activate finished nail
				Actions.DeactivateLI("NAILUP_" + curnail);
				Actions.ActivateLI("NAIL_" + curnail);
			}
			else
			{
				// Each hit before the last lowers the raised nail by 3.5 units.
				Level.Instance.FindLI("NAILUP_" + curnail).transform.localPosition += new Vector3(0f, -3.5f); // hammer the nail down bit by bit
			}

			rHammer.Rotate(-90f, 0f, 0.3f, Rotator.RotMode.RM_EXP, SAEB.SAEB_STOP, 0f);

			while (rHammer.rotating)
				yield return null;

			// The decrement waits until the hammer has swung back, so tapper.busy covers the whole
			// swing.
			tapper.TapsRemaining--;
			if (tapper.TapsRemaining == 0)
			{
				curnail++;
				if (curnail < 4)
				{
					// Moves the hammer to the next nail's spot; tHammerPos needs an entry for each
					// nail index up to 3.
					mHammer.MoveTo(tHammerPos[curnail].localPosition, 0.3f, Mover.MoveMode.MM_SMOOTHSTEP, SAEB.SAEB_STOP, 0f, true);
					while (mHammer.moving)
						yield return null;

					tapper.TapsRemaining = tapper.TapsRequired;
				}
				else // everything is done!
				{
					fHammer.gameObject.SetActive(false);
					// The inventory hammer is placed at an offset from the scene hammer and
					// tilted, so its removal starts from that spot.
					Level.Instance.Inv["HAMMER"].APCI.position = fHammer.transform.position + new Vector3(-67f, 42f);
					Level.Instance.Inv["HAMMER"].APCI.localEulerAngles = new Vector3(0f, 0f, -39f);

					Actions.RemoveIO("HAMMER", 0.5f);
					tapper.gameObject.SetActive(false);
					Actions.ActivateLD("VAN");
					// The save block is released only once the hammer inventory object is gone.
					while (Level.Instance.IsActiveIO("HAMMER"))
						yield return null;

					Level.Instance.DecSaveBlockCnt();
				}
			}

			// This line is reached on every path, so the tapper accepts the next click.
			tapper.busy = false;
		}

	} // MG_L60_DOLLY
} // Game
