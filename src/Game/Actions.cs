/*
 * Runs the scripted sequences that play when the player uses an inventory item on a scene target,
 * plus shared helpers that show, hide, fade and move scene images, items and animations.
 * CheckForAction looks up the item/target pair in actiontable, stores the item in AIO, and either
 * starts the matching coroutine at once or zooms out first, holding the item's drag image in place
 * through PrepareForUse. Most sequences bracket their work with BlockUI(true/false) and
 * IncSaveBlockCnt/DecSaveBlockCnt, often polling IsActiveIO until a removed item is gone before
 * releasing. The public Special coroutines return IEnumerator, so they cannot be table values and
 * are started directly instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace Game {
	public static partial class Actions {

		/// <summary>
		/// Item of the last pair found in actiontable, set before its sequence starts so AIOGoHome,
		/// AIOResetPos and PrepareForUse act on it; null until the first match and left set
		/// afterwards.
		/// </summary>
		public static InvObj AIO;

		/// <summary>
		/// Main-camera world point under the item's drag image, captured when a zoom-out begins.
		/// </summary>
		private static Vector3 aiopos;
		/// <summary>
		/// Sequence waiting for the zoom-out to finish; there is one slot, so a later deferred
		/// match overwrites it.
		/// </summary>
		private static IEnumerator enumtostart;

		/// <summary>
		/// Values are iterator sequences; GetEnumerator is called on every match, so each use
		/// starts the sequence from its first step.
		/// </summary>
		private static Dictionary<ActionPair, IEnumerable> actiontable = new Dictionary<ActionPair, IEnumerable>()
		{
		};

		/// <summary>
		/// Returns true as soon as a sequence is started or queued, not when it finishes; an
		/// unknown pair plays the wrong-use sound with destroy set to false and returns false.
		/// </summary>
		public static bool CheckForAction (ActionPair ap) {
			if (actiontable.ContainsKey(ap)) {
				AIO = Level.Instance.Inv[ap.IO];
				if (Level.Instance.zoomedout) {
					Level.Instance.StartCoroutine(actiontable[ap].GetEnumerator());
				} else {
					Level.Instance.ZoomOut();
					// Converts the drag image position from UI-camera world space to screen space,
					// then to main-camera world space, so PrepareForUse can invert it each frame.
					aiopos = GC.Instance.camMain.ScreenToWorldPoint(GC.Instance.camUI.WorldToScreenPoint(AIO.APCI.transform.position));
					enumtostart = actiontable[ap].GetEnumerator();
					Level.Instance.StartCoroutine(PrepareForUse());
				}
				return true;
			} 
			else {
				PlaySfx(SND.SFX_WRONGUSE, false, 1.0f, false);
				return false;
			}
		}

		/// <summary>
		/// Each frame of the zoom-out, maps the stored main-camera point back through screen space
		/// into UI world space, so the image stays over the same scene spot while the main camera
		/// moves; then runs the queued sequence and waits for it.
		/// </summary>
		private static IEnumerator PrepareForUse () {
			while (!Level.Instance.zoomedout) {
				AIO.APCI.transform.position = GC.Instance.camUI.ScreenToWorldPoint(GC.Instance.camMain.WorldToScreenPoint(aiopos));
				yield return null;
			}

			yield return Level.Instance.StartCoroutine(enumtostart);
		}

		public static void IOAPCIGoHome (InvObj io, float dur = 0.2f) {
			io.APCIGoHome(dur);
		}

		public static void IOAPCIGoHome (string ioid, float dur = 0.2f) {
			Level.Instance.Inv[ioid].APCIGoHome(dur);
		}

		/// <summary>
		/// The null check covers calls made before any pair has matched.
		/// </summary>
		public static void AIOGoHome (float dur = 0.2f) {
			if (AIO != null) {
				IOAPCIGoHome(AIO, dur);
			}
		}

		/// <summary>
		/// Returns more slowly (1.0 s) than the 0.2 s default and also resets the background fader
		/// to transparent before fading it in.
		/// </summary>
		public static void NewIOGoHome (InvObj io) {
			io.APCIGoHome(1.0f);
			io.faderBG.SetTransparent();
			io.faderBG.FadeIn(0.3f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, 0.7f);
		}

		public static void IOAPCIResetPos (InvObj io) {
			io.APCIResetPos();
		}

		public static void IOAPCIResetPos (string ioid) {
			Level.Instance.Inv[ioid].APCIResetPos();
		}

		public static void AIOResetPos () {
			if (AIO != null) {
				IOAPCIResetPos(AIO);
			}
		}

		/// <summary>
		/// Briefly deactivating the object makes RecalcPositionsIO lay out the remaining items
		/// without it; it is reactivated so the fades can run on the background and every piece.
		/// Several sequences then poll IsActiveIO for this id before lowering the save block count.
		/// </summary>
		public static float RemoveIO (string ioid, float dur = 0.5f) {
			InvObj io = Level.Instance.Inv[ioid];
			io.ps.Stop();
			io.gameObject.SetActive(false);
			Level.Instance.RecalcPositionsIO();
			io.gameObject.SetActive(true);
			io.faderBG.FadeOut(dur, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_DEACTIVATE, 0.0f);
			foreach (PieceInv pci in io.PCIs) {
				pci.fader.FadeOut(dur, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_DEACTIVATE, 0.0f);
			}
			return 0.0f;
		}

		////////////////////////////////

		public static void ActivateLI (string liid, Zoom z = null) {
			// Without a zoom the image is looked up in the level scene; with one, only inside that
			// zoom.
			if (z == null) {
				Level.Instance.FindLI(liid).gameObject.SetActive(true);
			} else {
				z.FindLI(liid).gameObject.SetActive(true);
			}
		}

		public static void DeactivateLI (string liid, Zoom z = null) {
			if (z == null) {
				Level.Instance.FindLI(liid).gameObject.SetActive(false);
			} else {
				z.FindLI(liid).gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Looks the image up in the level scene only, never inside a zoom.
		/// </summary>
		public static float FadeInLI (string liid, float dur = 0.5f) {
			LocImg li = Level.Instance.FindLI(liid);
			li.fader.FadeIn(dur, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, 0.0f);
			return 0.5f;
		}

		public static float FadeOutLI (string liid, float dur = 0.5f) {
			LocImg li = Level.Instance.FindLI(liid);
			li.fader.FadeOut(dur, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_DEACTIVATE, 0.0f);
			return dur;
		}

		/// <summary>
		/// Always plays the animation's "Default" state, from the level or from the given zoom.
		/// </summary>
		public static void PlayLA (string laid, float fadedur = 0.0f, Zoom z = null) {
			if (z == null) {
				Level.Instance.LAs[laid].Play(fadedur, "Default");
			} else {
				z.LAs[laid].Play(fadedur, "Default");
			}
		}

		public static void DisableLA (string laid, float fadedur = 0.0f, Zoom z = null) {
			if (z == null) {
				Level.Instance.LAs[laid].Disable(fadedur);
			} else {
				z.LAs[laid].Disable(fadedur);
			}
		}

		public static void ActivateLD (string ldid, Zoom z = null) {
			if (z == null) {
				Level.Instance.FindLD(ldid).gameObject.SetActive(true);
			} else {
				z.FindLD(ldid).gameObject.SetActive(true);
			}
		}

		public static void DeactivateLD (string ldid, Zoom z = null) {
			if (z == null) {
				Level.Instance.FindLD(ldid).gameObject.SetActive(false);
			} else {
				z.FindLD(ldid).gameObject.SetActive(false);
			}
		}

		///////////////////////


		public static void BlockUI (bool block) {
			// Global flag shared by all sequences, which set it at their start and clear it at
			// their end.
			GC.Instance.blockUI = block;
		}

		/// <summary>
		/// Slides all listed items onto the one nearest the start of the bar (smallest x when
		/// horizontal, smallest y otherwise), hides them, and creates targetIO in their place.
		/// Needs at least one item, since ios[0] seeds the search. Example: x positions 120, 40, 80
		/// give leftmost x = 40.
		/// </summary>
		private static IEnumerator CombineInvObjs (string targetIO, params string[] items) {
			InvObj[] ios = new InvObj[items.Length];

			for (int i = 0; i < items.Length; ++i) {
				ios[i] = Level.Instance.Inv[items[i]];
			}

			Vector3 leftmost = ios[0].transform.localPosition;
			if (GC.Instance.Horizontal) {
				for (int i = 1; i < ios.Length; ++i) {
					if (ios[i].transform.localPosition.x < leftmost.x) {
						leftmost = ios[i].transform.localPosition;
					}
				}
			} else {
				for (int i = 1; i < ios.Length; ++i) {
					if (ios[i].transform.localPosition.y < leftmost.y) {
						leftmost = ios[i].transform.localPosition;
					}
				}
			}

			for (int i = 0; i < ios.Length; ++i) {
				ios[i].phase = -2;
				ios[i].mover.MoveTo(leftmost, 0.7f, Mover.MoveMode.MM_SMOOTHSTEPDOUBLE, SAEB.SAEB_STOP, 0, true);
			}

			bool donemoving = false;

			// Yielding before the check gives the movers a frame to start; the loop ends only when
			// no mover reports moving.
			while (!donemoving) {
				yield return null;
				donemoving = true;

				for (int i = 0; i < ios.Length; ++i) {
					if (ios[i].mover.moving) {
						donemoving = false;
						break;
					}
				}
			}

			for (int i = 0; i < ios.Length; ++i) {
				ios[i].gameObject.SetActive(false);
			}

			// The new item is built from its InvTF entry, then RecalcPositionsIO computes
			// targetPos so the item can snap there before fading in.
			IOToFind iotfTarget = Level.Instance.InvTF[targetIO];
			Level.Instance.CreateIO(iotfTarget);
			InvObj ioTarget = Level.Instance.Inv[targetIO];
			ioTarget.transferring = false;
			Level.Instance.RecalcPositionsIO();
			ioTarget.transform.localPosition = ioTarget.targetPos;
			ioTarget.faderBG.FadeIn(0.5f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, 0.0f);
			ioTarget.PCIs[0].fader.FadeIn(0.5f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, 0.0f);
		}

		private static void PlaySfx (SND snd, bool loop = false, float volume = 1.0f, bool destroy = true) {
			GC.Instance.SfxPlay(snd, loop, volume, destroy);
		}

		//---------- Level 0 ACTIONS -------------
		private static IEnumerable Action_C0_L00_KEY_DOOR () {
			// UI stays blocked after this sequence; it only advances the tutorial to the next
			// stage after the 1.5 s wait.
			BlockUI(true);
			TutorialController.Instance.Hide();

			RemoveIO("KEY", 0.5f);
			FadeInLI("OPENDOOR", 1.0f);
			DeactivateLD("DOOR");
			PlaySfx(SND.SFX_L00_OPENDOOR);

			yield return new WaitForSeconds(1.5f);

			TutorialController.Instance.StageCompleted();
			TutorialController.Instance.Show(TutorialController.TUTSTAGE.TS_MOUSE, 1);
		}

		//---------- Level 1 ACTIONS -------------
		private static IEnumerable Action_C1_L01_CLEANER_PEDESTALDIRTY () {
			// The save block raised here is lowered by SpecialAction_C1_L01_DoSpray once the last
			// tap is done.
			BlockUI(true);
			Level.Instance.IncSaveBlockCnt();

			SprayTap st = GameObject.Find("Sprayer").GetComponent<SprayTap>();
			
			InvObj ioCleaner = Level.Instance.Inv["CLEANER"];
			// Parks the cleaner's drag image at a fixed offset from the top-left anchor, beside
			// the sprayer.
			ioCleaner.APCI.position = GC.Instance.AnchorTLG.TransformPoint(new Vector3(1107.0f, -815.0f));

			Tapper t = st.tapper;
			t.sr.enabled = true;
			t.c2d.enabled = true;
			// Arms the tapper: shows its sprite, enables its collider and resets the remaining
			// taps to the required count.
			t.TapsRemaining = t.TapsRequired;

			TutorialController.Instance.Show(TutorialController.TUTSTAGE.TS_TAPPER);
			yield return null;
		}

		/// <summary>
		/// Runs once per tap: waits for the spray particles to nearly finish (duration minus 0.15
		/// s), then counts the tap down and fades the dirt by the remaining fraction. Example with
		/// 3 required taps: opacity goes 2/3, 1/3, then 0, where the third tap cleans up.
		/// </summary>
		public static IEnumerator SpecialAction_C1_L01_DoSpray (SprayTap st) {
			Tapper t = st.tapper;
			ParticleSystem psCleaner = GameObject.Find("PS_L01_CLEANER").GetComponent<ParticleSystem>();
			PlaySfx(SND.SFX_L01_SPRAYPEDESTAL);
			psCleaner.Play();
			yield return new WaitForSeconds(psCleaner.main.duration - 0.15f);

			t.TapsRemaining--;
			if (TutorialController.Instance.curstage == TutorialController.TUTSTAGE.TS_TAPPER) {
				TutorialController.Instance.StageCompleted();
			}
			Fader fliPedestalDirty = Level.Instance.FindLI("PEDESTALDIRTY").GetComponent<Fader>();
			float opc = (float)t.TapsRemaining / (float)t.TapsRequired;
			fliPedestalDirty.FadeTo(opc, 0.2f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, 0.0f);


			if (t.TapsRemaining == 0) {
				t.gameObject.SetActive(false);
				DeactivateLI("PEDESTALDIRTY");
				RemoveIO("CLEANER", 0.5f);
				DeactivateLD("PEDESTALDIRTY");
				ActivateLD("PEDESTALFOAMED");
				
				while (Level.Instance.IsActiveIO("CLEANER")) {
					yield return null;
				}

				Level.Instance.DecSaveBlockCnt();
				BlockUI(false);

			} else {
				// Clearing busy lets the tapper accept the next tap.
				t.busy = false;
			}
		}

		private static IEnumerable Action_C1_L01_SPONGE_PEDESTALFOAMED () {
			CleanerSwipe cs = GameObject.Find("CleanerSwiper").GetComponent<CleanerSwipe>();
			// Places the sponge image on the swiper's target before handing the sponge to it.
			Level.Instance.Inv["SPONGE"].APCI.transform.position = cs.ldTarget.transform.position;
			cs.Init(Level.Instance.Inv["SPONGE"], null);

			TutorialController.Instance.Show(TutorialController.TUTSTAGE.TS_SWIPER);
			yield return null;
		}

		private static IEnumerable Action_C1_L01_BUST_PEDESTALCLEAN () {
			// The bust is placed; after 1.5 s the secret compartment and letter appear, and after
			// 2 s more the level completes.
			RemoveIO("BUST", 0.5f);
			FadeOutLI("PEDESTALCLEAN", 0.5f);
			DeactivateLD("PEDESTALCLEAN");
			PlaySfx(SND.SFX_L01_PLACEBUST);

			yield return new WaitForSeconds(1.5f);

			PlaySfx(SND.SFX_L01_SECRETCOMPARTMENT);
			FadeInLI("PEDESTALDOOROPEN", 0.5f);
			FadeInLI("LETTER", 0.5f);

			yield return new WaitForSeconds(2.0f);

			Level.Instance.LevelCompleted();

			yield return null;
		}

		private static IEnumerable Action_C1_L01_BUST_PEDESTALDIRTY () {
			// Using the bust before the pedestal is cleaned: the item returns and a thought
			// message explains why.
			PlaySfx(SND.SFX_WRONGUSE, false, 1.0f, false);
			AIOGoHome();
			Level.Instance.ShowMsg("PEDESTALDIRTY", "Mortimer", MSGEXP.MSGE_THINK, string.Empty, 3.0f);
			yield return null;
		}

		//---------- Level 2 ACTIONS ----------

		private static IEnumerable Action_C1_L02_BLACKLIGHT_PAINTING (int p) {
			// Opens the zoom for painting p (p = 2 opens "PAINTING2"), hides the lamp's drag
			// image, waits 0.3 s for the zoom, then runs the in-zoom variant and waits for it.
			BlockUI(true);
			Level.Instance.ActivateSP();
			Level.Instance.dosave = true;

			Zoom z = Level.Instance.Zooms["PAINTING" + p];
			Level.Instance.ShowZoom(z);

			InvObj ioBlacklight = Level.Instance.Inv["BLACKLIGHT"];
			ioBlacklight.APCI.gameObject.SetActive(false);

			yield return new WaitForSeconds(0.3f);

			yield return Level.Instance.StartCoroutine(Action_C1_L02_BLACKLIGHT_ZPAINTING(p).GetEnumerator());
		}

		/// <summary>
		/// The in-zoom variant repeats the UI block and save setup, so it also works when started
		/// from inside the zoom.
		/// </summary>
		private static IEnumerable Action_C1_L02_BLACKLIGHT_ZPAINTING (int p) {
			BlockUI(true);
			Level.Instance.ActivateSP();
			Level.Instance.dosave = true;

			Zoom z = Level.Instance.Zooms["PAINTING" + p];

			SpecialImg siBlacklight = Level.Instance.FindSI("BLACKLIGHT");
			// Positions the lamp image relative to CONSTS.ZOOMPOS and moves the drag image there
			// with it.
			siBlacklight.transform.localPosition = CONSTS.ZOOMPOS + new Vector3(492.5f, -800.0f);
			InvObj ioBlacklight = Level.Instance.Inv["BLACKLIGHT"];
			ioBlacklight.APCI.position = siBlacklight.transform.position;
			ioBlacklight.APCI.gameObject.SetActive(false);
			ioBlacklight.GetComponent<Collider2D>().enabled = false;

			siBlacklight.gameObject.SetActive(true);
			// An inactive BLACKLIGHT image in the zoom means the lamp has not been used on this
			// painting yet; only then are the code and lamp glow faded in and the target removed a
			// frame later.
			if (!z.FindLI("BLACKLIGHT").gameObject.activeSelf) {
				LocImg liCode = z.FindLI("CODE" + p);
				liCode.fader.FadeIn(0.5f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, 0.0f);
				LocImg liBlacklight = z.FindLI("BLACKLIGHT");
				liBlacklight.fader.FadeIn(0.5f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, 0.0f);
				PlaySfx(SND.SFX_L02_USELAMP);

				yield return null;
				z.DeactivateLD("ZPAINTING" + p);

				Level.Instance.dosave = true;
			}
			yield return null;
			// Reached on both branches, so the UI is released whether or not the painting was
			// already lit.
			BlockUI(false);
		}

		private static IEnumerable Action_C1_L02_BLACKLIGHT_EMPTY_PAINTING () {
			// The lamp without a battery: the item returns and a message says so.
			AIOGoHome();
			PlaySfx(SND.SFX_WRONGUSE, false, 1.0f, false);
			Level.Instance.ShowMsg("LAMPMISSINGBATTERY", "Mortimer", MSGEXP.MSGE_SAD, string.Empty, 3.0f);
			yield return null;
		}

		/// <summary>
		/// Assembles the lamp: zooms out, removes both items, shows the battery sliding 260 units
		/// into the empty lamp, swaps in the lit lamp, then adds it to the inventory and flies it
		/// home.
		/// </summary>
		public static IEnumerator SpecialAction_C1_L02_InsertBattery () {
			BlockUI(true);
			Level.Instance.IncSaveBlockCnt();

			Level.Instance.twinkler.Pause(true);
			
			Level.Instance.ZoomOut();
			
			// Waits for the zoom-out to finish before removing items, because RemoveIO relays the
			// inventory at once.
			while (!Level.Instance.zoomedout) {
				yield return null;
			}
			
			yield return new WaitForSeconds(1.0f);
			
			RemoveIO("BATTERY", 0.1f);
			RemoveIO("BLACKLIGHT_EMPTY", 0.1f);
			
			GC.Instance.DimLoc(0.3f);
			
			yield return new WaitForSeconds(0.3f);
			
			SpecialImg siBattery = Level.Instance.FindSI("BATTERY");
			SpecialImg siBlacklight_Empty = Level.Instance.FindSI("BLACKLIGHT_EMPTY");
			SpecialImg siBlacklight = Level.Instance.FindSI("BLACKLIGHT");
			
			siBattery.gameObject.SetActive(true);
			siBattery.fader.FadeIn(0.5f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, 0.0f);
			
			siBlacklight_Empty.gameObject.SetActive(true);
			siBlacklight_Empty.GetComponent<Fader>().FadeIn(0.5f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, 0.0f);
			
			yield return new WaitForSeconds(1.5f);
			
			siBattery.mover.MoveTo(siBattery.transform.localPosition + new Vector3(260.0f, 0.0f), 1.0f, Mover.MoveMode.MM_LINEAR, SAEB.SAEB_STOP, 0.0f, true);
			while (siBattery.mover.moving) {
				yield return null;
			}
			
			yield return new WaitForSeconds(0.5f);
			
			siBlacklight.gameObject.SetActive(true);
			siBlacklight.fader.FadeIn(0.2f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, 0.0f);
			
			while (siBlacklight.fader.fading) {
				yield return null;
			}
			
			siBlacklight_Empty.gameObject.SetActive(false);
			siBattery.gameObject.SetActive(false);
			
			yield return new WaitForSeconds(1.0f);
			
			siBlacklight.gameObject.SetActive(false);
			
			IOToFind iotfBlacklight = Level.Instance.InvTF["BLACKLIGHT"];
			// The IOToFind entry is active only while CreateIO uses it and is switched off again
			// afterwards.
			iotfBlacklight.gameObject.SetActive(true);
			Level.Instance.CreateIO(iotfBlacklight);
			Level.Instance.RecalcPositionsIO();
			iotfBlacklight.gameObject.SetActive(false);
			
			InvObj ioBlacklight = Level.Instance.Inv["BLACKLIGHT"];
			ioBlacklight.transform.localPosition = ioBlacklight.targetPos;
			// The new item's drag image starts where the lit lamp image was, so APCIGoHome visibly
			// flies it into the inventory.
			ioBlacklight.APCI.transform.position = siBlacklight.transform.position;
			Mover mover = ioBlacklight.APCI.gameObject.GetComponent<Mover>();
			
			ioBlacklight.APCIGoHome(1.0f);
			ioBlacklight.faderBG.SetTransparent();
			ioBlacklight.faderBG.FadeIn(0.3f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, 0.7f);
			
			while (mover.moving) {
				yield return null;
			}
			
			GC.Instance.UnDimLoc(0.3f);

			Level.Instance.twinkler.Pause(false);
			
			BlockUI(false);

			Level.Instance.DecSaveBlockCnt();
			yield return null;
			// Cleared one frame after the UI and save block are released.
			Level.Instance.collectioninprogress = false;
		}
		
		//---------- Level 3 ACTIONS -------------

		private static IEnumerable Action_C1_L03_JAR_CUPBOARDDOOR () {
			BlockUI(true);
			Level.Instance.IncSaveBlockCnt();
			
			RemoveIO("JAR", 0.5f);
			FadeOutLI("CUPBOARDDOORSPIDER", 0.1f);
			PlaySfx(SND.SFX_L03_USEJAR);

			// Keeps saving blocked until the jar has left the inventory.
			while (Level.Instance.IsActiveIO("JAR")) {
				yield return null;
			}

			Level.Instance.DecSaveBlockCnt();
			BlockUI(false);

			Level.Instance.ShowMsg("SPIDERCAUGHT", "Mortimer", MSGEXP.MSGE_HAPPY, "CapturedSpider", 3.0f);

		}

		private static IEnumerable Action_C1_L03_KEY_CUPBOARDDOOR() {
			// While the spider is still on the door the key is rejected and returns; otherwise the
			// door opens and the level completes.
			if (Level.Instance.IsActiveLI("CUPBOARDDOORSPIDER")) {
				AIOGoHome();
				Level.Instance.ShowMsg("SPIDERFEAR", "Mortimer", MSGEXP.MSGE_ANGRY, string.Empty, 3.0f);
				yield return null;
			} else {
				BlockUI(true);
				Level.Instance.IncSaveBlockCnt();

				RemoveIO("KEY", 0.5f);
				PlaySfx(SND.SFX_L03_USEKEY);
				
				yield return new WaitForSeconds(1.5f);

				FadeOutLI("CUPBOARDDOOR", 0.5f);
				DeactivateLD("CUPBOARDDOOR");
				
				yield return new WaitForSeconds(1.0f);
				
				Level.Instance.ShowMsg("BOOKNOTHEREEITHER", "Mortimer", MSGEXP.MSGE_SAD, string.Empty, 2.0f);
				
				yield return new WaitForSeconds(2.5f);
				
				Level.Instance.DecSaveBlockCnt ();
				BlockUI(false);

				Level.Instance.LevelCompleted();
			}
		}

		private static IEnumerable Action_C1_L03_REMOTE_CURTAIN() {
			BlockUI(true);
			Level.Instance.IncSaveBlockCnt();

			Level.Instance.ActivateSP();
			PlaySfx(SND.SFX_L03_USEREMOTE);

			yield return new WaitForSeconds(1.0f);

			AIOGoHome();

			// SwitchDrapes returns how long the drapes take; 0.1 s is added before saving is
			// allowed again.
			float savewait = (Level.Instance.FindMG("TRAPDOOR") as MG_L03_TRAPDOOR).SwitchDrapes() + 0.1f;

			yield return new WaitForSeconds(savewait);

			Level.Instance.DecSaveBlockCnt();
			BlockUI(false);
		}

		/// <summary>
		/// Lowers the save block count and unblocks the UI without raising them, so the caller must
		/// already have raised them.
		/// </summary>
		public static IEnumerator SpecialAction_C1_L03_OpenTrapDoor () {
			yield return new WaitForSeconds(1);

			PlaySfx(SND.SFX_L03_MG_BUTTONPRESS);
			Level.Instance.FindMG("TRAPDOOR").ResetMG();
			Zoom z = Level.Instance.Zooms["TRAPDOOR"];
			z.ActivatePCH("KEY", 0);
			Mover m = z.FindLI("PAD").GetComponent<Mover>();
			// Slides the pad sideways to uncover the key placeholder activated just before.
			m.MoveTo(new Vector3(-505f, 0f), 1.0f, Mover.MoveMode.MM_SMOOTHSTEP, SAEB.SAEB_STOP, 0.0f, true);
			while (m.moving) {
				yield return null;
			}

			Level.Instance.ShowMsg("BOOKNOTHERE", "Mortimer", MSGEXP.MSGE_SAD);

			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		public static IEnumerator SpecialAction_C1_L03_CloseTrapDoor() {
			Level.Instance.IncSaveBlockCnt ();;
			BlockUI(true);

			Zoom z = Level.Instance.Zooms["TRAPDOOR"];
			Mover m = z.FindLI("PAD").GetComponent<Mover>();
			// Moves the pad back to where the opening move started from, then removes the key
			// placeholder.
			m.MoveTo(new Vector3(0f, 0f), 1.0f, Mover.MoveMode.MM_SMOOTHSTEP, SAEB.SAEB_STOP, 0.0f, true);
			while (m.moving) {
				yield return null;
			}
			z.DeactivatePCH("KEY", 0);

			BlockUI(false);
			Level.Instance.DecSaveBlockCnt ();;

			// Runs after the UI is unblocked and the save count lowered.
			z.PerformHiding();
		}

		public static IEnumerator SpecialAction_C1_L03_MoveCart() {
			BlockUI(true);
			Level.Instance.IncSaveBlockCnt();
			
			Mover m = Level.Instance.FindLI("CART").GetComponent<Mover>();
			// Slides the cart away, then swaps the cart target for the cupboard door behind it.
			m.MoveTo(new Vector3(-462.0f, -438.0f), 1.5f, Mover.MoveMode.MM_SMOOTHSTEP, SAEB.SAEB_DEACTIVATE, 0.0f, true);
			while (m.moving) {
				yield return null;
			}			
			DeactivateLD("CART");			
			ActivateLD("CUPBOARDDOOR");
			
			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		//---------- Level 4 ACTIONS -------------

		private static IEnumerable Action_C1_L04_BROOM_BROKENGLASS() {
			// Level 4 has three goals (glass swept, triangle cover removed, valve turned); each
			// finishing sequence tests the other two, so the level completes after whichever goal
			// is done last.
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);

			InvObj ioBroom = Level.Instance.Inv["BROOM"];
			LocImg liBrokenglass = Level.Instance.FindLI("BROKENGLASS");
			// Puts the broom at the sprite's bounds centre plus 70 units up, so it sweeps over the
			// glass.
			ioBroom.APCI.position = liBrokenglass.transform.position + liBrokenglass.GetComponent<SpriteRenderer>().sprite.bounds.center + new Vector3(0.0f, 70.0f);

			Rotator r = ioBroom.APCI.gameObject.AddComponent<Rotator>();

			FadeOutLI("BROKENGLASS", 1.6f);

			PlaySfx(SND.SFX_L04_USEBROOM);
			// Two sweeps, each rotating 0 to -90 degrees and then -90 to 20 degrees, 0.4 s per
			// stroke while the glass fades over 1.6 s.
			r.Rotate(0.0f, -90.0f, 0.4f, Rotator.RotMode.RM_LINEAR, SAEB.SAEB_STOP, 0.0f);
			
			while (r.rotating) {yield return null;}

			r.Rotate(-90.0f, 20.0f, 0.4f, Rotator.RotMode.RM_LINEAR, SAEB.SAEB_STOP, 0.0f);
			
			while (r.rotating) {yield return null;}
			
			r.Rotate(0.0f, -90.0f, 0.4f, Rotator.RotMode.RM_LINEAR, SAEB.SAEB_STOP, 0.0f);
			
			while (r.rotating) {yield return null;}
			
			r.Rotate(-90.0f, 20.0f, 0.4f, Rotator.RotMode.RM_LINEAR, SAEB.SAEB_STOP, 0.0f);

			while (r.rotating) {yield return null;}

			RemoveIO("BROOM", 0.5f);
			DeactivateLD("BROKENGLASS");

			if (!Level.Instance.IsActiveLD("TRIANGLECOVER") && Level.Instance.Zooms["MANHOLE"].IsActiveLI("VALVE")) {
				yield return new WaitForSeconds(1.5f);
				Level.Instance.LevelCompleted();
			} else {
				while (Level.Instance.IsActiveIO("BROOM")) {
					yield return null;
				}

				Level.Instance.DecSaveBlockCnt();
			}

			BlockUI(false);
		}

		private static IEnumerable Action_C1_L04_TRIANGLE_TRIANGLECOVER() {
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);

			RemoveIO("TRIANGLE", 0.5f);
			FadeOutLI("TRIANGLECOVER", 0.2f);
			DeactivateLD("TRIANGLECOVER");
			PlaySfx(SND.SFX_L04_USETRIANGLE);

			// Same three-goal check as the broom, with the valve state read from the MANHOLE zoom.
			if (!Level.Instance.IsActiveLD("BROKENGLASS") && Level.Instance.Zooms["MANHOLE"].IsActiveLI("VALVE")) {
				yield return new WaitForSeconds(1.0f);
				Level.Instance.LevelCompleted();
			} else {
				while (Level.Instance.IsActiveIO("TRIANGLE")) {
					yield return null;
				}

				Level.Instance.DecSaveBlockCnt();
			}

			BlockUI(false);
		}

		private static IEnumerable Action_C1_L04_VALVE_VALVEPLACE() {
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);

			RemoveIO("VALVE", 0.1f);
			Zoom z = Level.Instance.Zooms["MANHOLE"];
			// The valve target lives in the MANHOLE zoom, so that zoom is passed instead of the
			// level scene.
			DeactivateLD("VALVEPLACE", z);
			z.FadeInLI("VALVE", 0.1f);
			PlaySfx(SND.SFX_L04_PLACEVALVE);

			yield return new WaitForSeconds(0.6f);

			Roller r = GameObject.Find("ROLLER_VALVE").GetComponent<Roller>();
			r.Activate();
			TutorialController.Instance.Show(TutorialController.TUTSTAGE.TS_ROLLER);

			// Waits until the player has fully turned the roller, then closes the zoom and stops
			// the water animation with a 0.8 s fade.
			while (!r.completed) {
				yield return null;
			}
			r.Deactivate();

			Level.Instance.HideActiveZoom();

			yield return new WaitForSeconds(0.3f);

			Level.Instance.LAs["WATER"].Disable(0.8f);

			if (!Level.Instance.IsActiveLD("BROKENGLASS") && !Level.Instance.IsActiveLD("TRIANGLECOVER")) {
				yield return new WaitForSeconds(2.0f);
				Level.Instance.LevelCompleted();
			} else {
				// If other goals remain, the manhole target is removed so the finished zoom cannot
				// be reopened.
				DeactivateLD("MANHOLE");
				Level.Instance.DecSaveBlockCnt();
			}

			BlockUI(false);
		}

		private static IEnumerable Action_C1_L05_CUTTER_CLOSEDBOX() {
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);

			InvObj ioCutter = Level.Instance.Inv["CUTTER"];
			LocImg liBoxCover = Level.Instance.FindLI("BOXCOVER");

			// Parents the cutter image to the box cover at half scale and rotated 210 degrees, so
			// it moves in the cover's local space along the cut.
			ioCutter.APCI.SetParent(liBoxCover.transform, false);
			ioCutter.APCI.localScale = CONSTS.SCALEONE * 0.5f;
			ioCutter.APCI.localPosition = new Vector3(19.0f, 6.0f);
			ioCutter.APCI.localEulerAngles = new Vector3(0.0f, 0.0f, 210.0f);

			Mover m = ioCutter.APCI.GetComponent<Mover>();
			m.MoveTo(new Vector3(-35.0f, -22.0f), 1.0f, Mover.MoveMode.MM_SMOOTHSTEP, SAEB.SAEB_STOP, 0.0f, true);

			PlaySfx(SND.SFX_L05_USECUTTER);

			while (m.moving) {yield return null;}

			RemoveIO("CUTTER", 0.5f);
			FadeOutLI("BOXCOVER", 0.5f);
			DeactivateLD("CLOSEDBOX");
			// Swaps the closed box target for the open box target.
			ActivateLD("BOX");

			yield return new WaitForSeconds(0.6f);

			while (Level.Instance.IsActiveIO("CUTTER")) {
				yield return null;
			}

			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		/// <summary>
		/// Blocks the UI and completes the level after a 1.5 s pause.
		/// </summary>
		public static IEnumerator Special_L05_ToolsCollected() {
			BlockUI(true);
			yield return new WaitForSeconds(1.5f);
			Level.Instance.LevelCompleted();
		}
	}
}
