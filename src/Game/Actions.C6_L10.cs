/*
 * Runs the ramp-building steps of chapter 6 level 10, where each step needs the one before it.
 * Nails need RAMP0 shown. The hammer needs NAILUP_0 shown and starts the DOLLY minigame's
 * hammering. GetTable moves the next table to the TABLE spot and stores its index in the
 * minigame's tableout. The dolly cart needs tableout to be zero or more. When a precondition
 * fails, the item goes back with AIOGoHome.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Game
{
	public static partial class Actions
	{
		// chapter 6 ...

		private static IEnumerable Action_C6_L10_NAILS_RAMPPLACE()
		{
			if(Level.Instance.IsActiveLI("RAMP0"))
			{
				Level.Instance.IncSaveBlockCnt();
				BlockUI(true);

				RemoveIO("NAILS",0.5f);

				// Fades in four nail images, NAILUP_0..3; the hammer step checks only NAILUP_0.
				for(int i=0; i<4; i++)
					FadeInLI("NAILUP_"+i,0.5f);

				PlaySfx(SND.SFX_L60_PLACENAILS);

				yield return new WaitForSeconds(0.8f);	

				BlockUI(false);
				Level.Instance.DecSaveBlockCnt();
			}
			else
				AIOGoHome();
		}

		private static IEnumerable Action_C6_L10_HAMMER_RAMPPLACE()
		{
			if(Level.Instance.IsActiveLI("NAILUP_0"))
			{
				Level.Instance.IncSaveBlockCnt();

				// deactivate
				DeactivateLD("VAN");
				DeactivateLD("RAMPPLACE");
				Level.Instance.Inv["HAMMER"].DisablePCIs();

				// Arms the hammer minigame: the tapper is shown with its full count, and the
				// hammer is placed at its first position and faded in.
				MG_L60_DOLLY mg = Level.Instance.FindMG("DOLLY") as MG_L60_DOLLY;
				mg.tapper.gameObject.SetActive(true);
				mg.tapper.TapsRemaining = mg.tapper.TapsRequired;
				mg.mHammer.gameObject.SetActive(true);
				mg.mHammer.transform.position = mg.tHammerPos[0].position;
				mg.fHammer.FadeIn();

				// simply return nothing to go home: all actions are responsible to deactivate themselves.
				yield return null;
			}
			else
				AIOGoHome();
		}


		private static IEnumerable Action_C6_L10_DOLLYCART_RAMPPLACE()
		{
			MG_L60_DOLLY mg = Level.Instance.FindMG("DOLLY") as MG_L60_DOLLY;
			if(mg.tableout<0)
				AIOGoHome();
			else
			{
				Level.Instance.IncSaveBlockCnt();
				BlockUI(true);

				Level.Instance.Inv["DOLLYCART"].DisablePCIs();
				// Places the cart image on the TABLE target, which is reactivated in place of
				// RAMPPLACE.
				Level.Instance.FindLI("DOLLYCART").transform.position = Level.Instance.FindLD("TABLE").transform.position;
				ActivateLI("DOLLYCART");
				DeactivateLD("RAMPPLACE");
				ActivateLD("TABLE");

				yield return new WaitForSeconds(0.1f);
				// Only the table with index 0 triggers the WAYUP line.
				if(mg.tableout==0)
					Level.Instance.ShowMsg("WAYUP","Mortimer",MSGEXP.MSGE_SAD);

				BlockUI(false);
			}

		}


		public static IEnumerable SpecialAction_C6_L10_GetTable()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);

			int nexttable = -1;
			// Takes the lowest-numbered TABLE0..2 image still active as the next table to move.
			for(int i=0; i<=2; i++)
				if(Level.Instance.IsActiveLI("TABLE"+i))
				{
					nexttable = i;
					break;
				}

			Mover m = Level.Instance.FindLI("TABLE"+nexttable).GetComponent<Mover>();
			m.MoveTo(Level.Instance.FindLD("TABLE").transform.position,2f,Mover.MoveMode.MM_SMOOTHSTEP,SAEB.SAEB_STOP);

			while(m.moving)
				yield return null;

			MG_L60_DOLLY mg = Level.Instance.FindMG("DOLLY") as MG_L60_DOLLY;
			// Storing the index is what allows Action_C6_L10_DOLLYCART_RAMPPLACE to proceed.
			mg.tableout = nexttable;

			DeactivateLD("VAN");
			ActivateLD("RAMPPLACE");
			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}





	}
}
