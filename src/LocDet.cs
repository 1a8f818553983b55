/*
 * Turns a clickable scene object into an interaction point whose behaviour is chosen by its ID
 * string and the current level. The mouse callbacks read global state (Game.GC.Instance.curlevel,
 * blockUI) and the shared hover slot Game.Level.Instance.msovld, then route to a message, a
 * coroutine, a zoom or a minigame call. For a few IDs, a press starts a drag. Update keeps the
 * dragged item under the mouse, and on release the hover slot decides whether the drop action runs
 * or the item snaps back. A click only counts if the camera moved at most 10 units between press
 * and release, and DoTwinkle plays a highlight effect on a child object prepared in Awake.
 */
using UnityEngine;

using Game;

// location details - attach to LDs
public class LocDet : MonoBehaviour
{
	/// <summary>
	/// Compared against string literals everywhere below, so it must match them exactly; SetupID
	/// fills it from the object name.
	/// </summary>
	public string ID;
	
	/// <summary>
	/// Must carry Rotator, Scaler, Fader and Renderer components, because Awake fetches all four
	/// from it.
	/// </summary>
	public GameObject Twinkle;
	private Rotator twrotator;
	private Scaler twscaler;
	private Fader twfader;
	
	/// <summary>
	/// When assigned, a click opens this zoom instead of running the per-level click logic, unless
	/// a level gate in OnMouseUpAsButton returns first.
	/// </summary>
	public Game.Zoom zoom;
    /// <summary>
    /// Drag state for the two draggable IDs on level L56: tObject is the zoom item being dragged
    /// and Origin is its local position, restored on a failed drop.
    /// </summary>
    private bool dragging;
    private Vector3 Origin;
    /// <summary>
    /// Camera position captured on press; OnMouseUpAsButton compares against it to tell a click
    /// from a camera pan.
    /// </summary>
    private Vector3 camOrg;
    private Transform tObject;

    /// <summary>
    /// Drops the first three characters of the GameObject name, so "LD_CART" gives "CART". A
    /// three-character name gives an empty ID, and a shorter one makes Substring throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void SetupID() { ID = name.Substring(3); }
	
	private void Awake()
	{
		// Components are cached once here, so DoTwinkle does no lookups.
		twrotator = Twinkle.GetComponent<Rotator>();
		twscaler = Twinkle.GetComponent<Scaler>();
		twfader = Twinkle.GetComponent<Fader>();
		// The effect stays hidden until DoTwinkle animates it.
		Twinkle.GetComponent<Renderer>().enabled = false;
	}
	
	public void DoTwinkle()
	{
		// Rotation, scale and fade all start with the same timing arguments and the SAEB_PINGPONG1
		// end behaviour, so the three effects run in step. Scale runs from 0 to CONSTS.SCALEONE.
		twrotator.Rotate(0f, -180f, 1f, Rotator.RotMode.RM_LINEAR, Game.SAEB.SAEB_PINGPONG1, 0f);
		twscaler.Scale(0f*CONSTS.SCALEONE, 1f*CONSTS.SCALEONE, 1f, Scaler.ScaleMode.SM_LINEAR, Game.SAEB.SAEB_PINGPONG1 , 0f);
		twfader.Fade(0f, 1f, 1f, Fader.FadeMode.FM_LINEAR, Game.SAEB.SAEB_PINGPONG1, 0f);
	}

    /// <summary>
    /// Publishes this ID as the hovered object. The drop checks in OnMouseUp read this shared slot
    /// to see what the cursor is over.
    /// </summary>
    private void OnMouseEnter()
    { Game.Level.Instance.msovld = ID; }

    private void OnMouseExit()
    {
        // Clears the slot only if it still holds this ID, so leaving this object does not erase an
        // ID another object has already written.
        if (Game.Level.Instance.msovld == ID)
            Game.Level.Instance.msovld = null;
    }

