/*
 * Drives one draggable puzzle piece: a press raises it above the other pieces and hangs its image
 * off the cursor, dragging follows the cursor, and release either snaps it to finalPos or sends it
 * back to a holding area. Setup must run once w, h and finalPos are set, because the snap test
 * uses the targetPos derived there. A snapped piece reports to CLT2 and turns off its collider. A
 * returned piece turns its collider back on only after its move has ended.
 */
using UnityEngine;

using Game;

public class CLT2P : MonoBehaviour {

	private const float TOLERANCE = 40f;
	/// <summary>
	/// The snap radius is compared squared: Pos must lie within 40 units of targetPos.
	/// </summary>
	private const float TOLERANCESQ = TOLERANCE * TOLERANCE;
	private const float MOVEBACKDUR = 0.5f;

	private const float X1MIN = 1150f;
	private const float Y1MAX = -122f;
	private const float X1MAX = 1417f;
	private const float Y1MIN = -958f;

	/// <summary>
	/// Y2MIN and Y2MAX are equal, so clamping into the second area always gives y = -958, a strip
	/// running from x 36 to 1417.
	/// </summary>
	private const float X2MIN = 36f;
	private const float Y2MAX = -958f;
	private const float X2MAX = 1417f;
	private const float Y2MIN = -958f;

	public int ind;
	public int posind;

	public float w;
	public float h;
	public Vector3 finalPos;

	public SpriteRenderer srImage;

	public Fader fader;

	public PolygonCollider2D pc2d;
	public Mover mover;
	public Scaler scaler;
	public CLT2 clt2;

	public bool inPlace;

	private Vector3 Pos;
	public Vector3 targetPos;

	private int priority;
	public Vector3 offsetStill;
	private Vector3 offsetDrag = new Vector3(-150f, 150f);

	private bool dragged;

	private int phase = -1;

	public void Setup () {
		// Example: w = h = 200 and finalPos (500, -300) give offsetStill (-100, 100) and targetPos
		// (750, -550). That is the cursor spot where the dragged image, drawn at Pos + offsetStill
		// + offsetDrag, sits exactly on finalPos.
		offsetStill = new Vector3(-Mathf.Floor(w / 2f), Mathf.Floor(h / 2f));
		SetImageOffset(offsetStill);
		targetPos = finalPos - (offsetStill + offsetDrag);
	}

	void Update () {
		if (phase == 0) {
			// Keeps Pos in step with the transform while the return move runs, so the next grab
			// starts from the right place and z.
			Pos = transform.localPosition;
			if (!mover.moving) {
				pc2d.enabled = true;
				clt2.RecalcPriorities();
				phase = -1;
			}
		} else if (phase == 1) {
		} else if (phase == 2) {
			
		}
	}

	public void SetPosition (Vector3 pos) {
		Pos = pos;
		ApplyPos();
	}

	public void SetPositionXY (Vector3 pos) {
		Pos = new Vector3(pos.x, pos.y, Pos.z);
		ApplyPos();
	}

	private void ApplyPos () {
		transform.localPosition = Pos;
	}

	public void SetPriority (int p) {
		priority = p;
		srImage.sortingOrder = p;
		// Higher priorities get lower z to match sortingOrder, e.g. p = 20 gives z = -0.2.
		Pos.z = p * -0.01f;
		ApplyPos();
	}

	public int GetPriority () {
		return priority;
	}

	private void SetImageOffset (Vector3 off) {
		srImage.transform.localPosition = off;
	}

	void OnMouseDown () {
        if (!GC.Instance.blockUI) {
            GC.Instance.UpdateMPosW();

            SetPriority(clt2.GetAndIncHighestPri());

            dragged = true;

            SetImageOffset(offsetStill + offsetDrag);
            SetPositionXY(transform.parent.InverseTransformPoint(GC.mposw));
        }
	}

	void OnMouseDrag () {
		if (!GC.Instance.blockUI) {
            GC.Instance.UpdateMPosW();

			dragged = true;

			SetImageOffset(offsetStill + offsetDrag);
			SetPositionXY(transform.parent.InverseTransformPoint(GC.mposw));
		}
	}

	void OnMouseUp() {
		if (dragged) {
            dragged = false;
            if ((targetPos - Pos).sqrMagnitude <= TOLERANCESQ) {
                // Pos gains offsetDrag and the image offset loses it, so the image stays where it
                // was and the snap animation starts without a jump.
                Pos += offsetDrag;
                ApplyPos();

                SetImageOffset(offsetStill);

                mover.MoveTo(finalPos - offsetStill, 0.1f, Mover.MoveMode.MM_SIN, SAEB.SAEB_STOP);
                scaler.Scale(
                    CONSTS.SCALEONE * 1f,
                    CONSTS.SCALEONE * 0.9f,
                    0.1f,
                    Scaler.ScaleMode.SM_LINEAR,
                    SAEB.SAEB_PINGPONG1STAY);
                pc2d.enabled = false;

                inPlace = true;

                clt2.PiecePlaced();

            } else {
                Pos += offsetDrag;
                ApplyPos();

                SetImageOffset(offsetStill);

                // Example: Pos (600, -500) clamps to a1 (1150, -500), 550 away, and to a2 (600,
                // -958), 458 away, so the piece returns to a2.
                Vector3 a1 = new Vector3(Mathf.Clamp(Pos.x, X1MIN, X1MAX), Mathf.Clamp(Pos.y, Y1MIN, Y1MAX));
                Vector3 a2 = new Vector3(Mathf.Clamp(Pos.x, X2MIN, X2MAX), Mathf.Clamp(Pos.y, Y2MIN, Y2MAX));
                Vector3 a = (Pos - a1).sqrMagnitude <= (Pos - a2).sqrMagnitude ? a1 : a2;

                pc2d.enabled = false;
                mover.MoveTo(new Vector3(a.x, a.y, Pos.z), MOVEBACKDUR, Mover.MoveMode.MM_SIN, SAEB.SAEB_STOP);
                phase = 0;
            }
		}
	}
}
