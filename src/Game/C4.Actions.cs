/*
 * Runs the item-use and event sequences for three chapter-four levels over Level.Instance, in the
 * same pattern: block the UI and saving, animate or fade, poll each frame until done, then switch
 * hotspots and either release the locks or complete the level. Several changes go to a Zoom looked
 * up in Level.Instance.Zooms.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	public static partial class Actions
	{
		static IEnumerable Action_C4_L01_KEY_GLOVECOMPARTMENT()
		{
			BlockUI(true);
			Level.Instance.IncSaveBlockCnt();

			RemoveIO("KEY", 0.5f);
			PlaySfx(SND.SFX_L31_USEKEY, false, 1.0f, true);
			yield return new WaitForSeconds(1);

			Zoom z = Level.Instance.Zooms["TRUCK"];
			// The TRUCK zoom is changed directly; the loop waits for the closed compartment to
			// fade out before its hotspot is removed.
			z.ActivatePCH("SCUBAMASK", 2);
			z.FadeOutLI("GLOVECOMPARTMENTCLOSED", 0.5f);
			while (z.IsActiveLI("GLOVECOMPARTMENTCLOSED"))
				yield return null;

			z.DeactivateLD("GLOVECOMPARTMENT");

			Level.Instance.DecSaveBlockCnt();
			BlockUI(false);
		}

		public static IEnumerator SpecialAction_C4_L01_TIMEUP()
		{
			BlockUI(true);
			Level.Instance.HideActiveZoom();
			yield return new WaitForSeconds(1);
			// Shows the FAILURE message and calls ActivateSP without completing the level.
			Level.Instance.ShowMsg("FAILURE", "Mortimer", MSGEXP.MSGE_DIVING, "", 4);
			Level.Instance.ActivateSP();
			BlockUI(false);
		}

		static IEnumerable Action_C4_L02_LEVER_DOOR(int l)
		{
			BlockUI(true);
			Level.Instance.IncSaveBlockCnt();

			// l selects the lever, and the same number names the inventory item, the zoom item and
			// the cover item; for example, l = 2 gives LEVER2 and LEVER2COVER.
			RemoveIO("LEVER" + l.ToString(), 0.5f);
			Zoom z = Level.Instance.Zooms["DOOR"];
			z.FadeInLI("LEVER" + l.ToString(), 0.5f);
			DeactivateLI("LEVER" + l.ToString() + "COVER",null);
			PlaySfx(SND.SFX_L32_PLACELEVER, false, 1, true);
			while (!z.IsActiveLI("LEVER" + l.ToString()) || Level.Instance.IsActiveIO("LEVER" + l.ToString()))
				yield return null;

			// The FindMG result is cast to MG_L32_DOOR, and its CheckForActivation decides whether
			// the DOOR hotspot goes and ActivateSP is called.
			if ((Level.Instance.FindMG("DOOR") as MG_L32_DOOR).CheckForActivation()) {
				z.DeactivateLD("DOOR");
				Level.Instance.ActivateSP();
			}

			Level.Instance.DecSaveBlockCnt();
			BlockUI(false);
		}

		public static IEnumerator SpecialAction_C4_L02_OPENDOOR()
		{
			yield return new WaitForSeconds(1);
			Level.Instance.HideActiveZoom();
			yield return new WaitForSeconds(1.2f);
			FadeOutLI("CLOSEDSHIPDOOR", 0.5f);
			PlaySfx(SND.SFX_L32_DOOROPENS, false, 1, true);
			while (Level.Instance.IsActiveLI("CLOSEDSHIPDOOR"))
				yield return null;
			yield return new WaitForSeconds(1);
			Level.Instance.LevelCompleted(true);
		}

		static IEnumerable Action_C4_L03_CABLE_VHFRADIO()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);

			RemoveIO("CABLE", 0.5f);
			FadeInLI("CABLEINPLACE", 0.5f);
			while (Level.Instance.IsActiveIO("CABLE") || !Level.Instance.IsActiveLI("CABLEINPLACE"))
				yield return null;

			// After the loop CABLEINPLACE is always active, so the test really depends on the
			// other three in-place items.
			if (Level.Instance.IsActiveLI("CABLEINPLACE") && Level.Instance.IsActiveLI("EARPHONESINPLACE") && Level.Instance.IsActiveLI("MICROPHONEINPLACE") && Level.Instance.IsActiveLI("SWITCHINPLACE")) {
				yield return new WaitForSeconds(1);
				Level.Instance.LevelCompleted(true);
			} else {
				Level.Instance.DecSaveBlockCnt();
				BlockUI(false);
			}
		}
	}
}