    private void OnMouseDown()
    {
        // Recorded before the blockUI check, so the click test in OnMouseUpAsButton always has a
        // fresh baseline, even for presses made while the UI is blocked.
        camOrg = Game.GC.Instance.camMain.transform.position;
        if (!Game.GC.Instance.blockUI)
        {
            switch (Game.GC.Instance.curlevel)
            {
                case Game.TIDS.TID_L12:
                    if (ID == "CART")
                        Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C2_L02_MoveCart());
                    break;
                case Game.TIDS.TID_L54: // plane junk
                    // Each JUNK branch moves its matching PLANE zoom item to a fixed position with
                    // SAEB_DEACTIVATE, plays a sound and hides this object so it cannot be clicked
                    // again. The save is started on Level.Instance because coroutines on a
                    // deactivated object stop. Its 0.6 delay is longer than the 0.5 move.
                    if (ID == "JUNK0") {
						Mover m = Game.Level.Instance.Zooms["PLANE"].FindLI("JUNK0").GetComponent<Mover>();
						m.MoveTo(new Vector3(-491f,188f), 0.5f, Mover.MoveMode.MM_LINEAR, Game.SAEB.SAEB_DEACTIVATE, 0f);
						Game.GC.Instance.SfxPlay(Game.SND.SFX_L54_MOVEBOOK);
						gameObject.SetActive(false);
						Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C6_L04_DelayedSave(0.6f));
					} else if (ID == "JUNK1") {
						Mover m = Game.Level.Instance.Zooms["PLANE"].FindLI("JUNK1").GetComponent<Mover>();
						m.MoveTo(new Vector3(-211f,-703f), 0.5f, Mover.MoveMode.MM_LINEAR, Game.SAEB.SAEB_DEACTIVATE, 0f);
						Game.GC.Instance.SfxPlay(Game.SND.SFX_L54_MOVEBOOK);
						gameObject.SetActive(false);
						Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C6_L04_DelayedSave(0.6f));
					} else if (ID == "JUNK2") {
						Mover m = Game.Level.Instance.Zooms["PLANE"].FindLI("JUNK2").GetComponent<Mover>();
						m.MoveTo(new Vector3(974f,-157f), 0.5f, Mover.MoveMode.MM_LINEAR, Game.SAEB.SAEB_DEACTIVATE, 0f);
						Game.GC.Instance.SfxPlay(Game.SND.SFX_L54_MOVEBOOK);
						gameObject.SetActive(false);
						Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C6_L04_DelayedSave(0.6f));
					}
                    break;
                case Game.TIDS.TID_L56:
                    if (ID == "ZSPONGE") {
                        // The sponge can always be dragged. The hose can only be dragged once the
                        // DIRT item in the JEEP zoom is inactive; otherwise a message is shown and
                        // no drag starts.
                        dragging = true;
                        tObject = Game.Level.Instance.Zooms["JEEP"].FindLI("SPONGE").transform;
                        Origin = tObject.localPosition;
                    } else if (ID == "ZHOSE") {
                        if (!Game.Level.Instance.Zooms["JEEP"].IsActiveLI("DIRT")) {
                            dragging = true;
                            tObject = Game.Level.Instance.Zooms["JEEP"].FindLI("HOSE").transform;
                            Origin = tObject.localPosition;
                        } else
                            Game.Level.Instance.ShowMsg("BUCKETINFO", "Mortimer", Game.MSGEXP.MSGE_SAD);
                    }
                    break;
                case Game.TIDS.TID_L58:
                    if (ID == "ZCRANK")
                        (Game.Level.Instance.FindMG("PHONOGRAPH") as Game.MG_L58_PHONOGRAPH).Crank();
                    break;
            }
        }
    }
	
	private void OnMouseUp()
	{
		// Release is ignored entirely while the UI is blocked, and then dragging stays set, so
		// Update keeps moving the item.
		if (!Game.GC.Instance.blockUI) {
			if (Game.Level.Instance.msovld == ID) {
				// Clearing only our own ID leaves another object's hover in place for the drop
				// test below.
				Game.Level.Instance.msovld = null;
			}
			if (dragging) {
				// Cleared before dispatch so Update stops moving the item from this frame on.
				dragging = false;
				switch (Game.GC.Instance.curlevel)
				{
					case Game.TIDS.TID_L56:
						if (ID == "ZSPONGE") {
							// The drop succeeds only if the hover slot holds "ZJEEP" at release;
							// otherwise the item returns to the local position saved on press.
							// GetEnumerator is needed because these actions yield an IEnumerable,
							// while StartCoroutine takes an IEnumerator.
							if (Game.Level.Instance.msovld == "ZJEEP")
								StartCoroutine(Game.Actions.SpecialAction_C6_L06_Sponge().GetEnumerator());
							else
								tObject.localPosition = Origin;
						} else if (ID == "ZHOSE") {
							if (Game.Level.Instance.msovld == "ZJEEP")
								Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C6_L06_Hose().GetEnumerator());
							else
								tObject.localPosition = Origin;
						}
						break;
				}
			}
		}
	}

    /// <summary>
    /// Unity calls this only when the button is released over the same collider it was pressed on.
    /// The camera offset also filters out pans: a 4-unit move still counts as a click, but a
    /// 12-unit move is ignored.
    /// </summary>
    private void OnMouseUpAsButton()
    {
        float d = (Game.GC.Instance.camMain.transform.position - camOrg).magnitude;
        if (!Game.GC.Instance.blockUI && d <= 10f)
        {
            // Level gates come before opening the zoom. L14 refuses while the PENCILS inventory
            // object is active. On L23, each eye lifts its lid first and opens the zoom only once
            // the lid is gone. On L31, ZUNDERWATER needs the SCUBAMASK inventory object.
            if (zoom != null)
            {
                if (Game.GC.Instance.curlevel == Game.TIDS.TID_L14 && Game.Level.Instance.IsActiveIO("PENCILS"))
                    return;
                else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L23) {
                    if (ID == "LEFTEYE") {
                        if (Game.Level.Instance.IsActiveLI("LEFTEYELID")) {
                            Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C3_L03_LiftLeftLid());
                            return;
                        }
                    } else if (ID == "RIGHTEYE") {
                        if (Game.Level.Instance.IsActiveLI("RIGHTEYELID")) {
                            Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C3_L03_LiftRightLid());
                            return;
                        }
                    }
                } else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L31 && ID == "ZUNDERWATER") {
                    if (!Game.Level.Instance.IsActiveIO("SCUBAMASK")) {
                        Game.Level.Instance.ShowMsg("NOMASK", "Mortimer", Game.MSGEXP.MSGE_THINK);
                        return;
                    }
                }
                Game.Level.Instance.ShowZoom(zoom);
            } else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L1) {
                if (ID == "PEDESTALDIRTY")
                    Game.Level.Instance.ShowMsg("PEDESTALINFO", "Mortimer", Game.MSGEXP.MSGE_SAD);
            } else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L3) {
				if (ID == "CUPBOARDDOOR") {
					if (Game.Level.Instance.IsActiveLI("CUPBOARDDOORSPIDER"))
						Game.Level.Instance.ShowMsg("SPIDERFEAR", "Mortimer", Game.MSGEXP.MSGE_ANGRY);
					else
						Game.Level.Instance.ShowMsg("CUPBOARDDOORINFO", "Mortimer", Game.MSGEXP.MSGE_SAD);
				} else if (ID == "CURTAIN")
					Game.Level.Instance.ShowMsg("CURTAININFO", "Mortimer", Game.MSGEXP.MSGE_THINK);
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L4) {
				if (ID == "BROKENGLASS")
					Game.Level.Instance.ShowMsg("BROKENGLASSINFO", "Mortimer", Game.MSGEXP.MSGE_SAD);
				else if (ID == "TRIANGLECOVER")
					Game.Level.Instance.ShowMsg("TRIANGLEPLACEINFO", "Mortimer", Game.MSGEXP.MSGE_THINK);
				else if (ID == "VALVEPLACE")
					Game.Level.Instance.ShowMsg("VALVEPLACEINFO", "Mortimer", Game.MSGEXP.MSGE_THINK);
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L5) {
				if (ID == "CLOSEDBOX")
					Game.Level.Instance.ShowMsg("CLOSEDBOXINFO", "Mortimer", Game.MSGEXP.MSGE_SAD);
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L6) {
				if (ID == "LADDERPIECE")
					Game.Level.Instance.ShowMsg("LADDERPIECEINFO", "Kate", Game.MSGEXP.MSGE_SAD);
				else if (ID == "LADDERPLACE")
					Game.Level.Instance.ShowMsg("LADDERPLACEINFO", "Kate", Game.MSGEXP.MSGE_THINK);
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L8) {
				if (ID == "VALVE") {
					if (Game.Level.Instance.IsActiveLI("INFLATEDBOAT"))
						Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C1_L08_ReleaseWater());
					else
						Game.Level.Instance.ShowMsg("VALVEINFO", "Kate", Game.MSGEXP.MSGE_THINK);
				} else if (ID == "FIREPLACE")
					Game.Level.Instance.ShowMsg("FIREPLACEINFO", "Kate", Game.MSGEXP.MSGE_THINK);
				else if (ID == "BOLT")
					Game.Level.Instance.ShowMsg("BOLTINFO", "Kate", Game.MSGEXP.MSGE_SAD);
				else if (ID == "PIPE")
					Game.Level.Instance.ShowMsg("PIPEINFO", "Kate", Game.MSGEXP.MSGE_ANGRY);
				else if (ID == "STEAM")
					Game.Level.Instance.ShowMsg("STEAMINFO", "Kate", Game.MSGEXP.MSGE_THINK);
				else if (ID == "CRATE")
					Game.Level.Instance.ShowMsg("CRATEINFO", "Kate", Game.MSGEXP.MSGE_THINK);
				else if (ID == "SHEET")
					Game.Level.Instance.ShowMsg("SHEETINFO", "Kate", Game.MSGEXP.MSGE_SAD);
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L9) {
				if (ID == "TRUNKLID")
					Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C1_L09_OpenTrunk());
				else if (ID == "NEWTIRELID")
					Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C1_L09_RemoveNewTireLid());
				else if (ID == "COVERBOARD")
					Game.Level.Instance.ShowMsg("WHEELSUSPENDERSINFO", "Mortimer", Game.MSGEXP.MSGE_THINK);
				else if (ID == "SPAREWHEEL") {
					// The spare wheel is only picked up while the TRUNK zoom is the active one;
					// this reads activezoom.ID, so it expects a zoom to be open.
					if (Game.Level.Instance.activezoom.ID == "TRUNK")
						Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C1_L09_PickUpSpareWheel());
					else
						Game.Level.Instance.ShowMsg("SPAREWHEELINFO", "Mortimer", Game.MSGEXP.MSGE_THINK);
				} else if (ID == "CARJACKPLACE") {
					// The car is lifted only once the CARJACK item is active inside the open zoom.
					if (Game.Level.Instance.activezoom.IsActiveLI("CARJACK"))
						Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C1_L09_LiftCar());
					else
						Game.Level.Instance.ShowMsg("CARJACKPLACEINFO", "Mortimer", Game.MSGEXP.MSGE_THINK);
				} else if (ID == "BROKENWHEEL")
					Game.Level.Instance.ShowMsg("BROKENWHEELINFO", "Mortimer", Game.MSGEXP.MSGE_THINK);
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L10) {
				if (ID == "PAINTING")
					Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C1_L10_RemovePainting());
				else if (ID == "MARKEDWALL")
					Game.Level.Instance.ShowMsg("MARKEDWALLINFO", "Mortimer", Game.MSGEXP.MSGE_SAD);
				else if (ID == "SPLITWIRES")
					Game.Level.Instance.ShowMsg("SPLITWIRESINFO", "Mortimer", Game.MSGEXP.MSGE_THINK);
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L11) {
				if (ID == "SANDLID") {
					// The message only appears while the SANDLID item is active; otherwise the
					// click does nothing.
					if (Game.Level.Instance.IsActiveLI("SANDLID"))
						Game.Level.Instance.ShowMsg("LIDINFO", "Kate", Game.MSGEXP.MSGE_SAD);
				} else if (ID == "OILSPILL")
					Game.Level.Instance.ShowMsg("OILINFO", "Kate", Game.MSGEXP.MSGE_SAD);
				else if (ID == "CONE") {
					// The cone stays put while the OILSPILL location detail is active, and is
					// removed once it is gone.
					if (Game.Level.Instance.IsActiveLD("OILSPILL"))
						Game.Level.Instance.ShowMsg("CONEINFO", "Kate", Game.MSGEXP.MSGE_THINK);
					else
						Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C2_L01_RemoveCone());
				}
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L12) {
				if (ID == "CARTNOAXLE")
					Game.Level.Instance.ShowMsg("CARTNOAXLEINFO", "Kate", Game.MSGEXP.MSGE_SAD);
				else if (ID == "CARTNOWHEEL")
					Game.Level.Instance.ShowMsg("CARTNOWHEELINFO", "Kate", Game.MSGEXP.MSGE_SAD);
				else if (ID == "RODLONG")
					Game.Level.Instance.ShowMsg("RODLONGINFO", "Kate", Game.MSGEXP.MSGE_SAD);
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L13) {
				// With no GPS inventory object active, clicking the taxi does nothing.
				if (ID == "TAXI" && Game.Level.Instance.IsActiveIO("GPS"))
					Game.Level.Instance.StartCoroutine(Game.Actions.Action_C2_L03_GPS_TAXI().GetEnumerator());
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L17) {
				if (ID == "WALLETPOCKET")
					Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C2_L07_WALLETPOCKET());
				else if (ID == "STAMP")
					Game.Level.Instance.ShowMsg("PASSPORT", "Mortimer", Game.MSGEXP.MSGE_THINK, string.Empty, 4f);
				else if (ID == "PASSPORTPAGE")
					Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C2_L07_PASSPORTPAGE());
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L25) {
				if (ID == "CAIMAN")
					Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C3_L05_CAIMANAAA());
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L31) {
				if (ID == "GLOVECOMPARTMENT")
					Game.Level.Instance.ShowMsg("LOCKED", "Mortimer", Game.MSGEXP.MSGE_SAD);
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L32) {
				if (ID == "DOOR")
					Game.Level.Instance.ShowMsg("MISSINGLEVERS", "Mortimer", Game.MSGEXP.MSGE_THINK);
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L33) {
				if (ID == "VHFRADIO")
					Game.Level.Instance.ShowMsg("MISSINGPARTS", "Mortimer", Game.MSGEXP.MSGE_THINK);
				else if (ID == "JAMMEDDRAWER")
					Game.Level.Instance.ShowMsg("JAMMEDDRAWER", "Mortimer", Game.MSGEXP.MSGE_SAD);
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L34) {
				if (ID == "PAPER")
					Game.Level.Instance.ShowMsg("PAPERSTUCK", "Kate", Game.MSGEXP.MSGE_THINK);
				else if (ID == "HANDLEPLACE") {
					// Checked in order: handle present, then hook no longer masked, then the
					// REDBOX minigame's LiftCrate coroutine runs.
					if (!Game.Level.Instance.IsActiveLI("HANDLE"))
						Game.Level.Instance.ShowMsg("HANDLEMISSING", "Kate", Game.MSGEXP.MSGE_SAD);
					else {
						if (Game.Level.Instance.IsActiveLI("HOOKONCRATEMASK"))
							Game.Level.Instance.ShowMsg("HOOKMISSING", "Kate", Game.MSGEXP.MSGE_THINK);
						else
							Game.Level.Instance.StartCoroutine((Game.Level.Instance.FindMG("REDBOX") as Game.MG_L34_REDBOX).LiftCrate());
					}
				}
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L35) {
				if (ID == "CRATE")
					Game.Level.Instance.ShowMsg("CRATE", "Mortimer", Game.MSGEXP.MSGE_THINK);
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L36) {
				if (ID == "WALL")
					Game.Level.Instance.ShowMsg("WALLINFO", "Mortimer", Game.MSGEXP.MSGE_THINK);
				else if (ID == "CHOCK")
					Game.Level.Instance.ShowMsg("CHOCKINFO", "Mortimer", Game.MSGEXP.MSGE_THINK);
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L39) {
				if (ID == "BUSHES")
					Game.Level.Instance.ShowMsg("BUSHESINFO", "Kate", Game.MSGEXP.MSGE_THINK);
				else if (ID == "LEFTMIRRORPLACE") {
					Game.Zoom z = Game.Level.Instance.Zooms["LIGHTHOUSE"];
					// Optics move only when the piece sits at one of positions 0, 1 or 2 in the
					// LIGHTHOUSE zoom; otherwise a shared hint is shown.
					if (z.IsActiveLI("LEFTMIRRORPOSITION_0") || z.IsActiveLI("LEFTMIRRORPOSITION_1") || z.IsActiveLI("LEFTMIRRORPOSITION_2"))
						Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C4_L09_MoveOptics("LEFTMIRROR"));
					else
						Game.Level.Instance.ShowMsg("OPTICSINFO", "Kate", Game.MSGEXP.MSGE_THINK);
				} else if (ID == "LENSPLACE") {
					Game.Zoom z = Game.Level.Instance.Zooms["LIGHTHOUSE"];
					if (z.IsActiveLI("LENSPOSITION_0") || z.IsActiveLI("LENSPOSITION_1") || z.IsActiveLI("LENSPOSITION_2"))
						Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C4_L09_MoveOptics("LENS"));
					else
						Game.Level.Instance.ShowMsg("OPTICSINFO", "Kate", Game.MSGEXP.MSGE_THINK);
				} else if (ID == "RIGHTMIRRORPLACE") {
					Game.Zoom z = Game.Level.Instance.Zooms["LIGHTHOUSE"];
					if (z.IsActiveLI("RIGHTMIRRORPOSITION_0") || z.IsActiveLI("RIGHTMIRRORPOSITION_1") || z.IsActiveLI("RIGHTMIRRORPOSITION_2"))
						Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C4_L09_MoveOptics("RIGHTMIRROR"));
					else
						Game.Level.Instance.ShowMsg("OPTICSINFO", "Kate", Game.MSGEXP.MSGE_THINK);
				}
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L40) {
				if (ID == "HOLE") {
					// The first active item in the order SHIPHOLE, HAMMEREDHOLE, METALPLATE picks
					// the message, so with both SHIPHOLE and METALPLATE active HOLEINFO is shown.
					// If none is active, NAILSINFO is shown.
					if (Game.Level.Instance.IsActiveLI("SHIPHOLE"))
						Game.Level.Instance.ShowMsg("HOLEINFO", "Mortimer", Game.MSGEXP.MSGE_SAD);
					else if (Game.Level.Instance.IsActiveLI("HAMMEREDHOLE"))
						Game.Level.Instance.ShowMsg("FLATHOLEINFO", "Mortimer", Game.MSGEXP.MSGE_THINK);
					else if (Game.Level.Instance.IsActiveLI("METALPLATE"))
						Game.Level.Instance.ShowMsg("PLATEINFO", "Mortimer", Game.MSGEXP.MSGE_THINK);
					else
						Game.Level.Instance.ShowMsg("NAILSINFO", "Mortimer", Game.MSGEXP.MSGE_THINK);
				}
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L42) {
				if (ID == "FUELTANKPLACE")
					Game.Level.Instance.ShowMsg("FUELTANKPLACEINFO", "Mortimer", Game.MSGEXP.MSGE_THINK);
				else if (ID == "PIPESPLACE")
					Game.Level.Instance.ShowMsg("PIPESPLACEINFO", "Kate", Game.MSGEXP.MSGE_THINK);
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L46) {
				if (ID == "CAMEL")
					Game.Level.Instance.ShowMsg("NEEDEQUIPMENT", "Kate", Game.MSGEXP.MSGE_THINK);
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L47) {
				// Training starts the camel race minigame with Activate(true). The real race uses
				// Activate(false) and requires trainingpassed.
				if (ID == "TRAINING")
					(Game.Level.Instance.FindMG("CAMELRACE") as Game.MG_L47_CAMELRACE).Activate(true);
				else if (ID == "RACE") {
					if ((Game.Level.Instance.FindMG("CAMELRACE") as Game.MG_L47_CAMELRACE).trainingpassed)
						(Game.Level.Instance.FindMG("CAMELRACE") as Game.MG_L47_CAMELRACE).Activate(false);
					else
						Game.Level.Instance.ShowMsg("NEEDTRAINING", "Kate", Game.MSGEXP.MSGE_THINK);
				}
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L48) {
				if (ID == "BUCKET")
					Game.Level.Instance.ShowMsg("BUCKETINFO", "Mortimer", Game.MSGEXP.MSGE_THINK);
				else if (ID == "DOORFRAME")
					Game.Level.Instance.ShowMsg("DOORFRAMEINFO", "Mortimer", Game.MSGEXP.MSGE_THINK);
				else if (ID == "WATER")
					Game.Level.Instance.ShowMsg("WATERINFO", "Kate", Game.MSGEXP.MSGE_HAPPY);
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L49) {
				if (ID == "MUGDONE") {
					Game.Zoom z = Game.Level.Instance.Zooms["TEAPARTY"];
					// Needs the teapot, then its strainer, both in the TEAPARTY zoom, before the
					// kettle pour runs. Clicking TEAPOT pours with no checks.
					if (!z.IsActiveLI("TEAPOT"))
						Game.Level.Instance.ShowMsg("NEEDTEASET", "Kate", Game.MSGEXP.MSGE_THINK);
					else if (!z.IsActiveLI("TEAPOTSTRAINER"))
						Game.Level.Instance.ShowMsg("NEEDSTRAINER", "Kate", Game.MSGEXP.MSGE_THINK);
					else
						Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C5_L09_PourTeaFromKettle());
				} else if (ID == "TEAPOT") {
					Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C5_L09_PourTeaFromTeaPot());
				}
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L51) {
				// Contains lets several numbered objects share one branch. Because it is tested
				// first, any ID containing BUSHES takes this branch before the exact matches.
				if (ID.Contains("BUSHES"))
					Game.Level.Instance.ShowMsg("BUSHESINFO", "Kate", Game.MSGEXP.MSGE_SAD);
				else if (ID == "DRYSTONEWHEEL")
					Game.Level.Instance.ShowMsg("DRYSTONEWHEELINFO", "Kate", Game.MSGEXP.MSGE_SAD);
				else if (ID == "STONEWHEEL")
					Game.Level.Instance.ShowMsg("STONEWHEELINFO", "Kate", Game.MSGEXP.MSGE_THINK);
				else if (ID == "OILLAMP")
					Game.Level.Instance.ShowMsg("OILLAMPINFO", "Kate", Game.MSGEXP.MSGE_SAD);
				else if (ID == "STUCKWATERPUMP")
					Game.Level.Instance.ShowMsg("STUCKWATERPUMPINFO", "Kate", Game.MSGEXP.MSGE_THINK);
				else if (ID.Contains("LEAVES"))
					Game.Level.Instance.ShowMsg("LEAVESINFO", "Kate", Game.MSGEXP.MSGE_SAD);
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L52) {
				if (ID.Contains("DONKEY")) {
					// -1 is the default passed to GetIntParam, and any value of zero or below,
					// including -1, shows ROPEMISSING.
					if (Game.Level.Instance.GetIntParam("ropestate", -1) <= 0)
						Game.Level.Instance.ShowMsg("ROPEMISSING", "Mortimer", Game.MSGEXP.MSGE_SAD);
					else
						Game.Level.Instance.ShowMsg("DONKEYINFO", "Mortimer", Game.MSGEXP.MSGE_THINK);
				} else if (ID == "TROUGH")
					Game.Level.Instance.ShowMsg("TROUGHINFO", "Mortimer", Game.MSGEXP.MSGE_SAD);
				else if (ID == "DEVICE")
					Game.Level.Instance.ShowMsg("HOSEMISSING", "Mortimer", Game.MSGEXP.MSGE_SAD);
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L54) {
                // The SAND substring test runs before the exact IDs below.
                if (ID.Contains("SAND"))
                    Game.Level.Instance.ShowMsg("SANDINFO", "Mortimer", Game.MSGEXP.MSGE_SAD);
                else if (ID == "PLANEDOOR")
                    Game.Level.Instance.ShowMsg("PLANEDOORINFO", "Mortimer", Game.MSGEXP.MSGE_SAD);
                else if (ID == "PROPELLER")
                    Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C6_L04_TurnPropeller());
                else if (ID == "MANUAL") {
                    Game.Zoom z = Game.Level.Instance.Zooms["PLANE"];
                    // A junk item that is active and not moving still covers the manual, so a hint
                    // is shown. An item still moving away does not block.
                    if ((z.IsActiveLI("JUNK0") && !z.FindLI("JUNK0").GetComponent<Mover>().moving) ||
						(z.IsActiveLI("JUNK1") && !z.FindLI("JUNK1").GetComponent<Mover>().moving) ||
						(z.IsActiveLI("JUNK2") && !z.FindLI("JUNK2").GetComponent<Mover>().moving))
                        Game.Level.Instance.ShowMsg("MANUALINFO", "Mortimer", Game.MSGEXP.MSGE_THINK);
                    else if (z.IsActiveLI("PAGE2")) {
                        // Pages come off in order, PAGE2 then PAGE1. The fading check ignores
                        // clicks during a running fade, so one page cannot be faded twice.
                        if (!z.FindLI("PAGE2").GetComponent<Fader>().fading)
                        {
                            z.FadeOutLI("PAGE2", 0.5f);
							Game.GC.Instance.SfxPlay(Game.SND.SFX_L54_PLANEMANUAL);
							Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C6_L04_DelayedSave(0.6f));
						}
                    } else if (z.IsActiveLI("PAGE1")) {
                        if (!z.FindLI("PAGE1").GetComponent<Fader>().fading)
                        {
                            z.FadeOutLI("PAGE1", 0.5f);
							Game.GC.Instance.SfxPlay(Game.SND.SFX_L54_PLANEMANUAL);
							// Removing the last page leads to the manual scene instead of a save;
							// once both pages are gone, further clicks show TORNPAGE.
							Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C6_L04_SeeManual());
						}
                    } else
                        Game.Level.Instance.ShowMsg("TORNPAGE", "Mortimer", Game.MSGEXP.MSGE_SAD);
                }
            } else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L55) {
				if (ID.Contains("FLOWER"))
					Game.Level.Instance.ShowMsg("THORNYFLOWER", "Kate", Game.MSGEXP.MSGE_ANGRY);
				else if (ID == "FIREPLACE")
					Game.Level.Instance.ShowMsg("FIREPLACEINFO", "Kate", Game.MSGEXP.MSGE_THINK);
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L56) {
				// The faucet needs the HOSE and then the DUCTTAPE item active before water is
				// released; each missing one has its own message.
				if (ID == "FAUCET") {
					if (!Game.Level.Instance.IsActiveLI("HOSE"))
						Game.Level.Instance.ShowMsg("FAUCETINFOHOSE", "Mortimer", Game.MSGEXP.MSGE_THINK);
					else if (!Game.Level.Instance.IsActiveLI("DUCTTAPE"))
						Game.Level.Instance.ShowMsg("FAUCETINFOTAPE", "Mortimer", Game.MSGEXP.MSGE_SAD);
					else
						StartCoroutine(Game.Actions.SpecialAction_C6_L06_ReleaseWater().GetEnumerator());
				} else if (ID == "ZBUCKET")
					Game.Level.Instance.ShowMsg("BUCKETINFO", "Mortimer", Game.MSGEXP.MSGE_SAD);
				else if (ID == "ZBUCKETFOAM")
					Game.Level.Instance.ShowMsg("BUCKETFOAMINFO", "Mortimer", Game.MSGEXP.MSGE_THINK);
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L58) {
				if (ID == "ZDIAL")
					(Game.Level.Instance.FindMG("PHONOGRAPH") as Game.MG_L58_PHONOGRAPH).TurnDial();
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L59) {
				if (ID.Contains("CLUTTER"))
					Game.Level.Instance.ShowMsg("CLUTTERINFO", "Kate", Game.MSGEXP.MSGE_SAD);
				else if (ID.Contains("DUST"))
					Game.Level.Instance.ShowMsg("DUSTINFO", "Kate", Game.MSGEXP.MSGE_SAD);
			} else if (Game.GC.Instance.curlevel == Game.TIDS.TID_L60) {
				if (ID == "VAN") {
					// The van needs RAMP0, then NAIL_0, before the table action runs.
					if (Game.Level.Instance.IsActiveLI("RAMP0")) {
						if (Game.Level.Instance.IsActiveLI("NAIL_0"))
							Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C6_L10_GetTable().GetEnumerator());
						else
							Game.Level.Instance.ShowMsg("NONAILS", "Mortimer", Game.MSGEXP.MSGE_SAD);
					} else
						Game.Level.Instance.ShowMsg("NORAMP", "Mortimer", Game.MSGEXP.MSGE_SAD);
				}
			}
		}
    }
	
	/// <summary>
	/// Each frame while dragging, the item snaps to the world mouse position Game.GC.mposw. For the
	/// hose, local x is then clamped to at least 243: a mouse at local x 100 leaves the hose at
	/// 243, and the clamp wins because it runs after the move.
	/// </summary>
	private void Update()
	{
		if (dragging) {
			tObject.position = Game.GC.mposw;
			if (ID == "ZHOSE") {
				Vector3 p = tObject.localPosition;
				if (p.x < 243f) {
					p.x = 243f;
					tObject.localPosition = p;
				}
			}
		}
	}
}
