using UnityEngine;

// SKELETON: to be written (issue 3).
public static class LineSmoother
{
    public static Vector3[] SmoothLine(Vector3[] inputPoints, float segmentSize) => inputPoints;
}
