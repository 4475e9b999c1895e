using System.Collections.Generic;
using UnityEngine;

// SKELETON: to be written (issue 3).
public class Path : MonoBehaviour
{
    public Path() { }
    public Path(Vector3 centre) { }
    public Path(List<Vector3> points, Vector3 centre) { }
    public Vector3 this[int i] => throw new System.NotImplementedException();
    public int NumPoints => 0;
    public int NumSegments => 0;
    public bool IsClosed => false;
    public Vector2 Position { get; set; }
    public void OffsetByCenter(Vector2 centre) { }
    public void MovePoint(int i, Vector2 pos) { }
    public void AddSegment(Vector2 anchorPos) { }
    public void SplitSegment(Vector2 anchorPos, int segmentIndex) { }
    public void DeleteSegment(int anchorIndex) { }
    public Vector2[] GetPointsInSegment(int i) => null;
    public Vector2[] CalculateEvenlySpacedPoints(float spacing, float resolution) => null;
    public Vector3[] GetAllPoints() => null;
    public void SetPoints(Vector3 centre) { }
    public void SetPoints(List<Vector3> points, Vector3 centre) { }
}
