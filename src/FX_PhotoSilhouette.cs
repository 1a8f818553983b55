/*
 * Sends four particle trails around a photo's outline. Go reads the start positions of the Left,
 * Top, Right and Bottom trails. It moves each trail to the next one's position (left to top, top
 * to right, right to bottom, bottom to left) at one shared speed and starts all four emitters.
 * Update then polls each Mover. When a trail stops moving, Update stops that trail's emission and
 * counts down until all four are done.
 */
using UnityEngine;
using UnityEngine.UI;
using Game;

public class FX_PhotoSilhouette : MonoBehaviour
{
  /// <summary>
  /// Duration is distance / 700, so a 350-unit edge gets 0.5 and a 700-unit edge gets 1. This keeps
  /// every edge moving at the same speed.
  /// </summary>
  const float TRAILSPEED = 700f;

  public Mover mTrailLeft;
  public Mover mTrailTop;
  public Mover mTrailRight;
  public Mover mTrailBottom;
  public ParticleSystem psTrailLeft;
  public ParticleSystem psTrailTop;
  public ParticleSystem psTrailRight;
  public ParticleSystem psTrailBottom;

  int phase = -1;
  /// <summary>
  /// Counts the trails still running. The per-trail done flags make each trail decrement this only
  /// once.
  /// </summary>
  int trailsleft = 4;

  bool leftdone;
  bool topdone;
  bool rightdone;
  bool bottomdone;

  // Update is called once per frame
  void Update()
  {
    if (phase == 0) {
      if (!leftdone && !mTrailLeft.moving) {
        // StopEmitting halts new particles but lets the existing ones finish their lifetime, so
        // the trail tails out instead of vanishing.
        psTrailLeft.Stop(false, ParticleSystemStopBehavior.StopEmitting);
        leftdone = true;
        trailsleft--;
      }

      if (!topdone && !mTrailTop.moving) {
        psTrailTop.Stop(false, ParticleSystemStopBehavior.StopEmitting);
        topdone = true;
        trailsleft--;
      }

      if (!rightdone && !mTrailRight.moving) {
        psTrailRight.Stop(false, ParticleSystemStopBehavior.StopEmitting);
        rightdone = true;
        trailsleft--;
      }

      if (!bottomdone && !mTrailBottom.moving) {
        psTrailBottom.Stop(false, ParticleSystemStopBehavior.StopEmitting);
        bottomdone = true;
        trailsleft--;
      }

      if (trailsleft == 0)
      {
        phase = -1;
      }
    }
  }

  public void Go()
  {
    // All four positions are read before any move starts, so each trail targets its neighbour's
    // original position.
    Vector3 ptLeft = mTrailLeft.transform.localPosition;
    Vector3 ptTop = mTrailTop.transform.localPosition;
    Vector3 ptRight = mTrailRight.transform.localPosition;
    Vector3 ptBottom = mTrailBottom.transform.localPosition;

    mTrailLeft.MoveTo(ptTop, (ptTop - ptLeft).magnitude/TRAILSPEED, Mover.MoveMode.MM_LINEAR, SAEB.SAEB_STOP);
    mTrailTop.MoveTo(ptRight, (ptRight - ptTop).magnitude/TRAILSPEED, Mover.MoveMode.MM_LINEAR, SAEB.SAEB_STOP);
    mTrailRight.MoveTo(ptBottom, (ptBottom - ptRight).magnitude/TRAILSPEED, Mover.MoveMode.MM_LINEAR, SAEB.SAEB_STOP);
    mTrailBottom.MoveTo(ptLeft, (ptLeft - ptBottom).magnitude/TRAILSPEED, Mover.MoveMode.MM_LINEAR, SAEB.SAEB_STOP);

    psTrailLeft.Play();
    psTrailTop.Play();
    psTrailRight.Play();
    psTrailBottom.Play();

    leftdone = false;
    topdone = false;
    rightdone = false;
    bottomdone = false;
    trailsleft = 4;
    phase = 0;
  }
}
