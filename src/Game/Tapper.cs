/*
 * A tap target that, while enabled, zooms the level out, locks zooming and invokes Tap on click.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Game
{
	public class Tapper : MonoBehaviour
	{
		public SpriteRenderer sr;
		public Collider2D c2d;
		public UnityEvent Tap;
		public int TapsRequired = 1;
		public int TapsRemaining = 1;
		public bool busy = false;

		public void Enable()
		{
			sr.enabled = true;
			c2d.enabled = true;
			Level.Instance.ZoomOut();
			GC.Instance.zoomingallowed = false;
		}

		public void Disable()
		{
			sr.enabled = false;
			c2d.enabled = false;
			GC.Instance.zoomingallowed = true;
		}

		void OnMouseDown()
		{
			if (busy == false)
			{
				Tap.Invoke();
			}
		}

	}

}
