/*
 * Switches the frame's UI pieces on and off for each game mode: each Prep method sets the hint and
 * skip buttons, HG on Game.GC.Instance, the inventory panel, mouse hole, meter and overlay
 * objects. PrepForCLT3 also chooses endpoints for the mouse-meter mask by orientation, and
 * CLT3_UpdateMouseMaskPos then slides the mask between them, so PrepForCLT3 must run first.
 */
using System;
using UnityEngine;

public class MainFrame : MonoBehaviour
{
	public enum MFORIENTATION
	{
		MFO_HORIZONTAL,
		MFO_VERTICAL
	}

	public MFORIENTATION mfo;

	public GameObject goBG;
	public HintButton BtnHint;
	public SkipPuzzleButton BtnSkipPuzzle;
	public MenuButton BtnMenu;

	public SpriteRenderer srMouse;
	public Transform AIOTF;
	public Transform AIO;
	public Transform AHourglass;
	public Transform ACLOTF;
	public Transform tMouseMeterMask;
	public GameObject goInvPanel;
	public GameObject goMouseHole;
	public GameObject goMouseMeter;
	public GameObject goVerlauf;
	public GameObject goBlack;

	/// <summary>
	/// Horizontal layout: only x changes, from -662 to 477.
	/// </summary>
	private Vector3 MMMH_Start = new Vector3 (-662.0f, 217.0f);
	private Vector3 MMMH_End = new Vector3 (477.0f, 217.0f);

	/// <summary>
	/// Vertical layout: only y changes, from -1145 to -167.
	/// </summary>
	private Vector3 MMMV_Start = new Vector3 (20.0f, -1145.0f);
	private Vector3 MMMV_End = new Vector3 (20.0f, -167.0f);

	/// <summary>
	/// Set from one pair above by PrepForCLT3; until then both are zero and the mask sits at the
	/// origin.
	/// </summary>
	private Vector3 MMM_Start = Vector3.zero;
	private Vector3 MMM_End = Vector3.zero;

	void Awake ()
	{
	}

	public void Enable ()
	{
		goBG.SetActive (true);
	}

	public void Disable ()
	{
		goBG.SetActive (false);
	}

	public void PrepForLevel ()
	{
		BtnHint.gameObject.SetActive (true);
		BtnSkipPuzzle.gameObject.SetActive (false);
		Game.GC.Instance.HG.Disable ();
		goInvPanel.SetActive (true);
		goMouseHole.SetActive (true);
		goMouseMeter.SetActive (false);
		goVerlauf.SetActive (true);
		goBlack.SetActive (true);
	}

	public void PrepForCLT1 ()
	{
		BtnHint.gameObject.SetActive (false);
		BtnSkipPuzzle.gameObject.SetActive (false);
		Game.GC.Instance.HG.Enable ();
		goInvPanel.SetActive (true);
		goMouseHole.SetActive (false);
		goMouseMeter.SetActive (false);
		goVerlauf.SetActive (true);
		goBlack.SetActive (true);
	}

	public void PrepForCLT2 ()
	{
		BtnHint.gameObject.SetActive (false);
		BtnSkipPuzzle.gameObject.SetActive (false);
		Game.GC.Instance.HG.Enable ();
		// Unlike CLT1 and CLT3, this mode also hides the inventory panel and both overlay objects.
		goInvPanel.SetActive (false);
		goMouseHole.SetActive (false);
		goMouseMeter.SetActive (false);
		goVerlauf.SetActive (false);
		goBlack.SetActive (false);
	}

	public void PrepForCLT3 ()
	{
		BtnHint.gameObject.SetActive (false);
		BtnSkipPuzzle.gameObject.SetActive (false);
		Game.GC.Instance.HG.Enable ();
		goInvPanel.SetActive (true);
		goMouseHole.SetActive (true);
		goMouseMeter.SetActive (true);
		goVerlauf.SetActive (true);
		goBlack.SetActive (true);

		// No other Prep method disables srMouse, so it stays on after this mode.
		srMouse.enabled = true;

		// Any other orientation value keeps the previous endpoints.
		switch (mfo) {
		case MFORIENTATION.MFO_HORIZONTAL:
			MMM_Start = MMMH_Start;
			MMM_End = MMMH_End;
			break;
		case MFORIENTATION.MFO_VERTICAL:
			MMM_Start = MMMV_Start;
			MMM_End = MMMV_End;
			break;
		}

		CLT3_UpdateMouseMaskPos (0.0f);
	}

	public void CLT3_UpdateMouseMaskPos (float t)
	{
		// Lerp clamps t to 0..1; horizontally, t = 0.5 gives x = -662 + 0.5 × 1139 = -92.5, y =
		// 217.
		tMouseMeterMask.transform.localPosition = Vector3.Lerp (MMM_Start, MMM_End, t);
	}
}
