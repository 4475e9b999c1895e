using UnityEngine;

/// <summary>
/// Animates MovingRobot along Path leg by leg: it first turns by the angle at the leg's start, then
/// drives the leg's distance, each split into the same number of equal steps.
/// </summary>
public class FollowLine : MonoBehaviour
{
    public PathCurve Path;
    public GameObject Robot;
    public GameObject MovingRobot;

    /// <summary>
    /// Starts at 1 because index 0 of Path.Distances is always 0 and holds no leg; leg step starts
    /// with the turn at waypoint step - 1, Path.Angles[step - 1] (clockwise-positive).
    /// </summary>
    private int step = 1;
    public float increments;

    public bool Generate = false;


    private float DisTrav,AngleAt;

    public bool StartRun = false;

    public Vector3 BotSize;



    public GameObject HitError;

    public BoxHiter Hit;
    // Update is called once per frame

    void Update()
    {


        Hit.transform.localScale = BotSize;
        if (StartRun == true)
        {
            if (step < Path.Waypoints.Length)
            {
                // A leg finishes once the steps driven are within half a step of its distance.
                if (Mathf.Abs(DisTrav - Path.Distances[step]) <= Path.Distances[step] / increments / 2)
                {
                    DisTrav = 0;
                    AngleAt = 0;
                    step += 1;
                }
                else
                {
                    // Turns until within half a step of the angle; a zero angle skips the turn.
                    if (Mathf.Abs(AngleAt - Path.Angles[step - 1]) > Mathf.Abs(Path.Angles[step - 1] / increments) / 2)
                    {
                        MovingRobot.transform.Rotate(0, 0, -Path.Angles[step - 1] / increments);
                        AngleAt += Path.Angles[step - 1] / increments;
                    }
                    else
                    {
                        MovingRobot.transform.position += MovingRobot.transform.right * (Path.Distances[step] / increments);


                       



                        DisTrav += Path.Distances[step] / increments;
                    }

                }

            }
            else
            {
                // Past the last waypoint the run loops back to the origin and starts again.
                step = 1;
                AngleAt = 0;
                DisTrav = 0;
                MovingRobot.transform.position = new Vector3(0, 0, 0);
                MovingRobot.transform.eulerAngles = new Vector3(0, 0, 0);
            }

        }
        else
        {
            step = 1;
            AngleAt = 0;
            DisTrav = 0;
            MovingRobot.transform.position = new Vector3(0, 0, 0);
            MovingRobot.transform.eulerAngles = new Vector3(0, 0, 0);

        }

    }
    void OnDrawGizmos()
    {
        if (Generate == true)
        {


            GameObject Parent = gameObject;


            // Each ghost robot is parented to the previous one, so its rotation adds onto all
            // earlier turns, matching the robot's cumulative heading.
            for (int i = 1; i < Path.Waypoints.Length; i++)
            {

                GameObject Ghost = Instantiate(Robot, Path.Waypoints[i-1], Quaternion.identity);
                Ghost.transform.parent = Parent.transform;
                Ghost.transform.rotation = Parent.transform.rotation;
                   
                Ghost.transform.Rotate(new Vector3(0, 0, -Path.Angles[i - 1]));

                Parent = Ghost;

            }
            // Cleared so the ghosts are spawned once per toggle rather than on every gizmo redraw.
            Generate = false;
        }
    }
}
