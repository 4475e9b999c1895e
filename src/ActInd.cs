/*
 * Holds a line renderer and a text label, assigned in the inspector.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using Object = System.Object;

public class ActInd : MonoBehaviour
{
    public LineRenderer ParentLine;
    public TextMeshProUGUI Text;
}
