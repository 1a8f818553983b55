/*
 * Moves the landscape left at 150 units per second, and after three 1878-unit backgrounds (5634
 * units) jumps it back by that span to loop.
 */
using UnityEngine;

using Game;

public class C5_L03I_Landscape : MonoBehaviour
{
	private const float BGLEN = 1878f;
	private const float NUMBGPERLS = 3;

	private const float SPEED = 150f;

	public Transform ALandscape;

	private Vector3 BGPos = Vector3.zero;

	void Start()
	{
	}
	
	void Update()
	{
		BGPos.x -= SPEED * GC.dt;

		if(BGPos.x < (-BGLEN * NUMBGPERLS))
			BGPos.x += (BGLEN * NUMBGPERLS);

		ALandscape.localPosition = BGPos;
	}
}
