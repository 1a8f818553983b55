/*
 * Drives a target transform through a list of points in a fixed total time, either in straight
 * lines or along a Hermite curve whose tangents are half the difference of the neighbouring
 * points. Init copies or subdivides the points, builds the tangents, and gives each segment a
 * share of the total time in proportion to its length. Animate then starts the per-frame walk,
 * which finds the current segment from an accumulated timer and evaluates the curve on it. When
 * the last segment ends, the target is snapped to the final point, marked completed and, if
 * requested, destroyed once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Game;

public class DKSpline : MonoBehaviour
{


    Transform Object;

    int numpoints;
    int numsegments;

    public Transform[] Waypoints;
    public float TotalTime;

    public bool Normalize;

    public bool autodestroy;
    public bool local;
    public bool linear = false;

    float totallength = 0;

    /// <summary>
    /// Row i holds point i in column 0 and its tangent in column 1.
    /// </summary>
    public Vector3[,] nodes;
    float[] times;
    int cursegment;
    public bool completed;
    // local time calculated by Update()
    float segmenttimer;

    float minsegmentlen;
    float maxsegmentlen;


    // phases
    // -1 = inert
    // 0  = animating
    // 100 = finished, destroy if autodestroy
    // 101 = done
    int phase = -1;

    /// <summary>
    /// Needs at least two points, since each tangent reads a neighbouring point; with normalize
    /// set, the caller's list gains the inserted points.
    /// </summary>
    public void Init(Transform trans, List<Vector3> originalpoints, float ttime, bool normalize, bool localpos, bool autodestruct, bool linear = false)
    {
        this.Object = trans;
        this.TotalTime = ttime;
        this.local = localpos;
        this.autodestroy = autodestruct;
        this.linear = linear;

        if (normalize)
        {
            NormalizePath(originalpoints);
        }
        else
        {
            numpoints = originalpoints.Count;
            // allocate space	
            nodes = new Vector3[numpoints, 2];
            // copy points
            for (int i = 0; i < numpoints; i++)
            {
                nodes[i, 0] = originalpoints[i];
            }
            // calculate the tangents
            CalculateTangents();
        }

        numsegments = numpoints - 1;
        times = new float[numsegments];
        totallength = 0;
        for (int i = 0; i < numsegments; i++)
        {
            totallength += Vector3.Distance(nodes[i + 1, 0], nodes[i, 0]);
        }

        CalculateTimes();
    }

    /// After calling Init, Call Animate() when you want to kick it off i.e. start it exactly
    public void Animate()
    {
        segmenttimer = 0;
        cursegment = 0;
        completed = false;
        phase = 0;
    }

    /// Setup from waypoints and animate
    public void SetupAndAnimate(Transform t)
    {
        // An empty Waypoints array leaves the component inert.
        if (Waypoints.Length > 0)
        {
            List<Vector3> points = new List<Vector3>();
            for (int i = 0; i < Waypoints.Length; i++)
            {
                if (local)
                {
                    points.Add(Waypoints[i].transform.localPosition);
                }
                else
                {
                    points.Add(Waypoints[i].transform.position);
                }
            }
            Init(t, points, TotalTime, Normalize, local, autodestroy, linear);
            Animate();
        }
    }

    //this will stop the spline
    public void Stop()
    {
        phase = 100;
    }
    void Update()
    {
        if (phase == 0)
        {
            segmenttimer += Game.GC.dt;
            // When a segment's time runs out, the timer keeps the overshoot for the next segment;
            // the target isn't moved on that frame and is placed on the next update.
            if (segmenttimer >= times[cursegment])
            {
                cursegment++;
                if (cursegment == numsegments)
                {
                    if (local)
                    {
                        Object.localPosition = nodes[numpoints - 1, 0];
                    }
                    else
                    {
                        Object.position = nodes[numpoints - 1, 0];
                    }
                    completed = true;
                    phase = 100;
                }
                else
                {
                    segmenttimer -= times[cursegment - 1];
                }
            }
            else
            {
                // u runs from 0 toward 1 across the segment; at 0 the Hermite sum gives the
                // segment start and at 1 it would give the segment end, with the two tangents
                // shaping the path in between.
                float u = segmenttimer / times[cursegment];
                Vector3 pos;
                if (linear)
                {
                    pos = Vector3.Lerp(nodes[cursegment, 0], nodes[cursegment + 1, 0], u);
                }
                else
                {
                    // do the hermite interpolation
                    float h1, h2, h3, h4; // Basis functions
                    // Calculate basis functions
                    h1 = 2 * u * u * u - 3 * u * u + 1;
                    h2 = -2 * u * u * u + 3 * u * u;
                    h3 = u * u * u - 2 * u * u + u;
                    h4 = u * u * u - u * u;
                    pos = nodes[cursegment, 0] * h1 + nodes[cursegment + 1, 0] * h2 + nodes[cursegment, 1] * h3 + nodes[cursegment + 1, 1] * h4;
                }
                if (local)
                {
                    Object.localPosition = pos;
                }
                else
                {
                    Object.position = pos;
                }
            }
        }
        else if (phase == 100)
        {
            // This runs once, because phase then moves to 101, which no branch handles, so the
            // component goes inert; a DKSprite on the target is passed to SM.DestroySprite instead
            // of the GameObject being destroyed.
            if (autodestroy)
            {
                DKSprite spr = Object.gameObject.GetComponent<DKSprite>();
                if (spr != null)
                {
                    SM.DestroySprite(spr);
                }
                else
                {
                    Destroy(Object.gameObject);
                }
            }
            phase++;
        }
    }

    // Hermite tangents work by making the current point's tangent be equal to 1/2 of the vector
	// between the previous and next points.  Hence we calculate this value in order to plot the
	// spline with equally spaced time intervals.
    void CalculateTangents()
    {
        for (int i = 0; i < numpoints; i++)
        {
            Vector3 velocity;        // the tangent
            if (i == 0)
            {
                // if we are on first point use the difference between the second
                // and the first point
                velocity = 0.5f * (nodes[i + 1, 0] - nodes[i, 0]);
            }
            else if (i < numpoints - 1)
            {
                // on intermediate points use the difference between the next
                // and previous point
                velocity = 0.5f * (nodes[i + 1, 0] - nodes[i - 1, 0]);
            }
            else
            {
                // on the last point just use the difference between the
                // last point and the second last point
                velocity = 0.5f * (nodes[i, 0] - nodes[i - 1, 0]);
            }
            // Example: points (0,0), (1,0) and (3,0) get tangents (0.5,0), (1.5,0) and (1,0).
            nodes[i, 1] = velocity;
        }
    }
    void CalculateTimes()
    {
        for (int i = 0; i < numsegments; i++)
        {
            // Example: points (0,0), (3,0) and (3,4) with TotalTime 7 give lengths 3 and 4 and
            // segment times 3 and 4, so the average speed is the same on every segment.
            times[i] = Vector3.Distance(nodes[i + 1, 0], nodes[i, 0]) / totallength * TotalTime;
        }
    }

    // divide the spline into equal parts
    void NormalizePath(List<Vector3> points)
    {
        // The split limit becomes the shortest input segment length, but not below 0.1, so a
        // nearly duplicate pair of points can't pull the limit toward zero.
        minsegmentlen = 0.1f;
        maxsegmentlen = 1000000;
        // compute the segment length limit from the shortest segment
        for (int i = 0; i < points.Count - 1; i++)
        {
            maxsegmentlen = Mathf.Min(maxsegmentlen, Vector3.Distance(points[i + 1], points[i]));
            if (maxsegmentlen < minsegmentlen)
            {
                maxsegmentlen = minsegmentlen;
            }
        }
        // loop till we're satisfied
        bool goodsofar = false;
        // Each pass rebuilds the nodes and tangents from the current list, inserts the curve
        // midpoint of the first segment longer than the limit, and starts over; the loop ends when
        // every segment fits or a midpoint equals its segment start.
        while (!goodsofar)
        {
            goodsofar = true;
            numpoints = points.Count;
            // allocate space 
            nodes = new Vector3[numpoints, 2];
            // copy points
            for (int i = 0; i < numpoints; i++)
            {
                nodes[i, 0] = points[i];
            }

            // calculate the tangents
            CalculateTangents();

            for (int i = 0; i < points.Count - 1; i++)
            {
                if (Vector3.Distance(points[i + 1], points[i]) > maxsegmentlen)
                {
                    // need to break
                    float h1, h2, h3, h4; // Basis functions
                    // At s 0.5 the weights are 0.5, 0.5, 0.125 and -0.125. Example with (0,0),
                    // (1,0), (3,0) and limit 1: the second segment is split at (2.0625,0), using
                    // the tangents (1.5,0) and (1,0).
                    float s = 0.5f;

                    // Calculate basis functions
                    h1 = 2 * s * s * s - 3 * s * s + 1;
                    h2 = -2 * s * s * s + 3 * s * s;
                    h3 = s * s * s - 2 * s * s + s;
                    h4 = s * s * s - s * s;
                    Vector3 Pos = nodes[i, 0] * h1 + nodes[i + 1, 0] * h2 + nodes[i, 1] * h3 + nodes[i + 1, 1] * h4;

                    // insert the point
                    if (Pos != nodes[i, 0])
                    {
                        goodsofar = false;
                        points.Insert(i + 1, Pos);
                        // and restart the loop
                        break;
                    }
                }
            }
        }
    }
}
