using System.Collections.Generic;
using UnityEngine;

public class PathPlacer : MonoBehaviour
{
    public Path path;
    
    public float spacing = .1f;
    public float resolution = 1;
    
    public GameObject Points;
    public GameObject AnchorPoint;
    public GameObject ControlPoint;
    public GameObject ControlLine;
    public List<CemiCurveData> Data = new List<CemiCurveData>();
    
    public LineRenderer Line;
    public Color TrailColor;
    public float Width;

    List<GameObject> SpawnedPoints = new List<GameObject>();
    List<Vector3> LineDrawPoints = new List<Vector3>();
    
    public Vector3 LastPoint = Vector3.zero;
    //recalculate
    public void ReLine(Vector2 Origin)
    {
        // Every old marker is destroyed first, so each call leaves exactly one marker per path
        // point.
        for (int i = SpawnedPoints.Count-1; i>-1; i--)
        {
            Destroy(SpawnedPoints[i]);
        }
        SpawnedPoints.Clear();
            
        path.CalculateEvenlySpacedPoints(spacing,resolution);

        #region Render Out Data
        // Slot 0 holds this object's position, so the line has one vertex more than
        // LineDrawPoints. LineDrawPoints is filled by CircleData, which runs at the end of the
        // preceding call.
        Line.positionCount = LineDrawPoints.Count+1;

        Line.startColor = TrailColor;
        Line.endColor = TrailColor;
        Line.startWidth = Width;
        Line.SetPosition(0, transform.position);
        for (int i = 0; i < LineDrawPoints.Count; i++)
        {
            Line.SetPosition(i+1,LineDrawPoints[i]);
        }
        #endregion
        
        for (int i = 0; i < path.NumPoints; i++)
        {
            Vector2 Point = new Vector2(path[i].x, path[i].y);
            // Points run anchor, control, control, anchor, so every third index is an anchor.
            if (i%3==0)
            {
                SpawnedPoints.Add(Instantiate(AnchorPoint, Point, Quaternion.identity));
            }
            else
            {
                SpawnedPoints.Add(Instantiate(ControlPoint, Point, Quaternion.identity));
            }
        }

        path.Position = Origin;
        for (int i = 0; i < SpawnedPoints.Count; i++)
        {
            SpawnedPoints[i].transform.parent = transform;
            // Markers spawn at path coordinates and are then shifted by -Origin; with Origin
            // (2,1), a point at (5,5) ends at (3,4).
            SpawnedPoints[i].transform.position = new Vector3(SpawnedPoints[i].transform.position.x - Origin.x, SpawnedPoints[i].transform.position.y - Origin.y,0);
        }
        path.OffsetByCenter(Origin);
        
        CircleData();
    }

    void DrawLine(Vector2 P1, Vector2 P2)
    {
        int Acc = 10;
        for (int i = 0; i < Acc; i++)
        {
            Vector3 pos = (P1 + (P2 - P1) * (1f/Acc * (i)) * 5);
            SpawnedPoints.Add(Instantiate(ControlLine,pos,Quaternion.identity));

        }
    }

    /// <summary>
    /// Splits the evenly spaced points into arcs (i, i+1, i+2) stepping by 2, so neighbouring arcs
    /// share an end point. Seven points give three arcs. With six points, the last point is unused.
    /// </summary>
    void CircleData()
    {
        if (spacing > 0 && resolution > 0)
        {
            LineDrawPoints.Clear();
            Data = new List<CemiCurveData>();
            Vector2[] EvenPoints = path.CalculateEvenlySpacedPoints(spacing, resolution);
            for (int i = 0; i < EvenPoints.Length; i += 2)
            {
                if (i + 2 < EvenPoints.Length)
                {
                    CData Circle = findCircle(EvenPoints[i].x, EvenPoints[i].y, EvenPoints[i + 1].x, EvenPoints[i + 1].y, EvenPoints[i + 2].x, EvenPoints[i + 2].y);
                    // The sign gives the turn direction from the center's side relative to the
                    // next point. The last arc has no i+3, so it uses the previous point with the
                    // sign negated; a lone arc has no previous point either and uses its middle one.
                    CemiCurveData CurveData = new CemiCurveData(AngleFromCirclePoints(EvenPoints[i], EvenPoints[i + 2], (float) Circle.Radius) * ((i + 3 < EvenPoints.Length) ? Relative(EvenPoints[i], Circle.Center, EvenPoints[i + 3]) : (i > 0 ? -Relative(EvenPoints[i], Circle.Center, EvenPoints[i - 1]) : Relative(EvenPoints[i], Circle.Center, EvenPoints[i + 1]))), (float) Circle.Radius);
                    CurveData.SetPos(EvenPoints[i+2]);
                    Data.Add(CurveData);

                    LineDrawPoints.Add(EvenPoints[i]);
                    LineDrawPoints.Add(EvenPoints[i + 1]);
                    LineDrawPoints.Add(EvenPoints[i + 2]);
                }
            }

            // With fewer than three evenly spaced points there is no arc, and the part ends where it
            // starts.
            LastPoint = Data.Count > 0 ? Data[Data.Count - 1].Pos : (Vector3) EvenPoints[0];
        }
        
    }

