/*
 * Turns a Rigidbody toward a yaw angle with a PID loop plus a constant feed-forward term, run from
 * FixedUpdate. Setting TurnNow starts a turn: Setup stores the sign and magnitude of Target and
 * first aims at 80% of it, then Track calls turnPIDF each physics step, which adds torque about
 * the up axis until the error is within thresh. Track then compares the real heading with Target,
 * retrying at the full angle with the integral cleared and the output limit lowered. An
 * elapsed-time budget, counted in fixed ChangeInTime steps, decides when the final check runs.
 */
using System.Collections;
using UnityEngine;

public class PIDFTurn : MonoBehaviour
{
    public Rigidbody Body; //Robot Rigidbody
    
    //PID Coefficents
    public double P = .21; //Default Values
    public double I = 0.14;
    public double D = 0.08;
    public double F = 0.09;

    //Output limits and timing
    public double Limit = 0.5;
    public double MinLimit = 0.45;
    /// <summary>
    /// Fixed step in seconds used for the integral, the derivative and the timeout count, not the
    /// measured frame time.
    /// </summary>
    public double ChangeInTime = .04;
    /// <summary>
    /// Error band that ends a PID pass; Setup sets 0.1 for targets under 10 and ResetVal sets 0.5.
    /// </summary>
    public double thresh = 10;
    public double Target;




    //Setup Private Variables
    double PerErrorTrack = 10000;
    double PrevE=0;
    double totalE = 0;
    public double Angle;
    private bool IsNegative;
    private double elapsedTime = 0;
    private double currentValue;
    private double left = 0;
    private double right = 0;
    private double power=0;
    /// <summary>
    /// Full target magnitude; Target itself starts at 80% of it.
    /// </summary>
    private double Real = 0;
    /// <summary>
    /// Compared with elapsedTime, which grows by ChangeInTime per step, so 2 means 50 steps at
    /// 0.04.
    /// </summary>
    private double killTime = 2;       //Timeout Value
    private bool Done = false;
    private bool go = false;
    /// <summary>
    /// Elapsed time saved on finishing; it is restored to resume tracking and stays 0 after a plain
    /// timeout.
    /// </summary>
    private double BeforeKill = 0;

    public bool TurnNow;

    private bool isSetUp = false;
    /// <summary>
    /// Counts started turns; from the second one on, ResetVal(false) also clears the PID state.
    /// </summary>
    int doneOnce = 0;

 

    //Procesing Values

    double ABSValue(double val)
    {
        if (val < 0)
        {
            val *= -1;
        }


        return val;
    }

    double roundValue(double val)
    {


        // Rounds to the nearest integer through float.
        return Mathf.RoundToInt((float)val);
    }


    bool Inrange(double a, double v, double T)
    {
        // Rounded absolute values are compared, so sign is ignored: a = 44.6, v = 45, T = 0.5
        // gives 45 against 44.5 to 45.5, in range.
        if (ABSValue(roundValue(a)) < ABSValue(roundValue(v)) + T && ABSValue(roundValue(a)) > ABSValue(roundValue(v)) - T) return true;


        return false;
    }

    void ResetVal(bool RealTarget)
    {

        if (RealTarget)
        {
            Target = Real;

        }

        thresh = .5;

        // More than 10 degrees off restores a 0.5 limit; nearer, the limit falls by 0.1 per reset
        // but never below MinLimit, so 0.5 becomes 0.45 when MinLimit is 0.45.
        if (ABSValue(Angle) > Target + 10 || ABSValue(Angle) < Target - 10)
        {
            Limit = .5;
        }
        else
        {

            Limit -= 0.1;
            if (Limit < MinLimit)
            {
                Limit = MinLimit;

            }
        }
        // A large value makes the next turnPIDF call run the loop again.
        PerErrorTrack = 100000;

        totalE = 0;
        PrevE = 0;
        Debug.Log("Turn Again");
        Done = false;

    }




