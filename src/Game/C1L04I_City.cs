/*
 * Scrolls this object left at DRIVESPEED and wraps it forward by 2044 units once it passes x =
 * -2044; after Break, Update slows it by BREAKSPEED per second until it stops.
 */
using UnityEngine;
using Game;

namespace Game
{
public class C1L04I_City : MonoBehaviour {

	public float DRIVESPEED = 800f;
	public float BREAKSPEED = 600f;
	private float speed;
	private Transform t;
	private Vector3 dir = new Vector3(-1, 0);
	private Vector3 offset = new Vector3(2044f, 0);
	
	public bool breaking;

	// Use this for initialization
	void Start() {
		t = transform;
		speed = DRIVESPEED;
	}
	
	// Update is called once per frame
	void Update() {
		if (breaking && speed > 0) {
			speed -= (BREAKSPEED * GC.dt);
			// Clamping to zero keeps a long frame from reversing the scroll, and clearing breaking
			// ends the slowdown.
			if (speed <= 0) {
				speed = 0;
				breaking = false;
			}
		}
		t.localPosition += dir * speed * GC.dt;
		if (t.localPosition.x < -offset.x) {
			t.localPosition += offset;
		}
	}
	
	public void Break() {
		breaking = true;
	}
}
}
