using UnityEngine;

/// <summary>
/// Scene "pid": the PIDF preview (its gizmo pass simulates the loop), and PIDFMove and PIDFTurn, each on a
/// unit cube (BoxCollider, Rigidbody without gravity) that is its own Body, set apart so they don't touch.
/// </summary>
public static class PidScene
{
    public static void Build()
    {
        Scenes.Camera();

        // A loop that settles on the goal: the error is position less goal, so a negative P pulls back.
        var preview = Scenes.Make("PIDF").AddComponent<PIDF>();
        preview.P = -1;
        preview.Bias = 10;
        preview.ChangeInTime = 0.02f;
        preview.MaxTimeSeconds = 10;
        preview.GoalPoint = 5;
        preview.SphereSize = 0.1f;

        var move = Scenes.Make("PIDFMove", Vector3.zero, null, typeof(BoxCollider), typeof(Rigidbody));
        move.AddComponent<PIDFMove>().Body = move.GetComponent<Rigidbody>();
        var turn = Scenes.Make("PIDFTurn", new Vector3(3, 0, 0), null, typeof(BoxCollider), typeof(Rigidbody));
        turn.AddComponent<PIDFTurn>().Body = turn.GetComponent<Rigidbody>();
    }
}
