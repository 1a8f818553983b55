/*
 * Scripted coroutines that play out the result of using one item on a scene spot in several
 * levels. Most follow one shape: raise the save-block counter and block the UI, start the item's
 * removal and a fade, poll each frame until both finish, then switch scene spots and undo the two
 * locks in reverse. The checks on scene state enforce an order between actions. At the hole, the
 * hammer comes first, then the metal plate, then the nails, then the hammer again. At the camel,
 * the blanket must come before the saddle. Some actions end the level instead of releasing the
 * locks.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
	
	public static partial class Actions
	{
		/// <summary>
		/// Picks one of three outcomes from scene state. While SHIPHOLE is active, the hammer
		/// swings three times and the hole fades out. Once METALPLATE is no longer active, which
		/// the nails action causes, the hammer strikes four spots, is removed, and the level
		/// completes. Otherwise the hammer is refused.
		/// </summary>
		static IEnumerable Action_C4_L10_HAMMER_HOLE()
		{
			// Each downswing takes 0.15 s. Each return takes 1.5 times as long, 0.225 s.
			float SWINGDUR=0.15f;

			if (Level.Instance.IsActiveLI("SHIPHOLE"))
			{
				BlockUI(true);
				Level.Instance.IncSaveBlockCnt();
				
				InvObj ioHammer=Level.Instance.Inv["HAMMER"];
				// Position is driven by the hammer's existing Mover, and rotation by a Rotator
				// added to the same object here.
				Mover mh=ioHammer.APCI.GetComponent<Mover>();
				Rotator r=ioHammer.APCI.gameObject.AddComponent<Rotator>() as Rotator;

				// Each downswing moves by (-35,-57) while turning from 0 to 35 degrees.
				Vector3 hpstart=new Vector3(970,-692);
				Vector3 hpend=new Vector3(935,-749);
				float hrstart=0;
				float hrend=35;

				// Reparenting with worldPositionStays false makes the coordinates below local to
				// ALBG.
				ioHammer.APCI.SetParent(Level.Instance.ALBG.gameObject.transform,false);
				ioHammer.APCI.localPosition=hpstart;
				r.SetRotation(hrstart);

				yield return new WaitForSeconds(1);

				PlaySfx(SND.SFX_L40_USEHAMMER);

				// Move and rotation run together. The wait loop continues until both report
				// finished.
				mh.MoveTo(hpend,SWINGDUR,Mover.MoveMode.MM_LINEAR);
				r.RotateTo(hrend,SWINGDUR,Rotator.RotMode.RM_LINEAR);
				while (mh.moving||r.rotating) yield return null;

				// The return uses MM_EXP, so the hammer eases back to its raised pose.
				mh.MoveTo(hpstart,SWINGDUR*1.5f,Mover.MoveMode.MM_EXP);
				r.RotateTo(hrstart,SWINGDUR*1.5f,Rotator.RotMode.RM_EXP);
				while (mh.moving||r.rotating) yield return null;
				// The fade lasts 5*0.15+0.2 = 0.95 s and runs over the next two swings. The
				// remaining steps up to the third impact take 0.2+0.15+0.225+0.2+0.15 = 0.925 s,
				// so the hole is nearly gone as the last blow lands.
				FadeOutLI("SHIPHOLE",5*SWINGDUR+0.2f);

				yield return new WaitForSeconds(0.2f);				
				mh.MoveTo(hpend,SWINGDUR,Mover.MoveMode.MM_LINEAR);
				r.RotateTo(hrend,SWINGDUR,Rotator.RotMode.RM_LINEAR);
				while (mh.moving||r.rotating) yield return null;
				
				mh.MoveTo(hpstart,SWINGDUR*1.5f,Mover.MoveMode.MM_EXP);
				r.RotateTo(hrstart,SWINGDUR*1.5f,Rotator.RotMode.RM_EXP);
				while (mh.moving||r.rotating) yield return null;

				yield return new WaitForSeconds(0.2f);
				mh.MoveTo(hpend,SWINGDUR,Mover.MoveMode.MM_LINEAR);
				r.RotateTo(hrend,SWINGDUR,Rotator.RotMode.RM_LINEAR);
				while (mh.moving||r.rotating) yield return null;
				
				mh.MoveTo(hpstart,SWINGDUR*1.5f,Mover.MoveMode.MM_EXP);
				r.RotateTo(hrstart,SWINGDUR*1.5f,Rotator.RotMode.RM_EXP);
				while (mh.moving||r.rotating) yield return null;

				// Puts the hammer icon back under its inventory object at APCIORG, then sends it
				// home.
				ioHammer.APCI.SetParent(ioHammer.gameObject.transform,false);
				ioHammer.APCI.localPosition=CONSTS.APCIORG;
				ioHammer.APCIGoHome(0.2f);
				
				// Released in the reverse order of the locks taken at the start of this branch.
				Level.Instance.DecSaveBlockCnt();
				BlockUI(false);
			}
			else if (!Level.Instance.IsActiveLI("METALPLATE"))
			{
				// This branch takes no save-block increment and never releases the UI. It ends in
				// LevelCompleted instead.
				BlockUI(true);
				InvObj ioHammer=Level.Instance.Inv["HAMMER"];
				Mover mh=ioHammer.APCI.GetComponent<Mover>();
				Rotator r=ioHammer.APCI.gameObject.AddComponent<Rotator>() as Rotator;
				ioHammer.APCI.SetParent(Level.Instance.ALBG.gameObject.transform,false);

				float hrstart=0;
				float hrend=35;

				// Same swing shape at four spots: (939,-667), (1118,-667), (939,-733) and
				// (1120,-736). Each start is reset with SetRotation before its blow.
				Vector3 hpstart=new Vector3(939,-667);
				Vector3 hpend=new Vector3(904,-724);
				ioHammer.APCI.localPosition=hpstart;
				r.SetRotation(hrstart);

				yield return new WaitForSeconds(0.5f);
				// Here the sound plays before the downswing. For the third blow, it plays after
				// impact instead.
				PlaySfx(SND.SFX_L40_USEHAMMERONCE);

				mh.MoveTo(hpend,SWINGDUR,Mover.MoveMode.MM_LINEAR);
				r.RotateTo(hrend,SWINGDUR,Rotator.RotMode.RM_LINEAR);
				while (mh.moving||r.rotating) yield return null;

				mh.MoveTo(hpstart,SWINGDUR*1.5f,Mover.MoveMode.MM_EXP);
				r.RotateTo(hrstart,SWINGDUR*1.5f,Rotator.RotMode.RM_EXP);
				while (mh.moving||r.rotating) yield return null;

				hpstart=new Vector3(1118,-667);
				hpend=new Vector3(1083,-724);
				ioHammer.APCI.localPosition=hpstart;
				r.SetRotation(hrstart);

				yield return new WaitForSeconds(0.5f);
				PlaySfx(SND.SFX_L40_USEHAMMERONCE);

				mh.MoveTo(hpend,SWINGDUR,Mover.MoveMode.MM_LINEAR);
				r.RotateTo(hrend,SWINGDUR,Rotator.RotMode.RM_LINEAR);
				while (mh.moving||r.rotating) yield return null;

				mh.MoveTo(hpstart,SWINGDUR*1.5f,Mover.MoveMode.MM_EXP);
				r.RotateTo(hrstart,SWINGDUR*1.5f,Rotator.RotMode.RM_EXP);
				while (mh.moving||r.rotating) yield return null;

				hpstart=new Vector3(939,-733);
				hpend=new Vector3(904,-790);
				ioHammer.APCI.localPosition=hpstart;
				r.SetRotation(hrstart);

				yield return new WaitForSeconds(0.5f);
				
				mh.MoveTo(hpend,SWINGDUR,Mover.MoveMode.MM_LINEAR);
				r.RotateTo(hrend,SWINGDUR,Rotator.RotMode.RM_LINEAR);
				while (mh.moving||r.rotating) yield return null;

				// Played only once this downswing has finished, unlike the other three blows.
				PlaySfx(SND.SFX_L40_USEHAMMERONCE);

				mh.MoveTo(hpstart,SWINGDUR*1.5f,Mover.MoveMode.MM_EXP);
				r.RotateTo(hrstart,SWINGDUR*1.5f,Rotator.RotMode.RM_EXP);
				while (mh.moving||r.rotating) yield return null;		
				
				hpstart=new Vector3(1120,-736);
				hpend=new Vector3(1085,-793);
				ioHammer.APCI.localPosition=hpstart;
				r.SetRotation(hrstart);

				yield return new WaitForSeconds(0.5f);
				
				PlaySfx(SND.SFX_L40_USEHAMMERONCE);
				mh.MoveTo(hpend,SWINGDUR,Mover.MoveMode.MM_LINEAR);
				r.RotateTo(hrend,SWINGDUR,Rotator.RotMode.RM_LINEAR);
				while (mh.moving||r.rotating) yield return null;

				mh.MoveTo(hpstart,SWINGDUR*1.5f,Mover.MoveMode.MM_EXP);
				r.RotateTo(hrstart,SWINGDUR*1.5f,Rotator.RotMode.RM_EXP);
				while (mh.moving||r.rotating) yield return null;
				
				// The icon returns to its inventory object before the hammer is removed over 0.5
				// s.
				ioHammer.APCI.SetParent(ioHammer.gameObject.transform,false);
				ioHammer.APCI.localPosition=CONSTS.APCIORG;
				RemoveIO("HAMMER",0.5f);

				// The 1.5 s wait outlasts the 0.5 s removal before the level ends.
				yield return new WaitForSeconds(1.5f);
				Level.Instance.LevelCompleted();
			}				
			else
			{
				// Reached when SHIPHOLE is gone but METALPLATE is still active, meaning the plate
				// is not yet nailed. The hammer goes back to inventory.
				PlaySfx(SND.SFX_WRONGUSE);
				AIOGoHome(0.2f);
			}
		}
		
		/// <summary>
		/// Refused with a message while SHIPHOLE is still active, so the hole must be hammered
		/// first. Otherwise the plate item is removed and HAMMEREDHOLE fades out.
		/// </summary>
		static IEnumerable Action_C4_L10_METALPLATE_HOLE()
		{
			if (Level.Instance.IsActiveLI("SHIPHOLE"))
			{
				AIOGoHome(0.2f);
				Level.Instance.ShowMsg("ROUGHHOLE","Mortimer",MSGEXP.MSGE_SAD);
				yield break;
			}
			
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);
			RemoveIO("METALPLATE",0.5f);
			FadeOutLI("HAMMEREDHOLE",0.5f);			
			PlaySfx(SND.SFX_L40_USEMETALPLATE);
			while (Level.Instance.IsActiveIO("METALPLATE")||Level.Instance.IsActiveLI("HAMMEREDHOLE")) yield return null;
			Level.Instance.DecSaveBlockCnt();
			BlockUI(false);
		}
		
		/// <summary>
		/// Accepted only once both hole layers are gone. Fading out METALPLATE here is what unlocks
		/// the hammer's second branch.
		/// </summary>
		static IEnumerable Action_C4_L10_NAILS_HOLE()
		{
			if (Level.Instance.IsActiveLI("SHIPHOLE")||Level.Instance.IsActiveLI("HAMMEREDHOLE"))
			{
				AIOGoHome(0.2f);
				yield break;
			}
			
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);
			RemoveIO("NAILS",0.5f);
			FadeOutLI("METALPLATE",0.5f);			
			while (Level.Instance.IsActiveIO("NAILS")||Level.Instance.IsActiveLI("METALPLATE")) yield return null;
			Level.Instance.DecSaveBlockCnt();
			BlockUI(false);
		}
		
		
		/// <summary>
		/// Returns IEnumerator, not IEnumerable like the item actions, and is public. It waits 0.5
		/// s, removes both paintings, and fades in the minigame background. It then hides LBG and
		/// starts the differences minigame.
		/// </summary>
		public static IEnumerator SpecialAction_C5_L01_ITEMSCOLLECTED()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);
			yield return new WaitForSeconds(0.5f);
			RemoveIO("PAINTING0",0.5f);
			RemoveIO("PAINTING1",0.5f);
			// The cast throws InvalidCastException if FindSI returns anything other than a
			// Montage.
			Fader f=((Montage)Level.Instance.FindSI("MGL41_BG")).GetComponent<Fader>();
			f.FadeIn(0.6f,Fader.FadeMode.FM_LINEAR);
			while (Level.Instance.IsActiveIO("PAINTING0")||f.fading) yield return null;
			// GameObject.Find only finds active objects. If LBG is already inactive, it returns
			// null and this line throws.
			GameObject.Find("LBG").SetActive(false);
			((MG_L41_DIFFERENCES)Level.Instance.FindMG("DIFFERENCES")).ActivateMG(); 	
			Level.Instance.ActivateSP();
			Level.Instance.DecSaveBlockCnt();
			BlockUI(false);
		}
		
		/// <summary>
		/// Places the tank in the BALLOONBASKET zoom, then swaps its spot FUELTANKPLACE for
		/// PIPESPLACE. This makes the pipes usable only after the tank.
		/// </summary>
		static IEnumerable Action_C5_L02_FUELTANK_FUELTANKPLACE()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);
			RemoveIO("FUELTANK",0.5f);
			Zoom z=Level.Instance.Zooms["BALLOONBASKET"];
			// The tank layer's Fader is captured before the fade starts so the loop below can poll
			// it.
			Fader f=z.FindLI("FUELTANK").fader;
			PlaySfx(SND.SFX_L42_PLACETANK);			
			z.FadeInLI("FUELTANK",0.5f);
			while (Level.Instance.IsActiveIO("FUELTANK")||f.fading) yield return null;
			z.DeactivateLD("FUELTANKPLACE");
			z.ActivateLD("PIPESPLACE");
			Level.Instance.DecSaveBlockCnt();
			BlockUI(false);
		}
		
		static IEnumerable Action_C5_L02_PIPES_PIPESPLACE()
		{
			// Checks that inventory holds PIPES0 through PIPES3, stopping at the first missing
			// one. For example, holding PIPES0, PIPES1 and PIPES3 fails at no=2, and the item is
			// refused with NEEDMOREPIPES.
			bool haveall=true;

			for (int no=0;no<4;++no)
			{
				if (!Level.Instance.Inv.ContainsKey("PIPES"+no.ToString()))
				{
					haveall=false;
					break;
				}
			}

			if (haveall)
			{
				Level.Instance.IncSaveBlockCnt();
				BlockUI(true);
				for (int no=0;no<4;++no)
				{
					RemoveIO("PIPES"+no.ToString(),0.5f);
				}
				((MG_L42_PIPES)Level.Instance.FindMG("PIPES")).Activate();	
				Level.Instance.ActivateSP();
				PlaySfx(SND.SFX_L42_PLACEPIPES);
				while (Level.Instance.IsActiveIO("PIPES0")) yield return null;
				yield return new WaitForSeconds(0.1f);
				Level.Instance.Zooms["BALLOONBASKET"].DeactivateLD("PIPESPLACE");
				Level.Instance.DecSaveBlockCnt();
				BlockUI(false);
			}
			else
			{
				AIOGoHome(0.2f);
				Level.Instance.ShowMsg("NEEDMOREPIPES","Mortimer",MSGEXP.MSGE_SAD);				
			}
		}
		
		/// <summary>
		/// Camel, fox, horse and lion placements share this shape. The check after each placement
		/// sees all four masks gone only for the last figure placed, and only that call opens the
		/// mechanism door.
		/// </summary>
		static IEnumerable Action_C5_L04_CAMEL_CAMELHEADPLACE()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);
			RemoveIO("CAMEL",0.5f);
			FadeOutLI("CAMELHEADMASK",0.5f);			
			GC.Instance.SfxPlay(SND.SFX_L44_MG_USEFIGURESONHOLES);
			while (Level.Instance.IsActiveIO("CAMEL")||Level.Instance.IsActiveLI("CAMELHEADMASK")) yield return null;
			
			DeactivateLD("CAMELHEADPLACE");
			
			if (!Level.Instance.IsActiveLI("CAMELHEADMASK")&&!Level.Instance.IsActiveLI("FOXHEADMASK")&&
			!Level.Instance.IsActiveLI("HORSEHEADMASK")&&!Level.Instance.IsActiveLI("LIONHEADMASK"))
			{
				// Yielding the Coroutine returned by StartCoroutine makes this action wait for the
				// door to open before releasing the locks.
				yield return Level.Instance.StartCoroutine(SpecialAction_C5_L04_OpenMechanismDoor());
			}

			Level.Instance.DecSaveBlockCnt();
			BlockUI(false);
		}
		
		static IEnumerable Action_C5_L04_FOX_FOXHEADPLACE()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);
			RemoveIO("FOX",0.5f);
			FadeOutLI("FOXHEADMASK",0.5f);			
			GC.Instance.SfxPlay(SND.SFX_L44_MG_USEFIGURESONHOLES);
			while (Level.Instance.IsActiveIO("FOX")||Level.Instance.IsActiveLI("FOXHEADMASK")) yield return null;
			
			DeactivateLD("FOXHEADPLACE");
			
			if (!Level.Instance.IsActiveLI("CAMELHEADMASK")&&!Level.Instance.IsActiveLI("FOXHEADMASK")&&
			!Level.Instance.IsActiveLI("HORSEHEADMASK")&&!Level.Instance.IsActiveLI("LIONHEADMASK"))
			{
				yield return Level.Instance.StartCoroutine(SpecialAction_C5_L04_OpenMechanismDoor());
			}

			Level.Instance.DecSaveBlockCnt();
			BlockUI(false);
		}
		
		static IEnumerable Action_C5_L04_HORSE_HORSEHEADPLACE()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);
			RemoveIO("HORSE",0.5f);
			FadeOutLI("HORSEHEADMASK",0.5f);			
			GC.Instance.SfxPlay(SND.SFX_L44_MG_USEFIGURESONHOLES);
			while (Level.Instance.IsActiveIO("HORSE")||Level.Instance.IsActiveLI("HORSEHEADMASK")) yield return null;
			
			DeactivateLD("HORSEHEADPLACE");
			
			if (!Level.Instance.IsActiveLI("CAMELHEADMASK")&&!Level.Instance.IsActiveLI("FOXHEADMASK")&&
			!Level.Instance.IsActiveLI("HORSEHEADMASK")&&!Level.Instance.IsActiveLI("LIONHEADMASK"))
			{
				yield return Level.Instance.StartCoroutine(SpecialAction_C5_L04_OpenMechanismDoor());
			}

			Level.Instance.DecSaveBlockCnt();
			BlockUI(false);
		}

		/// <summary>
		/// Same as the other figures, except that after the door opens it also resets the ROTATORS
		/// minigame with -1.
		/// </summary>
		static IEnumerable Action_C5_L04_LION_LIONHEADPLACE()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);
			RemoveIO("LION",0.5f);
			FadeOutLI("LIONHEADMASK",0.5f);			
			GC.Instance.SfxPlay(SND.SFX_L44_MG_USEFIGURESONHOLES);
			while (Level.Instance.IsActiveIO("LION")||Level.Instance.IsActiveLI("LIONHEADMASK")) yield return null;
			
			DeactivateLD("LIONHEADPLACE");
			
			if (!Level.Instance.IsActiveLI("CAMELHEADMASK")&&!Level.Instance.IsActiveLI("FOXHEADMASK")&&
			!Level.Instance.IsActiveLI("HORSEHEADMASK")&&!Level.Instance.IsActiveLI("LIONHEADMASK"))
			{
				 yield return Level.Instance.StartCoroutine(SpecialAction_C5_L04_OpenMechanismDoor());
				 ((MG_L44_ROTATORS)Level.Instance.FindMG("ROTATORS")).ResetMG(-1);
			}
			Level.Instance.DecSaveBlockCnt();
			BlockUI(false);
		}
		
		/// <summary>
		/// Waits 1 s, then slides the door to the absolute position (807,101) over 1.5 s. After
		/// that it activates ZDOORMECHANISM and hides the door layer.
		/// </summary>
		static IEnumerator SpecialAction_C5_L04_OpenMechanismDoor()
		{
			yield return new WaitForSeconds(1f);
			Mover m=Level.Instance.FindLI("MECHANISMDOOR").GetComponent<Mover>();
			m.MoveTo(new Vector3(807,101),1.5f,Mover.MoveMode.MM_SMOOTHSTEP);
			GC.Instance.SfxPlay(SND.SFX_L44_DOOROPENS);
			while (m.moving) yield return null;
				
			Level.Instance.ActivateSP();
			ActivateLD("ZDOORMECHANISM");			
			DeactivateLI("MECHANISMDOOR");
		}
		
		/// <summary>
		/// MoveBy is relative, so each call shifts the door another 144 units to the right. Two
		/// calls would move it 288 units.
		/// </summary>
		public static IEnumerator SpecialAction_C5_L04_OpenTempleDoor()
		{
			Mover m=Level.Instance.FindLI("TEMPLEDOOR").GetComponent<Mover>();
			m.MoveBy(new Vector3(144,0),1f,Mover.MoveMode.MM_SMOOTHSTEP);
			GC.Instance.SfxPlay(SND.SFX_L44_DOOROPENS);
			while (m.moving) yield return null;
		}
		
		
		/// <summary>
		/// The blanket has no precondition. It fades out CAMELBLANKET, which the saddle action
		/// checks.
		/// </summary>
		static IEnumerable Action_C5_L06_BLANKET_CAMEL()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);
			RemoveIO("BLANKET",0.5f);
			FadeOutLI("CAMELBLANKET",0.5f);			
			PlaySfx(SND.SFX_L46_MG_USEBLANKET);
			while (Level.Instance.IsActiveIO("BLANKET")||Level.Instance.IsActiveLI("CAMELBLANKET")) yield return null;
			Level.Instance.DecSaveBlockCnt();
			BlockUI(false);
		}
		
		/// <summary>
		/// The saddle is refused while CAMELBLANKET is still active. Once saddled, the CAMEL spot
		/// is deactivated so nothing more can be used on it.
		/// </summary>
		static IEnumerable Action_C5_L06_SADDLE_CAMEL()
		{
			if (Level.Instance.IsActiveLI("CAMELBLANKET"))
			{
				AIOGoHome(0.2f);
				Level.Instance.ShowMsg("BLANKETFIRST","Kate",MSGEXP.MSGE_THINK);
				yield break;
			}

			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);
			RemoveIO("SADDLE",0.5f);
			FadeOutLI("CAMELSADDLE",0.5f);			
			PlaySfx(SND.SFX_L46_MG_USESADDLE);
			while (Level.Instance.IsActiveIO("SADDLE")||Level.Instance.IsActiveLI("CAMELSADDLE")) yield return null;
			DeactivateLD("CAMEL");
			Level.Instance.DecSaveBlockCnt();
			BlockUI(false);
		}
	
		/// <summary>
		/// Takes no save-block increment and never releases the UI. After zooming out it waits 1.5
		/// s, then completes the level.
		/// </summary>
		public static IEnumerator SpecialAction_C5_L06_ITEMSCOLLECTED()
		{
			BlockUI(true);
			Level.Instance.ZoomOut();
			yield return new WaitForSeconds(1.5f);
			Level.Instance.LevelCompleted();
		}

		/// <summary>
		/// Turns EMPTYBOWL into FULLBOWL. The empty bowl icon is placed 50 units below the WATER
		/// spot and waits there 0.8 s. A FULLBOWL inventory object is then created from its
		/// template, and the new icon is held at the same place until its phase drops to -1.
		/// Finally it is sent home.
		/// </summary>
		static IEnumerable Action_C5_L08_EMPTYBOWL_WATER()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);			
			InvObj ioBowl=Level.Instance.Inv["EMPTYBOWL"];
			Vector3 tpos=Level.Instance.FindLD("WATER").transform.position+new Vector3(0,-50);
			
			ioBowl.APCI.position=tpos;
			PlaySfx(SND.SFX_L48_USEEMPTYBOWL);
			yield return new WaitForSeconds(0.8f);
			
			IOToFind iotfFullBowl=Level.Instance.InvTF["FULLBOWL"];
			// The template is active only for the CreateIO call and is hidden again right after.
			iotfFullBowl.gameObject.SetActive(true);
			Level.Instance.CreateIO(iotfFullBowl);
			iotfFullBowl.gameObject.SetActive(false);
			// The 0.01 s removal makes the empty bowl vanish almost at once, as the full one
			// appears in its place.
			RemoveIO("EMPTYBOWL",0.01f);
			
			InvObj ioWater=Level.Instance.Inv["FULLBOWL"];
			// The new inventory object is snapped to its slot instead of sliding there.
			ioWater.transform.localPosition=ioWater.targetPos;

			ioWater.faderBG.SetTransparent();
			ioWater.APCI.transform.position=tpos;
			// The icon position is applied again after this frame and on every frame while phase
			// is above -1, keeping the new bowl over the water.
			yield return null;
			ioWater.APCI.transform.position=tpos;
			while (ioWater.phase>-1) 
			{
				yield return null;
				ioWater.APCI.transform.position=tpos;
			}
			// The Mover is fetched before NewIOGoHome so the loop can wait for the trip home to
			// end.
			Mover mover=ioWater.APCI.gameObject.GetComponent<Mover>();
			NewIOGoHome(ioWater);
			
			while (mover.moving) yield return null;
			// Deactivating WATER stops the spot from being used again.
			DeactivateLD("WATER");
			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}
		
		/// <summary>
		/// Empties the full bowl into the bucket in the WINDOW zoom, then removes the bucket spot
		/// and the sand-bucket layer. If all three bricks items are present, active and still, the
		/// masonry minigame starts.
		/// </summary>
		static IEnumerable Action_C5_L08_FULLBOWL_BUCKET()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);
			RemoveIO("FULLBOWL",0.5f);
			Zoom z=Level.Instance.Zooms["WINDOW"];
			z.FadeOutLI("SANDBUCKET",0.5f);
			
			PlaySfx(SND.SFX_L48_USEFULLBOWL);
			
			while (Level.Instance.IsActiveIO("FULLBOWL")||z.IsActiveLI("SANDBUCKET")) yield return null;
			
			z.DeactivateLD("BUCKET");
			DeactivateLI("BUCKETWITHSAND");
			
			if (Level.Instance.CheckIOsPresentActiveAndStill(new string[3]{"BRICKS0","BRICKS1","BRICKS2"}))
			{
				// Started without yielding, so the locks below are released while the minigame's
				// Activate is still running.
				Level.Instance.StartCoroutine(((MG_L48_MASONRY)Level.Instance.FindMG("MASONRY")).Activate());
			}
			Level.Instance.DecSaveBlockCnt();
			BlockUI(false);
		}
		
	
		/// <summary>
		/// The level completes here only if WINDOWCOVER_3 is already inactive, after a 0.9 s pause.
		/// Otherwise the locks are released. That branch keeps the save-block increment and the UI
		/// block.
		/// </summary>
		static IEnumerable Action_C5_L08_PLANKS_DOORFRAME()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);
			RemoveIO("PLANKS",0.5f);
			FadeOutLI("DOORMASK",0.5f);			
			PlaySfx(SND.SFX_L48_USEPLANKS);
			while (Level.Instance.IsActiveIO("PLANKS")||Level.Instance.IsActiveLI("DOORMASK")) yield return null;
			DeactivateLD("DOORFRAME");
			
			if (!Level.Instance.IsActiveLI("WINDOWCOVER_3"))
			{	
				yield return new WaitForSeconds(0.9f);
				Level.Instance.LevelCompleted();
			}
			else
			{
				Level.Instance.DecSaveBlockCnt();
				BlockUI(false);			
			}
		}
		
		/// <summary>
		/// Same sequence as the bowl action, turning EMPTYMUG into MUGFULL at the WATER spot.
		/// </summary>
		static IEnumerable Action_C5_L09_EMPTYMUG_WATER()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);			
			InvObj ioKettle=Level.Instance.Inv["EMPTYMUG"];
			Vector3 tpos=Level.Instance.FindLD("WATER").transform.position+new Vector3(0,-50);
			
			ioKettle.APCI.position=tpos;
			PlaySfx(SND.SFX_L49_MG_USEEMPTYMUG);
			yield return new WaitForSeconds(0.8f);
			
			IOToFind iotfMugFull=Level.Instance.InvTF["MUGFULL"];
			iotfMugFull.gameObject.SetActive(true);
			Level.Instance.CreateIO(iotfMugFull);
			iotfMugFull.gameObject.SetActive(false);
			RemoveIO("EMPTYMUG",0.01f);
			
			InvObj ioWater=Level.Instance.Inv["MUGFULL"];
			ioWater.transform.localPosition=ioWater.targetPos;

			ioWater.faderBG.SetTransparent();
			ioWater.APCI.transform.position=tpos;
			yield return null;
			ioWater.APCI.transform.position=tpos;
			while (ioWater.phase>-1) 
			{
				yield return null;
				ioWater.APCI.transform.position=tpos;
			}
			Mover mover=ioWater.APCI.gameObject.GetComponent<Mover>();
			NewIOGoHome(ioWater);
			
			while (mover.moving) yield return null;
			DeactivateLD("WATER");
			BlockUI(false);
			Level.Instance.DecSaveBlockCnt();
		}
		
		/// <summary>
		/// An empty mug on the flame is refused. The message shows one frame after the item starts
		/// home.
		/// </summary>
		static IEnumerable Action_C5_L09_EMPTYMUG_FLAME()
		{			
			AIOGoHome(0.2f);
			yield return null;
			Level.Instance.ShowMsg("NOWATER","Kate",MSGEXP.MSGE_THINK);
		}
		
		/// <summary>
		/// Puts the filled mug on the flame and plays BoilingWater for 3 s, then fades it out over
		/// 0.8 s. It then disables both animations and swaps the FLAME spot for MUG, which is where
		/// the chopped leaves go.
		/// </summary>
		static IEnumerable Action_C5_L09_MUGFULL_FLAME()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);			
			RemoveIO("MUGFULL",0.1f);
			Zoom z=Level.Instance.Zooms["TEAPARTY"];
			z.ActivateLI("MUG");
			z.ActivateLI("MUGWATER");
			ActivateLI("MUG");

			while (Level.Instance.IsActiveIO("MUGFULL")) yield return null;
			yield return new WaitForSeconds(1.5f);
			
			// LAs is looked up by name. A missing "BoilingWater" entry throws
			// KeyNotFoundException.
			LocAnim laBoilingWater=z.LAs["BoilingWater"];
			laBoilingWater.Play(0.8f,"Default");
			yield return new WaitForSeconds(3);
			
			Fader fla=laBoilingWater.fader;
			fla.FadeOut(0.8f,Fader.FadeMode.FM_LINEAR);
			while (fla.fading) yield return null;
			
			laBoilingWater.Disable();
			z.LAs["Flame"].Disable();
			z.DeactivateLD("FLAME");
			z.ActivateLD("MUG");
			Level.Instance.DecSaveBlockCnt();
			BlockUI(false);
		}


		
		/// <summary>
		/// Whole tea leaves are refused on the mug. The leaves action on the board is the other use
		/// for them.
		/// </summary>
		static IEnumerable Action_C5_L09_TEALEAVES_MUG()
		{			
			AIOGoHome(0.2f);
			yield return null;
			Level.Instance.ShowMsg("WHOLELEAVES","Kate",MSGEXP.MSGE_THINK);
		}
		
		/// <summary>
		/// The mug with leaves shows for 1 s, then crossfades into MUGTEA. The 0.6 s wait covers
		/// the 0.5 s fade-in. The MUG spot is then replaced by MUGDONE.
		/// </summary>
		static IEnumerable Action_C5_L09_CHOPPEDLEAVES_MUG()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);			
			RemoveIO("CHOPPEDLEAVES",0.3f);
			
			Zoom z=Level.Instance.Zooms["TEAPARTY"];
			z.FadeInLI("MUGWITHLEAVES",0.3f);
			PlaySfx(SND.SFX_L49_MG_USECHOPPEDLEAVES);
			
			while (Level.Instance.IsActiveIO("CHOPPEDLEAVES")) yield return null;
			yield return new WaitForSeconds(1);
			
			z.FadeOutLI("MUGWITHLEAVES",0.3f);
			z.FadeInLI("MUGTEA",0.5f);
			// Waits for the 0.5 s MUGTEA fade-in to finish before the spots are swapped.
			yield return new WaitForSeconds(0.6f);

			z.DeactivateLI("MUGWATER");
			z.DeactivateLD("MUG");
			z.ActivateLD("MUGDONE");
			Level.Instance.DecSaveBlockCnt();
			BlockUI(false);
		}
		
		/// <summary>
		/// Fades in the teapot, its shadow and the cups, then replaces TEASETPLACE with
		/// STRAINERPLACE, the next step.
		/// </summary>
		static IEnumerable Action_C5_L09_TEASET_TEASETPLACE()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);			
			RemoveIO("TEASET",0.1f);
			
			Zoom z=Level.Instance.Zooms["TEAPARTY"];
			z.FadeInLI("TEAPOT",0.1f);
			z.FadeInLI("TEAPOTSHADOW",0.1f);
			z.FadeInLI("CUPS",0.1f);
			ActivateLI("TEASET");
			PlaySfx(SND.SFX_L49_MG_USETEASET);
			
			while (Level.Instance.IsActiveIO("TEASET")) yield return null;

			z.DeactivateLD("TEASETPLACE");
			z.ActivateLD("STRAINERPLACE");
			Level.Instance.DecSaveBlockCnt();
			BlockUI(false);
		}
		
		/// <summary>
		/// Shows the leaves on the board in the TEAPARTY zoom and in the main scene. No spot is
		/// deactivated here.
		/// </summary>
		static IEnumerable Action_C5_L09_TEALEAVES_BOARD()
		{
			Level.Instance.IncSaveBlockCnt();
			BlockUI(true);			
			RemoveIO("TEALEAVES",0.1f);
			
			Zoom z=Level.Instance.Zooms["TEAPARTY"];
			z.FadeInLI("TEALEAVES_0",0.1f);
			ActivateLI("LEAVES");
			
			while (Level.Instance.IsActiveIO("TEALEAVES")) yield return null;
			Level.Instance.DecSaveBlockCnt();
			BlockUI(false);
		}		
	}
}
