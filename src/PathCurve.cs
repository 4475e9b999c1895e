/*
 * Edits one polyline part of a path, whose Waypoints hold local x and y, an action index in z and
 * a power level in w. Each frame Update lets GetInput apply mouse and key edits while the part is
 * active. SetPoints then respawns markers and the line, resamples the legs into MidPoints,
 * recomputes Distances and Angles and bends the start of the next part to follow this end. It also
 * writes the text output. GetInput picks waypoints through MidPoints, so picking uses the previous
 * frame's samples.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using TMPro;



public class PathCurve : AutoPart
{

    public Vector4[] Waypoints;


    public Material TrailColor;
    Vector3[] WorldPoints;

    [Range(0,4)]
    [SerializeField]
    public int Iterations;

    public float SphereSize;

    [HideInInspector]
    public List<Vector4> TempWaypoints = new List<Vector4>();

    List<GameObject> SpawnedMarkers = new List<GameObject>();

    public float SelectionThres = 0.5f;

    public Vector3[] MidPoints;

    public bool Subtract = false;

    public float[] Angles;
    public float[] Distances;

    public string OutPutPath;


    public GameObject[] Marker;




    Vector3 CursorLoc;


    // Start is called before the first frame update
    void Start()
    {

        Type = AutoType.Line;





        SetPoints();
        CopyArray(Waypoints, ref TempWaypoints);

        // Start stores EndPoint relative to this transform; Update adds transform.position.
        EndPoint = new Vector3(Waypoints[Waypoints.Length - 1].x, Waypoints[Waypoints.Length - 1].y,0);
    }

    // Update is called once per frame
    void Update()
    {


       

        if (IsActive == true)
            GetInput();

        SetPoints();

        OutPutLines = OutPutPath;

        SaveLines = SaveOut();

        EndPoint = new Vector3(Waypoints[Waypoints.Length - 1].x, Waypoints[Waypoints.Length - 1].y, 0) + transform.position; 


    }

    string SaveOut()
    {
        // A header of the count and two zeros comes first, then four lines per waypoint (x, y, z,
        // w), so two waypoints give 11 lines.
        string Data = Waypoints.Length +  "\n0\n0\n";
            

        for (int i = 0; i < Waypoints.Length; i++)
        {



           
            Data +=Waypoints[i].x + "\n" + Waypoints[i].y  + "\n" + Waypoints[i].z  + "\n" + Waypoints[i].w + "\n";
            

        }
        return Data;
    }

    void GetInput()
    {

     

        
            // CursorLoc is relative to this transform, the same space as Waypoints; adding
            // transform.position gives world space.
            CursorLoc = new Vector3(camera.ScreenToWorldPoint(Input.mousePosition).x, camera.ScreenToWorldPoint(Input.mousePosition).y, 0) - transform.position;


        




      


        // 0 comes back both for waypoint 0 and when nothing is within SelectionThres, since
        // CheckDistance falls back to sample 0. That branch only fills the labels, so waypoint 0
        // takes no edits.
        int WorkingIndex = CheckDistance(SelectionThres);

        if(WorkingIndex == 0)
        {
            ParentEditor.Distl.text = "Dist: " + Distances[WorkingIndex].ToString();
            ParentEditor.Rotl.text = "Rot: " + Angles[WorkingIndex].ToString();
            ParentEditor.Actl.text = "Act: " + Waypoints[WorkingIndex].z.ToString();
            ParentEditor.Biasl.text = "Bias: " + Waypoints[WorkingIndex].w.ToString();

            ParentEditor.Xl.text = "X: " + Waypoints[WorkingIndex].x.ToString();
            ParentEditor.Yl.text = "Y: " + Waypoints[WorkingIndex].y.ToString();
        }


        if (WorkingIndex > 0)
        {

            ParentEditor.Distl.text = "Dist: " + Distances[WorkingIndex].ToString();
            ParentEditor.Rotl.text = "Rot: " + Angles[WorkingIndex].ToString();
            ParentEditor.Actl.text = "Act: " + Waypoints[WorkingIndex].z.ToString();
            ParentEditor.Biasl.text = "Bias: " + Waypoints[WorkingIndex].w.ToString();

            ParentEditor.Xl.text = "X: " + Waypoints[WorkingIndex].x.ToString();
            ParentEditor.Yl.text = "Y: " + Waypoints[WorkingIndex].y.ToString();





            //Adds an a point to the desire location
            if (Input.GetMouseButtonDown(0) && Input.GetKey(KeyCode.LeftShift) == true)
            {



                //Find the closest point for adding it inbetween.
                WorkingIndex = CheckDistance(SelectionThres * 2);

                // Insert example: with nearest waypoint 2 and waypoint 3 nearer the cursor than
                // waypoint 1, the point goes in at index 3, between 2 and 3; otherwise it goes in
                // at index 2. New points get action 0 and power 1.
                CopyArray(Waypoints, ref TempWaypoints);




                //if the index is at its length then its just next in order.
                if (WorkingIndex == Waypoints.Length - 1)
                {

                    TempWaypoints.Add(new Vector4(CursorLoc.x, CursorLoc.y,0,1));
                }
                else
                {

                    // CheckOrder gives +1 or -1 (0 on a tie): the new point goes between the nearest
                    // point and its nearer neighbour, after it for +1 and before it otherwise.
                    TempWaypoints.Insert((WorkingIndex + Mathf.Max(CheckOrder(WorkingIndex), 0)), new Vector4(CursorLoc.x, CursorLoc.y, 0, 1));
                }







                //remake temp array with the new input.
                Waypoints = TempWaypoints.ToArray();




            }
            else if (Input.GetKeyDown(KeyCode.W) == true && Input.GetKey(KeyCode.LeftControl) == true)
            {
                // Ctrl+W raises the action index by one per press; Alt+W lowers it, floored at 0.
                Waypoints[WorkingIndex].z += 1;

                CopyArray(Waypoints, ref TempWaypoints);


                Waypoints = TempWaypoints.ToArray();

            }
            else if (Input.GetKeyDown(KeyCode.W) == true && Input.GetKey(KeyCode.LeftAlt) == true)
            {
                Waypoints[WorkingIndex].z -= 1;

                if(Waypoints[WorkingIndex].z < 0)
                {
                    Waypoints[WorkingIndex].z = 0;

                }

                CopyArray(Waypoints, ref TempWaypoints);


                Waypoints = TempWaypoints.ToArray();

            }
            else if (Input.GetKey(KeyCode.S) == true)
            {
                // Holding S or X changes power by 0.01 per frame within 1 to 5. S wraps past 5 to
                // 1 (5.00, 5.01, then 1), while X stops at 1.
                Waypoints[WorkingIndex].w += 0.01f;
               

                if(Waypoints[WorkingIndex].w > 5)
                {
                    Waypoints[WorkingIndex].w = 1;
                 
                }


                CopyArray(Waypoints, ref TempWaypoints);


                Waypoints = TempWaypoints.ToArray();

            }
            else if (Input.GetKey(KeyCode.X) == true)
            {
                Waypoints[WorkingIndex].w -= 0.01f;


                if (Waypoints[WorkingIndex].w < 1)
                {
                    Waypoints[WorkingIndex].w = 1;

                }



                CopyArray(Waypoints, ref TempWaypoints);


                Waypoints = TempWaypoints.ToArray();
            }
            else if (Input.GetMouseButton(0))
            {
                // Dragging stores the cursor in local space, so the waypoint follows the mouse at
                // any transform offset.
                Waypoints[WorkingIndex].x = CursorLoc.x;
                Waypoints[WorkingIndex].y = CursorLoc.y;

                CopyArray(Waypoints, ref TempWaypoints);


                Waypoints = TempWaypoints.ToArray();
            }
            //The first two points are set and cannot be removed.
            else if (Input.GetMouseButtonDown(1))
            {

                CopyArray(Waypoints, ref TempWaypoints);

                if (WorkingIndex != 0 && WorkingIndex != 1)
                {
                    TempWaypoints.RemoveAt(WorkingIndex);
                }



                //remake temp array with the new input.
                Waypoints = TempWaypoints.ToArray();




            }

        }




    }

    void SetArray(GameObject[] Array, bool State)
    {
        for(int i = 0; i < Array.Length; i++)
        {
            Array[i].SetActive(State);
        }
    }
    /// <summary>
    /// Returns the waypoint index kept in z of the nearest sample within Threshold. The scan runs
    /// from the last sample down with a strict comparison, so a tie keeps the higher sample. With
    /// none in range it returns sample 0's z.
    /// </summary>
    int CheckDistance(float Threshold)
    {

        float SmallestValue = Threshold;
        int ClosestIndex = 0;


      


        for (int i = MidPoints.Length - 1; i > -1; i--)
        {

            Vector2 WayPoint = new Vector2(MidPoints[i].x, MidPoints[i].y);

           


            if (Vector3.Distance(WayPoint, CursorLoc + transform.position)  < SmallestValue)
            {
               
                ClosestIndex = i;
              
                SmallestValue = Vector3.Distance(WayPoint, CursorLoc + transform.position);



            }





            
        }




        return (int)MidPoints[ClosestIndex].z;
    }









    private void OnDrawGizmos()
    {


















    }
    public void CopyArray(Vector4[] Arr, ref List<Vector4> PWays)
    {

        PWays.Clear();

        for (int i = 0; i < Arr.Length; i++)
        {
            PWays.Add(Arr[i]);
        }



    }
    //Checks if either of the points next to the close point are the closest.
    int CheckOrder(int closest)
    {

        // Only x and y are compared; index 0 and the last index fall through to 1.
        if (closest < Waypoints.Length - 1 && closest > 0)
        {
            if (Vector2.Distance(CursorLoc, Waypoints[closest + 1]) < Vector2.Distance(CursorLoc, Waypoints[closest - 1]))
            {
                return 1;
            }
            else if (Vector2.Distance(CursorLoc, Waypoints[closest + 1]) > Vector2.Distance(CursorLoc, Waypoints[closest - 1]))
            {
                return -1;
            }
            else
                return 0;
        }
        return 1;


    }

    void SetPoints(bool Trans = true)
    {

        // Update calls this every frame, so markers are destroyed and rebuilt each frame.
        if(SpawnedMarkers.Count > 0)
        {
            for(int i = 0; i < SpawnedMarkers.Count; i++)
            {
                Destroy(SpawnedMarkers[i]);
            }
            SpawnedMarkers.Clear();
        }


        WorldPoints = new Vector3[Waypoints.Length];
        Vector3[] MarkerPoints = new Vector3[Waypoints.Length];



        for(int i =0; i < Waypoints.Length; i++)
        {

            if(Waypoints[i].w <= 0)
            {
                Waypoints[i].w = 1;
            }

            // Only the z of MarkerPoints is read below, to pick each marker's prefab.
            if(Trans == true)
                MarkerPoints[i] = Waypoints[i] + new Vector4(transform.position.x, transform.position.y, 0, 0);
            else
                MarkerPoints[i] = Waypoints[i];


            // WorldPoints is always in world space with z cleared; MarkerPoints keeps the action
            // index in z for marker choice.
            WorldPoints[i] = Waypoints[i] + new Vector4(transform.position.x, transform.position.y, 0, 0);
            WorldPoints[i].z = 0;

            
        }


      




        // Needs at least two waypoints, as WorldPoints[1] is read.
        GameObject FirstMarker = Instantiate(Marker[((int)MarkerPoints[0].z) < Marker.Length ? ((int)MarkerPoints[0].z) : 0], WorldPoints[0], Quaternion.LookRotation(WorldPoints[1] - WorldPoints[0], -Vector3.forward));

        SpawnedMarkers.Add(FirstMarker);



        LineRenderer line = FirstMarker.AddComponent<LineRenderer>();


        FirstMarker.GetComponent<PowerStatus>().PowerLevel = (int)Waypoints[0].w;
        // Markers are respawned every frame, so PowerStatus shows the level now: its own Update
        // would only run on the frame its marker is replaced.
        FirstMarker.GetComponent<PowerStatus>().Update();


        // The line takes its count and points from MidPoints before the rebuild further down, that
        // is the previous call's samples. Point 0 is then overwritten by sample 0.
        line.positionCount = MidPoints.Length;



        line.material = TrailColor;


        line.startWidth = WidthTrail;

        line.SetPosition(0, transform.position);

        for (int i = 1; i < Waypoints.Length; i++)
        {



            // Facing example for the rule below: for i = 3 with waypoint 2 at (5,0) and waypoint 3
            // at (5,2), the shared x makes marker 3 face along leg 1 to 2. Markers with i up to 2,
            // and any diagonal leg, face along their own leg.
            int LastVal = (i - 1);
            


            //this if funtion and everything inside for some reason that i dont understand is what is necessary in order to make it work.
            //its made it so that the markers point in the correct direction, if you take it out, it will get the distance between i-1 and i
            //per each marker, even if they arent supose to be working in that direction. in short, skip this and dont touch it.
            GameObject NextMarker = Instantiate(Marker[((int)MarkerPoints[i].z) < Marker.Length ? ((int)MarkerPoints[i].z) : 0], WorldPoints[i],Quaternion.LookRotation( (i > 2) ? ((WorldPoints[i].x == WorldPoints[LastVal].x || WorldPoints[i].y == WorldPoints[LastVal].y) ? ((WorldPoints[i-1] - WorldPoints[LastVal - 1])) :  (WorldPoints[i] - WorldPoints[LastVal])) : (WorldPoints[i] - WorldPoints[LastVal])  , -Vector3.forward));

            // The prefab comes from the action index, with Marker[0] used out of range, e.g.
            // action 3 with two prefabs. PowerLevel is w truncated, so 2.99 shows as 2.
            NextMarker.GetComponent<PowerStatus>().PowerLevel = (int)Waypoints[i].w;
            NextMarker.GetComponent<PowerStatus>().Update();

            SpawnedMarkers.Add(NextMarker);
         


        }







        for (int j = 0; j < MidPoints.Length; j++)
        {




            Vector3 pos = new Vector3(MidPoints[j].x, MidPoints[j].y, 0);

       


        
            
                line.SetPosition(j,pos);

          





        }



        for (int i = 0; i < SpawnedMarkers.Count; i++)
        {
            SpawnedMarkers[i].transform.parent = transform;
        }


        List<Vector3> Samples = new List<Vector3>();





        
            Samples.Add(WorldPoints[0]);

            for (int i = 1; i < WorldPoints.Length; i++)
            {







                // Each leg is cut into 2^Iterations equal steps. Samples start one step past
                // waypoint i - 1 and end on waypoint i, since sample 0 already holds waypoint 0.
                Vector3 Step = (WorldPoints[i] - WorldPoints[i - 1]);


                float StepLength = Vector3.Distance(WorldPoints[i], WorldPoints[i-1]);

                for (int j = 0; j < Iterations; j++)
                {
                    Step /= 2;
                    StepLength /= 2;
                }

                Vector3 SplittedLocation = Step + WorldPoints[i - 1];

                for (float j = 0; j < (Vector3.Distance(WorldPoints[i], WorldPoints[i - 1]) / StepLength); j++)
                {

                    Vector3 Sample = SplittedLocation;

                    // z tags the nearer end: with Iterations 2, j 0 to 2 get i - 1 and j 3 gets i.
                    // With Iterations 0, the single sample at waypoint i gets i - 1. A zero-length
                    // leg gives 0/0, which fails the loop test and adds no samples.
                    Sample.z = (j <= (Vector3.Distance(WorldPoints[i], WorldPoints[i - 1]) / StepLength) / 2) ? i - 1 : i;

                    Samples.Add(Sample);
                    SplittedLocation += Step;



                }

            }




        


        MidPoints = Samples.ToArray();
     









        CalculateValues();



        if(Index != ParentEditor.Parts.Count - 1)
        {
            // The final leg's direction in x and y, normalized into DirVal below.
            Vector2 LastDiff = Waypoints[Waypoints.Length - 1] - Waypoints[(Waypoints.Length - 1) - 1];
            Vector2 DirVal = (LastDiff / LastDiff.magnitude);


            Vector2 Next = (Vector3)Waypoints[Waypoints.Length - 1] + transform.position;

            if (ParentEditor.Parts[Index + 1].Type == AutoType.Curve)
            {
                // A following curve receives, as point 1, a position two units past this end along
                // the last leg.
                float Modifier = 2f;
                (ParentEditor.Parts[Index + 1] as PathCreator).path.MovePoint(1, Next + (DirVal * Modifier));
            }
            else if (ParentEditor.Parts[Index + 1].Type == AutoType.Line)
            {

                float MODIFIER = 1f;
                Vector2 Behind = Next - (DirVal * MODIFIER);



                PathCurve NextLine = ParentEditor.Parts[Index + 1] as PathCurve;

                Vector2 NextPoint = NextLine.transform.position;



                // Waypoints[1] is local to the next line, so its world position is NextPoint +
                // (NextPoint - Behind), Behind mirrored through that line's origin. When that
                // origin sits at this end, waypoint 1 lands one unit further along the last leg,
                // keeping the joined legs straight.
                NextLine.Waypoints[1] = NextPoint - Behind;


            }

        }

        if(Index == ParentEditor.Parts.Count -1)
        {
            Angles[Angles.Length - 1] = 0;
        }





        string OutputLines = "";

        // One six-line record per waypoint: Distances[i] (the leg ending at waypoint i), Angles[i]
        // (the turn there), action, power and two zeros. Three waypoints give TotalPoints 18.
        TotalPoints = Distances.Length * 6;
        for (int i = 0; i < Distances.Length; i++)
        {
            

            OutputLines += Distances[i].ToString() + "\n" + Angles[i].ToString() + "\n" + Waypoints[i].z.ToString() + "\n" +  Waypoints[i].w.ToString()  + "\n0\n0\n";




        }



        OutPutPath = OutputLines;

    }

    float Angle3Points(Vector2 PointEnd1, Vector2 Vertex, Vector2 PointEnd2)
    {
        return (180.0f / Mathf.PI) * (Mathf.Atan2(PointEnd2.y - Vertex.y, PointEnd2.x - Vertex.x)
           - Mathf.Atan2(PointEnd1.y - Vertex.y, PointEnd1.x - Vertex.x));
    }

    /// <summary>
    /// Distances[i] is the leg into waypoint i and Angles[i] the turn at waypoint i, with 0 at both
    /// ends. For two or more waypoints, both arrays match Waypoints in length.
    /// </summary>
    void CalculateValues()
    {



        List<float> TempAngles = new List<float>();
        TempAngles.Add(0);

        List<float> TempDistances = new List<float>();
        TempDistances.Add(0);

        for(int i = 1; i < Waypoints.Length;i++)
        {



            TempDistances.Add(Vector2.Distance(new Vector2(Waypoints[i].x, Waypoints[i].y), new Vector2(Waypoints[i-1].x, Waypoints[i - 1].y)));
          

        }



        for(int i = 1; i < Waypoints.Length-1; i++)
        {

          






            float Turn = GetAngles((new Vector2(Waypoints[i - 1].x, Waypoints[i - 1].y)), ((new Vector2(Waypoints[i + 1].x, Waypoints[i + 1].y))), (new Vector2(Waypoints[i].x, Waypoints[i].y))).z * Mathf.Rad2Deg;



          

            // An inner angle of 180 (straight) gives 0, and 90 gives -90; FindDir then sets the
            // sign.
            Turn = (Turn) - 180;

           Turn *= FindDir(Waypoints[i], Waypoints[i-1], Waypoints[i+1]);




            TempAngles.Add(Turn);
        }



        TempAngles.Add(0);
        Angles = TempAngles.ToArray();
        Distances = TempDistances.ToArray();

    }





    /// <summary>
    /// Law of cosines: the components are the angles at A, B and C in radians; a 3-4-5 triangle
    /// gives 90 degrees opposite the 5 side.
    /// </summary>
    Vector3 GetAngles(Vector2 A, Vector2 B, Vector2 C)
    {


        Vector3 Angles = Vector3.zero;




        float DistAB = Vector2.Distance(A, B);
        float DistBC = Vector2.Distance(C, B);
        float DistCA = Vector2.Distance(C, A);


        float CosA = (Mathf.Pow(DistCA, 2) + Mathf.Pow(DistAB, 2) - Mathf.Pow(DistBC, 2)) / (2 * DistCA * DistAB);
        float CosB = (Mathf.Pow(DistAB, 2) + Mathf.Pow(DistBC, 2) - Mathf.Pow(DistCA, 2)) / (2 * DistBC * DistAB);
        float CosC = (Mathf.Pow(DistCA, 2) + Mathf.Pow(DistBC, 2) - Mathf.Pow(DistAB, 2)) / (2 * DistCA * DistBC);



        Angles = new Vector3(Mathf.Acos(CosA), Mathf.Acos(CosB), Mathf.Acos(CosC));

        return Angles;

    }






    /// <summary>
    /// Perpendicular turns A - B a quarter turn counterclockwise, so the point named Right lies
    /// left of travel from B to A. Example: B (0,0), A (1,0) and Compared (1,1) give Dir 1, and a
    /// 90 inner angle yields -90; the mirrored turn yields +90, so clockwise turns come out
    /// positive. A tie gives -1.
    /// </summary>
    int FindDir(Vector2 A, Vector2 B, Vector2 Compared)
    {

        int Dir = 0;
            
        Vector2 AB = A - B;


        Vector2 Perp = Vector2.Perpendicular(AB.normalized);

        Vector2 Left = A - Perp;
        Vector2 Right = A + Perp;


        if (Vector2.Distance(Left, Compared) > Vector2.Distance(Right, Compared))
        {
            Dir = 1;
        }
        else
        {
            Dir = -1;
        }

        return Dir;
    }



}
