/*
 * Controls one mouse that CLT3 shows, hides and collects: Show fades and slides it in and enables
 * its collider, Hide reverses that, and Disable snaps it hidden at once. Collect works only while
 * CLT3 is active; it spawns a flying copy at this spot and hands both to CLT3, which disables this
 * mouse.
 */
using UnityEngine;

using Game;

public class CLT3_Mouse : MonoBehaviour {

	private const float SHOWDUR = 0.5f;

	public SpriteRenderer srImage;

	public Fader fader;

	public Mover mover;

	public Collider2D c2d;

	public CLT3 clt3;

	public CLT3_MouseFlying refclt3_mf;

	public void Collect () {
		if (clt3.active) {
			GC.Instance.SfxPlay(SND.SFX_GETMOUSE, false, 1f, true);
			CLT3_MouseFlying mf = Instantiate(refclt3_mf, transform.position, transform.rotation, transform.parent);
			GC.Instance.SetExtAlphaMPBOnSR(mf.srImage, GC.Instance.matExtAlpha);
			mf.Fly(transform, clt3);
			clt3.MouseCollected(this, mf);
		}
	}

	void Update () {
		
	}

	public void Show () {
		fader.FadeIn(SHOWDUR, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP);
		mover.Move(CONSTS.MOUSEHIDDENPOSCL, CONSTS.MOUSESHOWNPOS, SHOWDUR, Mover.MoveMode.MM_SMOOTHSTEP, SAEB.SAEB_STOP, 0f, true);
		c2d.enabled = true;
	}

	public void Hide () {
		// The fade-out takes half of SHOWDUR, with SHOWDUR/2 passed as its last argument, while
		// the slide takes the full SHOWDUR.
		fader.FadeOut(SHOWDUR/2, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, SHOWDUR/2);
		mover.Move(CONSTS.MOUSESHOWNPOS, CONSTS.MOUSEHIDDENPOSCL, SHOWDUR, Mover.MoveMode.MM_SMOOTHSTEP, SAEB.SAEB_STOP, 0f, true);
		c2d.enabled = false;
	}

	public void Disable () {
		srImage.transform.localPosition = CONSTS.MOUSEHIDDENPOSCL;
		c2d.enabled = false;
	}
}
