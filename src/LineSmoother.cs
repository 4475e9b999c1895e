using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Smooth curve through a line's points, for PaintLine and CurvedLineRenderer.
/// </summary>
public static class LineSmoother
{
    /// <summary>
    /// Each pair of neighbouring points is joined by a cubic Bezier whose handles follow the
    /// direction from the point before to the point after, a third of the pair's distance long, so
    /// the curve passes through every input point, in order. Each piece is sampled about every
    /// segmentSize; z is left 0.
    /// </summary>
    public static Vector3[] SmoothLine(Vector3[] inputPoints, float segmentSize)
    {
        List<Vector3> smoothed = new List<Vector3>();
        if (inputPoints.Length == 0)
        {
            return smoothed.ToArray();
        }

        smoothed.Add((Vector2) inputPoints[0]);
        for (int i = 0; i < inputPoints.Length - 1; i++)
        {
            Vector2 start = inputPoints[i];
            Vector2 end = inputPoints[i + 1];
            Vector2 before = inputPoints[i > 0 ? i - 1 : i];
            Vector2 after = inputPoints[i + 2 < inputPoints.Length ? i + 2 : i + 1];

            float length = Vector2.Distance(start, end);
            Vector2 startHandle = start + (end - before).normalized * (length / 3f);
            Vector2 endHandle = end - (after - start).normalized * (length / 3f);

            int steps = segmentSize > 0 ? System.Math.Max(1, (int) System.Math.Ceiling(length / segmentSize)) : 1;
            for (int k = 1; k <= steps; k++)
            {
                smoothed.Add(Bezier.EvaluateCubic(start, startHandle, endHandle, end, k / (float) steps));
            }
        }

        return smoothed.ToArray();
    }
}
