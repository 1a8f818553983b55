/*
 * Holds editor references to a CLT2 controller and a CLT2P template piece.
 */
using UnityEngine;

namespace Game {
	public class CLT2Importer : MonoBehaviour {

		public CLT2 cLT2;
		public CLT2P refCLT2P;
	}
}
