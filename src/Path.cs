using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Bezier path of a curve part: anchor, control, control, anchor…, so every third point is an
/// anchor; always open. Points are kept in the frame the line is drawn in, with anchor 0 on the
/// owner; the indexer adds Position (the owner's position), the frame PathCreator drags and saves
/// in, and PathPlacer takes it off again for the markers.
/// </summary>
public class Path : MonoBehaviour
{
    [SerializeField, HideInInspector]
    List<Vector2> points = new List<Vector2>();

    public Vector2 Position { get; set; }

    public Path()
    {
    }

    public Path(Vector3 centre)
    {
        SetPoints(centre);
    }

    public Path(List<Vector3> points, Vector3 centre)
    {
        SetPoints(points, centre);
    }

    public Vector3 this[int i] => points[i] + Position;

    public int NumPoints => points.Count;

    public int NumSegments => points.Count / 3;

    public bool IsClosed => false;

    /// <summary>
    /// Default path: one arched segment from the centre, 3 units to the right.
    /// </summary>
    public void SetPoints(Vector3 centre)
    {
        Position = centre;
        Vector2 c = centre;
        points = new List<Vector2>
        {
            c,
            c + new Vector2(1, 1),
            c + new Vector2(2, 1),
            c + new Vector2(3, 0)
        };
    }

    /// <summary>
    /// Points as saved (indexer frame): the shape is kept and anchor 0 placed on the centre, so a
    /// part saved at a position loads back where it was.
    /// </summary>
    public void SetPoints(List<Vector3> points, Vector3 centre)
    {
        Position = centre;
        this.points = new List<Vector2>();
        for (int i = 0; i < points.Count; i++)
        {
            this.points.Add(points[i] - points[0] + centre);
        }
    }

    /// <summary>
    /// Moves the whole path so anchor 0 sits on the centre again after the owner moved.
    /// </summary>
    public void OffsetByCenter(Vector2 centre)
    {
        Vector2 offset = centre - points[0];
        for (int i = 0; i < points.Count; i++)
        {
            points[i] += offset;
        }
    }

    /// <summary>
    /// An anchor carries its control points with it; a control point moves alone.
    /// </summary>
    public void MovePoint(int i, Vector2 pos)
    {
        Vector2 delta = pos - points[i];
        points[i] = pos;

        if (i % 3 == 0)
        {
            if (i + 1 < points.Count)
            {
                points[i + 1] += delta;
            }
            if (i - 1 >= 0)
            {
                points[i - 1] += delta;
            }
        }
    }

    /// <summary>
    /// Appends control, control, anchor; the first control mirrors the last one so the joint stays
    /// smooth.
    /// </summary>
    public void AddSegment(Vector2 anchorPos)
    {
        Vector2 last = points[points.Count - 1];
        points.Add(last * 2 - points[points.Count - 2]);
        points.Add((points[points.Count - 1] + anchorPos) * .5f);
        points.Add(anchorPos);
    }

    /// <summary>
    /// Inserts control, anchor, control inside the segment, the controls along its chord.
    /// </summary>
    public void SplitSegment(Vector2 anchorPos, int segmentIndex)
    {
        Vector2[] segment = GetPointsInSegment(segmentIndex);
        Vector2 handle = (segment[3] - segment[0]) / 6f;
        points.InsertRange(segmentIndex * 3 + 2, new Vector2[] {anchorPos - handle, anchorPos, anchorPos + handle});
    }

    /// <summary>
    /// Removes an anchor with its controls. Anchor 0 and the last remaining segment stay.
    /// </summary>
    public void DeleteSegment(int anchorIndex)
    {
        if (NumSegments > 1 && anchorIndex > 0)
        {
            if (anchorIndex == points.Count - 1)
            {
                points.RemoveRange(anchorIndex - 2, 3);
            }
            else
            {
                points.RemoveRange(anchorIndex - 1, 3);
            }
        }
    }

    public Vector2[] GetPointsInSegment(int i)
    {
        return new Vector2[] {points[i * 3], points[i * 3 + 1], points[i * 3 + 2], points[i * 3 + 3]};
    }

    public Vector3[] GetAllPoints()
    {
        Vector3[] all = new Vector3[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            all[i] = this[i];
        }

        return all;
    }

    /// <summary>
    /// Points along the curve, spacing apart, starting at anchor 0. Each segment is sampled about
    /// resolution * 10 times per unit of its estimated length.
    /// </summary>
    public Vector2[] CalculateEvenlySpacedPoints(float spacing, float resolution)
    {
        List<Vector2> evenPoints = new List<Vector2> {points[0]};
        Vector2 previous = points[0];
        float sinceLast = 0;

        for (int s = 0; s < NumSegments; s++)
        {
            Vector2[] p = GetPointsInSegment(s);
            // Estimated length: the chord plus half the control net.
            float controlNet = Vector2.Distance(p[0], p[1]) + Vector2.Distance(p[1], p[2]) + Vector2.Distance(p[2], p[3]);
            float estimate = Vector2.Distance(p[0], p[3]) + controlNet / 2f;
            int steps = (int) System.Math.Ceiling(estimate * resolution * 10);

            for (int k = 1; k <= steps; k++)
            {
                Vector2 onCurve = Bezier.EvaluateCubic(p[0], p[1], p[2], p[3], k / (float) steps);
                sinceLast += Vector2.Distance(previous, onCurve);

                // Steps back from the sample by the overshoot, so points are spacing apart.
                while (spacing > 0 && sinceLast >= spacing)
                {
                    float overshoot = sinceLast - spacing;
                    Vector2 even = onCurve + (previous - onCurve).normalized * overshoot;
                    evenPoints.Add(even);
                    sinceLast = overshoot;
                    previous = even;
                }

                previous = onCurve;
            }
        }

        return evenPoints.ToArray();
    }
}
