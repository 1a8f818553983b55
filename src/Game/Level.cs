/*
 * Runs one hidden-object level scene from setup to exit. Start collects the scene's detectables
 * into lists and ID-keyed dictionaries, restores progress from the level save XML, lays out the
 * inventory and then enters phase 0. Update drives a phase state machine: 0 is normal play, 1–2
 * leave for the map, and 10–15 fly a hint particle to an unfound piece. A shared per-frame block
 * handles camera zoom, mice, the hint meter and periodic game saves. Level saves are gated by
 * dosave and saveblockcnt, and much of the state lives on the GC.Instance singleton.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using UnityEngine.UI;

namespace Game {
	/// <summary>
	/// Most behaviour branches on GC.Instance.curlevel, so level-specific exceptions appear inline
	/// throughout the class.
	/// </summary>
	public class Level : MonoBehaviour {
		/// <summary>
		/// Signature of CB_LoadLevel, which LoadLevelState calls at its end with the parsed
		/// document and whether its LevelData ID matched the current level.
		/// </summary>
		public delegate void DelegateLoadLevel(XmlDocument xmldoc, bool valid);
		/// <summary>
		/// Signature of CB_SaveLevel, which SaveLevelState calls after building the document and
		/// before writing it, so a listener can add its own elements.
		/// </summary>
		public delegate void DelegateSaveLevel(XmlDocument xmldoc);

		/// <summary>
		/// Set in Awake; other code reaches the running level through this static.
		/// </summary>
		public static Level Instance;

		/// <summary>
		/// Container objects whose children Start scans with GetComponentsInChildren(true),
		/// inactive ones included. AMICE is reassigned in Start by GameObject.Find.
		/// </summary>
		public GameObject ALBG, ALD, ALI, APCHS, AIOTFS, AZOOMS, ASI, AANIM, AMG, AMICE;
		public Twinkler twinkler;
		public Msg msg;
		public DelegateSaveLevel CB_SaveLevel;
		public DelegateLoadLevel CB_LoadLevel;

		private Camera camMain, camUI;

		private AmbientAudio AA;

		//level saving mechanism
		public bool dosave;
		/// <summary>
		/// Number of IncSaveBlockCnt calls not yet matched by DecSaveBlockCnt. Phase 0 writes the
		/// level save and honours an exit request only while this is zero, and it logs an error if
		/// it goes below zero.
		/// </summary>
		public int saveblockcnt;
		/// <summary>
		/// Set by OnClickedGoToMap and acted on only in phase 0 once no save block is held.
		/// </summary>
		private bool exitrequested;
		/// <summary>
		/// savetimer counts down from SAVEPERIOD by GC.dt and triggers GC.Instance.SaveGame, the
		/// game save, not the level XML.
		/// </summary>
		private float SAVEPERIOD = 1f, savetimer;

		//Level state machine
		public int phase = -1;

		//find-stuff
		public string msovld, objinhand;
		/// <summary>
		/// Zoom currently shown, or null. While it is set, pinch zoom and mouse clicks are ignored.
		/// </summary>
		public Zoom activezoom;

		//dialog path
		public string msgbase, iobase;

		//holds detectables
		public List<PieceHidden> PCHs = new List<PieceHidden>();
		public List<LocImg> LIs = new List<LocImg>();
		public List<SpecialImg> SIs = new List<SpecialImg>();
		public List<LocDet> LDs = new List<LocDet>();
		/// <summary>
		/// Exactly the LocDets whose colliders TempDisableLDs switched off, so TempEnableLDs can
		/// switch the same set back on.
		/// </summary>
		public List<LocDet> TempDisabledLDs = new List<LocDet>();
		/// <summary>
		/// Keyed by IOToFind.ID. CreateIO stores the matching InvObj in Inv under the same ID,
		/// which is how the two dictionaries are paired.
		/// </summary>
		public Dictionary<string, IOToFind> InvTF = new Dictionary<string, IOToFind>();
		public Dictionary<string, InvObj> Inv = new Dictionary<string, InvObj>();
		public Dictionary<string, Zoom> Zooms = new Dictionary<string, Zoom>();
		public List<MiniGame> MGs = new List<MiniGame>();
		public Dictionary<string, LocAnim> LAs = new Dictionary<string, LocAnim>();

		//mice on scene
		public List<Mouse> Mice = new List<Mouse>();
		/// <summary>
		/// Index into Mice of the mouse currently shown, or -1. HandleMice spawns one only while
		/// this is negative.
		/// </summary>
		public int activemouse = -1;

		//level params
		private Dictionary<string, int> LevelParamsInt = new Dictionary<string, int>();

		/// <summary>
		/// While this holds any object, a one-finger drag neither starts nor continues panning.
		/// </summary>
		public List<GameObject> msdownlist = new List<GameObject>();

		//control of panning and zooming
		public bool panning, zooming, zoomedin, zoomedout = true;
		/// <summary>
		/// Both are written to and read back from the level save. LevelDone uses them to decide
		/// lastsolvedwithouthint.
		/// </summary>
		private int numhintsused;
		private bool skipused;

		/// <summary>
		/// Zoom animation state: the ortho size moves from startzoom to targetzoom as zoomtimer
		/// goes from 0 to CAMZOOMDUR.
		/// </summary>
		private float startzoom, targetzoom = CONSTS.CAMORTSIZEZOOMOUT, zoomtimer;
		private Vector3 startpos, targetpos = Vector3.zero, panlastpos;

		//hints
		public bool collectioninprogress;
		/// <summary>
		/// Camera position recorded on mouse-down, compared on click to tell a tap from a pan.
		/// </summary>
		private Vector3 camOrg;
		private ParticleSystem psHintTravel;
		private Vector3 HintStartPos, HintEndPos;
		private float HintTravelTotalTime;
		private DKSpline dsplHintPath;
		/// <summary>
		/// The radius is the distance from the target at which the hint leaves its spline and
		/// starts circling. The speed is in radians per unit of GC.dt and is about 3π, so one full
		/// 2π circle takes about two thirds of a second when GC.dt is in seconds.
		/// </summary>
		private float HINTCIRCLERADIUS = 50f, HINTCIRCLESPEED = 9.42477796f;
		private float startangle, travelledangle, curangle;
		private Vector3 hintlastpos;
		private bool performinghint;
		/// <summary>
		/// Results cached by FindPCHInLoc and FindPCHInZooms. OnClickedHint and phase 11 read them.
		/// </summary>
		private PieceHidden pchl, pchz;
		private Zoom zpch;

		/// <summary>
		/// Caches the cameras and starts targetpos at the current camera position. Ambient audio is
		/// optional and stays null when no "Ambient" object exists.
		/// </summary>
		private void Awake() {
			Instance = this;
			camMain = GC.Instance.camMain;
			camUI = GC.Instance.camUI;
			targetpos = camMain.transform.localPosition;
			GameObject goA = GameObject.Find("Ambient");
			if (goA != null) {
				AA = goA.GetComponent<AmbientAudio>();
			}
		}

		/// <summary>
		/// Coroutine that keeps the UI blocked while it builds the level, yielding frames between
		/// stages. All registries must be filled before LoadLevelState runs, because it walks them
		/// to apply the saved flags. Only at the end are dosave and phase 0 set, so Update does no
		/// phase 0 work during setup.
		/// </summary>
		private IEnumerator Start() {
			Actions.BlockUI(true);
			yield return null;
			yield return null;
			GC.Instance.Track_level_started(GC.Instance.curlevel.ToString());
			// For example, chapter 2 and level-in-chapter 3 give "IO/IO_C2L03_". The level number
			// is padded to two digits.
			iobase = string.Format("IO/IO_C{0}L{1:d2}_", GC.Instance.curchapter, GC.Instance.GetLevelInChapter(GC.Instance.curlevel));
			GC.Instance.SetupScreenLevel();

			yield return null;

			GC.Instance.MF.Enable();
			GC.Instance.MF.PrepForLevel();
			GC.Instance.MF.srMouse.enabled = false;
			// The mouse icon is shown if this level's mouse was won earlier or was the one won
			// most recently.
			if (GC.Instance.mousewon[GC.Instance.curlevel] || GC.Instance.lastwonmouse == GC.Instance.curlevel) {
				GC.Instance.MF.srMouse.enabled = true;
			}

			PCHs = new List<PieceHidden>(APCHS.GetComponentsInChildren<PieceHidden>(true));
			foreach (PieceHidden pch in PCHs) {
				pch.SetupID();
			}

			InvTF.Clear();
			IOToFind[] iotfs = AIOTFS.GetComponentsInChildren<IOToFind>(true);
			foreach (IOToFind iotf in iotfs) {
				iotf.SetupID();
				InvTF[iotf.ID] = iotf;
				iotf.FillPCIs();

				// An object already marked found at scene setup gets its inventory object at once:
				// all pieces are marked found, an InvObj is created and the find-object is hidden.
				// Otherwise it starts in phase -1.
				if (iotf.found) {
					foreach (PieceInv pci in iotf.PCIs) {
						pci.found = true;
					}
					CreateIO(iotf);
					iotf.gameObject.SetActive(false);
				} else {
					iotf.SetPhase(-1);
				}
			}

			// Only find-objects still active are moved under the UI container AIOTF. Hidden ones
			// stay where they are.
			foreach (KeyValuePair<string, IOToFind> item in InvTF) {
				GC.Instance.CheckForTransparentSpriteRenderersOnGameObject(item.Value.gameObject);
				if (item.Value.gameObject.activeSelf) {
					item.Value.transform.SetParent(GC.Instance.MF.AIOTF, false);
				}
			}

			// The two Recalc calls only compute targetPos. The loops after them snap each object
			// there at once, so nothing slides into place on load.
			RecalcPositionsIOTF();
			RecalcPositionsIO();

			foreach (KeyValuePair<string, IOToFind> item in InvTF) {
				item.Value.transform.localPosition = item.Value.targetPos;
				item.Value.UpdateNumPieces();
			}

			foreach (KeyValuePair<string, InvObj> item in Inv) {
				item.Value.transform.localPosition = item.Value.targetPos;
			}

			LDs = new List<LocDet>(ALD.GetComponentsInChildren<LocDet>(true));
			foreach (LocDet ld in LDs) { ld.SetupID(); }

			LIs = new List<LocImg>(ALI.GetComponentsInChildren<LocImg>(true));
			foreach (LocImg li in LIs) { li.SetupID(); }

			SIs = new List<SpecialImg>(ASI.GetComponentsInChildren<SpecialImg>(true));
			foreach (SpecialImg si in SIs) { si.SetupID(); }

			Zoom[] zooms = AZOOMS.GetComponentsInChildren<Zoom>(true);
			foreach (Zoom zoom in zooms) { zoom.SetupID(); Zooms[zoom.ID] = zoom; }

			MGs = new List<MiniGame>(AMG.GetComponentsInChildren<MiniGame>(true));
			foreach (MiniGame mg in MGs) { mg.SetupID(); }

			LocAnim[] las = AANIM.GetComponentsInChildren<LocAnim>(true);
			foreach (LocAnim la in las) { la.SetupID(); LAs[la.ID] = la; }

			msgbase = string.Format("MSG/MSG_C{0}L{1:d2}_", GC.Instance.curchapter, GC.Instance.GetLevelInChapter(GC.Instance.curlevel));
			GC.Instance.skippuzzlemeter = 0f;

			yield return null;

			// May recreate InvObjs and toggle many objects; it repeats the positioning itself when
			// the save is valid.
			LoadLevelState();
			HandleSpecialCasesAfterLoadLevel();

			yield return null;

			GC.Instance.CheckForTransparentSpriteRenderersInCurrentScene();

			GC.Instance.ChildToIndestructibleTransform(ALBG, GC.Instance.AnchorTLG, false);
			// The field is replaced with the object named "AMICE". Passing false collects only
			// mice on active children. Each mouse is wired to the click handlers and hidden, and
			// HandleMice later shows one.
			AMICE = GameObject.Find("AMICE");
			if (AMICE != null) {
				AMICE.GetComponentsInChildren<Mouse>(false, Mice);
			}
			foreach (Mouse mouse in Mice) {
				mouse.clickable.Click.AddListener(OnClickedMouse);
				mouse.clickable.OMDown.AddListener(OnMouseMouseDown);
				mouse.gameObject.SetActive(false);
			}
			// Animations marked Enabled are started unless they are already playing, which
			// LoadLevelState may have caused.
			foreach (KeyValuePair<string, LocAnim> item in LAs) {
				if (item.Value.Enabled && !item.Value.playing) {
					item.Value.Play();
				}
			}

			GC.Instance.MF.BtnHint.UpdateState();
			UpdateHintAvailability();

			HandleParams();

			yield return null;

			//attempt to save only if not special first level
			if (GC.Instance.curlevel != 0) {
				GC.Instance.lastplayedlevel = GC.Instance.curlevel;
				GC.Instance.SaveGame();
			}

			// Waits one transition time before undimming, then for the fade to end, so play starts
			// on a fully visible scene.
			yield return new WaitForSeconds(CONSTS.TR);

			GC.Instance.ctc.Disable();
			GC.Instance.UnDimGame(CONSTS.TR);

			while (GC.Instance.faderDimGame.fading) {
				yield return null;
			}
			
			// The twinkler highlights location LocDets until a zoom is shown.
			twinkler.LDs = LDs;

			// dosave true makes the first phase 0 frame write the level save, except on level 0.
			// savetimer restarts the periodic game-save countdown.
			dosave = true;
			saveblockcnt = 0;
			savetimer = SAVEPERIOD;
			phase =  0;
			GC.Instance.cvsmgrMainMenu.SetupForInGame();
			GC.Instance.zoomingallowed = true;

			// On level 0 the UI stays blocked and the tutorial takes control.
			if (GC.Instance.curlevel == 0) {
				TutorialController.Instance.Show(TutorialController.TUTSTAGE.TS_IOTF, 2f);
			} else {
				Actions.BlockUI(false);
			}
		}

		/// <summary>
		/// Phases 1 and 2 return early. Every other phase, including -1 during Start and after
		/// LevelCompleted, falls through to the shared block that handles zoom, mice, the hint
		/// meter and saving.
		/// </summary>
		private void Update() {


			//base phase:
			if (phase == 0) {
				// Saving the level and leaving for the map wait until every save block is
				// released, so a save never captures a half-finished event.
				if (saveblockcnt == 0) {
					if (dosave && GC.Instance.curlevel != 0)
					{
						SaveLevelState();
						dosave = false;
					}
					if (exitrequested)
					{
						Actions.BlockUI(true);
						GC.Instance.DimGame(CONSTS.TR);
						HideActiveZoom();
						ZoomOut();
						// ZoomOut starts an animation only when the camera is not already zoomed
						// out. If one started, phase 1 waits for it; otherwise phase 2 goes
						// straight to waiting for the dim.
						if (zooming) {
							phase++;
						} else {
							phase += 2;
						}
						// The return skips input and the shared block for this frame.
						return;
					}
				} else if (saveblockcnt < 0) {
					Debug.Log("ERROR! saveblockcnt < 0");
				}

				// Input and collection checks run only in phase 0, so hint and exit phases ignore
				// touches.
				HandleInput();
				if (!collectioninprogress) {
					CheckForCollection();
				}
			}
            else
            if (phase == 1)
            {
                // Needed here because this phase returns before the shared block.
                HandleZoom();
                if (!zooming)
                {
                    phase++;
                }
                return;                
            }
            else
            if (phase == 2)
            {
                // Once the dim fade ends, phase -1 stops further phase handling before the scene
                // change.
                if (!GC.Instance.faderDimGame.fading)
                {
                    phase = -1;
                    CleanUp();
                    Actions.BlockUI(false);

                    GC.Instance.LoadScene("Map", false, 0.5f);
                }
                return;
            }
            else
            if (phase == 10) {
				// Set by OnClickedHint for a piece in the location. It waits until the zoom-out
				// finishes, because ZoomOut leaves zoomedin true until HandleZoom completes the
				// animation.
				if (!zoomedin) {
					phase = 14;
				}
			} else if (phase == 11) {
				// Set when the hint targets a LocDet that opens another zoom. It waits until
				// zpch's scaler stops scaling.
				if (!zpch.scaler.scaling) {
					phase = 14;
				}
			} else if (phase == 14) {
				// Phase 15 does nothing on its own; PerformHint puts phase back to 0 when it ends.
				StartCoroutine( PerformHint() );
				phase++;
			}
			
			//always:
			
			HandleZoom();
			HandleMice();

			bool dosavegame = false;
			float oldhintmeter = GC.Instance.hintmeter;
			// Adds 1/60 per unit of GC.dt and clamps, so an empty meter fills once GC.dt adds up
			// to 60.
			GC.Instance.hintmeter += (1f/60f) * GC.dt;
			GC.Instance.hintmeter = Mathf.Clamp01(GC.Instance.hintmeter);
			GC.Instance.MF.BtnHint.UpdateState();
			// Saves once at the frame the meter becomes full.
			if (oldhintmeter<1f && GC.Instance.hintmeter>=1f) { dosavegame = true; }

			savetimer -= GC.dt;
			// Periodic game saves run only while the meter is below full. A full meter is saved by
			// the check above.
			if (savetimer <= 0f && GC.Instance.hintmeter<1f) {
				dosavegame = true;
				savetimer = SAVEPERIOD;
			}
			if (dosavegame) {
				GC.Instance.SaveGame();
			}
		}

		/// <summary>
		/// One finger pans while zoomed in, and two fingers pinch to zoom. Everything is skipped
		/// while the UI is blocked.
		/// </summary>
		private void HandleInput() {

			if (!GC.Instance.blockUI) {
				if (Input.touchCount == 1) {
					if (zoomedin && !zooming) {
						Touch t = Input.GetTouch(0);
						GC.Instance.UpdateMPosW();
						if (panning) {
							if (msdownlist.Count > 0) {
								panning = false;
							} else {
								Vector3 mp = GC.mposwui;
								Vector3 d = panlastpos - mp;
								d.z = 0;
								// d is the last position minus the current one, so the camera
								// moves against the finger and the scene follows it. The ratio
								// converts UI-camera units to main-camera units. For example, a
								// 10-unit drag at a 2:1 size ratio moves the camera 20 units.
								camMain.transform.localPosition += d * (camMain.orthographicSize / camUI.orthographicSize);
								panlastpos = mp;
							}
						} else {
							// Panning starts only when no object has taken the touch.
							if (msdownlist.Count == 0) {
								panning = true;
								panlastpos = GC.mposwui;
							}

							
						}
					}
				} else {
					panning = false;
					if (Input.touchCount == 2 && !GC.Instance.blockUI && !zooming && Instance.activezoom == null) {
						Touch t0 = Input.GetTouch(0);
						Touch t1 = Input.GetTouch(1);
						Vector2 prevpos0 = t0.position - t0.deltaPosition;
						Vector2 prevpos1 = t1.position - t1.deltaPosition;
						float prevdist = (prevpos0-prevpos1).magnitude;
						float curdist = (t0.position-t1.position).magnitude;
						// Negative when the fingers spread. A spread of at least 10 pixels in one
						// frame zooms in at the midpoint, and a pinch of at least 10 pixels zooms
						// out.
						float distdiff = prevdist - curdist;
						if (distdiff <= -10f && targetzoom != CONSTS.CAMORTSIZEZOOMIN) {
							// Levels 43 and 45 never pinch-zoom in. Level 10 refuses while its
							// PHONE minigame is detactive.
							if (GC.Instance.curlevel != 43 &&
                                GC.Instance.curlevel != 45 )  {
								bool zoomallowed = true;
								if (GC.Instance.curlevel == 10 && ((FindMG("PHONE") as MG_L10_PHONE).detactive)) {
									zoomallowed = false;
								}
								if (zoomallowed && GC.Instance.zoomingallowed) {
									ZoomIn( camMain.ScreenToWorldPoint((t0.position + t1.position) / 2f) );
								}
							}
						} else if (distdiff >= 10f && targetzoom != CONSTS.CAMORTSIZEZOOMOUT) {
							ZoomOut();
						}
					}
				}
			} else {
				panning = false;
			}
		}

		/// <summary>
		/// Runs only when idle and not already zoomed in. Clears zoomedin and zoomedout until
		/// HandleZoom finishes.
		/// </summary>
		public void ZoomIn(Vector3 tpos) {
			if (!zoomedin && !zooming) {
				if (TutorialController.Instance.curstage == TutorialController.TUTSTAGE.TS_ZOOMINOUT) { TutorialController.Instance.Hide(); }
				startzoom = CONSTS.CAMORTSIZEZOOMOUT;
				targetzoom = CONSTS.CAMORTSIZEZOOMIN;
				startpos = camMain.transform.localPosition;
				targetpos = tpos;
				zooming = true;
				zoomedin = zoomedout = false;
				// Starts the timer as far along as the current ortho size already is. From the
				// fully zoomed-out size the difference equals the whole range, so the timer starts
				// at 0. Halfway between the sizes it starts at half of CAMZOOMDUR, and SmoothStep
				// from the fixed startzoom then continues from the same size.
				zoomtimer = (1f-Mathf.Abs(camMain.orthographicSize - targetzoom)/(CONSTS.CAMORTSIZEZOOMOUT-CONSTS.CAMORTSIZEZOOMIN))*CONSTS.CAMZOOMDUR;
				if (TutorialController.Instance.curstage == TutorialController.TUTSTAGE.TS_ZOOMINOUT) { TutorialController.Instance.Hide(); }
			}
		}

		/// <summary>
		/// Heads back to the UI camera's position. Unlike ZoomIn, it leaves zoomedin unchanged
		/// until HandleZoom completes.
		/// </summary>
		public void ZoomOut() {
			if (!zoomedout && !zooming) {
				startzoom = CONSTS.CAMORTSIZEZOOMIN;
				targetzoom = CONSTS.CAMORTSIZEZOOMOUT;
				startpos = camMain.transform.localPosition;
				targetpos = camUI.transform.localPosition;
				zooming = true;
				zoomtimer = (1f-Mathf.Abs(camMain.orthographicSize - targetzoom)/(CONSTS.CAMORTSIZEZOOMOUT-CONSTS.CAMORTSIZEZOOMIN))*CONSTS.CAMZOOMDUR;
			}
		}

		/// <summary>
		/// Snaps to the exact target when the timer runs out and sets zoomedin/zoomedout from the
		/// target size. It clamps every frame, so panning is bounded too.
		/// </summary>
		private void HandleZoom() {
			if (zooming) {
				zoomtimer += GC.dt;
				if (zoomtimer >= CONSTS.CAMZOOMDUR) {
					camMain.orthographicSize = targetzoom;
					camMain.transform.position = targetpos;
					zooming = false;
					zoomedin = (targetzoom == CONSTS.CAMORTSIZEZOOMIN);
					zoomedout = (targetzoom == CONSTS.CAMORTSIZEZOOMOUT);
				} else {
					float f = (zoomtimer/CONSTS.CAMZOOMDUR);
					camMain.orthographicSize = Mathf.SmoothStep(startzoom, targetzoom, f);
					Vector3 tpos = camMain.transform.position;
					tpos.x = Mathf.SmoothStep(startpos.x, targetpos.x, f);
					tpos.y = Mathf.SmoothStep(startpos.y, targetpos.y, f);
					camMain.transform.position = tpos;
				}
			}
			ClampCameraZoomPos();
		}

		/// <summary>
		/// Limits depend on screen orientation, aspect and current ortho size, so they tighten as
		/// the view widens. For example, when horizontal with size times aspect at 1000, x ranges
		/// from -36 to -14.
		/// </summary>
		private void ClampCameraZoomPos() {
			float mixcamx, maxcamx, mincamy, maxcamy;
			if (GC.Instance.Horizontal) {
				mixcamx = -Mathf.Abs(964f-Mathf.Floor(camMain.orthographicSize*GC.Instance.curaspect));
				maxcamx = -mixcamx-50f;
				mincamy = -466f - 220f*(camMain.orthographicSize/CONSTS.CAMORTSIZEZOOMOUT) + camMain.orthographicSize;
				maxcamy = 686f - camMain.orthographicSize;
			} else {
				mixcamx = -854f - 170f*(camMain.orthographicSize/CONSTS.CAMORTSIZEZOOMOUT) + camMain.orthographicSize*GC.Instance.curaspect;
				maxcamx = 1024f - camMain.orthographicSize*GC.Instance.curaspect;
				mincamy = -576f + camMain.orthographicSize;
				maxcamy = -mincamy;
			}
			Vector3 tcp = camMain.transform.position;
			tcp.x = Mathf.Clamp(tcp.x, mixcamx, maxcamx);
			tcp.y = Mathf.Clamp(tcp.y, mincamy, maxcamy);
			camMain.transform.position = tcp;
		}

		/// <summary>
		/// Shows one mouse when none is active, this level's mouse is neither won nor the last won,
		/// and mice exist. Its index comes from GC.Instance.MT, and it fades and moves between
		/// hidden and shown positions in a ping-pong cycle.
		/// </summary>
		private void HandleMice() {
			if (activemouse < 0 && !GC.Instance.mousewon[GC.Instance.curlevel] && GC.Instance.lastwonmouse != GC.Instance.curlevel && Mice.Count > 0) {
				int i;
				if (Mice.Count == 1) {
					i = 0;
				} else {
					i = (GC.Instance.MT.Next(Mice.Count-1));
				}
				Mice[i].gameObject.SetActive(true);
				GC.Instance.SetExtAlphaMPBOnSR(Mice[i].srImage, null);
				Mice[i].fader.Fade(0.2f, 0.5f, 60f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_PINGPONG1, 0f);
				Mice[i].mover.Move(CONSTS.MOUSEHIDDENPOS, CONSTS.MOUSESHOWNPOS, 60f, Mover.MoveMode.MM_SMOOTHSTEP, SAEB.SAEB_PINGPONG1, 0f, true);
				Mice[i].phase = 0;
				activemouse = i;
			}
		}

		/// <summary>
		/// Records the camera position so OnClickedMouse can measure how far it moved.
		/// </summary>
		public void OnMouseMouseDown() {			
			camOrg = GC.Instance.camMain.transform.position;
		}

		public void OnClickedMouse() {
			// A click counts only if the camera moved 10 units or less since mouse-down, so ending
			// a pan over the mouse does not collect it.
			float movdist = (GC.Instance.camMain.transform.position-camOrg).magnitude;
			if (!GC.Instance.blockUI && activezoom == null && movdist <= 10f) {
				GC.Instance.SfxPlay(SND.SFX_GETMOUSE, false, 1f);

				Mouse mouse = Mice[activemouse];
				mouse.Collect();
				// Resetting to -1 does not respawn a mouse. Either lastwonmouse now equals this
				// level or, on level 0, Mice is emptied.
				activemouse = -1;

				dosave = true;

				if (GC.Instance.curlevel == 0) {
					Actions.BlockUI(true);
					TutorialController.Instance.StageCompleted();
					Mice.Clear();
				} else {
					GC.Instance.lastwonmouse = GC.Instance.curlevel;
					GC.Instance.SaveGame();
				}
			}
		}

		/// <summary>
		/// Maps a hidden piece to its inventory piece by ID and Ord. The ID must be in InvTF and
		/// Ord must index its PCIs. On level 0, KEY pieces advance the tutorial stages.
		/// </summary>
		public void PieceFound(PieceHidden pch) {
			PieceInv pci = InvTF[pch.ID].PCIs[pch.Ord];
			pci.found = true;
			pci.gameObject.SetActive(false);

			InvTF[pch.ID].UpdateNumPieces();

			if (GC.Instance.curlevel == 0) {
				if (pch.ID == "KEY" && pch.Ord == 0) {
					TutorialController.Instance.Show(TutorialController.TUTSTAGE.TS_HINTBUTTON);
				} else if (pch.ID == "KEY" && TutorialController.Instance.curstage == TutorialController.TUTSTAGE.TS_HINTBUTTON) {
					TutorialController.Instance.StageCompleted();
					TutorialController.Instance.Show(TutorialController.TUTSTAGE.TS_ZOOMINOUT);
				} else if (pch.ID == "KEY" && TutorialController.Instance.curstage == TutorialController.TUTSTAGE.TS_ZOOMINOUT) {
					TutorialController.Instance.StageCompleted();
				}
			}
		}

		/// <summary>
		/// The new inventory object starts transparent and is flagged as transferring with phase
		/// 10. It releases one save block, so a matching IncSaveBlockCnt must have been taken
		/// earlier.
		/// </summary>
		public void IOTFFound(IOToFind iotf) {
			InvObj invobj = CreateIO(iotf);
			invobj.faderBG.SetTransparent();
			foreach (PieceInv pci in invobj.PCIs) {
				pci.fader.SetTransparent();
			}
			invobj.transferring = true;
			invobj.phase = 10;
			DecSaveBlockCnt();

			if (GC.Instance.curlevel == 0) {
				if (iotf.ID == "KEY") {					
					TutorialController.Instance.Show(TutorialController.TUTSTAGE.TS_TWINKLE, 1f);					
				}
			} else if (GC.Instance.curlevel == 24 && iotf.ID == "FLYNET") {
				ActivateSP();
			}
		}

		/// <summary>
		/// Builds the inventory copy of a find-object at the same world position. It takes over the
		/// piece objects and registers the result in Inv, replacing any entry with that ID.
		/// </summary>
		public InvObj CreateIO(IOToFind iotf) {
			InvObj invobj = Instantiate<InvObj>(GC.Instance.refIO, iotf.transform.position, Quaternion.identity);
			GC.Instance.SetExtAlphaMPBOnSR(invobj.sr, GC.Instance.matExtAlpha);

			invobj.SetNameTag(iotf.NameTag);
			// true keeps the world position, and targetPos below records the resulting local
			// position until RecalcPositionsIO lays it out.
			invobj.transform.SetParent(GC.Instance.MF.AIO, true);
			invobj.transform.localScale = Vector3.one;
			invobj.PCIs = iotf.PCIs;

			foreach (PieceInv pci in iotf.PCIs) {
				pci.transform.SetParent(invobj.APCIUL, false);
				pci.gameObject.SetActive(true);
				// Raises piece draw order above the inventory background. RecalcPositionsIO later
				// overwrites it with its own sequence.
				pci.sr.sortingOrder += 101;
				GC.Instance.SetExtAlphaMPBOnSR(pci.sr, GC.Instance.matExtAlpha);
			}

			invobj.name = "IO_" + iotf.ID;
			invobj.ID = iotf.ID;
			invobj.targetPos = invobj.transform.localPosition;
			Inv[invobj.ID] = invobj;

			return invobj;
		}

		/// <summary>
		/// Active entries are stacked from the origin in dictionary order, each one IOOFFSET lower
		/// than the last. For example, three active entries land at 0, -IOOFFSET and -2·IOOFFSET,
		/// and inactive ones leave no gap.
		/// </summary>
		public void RecalcPositionsIOTF() {
			Vector3 tpos = Vector3.zero;
			foreach (var item in InvTF) {
				if (item.Value.gameObject.activeSelf) {
					item.Value.targetPos = tpos;
					tpos -= CONSTS.IOOFFSET;
				}
			}
		}

		/// <summary>
		/// Same layout in the +IOOFFSET direction. It also numbers the draw order of every piece of
		/// the active objects consecutively from 102. For example, a first object with 3 pieces
		/// gets 102–104 and the next starts at 105.
		/// </summary>
		public void RecalcPositionsIO() {
			Vector3 tpos = Vector3.zero;
			int so = 102;
			foreach (KeyValuePair<string, InvObj> item in Inv) {
				if (item.Value.gameObject.activeSelf) {
					item.Value.targetPos = tpos;
					tpos += CONSTS.IOOFFSET;
					foreach (var pci in item.Value.PCIs) {
						pci.sr.sortingOrder = so++;
					}
				}
			}
		}

		/// <summary>
		/// Checks existence first, so an unknown ID gives false rather than an exception.
		/// </summary>
		public bool IsActiveIOTF(string id) {
			if (ExistsIOTF(id)) {
				return InvTF[id].gameObject.activeSelf;
			}
			return false;
		}

		public bool ExistsIOTF(string id) {
			return InvTF.ContainsKey(id);
		}

		public bool IsActiveIO(string id) {
			if (ExistsIO(id)) {
				return Inv[id].gameObject.activeSelf;
			}
			return false;
		}

		public bool ExistsIO(string id) {
			return Inv.ContainsKey(id);
		}

		/// <summary>
		/// Single throws unless exactly one piece matches both ID and Ord, and so do the other Find
		/// lookups below.
		/// </summary>
		public PieceHidden FindPCH(string id, int ord = 0) {
			return PCHs.Single(pch => pch.ID == id && pch.Ord == ord);
		}

		public void ActivatePCH(string pchid, int ord) {
			FindPCH(pchid, ord).gameObject.SetActive(true);
		}

		public LocImg FindLI(string id) {
			return LIs.Single(l => l.ID == id);
		}

		/// <summary>
		/// ExistsLI guards the missing case. A duplicated ID still makes FindLI throw.
		/// </summary>
		public bool IsActiveLI(string id) {
			if (ExistsLI(id)) {
				return FindLI(id).gameObject.activeSelf;
			}
			return false;
		}

		public bool ExistsLI(string id) {
			return LIs.Any(li => li.ID == id);
		}

		public SpecialImg FindSI(string id) {
			return SIs.Single(l => l.ID == id);
		}

		public LocDet FindLD(string id) {
			return LDs.Single(l => l.ID == id);
		}

		public bool IsActiveLD(string id) {
			if (ExistsLD(id)) {
				return FindLD(id).gameObject.activeSelf;
			}
			return false;
		}

		public bool ExistsLD(string id) {
			return LDs.Any(ld => ld.ID == id);
		}

		public MiniGame FindMG(string id) {
			return MGs.Single(l => l.ID == id);
		}

		/// <summary>
		/// Records every location LocDet and turns off its collider. Each needs a Collider2D.
		/// </summary>
		public void TempDisableLDs() {
			foreach (LocDet ld in LDs) {
				TempDisabledLDs.Add(ld);
				ld.GetComponent<Collider2D>().enabled = false;
			}
		}

		/// <summary>
		/// Every recorded collider is turned back on, whatever its state was before disabling.
		/// </summary>
		public void TempEnableLDs() {
			foreach (LocDet ld in TempDisabledLDs) {
				ld.GetComponent<Collider2D>().enabled = true;
			}
			TempDisabledLDs.Clear();
		}

		/// <summary>
		/// Hidden pieces are switched through their own detection methods instead of through
		/// colliders.
		/// </summary>
		public void TempDisablePCHs() {
			foreach (PieceHidden pch in PCHs) {
				pch.DisableDetection();
			}
		}

		public void TempEnablePCHs() {
			foreach (PieceHidden pch in PCHs) {
				pch.EnableDetection();
			}
		}

		public void ShowZoom(string zid) {
			ShowZoom(Zooms[zid]);
		}

		/// <summary>
		/// Zooms the camera out and disables location detection before showing the zoom, and points
		/// the twinkler at the zoom's LocDets. HideZoom undoes these steps.
		/// </summary>
		public void ShowZoom(Zoom zoom) {
			ZoomOut();
			TempDisableLDs();
			TempDisablePCHs();
			GC.Instance.DimLoc(CONSTS.TR);
			zoom.Show();
			activezoom = zoom;
			twinkler.LDs = zoom.LDs;
		}

		public void HideZoom(Zoom zoom) {
			GC.Instance.UnDimLoc(CONSTS.TR);
			zoom.Hide();
			activezoom = null;
			TempEnableLDs();
			TempEnablePCHs();
			twinkler.LDs = LDs;
		}

		public void HideActiveZoom() {
			if (activezoom != null) {
				HideZoom(activezoom);
			}
		}

		/// <summary>
		/// msgbase is set in Start. For example, chapter 2 and level-in-chapter 3 with "HELLO" give
		/// "MSG/MSG_C2L03_HELLO".
		/// </summary>
		public void ShowMsg(string msgname, string charname, MSGEXP expression, string imgname = "", float dur = 3f) {
			string spath = msgbase + msgname;
			msg.Show( spath, charname, expression, imgname, dur );
		}
		
		/// <summary>
		/// Phase -1 stops phase 0 input, exit and save handling. The outro itself runs in
		/// LevelDone.
		/// </summary>
		public void LevelCompleted(bool dimgame = true) {
			Actions.BlockUI(true);
			phase = -1;
			HideActiveZoom();
			ZoomOut();
			DeactivateSP();
			GC.Instance.Track_level_played(GC.Instance.curlevel.ToString(), GC.Instance.mousewon[GC.Instance.curlevel] ? "true" : "false", numhintsused.ToString());
			StartCoroutine(LevelDone(dimgame));
		}

		/// <summary>
		/// Waits a frame, then for any zoom-out, then optionally for the dim, before cleaning up.
		/// </summary>
		private IEnumerator LevelDone(bool dimgame) {
			yield return null;
			Actions.BlockUI(true);
			while (zooming) {
				yield return null;
			}
			if (dimgame) {
				GC.Instance.DimGame(0.3f);
				while (GC.Instance.faderDimGame.fading) {
					yield return null;
				}
			}
			CleanUp();

			// Finishing level 0 moves the game to level 1, clears the current music so the next
			// scene loads its own, and goes to the map without an outro.
			if (GC.Instance.curlevel == 0) { //special case of first level
				GC.Instance.curlevel = 1;
				GC.Instance.SaveGame();

				GC.Instance.curmusic = SND.MUS_NONE; //force reload of music
				GC.Instance.nextgs = GS.GS_PLAYING;
				GC.Instance.nextphase = 0;
				GC.Instance.LoadScene("Map", false, 0f);
			} else {
				// Specal case of levels that unlock achievements !!!
				if (GC.Instance.curlevel == 1)
				{
					GC.Instance.UnlockAchievement(TROPHIES.TR_COMPLETELEVEL1);
				}
				else if (GC.Instance.curlevel == 10)
				{
					GC.Instance.UnlockAchievement(TROPHIES.TR_COMPLETECHAPTER1);
				}
				else if (GC.Instance.curlevel == 20)
				{
					GC.Instance.UnlockAchievement(TROPHIES.TR_COMPLETECHAPTER2);
				}
				else if (GC.Instance.curlevel == 30)
				{
					GC.Instance.UnlockAchievement(TROPHIES.TR_COMPLETECHAPTER3);
				}
				else if (GC.Instance.curlevel == 40)
				{
					GC.Instance.UnlockAchievement(TROPHIES.TR_COMPLETECHAPTER4);
				}
				else if (GC.Instance.curlevel == 50)
				{
					GC.Instance.UnlockAchievement(TROPHIES.TR_COMPLETECHAPTER5);
				}
				else if (GC.Instance.curlevel == 60)
				{
					GC.Instance.UnlockAchievement(TROPHIES.TR_COMPLETECHAPTER6);
				}

				GC.Instance.nextgs = GS.GS_PLAYING;
				GC.Instance.nextphase = 0;

				GC.Instance.lastcompletedlevel = GC.Instance.curlevel;
				// Any hint or puzzle skip disqualifies this level from the no-hint record.
				if (numhintsused > 0 || skipused) {
					GC.Instance.lastsolvedwithouthint = -1;
				} else {
					GC.Instance.lastsolvedwithouthint = GC.Instance.curlevel;
				}
				GC.Instance.SaveGame();
				// Writes the level save with curlevel temporarily -1. That LevelData ID then fails
				// LoadLevelState's match, so the finished level's progress is not restored.
				int tl = GC.Instance.curlevel;
				GC.Instance.curlevel = -1;
				SaveLevelState();
				GC.Instance.curlevel = tl;

				// Always 0.8. The outro scene name pads the level to two digits, so level 7 gives
				// "LevelOutro07".
				float td = Mathf.Max(0.3f, 0.3f) + 0.5f;
				GC.Instance.LoadScene("LevelOutro" + GC.Instance.lastcompletedlevel.ToString("d2"), false, td);
			}
		}

		/// <summary>
		/// Runs before every scene change out of the level. It destroys the mouse in the mouse hole
		/// immediately, disables the UI frame, moves the background under the destroy container,
		/// and destroys and clears both inventory dictionaries.
		/// </summary>
		private void CleanUp() {
			//special cases
			if (GC.Instance.curlevel == 50 && GC.Instance.Horizontal) {
				// Undoes the background offset that HandleSpecialCasesAfterLoadLevel applies on
				// level 50.
				GC.Instance.MF.goBG.transform.localPosition = new Vector3(0f, 39f);
			}

            
            TutorialController.Instance.StopCurrent();
			TutorialController.Instance.Hide();
			Mouse mk = GC.Instance.MF.goMouseHole.GetComponentInChildren<Mouse>();
			if (mk != null) {
				DestroyImmediate(mk.gameObject);
				mk = null;
			}

            GC.Instance.MF.Disable();
			ALBG.transform.SetParent( GC.Instance.GetADestroy() );
			foreach (KeyValuePair<string, IOToFind> pair in InvTF) {
				Destroy(pair.Value.gameObject);
			}
			InvTF.Clear();
			foreach (KeyValuePair<string, InvObj> pair in Inv) {
				Destroy(pair.Value.gameObject);
			}
			Inv.Clear();
			GC.Instance.sfx.Purge();
		}

		//there's something happening which shouldn't be saved right now, not until event is done executing
		public void IncSaveBlockCnt() {
			// Also requests a save, which Update performs once the count falls back to zero.
			saveblockcnt++;
			dosave = true;
		}

		//remove block previously established by increment
		public void DecSaveBlockCnt() {
			saveblockcnt--;
		}

		public void SetIntParam(string pname, int value) {
			LevelParamsInt[pname] = value;
		}

		/// <summary>
		/// A missing key stores the default, so it is saved with the level from then on.
		/// </summary>
		public int GetIntParam(string pname, int defvalue = -1) {
			if (LevelParamsInt.ContainsKey(pname)) {
				return LevelParamsInt[pname];
			}
			LevelParamsInt[pname] = defvalue;
			return defvalue;
		}

		private void HandleParams() {
			// On level 52 the Rope sprite shows only when the saved "ropestate" is above zero, and
			// it stays hidden when the value is missing (-1).
			if (GC.Instance.curlevel == 52) {
				SpriteRenderer sr = GameObject.Find("Rope").GetComponent<SpriteRenderer>();
				if (GetIntParam("ropestate", -1) > 0) {
					sr.enabled = true;
				} else {
					sr.enabled = false;
				}
			}
		}

		public void UpdateHintAvailability() {
			if (IsHintAvailable()) {
				HintEnable();
			} else {
				HintDisable();
			}
		}

		public void HintEnable() {
			GC.Instance.MF.BtnHint.Enable();
		}

		public void HintDisable() {
			GC.Instance.MF.BtnHint.Disable();
		}

		/// <summary>
		/// A hint exists if any hidden piece in the location or a zoom is unfound. Levels 13, 43
		/// and 45 also allow one while their first minigame's marker is hidden, and level 13 only
		/// in phases 0–20.
		/// </summary>
		public bool IsHintAvailable() {
			if (FindPCHInLoc() || FindPCHInZooms()) {
				return true;
			}
			//expeptions
			if (GC.Instance.curlevel == 13) {
				MG_L13_GPS mg13 = MGs[0] as MG_L13_GPS;
				if (mg13.phase >= 0 && mg13.phase <= 20 && !mg13.srMarker.enabled) {
					return true;
				}

			} else if (GC.Instance.curlevel == 43 || GC.Instance.curlevel == 45) {
				MG_L43_BALLOON mg43 = MGs[0] as MG_L43_BALLOON;
				if (!mg43.srMarker.enabled) {
					return true;
				}
			}

			return false;
		}
		
		/// <summary>
		/// Prefers the first unfound piece that is active. Otherwise it falls back to the last
		/// unfound inactive one, so an unfound piece always yields a target.
		/// </summary>
		private bool FindPCHInLoc() {
			PieceHidden blockintro = null;
			pchl = null;
			foreach (PieceHidden pch in PCHs) {
				if (!pch.found) {
					if (pch.gameObject.activeSelf) {
						pchl = pch;
						return true;
					} else {
						blockintro = pch;
					}
				}
			}
			if (blockintro != null) {
				pchl = blockintro;
				return true;
			}
			return false;
		}


		/// <summary>
		/// Takes the first zoom in dictionary order that still has an unfound piece.
		/// </summary>
		private bool FindPCHInZooms() {
			pchz = null;
			zpch = null;
			foreach (KeyValuePair<string, Zoom> item in Zooms) {
				pchz = FindPCHinZoom(item.Value);
				if (pchz != null) {
					zpch = item.Value;
					return true;
				}
			}
			return false;
		}

		private PieceHidden FindPCHinZoom(Zoom z) {
			foreach (PieceHidden pch in z.PCHs) {
				if (!pch.found) {
					return pch;
				}
			}
			return null;
		}

		/// <summary>
		/// Needs a full meter, an unblocked UI and no hint already running. Levels 13 (phases
		/// 0–20), 43 and 45 hand the hint to their minigame and spend it at once. Otherwise the
		/// meter is spent later by PerformHint, and nothing happens if no unfound piece is found.
		/// </summary>
		public void OnClickedHint() {
			if (!GC.Instance.blockUI && GC.Instance.hintmeter >= 1f && !performinghint) {
				if (GC.Instance.curlevel == 0) {
					// On level 0 the hint does nothing until the first tutorial piece stage is
					// done.
					if (!TutorialController.Instance.IsStageDone(TutorialController.TUTSTAGE.TS_FIRSTPIECE))
                    {
                        return;
					}
					if (TutorialController.Instance.curstage == TutorialController.TUTSTAGE.TS_HINTBUTTON) {
						TutorialController.Instance.Hide();
					}
				} else if (GC.Instance.curlevel == 13) {
					MG_L13_GPS mg13 = MGs[0] as MG_L13_GPS;
					if (mg13.phase >= 0 && mg13.phase <= 20) {
						SpendHint();
						mg13.OnClickedHint();
						UpdateHintAvailability();
						mg13.ActivateSP();
						return;
					}
				} else if (GC.Instance.curlevel == 43 || GC.Instance.curlevel == 45) {
					MG_L43_BALLOON mg43 = MGs[0] as MG_L43_BALLOON;
					SpendHint();
					mg43.OnClickedHint();
					UpdateHintAvailability();
					return;
				}

                if (FindPCHInLoc()) {
					Actions.BlockUI(true);
					ZoomOut();
					// The flight goes from the centre of the hint button's filler sprite to the
					// centre of the piece sprite.
					HintStartPos = GC.Instance.MF.BtnHint.transform.position + GC.Instance.MF.BtnHint.imFiller.sprite.bounds.center;
					HintEndPos = pchl.transform.position + pchl.GetComponent<SpriteRenderer>().sprite.bounds.center;
					// For example, 1500 units apart gives a flight of 1.5.
					HintTravelTotalTime = (HintEndPos-HintStartPos).magnitude / 1000f; //1 sec for 1000 units
					psHintTravel = Instantiate<ParticleSystem>(GC.Instance.psHintTravel, HintStartPos, Quaternion.Euler(new Vector3(0f,0f,0f)));
					psHintTravel.gameObject.layer = LayerMask.NameToLayer("UI");
					psHintTravel.GetComponent<Renderer>().sortingLayerName = "Interface";
					psHintTravel.GetComponent<Renderer>().sortingOrder = 210;
					Vector3 v = HintEndPos - HintStartPos;
					Vector3 mp = HintStartPos + v*0.5f;
					Vector3 pvec;
					bool up = true;
					// The curve bulges sideways by 10% of the flight's length. For example, with
					// v=(1000,0) the slope 0 is below 1/aspect, so up is false, pvec is (0,1) and
					// the control point is the midpoint plus (0,100). The side is flipped if that
					// point would rise above y=576.
					if (v.x != 0) {
						if (v.y / v.x < (1f/camMain.aspect)) {
							up = false;
						}
					}
					if (up) {
						pvec = new Vector3(v.y, -v.x).normalized;
					} else {
						pvec = new Vector3(-v.y, v.x).normalized;
					}
					if ((mp + pvec*v.magnitude*0.1f).y > 576f) {
						pvec *= -1f;
					}
					mp += pvec*v.magnitude*0.1f;
					dsplHintPath = GC.Instance.CreateSpline(psHintTravel.transform, new List<Vector3>( new Vector3[] { HintStartPos, mp, HintEndPos } ), HintTravelTotalTime, false);
					// Phase 10 waits for the zoom-out before PerformHint starts.
					phase = 10;
				} else {
					pchz = null;
					bool lookforlocd = false;
					// The open zoom is preferred. Otherwise the first zoom in dictionary order
					// with an unfound piece is used.
					if (activezoom != null) {
						zpch = activezoom;
						pchz = FindPCHinZoom(zpch);
					}
					if (pchz == null) {
						foreach (KeyValuePair<string, Zoom> item in Zooms) {
							zpch = item.Value;
							pchz = FindPCHinZoom(zpch);
							if (pchz != null) {
								break;
							}
						}
					}
					if (pchz != null) {
						Actions.BlockUI(true);
						ZoomOut();
						// Inside the open zoom the hint aims at the piece. For another zoom it
						// aims at the twinkle of the location LocDet that opens that zoom, and
						// then closes the open zoom and waits in phase 11.
						if (zpch == activezoom) {
							HintEndPos = pchz.transform.position + pchz.GetComponent<SpriteRenderer>().sprite.bounds.center;
						} else {
							foreach (LocDet item in LDs) {
								if (item.zoom == zpch) {
									HintEndPos = item.Twinkle.transform.position;
									lookforlocd = true;
									break;
								}
							}
						}
						HintStartPos = GC.Instance.MF.BtnHint.transform.position + GC.Instance.MF.BtnHint.imFiller.sprite.bounds.center;
						HintTravelTotalTime = (HintEndPos-HintStartPos).magnitude / 1000f; //1 sec for 1000 units
						psHintTravel = Instantiate<ParticleSystem>(GC.Instance.psHintTravel, HintStartPos, Quaternion.Euler(new Vector3(0f,0f,0f)));
						psHintTravel.GetComponent<Renderer>().sortingLayerName = "Interface";
						psHintTravel.GetComponent<Renderer>().sortingOrder = 210;
						Vector3 v = HintEndPos - HintStartPos;
						Vector3 mp = HintStartPos + v*0.5f;
						Vector3 pvec;
						bool up = true;
						if (v.x != 0) {
							if (v.y / v.x < (1f/camMain.aspect)) {
								up = false;
							}
						}
						if (up) {
							pvec = new Vector3(v.y, -v.x).normalized;
						} else {
							pvec = new Vector3(-v.y, v.x).normalized;
						}
						// Same sideways bulge as the location branch, but without the flip near
						// y=576.
						pvec *= (v.magnitude*0.1f);
						mp += pvec;
						dsplHintPath = GC.Instance.CreateSpline(psHintTravel.transform, new List<Vector3>( new Vector3[] { HintStartPos, mp, HintEndPos } ), HintTravelTotalTime, false);
						if (lookforlocd) {
							HideActiveZoom();
							phase = 11;
						} else {
							phase = 14;
						}
					}
				}
			}
		}

		public void ActivateSP() {
			// Uses the first minigame found under AMG, as do SetMGVisible and OnClickedSkipPuzzle.
			MGs[0].ActivateSP();
		}

		public void DeactivateSP() {
			GC.Instance.MF.BtnSkipPuzzle.gameObject.SetActive(false);
		}

		public void SetMGVisible(bool vis) {
			MGs[0].SetVisible(vis);
		}

		/// <summary>
		/// Counts as skip use for the no-hint record, empties the skip meter and requests a level
		/// save.
		/// </summary>
		public void OnClickedSkipPuzzle() {
			GC.Instance.skippuzzlemeter = 0f;
			skipused = true;
			dosave = true;
			MGs[0].SkipMG();
		}

		/// <summary>
		/// On levels 31, 43/45 and 47 the menu opens only if the running minigame agrees to pause.
		/// </summary>
		public void OnClickedMenu() {
			if (!GC.Instance.blockUI) {
				if (GC.Instance.curlevel == 31) {
					if ((FindMG("DIVING") as MG_L31_DIVING).Pause(true))
                    {
						GC.Instance.cvsmgrMainMenu.Open();
					}
				} else if (GC.Instance.curlevel == 43 || GC.Instance.curlevel == 45) {
					if ((FindMG("BALLOON") as MG_L43_BALLOON).Pause(true)) {
						GC.Instance.cvsmgrMainMenu.Open();
					}
				} else if (GC.Instance.curlevel == 47) {
					//camelrace game
					if ((FindMG("CAMELRACE") as MG_L47_CAMELRACE).Pause(true)) {
						GC.Instance.cvsmgrMainMenu.Open();
					}
				} else {
					GC.Instance.cvsmgrMainMenu.Open();
				}
			}
		}

		/// <summary>
		/// Only raises a flag. Update performs the exit in phase 0 once no save block is held.
		/// </summary>
		public void OnClickedGoToMap() {
			GC.Instance.Track_level_quit(GC.Instance.curlevel.ToString());

			exitrequested = true;
		}

		/// <summary>
		/// Empties the meter, counts the hint and saves both the game and, through dosave, the
		/// level.
		/// </summary>
		private void SpendHint() {
			GC.Instance.SfxPlay(SND.SFX_CLICK, false, 1f);
			GC.Instance.hintmeter = 0f;
			GC.Instance.MF.BtnHint.UpdateState();
			numhintsused++;
			dosave = true;
			GC.Instance.SaveGame();
		}

		/// <summary>
		/// First follows the spline until it ends or comes within HINTCIRCLERADIUS of the target.
		/// Then it circles the target once before marking it and returning to phase 0.
		/// </summary>
		private IEnumerator PerformHint() {
			performinghint = true;
			psHintTravel.Play();
			dsplHintPath.Animate();
			SpendHint();

			hintlastpos = HintStartPos;
			float circledir = 1f;

			while (true) {
				yield return null;
				Vector3 curhintpos = psHintTravel.transform.position - HintEndPos;

				if (dsplHintPath.completed || curhintpos.magnitude <= HINTCIRCLERADIUS) {
					dsplHintPath.Stop();
					Vector2 dir = curhintpos.normalized;
					startangle = Mathf.Atan2(dir.y, dir.x);
					curangle = startangle;
					travelledangle = 0f;
					// The tangent turning counter-clockwise around the target. Its dot product
					// with the last frame's movement keeps the circling going the way the particle
					// was already travelling.
					dir = new Vector2(-dir.y, dir.x);
					circledir *= Mathf.Sign( Vector2.Dot(dir, psHintTravel.transform.position-hintlastpos) );
					break;
				}
				hintlastpos = psHintTravel.transform.position;
			}

			while (true) {
				yield return null;
				float deltaangle = HINTCIRCLESPEED * GC.dt;
				curangle += deltaangle * circledir;
				Vector3 curpos = HintEndPos + new Vector3(Mathf.Cos(curangle), Mathf.Sin(curangle)) * HINTCIRCLERADIUS;
				psHintTravel.transform.position = curpos;
				travelledangle += deltaangle;
				// Stops after a full 2π turn, counted by absolute angle whichever direction it
				// circles.
				if (travelledangle >= 6.28318548f) {
					break;
				}
			}

			psHintTravel.Stop();
			// The travel particles stay alive 1 more unit of time so they fade out, and the target
			// mark is removed after 2.
			Destroy(psHintTravel.gameObject, 1f);
			ParticleSystem pshint = Instantiate<ParticleSystem>(GC.Instance.psHintMark, HintEndPos, Quaternion.Euler(new Vector3(0f,0f,0f)));
			pshint.GetComponent<Renderer>().sortingLayerName = "Interface";
			pshint.Play();
			Destroy(pshint.gameObject, 2f);

			Actions.BlockUI(false);
			performinghint = false;
			phase = 0;
		}

		//detection stuff

		private void CheckForCollection() {
			if (GC.Instance.curlevel == 2) { //C1L2 battery into flashback
				if (CheckIOsPresentActiveAndStill("BATTERY", "BLACKLIGHT_EMPTY")) {
					collectioninprogress = true;
					StartCoroutine(Actions.SpecialAction_C1_L02_InsertBattery());
				}
			} else if (GC.Instance.curlevel == 5) { //C1L5 tools into flashback
				if (CheckIOsPresentActiveAndStill("SCREWDRIVER", "WRENCH", "CARJACK")) {
					collectioninprogress = true;
					StartCoroutine(Actions.Special_L05_ToolsCollected());
				}
			} else if (GC.Instance.curlevel == 12) { //C2L2 dictionary to playmode B
				if (Inv.ContainsKey("DICTIONARY")) {
					if (!Inv["DICTIONARY"].transferring) {
						LevelCompleted();
					}
				}
			} else if (GC.Instance.curlevel == 13) { //C2L3 GPS
				if (CheckIOsPresentActiveAndStill("GPSANTENNA", "GPSCORD", "GPSSCREEN")) {
					collectioninprogress = true;
					StartCoroutine(Actions.SpecialAction_C2_L03_ASSEMBLEGPS());
				}
			} else if (GC.Instance.curlevel == 14) { //C2L4 CRAYONS
				if (CheckIOsPresentActiveAndStill("PENCILBROWN", "PENCILGREEN", "PENCILRED", "PENCILYELLOW")) {
					collectioninprogress = true;
					StartCoroutine(Actions.SpecialAction_C2_L04_ASSEMBLEPENCILS());
				}
			} else if (GC.Instance.curlevel == 16) { //C2L6 items collected
				if (CheckIOsPresentActiveAndStill("FACEPOWDER", "KEYS", "LIPSTICK", "PERFUME", "PHONE")) {
					collectioninprogress = true;
					StartCoroutine(Actions.SpecialAction_C2_L06_ITEMSCOLLECTED());
				}
			} else if (GC.Instance.curlevel == 18) { //C2L8 items collected
				if (CheckIOsPresentActiveAndStill("TOKEN0", "TOKEN1", "TOKEN2", "TOKEN3", "TOKEN4")) {
					collectioninprogress = true;
					StartCoroutine(Actions.SpecialAction_C2_L08_ITEMSCOLLECTED());
				}
			} else if (GC.Instance.curlevel == 21) { //C3L1 items collected
				if (CheckIOsPresentActiveAndStill("BOTTLE", "COMPASS", "FIRSTAIDKIT", "FLASHLIGHT", "MACHETE")) {
					collectioninprogress = true;
					StartCoroutine(Actions.SpecialAction_C3_L01_ITEMSCOLLECTED());
				}
			} else if (GC.Instance.curlevel == 28) { //C3L8 items collected
				if (CheckIOsPresentActiveAndStill("BLACKINGREDIENT", "BLUEINGREDIENT", "GREENINGREDIENT", "REDINGREDIENT", "YELLOWINGREDIENT")) {
					collectioninprogress = true;
					StartCoroutine(Actions.SpecialAction_C3_L08_ITEMSCOLLECTED());
				}
			} else if (GC.Instance.curlevel == 30) { //C3L10 items collected
				if (CheckIOsPresentActiveAndStill("BRITPASSPORT", "USAPASSPORT")) {
					collectioninprogress = true;
					StartCoroutine(Actions.SpecialAction_C3_L10_ITEMSCOLLECTED());
				}
			} else if (GC.Instance.curlevel == 35) { //C4L5
				if (CheckIOsPresentActiveAndStill("BLOWTORCH", "LIGHTER")) {
					collectioninprogress = true;
					StartCoroutine(Actions.SpecialAction_C4_L05_LIGHTBLOWTORCH());
				}
			} else if (GC.Instance.curlevel == 36) { //C4L6
				if (CheckIOsPresentActiveAndStill("ROPE", "WOOD")) {
					collectioninprogress = true;
					StartCoroutine(Actions.SpecialAction_C4_L06_ASSEMBLELADDER());
				}
			} else if (GC.Instance.curlevel == 37) { //C4L7
				if (CheckIOsPresentActiveAndStill("DRAWING")) {
					collectioninprogress = true;
					StartCoroutine(Actions.SpecialAction_C4_L07_DRAWINGCOLLECTED());
				}
			} else if (GC.Instance.curlevel == 38) { //C4L8 items collected
				if (CheckIOsPresentActiveAndStill("LENS", "MIRROR0", "MIRROR1")) {
					collectioninprogress = true;
					StartCoroutine(Actions.SpecialAction_C4_L08_ITEMSCOLLECTED());
				}
			} else if (GC.Instance.curlevel == 41) { //C5L01
				if (CheckIOsPresentActiveAndStill("PAINTING0", "PAINTING1")) {
					collectioninprogress = true;
					StartCoroutine(Actions.SpecialAction_C5_L01_ITEMSCOLLECTED());
				}
			} else if(GC.Instance.curlevel == 46) {
                // Level 46 also requires the CAMEL LocDet to be inactive.
                if (IsActiveLD("CAMEL") == false && CheckIOsPresentActiveAndStill("HIJAB", "SHOES"))
                {
                    collectioninprogress = true;
                    StartCoroutine(Actions.SpecialAction_C5_L06_ITEMSCOLLECTED());
                }
            }
		}

		/// <summary>
		/// True only if every named ID is in Inv, active and not transferring. An empty argument
		/// list returns true.
		/// </summary>
		public bool CheckIOsPresentActiveAndStill(params string[] ios) {
			bool ret = true;
			foreach (string io in ios) {
				if (!Inv.ContainsKey(io) || !Inv[io].gameObject.activeSelf || Inv[io].transferring) {
					ret = false;
					break;
				}
			}
			return ret;
		}

		
		/// <summary>
		/// Level 12 straightens CARTNOAXLE when CARTWHEEL is showing. Horizontal level 50 shifts
		/// the background, which CleanUp reverses.
		/// </summary>
		private void HandleSpecialCasesAfterLoadLevel() {
			if (GC.Instance.curlevel == 12) { //c2l02_04
				if (IsActiveLI("CARTWHEEL")) {
					FindLI("CARTNOAXLE").transform.localEulerAngles = Vector3.zero;
				}
			} else if (GC.Instance.curlevel == 50 && GC.Instance.Horizontal) {
				GC.Instance.MF.goBG.transform.localPosition = new Vector3(0f, 5f);
			}
		}

		/// <summary>
		/// One file holds the state of a single level. The root has a LevelData element (ID =
		/// curlevel) holding InvObj, LocDet, LocImg, LocAnim, PCH and IOTF entries, then
		/// LevelParamsInt, numhintsused, skipused and skippuzzlemeter. Entries owned by a zoom add
		/// a Z attribute with its ID, and LoadLevelState uses that to tell them from location
		/// entries.
		/// </summary>
		private void SaveLevelState() {
			string[] attnames = { "ID" };
			string[] attvalues = { "DUMMY" };
			string[] attnamesOn = { "ID", "On" };
			string[] attvaluesOn = { string.Empty, string.Empty };
			string[] attnamesZOn = { "Z", "ID", "On" };
			string[] attvaluesZOn = { string.Empty, string.Empty, string.Empty };

			XmlDocument xmldoc = new XmlDocument();
			XmlElement elP = fileManager.createXMLElement(xmldoc, "LevelSave", string.Empty);

			//root
			xmldoc.AppendChild(elP);

			attvalues[0] = GC.Instance.curlevel.ToString();
			XmlElement elLevelData = fileManager.createXMLElement(xmldoc, "LevelData", string.Empty, attnames, attvalues);
			elP.AppendChild(elLevelData);

			//basic stuff
			foreach (KeyValuePair<string, InvObj> item in Inv) {
				attvaluesOn[0] = item.Key;
				// Level 60 always saves DOLLYCART as an active inventory object and as an inactive
				// location image, whatever their current state.
				if (GC.Instance.curlevel == 60 && item.Key == "DOLLYCART") {
					attvaluesOn[1] = (true).ToString();
				} else {
					attvaluesOn[1] = (item.Value.gameObject.activeSelf).ToString();
				}
				XmlElement elInvObj = fileManager.createXMLElement(xmldoc, "InvObj", string.Empty, attnamesOn, attvaluesOn);
				elLevelData.AppendChild(elInvObj);
			}
			foreach (LocDet ld in LDs) {
				attvaluesOn[0] = ld.ID;
				attvaluesOn[1] = ld.gameObject.activeSelf.ToString();
				XmlElement elLD = fileManager.createXMLElement(xmldoc, "LocDet", string.Empty, attnamesOn, attvaluesOn);
				elLevelData.AppendChild(elLD);
			}
			foreach (KeyValuePair<string, Zoom> pair in Zooms) {
				Zoom zoom = pair.Value;
				foreach (LocDet ld in zoom.LDs) {
					attvaluesZOn[0] = zoom.ID;
					attvaluesZOn[1] = ld.ID;
					attvaluesZOn[2] = ld.gameObject.activeSelf.ToString();
					XmlElement elLD = fileManager.createXMLElement(xmldoc, "LocDet", string.Empty, attnamesZOn, attvaluesZOn);
					elLevelData.AppendChild(elLD);
				}
			}
			foreach (LocImg li in LIs) {
				attvaluesOn[0] = li.ID;
				if (GC.Instance.curlevel == 60 && li.ID == "DOLLYCART") {
					attvaluesOn[1] = (false).ToString();
				} else {
					attvaluesOn[1] = (li.gameObject.activeSelf).ToString();
				}
				XmlElement elLI = fileManager.createXMLElement(xmldoc, "LocImg", string.Empty, attnamesOn, attvaluesOn);
				elLevelData.AppendChild(elLI);
			}
			foreach (KeyValuePair<string, Zoom> pair in Zooms) {
				Zoom zoom = pair.Value;
				foreach (LocImg li in zoom.LIs) {
					attvaluesZOn[0] = zoom.ID;
					attvaluesZOn[1] = li.ID;
					attvaluesZOn[2] = li.gameObject.activeSelf.ToString();
					XmlElement elLI = fileManager.createXMLElement(xmldoc, "LocImg", string.Empty, attnamesZOn, attvaluesZOn);
					elLevelData.AppendChild(elLI);
				}
			}
			foreach (KeyValuePair<string, LocAnim> item in LAs) {
				LocAnim li = item.Value;
				attvaluesOn[0] = li.ID;
				attvaluesOn[1] = li.Enabled.ToString();
				XmlElement elLA = fileManager.createXMLElement(xmldoc, "LocAnim", string.Empty, attnamesOn, attvaluesOn);
				elLevelData.AppendChild(elLA);
			}
			foreach (KeyValuePair<string, Zoom> pair in Zooms) {
				Zoom zoom = pair.Value;
				foreach (KeyValuePair<string, LocAnim> item in zoom.LAs) {
					LocAnim li = item.Value;
					attvaluesZOn[0] = zoom.ID;
					attvaluesZOn[1] = li.ID;
					attvaluesZOn[2] = li.Enabled.ToString();
					XmlElement elLA = fileManager.createXMLElement(xmldoc, "LocAnim", string.Empty, attnamesZOn, attvaluesZOn);
					elLevelData.AppendChild(elLA);
				}
			}
			foreach (PieceHidden pch in PCHs) {
				// Hidden pieces are keyed by GameObject name rather than ID, since several pieces
				// share an ID and differ only by Ord.
				attvaluesOn[0] = pch.name;
				attvaluesOn[1] = pch.gameObject.activeSelf.ToString();
				XmlElement elPCH = fileManager.createXMLElement(xmldoc, "PCH", string.Empty, attnamesOn, attvaluesOn);
				elLevelData.AppendChild(elPCH);
			}
			foreach (KeyValuePair<string, Zoom> pair in Zooms) {
				Zoom zoom = pair.Value;
				foreach (PieceHidden pch in zoom.PCHs) {
					attvaluesZOn[0] = zoom.ID;
					attvaluesZOn[1] = pch.name;
					attvaluesZOn[2] = pch.gameObject.activeSelf.ToString();
					XmlElement elPCH = fileManager.createXMLElement(xmldoc, "PCH", string.Empty, attnamesZOn, attvaluesZOn);
					elLevelData.AppendChild(elPCH);
				}
			}

			//generic
			foreach (KeyValuePair<string, IOToFind> pair in InvTF) {
				IOToFind iotf = pair.Value;

				attvaluesOn[0] = iotf.ID;
				// On means still to be found: an IOTF is On only if unfound and active, and a PCI
				// is On when its piece is not found.
				attvaluesOn[1] = (!iotf.found && iotf.gameObject.activeSelf).ToString();
				XmlElement elIOTF = fileManager.createXMLElement(xmldoc, "IOTF", string.Empty, attnamesOn, attvaluesOn);
				elLevelData.AppendChild(elIOTF);

				foreach (PieceInv pci in iotf.PCIs) {
					attvaluesOn[0] = pci.name;
					attvaluesOn[1] = (!pci.found).ToString();
					XmlElement elPCI = fileManager.createXMLElement(xmldoc, "PCI", string.Empty, attnamesOn, attvaluesOn);
					elIOTF.AppendChild(elPCI);
				}
			}
			XmlElement elLevelParamsInt = fileManager.createXMLElement(xmldoc, "LevelParamsInt", string.Empty);
			elP.AppendChild(elLevelParamsInt);
			foreach (KeyValuePair<string, int> item in LevelParamsInt) {
				attvalues[0] = item.Key;
				XmlElement elIntParam = fileManager.createXMLElement(xmldoc, "IntParam", item.Value.ToString(), attnames, attvalues);
				elLevelParamsInt.AppendChild(elIntParam);
			}
			elP.AppendChild(fileManager.createXMLElement(xmldoc, "numhintsused", numhintsused.ToString()));
			elP.AppendChild(fileManager.createXMLElement(xmldoc, "skipused", skipused.ToString()));
			elP.AppendChild(fileManager.createXMLElement(xmldoc, "skippuzzlemeter", GC.Instance.skippuzzlemeter.ToString()));

			if (CB_SaveLevel != null) {
				CB_SaveLevel( xmldoc );
			}
			xmldoc.Save(fileManager.docPath + "/gamedata/levelsave.xml");
		}

		/// <summary>
		/// Applies the saved flags only when the saved LevelData ID equals curlevel. Otherwise the
		/// scene keeps its authored state. It always returns true; the match result goes to
		/// CB_LoadLevel as valid.
		/// </summary>
		private bool LoadLevelState() {
			XmlDocument xmldoc = fileManager.loadXMLFile(fileManager.docPath, "gamedata", "levelsave", "xml", "plaintext");
			XmlAttributeCollection atts;
			bool valid = false;
			if (xmldoc.ChildNodes.Count > 0) {
				XmlNodeList lleveldatas = xmldoc.GetElementsByTagName("LevelData");
				if (lleveldatas.Count > 0) {
					XmlNode ndleveldata = lleveldatas[0];
					atts = ndleveldata.Attributes;
					int savedlevelid = int.Parse(atts["ID"].Value);
					if (savedlevelid == GC.Instance.curlevel) {
						valid = true;
						Dictionary<string, bool> invobjactive = new Dictionary<string, bool>();
						XmlNodeList lInvObjs = xmldoc.GetElementsByTagName("InvObj");
						foreach (XmlNode ndInvObj in lInvObjs) {
							atts = ndInvObj.Attributes;

							invobjactive[atts["ID"].Value] = bool.Parse(atts["On"].Value);
						}

						XmlNodeList lLocDets = xmldoc.GetElementsByTagName("LocDet");
						Dictionary<string, Dictionary<string, bool> > ldactive = new Dictionary<string, Dictionary<string, bool>>();
						Dictionary<string, List<LocDet>> lmarkfordel = new Dictionary<string, List<LocDet>>();
						// Entries without a Z attribute go under "NONE", and zoom entries go under
						// their zoom ID.
						ldactive["NONE"] = new Dictionary<string, bool>();
						lmarkfordel["NONE"] = new List<LocDet>();
						foreach (KeyValuePair<string, Zoom> item in Zooms) {
							ldactive[item.Key] = new Dictionary<string, bool>();
							lmarkfordel[item.Key] = new List<LocDet>();
						}
						foreach (XmlNode ndLocDet in lLocDets) {
							string ls = "NONE";
							atts = ndLocDet.Attributes;
							XmlAttribute xz = (XmlAttribute)atts.GetNamedItem("Z");
							if (xz != null) {
								ls = xz.Value;
							}
							ldactive[ls][atts["ID"].Value] = bool.Parse(atts["On"].Value);
						}
						// A LocDet missing from the save is hidden.
						foreach (LocDet ld in LDs) {
							if (!ldactive["NONE"].ContainsKey(ld.ID)) {
								ld.gameObject.SetActive(false);
								lmarkfordel["NONE"].Add(ld);
							} else {
								ld.gameObject.SetActive(ldactive["NONE"][ld.ID]);
							}
						}
						foreach (KeyValuePair<string, Zoom> item in Zooms) {
							Zoom zoom = item.Value;
							foreach (LocDet ld in zoom.LDs) {
								if (!ldactive[zoom.ID].ContainsKey(ld.ID)) {
									ld.gameObject.SetActive(false);
									lmarkfordel[zoom.ID].Add(ld);
								} else {
									ld.gameObject.SetActive(ldactive[zoom.ID][ld.ID]);
								}
							}
						}

						XmlNodeList lLocImgs = xmldoc.GetElementsByTagName("LocImg");
						Dictionary<string, Dictionary<string, bool> > liactive = new Dictionary<string, Dictionary<string, bool>>();
						Dictionary<string, List<LocImg>> limarkfordel = new Dictionary<string, List<LocImg>>();
						liactive["NONE"] = new Dictionary<string, bool>();
						limarkfordel["NONE"] = new List<LocImg>();
						foreach (KeyValuePair<string, Zoom> item in Zooms) {
							liactive[item.Key] = new Dictionary<string, bool>();
							limarkfordel[item.Key] = new List<LocImg>();
						}
						foreach (XmlNode ndLocImg in lLocImgs) {
							string ls = "NONE";
							atts = ndLocImg.Attributes;
							XmlAttribute xz = (XmlAttribute)atts.GetNamedItem("Z");
							if (xz != null) {
								ls = xz.Value;
							}
							liactive[ls][atts["ID"].Value] = bool.Parse(atts["On"].Value);
						}
						foreach (LocImg li in LIs) {
							if (!liactive["NONE"].ContainsKey(li.ID)) {
								li.gameObject.SetActive(false);
								limarkfordel["NONE"].Add(li);
							} else {
								li.gameObject.SetActive(liactive["NONE"][li.ID]);
							}
						}
						foreach (KeyValuePair<string, Zoom> item in Zooms) {
							Zoom zoom = item.Value;
							foreach (LocImg li in zoom.LIs) {
								if (!liactive[zoom.ID].ContainsKey(li.ID)) {
									li.gameObject.SetActive(false);
									limarkfordel[zoom.ID].Add(li);
								} else {
									li.gameObject.SetActive(liactive[zoom.ID][li.ID]);
								}
							}
						}

						XmlNodeList lLocAnims = xmldoc.GetElementsByTagName("LocAnim");
						Dictionary<string, Dictionary<string, bool> > laactive = new Dictionary<string, Dictionary<string, bool>>();
						laactive["NONE"] = new Dictionary<string, bool>();
						foreach (KeyValuePair<string, Zoom> item in Zooms) {
							laactive[item.Key] = new Dictionary<string, bool>();
						}
						foreach (XmlNode ndLocAnim in lLocAnims) {
							string ls = "NONE";
							atts = ndLocAnim.Attributes;
							XmlAttribute xz = (XmlAttribute)atts.GetNamedItem("Z");
							if (xz != null) {
								ls = xz.Value;
							}
							laactive[ls][atts["ID"].Value] = bool.Parse(atts["On"].Value);
						}
						// Saved animations are only started here. One saved as off is left as it
						// is.
						foreach (KeyValuePair<string, LocAnim> item in LAs) {
							LocAnim la = item.Value;
							if (laactive["NONE"].ContainsKey(la.ID)) {
								if (laactive["NONE"][la.ID]) {
									la.Play();
								}
							}
						}
						foreach (KeyValuePair<string, Zoom> item in Zooms) {
							Zoom zoom = item.Value;
							foreach (KeyValuePair<string, LocAnim> item2 in zoom.LAs) {
								LocAnim la = item2.Value;
								if (laactive[zoom.ID].ContainsKey(la.ID)) {
									if (laactive[zoom.ID][la.ID]) {
										la.Play();
									}
								}
							}
						}

						XmlNodeList lIOTFs = xmldoc.GetElementsByTagName("IOTF");
						Dictionary<string, bool> iotfactive = new Dictionary<string, bool>();
						Dictionary<string, Dictionary<string, bool> > invaluepairs = new Dictionary<string, Dictionary<string, bool>>();
						foreach (XmlNode ndIOTF in lIOTFs) {
							XmlNodeList lInvPieces = ndIOTF.ChildNodes;
							Dictionary<string, bool> valuepairs = new Dictionary<string, bool>();
							foreach(XmlNode ndInvPiece in lInvPieces) {
								atts = ndInvPiece.Attributes;
								valuepairs[atts["ID"].Value] = bool.Parse(atts["On"].Value);
							}
							atts = ndIOTF.Attributes;
							iotfactive[atts["ID"].Value] = bool.Parse(atts["On"].Value);
							invaluepairs[atts["ID"].Value] = valuepairs;
						}
						// Every registered find-object needs an IOTF entry, and each of its pieces
						// a PCI child, or the lookup throws. Pieces stay visible while unfound, or
						// when the object itself is already found.
						foreach (KeyValuePair<string, IOToFind> pair in InvTF) {
							IOToFind iotf = pair.Value;
							foreach (PieceInv pci in iotf.PCIs) {
								pci.found = !invaluepairs[iotf.ID][pci.name];
								pci.gameObject.SetActive(!pci.found || iotf.found);
							}			
							// An inventory object saved as active but not yet created is built now
							// and its find-object hidden. Otherwise the find-object takes its
							// saved flag.
							if (invobjactive.ContainsKey(iotf.ID) && invobjactive[iotf.ID] && !Inv.ContainsKey(iotf.ID)) {
								CreateIO(iotf);
								iotf.gameObject.SetActive(false);
							} else {
								iotf.gameObject.SetActive(iotfactive[iotf.ID]);
							}
						}

						foreach (KeyValuePair<string, bool> item in invobjactive) {
							if (Inv.ContainsKey(item.Key)) {
								Inv[item.Key].gameObject.SetActive(item.Value);
							}
						}

						RecalcPositionsIOTF();
						RecalcPositionsIO();

						// The inventory set may have changed, so positions are recomputed and
						// snapped as in Start.
						foreach (KeyValuePair<string, IOToFind> pair in InvTF) {
							pair.Value.transform.localPosition = pair.Value.targetPos;
							pair.Value.UpdateNumPieces();
						}
						foreach (KeyValuePair<string, InvObj> item in Inv) {
							item.Value.transform.localPosition = item.Value.targetPos;
						}

						XmlNodeList lPCHs = xmldoc.GetElementsByTagName("PCH");
						Dictionary<string, Dictionary<string, bool> > pchactive = new Dictionary<string, Dictionary<string, bool>>();
						pchactive["NONE"] = new Dictionary<string ,bool>();
						foreach (KeyValuePair<string, Zoom> item in Zooms) {
							pchactive[item.Key] = new Dictionary<string, bool>();
						}
						foreach (XmlNode ndLocAnim in lPCHs) {
							string ls = "NONE";
							atts = ndLocAnim.Attributes;
							XmlAttribute xz = (XmlAttribute)atts.GetNamedItem("Z");
							if (xz != null) {
								ls = xz.Value;
							}
							pchactive[ls][atts["ID"].Value] = bool.Parse(atts["On"].Value);
						}
						foreach (PieceHidden pch in PCHs) {
							if (!pchactive["NONE"].ContainsKey(pch.name)) {
								pch.gameObject.SetActive(false);
							} else {
								// Location pieces take found from their inventory piece, while
								// zoom pieces derive it from their own On flag.
								pch.found = InvTF[pch.ID].PCIs[pch.Ord].found;
								pch.gameObject.SetActive(pchactive["NONE"][pch.name]);
							}
						}
						foreach (KeyValuePair<string, Zoom> pair in Zooms) {
							Zoom zoom = pair.Value;
							foreach (PieceHidden pch in zoom.PCHs) {
								if (!pchactive[zoom.ID].ContainsKey(pch.name)) {
									pch.gameObject.SetActive(false);
								} else {
									pch.found = !pchactive[zoom.ID][pch.name];
									pch.gameObject.SetActive(!pch.found);
								}
							}
						}

						XmlNodeList lLevelParamsInt = xmldoc.GetElementsByTagName("IntParam");
						foreach (XmlNode ndIntParam in lLevelParamsInt) {
							atts = ndIntParam.Attributes;
							LevelParamsInt[atts["ID"].Value] = int.Parse(ndIntParam.InnerText);
						}

						// The XmlNodeList indexer returns null when the element is absent, so
						// older saves without it keep the default.
						XmlNode ndSkipUsed = xmldoc.GetElementsByTagName("skipused")[0];
						if (ndSkipUsed!=null) {
							skipused = bool.Parse(ndSkipUsed.InnerText);
						}
						XmlNodeList lskippuzzlemeter = xmldoc.GetElementsByTagName("skippuzzlemeter");
						foreach (XmlNode ndsppm in lskippuzzlemeter) {
							GC.Instance.skippuzzlemeter = float.Parse(ndsppm.InnerText);
						}

						XmlNode ndNumHints = xmldoc.GetElementsByTagName("numhintsused")[0];
						if (ndNumHints != null) {
							numhintsused = int.Parse(ndNumHints.InnerText);
						}
						
					}
				}
			}
			if (CB_LoadLevel != null) {
				CB_LoadLevel( xmldoc, valid);
			}
			return true;
		}
	}
}
