using UnityEngine;

// SKELETON: to be written (issue 3).
public class CurvedLineRenderer : MonoBehaviour
{
    public void Update() { }
}
