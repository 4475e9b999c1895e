/*
 * Drives a Rigidbody along z to a distance Target with a PIDF loop run from FixedUpdate. Setting
 * MoveNow starts a run: Setup zeroes the body and splits Target into a sign and a size. Track then
 * calls MovePIDF each tick until the error falls to thresh, checks the rounded distance and
 * retries at a lower power cap if it misses. If it is still in range one tick after landing, the
 * run ends; ResetPos stops a run and rezeroes the body.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PIDFMove : MonoBehaviour
{

    public double P = 0.21;
    public double I = 0.14;
    public double D = 0.08;

    public double F = 0.09;

    public double Limit = 0.50;
    public double MinLimit = 0.45;


    public Rigidbody Body;

    public double ChangeInTime = 0.04;

    public double Target;
    double PrevE;
    double totalE;
    public double Distance;

    public double thresh  = 10;

    /// <summary>
    /// Starts far above thresh so the first MovePIDF call runs a control step; ResetVal raises it
    /// again for a retry.
    /// </summary>
    double PerErrorTrack = 10000;



    bool IsNegative;

    double elapsedTime = 0;

    double currentValue;

    double left;
    double right;

    double power;

	double Real;

    double killTime = 10e7;

    bool Done = false;

    bool go;

    double BeforeKill = 0.0;
    public bool MoveNow;

    public bool ResetPos;
    bool isSetUp;

    int doneOnce = 0;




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

        return Mathf.RoundToInt((float)val);
    }



    /// <summary>
    /// True when the rounded |a| lies strictly within T of the rounded |v|.
    /// </summary>
    bool Inrange(double a, double v, double T)
    {
        // Rounding makes T = 0.5 a test for equal whole numbers: 10.4 against 10 rounds to 10 and
        // passes, while 10.6 rounds to 11, which is not below 10.5, and fails.
        if (ABSValue(roundValue(a)) < ABSValue(roundValue(v)) + T && ABSValue(roundValue(a)) > ABSValue(roundValue(v)) - T)
        {
            return true;
        }
        else
        {
            return false;
        }
    }


    void ResetVal(bool RealTarget)
    {
        if (RealTarget == true)
        {
            Target = Real;
        }

        // Retries run with a much lower power cap than the first attempt, the floor lowered to it.
        Limit = 0.12;
        if (MinLimit > Limit) MinLimit = Limit;
        // Clearing the integral and the previous error keeps a retry from inheriting the last
        // attempt's accumulated error or a derivative jump.
        PerErrorTrack = 100000;
        totalE = 0;
        PrevE = 0;

        Debug.Log("Move Again");
        Done = false;
    }




    bool MovePIDF(double target)
    {

        // Each call makes one control step and returns false while the last |E| exceeds thresh (10
        // by default); once within thresh it returns true without pushing.
        if (PerErrorTrack > thresh)
        {

            // Distance is |z|, so travel either way along z counts toward Target, which Setup made
            // non-negative.
            Distance = ABSValue(transform.position.z);
            currentValue = (ABSValue(Distance));

            double E = (target - currentValue);

            totalE += (E * ChangeInTime);


            double Result = (P * (E)) + (I * (totalE)) + (D * ((E - PrevE) / ChangeInTime)) + F;






            PrevE = E;
            PerErrorTrack = E;



            // Results are held between MinLimit and Limit in size.
            if (Limit != 0)
            {
                // With the defaults, 0.9 becomes 0.5 and -0.2 becomes -0.45. After ResetVal both
                // bounds are 0.12, so every result becomes ±0.12. Mathf.Sign gives 1 for 0.
                if (ABSValue(Result) > Limit)
                {
                    Result = Limit * (Mathf.Sign((float)Result));


                }
                else if (ABSValue(Result) < MinLimit)
                {
                    Result = MinLimit * (Mathf.Sign((float)Result));
                }
            }




            if (PerErrorTrack < 0)
            {
                PerErrorTrack = PerErrorTrack * -1;
            }





            // power is never assigned, so it stays 0, and the force is -Result for a non-negative
            // Target and +Result for a negative one.
            if (!IsNegative)
            {




                left = power - Result;
                right = power - Result;
            }

            else if (IsNegative)
            {






                left = power + Result;
                right = power + Result;
            }

            else
            {
                left = 0;
                right = 0;
            }



            Body.AddForce(Vector3.forward * (float)right);



            StartCoroutine(Wait(ChangeInTime));







            elapsedTime += ChangeInTime;


            Debug.Log("Turning: " + right + " :: PerErrorTrack: " + PerErrorTrack);


            return false;

        }
        else
        {
            StartCoroutine(Wait(2));

            Debug.Log("Done: " + Distance + " :: Final: " + ((float)ABSValue(transform.position.z)));
            return true;
        }


    }


    void Setup()
    {


        // The sign must be read before Target is replaced by its absolute value; Real keeps that
        // value so ResetVal can restore Target.
        IsNegative = (Target < 0);
        Real = Target = ABSValue(Target);
        elapsedTime = BeforeKill = 0;


        transform.position = Vector3.zero;
        Body.velocity = Vector3.zero;


    }


    void Track()
    {


        if (elapsedTime < killTime)
        {



            if (Done != true)
            {
                go = MovePIDF(Target);
            }

            if (go == true)
            {
                // MovePIDF stopped within thresh. If the rounded distance misses Target, retry
                // from here at the lower cap; otherwise mark Done and push elapsedTime to killTime
                // so the next tick takes the settle check below.
                if (Inrange(ABSValue(transform.position.z), Target, 0.5) == false)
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
        }
        else
        {
            // Settle check: still in range ends the run by clearing isSetUp, while a drift out of
            // range restores the saved time and retries. wasDone is captured before ResetVal
            // clears Done.
            if (Inrange(ABSValue(transform.position.z), Target, 0.5) == true)
            {
                bool wasDone = Done;
                ResetVal(true);


                if (Inrange(ABSValue(transform.position.z), Target, 0.5) == true)
                {

                    Debug.Log("Time out");
                    isSetUp = false;

                    if (wasDone == true)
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




    void FixedUpdate()
    {

        // MoveNow is cleared whether or not it starts a run, so a request during a run is dropped.
        // From the second run on, ResetVal(false) starts at the lower cap.
        if (MoveNow == true && isSetUp != true)
        {
            isSetUp = true;
            Setup();


            if(doneOnce > 0)
            {
                ResetVal(false);
            }

            MoveNow = false;

            doneOnce++;

        }
        else if (MoveNow == true && isSetUp == true)
        {
            MoveNow = false;
        }







        if (isSetUp == true )
            Track();




        if (ResetPos == true)
        {
            isSetUp = false;


            Setup();
            ResetPos = false;
        }


    }


    IEnumerator Wait(double time)
    {
        yield return new WaitForSeconds((float)time);
    }



}
