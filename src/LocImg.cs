/*
 * Tags a sprite object with an ID cut from its name and reports where its sprite's centre sits in
 * world space.
 */
using UnityEngine;

public class LocImg : MonoBehaviour
{
	public string ID;
	public SpriteRenderer sr;
	public Fader fader;

	public void SetupID ()
	{
		// Drops the first three characters of the name; a name shorter than three characters makes
		// Substring throw.
		ID = this.name.Substring (3);
	}

	private void Awake ()
	{
		sr = this.gameObject.GetComponent<SpriteRenderer> ();
		fader = this.gameObject.GetComponent<Fader> ();
	}

	public Vector3 GetCenter ()
	{
		Vector3 v;

		// The sprite's local bounds centre is added unscaled and unrotated to the world position.
		v = this.transform.position + this.GetComponent<SpriteRenderer> ().sprite.bounds.center;
		return v;
	}
}
