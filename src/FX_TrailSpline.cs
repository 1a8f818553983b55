/*
 * Restarts a Curvy spline controller from the start of its path at a fixed speed and plays a
 * particle trail along with it. OnPathEnd stops new emission and leaves live particles to finish.
 */
using UnityEngine;
using FluffyUnderware.Curvy.Controllers;
using FluffyUnderware.Curvy;

public class FX_TrailSpline : MonoBehaviour
{
  const float TRAILSPEED = 600f;

  public SplineController CurvyCtrl;
  public ParticleSystem psTrail;

  public void Go()
  {
    CurvyCtrl.Speed = TRAILSPEED;
    CurvyCtrl.Position = 0f;
    CurvyCtrl.Prepare();
    CurvyCtrl.Play();
    psTrail.Play();
  }

  public void OnPathEnd()
  {
    psTrail.Stop(false, ParticleSystemStopBehavior.StopEmitting);
  }
}