    private float AngleFromCirclePoints(Vector2 P1, Vector2 P2, float Radius)
    {//reminder line //cos^{-1}((2r^2-x^2)/(2r^2))
        // Law of cosines on the isosceles triangle of two radii and chord d: cos θ =
        // (2r²−d²)/(2r²). For r=1 and d=√2, cos is 0 and the result is 90; Mathf.Rad2Deg converts
        // radians to degrees.
        float Dist = Vector2.Distance(P1, P2);
        float Cos = ((2 * Mathf.Pow(Radius, 2) - Mathf.Abs(Mathf.Pow(Dist, 2))) / (2 * Mathf.Pow(Radius, 2)));
        return Mathf.Rad2Deg * Mathf.Acos(Cos);
    }

    private float Relative(Vector2 P1, Vector2 P2, Vector2 P3)
    {
        // Sign of the 2D cross product of P1→P2 and P1→P3; Mathf.Sign returns 1 for zero, so
        // collinear points count as positive.
        return Mathf.Sign((P2.x - P1.x) * (P3.y - P1.y) - (P2.y - P1.y) * (P3.x - P1.x));
    }


    /// <summary>
    /// Circle through three points in the form x²+y²+2gx+2fy+c=0. (1,0), (0,1), (-1,0) give center
    /// (0,0) and radius 1. Collinear points make the denominators zero.
    /// </summary>
    private CData findCircle(float x1, float y1, float x2, float y2, float x3, float y3)
    {
        float x12 = x1 - x2;
        float x13 = x1 - x3;
 
        float y12 = y1 - y2;
        float y13 = y1 - y3;
 
        float y31 = y3 - y1;
        float y21 = y2 - y1;
 
        float x31 = x3 - x1;
        float x21 = x2 - x1;
 
        float sx13 = Mathf.Pow(x1, 2) - Mathf.Pow(x3, 2);
 
        float sy13 = Mathf.Pow(y1, 2) - Mathf.Pow(y3, 2);
 
        float sx21 = Mathf.Pow(x2, 2) - Mathf.Pow(x1, 2);
        float sy21 = Mathf.Pow(y2, 2) - Mathf.Pow(y1, 2);
    
    
        float f = ((sx13) * (x12) + (sy13)
                * (x12) + (sx21) * (x13) +
                (sy21) * (x13)) /
                (2 * ((y31) * (x12) - (y21) * (x13)));
                
        float g = ((sx13) * (y12) + (sy13) * (y12) +
                (sx21) * (y13) + (sy21) * (y13)) /
                (2 * ((x31) * (y12) - (x21) * (y13)));
                
        float c = -Mathf.Pow(x1, 2) - Mathf.Pow(y1, 2) -
            2 * g * x1 - 2 * f * y1;
 
        // eqn of circle be x^2 + y^2 + 2*g*x + 2*f*y + c = 0
        // where centre is (h = -g, k = -f) and
        // radius r be 
        // r^2 = h^2 + k^2 - c
        float h = -g;
        float k = -f;
        float sqr_of_r = h * h + k * k - c;
        var radius = Mathf.Sqrt(sqr_of_r);
        return new CData(new Vector2(h,k),radius);

    }
}

/// <summary>
/// Center and radius of one fitted circle.
/// </summary>
class CData
{
    public Vector2 Center;
    public double Radius;

    public CData(Vector2 Point, double R)
    {
        Center = Point;
        Radius = R;
    }
}

/// <summary>
/// One exported arc: signed angle in degrees, radius, action value and end position.
/// </summary>
public class CemiCurveData
{
    public float Angle;
    public float Radi;
    public float Act;
    public Vector3 Pos;

    public CemiCurveData(float Angle, float Radius)
    {
        this.Angle = Angle;
        Radi = Radius;
        Pos = Vector3.zero;
    }

    public CemiCurveData(float Angle, float Radius, float Act) : this(Angle, Radius)
    {
        this.Act = Act;
    }


    public void SetPos(Vector3 Pos)
    {
        this.Pos = Pos;
    }
    /// <summary>
    /// Two lines, angle then radius; PathCreator.Output places four zero lines before them.
    /// </summary>
    public override string ToString()
    {
        return Angle + " \n" + Radi;
    }
    
    
    public string GetAllData()
    {
        return(Angle + " \n" + Radi + " \n" + Act);
    }

    public string GetAllDataLine()
    {
        return (Angle + " " + Radi + " " + Act);
    }

}
