/*
 * Handles item use and scripted sequences for later scenes, continuing the same static partial
 * class. Action_ iterators react to one item used on one target, and SpecialAction_ coroutines
 * play scripted sequences. Most raise the save block count and block the UI for their duration,
 * then release both at the end. Three actions turn one inventory item into another. They create
 * the new item from its InvTF template, hold its APCI at the use spot while phase is above -1, and
 * then send it home with NewIOGoHome and wait on its Mover. Wrong-order uses play SFX_WRONGUSE and
 * return the item without changing the counts, mostly with a message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game
{
	public static partial class Actions
	{

		// ----------------------

		private static IEnumerable Action_C1_L10_HAMMER_MARKEDWALL()
		{
			// Swings the hammer at the wall while EMPTYWALL fades over 1.6 s. Once the fade ends,
			// MARKEDWALL is retired and the SPLITWIRES target opens.
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);

			InvObj ioHammer = Level.Instance.Inv["HAMMER"];
			LocImg liEmptyWall = Level.Instance.FindLI("EMPTYWALL");
			// The hammer's APCI is placed at the wall sprite's centre in world space, offset by
			// (-50, -30).
			ioHammer.APCI.position = liEmptyWall.transform.position + liEmptyWall.GetComponent <SpriteRenderer>().sprite.bounds.center + new Vector3(-50f, -30f);
			// A new Rotator component is added to the APCI on every call.
			Rotator r = ioHammer.APCI.gameObject.AddComponent <Rotator>();

			FadeOutLI("EMPTYWALL", 1.6f);

			PlaySfx(SND.SFX_L10_USEHAMMER);
			// The strokes go 0 to -70 in 0.2 s, back to 0 in 0.3 s with smoothstep, the same
			// again, and a final down stroke. That is 3*0.2 + 2*0.3 = 1.2 s of rotation, shorter
			// than the 1.6 s wall fade.
			r.Rotate(0f, -70f, 0.2f);
			while (r.rotating)
				yield return null;
			r.Rotate(-70f, 0f, 0.3f, Rotator.RotMode.RM_SMOOTHSTEP);
			while (r.rotating)
				yield return null;
			r.Rotate(0f, -70f, 0.2f);
			while (r.rotating)
				yield return null;
			r.Rotate(-70f, 0f, 0.3f, Rotator.RotMode.RM_SMOOTHSTEP);
			while (r.rotating)
				yield return null;
			r.Rotate(0f, -70f, 0.2f);
			while (r.rotating)
				yield return null;

			// The item is removed only after the last stroke, so its picture stays in place for
			// the swings.
			RemoveIO("HAMMER");

			yield return new WaitForSeconds(1.6f);

			DeactivateLD("MARKEDWALL");
			ActivateLD("SPLITWIRES");
			while (Level.Instance.IsActiveLI("EMPTYWALL"))
				yield return null;


			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		private static IEnumerable Action_C1_L10_INSULATINGTAPE_SPLITWIRES()
		{
			// Tapes the wires: BROKENWALL fades over 0.5 s and SPLITWIRES is retired. The TIEWIRES
			// message follows one second after the fade ends.
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);

			RemoveIO("INSULATINGTAPE");
			FadeOutLI("BROKENWALL", 0.5f);
			DeactivateLD("SPLITWIRES");

			PlaySfx(SND.SFX_L10_USEINSULATINGTAPE);

			while (Level.Instance.IsActiveLI("BROKENWALL"))
				yield return null;

			yield return new WaitForSeconds(1f);
			Level.Instance.ShowMsg("TIEWIRES", "Mortimer", MSGEXP.MSGE_HAPPY);
			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		// ----------------------

		public static IEnumerator SpecialAction_C1_L10_RemovePainting()
		{
			// EMPTYWALL is activated before the painting moves, so the wall is already there as
			// the painting slides to (807, -249) in 0.5 s and tilts by -2 degrees.
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);

			ActivateLI("EMPTYWALL");
			Mover m = Level.Instance.FindLI("PAINTING").GetComponent <Mover>();
			m.MoveTo(new Vector3(807f, -249f), 0.5f, Mover.MoveMode.MM_LINEAR);
			Rotator r = Level.Instance.FindLI("PAINTING").GetComponent <Rotator>();
			r.Rotate(0f, -2f, 0.2f, Rotator.RotMode.RM_SMOOTHSTEP);

			PlaySfx(SND.SFX_L10_REMOVEPAINTING);
			// Only the move is awaited; the 0.2 s tilt ends within the 0.5 s move.
			while (m.moving)
				yield return null;

			DeactivateLD("PAINTING");
			// The next line casts FindMG("PHONE") with as. If it is not an MG_L10_PHONE, the
			// result is null and setting paintingDown throws.
			ActivateLD("MARKEDWALL");
			(Level.Instance.FindMG("PHONE") as MG_L10_PHONE).paintingDown = true;
			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		// ----------------------

		private static IEnumerable Action_C2_L01_CROWBAR_SANDLID()
		{
			// Opens the sand lid. Action_C2_L01_POT_SANDLID treats an inactive SANDLID image as
			// open.
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);

			RemoveIO("CROWBAR");
			FadeOutLI("SANDLID", 0.5f);

			PlaySfx(SND.SFX_L11_USECROWBAR);

			while (Level.Instance.IsActiveLI("SANDLID"))
				yield return null;

			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		// ----------------------

		private static IEnumerable Action_C2_L01_POT_OILSPILL()
		{
			// Always refused: plays the wrong-use sound, returns the pot and shows POTOIL.
			PlaySfx(SND.SFX_WRONGUSE, false, 1f, false);
			AIOGoHome();
			Level.Instance.ShowMsg("POTOIL", "Kate", MSGEXP.MSGE_THINK);
			yield return null;
		}

		private static IEnumerable Action_C2_L01_POT_SANDLID()
		{
			// While the lid image is still active the pot is refused, with no message and no
			// change to the counts.
			if (Level.Instance.IsActiveLI("SANDLID"))
			{
				PlaySfx(SND.SFX_WRONGUSE, false, 1f, false);
				AIOGoHome();
				yield return null;
			}
			else
			{
				// Here BlockUI comes before IncSaveBlockCnt, and a frame is yielded before any
				// item is touched.
				BlockUI(true);
				Level.Instance.IncSaveBlockCnt();
				yield return null;

				InvObj ioPot = Level.Instance.Inv["POT"];
				LocImg liSandLid = Level.Instance.FindLI("SANDLID");

				// tpos is the world centre of the lid sprite. Both the pot's APCI and, later, the
				// full pot's APCI are pinned there.
				Vector3 tpos = liSandLid.transform.position + liSandLid.GetComponent <SpriteRenderer>().sprite.bounds.center;
				ioPot.APCI.position = tpos;

				PlaySfx(SND.SFX_L11_FETCHSAND);

				// 800/1000 gives a 0.8 s wait.
				yield return new WaitForSeconds(800f / 1000f);
				DeactivateLD("SANDLID");

				// The POTFULL template object is switched on only for CreateIO and then off again.
				// The empty POT is removed only after the new item exists.
				IOToFind iotfPotFull = Level.Instance.InvTF["POTFULL"];
				iotfPotFull.gameObject.SetActive(true);
				Level.Instance.CreateIO(iotfPotFull);
				iotfPotFull.gameObject.SetActive(false);
				RemoveIO("POT");

				InvObj ioPotFull = Level.Instance.Inv["POTFULL"];
				// The new slot is snapped straight to targetPos and its background made
				// transparent.
				ioPotFull.transform.localPosition = ioPotFull.targetPos;
				ioPotFull.faderBG.SetTransparent();
				ioPotFull.APCI.transform.position = tpos;
				// The APCI is set before and after one frame, then every frame while phase is
				// above -1, so it stays at tpos until phase reaches -1. Only then is it sent home.
				yield return null;
				ioPotFull.APCI.transform.position = tpos;
				while (ioPotFull.phase > -1)
				{
					yield return null;
					ioPotFull.APCI.transform.position = tpos;
				}
				Mover mover = ioPotFull.APCI.gameObject.GetComponent <Mover>();
				NewIOGoHome(ioPotFull);
				while (mover.moving)
					yield return null;

				Level.Instance.DecSaveBlockCnt();
				BlockUI(false);
			}
		}

		/// <summary>
		/// Pours the sand: SANDOVEROIL fades in over 1 s, and OIL is switched off once that fader
		/// stops, leaving OILSPILL for the shovel.
		/// </summary>
		private static IEnumerable Action_C2_L01_POTFULL_OILSPILL()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);
			RemoveIO("POTFULL");
			FadeInLI("SANDOVEROIL", 1f);
			PlaySfx(SND.SFX_L11_USESANDONOIL);
			while (Level.Instance.FindLI("SANDOVEROIL").fader.fading)
				yield return null;
			DeactivateLI("OIL");
			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		private static IEnumerable Action_C2_L01_SHOVEL_OILSPILL()
		{
			// The shovel works only after sand covers the oil; otherwise SHOVELOIL is shown.
			if (Level.Instance.IsActiveLI("SANDOVEROIL"))
			{
				Level.Instance.IncSaveBlockCnt();
				BlockUI(true);
				RemoveIO("SHOVEL");
				FadeOutLI("SANDOVEROIL", 1f);
				PlaySfx(SND.SFX_L11_USESHOVEL);
				while (Level.Instance.IsActiveLI("SANDOVEROIL"))
					yield return null;
				// OILSPILL is retired only after SANDOVEROIL has faded out.
				DeactivateLD("OILSPILL");
				BlockUI(false);
				Level.Instance.DecSaveBlockCnt();
			}
			else
			{
				PlaySfx(SND.SFX_WRONGUSE, false, 1f, false);
				AIOGoHome();
				Level.Instance.ShowMsg("SHOVELOIL", "Kate", MSGEXP.MSGE_SAD);
				yield return null;
			}
		}

		/// <summary>
		/// Moves the cone to (375, -681) in 0.8 s, waits 1 s more and completes the level. The save
		/// block count is not touched.
		/// </summary>
		public static IEnumerator SpecialAction_C2_L01_RemoveCone()
		{
			BlockUI(true);
			Mover m = Level.Instance.FindLI("TRAFFICCONE").GetComponent <Mover>();
			m.MoveTo(new Vector3(375f, -681f), 0.8f, Mover.MoveMode.MM_SMOOTHSTEPDOUBLE);
			PlaySfx(SND.SFX_L11_MOVECONE);
			while (m.moving)
				yield return null;
			yield return new WaitForSeconds(1f);
			// LevelCompleted(true) runs before BlockUI(false).
			Level.Instance.LevelCompleted(true);
			BlockUI(false);
		}

		// ----------------------

		private static IEnumerable Action_C2_L02_WHEEL_CARTNOAXLE()
		{
			// Always refused, with WHEELCARTNOAXLE; the hacksaw refusal below does the same with
			// HACKSAWRODLONG.
			PlaySfx(SND.SFX_WRONGUSE, false, 1f, false);
			AIOGoHome();
			Level.Instance.ShowMsg("WHEELCARTNOAXLE", "Kate", MSGEXP.MSGE_THINK);
			yield return null;
		}

		private static IEnumerable Action_C2_L02_HACKSAW_RODLONG()
		{
			PlaySfx(SND.SFX_WRONGUSE, false, 1f, false);
			AIOGoHome();
			Level.Instance.ShowMsg("HACKSAWRODLONG", "Kate", MSGEXP.MSGE_THINK);
			yield return null;
		}

		// ----------------------

		private static IEnumerable Action_C2_L02_FOLDINGRULERCLOSED_CARTNOAXLE()
		{
			// Opens the folding ruler at the cart. It follows the same item-swap steps as the sand
			// pot, but the spot is the CARTNOAXLE target's position rather than a sprite centre.
			BlockUI(true);

			Level.Instance.IncSaveBlockCnt();
			yield return null;

			InvObj ioFoldingRulerClosed = Level.Instance.Inv["FOLDINGRULERCLOSED"];
			Vector3 tpos = Level.Instance.FindLD("CARTNOAXLE").transform.position;
			ioFoldingRulerClosed.APCI.position = tpos;

			PlaySfx(SND.SFX_L12_OPENRULER);

			yield return new WaitForSeconds(800f / 1000f);

			IOToFind iotfFoldingRulerOpen = Level.Instance.InvTF["FOLDINGRULEROPEN"];
			iotfFoldingRulerOpen.gameObject.SetActive(true);
			Level.Instance.CreateIO(iotfFoldingRulerOpen);
			iotfFoldingRulerOpen.gameObject.SetActive(false);
			RemoveIO("FOLDINGRULERCLOSED");

			InvObj ioFoldingRulerOpen = Level.Instance.Inv["FOLDINGRULEROPEN"];
			ioFoldingRulerOpen.transform.localPosition = ioFoldingRulerOpen.targetPos;
			ioFoldingRulerOpen.faderBG.SetTransparent();
			ioFoldingRulerOpen.APCI.transform.position = tpos;
			yield return null;
			ioFoldingRulerOpen.APCI.transform.position = tpos;
			while (ioFoldingRulerOpen.phase > -1)
			{
				yield return null;
				ioFoldingRulerOpen.APCI.transform.position = tpos;
			}
			Mover mover = ioFoldingRulerOpen.APCI.gameObject.GetComponent <Mover>();
			NewIOGoHome(ioFoldingRulerOpen);
			while (mover.moving)
				yield return null;

			Level.Instance.DecSaveBlockCnt();
			BlockUI(false);
		}

		/// <summary>
		/// Measures the rod: once the item is gone, RODLONG gives way to RODMEASURED, the target
		/// the hacksaw needs.
		/// </summary>
		private static IEnumerable Action_C2_L02_FOLDINGRULEROPEN_RODLONG()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);
			RemoveIO("FOLDINGRULEROPEN");
			FadeInLI("FOLDINGRULER", 0.1f);
			PlaySfx(SND.SFX_L12_USERULLER);
			while (Level.Instance.IsActiveIO("FOLDINGRULEROPEN"))
				yield return null;
			DeactivateLD("RODLONG");
			ActivateLD("RODMEASURED");
			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		/// <summary>
		/// Saws the measured rod and yields the AXLE item through the item-swap steps.
		/// </summary>
		private static IEnumerable Action_C2_L02_HACKSAW_RODMEASURED()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);
			InvObj ioHacksaw = Level.Instance.Inv["HACKSAW"];
			Mover m = ioHacksaw.APCI.gameObject.GetComponent <Mover>();
			// The stroke ends are given in ALBG space, (830, -935) and (905, -1010). They are
			// converted through world space into the hacksaw slot's local space so they can be set
			// on APCI.localPosition.
			Vector3 p1 = ioHacksaw.transform.InverseTransformPoint(Level.Instance.ALBG.transform.TransformPoint(new Vector3(830f, -935f)));
			Vector3 p2 = ioHacksaw.transform.InverseTransformPoint(Level.Instance.ALBG.transform.TransformPoint(new Vector3(905f, -1010f)));
			ioHacksaw.APCI.localPosition = p1;
			yield return new WaitForSeconds(0.5f);
			float dur = 0.5f;
			PlaySfx(SND.SFX_L12_USEHACKSAW);
			// Three strokes, each 0.5 s out, 0.1 s pause, 0.5 s back and 0.1 s pause. That is 1.2
			// s per stroke and 3.6 s in all.
			for (int i = 0; i < 3; i++)
			{
				m.MoveTo(p2, dur, Mover.MoveMode.MM_SMOOTHSTEP);
				while (m.moving)
					yield return null;
				yield return new WaitForSeconds(0.1f);
				m.MoveTo(p1, dur, Mover.MoveMode.MM_SMOOTHSTEP);
				while (m.moving)
					yield return null;
				yield return new WaitForSeconds(0.1f);
			}

			yield return new WaitForSeconds(0.2f);

			FadeOutLI("LONGROD", 0.5f);
			FadeOutLI("FOLDINGRULER", 0.5f);

			// The axle's APCI starts 50 left of and 30 below the hacksaw's APCI.
			Vector3 tpos = ioHacksaw.APCI.position + new Vector3(-50f, -30f);

			IOToFind iotfAxle = Level.Instance.InvTF["AXLE"];
			iotfAxle.gameObject.SetActive(true);
			Level.Instance.CreateIO(iotfAxle);
			iotfAxle.gameObject.SetActive(false);
			RemoveIO("HACKSAW");

			InvObj ioAxle = Level.Instance.Inv["AXLE"];
			ioAxle.transform.localPosition = ioAxle.targetPos;
			ioAxle.faderBG.SetTransparent();
			ioAxle.APCI.transform.position = tpos;
			yield return null;
			ioAxle.APCI.transform.position = tpos;
			while (ioAxle.phase > -1)
			{
				yield return null;
				ioAxle.APCI.transform.position = tpos;
			}
			Mover mover = ioAxle.APCI.gameObject.GetComponent <Mover>();
			NewIOGoHome(ioAxle);
			while (mover.moving)
				yield return null;

			DeactivateLD("RODMEASURED");
			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		/// <summary>
		/// Fits the axle; CARTNOAXLE gives way to CARTNOWHEEL once the item is gone.
		/// </summary>
		private static IEnumerable Action_C2_L02_AXLE_CARTNOAXLE()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);
			RemoveIO("AXLE");
			FadeInLI("CARTAXLE", 0.1f);
			while (Level.Instance.IsActiveIO("AXLE"))
				yield return null;
			DeactivateLD("CARTNOAXLE");
			ActivateLD("CARTNOWHEEL");
			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		/// <summary>
		/// Fits the wheel: the CARTNOAXLE image rotates from -4.18 to 0 in 0.1 s and CARTAXLE
		/// fades. The CART target opens after the wheel item is gone.
		/// </summary>
		private static IEnumerable Action_C2_L02_WHEEL_CARTNOWHEEL()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);

			RemoveIO("WHEEL", 0.2f);
			FadeInLI("CARTWHEEL", 0.1f);
			Level.Instance.FindLI("CARTNOAXLE").GetComponent <Rotator>().Rotate(-4.18f, 0f, 0.1f, Rotator.RotMode.RM_LINEAR);
			FadeOutLI("CARTAXLE", 0.1f);

			PlaySfx(SND.SFX_L12_USEWHEEL);

			while (Level.Instance.IsActiveIO("WHEEL"))
				yield return null;
			DeactivateLD("CARTNOWHEEL");
			ActivateLD("CART");

			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		/// <summary>
		/// Pushes the cart 636 units left over 1.5 s. The cart and its mask move to sorting layer
		/// PCH with orders 200 and 201, so the mask draws above the cart. DICTIONARY is activated
		/// 0.25 s into the move.
		/// </summary>
		public static IEnumerator SpecialAction_C2_L02_MoveCart()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);

			LocImg liCart = Level.Instance.FindLI("CARTNOAXLE");
			liCart.sr.sortingLayerName = "PCH";
			liCart.sr.sortingOrder = 200;
			LocImg liCartMask = Level.Instance.FindLI("CARTMASK");
			liCartMask.sr.sortingLayerName = "PCH";
			liCartMask.sr.sortingOrder = 201;
			Mover m = liCart.GetComponent <Mover>();
			m.MoveBy(new Vector3(-636f, 0f), 1.5f, Mover.MoveMode.MM_EXP);

			PlaySfx(SND.SFX_L12_MOVECART);

			yield return new WaitForSeconds(0.25f);
			Level.Instance.ActivatePCH("DICTIONARY", 0);
			while (m.moving)
				yield return null;

			DeactivateLI("CARTWHEEL");
			DeactivateLI("CARTNOAXLE");
			DeactivateLD("CART");

			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		// ----------------------

		public static IEnumerable Action_C2_L03_GPS_TAXI()
		{
			// Switches the scene over to the GPS zoom. While the game is dimmed, LBG is switched
			// off, the LBG1 sprite is shown, the ALI, ALD and AMICE objects are turned off and
			// Mice is cleared. The game is then undimmed and the zoom opens. The save block count
			// is not changed.
			BlockUI(true);
			AIOGoHome();

			InvObj ioGPS = Level.Instance.Inv["GPS"];
			// The GPS item is not removed; its PCIs are disabled, its ps object is switched off
			// and its background made transparent.
			ioGPS.DisablePCIs();
			ioGPS.ps.gameObject.SetActive(false);
			ioGPS.faderBG.SetTransparent();

			yield return new WaitForSeconds(0.5f);

			GC.Instance.DimGame();
			while (GC.Instance.faderDimGame.fading)
				yield return null;

			GameObject.Find("LBG").SetActive(false);
			GameObject.Find("LBG1").GetComponent <SpriteRenderer>().enabled = true;

			Level.Instance.ALI.SetActive(false);
			Level.Instance.ALD.SetActive(false);
			Level.Instance.AMICE.SetActive(false);
			Level.Instance.Mice.Clear();

			yield return new WaitForSeconds(100f / 1000f);

			GC.Instance.UnDimGame();
			while (GC.Instance.faderDimGame.fading)
				yield return null;

			yield return new WaitForSeconds(100f / 1000f);
			Level.Instance.ShowZoom(Level.Instance.Zooms["GPS"]);

			// MGs[0] is cast with as; any other type gives null and the next line throws.
			MG_L13_GPS mg = Level.Instance.MGs[0] as MG_L13_GPS;
			mg.phase = 0;
			// phase is reset to 0 before UpdateHintAvailability runs.
			Level.Instance.UpdateHintAvailability();
			mg.SetVisible(true);

			BlockUI(false);
		}

		// ----------------------

		public static IEnumerator SpecialAction_C2_L03_ASSEMBLEGPS()
		{
			// Yielding on StartCoroutine suspends this coroutine until CombineInvObjs ends. The
			// counts are lowered and collectioninprogress cleared only after GPSANTENNA, GPSCORD
			// and GPSSCREEN have been combined into GPS.
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);
			yield return new WaitForSeconds(1f);
			yield return Level.Instance.StartCoroutine(CombineInvObjs("GPS", new string[]{"GPSANTENNA", "GPSCORD", "GPSSCREEN"}));
			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
			Level.Instance.collectioninprogress = false;
		}

		// ----------------------

		private static IEnumerable Action_C2_L04_PENCILS_PAINTER()
		{
			// Gives the pencils to the artist: the artist images swap, PORTRAIT is reset before
			// its zoom opens, and ActivateSP runs once the pencils item is gone.
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);

			RemoveIO("PENCILS");

			yield return new WaitForSeconds(1f / 2f);
			DeactivateLI("ARTIST");
			ActivateLI("ARTISTDRAWING");

			Level.Instance.FindMG("PORTRAIT").ResetMG();
			Level.Instance.ShowZoom(Level.Instance.Zooms["PORTRAIT"]);

			while (Level.Instance.IsActiveIO("PENCILS"))
				yield return null;

			Level.Instance.ActivateSP();

			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		/// <summary>
		/// Waits on CombineInvObjs the same way as the GPS, for four pencils. PAINTER becomes a
		/// target only after the combine finishes.
		/// </summary>
		public static IEnumerator SpecialAction_C2_L04_ASSEMBLEPENCILS()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);
			yield return new WaitForSeconds(1f);
			yield return Level.Instance.StartCoroutine(CombineInvObjs("PENCILS", new string[]{"PENCILBROWN", "PENCILGREEN", "PENCILRED", "PENCILYELLOW"}));
			ActivateLD("PAINTER");
			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
			Level.Instance.collectioninprogress = false;
		}

		// ----------------------

		private static IEnumerable Action_C2_L05_TILES_BOARD()
		{
			// Checks TGROUP0 to TGROUP4 and clears all at the first one not active. For example,
			// with TGROUP2 missing the loop stops at i = 2 and the tiles are refused.
			bool all = true;
			for (int i = 0; i < 5; i++)
				if (!Level.Instance.IsActiveIO("TGROUP" + i.ToString()))
				{
					all = false;
					break;
				}

			if (all)
			{
				Level.Instance.IncSaveBlockCnt();
				BlockUI(true);

				for (int i = 0; i < 5; i++)
					RemoveIO("TGROUP" + i.ToString());

				// The next line casts FindMG("TILES") with as; a null result would throw on
				// Activate.
				Level.Instance.ActivateSP();
				(Level.Instance.FindMG("TILES") as MG_L15_TILES).Activate();
				ActivateLI("STAGE1TILES");
				Level.Instance.Zooms["TILES"].DeactivateLD("BOARD");

				// Only TGROUP0 is awaited, though all five were removed.
				while (Level.Instance.IsActiveIO("TGROUP0"))
					yield return null;

				BlockUI(false);
				Level.Instance.DecSaveBlockCnt();
			}
			else
			{
				PlaySfx(SND.SFX_WRONGUSE, false, 1f, false);
				AIOGoHome();
				Level.Instance.ShowMsg("NEEDMORETILES", "Mortimer", MSGEXP.MSGE_THINK);
				yield return null;
			}
		}

		/// <summary>
		/// Unlike most sequences, this one lowers the save block count and unblocks the UI without
		/// raising either itself. The zoom hides after 1 s, and the release and level completion
		/// follow 2 s later.
		/// </summary>
		public static IEnumerator SpecialAction_C2_L05_MGSOLVED()
		{
			ActivateLI("STAGE1TILESSOLVED");
			yield return new WaitForSeconds(1f);
			Level.Instance.HideActiveZoom();
			yield return new WaitForSeconds(2f);
			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();

			Level.Instance.LevelCompleted(true);
		}

		// ----------------------

		public static IEnumerator SpecialAction_C2_L06_ITEMSCOLLECTED()
		{
			// Blocks the UI and never unblocks it in this method; the level completes 1.5 s after
			// ZoomOut.
			BlockUI(true);
			Level.Instance.ZoomOut();
			yield return new WaitForSeconds(1.5f);
			Level.Instance.LevelCompleted(true);
		}

		// ----------------------

		private static IEnumerable Action_C2_L07_WALLET_WALLETPLACE()
		{
			// Places the wallet: its cover fades in 0.1 s, and once the item is gone WALLETPLACE
			// gives way to ZWALLET.
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);

			RemoveIO("WALLET");
			FadeOutLI("WALLETCOVER", 0.1f);

			PlaySfx(SND.SFX_L17_USEWALLET);

			while (Level.Instance.IsActiveIO("WALLET"))
				yield return null;

			DeactivateLD("WALLETPLACE");
			ActivateLD("ZWALLET");

			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		private static IEnumerable Action_C2_L07_PASSPORT_PASSPORTPLACE()
		{
			// Mirrors the wallet action for the passport, ending with the ZPASSPORT target.
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);

			RemoveIO("PASSPORT");
			FadeOutLI("PASSPORTCOVER", 0.1f);

			PlaySfx(SND.SFX_L17_USEPASSPORT);

			while (Level.Instance.IsActiveIO("PASSPORT"))
				yield return null;

			DeactivateLD("PASSPORTPLACE");
			ActivateLD("ZPASSPORT");

			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		private static IEnumerable Action_C2_L07_TRAVELCARD_CARDSLOT()
		{
			// Inserts the travel card in the TERMINAL zoom. The card image appears, waits 1 s,
			// slides to (754, -485) in 1 s and is hidden half a second later. TERMINAL is reset
			// and CARDSLOT retired only after the item is gone.
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);
			RemoveIO("TRAVELCARD");

			Zoom z = Level.Instance.Zooms["TERMINAL"];
			LocImg liTravelCard = z.FindLI("TRAVELCARD");
			Mover m = liTravelCard.GetComponent <Mover>();

			z.ActivateLI("TRAVELCARD");

			yield return new WaitForSeconds(1f);

			m.MoveTo(new Vector3(754f, -485f), 1f, Mover.MoveMode.MM_EXP);

			PlaySfx(SND.SFX_L17_USETRAVELCARD);

			while (m.moving)
				yield return null;

			yield return new WaitForSeconds(0.5f);
			z.DeactivateLI("TRAVELCARD");

			while (Level.Instance.IsActiveIO("TRAVELCARD"))
				yield return null;

			Level.Instance.FindMG("TERMINAL").ResetMG();
			z.DeactivateLD("CARDSLOT");

			Level.Instance.ActivateSP();

			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		public static IEnumerator SpecialAction_C2_L07_WALLETPOCKET()
		{
			// Takes one card from the wallet pocket per call. CARD0 slides in from (581, -181)
			// first, then CARD1 from (564, -166), and that second call also retires WALLETPOCKET.
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);

			Zoom z = Level.Instance.Zooms["WALLET"];
			z.ALI.GetComponent <MeshSpriteMask>().CreateMesh();

			// Which card comes next depends only on whether CARD0 is already active.
			if (!z.IsActiveLI("CARD0"))
			{
				Mover m = z.FindLI("CARD0").GetComponent <Mover>();
				z.ActivateLI("CARD0");
				m.MoveFrom(new Vector3(581f, -181f), 1f, Mover.MoveMode.MM_SMOOTHSTEP);
				PlaySfx(SND.SFX_L17_GETBUSINESSCARD);
				while (m.moving)
					yield return null;
			}
			else
			{
				Mover m = z.FindLI("CARD1").GetComponent <Mover>();
				z.ActivateLI("CARD1");
				m.MoveFrom(new Vector3(564f, -166f), 1f, Mover.MoveMode.MM_SMOOTHSTEP);
				PlaySfx(SND.SFX_L17_GETBUSINESSCARD);
				while (m.moving)
					yield return null;
				z.DeactivateLD("WALLETPOCKET");
			}

			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		public static IEnumerator SpecialAction_C2_L07_PASSPORTMSG()
		{
			// After 1 s, FLAG_MSGSHOWN is activated in the PASSPORT zoom and the PASSPORT message
			// is shown, with string.Empty and 4 as its last arguments.
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);
			yield return new WaitForSeconds(1f);
			Zoom z = Level.Instance.Zooms["PASSPORT"];
			z.ActivateLI("FLAG_MSGSHOWN");
			Level.Instance.ShowMsg("PASSPORT", "Mortimer", MSGEXP.MSGE_THINK, string.Empty, 4f);
			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		public static IEnumerator SpecialAction_C2_L07_PASSPORTPAGE()
		{
			// Turns the page with the AutoFlip on the Book object and waits for isFlipping to
			// clear. Only then are PAGE2 shown, STAMP and PASSPORTPAGE retired, and the TRAVELCARD
			// piece activated.
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);
			Zoom z = Level.Instance.Zooms["PASSPORT"];
			AutoFlip af = GameObject.Find("Book").GetComponent <AutoFlip>();
			af.FlipRightPage();
			while (af.isFlipping)
				yield return null;
			z.ActivateLI("PAGE2");
			z.DeactivateLD("STAMP");
			z.DeactivateLD("PASSPORTPAGE");
			z.ActivatePCH("TRAVELCARD", 0);
			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		// ----------------------

		public static IEnumerator SpecialAction_C2_L08_ITEMSCOLLECTED()
		{
			// Same ending as the C2_L06 version: the UI stays blocked and the level completes 1.5
			// s after ZoomOut.
			BlockUI(true);
			Level.Instance.ZoomOut();
			yield return new WaitForSeconds(1.5f);
			Level.Instance.LevelCompleted(true);
		}

		// ----------------------

		public static IEnumerator SpecialAction_C2_L09_WOMANFOUND()
		{
			// Unlike the other ending sequences, this one waits for zooming to clear, then 0.5 s,
			// shows FOUND, and unblocks the UI 3.1 s later before completing the level.
			BlockUI(true);
			Level.Instance.ZoomOut();
			while (Level.Instance.zooming)
				yield return null;
			yield return new WaitForSeconds(0.5f);
			Level.Instance.ShowMsg("FOUND", "Kate", MSGEXP.MSGE_HAPPY);
			yield return new WaitForSeconds(3.1f);
			BlockUI(false);
			Level.Instance.LevelCompleted(true);
		}

		// ----------------------

		private static IEnumerable Action_C2_L10_BALLOON_BALLOONSPOT(int b)
		{
			// Returns the balloon item and resets BALLOONS with index b before opening the BALLOON
			// zoom; the counts are not changed.
			AIOGoHome();
			Level.Instance.FindMG("BALLOONS").ResetMG(b);
			Level.Instance.ShowZoom("BALLOON");
			yield return null;
		}

		// ----------------------

		public static IEnumerator SpecialAction_C3_L01_ITEMSCOLLECTED()
		{
			// Same ending as the C2_L06 version: the UI stays blocked and the level completes 1.5
			// s after ZoomOut.
			BlockUI(true);
			Level.Instance.ZoomOut();
			yield return new WaitForSeconds(1.5f);
			Level.Instance.LevelCompleted(true);
		}

	} // Actions
} // Game
