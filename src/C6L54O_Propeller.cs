/*
 * On start, sets the attached Animator's Continuous bool to true.
 */
using UnityEngine;

public class C6L54O_Propeller : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GetComponent<Animator>().SetBool("Continuous", true);
	}
}
