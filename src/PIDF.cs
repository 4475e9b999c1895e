using TMPro;
using UnityEngine;
public class PIDF : MonoBehaviour
{

    [Range(-100, 100)]
    [SerializeField]
    public float P;



    [Range(-100, 100)]
    [SerializeField]
    public float I;


    [Range(-100, 100)]
    [SerializeField]
    public float D;



    [Range(-10000, 10000)]
    [SerializeField]
    public float Bias;


    [Range(0,1)]
    [SerializeField]
    public float ChangeInTime;



    public float MaxTimeSeconds;
    int Range;


    [Range(-10, 100)]
    [SerializeField]
    public float SlopeSuface;



	

	
    [Range(0, 1)]
    [SerializeField]
    public float MaxSpeed;



	  [Range(0, 1)]
    [SerializeField]
    public float MinSpeed;

    public float GoalPoint;


    float totalE;



    float PrevE;

    float ErrorChange;
    float Error;



    public float Pos;

    public float StartPower;
    public float Power;


    public float PowerGraphBias;

    public float SphereSize;

    float PrevResult;






    private void OnDrawGizmos()
    {


        // Step count example: 10 seconds at 0.01 gives 1000 steps, while 0.001 gives 10000, which
        // is over the 5000 cap, so nothing is drawn.
        Range = (int)(MaxTimeSeconds / ChangeInTime);

        if(Range > 5000)
        {
            Debug.LogError("Too Long of Time");
            return;
        }


		
        totalE = 0;

        PrevE = 0;

        ErrorChange = 0;
        Error = 0;



        Pos = 0;



        for (int i = 0; i < Range; i++) {


            Error = Pos - GoalPoint;
            totalE += Error * ChangeInTime;
            // The error's change per second since the last step; this feeds the D term.
            ErrorChange = (Error - PrevE) / ChangeInTime;
            double Result = (P * (Error)) + (I * totalE) + (D * ErrorChange);



			


            // With Min 0, Scale divides by Bias and keeps the sign. Result 20 with Bias 10 gives
            // 2, which Constrain cuts to 0.7; -3 gives -0.3, which passes.
            Result = Constrain(Scale(Result, 0, Bias),-0.7,0.7);


		





            PrevE = Error;



            // StartPower is added on every step, so Pos moves by it even when Result is 0.
            Pos += (float)Result + StartPower;


		

            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(new Vector3(0, Pos, i), SphereSize);

		
            Gizmos.color = Color.red;



            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(new Vector3(0, GoalPoint, i), SphereSize);


            if (!(i == 0))
            {
                Gizmos.color = Color.magenta;
            }



        }



    }


    double Scale(double Value, double Min, double MaxValue)
    {
        return ((Mathf.Abs((float)Value) / MaxValue) + Min) * Mathf.Sign((float)Value);
    }


    double Constrain(double Value, double Min, double Max)
    {
        if(Value < Min)
        {
            return Min;
        }
        else if(Value > Max)
        {
            return Max;
        }

        return Value;


    }
}
