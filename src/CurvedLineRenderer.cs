using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws the LineRenderer on this object as a smooth curve through the child CurvedLinePoints.
/// </summary>
public class CurvedLineRenderer : MonoBehaviour
{
    /// <summary>
    /// Distance between the samples of the drawn curve.
    /// </summary>
    float lineSegmentSize = 0.15f;

    /// <summary>
    /// Also called by a selected CurvedLinePoint, so the curve follows edits.
    /// </summary>
    public void Update()
    {
        List<Vector3> points = new List<Vector3>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.GetComponent<CurvedLinePoint>() != null)
            {
                points.Add(child.position);
            }
        }

        Vector3[] smoothed = LineSmoother.SmoothLine(points.ToArray(), lineSegmentSize);
        LineRenderer line = GetComponent<LineRenderer>();
        line.positionCount = smoothed.Length;
        line.SetPositions(smoothed);
    }
}
