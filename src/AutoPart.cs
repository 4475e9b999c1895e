/*
 * Holds the state each line or curve part shares with the editor: type, end point, export and save
 * text, index and trail width.
 */
using UnityEngine;

public class AutoPart : MonoBehaviour
{public bool IsActive;
    public enum AutoType
    {
        Line,
        Curve
    }

    public AutoType Type;
    public Vector3 EndPoint;
    public string OutPutLines;
    public string SaveLines;
    public Camera camera;
    public int Index;
    public AutoLayoutEditor ParentEditor;
    public float WidthTrail;
    public int TotalPoints;

}
