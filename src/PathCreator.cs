/*
 * Lets the user edit a cubic Bezier path in the scene and turns it into text for export and
 * saving. Start adds a Path component, seeds it from TemPoints or the object's position, and
 * shares it with the PathPlacer, which resamples it into arcs held in Placer.Data. While IsActive,
 * each frame reads mouse input to add, split, delete and select segments, then drags points and
 * bends the next part's start to follow this curve's end direction. Every frame, active or not,
 * the placer is rebuilt and EndPoint, OutPutLines and SaveLines are refreshed from it.
 */
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;

/// <summary>
/// Anchors sit at indices that are multiples of three, with control points between them, as the i %
/// 3 tests and the anchor loops stepping by three rely on.
/// </summary>
public class PathCreator : AutoPart
{
    [HideInInspector]
    public Path path;
    public PathPlacer Placer;

    public enum States
    {
        Normal,
        Intake,
        StopIntake,
        RetractIntake,
        Shoot,
        LimelightAction1,
        LimelightAction2
    }

    public States Brush;
    
    public Color anchorCol = Color.red;
    public Color controlCol = Color.white;
    public Color segmentCol = Color.green;
    public Color selectedSegmentCol = Color.yellow;
    public float anchorDiameter = .1f;
    public float controlDiameter = .075f;
    public bool displayControlPoints = true;
    
    /// <summary>
    /// Compared with five times the sampled distance to a segment, so the cursor must lie within
    /// 1.2 units of a curve to select it.
    /// </summary>
    const float segmentSelectDistanceThreshold = 6f;
    
    /// <summary>
    /// -1 means no segment is selected, in which case shift-click appends rather than splits.
    /// </summary>
    int selectedSegmentIndex = -1;

    [SerializeField]
    private string P = "";
    /// <summary>
    /// Seed points for NewPath; when the list is empty, the path is built from the object's
    /// position alone.
    /// </summary>
    public List<Vector3> TemPoints = new List<Vector3>();

    private void Start()
    {
        
        NewPath();

        Type = AutoType.Curve;
        PosLast = transform.position;

        Placer.path = path;
        Placer.ReLine(transform.position);
        
        
    }

    // Input
    public void Update()
    {
        if (IsActive)
        {
            GetInput();
            Draw();
        }

        // Runs even when inactive, so EndPoint and the output strings follow changes made by other
        // parts, such as the previous part moving this curve's point 1 in its Draw.
        Placer.ReLine(transform.position);
        EndPoint = Placer.LastPoint;
        OutPutLines = Output();
        SaveLines = SaveOut();
        
        Placer.Width = WidthTrail;
    }

    string Output()
    {
        string s = "";
        if (Placer.path != null)
        {
            // Each arc yields six lines: four zeros, then the angle and radius from
            // CemiCurveData.ToString.
            TotalPoints = Placer.Data.Count * 6;
            for (int i = 0; i < Placer.Data.Count; i++)
            {
                // One arc of angle 90 and radius 1 gives 0, 0, 0, 0, 90 and 1 on six lines, the
                // angle line ending in a space.
                s += "0" + "\n0" + "\n0" + "\n0" +"\n" + Placer.Data[i] + "\n";
            }
        }
        return s;
    }

    string SaveOut()
    {
        // A header of point count, a literal 1 and the placer spacing, then four lines per point
        // (x, y and two zeros), so three points give 15 lines.
        string s = path.NumPoints + "\n1" + "\n" + Placer.spacing + "\n";
        for (int i = 0; i < path.NumPoints; i++)
        {
            s += path[i].x + "\n" + path[i].y + "\n" + "0" + "\n" + "0" + "\n";
        }

        return s;
    }
    
