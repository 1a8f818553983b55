/*
 * Scripts the item-use and event sequences of several chapter-three levels as Unity coroutines
 * that work on the shared Level.Instance state. Most sequences first raise the save-block count
 * and block the UI. They then drive sprites through Mover, Rotator and Fader components and poll
 * Level.Instance every frame until removals, fades or moves finish. Afterwards they switch
 * hotspots and level items on or off with the Activate/Deactivate calls, and either release the
 * locks or call LevelCompleted. In paired actions, such as the axe and the meat or the blue and
 * brown blocks, each one checks the other's result, so the level advances after whichever is used
 * last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	public static partial class Actions
	{
		static IEnumerable Action_C3_L02_FROGS_STONES(int f)
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);
			string fioname = "FROGS" + f.ToString();
			RemoveIO(fioname, 0.5f);

			// Counts upward past every active FROGS level item, so placement order decides which
			// one appears, not f; if FROGS1 and FROGS2 are already active, the scan stops at fli =
			// 3 and FROGS3 fades in.
			int fli = 1;
			while (Level.Instance.IsActiveLI("FROGS" + fli.ToString()))
				fli++;
			FadeInLI("FROGS" + fli.ToString(), 0.1f);

			PlaySfx(SND.SFX_L21_USEFROG, false, 1, true);

			// Waits for the inventory removal to finish, so the completion check and zoom only
			// follow a finished placement.
			while (Level.Instance.IsActiveIO(fioname))
				yield return null;

			// fli == 3 means two frogs were already in place and this one completes the set: the
			// STONES hotspot gives way to FROGS, and the zoom opens after 0.8 seconds.
			if (fli == 3) {
				DeactivateLD("STONES", null);
				ActivateLD("FROGS", null);
				yield return new WaitForSeconds(0.8f);
				Level.Instance.ShowZoom("FROGS");
				Level.Instance.ActivateSP();
			}

			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		static IEnumerable Action_C3_L03_MACHETE_TREEBARK()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);
			InvObj ioMachete = Level.Instance.Inv["MACHETE"];
			// The Rotator is added at run time, but the Mover fetched below must already exist on
			// APCI.
			Rotator r = ioMachete.APCI.gameObject.AddComponent<Rotator>();
			// With worldPositionStays false, the transform keeps its local values under ALBG, and
			// the next line then sets the local position explicitly.
			ioMachete.APCI.SetParent(Level.Instance.ALBG.transform, false);

			ioMachete.APCI.localPosition = new Vector3(1660f, -774f);
			r.SetRotation(-135f);

			yield return new WaitForSeconds(1f);

			float dur = 0.3f;

			Mover m = ioMachete.APCI.GetComponent<Mover>();
			// Over 0.3 seconds the machete moves from (1660, -774) to (1592, -686) while turning
			// from -135 to -56 degrees; the wait below tracks only the Mover, which uses the same
			// duration.
			m.MoveTo(new Vector3(1592f, -686f), dur, Mover.MoveMode.MM_EXP);
			r.Rotate(-135f, -56f, dur, Rotator.RotMode.RM_EXP);
			PlaySfx(SND.SFX_L23_USEMACHETE, false, 1, true);
			while (m.moving)
				yield return null;

			RemoveIO("MACHETE", 0.1f);
			FadeInLI("RESIN", 0.5f);
			// Proceeds only once MACHETE is gone and RESIN is fully active, so the bowl action on
			// TREEBARK can see the resin.
			while (Level.Instance.IsActiveIO("MACHETE") || !Level.Instance.IsActiveLI("RESIN"))
				yield return null;

			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		static IEnumerable Action_C3_L03_EMPTYBOWL_TREEBARK()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);

			// The machete must have produced the resin first; otherwise the dragged item is sent
			// back with AIOGoHome and nothing else changes.
			if (Level.Instance.IsActiveLI("RESIN")) {
				InvObj ioBowl = Level.Instance.Inv["EMPTYBOWL"];
				// The bowl is held 50 units below the bark's position during the 0.8-second pause.
				Vector3 tpos = Level.Instance.FindLD("TREEBARK").transform.position + new Vector3(0, -50);
				ioBowl.APCI.position = tpos;

				PlaySfx(SND.SFX_L23_USEEMPTYBOWL, false, 1, true);
				yield return new WaitForSeconds(0.8f);

				IOToFind iotfResin = Level.Instance.InvTF["RESINBOWL"];
				// The RESINBOWL template in InvTF is switched on only around CreateIO and then off
				// again, so it stays hidden in the scene while the new inventory item exists.
				iotfResin.gameObject.SetActive(true);
				Level.Instance.CreateIO(iotfResin);
				iotfResin.gameObject.SetActive(false);
				RemoveIO("EMPTYBOWL", 0.01f);

				InvObj ioResin = Level.Instance.Inv["RESINBOWL"];
				// The new item starts at its slot position with a transparent background, while
				// its APCI is placed at the bowl's spot.
				ioResin.transform.localPosition = ioResin.targetPos;
				ioResin.faderBG.SetTransparent();
				ioResin.APCI.transform.position = tpos;
				// The position is reapplied after every yield while phase is above -1, which keeps
				// the new bowl at the bark; only afterwards is it sent home through NewIOGoHome.
				yield return null;
				ioResin.APCI.transform.position = tpos;

				while (ioResin.phase > -1) {
					yield return null;
					ioResin.APCI.transform.position = tpos;
				}

				Mover mover = ioResin.APCI.gameObject.GetComponent<Mover>();
				NewIOGoHome(ioResin);
				while (mover.moving)
					yield return null;

				// TREEBARK is turned off only on this success path, so a use without resin can be
				// repeated later.
				DeactivateLD("TREEBARK", null);
			} else
				AIOGoHome(0.2f);

			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		static IEnumerable Action_C3_L03_RESINBOWL_LEFTEYE()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);

			InvObj ioResin = Level.Instance.Inv["RESINBOWL"];
			Vector3 tpos = Level.Instance.FindLD("LEFTEYE").transform.position;
			// Apart from this snap and the removal, no hotspot or item changes here; the left-lid
			// sequence detects the removal through IsActiveIO("RESINBOWL").
			ioResin.APCI.position = tpos;

			yield return new WaitForSeconds(0.8f);

			RemoveIO("RESINBOWL", 0.5f);
			while (Level.Instance.IsActiveIO("RESINBOWL"))
				yield return null;

			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		public static IEnumerator SpecialAction_C3_L03_LiftLeftLid()
		{
			Level.Instance.IncSaveBlockCnt();

			BlockUI(true);
			Mover m = Level.Instance.FindLI("LEFTEYELID").GetComponent<Mover>();
			// The lid rises 79 units over 1 second.
			m.MoveBy(new Vector3(0, 79), 1f, Mover.MoveMode.MM_SMOOTHSTEP);
			PlaySfx(SND.SFX_L23_OPENEYELIDS, false, 1, true);
			while (m.moving)
				yield return null;

			//check resinbowl or emptybowl around
			if (Level.Instance.IsActiveIOTF("EMPTYBOWL") || Level.Instance.IsActiveIO("EMPTYBOWL") || Level.Instance.IsActiveIO("RESINBOWL")) {
				// While an empty bowl is still findable or either bowl is still in the inventory,
				// the lid drops back by the same 79 units to its start; only when all three are
				// gone is it deactivated and ActivateSP called.
				m.MoveBy(new Vector3(0, -79), 1f, Mover.MoveMode.MM_SMOOTHSTEP);
				PlaySfx(SND.SFX_L23_OPENEYELIDS, false, 1, true);
				while (m.moving)
					yield return null;
			} else {
				DeactivateLI("LEFTEYELID", null);
				Level.Instance.ActivateSP();
			}

			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		public static IEnumerator SpecialAction_C3_L03_LiftRightLid()
		{
			Level.Instance.IncSaveBlockCnt();

			BlockUI(true);
			Mover m = Level.Instance.FindLI("RIGHTEYELID").GetComponent<Mover>();
			// The right lid needs no condition: it rises 105 units and passes SAEB_DEACTIVATE to
			// the Mover, with no separate DeactivateLI call.
			m.MoveBy(new Vector3(0, 105), 1f, Mover.MoveMode.MM_SMOOTHSTEP, SAEB.SAEB_DEACTIVATE);
			PlaySfx(SND.SFX_L23_OPENEYELIDS, false, 1, true);
			while (m.moving)
				yield return null;

			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		/// <summary>
		/// Releases the UI at the end without blocking it or touching the save-block count itself.
		/// </summary>
		public static IEnumerator SpecialAction_C3_L03_MGSOLVED()
		{
			yield return new WaitForSeconds(1f);
			Level.Instance.HideActiveZoom();
			yield return new WaitForSeconds(1f);

			// The keyhole lid fades while SecretDoor plays; the loop waits on the animation alone,
			// then 2 more seconds before LevelCompleted.
			PlayLA("SecretDoor", 0);
			FadeOutLI("KEYHOLELIDCLOSED", 0.2f);
			yield return null;
			while (Level.Instance.LAs["SecretDoor"].IsPlaying())
				yield return null;

			yield return new WaitForSeconds(2f);

			BlockUI(false);
			Level.Instance.LevelCompleted(true);
		}

		static IEnumerable Action_C3_L05_AXE_TREE()
		{
			BlockUI(true);
			Level.Instance.IncSaveBlockCnt();

			InvObj ioAxe = Level.Instance.Inv["AXE"];
			// The inventory axe's PCIs are disabled, and the scene sprite SI_AXE is shown for the
			// chopping animation.
			ioAxe.DisablePCIs();
			Transform aAxe = GameObject.Find("SI_AXE").transform;
			aAxe.GetComponent<SpriteRenderer>().enabled = true;
			Rotator rAxe = aAxe.GetComponent<Rotator>();
			yield return new WaitForSeconds(0.5f);
			int cnt = 3;
			FadeOutLI("TREECUTMASK", 2.5f);
			PlaySfx(SND.SFX_L25_USEAXE, false, 1, true);
			// Three swings: each rotates between 76 and 0 degrees in 0.2 seconds, pauses 0.1,
			// rotates back in 0.3, then pauses 0.2. That is about 0.8 seconds per swing and 2.4 in
			// all, just under the 2.5-second TREECUTMASK fade.
			while (cnt > 0) {
				rAxe.Rotate(76, 0, 0.2f, Rotator.RotMode.RM_EXP);
				while (rAxe.rotating)
					yield return null;
				yield return new WaitForSeconds(0.1f);
				rAxe.Rotate(0, 76, 0.3f, Rotator.RotMode.RM_SMOOTHSTEP);
				while (rAxe.rotating)
					yield return null;
				yield return new WaitForSeconds(0.2f);
				cnt--;
			}

			yield return new WaitForSeconds(0.3f);
			aAxe.gameObject.SetActive(false);

			RemoveIO("AXE", 0.5f);

			Mover mTree = Level.Instance.FindLI("TREE").GetComponent<Mover>();
			Rotator rTree = mTree.GetComponent<Rotator>();
			// The tree falls over 1 second, moving to (730, -563) and rotating to 52 degrees; only
			// the Mover is waited on, since both use the same duration.
			mTree.MoveTo(new Vector3(730f, -563f), 1, Mover.MoveMode.MM_EXP);
			rTree.RotateTo(52f, 1, Rotator.RotMode.RM_EXP);
			while (mTree.moving)
				yield return null;

			DeactivateLI("TREE", null);
			ActivateLI("FALLENTREE", null);
			DeactivateLD("TREE", null);

			// The level ends only if the CAIMAN hotspot is already gone; Action_C3_L05_MEAT_CAIMAN
			// makes the mirror check on TREE, so the level completes after whichever runs last.
			if (!Level.Instance.IsActiveLD("CAIMAN")) {
				yield return new WaitForSeconds(1.5f);
				Level.Instance.LevelCompleted(true);
			} else {
				Level.Instance.DecSaveBlockCnt();
				BlockUI(false);
			}
		}
		static IEnumerable Action_C3_L05_LADLE_CAULDRON()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);

			RemoveIO("LADLE", 0.5f);
			Mover mLadle = GameObject.Find("SI_LADLE").GetComponent<Mover>();
			// SI_LADLE needs a child renderer named SI_MEAT; without one, srMeat stays null and
			// the first access to it throws a NullReferenceException.
			SpriteRenderer[] srl = mLadle.GetComponentsInChildren<SpriteRenderer>();
			SpriteRenderer srMeat = null;
			for (int i = 0; i < srl.Length; i++) {
				if (srl[i].name == "SI_MEAT")
					srMeat = srl[i];
			}
			// All ladle renderers are shown and then the meat is hidden, so the ladle dips 111
			// units empty and rises with the meat visible.
			for (int i = 0; i < srl.Length; i++) {
				srl[i].enabled = true;
			}
			srMeat.enabled = false;

			yield return new WaitForSeconds(1f);
			mLadle.MoveBy(new Vector3(0, -111), 1f, Mover.MoveMode.MM_LINEAR);
			PlaySfx(SND.SFX_L25_USELADDLE, false, 1, true);
			while (mLadle.moving)
				yield return null;
			yield return new WaitForSeconds(0.3f);
			srMeat.enabled = true;
			mLadle.MoveBy(new Vector3(0, 111), 1f, Mover.MoveMode.MM_LINEAR);
			while (mLadle.moving)
				yield return null;

			yield return new WaitForSeconds(0.5f);
			foreach (SpriteRenderer sr in srl)
				sr.enabled = false;

			srMeat.enabled = false;

			// The new MEAT item starts where the meat sprite was shown, after all ladle sprites
			// are hidden.
			Vector3 tpos = srMeat.transform.position + new Vector3(0, 0);
			IOToFind iotfMeat = Level.Instance.InvTF["MEAT"];
			iotfMeat.gameObject.SetActive(true);
			Level.Instance.CreateIO(iotfMeat);
			iotfMeat.gameObject.SetActive(false);
			// Positions are recalculated right after CreateIO, before the new item's targetPos is
			// read below.
			Level.Instance.RecalcPositionsIO();

			InvObj ioMeat = Level.Instance.Inv["MEAT"];
			ioMeat.transform.localPosition = ioMeat.targetPos;
			ioMeat.faderBG.SetTransparent();
			ioMeat.APCI.transform.position = tpos;

			yield return null;

			ioMeat.APCI.transform.position = tpos;
			// The same pinning as for the resin bowl: the position is reapplied every frame until
			// phase reaches -1.
			while (ioMeat.phase > -1) {
				yield return null;
				ioMeat.APCI.transform.position = tpos;
			}
			Mover mover = ioMeat.APCI.gameObject.GetComponent<Mover>();
			NewIOGoHome(ioMeat);
			while (mover.moving)
				yield return null;

			DeactivateLD("CAULDRON", null);

			Level.Instance.DecSaveBlockCnt();
			BlockUI(false);
		}

		static IEnumerable Action_C3_L05_MEAT_CAIMAN()
		{
			BlockUI(true);
			Level.Instance.IncSaveBlockCnt();

			// The jaws open by disabling the closed sprite's renderer and activating the open
			// object; the reverse pair of calls closes them after the meat is removed.
			Level.Instance.FindLI("CAIMANJAWSCLOSED").sr.enabled = false;
			Level.Instance.FindLI("CAIMANJAWSOPEN").gameObject.SetActive(true);
			PlaySfx(SND.SFX_L25_CROCODILEGROWL, false, 1, true);
			yield return new WaitForSeconds(0.1f);
			InvObj ioMeat = Level.Instance.Inv["MEAT"];
			// The meat is placed at (557, -567) through GC.Instance and scaled to 0.4 of
			// CONSTS.SCALEONE.
			GC.Instance.SetAPCIPos2ALBG(ioMeat, new Vector3(557f, -567f));

			ioMeat.APCI.transform.localScale = CONSTS.SCALEONE * 0.4f;

			yield return new WaitForSeconds(0.4f);
			RemoveIO("MEAT", 0.5f);
			yield return new WaitForSeconds(0.7f);
			Level.Instance.FindLI("CAIMANJAWSCLOSED").sr.enabled = true;
			Level.Instance.FindLI("CAIMANJAWSOPEN").gameObject.SetActive(false);
			FadeOutLI("CAIMANJAWSCLOSED", 0.5f);

			// CAIMANUNDERWATER fades in quickly and fades out over 0.5 seconds; the loop waits for
			// that fade-out before the CAIMAN hotspot is removed.
			FadeInLI("CAIMANUNDERWATER", 0.1f);
			yield return new WaitForSeconds(1f);
			FadeOutLI("CAIMANUNDERWATER", 0.5f);
			while (Level.Instance.IsActiveLI("CAIMANUNDERWATER"))
				yield return null;

			DeactivateLD("CAIMAN", null);

			// Mirror of the axe action's check: the level completes only if the TREE hotspot is
			// already off.
			if (!Level.Instance.IsActiveLD("TREE")) {
				yield return new WaitForSeconds(1f);
				Level.Instance.LevelCompleted(true);
			} else {
				Level.Instance.DecSaveBlockCnt();
				BlockUI(false);
			}
		}

		public static IEnumerator SpecialAction_C3_L05_CAIMANAAA()
		{
			// The same jaw open and close as when feeding, held for 1 second, with no locks and no
			// inventory change.
			Level.Instance.FindLI("CAIMANJAWSCLOSED").sr.enabled = false;
			Level.Instance.FindLI("CAIMANJAWSOPEN").gameObject.SetActive(true);
			PlaySfx(SND.SFX_L25_CROCODILEGROWL, false, 1, true);
			yield return new WaitForSeconds(1);
			Level.Instance.FindLI("CAIMANJAWSCLOSED").sr.enabled = true;
			Level.Instance.FindLI("CAIMANJAWSOPEN").gameObject.SetActive(false);
		}

		static IEnumerable Action_C3_L06_BLOCKBLUE_BOARD()
		{
			BlockUI(true);
			Level.Instance.IncSaveBlockCnt();
			RemoveIO("BLOCKBLUE", 0.5f);
			FadeInLI("BLUEBLOCKINPLACE", 0.5f);
			PlaySfx(SND.SFX_L26_PLACEBLOCK, false, 1, true);
			while (Level.Instance.IsActiveIO("BLOCKBLUE") || !Level.Instance.IsActiveLI("BLUEBLOCKINPLACE"))
				yield return null;
			// Each block action tests the other's in-place item, so the BLOCKS zoom opens only
			// after the second block is placed, in either order.
			if (Level.Instance.IsActiveLI("BROWNBLOCKSINPLACE")) {
				Level.Instance.ActivateSP();
				DeactivateLD("BOARD", null);
				ActivateLD("ZBLOCKS", null);
				yield return new WaitForSeconds(0.5f);
				Level.Instance.ShowZoom("BLOCKS");
			}
			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		static IEnumerable Action_C3_L06_BLOCKBROWN_BOARD()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);
			RemoveIO("BLOCKBROWN", 0.5f);
			FadeInLI("BROWNBLOCKSINPLACE", 0.5f);
			PlaySfx(SND.SFX_L26_PLACEBLOCKS, false, 1, true);
			while (Level.Instance.IsActiveIO("BLOCKBROWN") || !Level.Instance.IsActiveLI("BROWNBLOCKSINPLACE"))
				yield return null;

			// Mirror of the blue-block check.
			if (Level.Instance.IsActiveLI("BLUEBLOCKINPLACE")) {
				Level.Instance.ActivateSP();
				DeactivateLD("BOARD", null);
				ActivateLD("ZBLOCKS", null);
				yield return new WaitForSeconds(0.5f);
				Level.Instance.ShowZoom("BLOCKS");
			}
			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}

		static IEnumerable Action_C3_L08_INGREDIENTS_POTIONTABLE()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);
			RemoveIO("INGREDIENTS", 0.5f);
			// The same name is used for the inventory item and the level item; both transitions
			// are awaited before the table hotspot switches to its zoom version.
			FadeInLI("INGREDIENTS", 0.5f);
			while (Level.Instance.IsActiveIO("INGREDIENTS") || !Level.Instance.IsActiveLI("INGREDIENTS"))
				yield return null;

			DeactivateLD("POTIONTABLE", null);
			ActivateLD("ZPOTIONTABLE", null);

			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
			// ShowZoom runs after the locks are released.
			Level.Instance.ShowZoom("POTIONTABLE");
		}

		public static IEnumerator SpecialAction_C3_L08_ITEMSCOLLECTED()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);
			yield return new WaitForSeconds(1f);

			// Runs CombineInvObjs as a nested coroutine on Level.Instance and waits for it,
			// merging the five coloured ingredients into INGREDIENTS before the POTIONTABLE
			// hotspot turns on.
			yield return Level.Instance.StartCoroutine(CombineInvObjs("INGREDIENTS", new string[] { "BLACKINGREDIENT", "BLUEINGREDIENT", "GREENINGREDIENT", "REDINGREDIENT", "YELLOWINGREDIENT" }));
			ActivateLD("POTIONTABLE", null);

			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
			// collectioninprogress is cleared last, after the locks are released.
			Level.Instance.collectioninprogress = false;
		}

		static IEnumerable Action_C3_L09_STICK_ZMEDIKIT()
		{
			// The stick is rejected while the nest is still on the tree: it is returned and a
			// thinking message is shown, with no locks taken.
			if (Level.Instance.IsActiveLI("NESTONTREE")) {
				AIOGoHome(0.2f);
				Level.Instance.ShowMsg("STICKTOOSOON", "Kate", MSGEXP.MSGE_THINK, "", 3);
			} else {
				BlockUI(true);
				Level.Instance.IncSaveBlockCnt();
				Zoom z = Level.Instance.Zooms["MEDIKIT"];
				RemoveIO("STICK", 0.5f);
				FadeInLI("STICKONMEDIKIT", 0.5f);
				// The stick appears twice: as STICKONMEDIKIT in the level and as STICK inside the
				// MEDIKIT zoom.
				z.ActivateLI("STICK");

				// Waits on the STICKONMEDIKIT fader directly, not on IsActiveLI.
				while (Level.Instance.IsActiveIO("STICK") || Level.Instance.FindLI("STICKONMEDIKIT").fader.fading)
					yield return null;
				// Replaces the STICKPLACE hotspot in the zoom with the BANDAGE and ALCOHOL
				// hotspots.
				z.DeactivateLD("STICKPLACE");
				z.ActivateLD("BANDAGE");
				z.ActivateLD("ALCOHOL");

				Level.Instance.DecSaveBlockCnt();
				BlockUI(false);
			}
		}

		static IEnumerable Action_C3_L09_STICK_NESTONTREE()
		{
			// SLEN is the distance from the SI_STICK origin to its tip along transform.up, so the
			// tip is position + up * 290.
			float SLEN = 290;
			BlockUI(true);
			Level.Instance.IncSaveBlockCnt();
			InvObj ioStick = Level.Instance.Inv["STICK"];
			ioStick.DisablePCIs();
			SpriteRenderer srStick = GameObject.Find("SI_STICK").GetComponent<SpriteRenderer>();
			srStick.enabled = true;
			Mover mStick = srStick.GetComponent<Mover>();
			Rotator rStick = srStick.GetComponent<Rotator>();
			GameObject goNest = Level.Instance.FindLI("NESTONTREE").gameObject;

			yield return null;
			mStick.MoveTo(new Vector3(313, -699), 0.5f);
			while (mStick.moving)
				yield return null;

			Vector3 sticktop = srStick.transform.position + srStick.transform.up * SLEN;
			// The offset from the stick tip to the nest is captured once, after the first
			// approach; from then on the nest is set to tip + SNdelta every frame, so it rides on
			// the tip through the push and the 3-second turn to -94.8 degrees.
			Vector3 SNdelta = goNest.transform.position - sticktop;

			mStick.MoveTo(new Vector3(295, -680), 0.5f, Mover.MoveMode.MM_SMOOTHSTEP);

			while (mStick.moving) {
				sticktop = srStick.transform.position + srStick.transform.up * SLEN;
				goNest.transform.position = sticktop + SNdelta;
				yield return null;
			}

			yield return new WaitForSeconds(0.5f);

			float dur = 3f;

			mStick.MoveTo(new Vector3(272, -678), dur, Mover.MoveMode.MM_SMOOTHSTEP);
			rStick.RotateTo(-94.8f, dur, Rotator.RotMode.RM_LINEAR);
			while (mStick.moving) {
				sticktop = srStick.transform.position + srStick.transform.up * SLEN;
				goNest.transform.position = sticktop + SNdelta;
				yield return null;
			}

			// The inventory APCI is placed at the stick's midpoint (up * 145) before the scene
			// sprite is hidden, so the returning item starts where the stick was shown.
			ioStick.APCI.transform.position = srStick.transform.position + srStick.transform.up * SLEN / 2;
			ioStick.EnablePCIs();
			srStick.enabled = false;

			ActivateLI("NESTONGROUND", null);
			DeactivateLI("NESTONTREE", null);
			DeactivateLD("NESTONTREE", null);
			ActivateLD("NESTONGROUND", null);

			ioStick.APCIGoHome(1f);
			// The 1.1-second wait covers the 1-second APCIGoHome.
			yield return new WaitForSeconds(1.1f);
			Level.Instance.DecSaveBlockCnt();
			BlockUI(false);
		}

		static IEnumerable Action_C3_L09_FLINT_NESTONGROUND()
		{
			BlockUI(true);
			Level.Instance.IncSaveBlockCnt();

			RemoveIO("FLINT", 0.1f);
			SpriteRenderer srFlint0 = GameObject.Find("SI_FLINT0").GetComponent<SpriteRenderer>();
			SpriteRenderer srFlint1 = GameObject.Find("SI_FLINT1").GetComponent<SpriteRenderer>();
			Mover mFlint0 = srFlint0.gameObject.GetComponent<Mover>();
			Fader fFlint0 = srFlint0.gameObject.GetComponent<Fader>();
			Fader fFlint1 = srFlint1.gameObject.GetComponent<Fader>();
			ParticleSystem psSparks = GameObject.Find("PS_Sparks").GetComponent<ParticleSystem>();

			// Both flint sprites fade in, but only SI_FLINT0 moves.
			fFlint0.FadeIn(0.1f);
			fFlint1.FadeIn(0.1f);

			Vector3 dpos = new Vector3(0, -100);

			yield return new WaitForSeconds(0.5f);
			int cnt = 3;
			// Three strikes: after a 0.5-second pause the flint drops 100 units in 0.2 seconds,
			// sparks and sound start 0.1 seconds in, and it then returns in 0.4 seconds. The last
			// PlaySfx argument is true only on the final strike, when cnt is 1.
			while (cnt > 0) {
				yield return new WaitForSeconds(0.5f);
				mFlint0.MoveBy(dpos, 0.2f, Mover.MoveMode.MM_EXP);
				yield return new WaitForSeconds(0.1f);
				psSparks.Play();
				PlaySfx(SND.SFX_L29_USEFLINTSTONES, false, 1, cnt == 1 ? true : false);
				while (mFlint0.moving)
					yield return null;
				yield return new WaitForSeconds(0.1f);
				mFlint0.MoveBy(-dpos, 0.4f, Mover.MoveMode.MM_INVCOS);
				while (mFlint0.moving)
					yield return null;
				cnt--;
			}

			fFlint0.FadeOut(0.2f);
			fFlint1.FadeOut(0.2f);

			// The Fire animation is left playing; Action_C3_L09_TORCH_NESTONGROUND accepts the
			// torch only while it plays.
			LocAnim laFire = Level.Instance.LAs["Fire"];
			laFire.Play(0, "Default");
			laFire.fader.FadeIn(0.8f);

			while (Level.Instance.IsActiveIO("FLINT"))
				yield return null;
			Level.Instance.DecSaveBlockCnt();
			BlockUI(false);
		}

		static IEnumerable Action_C3_L09_TORCH_NESTONGROUND()
		{
			// Without the fire, the torch is returned; neither branch changes the save-block
			// count.
			if (Level.Instance.LAs["Fire"].IsPlaying()) {
				BlockUI(true);

				InvObj ioTorch = Level.Instance.Inv["TORCH"];
				// The torch is placed at (502, -670) and tilted -99 degrees.
				GC.Instance.SetAPCIPos2ALBG(ioTorch, new Vector3(502f, -670));
				ioTorch.APCI.localEulerAngles = new Vector3(0f, 0f, -99f);

				yield return new WaitForSeconds(0.7f);
				PlaySfx(SND.SFX_L29_LITTORCH, false, 1, true);
				yield return new WaitForSeconds(1.5f);
				Level.Instance.LevelCompleted(true);
			} else {
				AIOGoHome(0.2f);
				yield return null;
			}
		}

		public static IEnumerator SpecialAction_C3_L10_ITEMSCOLLECTED()
		{
			BlockUI(true);
			// Zooms out and completes the level 1.5 seconds later, leaving the UI blocked.
			Level.Instance.ZoomOut();
			yield return new WaitForSeconds(1.5f);
			Level.Instance.LevelCompleted(true);
		}
	}
}