    bool turnPIDF(double target)
    {

        if(PerErrorTrack > thresh)
        {
            // Heading as degrees from zero either way: y = 350 gives min(350, 10) = 10.
            Angle = Mathf.Min((float)ABSValue(transform.localEulerAngles.y), (float)ABSValue(transform.localEulerAngles.y - 360));


            //----------------cruise Desired--------------------
            currentValue = ABSValue(Angle);



            double E = target - currentValue;


            // The integral uses the fixed step, not the real time between calls.
            totalE = totalE + E * ChangeInTime;
            //--------------------------------------------------

            //--------------------PLAN OUT PUT-------------------
            double output = (P * E) + (I * totalE) + (D * ((E - PrevE) / ChangeInTime)) + F;
            //---------------------------------------------------

            PrevE = E;

            //--------------Update Wheel Values------------------
            PerErrorTrack = E;
            //-----------------------------------------------------

            //--------------------------------------------------
            if (Limit != 0)
            {
                // Output magnitude is held between MinLimit and Limit with its sign kept, so a
                // running turn never pushes below MinLimit.
                if (ABSValue(output) > Limit)
                {
                    output = Limit * Mathf.Sign((float)output);

                }
                else if (ABSValue(output) < MinLimit)
                {
                    output = MinLimit * Mathf.Sign((float)output);
                }
            }

            if (PerErrorTrack < 0)
            {
                PerErrorTrack *= -1;

            }

            //------- Select Wheel Output--------------
            if (!IsNegative)
            {
                // Both wheels get the same value and only right drives torque; the sign flips for
                // negative targets to turn the other way.
                left = power - output;
                right = power - output;

            }
            else if (IsNegative)
            {
                left = power + output;
                right = power + output;
            }
            else
            {
                left = right = 0;
            }


            Body.AddTorque(Vector3.up * (float)right);


            //------------------------------
            StartCoroutine(Wait(ChangeInTime));


            //------------Time Out Test-------------
            elapsedTime += ChangeInTime;
            //--------------------------------------

            Debug.Log("Turning: "+ right.ToString()+ " :: PerErrorTrack: "+ PerErrorTrack.ToString());
            return false;
        }

       

        StartCoroutine(Wait(2));
        Debug.Log("Done: " + Angle.ToString()+" :: Final: "+ Mathf.Min((float)ABSValue(transform.localEulerAngles.y), (float)ABSValue(transform.localEulerAngles.y - 360)));
        // True once the error is within thresh, which ends this pass in Track.
        return true;
    }

    void Setup()
    {
        // Target -90 gives IsNegative true, Real 90 and Target 72.
        IsNegative = Target < 0;
        elapsedTime = BeforeKill = 0;
       

        Target = Real = ABSValue(Target);
        Target *= .8;
         if (Target < 10)
        {
            
            thresh = .1;
        }

        if(Target > 90)
        {
            MinLimit = .45;
        }


    }


    
    void Track()
    {

        // Within the budget, PID runs until a pass ends; off target it retries toward Real, and on
        // target it marks Done and jumps elapsedTime to killTime to enter the final check.
        if (elapsedTime < killTime)
        {
            if (!Done) { go = turnPIDF(Target); }



            if (go)
            {
                if (!Inrange(Mathf.Min((float)ABSValue(transform.localEulerAngles.y), (float)ABSValue(transform.localEulerAngles.y - 360)), Target, .5))
                {

                   
                    ResetVal(true);
                }
                else
                {
                    Debug.Log("Finished!");

                    Done = true;

                    BeforeKill = elapsedTime;
                    elapsedTime = killTime;
                }
            }
        }else
        {
            // Past the budget, a heading off target resets and resumes from BeforeKill, which is 0
            // after a plain timeout, so the budget restarts.
            if (Inrange(Mathf.Min((float)ABSValue(transform.localEulerAngles.y), (float)ABSValue(transform.localEulerAngles.y - 360)), Target, .5))
            {

                // Done is read before ResetVal clears it, so the log can tell a finished turn from
                // a timeout.
                bool wasDone = Done;
                ResetVal(true);


                // A finer 0.1 tolerance decides the final stop; clearing isSetUp ends tracking
                // until the next TurnNow.
                if (Inrange(Mathf.Min((float)ABSValue(transform.localEulerAngles.y), (float)ABSValue(transform.localEulerAngles.y - 360)), Target, .1))
                {

                    Debug.Log("Time out");
                    isSetUp = false;
                    if (wasDone)
                    {
                        Debug.Log("At Target");
                    }
                    else
                    {
                        Debug.Log("Not at Target");
                    }

                }

                else
                {
                    elapsedTime = BeforeKill;
                }





            }
            else
            {
                elapsedTime = BeforeKill;
                ResetVal(true);
            }



        }
    }


    private void FixedUpdate()
    {
        // A TurnNow set during a turn is cleared and ignored until tracking stops.
        if(TurnNow && !isSetUp)
        {
            isSetUp = true;
            Setup();
            if (doneOnce > 0)
            {
                ResetVal(false);
            }
            TurnNow = false;
            
            doneOnce += 1;

        }
        else if(TurnNow)
        {
            TurnNow = false;
        }

        if (isSetUp )
        {
            Track();
        }

    }
    IEnumerator Wait(double time)
	{

		// The yield waits in scaled seconds.
		yield return new WaitForSeconds((float)time);
	}


}