    private void Draw()
    {
        // Only a part that has a successor joins its end to the next part's start.
        if (Index != ParentEditor.Parts.Count - 1)
        {
            
            // Unit direction from the second-to-last point to the last point.
            Vector2 LastLeg = path[path.NumPoints - 1] - path[path.NumPoints - 2];
            Vector2 EndDirection = LastLeg / LastLeg.magnitude;

            Vector2 Handle = path[path.NumPoints - 1];
            if (ParentEditor.Parts[Index + 1].Type == AutoType.Curve)
            {
                // Puts the next curve's point 1 three units along the end direction, minus this
                // part's position, keeping the tangent continuous across the join; an end at (4,0)
                // with direction (1,0) and this part at the origin gives (7,0).
                Handle += EndDirection * 3f - new Vector2(transform.position.x, transform.position.y);
            
            
                ((PathCreator) ParentEditor.Parts[Index + 1]).path.MovePoint(1,Handle);
            }
            
            else if (ParentEditor.Parts[Index+1].Type == AutoType.Line)
            {
                // With the end at (4,0), direction (1,0), this part at the origin and the line
                // starting at (4,0), Handle becomes (3,0) and Waypoints[1] becomes (1,0).
                Handle -= EndDirection + new Vector2(transform.position.x, transform.position.y);
                PathCurve NextLine = (PathCurve) ParentEditor.Parts[Index + 1];
                var NextStart = (Vector2) NextLine.transform.position;
                
                NextLine.Waypoints[1] = NextStart - Handle;
            }
        }
        

        

        // Rebuilds only when the object has moved since the last rebuild made here.
        if (transform.position != PosLast)
        {
            Placer.ReLine(transform.position);
            PosLast = transform.position;
        }
        
        // Draw lines
        for (int i = 1; i < path.NumPoints; i ++) {
            
            // Index 0 is skipped, so the starting anchor is never dragged; control points can be
            // dragged only while displayControlPoints is set.
            if (i % 3 == 0 || displayControlPoints) {

                Vector3 Point = new Vector3(path[i].x,path[i].y,0);
                Vector3 tar = Point;
                if (Input.GetMouseButton(0))
                {
                    if (i % 3 == 0)
                    {
                        // The grab radius is 1.5 diameters: 0.15 for the default anchor size,
                        // 0.1125 for a control point.
                        if (Vector3.Distance(MousePos, Point) < anchorDiameter * 1.5f)
                        {
                            tar = MousePos;
                        }
                    } else if (Vector3.Distance(MousePos, Point) < controlDiameter * 1.5f)
                    {
                        tar = MousePos;
                    }
                }
                

                // An untouched point keeps tar equal to itself, so only grabbed points move;
                // MovePoint gets the target minus this object's position, undoing the offset
                // MousePos carries.
                if (path[i] != tar)
                {
                    path.MovePoint(i, tar - transform.position);
                    Placer.ReLine(transform.position);
                }

            }
            
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Vector2 LastLeg = path[path.NumPoints - 1] - path[path.NumPoints - 2];
        Vector2 EndDirection = LastLeg / LastLeg.magnitude;
        // Marks a point one unit past the last point along the end direction, shifted by minus
        // this object's position.
        Gizmos.DrawSphere((Vector2)path[path.NumPoints-1] + EndDirection - new Vector2(transform.position.x,transform.position.y), .5f);
    }

    // User Input
    public Vector3 MousePos;

    /// <summary>
    /// Position at the last rebuild triggered from Draw, first set in Start.
    /// </summary>
    private Vector3 PosLast;

    void GetInput()
    {
        Vector3 mousePos;
        // The first part has no predecessor, so the label is left unchanged.
        if (Index != 0)
        {
            if (ParentEditor.Parts[Index - 1].Type == AutoType.Line)
            {
                PathCurve PreviousLine = (PathCurve) ParentEditor.Parts[Index - 1];
                // Shows the z of the previous line's last waypoint.
                ParentEditor.LastActl.text = "Last Act: " + PreviousLine.Waypoints[PreviousLine.Waypoints.Length - 1].z;
            }
            else
            {
                ParentEditor.LastActl.text = "Last Act: " + "<check prev curve>";
            }
        }

        mousePos = camera.ScreenToWorldPoint(Input.mousePosition);
        // MousePos includes the transform offset and drives dragging and deleting; mousePos stays
        // unshifted and drives adding and segment selection.
        MousePos = new Vector3(camera.ScreenToWorldPoint(Input.mousePosition).x, camera.ScreenToWorldPoint(Input.mousePosition).y, 0) + transform.position;
        mousePos = new Vector3(mousePos.x, mousePos.y, 0);
        // Add new segment with shift-leftclick
        if (Input.GetMouseButtonDown(0) && Input.GetKey(KeyCode.LeftShift)) {
            // A selected segment is split at the cursor; otherwise a segment is appended, unless
            // the path is closed.
            if (selectedSegmentIndex != -1) {
                path.SplitSegment(mousePos, selectedSegmentIndex);
            }
            else if (!path.IsClosed) {
                path.AddSegment(mousePos);
            }

            Placer.ReLine(transform.position);
            
        }

       
        // Delete segment on rightclick

        if (Input.GetMouseButtonDown(1))
        {
            // Only anchors within half a diameter, 0.05 by default, qualify, and the nearest of
            // them wins.
            float minDistToAnchor = anchorDiameter * .5f;
            int closestAnchorIndex = -1;
            for (int i = 0; i < path.NumPoints; i+=3)
            {
                float dist = Vector2.Distance(MousePos, path[i]);
                if (dist < minDistToAnchor)
                {
                    minDistToAnchor = dist;
                    closestAnchorIndex = i;
                }
            }
            

            // Anchor 0 is never deleted, so the path keeps its starting point.
            if (closestAnchorIndex != -1 && closestAnchorIndex != 0)
            {
                path.DeleteSegment(closestAnchorIndex);
            }
            Placer.ReLine(transform.position);
        }

        // Set Active Segment
        if (Input.GetAxisRaw("Mouse X") != 0 || Input.GetAxisRaw("Mouse Y") != 0)
        {
            int iSegment = -1;
            float mind = segmentSelectDistanceThreshold;
            for (int i = 0; i < path.NumSegments; i ++) {
                Vector2[] points = path.GetPointsInSegment(i);
                // Arguments are reordered because DistancePointBezier takes both anchors before
                // both control points; a distance of 1 scales to 5 and selects, while 1.3 scales
                // to 6.5 and does not.
                var dist = DistancePointBezier(mousePos, points[0], points[3], points[1], points[2])*5;

                if ( dist < mind)
                {
                    mind = dist;
                    iSegment = i;
                    Debug.Log("Ready to insert point");
                }
                else
                {
                    Debug.Log("Not ready to insert | " + dist);
                }
            }
            

            if (iSegment != selectedSegmentIndex) {
                selectedSegmentIndex = iSegment;
            }
        }
        
    }

    private float DistancePointBezier(Vector2 Pos, Vector2 start, Vector2 End, Vector2 startTang, Vector2 EndTang)
    {
        // Approximates the nearest distance by sampling the Bernstein form at 50 values of t from
        // 0 to 1; t=0 gives start and t=1 gives End, and any closer approach between samples is
        // missed.
        float dist = Mathf.Infinity;
        for (int i = 0; i < 50; i++)
        {
            Vector3 V = Vector3.zero;
            
            float t = i / 49f;
            float oneMinusT = 1f - t;
            float t2 = t * t;
            float oneMinusT2 = oneMinusT * oneMinusT;
            float a = oneMinusT2 * oneMinusT;
            float c = t * t2;

            V = a * (Vector3)start;
            V += 3f * oneMinusT2 * t * (Vector3)startTang;
            V += 3f * oneMinusT * t2 * (Vector3)EndTang;
            V += c * (Vector3) End;

            if (Vector2.Distance(V,Pos) < dist)
            {
                dist = Vector2.Distance(V, Pos);
            }
            

        }
        
        return dist;
    }

    public void CreatePath()
    {
        path = new Path(transform.position);
    }

    public void LoadPoints()
    {
        
        // Expects x, y and z on three consecutive lines per point, the layout Save writes;
        // float.Parse throws on a non-numeric line, and a line count not divisible by three
        // indexes past the array.
        string[] lines = System.IO.File.ReadAllLines(P);
        List<Vector3> Points = new List<Vector3>();
        for (int i = 0; i < lines.Length; i += 3)
        {
            float x = float.Parse(lines[i + 0]);
            float y = float.Parse(lines[i + 1]);
            float z = float.Parse(lines[i + 2]);
            Points.Add(new Vector3(x, y, z));
        }
        
        path.SetPoints(Points, transform.position);

    }

    public void Save()
    {
        Vector3[] points = path.GetAllPoints();
        string Save = "";
        for (int i = 0; i < points.Length; i++)
        {
            // Three lines per point, matching what LoadPoints reads.
            Save += points[i].x + "\n" + points[i].y + "\n" + points[i].z + "\n";
        }

        System.IO.File.WriteAllText(P, Save);
    }

    public void SaveAs()
    {
        Save();
    }


    public void OutP()
    {
        string Output = "";
        for (int i = 0; i < Placer.Data.Count; i++)
        {
            Output += Placer.Data[i];
        }
        
    }

    void Reset()
    {
        // Unity calls Reset when the component is added or reset in the editor.
        CreatePath();
    }

    void NewPath()
    {
        // Adds a fresh Path component on each call.
        path = gameObject.AddComponent<Path>();
        if (TemPoints.Count == 0)
        {
            path.SetPoints(transform.position);
        }
        else
        {
            path.SetPoints(TemPoints,transform.position);
        }
    }
    

}
