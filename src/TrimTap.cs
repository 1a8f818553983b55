/*
 * Starts the trim action, marking the tapper busy so further taps are ignored while the coroutine
 * hosted on Level runs.
 */
using UnityEngine;
using Game;

public class TrimTap : MonoBehaviour {

	public Tapper tapper;

	public LocAnim laShears;

	public Transform[] ShearsPos;

	public Transform[] TapperPos;

	public int ind = -1;

	// Do the trim actions
	public void Trim() {
		tapper.busy = true;
		Level.Instance.StartCoroutine(Actions.SpecialAction_C6_L01_DoTrim(this));
	}
}
